/*
 * Makes the echometer tool draggable on the UI layer and completes its step when it is dragged
 * over the patient. Start fetches the shared scene manager, the sibling helpers and both cameras,
 * then registers the NGUI drag callbacks. OnDragItemUpdate turns the current touch into a UI-world
 * target, and Update moves the tool there each frame. Once the pointer has moved from where the
 * drag began, Update swaps in the drag sprite and casts a main-camera ray from the tool's screen
 * position. A hit on an object whose GameHospitalSickDatas is EchometerCheck starts
 * EchometerCompleteProgress, which plays three heartbeat pulses, restores the tool and reports the
 * step to the manager; an earlier release restores it through ResumeTargetSpriteName.
 */
using UnityEngine;
using System.Collections;

public class GameHospitalEchometerController : MonoBehaviour
{
	private UIDragDirection mUIDragDirection;
	private GameHospitalSceneManager mHospitalController;

    public float mDragHorAngle = 60f;
    /// <summary>
    /// True whenever no drag is in progress. Update does nothing while it is set, and both
    /// coroutines check it to decide whether to hand input back themselves.
    /// </summary>
    private bool mIsDragEnd = true;
    /// <summary>
    /// Cleared for the length of EchometerCompleteProgress so that Update stops moving the tool
    /// while the completion animation plays.
    /// </summary>
    private bool mIsCanMove = true;
    /// <summary>
    /// UI-world position of the touch, written by OnDragItemUpdate. It is seeded with the tool's
    /// own position on drag start so the tool does not jump before the first drag event arrives.
    /// </summary>
    private Vector3 mTargetPos = Vector3.zero;
	public Vector3 mOffSetPos = Vector3.zero;

	public Vector3 onNormalScale;
	public Vector3 onDragedScale;
	public Vector3 onNormalEular;
	public Vector3 onDragedEular;
    public GameHospitalMessionType selfMessionType;

	private Vector3 recordPos;
    private string recordSpriteName;
	private GameHospitalChangeUIDepth selfChangeUIDepth;
	private GameHospitalTipData selfTipData;
	private UIPlayTween selfUIPlayTween;
    public UISprite targetChangeUISprite;

	/// <summary>
	/// 0 means idle or dragging. It is set to 2 when the check succeeds, which stops further hit
	/// tests and makes OnPressItem skip its reset on release.
	/// </summary>
	public int mSelfStatusIndex{get;set;}
	/// <summary>
	/// Marks that the drag look (drag sprite, line and tip effect) is on, so it is applied once per
	/// drag and undone once.
	/// </summary>
	private bool mIsShouldShowTip{get;set;}

    private Camera mMainCamera;
    private Camera mUICamera;

    public GameObject targetEffectParentObj;
    public UIPlayTween targetEffectPlayTween;
    public UISprite targetEffectUISprite;
    public GameObject targetLineObj;

    /// <summary>
    /// Set after the first completion and not cleared in this class. Later drags still swap the
    /// sprite but skip the tip effect and the hit test, so the step cannot complete twice.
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
        recordSpriteName = targetChangeUISprite.spriteName;

        mMainCamera = Camera.main;
        // The UI camera is looked up among the parents. It converts touches into UI-world points
        // and turns tool positions back into screen points.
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
				// The first frames of a drag wait until the mouse has moved at least one pixel
				// from the press point (squared distance 1) before the tool starts following.
				Vector3 dis = Input.mousePosition - mCurScreenPos;

				if (Vector3.SqrMagnitude (dis) < 1f) {
					return;
				}

				mUIDragDirection = UIDragDirection.Horizontal;

				break;
			
			case UIDragDirection.Horizontal:
				transform.position = mTargetPos;
				// mOffSetPos is applied in the tool's own local space after the move, so the tool
				// sits offset from the finger and that offset rotates and scales with the tool.
				transform.position = transform.TransformPoint(mOffSetPos);

