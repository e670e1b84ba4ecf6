// Stand-in for NGUI's example scripts (UIDragDropItem, ExampleDragDropItem, WindowAutoYaw): not the maker's code, written from the game's calls.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public float pressAndHoldDelay = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UIDragScrollView mDragScrollView;
	protected int mTouchID = int.MinValue;
	protected float mDragStartTime = 0f;
	protected bool mPressed = false;
	protected bool mDragging = false;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else
		{
			mPressed = false;
		}
	}

	protected virtual void Update()
	{
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging && mDragStartTime < RealTime.time) StartDragging();
	}

	protected virtual void OnDragStart()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		if (restriction != Restriction.None)
		{
			Vector2 tDelta = UICamera.currentTouch.totalDelta;
			if (restriction == Restriction.Horizontal && Mathf.Abs(tDelta.x) < Mathf.Abs(tDelta.y)) return;
			if (restriction == Restriction.Vertical && Mathf.Abs(tDelta.x) > Mathf.Abs(tDelta.y)) return;
			if (restriction == Restriction.PressAndHold) return;
		}
		StartDragging();
	}

	protected virtual void StartDragging()
	{
		if (mDragging) return;
		if (mTrans == null) Start();
		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	protected virtual void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		StopDragging(UICamera.hoveredObject);
	}

	/// <summary> Ends a drag in progress and drops the item on the given surface (may be null). </summary>
	public void StopDragging(GameObject go)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
		if (mCollider != null) mCollider.enabled = false;
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		TweenPosition tTween = GetComponent<TweenPosition>();
		if (tTween != null) tTween.enabled = false;
		Vector3 tPos = mTrans.localPosition;
		tPos.z = 0f;
		mTrans.localPosition = tPos;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		// Here the released item is neither put into a drop container nor returned to the parent
		// it had, and the surface is only passed on. NGUI reparents the item to the container
		// under the drop point, or else back to its old parent.
		mTouchID = int.MinValue;
		if (mCollider != null) mCollider.enabled = true;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		if (mGrid != null) mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}

public class ExampleDragDropItem : UIDragDropItem
{
	/// <summary>
	/// prefab is never used in this stub, which adds nothing to UIDragDropItem. NGUI's example puts
	/// a copy of the prefab on a drop surface and destroys the dragged item.
	/// </summary>
	public GameObject prefab;
}

/// <summary> Turns the object about Y by where it stands across the camera's view: -yawAmount at the left edge, +yawAmount at the right. </summary>
public class WindowAutoYaw : MonoBehaviour
{
	public int updateOrder = 0;
	public Camera uiCamera;
	public float yawAmount = 20f;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void OnDisable()
	{
		transform.localRotation = Quaternion.identity;
	}

	void Update()
	{
		if (uiCamera == null) Start();
		if (uiCamera == null) return;
		Vector3 tPos = uiCamera.WorldToViewportPoint(transform.position);
		transform.localRotation = Quaternion.Euler(0f, (tPos.x * 2f - 1f) * yawAmount, 0f);
	}
}
