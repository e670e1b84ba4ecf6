/*
 * Drives one draggable bandage item in the hospital mini-game UI, with mSelfStatusIndex as a small
 * state machine: 0 is draggable, 1 is the timed covering phase, and 2 is placed on the tray. Start
 * wires the NGUI drag callbacks, and each of them acts only in state 0. While the item is dragged,
 * a short line cast through it looks for a collider whose sick type is Tray. A hit switches to
 * state 2 and parks the item, then notifies the GameHospitalWoundplastController. Releasing
 * anywhere else sends the item back to its recorded spot and restores input after 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHospitalWoundplastData : MonoBehaviour
{
	#region --- 公共变量
	public Vector3 onNormalScale;
	public Vector3 onDragScale;
	public Vector3 onCompleteScale;
	
    #endregion


    #region --- 私有变量
	GameHospitalSceneManager mHospitalController;
	/// <summary>
	/// True while the item is being dragged; WoundplastCoverEffect keeps its hint tweens running
	/// until this turns true.
	/// </summary>
	bool mIsUnCoverWound { get; set; }

	/// <summary>
	/// Local position captured in CoverWoundplastProgress; OnDragItemEnd tweens back to it, and it
	/// stays Vector3.zero until that capture runs.
	/// </summary>
	Vector3 recordPosVec;
	ExampleDragDropItem mDragDropItem;
	GameObject targetCloneObj;
	GameObject targetWoundObj;
	Camera mUICamera;
	GameHospitalChangeUIDepth selfChangeUIDepth;
	public TweenAlpha targetTweenAlphaEffect;
    public UISprite targetChangeUISprite;
	GameHospitalWoundplastController targetWoundplastController;
	UIButtonScale selfButtonScale;
	/// <summary>
	/// Other bandage items whose colliders are switched off for the length of a drag and switched
	/// back on afterwards.
	/// </summary>
	public Transform[] brotherWoundplastTrans;
	public bool mCanNotChange { get; set; }
	/// <summary>
	/// 0 = drag allowed, 1 = waiting in CoverWoundplastProgress, 2 = dropped on the tray; the drag
	/// handlers only act on 0.
	/// </summary>
	private int mSelfStatusIndex { get; set; }
	public GameHospitalSickType selfSickType;
	public Transform targetDragParentTrans;
	/// <summary>
	/// Parent at start-up, restored when a drag ends without reaching the tray.
	/// </summary>
	Transform recordParentTrans;
	public TweenAlpha targetTipTweenAlpha;
    // 私有变量
    #endregion


    #region --- 系统函数
	void Start ()
	{
		// The shared scene manager is taken only when one exists; every later audio and UI call
		// goes through it.
		if (GameHospitalSceneManager.SharedHospitalController != null) {
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		recordParentTrans = transform.parent;
		mDragDropItem = transform.GetComponent<ExampleDragDropItem> ();
		// Dragging and the button scale effect stay off until CoverWoundplastProgress enables them
		// when it finishes.
		mDragDropItem.enabled = false;
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth> ();
		selfButtonScale = transform.GetComponent<UIButtonScale> ();
		selfButtonScale.enabled = false;
		mUICamera = transform.GetComponentInParent<Camera> ();
		targetTweenAlphaEffect.enabled = false;
		targetTipTweenAlpha.enabled = false;
		// Looks up the controller among the UI camera's children, so this item must sit under a
		// Camera in the hierarchy.
		targetWoundplastController = mUICamera.GetComponentInChildren<GameHospitalWoundplastController> ();
		// Assignment with = replaces any handlers already registered on this object's listener.
		UIEventListener.Get (this.gameObject).onDragStart = OnDragItemStart;
		UIEventListener.Get (this.gameObject).onDrag = OnDragItemUpdate;
		UIEventListener.Get (this.gameObject).onDragEnd = OnDragItemEnd;
    }
	#endregion


	#region --- 初始化
	#endregion
	

	#region --- 外部调用函数
	
	#endregion


	#region --- 自身 内部调用函数
	void OnDragItemStart (GameObject pObj)
	{
		switch (mSelfStatusIndex) {
		case 0:
			selfButtonScale.enabled = false;
			// Removes any TweenScale so that it cannot overwrite the drag scale set below.
			Destroy (transform.GetComponent<TweenScale> ());
			// TransformPoint turns a local offset of 40 up into world space, so the lift follows
			// the item's own rotation and scale.
			transform.position = transform.TransformPoint (Vector3.up * 40f);
			transform.parent = targetDragParentTrans;
			transform.localScale = onDragScale;
			// The item's own collider is turned off so that the line cast in OnDragItemUpdate
			// reports what lies beneath it.
			GetComponent<Collider> ().enabled = false;
			selfChangeUIDepth.ChangeUIDepth (true);
			mHospitalController.SetCheckListButtonActive (false);
			for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
				brotherWoundplastTrans [i].GetComponent<Collider> ().enabled = false;
			}
			mIsUnCoverWound = true;
			mHospitalController.ShowOrHideTrayObj (true);
			mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_WoundplastWorkAudio);
			break;
		}
	}

	void OnDragItemUpdate (GameObject pObj, Vector2 pDragPos)
	{
		switch (mSelfStatusIndex) {
		case 0:
			// The segment runs from one local unit behind the item to one in front of it, crossing
			// its depth.
			Vector3 tempStartPos = transform.TransformPoint (Vector3.back);
			Vector3 tempEndPos = transform.TransformPoint (Vector3.forward);
			RaycastHit tempAllHitData;

			if (Physics.Linecast (tempStartPos, tempEndPos, out tempAllHitData)) {
				GameHospitalSickDatas tempHitData = tempAllHitData.transform.GetComponent<GameHospitalSickDatas> ();
				if (tempHitData != null && tempHitData.mSickType == GameHospitalSickType.Tray) {
					// Entering state 2 before starting the coroutine makes every later drag
					// callback, including OnDragItemEnd, skip this item.
					mSelfStatusIndex = 2;
					StartCoroutine (SelfWoundplastCompleteProgress (tempHitData));
					return;
				}
			}
			break;
		}
	}

	void OnDragItemEnd (GameObject pObj)
	{
		switch (mSelfStatusIndex) {
		case 0:
			// A release that misses the tray restores the original parent; the 0.3 second move
			// below matches the wait in ResumeWoundplastData.
			transform.parent = recordParentTrans;
			transform.localScale = onCompleteScale;
			mIsUnCoverWound = false;
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", recordPosVec, "islocal", true, "time", 0.3f));
			mHospitalController.SetCheckListButtonActive (true);
			mHospitalController.ShowOrHideTrayObj (false);
			StartCoroutine (ResumeWoundplastData ());
			break;
		}
	}

	/// <summary>
	/// Waits for the return tween to finish, then re-enables input on this item and its siblings
	/// and restarts the hint effect.
	/// </summary>
	IEnumerator ResumeWoundplastData ()
	{
		yield return new WaitForSeconds (0.3F);
		selfButtonScale.enabled = true;
		GetComponent<Collider> ().enabled = true;
		selfChangeUIDepth.ChangeUIDepth (false);
		for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
			brotherWoundplastTrans [i].GetComponent<Collider> ().enabled = true;
		}
		StartCoroutine (WoundplastCoverEffect ());
	}

    /// <summary>
    /// Seconds CoverWoundplastProgress waits before the item becomes draggable.
    /// </summary>
    private float mCanChangeRemainingTime = 10f;
	/// <summary>
	/// Stays in state 1 for mCanChangeRemainingTime seconds, then checks every frame until the
	/// controller's mIsShowPlate is false. After that it removes the Rigidbody, returns to state 0,
	/// enables dragging and plays the completion effects.
	/// </summary>
	IEnumerator CoverWoundplastProgress ()
	{
		mSelfStatusIndex = 1;
		selfChangeUIDepth.ChangeUIDepth (false);
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_WoundplastWorkAudio);
		recordPosVec = transform.localPosition;
		yield return new WaitForSeconds (mCanChangeRemainingTime);
		while (targetWoundplastController.mIsShowPlate) {
			yield return new WaitForEndOfFrame ();
		}
		selfButtonScale.enabled = true;
		Destroy (GetComponent<Rigidbody> ());
		mSelfStatusIndex = 0;
		mDragDropItem.enabled = true;
		mHospitalController.PlayTaskCompleteParticleEffect (transform.position);
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_SingleCompleteAudio);
		StartCoroutine (WoundplastCoverEffect ());
	}

	public void ChangeTargetSpriteName (string pTempName)
	{
		targetChangeUISprite.spriteName = pTempName;
	}

	IEnumerator WoundplastCoverEffect ()
	{
		// Moves the tip to the item and runs both alpha tweens until the next drag starts, then
		// disables them. It also zeroes their alpha so the hint vanishes instead of freezing
		// mid-fade.
		targetTipTweenAlpha.transform.position = transform.position;
		targetTipTweenAlpha.enabled = true;
		targetTweenAlphaEffect.enabled = true;
		while (!mIsUnCoverWound) {
			yield return new WaitForEndOfFrame ();
		}
		targetTipTweenAlpha.enabled = false;
		targetTipTweenAlpha.GetComponent<UIWidget> ().alpha = 0;
		targetTweenAlphaEffect.enabled = false;
		targetTweenAlphaEffect.GetComponent<UISprite> ().alpha = 0;
	}

	IEnumerator SelfWoundplastCompleteProgress (GameHospitalSickDatas pTargetData)
	{
		// Ends the active drag before the drag component is destroyed, so this item can never be
		// dragged again.
		mDragDropItem.StopDragging (this.gameObject);
		Destroy (mDragDropItem);
		// Snaps the item into the tray target's parent at the target's local position.
		transform.parent = pTargetData.transform.parent;
		transform.localPosition = pTargetData.transform.localPosition;
		transform.localScale = onCompleteScale;
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_InPlateAudio);
		mHospitalController.ShowOrHideTrayObj (false, this.gameObject);
		mHospitalController.SetCheckListButtonActive (true);
		yield return new WaitForSeconds (0.5f);
		for (int i = 0; i < brotherWoundplastTrans.Length; i++) {
			brotherWoundplastTrans [i].GetComponent<Collider> ().enabled = true;
		}
		// Parks the item 1000 local units down rather than destroying it, then reports the
		// completion to the controller.
		transform.localPosition = Vector3.down * 1000f;
		targetWoundplastController.GetWoundplastItemCompleteMessage ();
	}


    
    #endregion
}
