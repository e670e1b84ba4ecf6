/*
 * Lets the player drag an X-ray tool across the UI and checks what lies under it in the 3D scene.
 * OnDragItemUpdate stores the touch as a UI world point, and Update moves the tool there once the
 * pointer has moved at least one pixel. While mIsXRayMachineWork is set, SetXRayMachine keeps a
 * machine object and the bone panel's clip window under the tool. A main-camera ray hitting an
 * XRayCheck collider starts XRayCompleteProgress, which flashes a light and begins bone splicing.
 * ResumeXRayController and XRayMessionCompleteProgress are the public resets, and the second one
 * marks the tool complete and reports the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHospitalXRayController : MonoBehaviour
{
	#region --- 公共变量
    public float mDragHorAngle = 60;
    /// <summary>
    /// True whenever no drag is in progress; Update does nothing while it is set.
    /// </summary>
    bool mIsDragEnd = true;
    /// <summary>
    /// Cleared by XRayCompleteProgress so the tool stops following the pointer until it is
    /// released.
    /// </summary>
    bool mIsCanMove = true;
    /// <summary>
    /// UI world position of the latest touch, written by OnDragItemUpdate and applied in Update.
    /// </summary>
    Vector3 mTargetPos = Vector3.zero;
	GameHospitalSceneManager mHospitalController;
	/// <summary>
	/// None until the pointer moves at least one pixel after a press, then Horizontal, which is the
	/// state that moves the tool.
	/// </summary>
	UIDragDirection mUIDragDirection;
    /// <summary>
    /// Offset in the tool's own local space, added after the tool is moved to the touch point.
    /// </summary>
    public Vector3 mOffSetPos = Vector3.zero;
	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
	public GameHospitalMessionType selfMessionType;
	public UISprite targetEffectUISprite;
	public GameObject targetXRayMachineObj;
	public UIPanel targetXRayBonePanel;
	public GameObject targetTipLightObj;
    #endregion


    #region --- 私有变量
	/// <summary>
	/// Home local position used by every reset.
	/// </summary>
	Vector3 recordPos;
	UIPlayTween selfUIPlayTween;
	GameHospitalChangeUIDepth selfChangeUIDepth;
	Camera mMainCamera;
	Camera mUICamera;
	float mXRayAudioDuration;
	bool mIsXRayMachineWork;
	/// <summary>
	/// Set only by XRayMessionCompleteProgress; once it is set, dragging still moves the tool but
	/// detection stops.
	/// </summary>
	bool mIsToolComplete;
	/// <summary>
	/// Set by ResumeXRayController so that the next release fully restores the tool even if a drag
	/// was in progress.
	/// </summary>
	bool mIsNeedResume;
	/// <summary>
	/// 0 while idle or dragging, 2 once an XRayCheck target has been found.
	/// </summary>
	public int mSelfStatusIndex { get; set; }

    #endregion


    #region --- 系统函数
	void Start ()
	{
		if (GameHospitalSceneManager.SharedHospitalController != null) {
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween> ();
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth> ();
		recordPos = transform.localPosition;
		mSelfStatusIndex = 0;
		mIsShouldShowTip = false;
		mMainCamera = Camera.main;
		mUICamera = transform.GetComponentInParent<Camera> ();
		
		UIEventListener.Get (this.gameObject).onDragStart = OnDragStartItem;
		UIEventListener.Get (this.gameObject).onDragEnd = OnDragEndItem;
		UIEventListener.Get (this.gameObject).onDrag = OnDragItemUpdate;
	}

	void Update ()
	{
		// Runs before the early returns, so the machine and clip window follow the tool whenever
		// the flag is on.
		if (mIsXRayMachineWork) {
			SetXRayMachine ();
		}
		if (!mIsCanMove) {
			return;
		}
		if (mIsDragEnd) {
			return;
		}
		switch (mUIDragDirection) {

		case UIDragDirection.None:
			// Both positions have z 0; for example, a move of 0.5 pixels gives 0.25, which is
			// below 1, so the state stays None.
			Vector3 tempSub = Input.mousePosition - mCurScreenPos;
			if (Vector3.SqrMagnitude (tempSub) < 1) {
				return;
			}
			mUIDragDirection = UIDragDirection.Horizontal;
			
			break;
		case UIDragDirection.Horizontal:
			transform.position = mTargetPos;
			// Moves the tool to the touch point, then shifts it by mOffSetPos through
			// TransformPoint, which applies the tool's rotation and scale.
			transform.position = transform.TransformPoint (mOffSetPos);
			if (mSelfStatusIndex == 0) {
				// mIsShouldShowTip ensures the machine is switched on and the move sound started
				// only once per drag.
				if (!mIsShouldShowTip) {
					targetEffectUISprite.alpha = 0;
					targetXRayMachineObj.SetActive (true);
					SetXRayMachine ();
					mIsXRayMachineWork = true;
					mIsShouldShowTip = true;
					mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_XRayMachineMoveAudio, true, false);
				}
				if (mIsToolComplete) {
					return;
				}
				// Converts the tool's UI world position to a screen point with the UI camera, then
				// casts from the main camera through that point into the scene.
				Vector3 tempPos = GetUIToScreenPos (mUICamera, transform.position);
				GameObject tempObj = GetMainCameraScreenRay (tempPos);
				if (tempObj != null) {
					GameHospitalSickDatas tempData = tempObj.transform.GetComponent<GameHospitalSickDatas> ();
					if (tempData != null && tempData.mSickType == GameHospitalSickType.XRayCheck) {
						// State 2 closes this branch, so detection fires at most once until a
						// reset sets the state back to 0.
						mSelfStatusIndex = 2;
						mHospitalController.StopEffectAudio ();
						StartCoroutine (XRayCompleteProgress ());
						return;
					}
				}
			}
			break;
        }
    }
	#endregion
	

	#region --- 外部调用函数

	#endregion


	#region --- 自身 内部调用函数


	void OnDragStartItem (GameObject pObj)
	{
		OnPressItem (pObj, true);
	}

	void OnDragEndItem (GameObject pObj)
	{
		OnPressItem (pObj, false);
	}

	void OnPressItem (GameObject pObj, bool pIsDown)
	{
		if (pIsDown) {
			mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_TapToolAudio);
			// On press, the tool's collider is switched off and the shield and UI depth are
			// raised. The screen position is recorded for the one-pixel threshold in Update.
			mIsDragEnd = false;
			GetComponent<Collider> ().enabled = false;	
			// The mission step is reported only while the tool is not complete.
			if (!mIsToolComplete) {
				mHospitalController.SetCurMessionStep (selfMessionType);
			}
			mCurScreenPos = Input.mousePosition;
			mTargetPos = transform.position;
			selfChangeUIDepth.ChangeUIDepth (true);
			mHospitalController.SetHospitalShieldActive (true);
			mUIDragDirection = UIDragDirection.None;
			transform.localScale = onDragedScale;
			transform.localEulerAngles = onDragedEular;
		} else {
			switch (mSelfStatusIndex) {
			case 0:
				transform.localScale = onNormalScale;
				transform.localEulerAngles = onNormalEular;
				mHospitalController.StopEffectAudio ();
				StartCoroutine (ResumeTargetSpriteName ());
				break;
			}
			mIsDragEnd = true;
			// After completion or a pending reset, releasing fully restores the tool, its
			// collider, the shield and movement.
			if (mIsToolComplete||mIsNeedResume) {
				mIsShouldShowTip = false;
				GetComponent<Collider> ().enabled = true;
				mHospitalController.SetHospitalShieldActive (false);
				mSelfStatusIndex = 0;
				mIsCanMove = true;
				mIsNeedResume = false;
			}
		}
	}


	Vector3 mCurScreenPos;
	private void OnDragItemUpdate (GameObject pDragPos, Vector2 pPos)
	{
		// Reads the current touch position instead of the drag delta, so the tool tracks the
		// finger's absolute position.
		Vector3 tempCurPos = new Vector3 (UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0);
		mTargetPos = GetScreenToUIWorldPos (tempCurPos);
	}

	//当打击框 消失的时候 资源变回原先的;
	IEnumerator ResumeTargetSpriteName ()
	{
		if (mIsShouldShowTip) {
			mIsShouldShowTip = false;
		}
		if (mIsXRayMachineWork) {
			mIsXRayMachineWork = false;
			targetXRayMachineObj.SetActive (false);
			targetXRayBonePanel.clipOffset = new Vector2 (0, 500);
			transform.localPosition = recordPos;
			targetEffectUISprite.alpha = 1;
			iTween.ScaleFrom (targetEffectUISprite.gameObject, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
			yield return new WaitForSeconds (0.3f);
		}
		yield return new WaitForEndOfFrame ();
		if (mIsDragEnd) {
			GetComponent<Collider> ().enabled = true;
			selfChangeUIDepth.ChangeUIDepth (false);
			mHospitalController.SetHospitalShieldActive (false);
			mUIDragDirection = UIDragDirection.None;
		}
	}

	/// <summary>
	/// With pIsShow false, the clip offset is pushed to (1000, 1000). Otherwise the machine moves
	/// to the tool, and its local x and y become the clip offset; a machine at local (120, -40)
	/// gives clipOffset (120, -40).
	/// </summary>
	void SetXRayMachine (bool pIsShow = true)
	{
		if (!pIsShow) {
			targetXRayBonePanel.clipOffset = Vector2.one * 1000;
			return;
		}
		targetXRayMachineObj.transform.position = transform.position;
		Vector2 temp = new Vector2 (targetXRayMachineObj.transform.localPosition.x, targetXRayMachineObj.transform.localPosition.y);
		targetXRayBonePanel.clipOffset = temp;
	}

	//取消当前 拖动器
	public void ResumeXRayController ()
	{
		// Cancels splicing and puts the tool back at its home position, scale and angle. The
		// sprite pops only when a detection has happened, that is, when the state is not 0.
		mHospitalController.StartSpliceBoneProgress (false);
		targetXRayMachineObj.SetActive (false);
		targetXRayBonePanel.clipOffset = new Vector2 (0, 500);
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		targetEffectUISprite.alpha = 1;
		if (mSelfStatusIndex != 0) {
			iTween.ScaleFrom (targetEffectUISprite.gameObject, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		}
		mIsNeedResume = true;
		// If a drag is still in progress, the rest of the reset waits for the release through
		// mIsNeedResume.
		if (mIsDragEnd) {
			GetComponent<Collider> ().enabled = true;
			selfChangeUIDepth.ChangeUIDepth (false);
			// A completed tool leaves the shield to its own completion flow.
			if (!mIsToolComplete) {
				mHospitalController.SetHospitalShieldActive (false);
			}
			mUIDragDirection = UIDragDirection.None;
			mIsShouldShowTip = false;
			mSelfStatusIndex = 0;
		}
	}

	IEnumerator XRayCompleteProgress ()
	{
        // Freezes movement and machine tracking. The loop below plays four flashes of 0.1 seconds
        // on and 0.1 seconds off, 0.8 seconds in all.
        mIsCanMove = false;
        mIsXRayMachineWork = false;
        yield return new WaitForEndOfFrame();
        mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);
		for (int flashNum = 0; flashNum < 4; flashNum++) {
			mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_XRayFindAudio);
			targetTipLightObj.SetActive (true);
			yield return new WaitForSeconds (0.1f);
			targetTipLightObj.SetActive (false);
			yield return new WaitForSeconds (0.1f);
		}
		
		yield return new WaitForEndOfFrame ();
		mHospitalController.StartSpliceBoneProgress (true);
		
        yield return new WaitForEndOfFrame();
		targetXRayMachineObj.SetActive (false);
		SetXRayMachine (false);
        // Waits for the finger to lift before giving input back.
        while (!mIsDragEnd)
        {
            yield return new WaitForEndOfFrame();
        }
        mIsCanMove = true;
        mIsShouldShowTip = false;
		GetComponent<Collider> ().enabled = true;
		mHospitalController.SetHospitalShieldActive (false);
		mSelfStatusIndex = 0;
        mIsCanMove = true;
    }

	public IEnumerator XRayMessionCompleteProgress ()
	{
		// Returns the tool home and waits for the 0.3 second pop, then plays the completion
		// effects. It marks the tool complete, adds one to the page's finished count and reports
		// XRayMession.
		mHospitalController.StartSpliceBoneProgress (false);
		targetXRayMachineObj.SetActive (false);
		targetXRayBonePanel.clipOffset = new Vector2 (0, 500);
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		targetEffectUISprite.alpha = 1;
		iTween.ScaleFrom (targetEffectUISprite.gameObject, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.3f);
		selfChangeUIDepth.ChangeUIDepth (false);
		mHospitalController.PlayTaskCompleteParticleEffect (transform.position, false);
		mHospitalController.PlayEffectAudio (GameAudioClipType.Hospital_MessionCompleteAudio);
		selfUIPlayTween.Play (true);
		if (mIsDragEnd) {
			GetComponent<Collider> ().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
		}
		mIsToolComplete = true;
		mHospitalController.secondPageMessionFinishedNum += 1;
		mHospitalController.SetCurMessionStep (GameHospitalMessionType.None);
		mHospitalController.GetMessionCompleteMessage (GameHospitalMessionType.XRayMession);
	}

    private bool mIsShouldShowTip { get; set; }

    #endregion
#region -- X射线需要的语句 上边的上移了一下 方便和其他代码合并

    Vector3 GetUIToScreenPos (Camera pCamera, Vector3 pPos)
    {
        return pCamera.WorldToScreenPoint (pPos);
    }

    /// <summary>
    /// Returns the first object hit at any distance, or null when the ray hits nothing.
    /// </summary>
    GameObject GetMainCameraScreenRay (Vector3 pScreenPos)
    {
        RaycastHit tempHit;
        if (Physics.Raycast (mMainCamera.ScreenPointToRay (pScreenPos), out tempHit, Mathf.Infinity)) {
            return tempHit.transform.gameObject;
        }
        return null;
    }

    Vector3 GetScreenToUIWorldPos (Vector3 pPos)
    {
        return mUICamera.ScreenToWorldPoint (pPos);
    }
                
#endregion
}
