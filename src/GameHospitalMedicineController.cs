/*
 * Makes the medicine tool draggable on the UI layer and completes its step when the tool reaches
 * the patient; the flow matches the echometer tool, with a different hit point and finish. The
 * drag callbacks registered in Start feed a UI-world target that Update applies each frame. Once
 * the pointer moves, Update starts the tip effect and casts a main-camera ray from a point offset
 * from the tool. A hit on a GameHospitalSickDatas of type ThermometerCheck starts
 * MedicineCompleteProgress, which plays the eating animation, fades the face material's red
 * through ItweenFaceColorChange, and reports the step to the shared manager on the first
 * completion only. An earlier release tweens the tool back through ResumeTargetSpriteName.
 */
using UnityEngine;
using System.Collections;

public class GameHospitalMedicineController : MonoBehaviour
{
    // self parent Component
    private GameHospitalSceneManager mHospitalController;
    private UIDragDirection mUIDragDirection;

    public float mDragHorAngle = 60f;
    private bool mIsDragEnd = true;
    /// <summary>
    /// Cleared when completion starts and never set back in this class, so after its step the tool
    /// no longer follows drags.
    /// </summary>
    private bool mIsCanMove = true;
    private Vector3 mTargetPos = Vector3.zero;
	public Vector3 mOffSetPos = Vector3.zero;

	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
    public GameHospitalMessionType selfMessionType;

	private Vector3 recordPos;
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private UIPlayTween selfUIPlayTween;

	public int mSelfStatusIndex{get;set;}
	private bool mIsShouldShowTip{get;set;}

    private Camera mMainCamera;
    private Camera mUICamera;
    public UISprite targetEffectUISprite;

    /// <summary>
    /// Set at the end of MedicineCompleteProgress. From then on, release only lifts the shield.
    /// </summary>
    private bool mIsToolComplete = false;
    private Vector3 mCurScreenPos;

	void Start () 
	{
		if(GameHospitalSceneManager.SharedHospitalController != null)
		{
			mHospitalController = GameHospitalSceneManager.SharedHospitalController;
		}

		selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
		selfTipData = transform.GetComponent<GameHospitalTipData>();
		selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();
		recordPos = transform.localPosition;
		mSelfStatusIndex = 0;
		mIsShouldShowTip = false;
        mMainCamera = Camera.main;
        mUICamera = transform.GetComponentInParent<Camera>();
        UIEventListener.Get(gameObject).onDragStart = OnDragStartItem;
        UIEventListener.Get(gameObject).onDragEnd = OnDragEndItem;
        UIEventListener.Get(gameObject).onDrag = OnDragItemUpdate;
	}

    void Update()
    {  
        if(!mIsCanMove)
        {
            return;
        }

        if(mIsDragEnd)
        {
            return;
        }

		switch (mUIDragDirection) 
		{
			case UIDragDirection.None:
				Vector3 dis = Input.mousePosition - mCurScreenPos;

				// The tool starts following only after the pointer has moved at least one pixel
				// from the press point.
				if (Vector3.SqrMagnitude (dis) < 1f) {
					return;
				}

				mUIDragDirection = UIDragDirection.Horizontal;

				break;
			
			case UIDragDirection.Horizontal:
				transform.position = mTargetPos;
				transform.position = transform.TransformPoint(mOffSetPos);

				if(mSelfStatusIndex == 0)
				{
					if(!mIsShouldShowTip)
					{
                        // The tip effect starts once per drag; ResumeTargetSpriteName stops it and
                        // clears the flag on release.
                        StartCoroutine(selfTipData.StartTipEffect());
                        mIsShouldShowTip = true;
					}

                    // The hit test uses a point 25 units left of and below the tool's pivot, in
                    // the tool's local space, not the pivot itself.
                    Vector3 pActivePos = transform.TransformPoint(new Vector3(-25,-25,0));
                    Vector3 pScreenPos = GetUIToScreenPos(mUICamera,pActivePos);
                    GameObject pTargetObj = GetMainCameraScreenRay(pScreenPos);

                    if(pTargetObj != null)
                    {
                        GameHospitalSickDatas pSickDatas = pTargetObj.transform.GetComponent<GameHospitalSickDatas>();
                        // The sick type checked here is ThermometerCheck, so the step completes on
                        // whatever object carries that type.
                        if(pSickDatas != null && pSickDatas.mSickType == GameHospitalSickType.ThermometerCheck)
                        {
                            // Status 2 stops further hit tests and makes release skip the tween
                            // back to the start.
                            mSelfStatusIndex = 2;
                            StartCoroutine(MedicineCompleteProgress());
                        }
                    }
				}

				break;

			default:
				break;
		}
    }

