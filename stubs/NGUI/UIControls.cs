// Stand-in for NGUI (UIButton, UIButtonScale, UIPlaySound, UIGrid, UIScrollView, UIDragScrollView, UIProgressBar, UISlider): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public GameObject tweenTarget;
	/// <summary>
	/// hover is never applied in this stub, which has no OnHover handler. NGUI's button tints its
	/// target while the pointer is over it.
	/// </summary>
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected bool mInitDone = false;
	protected Color mDefaultColor = Color.white;
	protected string mNormalSprite;

	public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }

	public string normalSprite
	{
		get { Init(); return mNormalSprite; }
		set
		{
			Init();
			mNormalSprite = value;
			UISprite tSprite = tweenTarget.GetComponent<UISprite>();
			if (tSprite != null) tSprite.spriteName = value;
		}
	}

	/// <summary> Enabled when the component and its collider are; setting it switches the collider and the colour. </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider tCollider = GetComponent<Collider>();
			return tCollider == null || tCollider.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider tCollider = GetComponent<Collider>();
			if (tCollider != null) tCollider.enabled = value;
			else enabled = value;
			SetColor(value ? defaultColor : disabledColor);
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget tWidget = tweenTarget.GetComponent<UIWidget>();
		if (tWidget != null) mDefaultColor = tWidget.color;
		UISprite tSprite = tweenTarget.GetComponent<UISprite>();
		if (tSprite != null && mNormalSprite == null) mNormalSprite = tSprite.spriteName;
	}

	/// <summary>
	/// Colours are set at once in this stub. NGUI's button fades to each colour with a colour tween
	/// over its duration.
	/// </summary>
	void SetColor(Color c)
	{
		Init();
		UIWidget tWidget = tweenTarget.GetComponent<UIWidget>();
		if (tWidget != null) tWidget.color = c;
	}

	protected virtual void Start() { Init(); }

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetColor(isPressed ? pressed : defaultColor);
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	protected Vector3 mScale;
	protected bool mStarted = false;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable()
	{
		if (!mStarted || tweenTarget == null) return;
		TweenScale tTween = tweenTarget.GetComponent<TweenScale>();
		if (tTween != null)
		{
			tTween.value = mScale;
			tTween.enabled = false;
		}
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		Vector3 tTo = isPressed ? Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale);
		TweenScale.Begin(tweenTarget.gameObject, duration, tTo).method = UITweener.Method.EaseInOut;
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale).method = UITweener.Method.EaseInOut;
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, Custom, OnEnable, OnDisable }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;

	protected bool mIsOver = false;

	bool canPlay
	{
		get
		{
			if (!enabled) return false;
			UIButton tButton = GetComponent<UIButton>();
			return tButton == null || tButton.isEnabled;
		}
	}

	void OnEnable() { if (trigger == Trigger.OnEnable) Play(); }
	void OnDisable() { if (trigger == Trigger.OnDisable) Play(); }

	void OnHover(bool isOver)
	{
		if (trigger == Trigger.OnMouseOver)
		{
			if (mIsOver == isOver) return;
			mIsOver = isOver;
		}
		if (canPlay && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Play();
	}

	void OnPress(bool isPressed)
	{
		if (trigger == Trigger.OnPress)
		{
			if (mIsOver == isPressed) return;
			mIsOver = isPressed;
		}
		if (canPlay && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Play();
	}

	void OnClick()
	{
		if (canPlay && trigger == Trigger.OnClick) Play();
	}

	public void Play()
	{
		// No pitch is passed here, because the stub has no pitch setting. NGUI's UIPlaySound also
		// plays the clip at a pitch it can be given.
		NGUITools.PlaySound(audioClip, volume);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;

	protected bool mReposition = false;

	public bool repositionNow { set { if (value) mReposition = true; } }

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (mReposition) Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> tList = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform tChild = transform.GetChild(i);
			if (!hideInactive || tChild.gameObject.activeSelf) tList.Add(tChild);
		}
		// Custom sorting leaves the children in hierarchy order here, since the stub has no sort
		// callback. NGUI sorts them with the grid's onCustomSort.
		if (sorting == Sorting.Alphabetic) tList.Sort((a, b) => string.Compare(a.name, b.name));
		else if (sorting == Sorting.Horizontal) tList.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) tList.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return tList;
	}

	/// <summary> Lays the children out in cells, row by row (or column by column), offset by the pivot. </summary>
	public void Reposition()
	{
		mReposition = false;
		List<Transform> tList = GetChildList();
		int x = 0, y = 0, tMaxX = 0, tMaxY = 0;
		foreach (Transform t in tList)
		{
			float tDepth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ? new Vector3(cellWidth * x, -cellHeight * y, tDepth) : new Vector3(cellWidth * y, -cellHeight * x, tDepth);
			tMaxX = Mathf.Max(tMaxX, x);
			tMaxY = Mathf.Max(tMaxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 tPo = NGUIMath.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal)
		{
			fx = Mathf.Lerp(0f, tMaxX * cellWidth, tPo.x);
			fy = Mathf.Lerp(-tMaxY * cellHeight, 0f, tPo.y);
		}
		else
		{
			fx = Mathf.Lerp(0f, tMaxY * cellWidth, tPo.x);
			fy = Mathf.Lerp(-tMaxX * cellHeight, 0f, tPo.y);
		}
		foreach (Transform t in tList)
		{
			Vector3 tPos = t.localPosition;
			tPos.x -= fx;
			tPos.y -= fy;
			t.localPosition = tPos;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	protected bool mPressed = false;
	protected bool mDragStarted = false;

	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			DisableSpring();
		}
		else if (mPressed)
		{
			mPressed = false;
			if (mDragStarted)
			{
				mDragStarted = false;
				if (onDragFinished != null) onDragFinished();
			}
		}
	}

	/// <summary> Moves the panel with the current touch, along the allowed axes. </summary>
	public void Drag()
	{
		// This stub only moves the panel along with the touch. It keeps no momentum after release
		// and does not spring back inside the panel's bounds, both of which NGUI's scroll view
		// does.
		if (!enabled || !mPressed || !gameObject.activeInHierarchy) return;
		Camera tCam = UICamera.currentCamera;
		if (tCam == null) return;
		Vector2 tPos = UICamera.currentTouch.pos;
		Vector2 tPrev = tPos - UICamera.currentTouch.delta;
		float z = tCam.WorldToScreenPoint(transform.position).z;
		Vector3 w1 = tCam.ScreenToWorldPoint(new Vector3(tPos.x, tPos.y, z));
		Vector3 w0 = tCam.ScreenToWorldPoint(new Vector3(tPrev.x, tPrev.y, z));
		Transform tParent = transform.parent;
		Vector3 tOffset = tParent != null ? tParent.InverseTransformPoint(w1) - tParent.InverseTransformPoint(w0) : w1 - w0;
		if (movement == Movement.Horizontal) tOffset.y = 0f;
		else if (movement == Movement.Vertical) tOffset.x = 0f;
		else if (movement == Movement.Custom)
		{
			tOffset.x *= customMovement.x;
			tOffset.y *= customMovement.y;
		}
		tOffset.z = 0f;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		MoveRelative(tOffset);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel tPanel = GetComponent<UIPanel>();
		if (tPanel == null) return;
		Vector2 tClip = tPanel.clipOffset;
		tClip.x -= relative.x;
		tClip.y -= relative.y;
		tPanel.clipOffset = tClip;
	}

	public void DisableSpring()
	{
		SpringPanel tSpring = GetComponent<SpringPanel>();
		if (tSpring != null) tSpring.enabled = false;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.Drag();
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected UIWidget mBG;
	protected UIWidget mFG;
	protected float mValue = 1f;
	protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
	public FillDirection fillDirection { get { return mFill; } set { mFill = value; ForceUpdate(); } }
	public bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
	public bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	/// <summary> 0..1; a change runs onChange with current set to this bar. </summary>
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float tNew = Mathf.Clamp01(value);
			if (mValue == tNew) return;
			float tBefore = this.value;
			mValue = tNew;
			if (tBefore == this.value) return;
			ForceUpdate();
			if (current == null && EventDelegate.IsValid(onChange))
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	protected void Start()
	{
		OnStart();
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
		ForceUpdate();
	}

	protected virtual void OnStart() { }

	/// <summary> Shows the value: fills a Filled foreground sprite (else its draw region) and moves the thumb. </summary>
	public void ForceUpdate()
	{
		float tValue = value;
		if (mFG != null)
		{
			UISprite tSprite = mFG as UISprite;
			if (tSprite != null && tSprite.type == UISprite.Type.Filled)
			{
				if (tSprite.fillDirection == UISprite.FillDirection.Horizontal || tSprite.fillDirection == UISprite.FillDirection.Vertical)
				{
					tSprite.fillDirection = isHorizontal ? UISprite.FillDirection.Horizontal : UISprite.FillDirection.Vertical;
					tSprite.invert = isInverted;
				}
				tSprite.fillAmount = tValue;
			}
			else if (isHorizontal)
			{
				mFG.drawRegion = isInverted ? new Vector4(1f - tValue, 0f, 1f, 1f) : new Vector4(0f, 0f, tValue, 1f);
			}
			else
			{
				mFG.drawRegion = isInverted ? new Vector4(0f, 1f - tValue, 1f, 1f) : new Vector4(0f, 0f, 1f, tValue);
			}
		}
		UIWidget tWidget = mFG != null ? mFG : mBG;
		if (thumb != null && tWidget != null)
		{
			Vector3[] c = tWidget.worldCorners;
			Vector3 v0 = isHorizontal ? Vector3.Lerp(c[0], c[1], 0.5f) : Vector3.Lerp(c[0], c[3], 0.5f);
			Vector3 v1 = isHorizontal ? Vector3.Lerp(c[2], c[3], 0.5f) : Vector3.Lerp(c[1], c[2], 0.5f);
			thumb.position = Vector3.Lerp(v0, v1, isInverted ? 1f - tValue : tValue);
		}
	}

	/// <summary> The value under a screen point: where its ray meets the bar's plane, along the fill axis. </summary>
	protected float ScreenToValue(Vector2 screenPos)
	{
		Camera tCam = UICamera.currentCamera != null ? UICamera.currentCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		UIWidget tWidget = mFG != null ? mFG : mBG;
		if (tCam == null || tWidget == null) return value;
		Vector3[] c = tWidget.worldCorners;
		Ray tRay = tCam.ScreenPointToRay(screenPos);
		Vector3 tNormal = Vector3.Cross(c[1] - c[0], c[3] - c[0]);
		float tDenom = Vector3.Dot(tRay.direction, tNormal);
		if (Mathf.Abs(tDenom) < 1e-9f) return value;
		Vector3 tPoint = tRay.GetPoint(Vector3.Dot(c[0] - tRay.origin, tNormal) / tDenom);
		Vector3 tAxis = isHorizontal ? c[3] - c[0] : c[1] - c[0];
		float t = Vector3.Dot(tPoint - c[0], tAxis) / tAxis.sqrMagnitude;
		return isInverted ? 1f - t : t;
	}
}

public class UISlider : UIProgressBar
{
	protected float mOffset = 0f;

	protected override void OnStart()
	{
		GameObject tBg = (mBG != null && mBG.GetComponent<Collider>() != null) ? mBG.gameObject : gameObject;
		UIEventListener tBgListener = UIEventListener.Get(tBg);
		tBgListener.onPress += OnPressBackground;
		tBgListener.onDrag += OnDragBackground;
		if (thumb != null && thumb.GetComponent<Collider>() != null && (mFG == null || thumb != mFG.transform))
		{
			UIEventListener tFgListener = UIEventListener.Get(thumb.gameObject);
			tFgListener.onPress += OnPressForeground;
			tFgListener.onDrag += OnDragForeground;
		}
	}

	protected void OnPressBackground(GameObject go, bool isPressed)
	{
		value = ScreenToValue(UICamera.lastEventPosition);
		if (!isPressed && onDragFinished != null) onDragFinished();
	}

	protected void OnDragBackground(GameObject go, Vector2 delta)
	{
		value = ScreenToValue(UICamera.lastEventPosition);
	}

	protected void OnPressForeground(GameObject go, bool isPressed)
	{
		if (isPressed) mOffset = (mFG == null) ? 0f : value - ScreenToValue(UICamera.lastEventPosition);
		else if (onDragFinished != null) onDragFinished();
	}

	protected void OnDragForeground(GameObject go, Vector2 delta)
	{
		value = mOffset + ScreenToValue(UICamera.lastEventPosition);
	}
}
