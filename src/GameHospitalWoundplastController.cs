/*
 * Drives the wound-plaster tool. Drag start and drag end are routed to OnPressItem. While
 * dragging, Update waits for at least one pixel of pointer movement, then each frame places the
 * tool at the touch point and linecasts for a sick-data object of type Wound. A hit starts
 * MedicalToolsCollideMessage. It opens the plaster plate and waits until
 * GetWoundplastSelectMessage closes it. If a plaster was chosen, the coroutine places the next
 * plaster data over the wound. Plaster data report back through GetWoundplastItemCompleteMessage,
 * and the third report runs WoundplastMessionCompleteProgress. Coroutines and press handlers share
 * mIsDragEnd, mIsCanMove, mIsShowPlate and mSelfStatusIndex, and each guards its restore steps on
 * them.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// None means no direction has been chosen yet; since Horizontal is the only other value, any
/// movement past the threshold selects it.
/// </summary>
public enum UIDragDirection
{
	None = - 1,
	Horizontal = 0,
}

public class GameHospitalWoundplastController : MonoBehaviour
{
	private GameHospitalSceneManager mHospitalController;
	private UIDragDirection mUIDragDirection;

	public float mDragHorAngle = 60.0f;


	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;

	public GameHospitalMessionType selfMessionType;

	/// <summary>
	/// Starting true keeps Update idle until the first drag start.
	/// </summary>
	private bool mIsDragEnd = true;
	private bool mIsCanMove = true;
	private string mTempName = string.Empty;


	/// <summary>
	/// This holds the touch point in UI world space. OnDragItemUpdate writes it and Update applies
	/// it.
	/// </summary>
	private Vector3 mTargetPos = Vector3.zero;


	/// <summary>
	/// The offset is applied through TransformPoint, so it follows the dragged rotation and scale.
	/// </summary>
	public Vector3 mOffSetPos = Vector3.zero;
	private Vector3 recordPos;

	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private bool mIsShouldShowTip
	{
		get;
		set;
	}

	private UIPlayTween selfUIPlayTween;

	private Camera mMainCamera;
	private Camera mUICamera;

	public UISprite targetEffectUISprite;

	public GameObject targetWoundplastsParentObj;
	public GameHospitalWoundplastData[] targetWoundplastDatas;

	/// <summary>
	/// Each successful placement uses the next entry of targetWoundplastDatas in order.
	/// </summary>
	private int mCurWoundplastDataIndex;
	private GameHospitalWoundplastData mCurWoundplastData;
	
	private bool mIsToolComplete = false;
	private bool mIsSelect = false;

	private Vector3 mCurScreenPos;

	public bool mIsShowPlate
	{
		get;
		set;
	}

	public bool mIsCanClick
	{
		get;
		set;
	}
	
	/// <summary>
	/// Value 0 means the tool is searching for a wound. Value 2 is set on a wound hit and stops
	/// further linecasts.
	/// </summary>
	public int mSelfStatusIndex
	{
		get;
		set;
	}
	
	void Start ()
	{
		if (GameHospitalSceneManager.SharedHospitalController != null) {
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}
		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth> ();
		selfTipData = transform.GetComponent<GameHospitalTipData> ();
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween> ();
		recordPos = transform.localPosition;
		mSelfStatusIndex = 0;
		mIsShouldShowTip = false;
		mMainCamera = Camera.main;
		mUICamera = transform.GetComponentInParent<Camera> ();
		UIEventListener.Get (gameObject).onDragStart = new UIEventListener.VoidDelegate (OnDragStartItem);
		UIEventListener.Get (gameObject).onDragEnd = new UIEventListener.VoidDelegate (OnDragEndItem);
		UIEventListener.Get (gameObject).onDrag = new UIEventListener.VectorDelegate (OnDragItemUpdate);
	}

	void Update()
	{
		if(!mIsCanMove)
		{
			return;
		}
		if (mIsDragEnd)
		{
			return;
		}
		switch (mUIDragDirection)
		{
		case UIDragDirection.None :
			// The pointer is compared with the press position; a squared distance under 1 means
			// less than one pixel moved.
			Vector3 curPos = Input.mousePosition - mCurScreenPos;
			if (Vector3.SqrMagnitude(curPos) < 1.0f)
			{
				return;
			}
			mUIDragDirection = UIDragDirection.Horizontal;
			break;
		case UIDragDirection.Horizontal :
			transform.position = mTargetPos;
			transform.position = transform.TransformPoint(mOffSetPos);
			if(mSelfStatusIndex == 0)
			{
				if (!mIsShouldShowTip)
				{
					// The flag lets the tip effect start once per drag rather than every frame.
					StartCoroutine(selfTipData.StartTipEffect());
					mIsShouldShowTip = true;
				}
				// This runs a segment from local z -1 to +1. The tool's collider is off during the
				// drag, so it cannot hit itself.
				Vector3  frontPos = transform.TransformPoint(Vector3.back);
				Vector3  backPos = transform.TransformPoint(Vector3.forward);

				RaycastHit hit;
				if(Physics.Linecast(frontPos,backPos,out hit))
				{
					GameHospitalSickDatas targetData = hit.transform.GetComponent<GameHospitalSickDatas>();
					if (targetData != null && targetData.mSickType == GameHospitalSickType.Wound)
					{
						// Setting status 2 before starting the coroutine means one wound hit is
						// handled per drag.
						mSelfStatusIndex = 2;
						StartCoroutine(MedicalToolsCollideMessage(targetData));
					}
				}
			}
			break;
		}
	}

	void OnDragStartItem (GameObject pObj)
	{
		OnPressItem (pObj, true);
	}
	
	void OnDragEndItem (GameObject pObj)
	{
		OnPressItem (pObj, false);
	}

	void OnPressItem ( GameObject pObj , bool pIsDown )
	{
		if (pIsDown)
		{
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio,false,true,1.0f);
			mIsDragEnd = false;
			GetComponent<Collider>().enabled = false;
			mHospitalController.SetCurMessionStep(selfMessionType);
			mCurScreenPos = Input.mousePosition;
			mTargetPos = transform.position;
			selfChangeUIDepth.ChangeUIDepth(true);
			mHospitalController.SetHospitalShieldActive(true);
			mUIDragDirection = UIDragDirection.None;
			transform.localScale = onDragedScale;
			transform.localEulerAngles = onDragedEular;
		}
		else
		{
			// With status 0 no wound was hit, so the tool animates home. With status 2 the
			// collision coroutine does the restore instead.
			if (mSelfStatusIndex == 0)
			{
				transform.localScale = onNormalScale;
				transform.localEulerAngles = onNormalEular;
				StartCoroutine(ResumeTargetSpriteName());
			}
			mIsDragEnd = true;
			// After the mission completes, a release restores collider, shield and movement
			// immediately.
			if (mIsToolComplete)
			{
				mIsShouldShowTip = false;
				GetComponent<Collider>().enabled = true;
				mHospitalController.SetHospitalShieldActive(false);
				mSelfStatusIndex = 0;
				mIsCanMove = true;
			}
		}
	}
	
	void OnDragItemUpdate (GameObject pDragPos , Vector2 pPos)
	{
		// The current touch position is used instead of the drag delta. z is zeroed before
		// conversion.
		Vector3 temPos = new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y,0.0f);
		mTargetPos = GetScreenToUIWorldPos (temPos);
	}
	
	IEnumerator ResumeTargetSpriteName ()
	{
		if (mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
		}
		iTween.MoveTo (gameObject, iTween.Hash ("position", recordPos, "islocal", true, "time", 0.3f));
		yield return new WaitForSeconds (0.3f);
		
		// If a new drag began during the 0.3 s return, the collider, depth and shield are left as
		// that drag set them.
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
		}
	}

	public IEnumerator HideWoundplastPlate ()
	{
		// Clearing mIsShowPlate after the shrink is what releases the wait loop in
		// MedicalToolsCollideMessage.
		iTween.ScaleTo (targetWoundplastsParentObj, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f,  "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds (0.3f);
		targetWoundplastsParentObj.SetActive (false);
		mIsShowPlate = false;
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
			mIsShouldShowTip = false;
		}	
	}

	private IEnumerator ShowWoundplastPlate ()
	{
		
		mIsShowPlate = true;
		// mIsCanMove false freezes Update's movement while the plate is open. mIsSelect is cleared
		// so an earlier choice does not carry over.
		mIsCanMove = false;
		mIsSelect = false;
		targetWoundplastsParentObj.SetActive (true);
		targetWoundplastsParentObj.transform.localPosition = Vector3.zero;
		targetWoundplastsParentObj.transform.localScale = Vector3.one * 0.01f;
		iTween.ScaleTo (targetWoundplastsParentObj, iTween.Hash ("scale", Vector3.one * 1.5f, "time", 0.3f,  "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.3f);
		// Buttons can only choose once the pop-in animation has finished.
		mIsCanClick = true;
	}

	public void ResumeWoundplastController ()
	{
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		targetEffectUISprite.alpha = 1.0f;
		if (mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			selfChangeUIDepth.ChangeUIDepth(false);
			mHospitalController.SetHospitalShieldActive(false);
			mUIDragDirection = UIDragDirection.None;
			mIsShouldShowTip = false;
			mSelfStatusIndex = 0;
		}
		StartCoroutine (HideWoundplastPlate ());
	}

	IEnumerator MedicalToolsCollideMessage (GameHospitalSickDatas pTempData)
	{
		// This defers the rest to the end of the frame in which Update found the wound.
		yield return new WaitForEndOfFrame();
		StartCoroutine(ShowWoundplastPlate());
		iTween.ScaleFrom (targetEffectUISprite.gameObject, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f,  "easetype", iTween.EaseType.easeOutBack));
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		
		while(mIsShowPlate)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (mIsSelect)
		{
			GameObject targetObj = targetWoundplastDatas[mCurWoundplastDataIndex].gameObject;
			targetObj.SetActive(true);
			targetObj.transform.localPosition = pTempData.transform.localPosition;
			targetObj.transform.localScale = Vector3.one * 0.5f;
			// The plaster is rotated mThornIndex times 105 degrees about z; for example, index 2
			// gives 210 degrees.
			targetObj.transform.localEulerAngles = pTempData.mThornIndex * Vector3.forward * 105.0f;
			mCurWoundplastData = targetWoundplastDatas[mCurWoundplastDataIndex];
			pTempData.gameObject.SetActive(false);
			// Starting by string on the data component runs the coroutine on that plaster object.
			targetWoundplastDatas[mCurWoundplastDataIndex].StartCoroutine("CoverWoundplastProgress");
			mCurWoundplastDataIndex += 1;
			
			mHospitalController.PlayTaskCompleteParticleEffect(mCurWoundplastData.transform.position,true);
			mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_SingleCompleteAudio,false,true,1.0f);
			mCurWoundplastData.ChangeTargetSpriteName(mTempName);
		}
		
		// The tool stays frozen at rest until the finger lifts, and only then are the collider and
		// shield restored.
		while (!mIsDragEnd)
		{		
			yield return new WaitForEndOfFrame();
		}
		
		mIsCanMove = true;
		mIsShouldShowTip = false;
		GetComponent<Collider>().enabled = true;
		mHospitalController.SetHospitalShieldActive(false);
		mSelfStatusIndex = 0;
		mIsCanMove = true;
	}

	IEnumerator WoundplastCollideMessage (GameHospitalWoundplastData pTempData)
	{
		mIsShouldShowTip = false;
		yield return new WaitForEndOfFrame();
		GetComponent<Collider>().enabled = false;
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_WoundplastWorkAudio,false,true,1.0f);
		mCurWoundplastData = pTempData;
		StartCoroutine(ShowWoundplastPlate());
		transform.localPosition = recordPos;
		transform.localScale = onNormalScale;
		iTween.ScaleFrom (targetEffectUISprite.gameObject, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.3f,  "easetype", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds (0.3f);
		GetComponent<Collider>().enabled = true;
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.SetHospitalShieldActive(false);
		mSelfStatusIndex = 0;
	}

	IEnumerator WoundplastMessionCompleteProgress ()
	{
		
		mIsCanMove = false;
		transform.localScale = onNormalScale;
		transform.localEulerAngles = onNormalEular;
		iTween.MoveTo(gameObject,iTween.Hash("position",Vector3.zero,"islocal",true,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.3f);
		selfChangeUIDepth.ChangeUIDepth(false);
		mHospitalController.PlayTaskCompleteParticleEffect(transform.position,false);
		mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio,false,true,1.0f);
		selfUIPlayTween.Play(true);
		if(mIsDragEnd)
		{
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
			// The shield is dropped only if this tool's mission is still current, so another
			// mission's shield stays up.
			if (mHospitalController.CurrentMessionType == selfMessionType)
			{
				mHospitalController.SetHospitalShieldActive(false);
			}
		} 
		mIsToolComplete = true;
		mHospitalController.firstPageMessionFinishedNum += 1;
		mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
		mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.WoundplastMession);
	}
	
	public void GetWoundplastItemCompleteMessage ()
	{
		mHospitalController.woundplastCompleteNum += 1;
		// Exact equality means only the third plaster completion runs the mission completion.
		if (mHospitalController.woundplastCompleteNum == 3)
		{
			StartCoroutine(WoundplastMessionCompleteProgress());
		}
	}

	public void GetWoundplastSelectMessage ( string pTempName)
	{
		// An empty name means the plate was closed without a choice, so no plaster is placed.
		if(pTempName == string.Empty)
		{
			mIsSelect = false;
		}
		else
		{
			mIsSelect = true;
		}
		mTempName = pTempName;
		StartCoroutine(HideWoundplastPlate());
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

	/// <summary>
	/// The input z is 0, so the point is mapped at zero depth from the UI camera.
	/// </summary>
	private Vector3 GetScreenToUIWorldPos (Vector3 pPos)
	{
		return mUICamera.ScreenToWorldPoint (pPos);
	}
}