    #region When on drag item
    private void OnDragStartItem(GameObject pObj)
    {
        OnPressItem(pObj,true);
    }

    private void OnDragEndItem(GameObject pObj)
    {
        OnPressItem(pObj,false);
    }

	private void OnPressItem(GameObject pObj , bool pIsDown)
	{
		if (pIsDown)
        {
            mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_TapToolAudio,false,true,1f);
			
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
			switch(mSelfStatusIndex)
			{
				case 0:
					transform.localScale = onNormalScale;
					transform.localEulerAngles = onNormalEular;
					
					StartCoroutine(ResumeTargetSpriteName());

					break;
				default:

				break;
			}

			mIsDragEnd = true;
            // Once the tool is complete, release only lifts the shield; nothing in this branch
            // re-enables the collider.
            if(mIsToolComplete)
            {
                mHospitalController.SetHospitalShieldActive(false);
            }
		}
	}

    // when on drag item update
    private void OnDragItemUpdate(GameObject pDragPos , Vector2 pPos)
    {
        Vector3 pTargetPos = new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y,0f); 
        mTargetPos = GetScreenToUIWorldPos(pTargetPos);
    }

    #endregion

    private IEnumerator ResumeTargetSpriteName()
    {
        if(mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
		}

        // The tool glides back to its recorded local position over 0.3 s instead of snapping
        // there.
        iTween.MoveTo(gameObject,iTween.Hash("position",recordPos,"islocal",true,"time",0.3f));
        yield return new WaitForSeconds(0.3f);

        // If a new drag began during the 0.3 s, the collider, depth and shield stay as that drag
        // set them.
        if (mIsDragEnd)
        {
            GetComponent<Collider>().enabled = true;
            selfChangeUIDepth.ChangeUIDepth(false);
            mHospitalController.SetHospitalShieldActive(false);
            mUIDragDirection = UIDragDirection.None;
        }
    }

    private IEnumerator MedicineCompleteProgress()
    {
        mIsCanMove = false;
        targetEffectUISprite.alpha = 0f;
        // Plays the medicine animation, then queues the looping cure idle. The 2.3 s wait gives
        // the animation and audio time to play before the face fade begins.
        mHospitalController.PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Medicine,GameCharacterAnimType.Hospital_CureIdle);
        mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_EatMedcinePersonAudio,false,true,1f);
        yield return new WaitForSeconds(2.3f);
        // The tool moves to its parent's local origin here, not back to its recorded start.
        transform.localPosition = Vector3.zero;
        // This counter lives on the shared manager. Only the completion that makes it exactly 1
        // reports the step, so a second completion fades the face again but adds no progress.
        mHospitalController.medicineCompleteNum += 1;
        // Takes the face red material's alpha from 1 to 0 over 1.5 s.
        iTween.ValueTo(gameObject,iTween.Hash("from",1,"to",0,"time",1.5f,"onupdate","ItweenFaceColorChange"));
        yield return new WaitForSeconds(1.5f);

        if(mIsDragEnd)
        {
            mHospitalController.SetHospitalShieldActive(false);
        }
        mIsToolComplete = true;

        if(mHospitalController.medicineCompleteNum == 1)
        {
            mHospitalController.PlayTaskCompleteParticleEffect(transform.position,false);
            mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio,false,true,1f);
            selfUIPlayTween.Play(true);
            mHospitalController.secondPageMessionFinishedNum += 1;
            mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
            mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.MedicineMession);
        }
   }

   private void ItweenFaceColorChange(float pValue)
   {
       // Color is a struct, so it is copied, changed and assigned back for the material to pick up
       // the new alpha.
       Color pC = mHospitalController.FaceRedMaterial.color;
       pC.a = pValue;
       mHospitalController.FaceRedMaterial.color = pC;
   }

    private Vector3 GetUIToScreenPos(Camera pCamera,Vector3 pPos)
    {
        return pCamera.WorldToScreenPoint(pPos);
    }

    private GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
    {
        RaycastHit hit;
        if (Physics.Raycast(mMainCamera.ScreenPointToRay(pScreenPos), out hit, Mathf.Infinity))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
    {
        return mUICamera.ScreenToWorldPoint(pPos);
    }
}