				if(mSelfStatusIndex == 0)
				{
					if(!mIsShouldShowTip)
					{
                        if(!mIsToolComplete)
                        {
    						StartCoroutine(selfTipData.StartTipEffect());
                        }
						mIsShouldShowTip = true;
                        targetChangeUISprite.spriteName = "Hospital_echometer_drag";
                        targetChangeUISprite.MakePixelPerfect();
                        targetChangeUISprite.transform.localPosition = Vector3.zero;
                        targetChangeUISprite.transform.localScale = Vector3.one * 0.8f;
                        targetLineObj.SetActive(true);
					}

                    if(mIsToolComplete)
                    {
                        return;
                    }

                    // The tool's UI position is projected to the screen with the UI camera, then
                    // cast into the 3D scene with the main camera, linking the UI layer to the
                    // patient model.
                    Vector3 pScreenPos = GetUIToScreenPos(mUICamera,transform.position);
                    GameObject pTargetObj = GetMainCameraScreenRay(pScreenPos);

                    if(pTargetObj != null)
                    {
                        GameHospitalSickDatas pSickDatas = pTargetObj.transform.GetComponent<GameHospitalSickDatas>();
                        if(pSickDatas != null && pSickDatas.mSickType == GameHospitalSickType.EchometerCheck)
                        {
                            // Setting status 2 before starting the coroutine stops the following
                            // frames from starting it again.
                            mSelfStatusIndex = 2;
                            StartCoroutine(EchometerCompleteProgress());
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
			// Only an unfinished drag (status 0) restores scale and rotation here; after a
			// success, the completion coroutine does this itself.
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
            // After completion, release re-enables the collider, lifts the shield and resets the
            // drag state straight away, without waiting for a coroutine.
            if(mIsToolComplete)
            {
                mIsShouldShowTip = false;
                GetComponent<Collider>().enabled = true;
                mHospitalController.SetHospitalShieldActive(false);
                mSelfStatusIndex = 0;
				mIsCanMove = true;
            }
		}
	}

    // when on drag item update
    private void OnDragItemUpdate(GameObject pDragPos , Vector2 pPos)
    {
        // Uses the current NGUI touch position rather than the delta argument, with z set to 0,
        // and converts it through the UI camera.
        Vector3 pTargetPos = new Vector3(UICamera.currentTouch.pos.x,UICamera.currentTouch.pos.y,0f); 
        mTargetPos = GetScreenToUIWorldPos(pTargetPos);
    }

    #endregion

    private IEnumerator ResumeTargetSpriteName()
    {
        // The tool snaps back to its recorded start position and original sprite at once; only the
        // sprite's pop-in is animated.
        transform.localPosition = recordPos;
        targetChangeUISprite.spriteName = recordSpriteName;
        targetChangeUISprite.MakePixelPerfect();
        targetChangeUISprite.transform.localPosition = Vector3.zero;
        targetChangeUISprite.transform.localScale = Vector3.one;

        if(mIsShouldShowTip)
		{
			selfTipData.StopTipEffect();
			mIsShouldShowTip = false;
            iTween.ScaleFrom(targetChangeUISprite.gameObject,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
            targetLineObj.SetActive(false);
		}

        // Waits out the 0.3 s pop-in. If a new drag began in the meantime, mIsDragEnd is false,
        // and the collider, depth and shield are left as that drag set them.
        yield return new WaitForSeconds(0.3f);

        if (mIsDragEnd)
        {
            GetComponent<Collider>().enabled = true;
            selfChangeUIDepth.ChangeUIDepth(false);
            mHospitalController.SetHospitalShieldActive(false);
            mUIDragDirection = UIDragDirection.None;
        } 
    }

    private IEnumerator EchometerCompleteProgress()
    {
        mIsCanMove = false;
        selfTipData.StopTipEffect();

        // Slides the heartbeat display 150 units down in local space to show it; it slides back up
        // 150 units at the end.
        iTween.MoveTo(targetEffectParentObj,iTween.Hash("position",Vector3.down * 150f,"islocal",true,"time",0.4f,"easetype",iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.4f);

        // animation Index
        mHospitalController.PlayCurAnimation(GameCharacterAnimType.Hospital_CureIdle,WrapMode.Loop);
        TweenScale pTargetTween = targetEffectPlayTween.tweenTarget.GetComponentInChildren<TweenScale>();
        // One random duration between 0.6 and 1.1 s is used for all three beats; for example, 0.8
        // s gives three waits of 0.83 s, about 2.5 s in all.
        float pRandomDuration = Random.Range(0.6f,1.1f);

        for(int pHeartBeatingNum = 0;pHeartBeatingNum < 3;pHeartBeatingNum++)
        {
            mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_HeartWorkAudio,false,true,1f);
            targetEffectPlayTween.Play(true);
            // Each beat refills the effect sprite from 0 to 1 over the beat's duration through
            // ChangeTargetFillAmountValue.
            iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",1f,"time",pRandomDuration,"onupdate","ChangeTargetFillAmountValue"));
            yield return new WaitForSeconds(pRandomDuration + 0.03f);
        }
        yield return new WaitForEndOfFrame();
        iTween.MoveTo(targetEffectParentObj,iTween.Hash("position",Vector3.up * 150f,"islocal",true,"time",0.4f,"easetype",iTween.EaseType.easeInBack));
        transform.localPosition = recordPos;
        transform.localScale = onNormalScale;
        transform.localEulerAngles = onNormalEular;
        targetLineObj.SetActive(false);
        targetChangeUISprite.spriteName = recordSpriteName;
        targetChangeUISprite.MakePixelPerfect();
        targetChangeUISprite.transform.localPosition = Vector3.zero;
        targetChangeUISprite.transform.localScale = Vector3.one;
        iTween.ScaleFrom(targetChangeUISprite.gameObject,iTween.Hash("scale",Vector3.one * 0.01f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.3f);
        selfChangeUIDepth.ChangeUIDepth(false);
        mHospitalController.PlayTaskCompleteParticleEffect(transform.position,false);
        mHospitalController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio,false,true,1f);
        selfUIPlayTween.Play(true);

        // If the finger is still down here, these resets are left to OnPressItem's release branch,
        // which handles the completed case.
        if(mIsDragEnd)
        {
            mHospitalController.SetHospitalShieldActive(false);
			GetComponent<Collider>().enabled = true;
			mSelfStatusIndex = 0;
			mIsCanMove = true;
			mIsShouldShowTip = false;
        }
        // Set only after the whole animation, so a release during it takes the unfinished path in
        // OnPressItem, while this block finishes the restore.
        mIsToolComplete = true;
        mHospitalController.secondPageMessionFinishedNum += 1;
        mHospitalController.SetCurMessionStep(GameHospitalMessionType.None);
        mHospitalController.GetMessionCompleteMessage(GameHospitalMessionType.EchormeterMession);
    }

    private void ChangeTargetFillAmountValue(float pValue)
    {
        targetEffectUISprite.fillAmount = pValue;
    }

    private Vector3 GetUIToScreenPos(Camera pCamera,Vector3 pPos)
    {
        return pCamera.WorldToScreenPoint(pPos);
    }

    private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
    {
        return mUICamera.ScreenToWorldPoint(pPos);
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
}
