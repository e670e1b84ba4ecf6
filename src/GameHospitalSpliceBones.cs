/*
 * Handles one bone piece that must be dragged onto one matching collider. A press sets the piece
 * to unit scale, lifts it, calls ChangeUIDepth(true), enables the shield collider and turns off
 * the close-button colliders. Each drag update then linecasts through the piece to test for
 * targetColliderTrans. A match locks the piece, snaps it onto the target and increments
 * spliceBoneCompleteNum on the shared scene manager. A release without a match restores the scale
 * and slides the piece home before undoing the press changes.
 */
using UnityEngine;
using System.Collections;

public class GameHospitalSpliceBones : MonoBehaviour
{
	/// <summary>
	/// Only a linecast hit on this exact transform counts as a match; any other hit is ignored.
	/// </summary>
	public Transform targetColliderTrans;

	public Vector3 recordScaleVec;

	private ExampleDragDropItem mSlefDragDropItem;
	private GameHospitalSceneManager mHospitalController;
	private Camera mUICamera;
	private Camera mMainCamera;
	private Vector3 mRecordPosVec;
	private bool mIsComplete;
	private bool mIsDragged;
	private UISprite selfSprite;

	public Collider targetBoneShieldCollider;

	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalXRayController targetXRayController;

	public GameObject mCloseSpriteObj;
	public GameObject mCLoseSpriteGrayObj;
	void Start ()
	{
		// Home is stored in local space because ResumeButtons tweens back with islocal set.
		mRecordPosVec = transform.localPosition;
		transform.localScale = recordScaleVec;
		mSlefDragDropItem = transform.GetComponent<ExampleDragDropItem> ();
		if (targetBoneShieldCollider.enabled)
		{
			targetBoneShieldCollider.enabled = false;
		}
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth> ();
		if (GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		mUICamera = transform.GetComponentInParent<Camera> ();
		mMainCamera = Camera.main;
		selfSprite = transform.GetComponent<UISprite> ();
		targetXRayController = mUICamera.GetComponentInChildren<GameHospitalXRayController> ();
		UIEventListener.Get (gameObject).onPress =  new  UIEventListener.BoolDelegate(OnPressBone);
		UIEventListener.Get (gameObject).onDrag = new UIEventListener.VectorDelegate(OnDragUpdate);
		UIEventListener.Get (gameObject).onDragEnd = new UIEventListener.VoidDelegate(OnDragItemEnd);
		UIEventListener.Get (mCloseSpriteObj).onPress = new UIEventListener.BoolDelegate (OnPressItem);
	}

	/// <summary>
	/// Releasing the close sprite resets the mission step to None; a press-down only logs.
	/// </summary>
	void OnPressItem (GameObject pObj, bool pIsDown)
	{
		if(!pIsDown)
		{
			mHospitalController.SetCurMessionStep (GameHospitalMessionType.None);
			return;
		}
		Debug.LogWarning("press name == " + pObj.name);
	}

	private void ActiveCloseButtons(bool pIsActive)
	{
		mCloseSpriteObj.GetComponent<Collider>().enabled = pIsActive;
		mCLoseSpriteGrayObj.GetComponent<Collider>().enabled = pIsActive;
	}
	
	/// <summary>
	/// Press-down lifts the piece 40 units along its local up after the scale reset. A release with
	/// no drag in between goes straight to OnDragItemEnd, because a dragged release arrives through
	/// onDragEnd instead.
	/// </summary>
	void OnPressBone ( GameObject pObj , bool pIsDown )
	{
		if(pIsDown)
		{
			transform.localScale = Vector3.one;
			GetComponent<Collider>().enabled = false;
			targetBoneShieldCollider.enabled = true;
			selfChangeUIDepth.ChangeUIDepth(true);
			ActiveCloseButtons(false);
			transform.position = transform.TransformPoint(Vector3.up*40.0f); 
			mIsDragged = false;
		}
		else if(!mIsDragged)
		{
			OnDragItemEnd(pObj);
		}
	}
	
	void OnDragUpdate ( GameObject pObj , Vector2 pDragPos)
	{
		if(mIsComplete)
		{
			return;
		}
		mIsDragged = true;
		// The segment runs from local z -2 to +2. The piece's own collider was disabled on press,
		// so Linecast reports the first other collider along it.
		Vector3 downVec = transform.TransformPoint (new Vector3 (0.0f, 0.0f, -2.0f));
		Vector3 upVec = transform.TransformPoint (new Vector3 (0.0f, 0.0f, 2.0f));

		RaycastHit hit;
		if(Physics.Linecast(downVec,upVec,out hit))
		{
			if(hit.transform == targetColliderTrans)
			{
				mIsComplete = true;
				// Stopping the drag here, together with mIsComplete, makes later drag updates and
				// drag-end calls return early.
				mSlefDragDropItem.StopDragging(gameObject);
				GetComponent<Collider>().enabled = false;
				StartCoroutine(CompleteProgress(hit.transform));
			}
		}
	}
	
	void OnDragItemEnd (GameObject pObj)
	{
		if(mIsComplete)
		{
			return;
		}
		transform.localScale = recordScaleVec;
		transform.GetComponent<Collider>().enabled = true;
		StartCoroutine (ResumeButtons());
	}
	
	IEnumerator ResumeButtons ()
	{
		iTween.MoveTo (gameObject, iTween.Hash ("position", mRecordPosVec, "islocal", true, "time", 0.3f));
		// The wait equals the 0.3 s tween time, so depth, shield and buttons are restored only
		// once the piece is back.
		yield return new WaitForSeconds (0.3f);
		selfChangeUIDepth.ChangeUIDepth (false);
		targetBoneShieldCollider.enabled = false;
		ActiveCloseButtons (true);
	}
	
	IEnumerator CompleteProgress (Transform pTrans)
	{
		// No islocal here, because hit.transform.position is a world position.
		iTween.MoveTo (gameObject, iTween.Hash ("position", pTrans.position, "time", 0.1f));
		selfSprite.color = Color.white;
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_SpliceBoneAudio, false, true, 1.0f);
		yield return new WaitForSeconds (0.1f);
		selfChangeUIDepth.ChangeUIDepth (false);
		targetBoneShieldCollider.enabled = false;
		ActiveCloseButtons (true);
		mHospitalController.PlaySpliceBoneCompleteParticle(transform.position);
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_SingleCompleteAudio, false, true, 1.0f);
		mHospitalController.spliceBoneCompleteNum += 1;
		// This uses exact equality, so only the third completion starts
		// XRayMessionCompleteProgress; later increments never start it again.
		if(mHospitalController.spliceBoneCompleteNum == 3)
		{
			StartCoroutine (targetXRayController.XRayMessionCompleteProgress ());
		}
	}

	private Vector3 GetUIToScreenPos (Camera pCamera, Vector3 pPos)
	{
		return pCamera.WorldToScreenPoint (pPos);
	}

	private GameObject GetMainCameraScreenRay (Vector3 pScreenPos)
	{
		RaycastHit hit;
		if (Physics.Raycast (mMainCamera.ScreenPointToRay(pScreenPos), out hit, Mathf.Infinity))
		{
			return hit.transform.gameObject;
		}
		return null;
	}
}
