/*
 * Runs the main map scene: a cover page with a start button, a scripted camera flight, and then a
 * map where the player drags, pinches or taps buildings to enter other scenes. mPlayStatus is the
 * shared state that ties it together. PlayUpdate, the gesture handlers and the back handler all
 * branch on it, and the coroutines move it between CoverFlow, PrepareFlow, SwitchFlow, None and
 * Play. Init methods build the camera rig and look up scene objects before PlayStart runs, and
 * CleanContent later tears the rig down. Whether the map was already entered
 * (HaveEnteredMainScene) decides if the cover page and camera flight are skipped when returning
 * from another scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;
using TORVILOR;

/// <summary>
/// 游戏主场景管理
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameMainSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Setter only forwards to the base.
	/// </summary>
	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;
		}
	}
	/// <summary>
	/// Adds UI and Content to the element flags the base already owns, so the base sets up and
	/// cleans both parts for this scene.
	/// </summary>
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		mOwnedSceneElementTypes = mOwnedSceneElementTypes
			|SceneElementType.UI
				|SceneElementType.Content;
	}
	/// <summary>
	/// Loads the "Empty" level before the base cleanup runs.
	/// </summary>
	protected override void Clean()
	{
		Application.LoadLevel("Empty");
		base.Clean();
	}
	
	/// <summary>
	/// Reads the shared data and dress controller first, then creates the environment from the
	/// prefab. The building name controllers are collected from that new instance, so the
	/// instantiate must come first. The character root is moved 10 units along x, and CleanContent
	/// puts it back at zero.
	/// </summary>
	protected override void InitContent()
	{
		base.InitContent();
		
		mData = GameData.SharedData;
		mDressController = TallenorDressController.SharedController;
		CoverPageSceneName = "Cover_Page_Scene";
		MapSceneName = "Map_Scene";
		
		mEnvironmentObj = GameObject.Instantiate(mEnvironmentPrefab) as GameObject;
		mInvitationController = new GameObject("InvitationObj").AddComponent<GameInvitationController>();
		mBuldingControllers = mEnvironmentObj.GetComponentsInChildren<GameMapBuildingNameController>();
		mCharacterRootTrans.localPosition = Vector3.right*10;
		
		mInvitationController.InitInvitationData();
	}
	
	/// <summary>
	/// Resets the camera and character to fixed poses and releases scene references.
	/// </summary>
	protected override void CleanContent()
	{
		if(mBackgroundRootTrans != null)
		{
			mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
		}
		if(mCharacterRootTrans)
		{
			mCharacterRootTrans.localPosition = Vector3.zero;
		}
		// The camera is moved back under the scene root before the rig is destroyed below. While
		// the map is in play it is a child of the Y rig object and would be destroyed with it.
		mMainCamera.transform.parent = mSceneRootTrans;
		// mClearHaveEnterMap decides whether the next entry counts as a first visit, with the
		// cover page and camera flight.
		if(mClearHaveEnterMap)
		{
			mGameMainController.HaveEnteredMainScene = false;
		}
		mMainCamera.transform.localPosition = new Vector3(0,0.3f,1.25f);
		mMainCamera.transform.localEulerAngles = new Vector3(0,180,0);
		GameObject.Destroy(mCameraMoveXParentTrans.gameObject);
		GameObject.Destroy(mCametaMoveYParentTrans.gameObject);
		for(int i=0;i<mBuldingControllers.Length;++i)
		{
			mBuldingControllers[i] = null;
		}
		mBuldingControllers = null;
		if(mEnvironmentObj!=null)
		{
			GameObject.Destroy(mEnvironmentObj);
			mEnvironmentObj = null;
			mEnvironmentPrefab = null;
		}
		mCameraFlowFocusTrans = null;
		mCameraFlowPathTrans = null;
		mStartButtonObj = null;
		mMainNameSpriteObj = null;
		mMainCloudObj = null;
		mPlayCenterUIObj = null;
		mCloudsParentObj = null;
		// Throws if InitMainSceneContent has not created the dictionary yet.
		mSceneIdBuildingDatas.Clear();
		mCameraMoveXParentTrans = null;
		mCametaMoveYParentTrans = null;
		mBuildingClickAudio = null;
		mForParentObj = null;
		mTermsOfUseObj = null;
		mContactUsObj = null;
		mDressController = null;
		base.CleanContent();
	}
	/// <summary>
	/// Wires every sprite button to the shared click and press handlers and caches the buttons this
	/// scene toggles. It then starts InitMainSceneContent, whose body has no yield before its end,
	/// so it runs in full during the StartCoroutine call.
	/// </summary>
	protected override void InitUI()
	{
		base.InitUI();
		moreExciting = GameObject.FindObjectOfType<TorvilorUtilButton>();
		mMusicButton = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
		mMusicButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
		mMusicButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
		
		// With the parental gate on, the music button is moved 5% toward the centre. For example x
		// = 400 becomes 380 and x = -400 becomes -380.
		if(GamePluginManager.ShareManager.IsParentalGateEnabled)
		{
			var pos = mMusicButton.transform.localPosition;
			float posX = Mathf.Abs(pos.x) * 19f /20f;
			if(pos.x>0)
			{
				pos.x = posX;
			}
			else
			{
				pos.x = -posX;
			}
			mMusicButton.transform.localPosition = pos;
		}
		
		foreach (var uiButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
		{
			if(uiButton.buttonId == GameButtonId.Main_ForParents)
			{
				mForParentObj = uiButton.gameObject;
			}
			if(uiButton.buttonId == GameButtonId.Main_Facebook)
			{
				mContactUsObj = uiButton.gameObject;
				// The contact button is shown only for one channel name.
				mContactUsObj.SetActive(WJUtils.GetChannelName() == "VIVO");
			}
			if(uiButton.buttonId == GameButtonId.Main_TermsOfuse)
			{
				mTermsOfUseObj = uiButton.gameObject;
			}
			
			// Buttons with these ids get the same 5% inward shift whether or not the parental gate
			// is on.
			if(uiButton.buttonId == GameButtonId.Common_Music||uiButton.buttonId == GameButtonId.Main_ForParents||
			   uiButton.buttonId == GameButtonId.Main_TermsOfuse)
			{
				var pos = uiButton.transform.localPosition;
				float posX = Mathf.Abs(pos.x) * 19f /20f;
				if(pos.x>0)
				{
					pos.x = posX;
				}
				else
				{
					pos.x = -posX;
				}
				uiButton.transform.localPosition = pos;
			}
			
			if(uiButton.buttonId == GameButtonId.Main_Start)
			{
				mStartButtonTransPlayer = uiButton.GetComponent<TallenorUITransitionPlayer>();
				mStartButtonObj = uiButton.gameObject;
			}
			
			uiButton.onWidgetClicked += OnSpriteButtonClicked;
			uiButton.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		mInvitationUiObj = GameObject.Find("TextureInvitation");
		mInvitationUiObj.SetActive(false);
		
		TallenorDressController.SharedController.StopCharacterIdleAnimation(true);
		GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(false);
		StartCoroutine(InitMainSceneContent());
	}
	
	/// <summary>
	/// Handlers are removed only while the UI root still exists. They mirror the subscriptions made
	/// in InitUI.
	/// </summary>
	protected override void CleanUI()
	{
		if(mUiRootTrans != null)
		{
			mMusicButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
			mMusicButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;
			
			foreach (var uiButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>())
			{
				uiButton.onWidgetClicked -= OnSpriteButtonClicked;
				uiButton.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		
		base.CleanUI();
	}
	
	/// <summary>
	/// The music button's state follows the sound flag. Its UIPlaySound is enabled only while sound
	/// is off.
	/// </summary>
	public override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
		
		mMusicButton.IsOn = pEnabled;
		mMusicButton.GetComponent<UIPlaySound>().enabled = !pEnabled;
	}
	/// <summary>
	/// Delay is 0 when returning from another scene and 1 second on a first visit.
	/// StartAppearStartButton is called by name through Invoke, so renaming it breaks this call.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();
		mPlayStatus = PlayStatus.None;
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MainMap),true);
		mGameMainController.ShowOrHideAppShelf(true);
		
		float delay = mGameMainController.HaveEnteredMainScene?0:1f;
		Invoke("StartAppearStartButton",delay);
	}
	
	/// <summary>
	/// Shows the start button and enters CoverFlow. When returning to the map, it hides the
	/// cover-page buttons and goes straight to SwitchToMapFlow. If no new invitation is due, it
	/// starts ShowInvitationObj(false).
	/// </summary>
	private void StartAppearStartButton()
	{
		if(mStartButtonTransPlayer != null)
		{
			mStartButtonTransPlayer.gameObject.SetActive(true);
			mStartButtonTransPlayer.Appear();
			
			mPlayStatus = PlayStatus.CoverFlow;
			GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.CoverPage;
		}
		
		
		if(mGameMainController.HaveEnteredMainScene)
		{
			mForParentObj.SetActive(false);
			mTermsOfUseObj.SetActive(false);
			mContactUsObj.SetActive(false);
			StartCoroutine(SwitchToMapFlow());
			if(! mInvitationController.CheckShouldAddInvatation)
			{
				StartCoroutine(mInvitationController.ShowInvitationObj(false));
			}
			
		}
	}
	/// <summary>
	/// Pressing E starts SwitchEnterNextScene for each building whose target is Race.
	/// </summary>
	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		if(Input.GetKeyDown(KeyCode.E))
		{
			GameMainMapBuildingData[] mapdata = GameObject.FindObjectsOfType<GameMainMapBuildingData>();
			for(int i=0;i<mapdata.Length;i++)
			{
				if(mapdata[i].targetSceneId == GameSceneId.Race)
				{
					StartCoroutine(SwitchEnterNextScene(mapdata[i]));
				}
			}
		}
		// In Play, the camera rig eases toward the drag and pinch targets each frame. The step is
		// deltaTime times the speed, so at deltaTime 0.02 and mBackSpeed 6 each frame covers 12%
		// of the remaining distance. While a new invitation is due, StartShowInvitation is started
		// each frame, and its showing flag keeps repeat calls from doing anything.
		switch(mPlayStatus)
		{
		case PlayStatus.Play:
		{
			if(mIsDragCameraToMove)
			{
				var xlerpPos = new Vector3(mLerpPosX
				                           ,mCameraMoveXParentTrans.localPosition.y,mCameraMoveXParentTrans.localPosition.z);
				mCameraMoveXParentTrans.localPosition = Vector3.Lerp(mCameraMoveXParentTrans.localPosition
				                                                     ,xlerpPos,Time.deltaTime*mBackSpeed);
				
				var ylerpPos = new Vector3(mCametaMoveYParentTrans.localPosition.x,mLerpPosY
				                           ,mCametaMoveYParentTrans.localPosition.z);
				mCametaMoveYParentTrans.localPosition = Vector3.Lerp(mCametaMoveYParentTrans.localPosition
				                                                     ,ylerpPos,Time.deltaTime*mBackSpeed);
				
				var cameraLerpPos = new Vector3(mMainCamera.transform.localPosition.x
				                                ,mMainCamera.transform.localPosition.y,mCameraLerpPosZ);
				mMainCamera.transform.localPosition = Vector3.Lerp(mMainCamera.transform.localPosition
				                                                   ,cameraLerpPos,Time.deltaTime*mCameraLerpSpeed);
				
			}
			if(mInvitationController.CheckShouldAddInvatation)
			{
				StartCoroutine(StartShowInvitation());
			}
			break;
		}
		default:
		{
			break;
		}
		// During the cover flight the camera is pinned to the animated path point and kept facing
		// the focus.
		case PlayStatus.PrepareFlow:
		{
			mMainCamera.transform.position = mCameraFlowPathTrans.position;
			mMainCamera.transform.LookAt(mCameraFlowFocusTrans);
			break;
		}
		}
	}
	
	/// <summary>
	/// Puts the camera back under the scene root before the base ends play. The start sound plays
	/// only when music is on and both the clip and an AudioSource exist.
	/// </summary>
	protected override void PlayEnd()
	{
		mPlayStatus = PlayStatus.None;
		GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.None;
		mGameMainController.ShowOrHideAppShelf(false);
		mMainCamera.transform.parent = mSceneRootTrans;
		if(mMainController.MusicIsOn && startAudio != null && GetComponent<AudioSource>() != null )
		{
			
			GetComponent<AudioSource>().PlayOneShot(startAudio);
		}
		base.PlayEnd();
	}
	
	
	/// <summary>
	/// Checks in order: the base handler, an open invitation (which is closed), a power-less tip,
	/// and then the play state. It returns true in every case, so the back event never passes
	/// beyond this scene.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if(base.ProcessBackEvent())
		{
			return true;
		}
		if(  mInvitationController != null && mInvitationController.mIsInvitationShowing)
		{
			StartCoroutine(StartShowInvitation(false));
			return true;
		}
		GamePowerLessTipController powerLessContorller = GameObject.FindObjectOfType<GamePowerLessTipController>();
		if(powerLessContorller != null)
		{
			powerLessContorller.ProgressBackEvent();
			return true;
		}
		switch(mPlayStatus)
		{
		case PlayStatus.CoverFlow:
		{
			// While SwitchToMapFlow is zooming the camera out, back on the cover page is ignored.
			// Otherwise it stops the cover-page timer and asks to end the game.
			if(! pIsZoomOut)
			{
				string timeName = CoverPageSceneName+"_duration_unlocked";
				TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(timeName);
				GameMainController.SharedController.WantEndGame();
			}
			break;
		}
		case PlayStatus.Play:
		{
			// From the map, back reloads the Main scene as a first visit, hides ads and shows the
			// moreExciting button again.
			GameMainController.SharedController.HaveEnteredMainScene = false;
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			TorvilorCommon.HideAds();
			if (moreExciting)
			{
				moreExciting.gameObject.SetActive(true);
			}
			PlayEnd();
			break;
		}	
		}
       
		return true;
	}
	
	#region Private Methods
	/// <summary>
	/// Private auto-property, false unless set. CleanContent reads it.
	/// </summary>
	private bool mClearHaveEnterMap { get; set; }
	/// <summary>
	/// Closes the invitation on release, but not while a scene switch is running.
	/// </summary>
	private void OnInvitationUIPressed(GameObject PObj, bool pIsDown)
	{
		if(mPlayStatus == PlayStatus.SwitchFlow)
		{
			return;
		}
		if(pIsDown)
		{
			return;
		}
		StartCoroutine(StartShowInvitation(false));
	}
	
	/// <summary>
	/// Handles this scene's button ids and passes any other id to the base. The analytics category
	/// is "Cover_Page" or "Map" depending on the state, and nothing is logged in other states.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool isValid = true;
        
		switch(pButton.ButtonId)
		{
		case GameButtonId.Main_Start:
			string timeName = CoverPageSceneName+"_duration_unlocked";
			TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(timeName);
			Dictionary<string,object> para = new Dictionary<string,object>();
			para.Add("Clicks","Play");
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page",para);
			StartCoroutine(SwitchToPrapareFlow());
			break;
		case GameButtonId.Main_ForParents:
			Dictionary<string,object> para1 = new Dictionary<string,object>();
			para1.Add("Clicks","For_Parents");
			if(mPlayStatus == PlayStatus.CoverFlow){
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page",para1);
			}else if(mPlayStatus == PlayStatus.Play){
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map",para1);
			}
            GamePluginManager.ShareManager.ShowForParents();
			break;
		case GameButtonId.Main_TermsOfuse:
			GamePluginManager.ShareManager.ShowTermsOfUse();
			break;
		case GameButtonId.Main_Facebook:
			WJUtils.ShowMessageBox("客服邮箱：support@mail.example");
			break;
		case GameButtonId.Race_Continue:
			Dictionary<string,object> paraContinue = new Dictionary<string,object>();
			paraContinue.Add("PopUp_Clicks","Go_Now");
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Animation_Scene",paraContinue);
			StartCoroutine(InvitationGoNowProgress());
			break;
		case GameButtonId.Race_Back:
			Dictionary<string,object> paraBack = new Dictionary<string,object>();
			paraBack.Add("PopUp_Clicks","Later");
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Animation_Scene",paraBack);
			StartCoroutine(StartShowInvitation(false));
			break;
		case GameButtonId.Common_Music:
			Dictionary<string,object> para2 = new Dictionary<string,object>();
			// The label reflects the state before the toggle below. Pressing while music is on
			// logs "Sound_On".
			string click = mMainController.MusicIsOn?"Sound_On":"Sound_Off";
			para2.Add("Clicks",click);
			if(mPlayStatus == PlayStatus.CoverFlow){
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page",para2);
			}else if(mPlayStatus == PlayStatus.Play){
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map",para2);	
			}
			mMainController.MusicIsOn = !mMainController.MusicIsOn;
			break;
		default:
			isValid = false;
			break;
		}
		
		 if (! isValid)
		{
			isValid = base.ProcessButtonClick(pButton);
		}
		
		return isValid;
	}
	
	protected override bool AllowUITouch
	{
		get
		{
			return base.AllowUITouch;
		}
	}
	
	#endregion
	
	#region Scene Gesture
	/// <summary>
	/// Enables tap, drag and pinch on top of the base gesture types.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		mValidGestureTypes = mValidGestureTypes
			| TallenorGestureType.Tap
				|TallenorGestureType.Drag
				| TallenorGestureType.Pinch;
	}
	
	/// <summary>
	/// Scene gestures are accepted only in Play. This blocks touches during flights, scene switches
	/// and an open invitation.
	/// </summary>
	protected override bool AllowSceneTouch
	{
		get
		{
			if(mPlayStatus != PlayStatus.Play)
			{
				return false;
			}
			return base.AllowSceneTouch;
		}
	}
	
	/// <summary>
	/// Casts a ray from the tap point and enters the building that was hit. Race with power below
	/// 95 shows the power-less tip first. A tap that was flagged as a game button press only clears
	/// that flag and is not consumed.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if(base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		if(mPlayStatus != PlayStatus.Play)
		{
			return false;
		}
		if(mGameMainController.IsGameButtonClicked)
		{
			mGameMainController.IsGameButtonClicked = false;
			return false;
		}
		var newStartPos = new Vector3(pTapGesture.Position.x,pTapGesture.Position.y,0);
		RaycastHit hit;
		if(Physics.Raycast(mMainCamera.ScreenPointToRay(newStartPos),out hit))
		{
			var buildingData = hit.transform.GetComponent<GameMainMapBuildingData>();
			if(buildingData !=null)
			{
				if(buildingData.targetSceneId == GameSceneId.Race 
				   && GameStrengthController.SharedController.CurrentPowerValue< 95.0f )
				{
					StartCoroutine(EnterNextScenePonyPowerLess(buildingData.targetSceneId));
				}
				else
				{
					StartCoroutine(SwitchEnterNextScene(buildingData));
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Drag sets the rig targets that PlayUpdate eases toward. For example, DeltaMove.x of 100 at
	/// deltaTime 0.02 adds 0.06 to the x target, which is clamped to [-0.33, 0.23]. Y moves
	/// opposite to the drag and is clamped to [-0.2, 0.2].
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if(base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		if(mPlayStatus != PlayStatus.Play)
		{
			return false;
		}

		if(mGameMainController.IsGameButtonClicked)
		{
			mGameMainController.IsGameButtonClicked = false;
			return false;
		}
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			DragStartRayProgress(pDragGesture.StartPosition);
			// Drag start uses speed 6 for following. It replaces the value of 4 that
			// SetSmoothBackCameraMove may have set.
			mBackSpeed = 6;
			break;
		case ContinuousGesturePhase.Updated:
			mLerpPosX = mCameraMoveXParentTrans.localPosition.x+pDragGesture.DeltaMove.x*Time.deltaTime*0.03f;
			mLerpPosX = Mathf.Clamp(mLerpPosX,-0.33f,0.23f);
			mLerpPosY = mCametaMoveYParentTrans.localPosition.y-pDragGesture.DeltaMove.y*Time.deltaTime*0.03f;
			mLerpPosY = Mathf.Clamp(mLerpPosY,-0.2f,0.2f);
			break;
		case ContinuousGesturePhase.Ended:
		
			SetSmoothBackCameraMove();
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Pinch moves the camera's local z target by Delta × deltaTime × 0.1, clamped to [-0.2, 0.4].
	/// Before any pinch the target keeps its default of 0, which is about where the camera sits
	/// inside the rig after SwitchToMapFlow.
	/// </summary>
	protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
	{    
		if(base.ProcessScenePinchAfterBase(pPinchGesture))
		{
			return true;
		}
		if(mPlayStatus != PlayStatus.Play)
		{
			return false;
		}
		
		switch(pPinchGesture.Phase)
		{
		case ContinuousGesturePhase.Updated:
		{
			mCameraLerpPosZ = mMainCamera.transform.localPosition.z+pPinchGesture.Delta*Time.deltaTime*0.1f;
			mCameraLerpPosZ = Mathf.Clamp(mCameraLerpPosZ,-0.2f,0.4f);
			break;
		}
		case ContinuousGesturePhase.Started:
			break;
		case ContinuousGesturePhase.Ended:
			break;
		}
		return true;
	}
	
	/// <summary>
	/// After a drag ends, targets beyond a narrower range are snapped back: x into [-0.2, 0.12] and
	/// y into [-0.11, 0.1]. A drag can therefore overshoot and spring back. For example, an x
	/// target of 0.2 becomes 0.12 and the ease speed drops to 4.
	/// </summary>
	private void SetSmoothBackCameraMove()
	{
		bool need = false;
		if(mLerpPosX >0.12f)
		{
			need = true;
			mLerpPosX = 0.12f;
		}
		else if(mLerpPosX<-0.2f)
		{
			need = true;
			mLerpPosX = -0.2f;
		}
		
		if(mLerpPosY >0.1f)
		{
			need = true;
			mLerpPosY = 0.1f;
		}
		else if(mLerpPosY< -0.11f)
		{
			need = true;
			mLerpPosY = -0.11f;
		}
		if(need)
		{
			mBackSpeed = 4;
		}
	}
	
	/// <summary>
	/// On drag start, plays the building's animation when it may be entered. FeedOutdoor is also
	/// allowed while invitation times remain.
	/// </summary>
	private void DragStartRayProgress(Vector2 pStartPos)
	{
		var startPos = new Vector3(pStartPos.x,pStartPos.y,0);
		RaycastHit hit;
		if(Physics.Raycast(mMainCamera.ScreenPointToRay(startPos),out hit))
		{
			var buildingData = hit.transform.GetComponent<GameMainMapBuildingData>();
			if(buildingData !=null)
			{
				if(buildingData.targetSceneId == GameSceneId.FeedOutdoor)
				{
					if( mData.InvitationRemainingTimes>0 || mData.IsSceneAllowEnter(buildingData.targetSceneId))
					{
						buildingData.PlayTargetAnimation();
					}
				}
				else
				{
					if(mData.IsSceneAllowEnter(buildingData.targetSceneId))
					{
						buildingData.PlayTargetAnimation();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the cover UI, slides the title up 620 local units and starts the cloud and camera-path
	/// animations. In PrepareFlow, PlayUpdate follows the path. The coroutine polls until the path
	/// parent's animation stops and then continues with the map flow.
	/// </summary>
	private IEnumerator SwitchToPrapareFlow()
	{
		if(moreExciting)
		{
			moreExciting.gameObject.SetActive(false);
		}
		mForParentObj.SetActive(false);
		mContactUsObj.SetActive(false);
		mTermsOfUseObj.SetActive(false);
		iTween.MoveTo(mMainNameSpriteObj,iTween.Hash("position",Vector3.up*620,
		                                             "islocal",true,"time",0.5f,
		                                             "easetype",iTween.EaseType.easeInBack));
		mStartButtonObj.SetActive(false);
		GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.None;
		mPlayStatus = PlayStatus.PrepareFlow;
		mMainCloudObj.GetComponent<Animation>().Play();
		mCameraFlowPathTrans.parent.GetComponent<Animation>().Play();
		
		while(mCameraFlowPathTrans.parent.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(SwitchToMapFlow());
	}
	/// <summary>
	/// Builds the camera rig: an X object under the scene root and a Y object under it. Drag moves
	/// the X object along x and the Y object along y. Each building's targetSceneId must be unique,
	/// because Dictionary.Add throws on a duplicate.
	/// </summary>
	private IEnumerator InitMainSceneContent()
	{
		mCameraMoveXParentTrans = new GameObject("CameraMoveXParent").transform;
		mCameraMoveXParentTrans.parent = mSceneRootTrans;
		mCametaMoveYParentTrans = new GameObject("CameraMoveYParent").transform;
		mCametaMoveYParentTrans.parent = mCameraMoveXParentTrans;
		mCloudsParentObj = GameObject.Find("CloudsParent");
		mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
		mMainCloudObj = GameObject.FindWithTag("Main_Cloud");
		mMainNameSpriteObj = GameObject.Find("Sprite (main_name)");
		mPlayCenterUIObj = GameObject.Find("PlayUICenter");
		mSceneIdBuildingDatas = new Dictionary<GameSceneId, GameMainMapBuildingData>();
		var sceneDataList = GameObject.FindObjectsOfType<GameMainMapBuildingData>();
		for(int i=0;i<sceneDataList.Length;++i)
		{
			mSceneIdBuildingDatas.Add(sceneDataList[i].targetSceneId,sceneDataList[i]);
			// For one channel name, buildings whose scene may not be entered get their colour
			// changed.
			if(!mData.IsSceneAllowEnter(sceneDataList[i].targetSceneId)
			   &&WJUtils.GetChannelName()=="HUAWEI")
			{
				sceneDataList[i].ChangeSceneBuildingColor(true);
			}
		}
		
		// The wide-screen and normal layouts each have their own map camera pose and their own
		// flight path object.
		mCameraRecordPos = mGameMainController.IsScreenRatioWide?
			new Vector3(0f,0.4341572f,1.060019f):new Vector3(0f,0.4102741f,0.9658055f);
		mCameraRecordEular = mGameMainController.IsScreenRatioWide?
			new Vector3(13.38023f,-178.4869f,0):new Vector3(13.99004f,-179.1102f,0);
		var parentTrans = mGameMainController.IsScreenRatioWide?
			GameObject.Find("main_camera_001").transform:GameObject.Find("main_camera_002").transform;
		// On a first visit the camera starts at the flight path and the cover-page timer starts.
		// On a return, the cover UI and clouds are hidden and the camera is placed at the building
		// just left.
		if(!mGameMainController.HaveEnteredMainScene)
		{
			mCameraFlowFocusTrans = parentTrans.Find("main_camera_focus");
			mCameraFlowPathTrans = parentTrans.Find("main_camera_path");
			mMainCamera.transform.position = mCameraFlowPathTrans.position;
			mMainCamera.transform.LookAt(mCameraFlowFocusTrans);
			string timeName = CoverPageSceneName + "_duration_unlocked";
			TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(timeName);
		}
		else{
			
			mPlayCenterUIObj.SetActive(false);
			mMainCloudObj.SetActive(false);
			mCloudsParentObj.SetActive(false);
			SetCameraTrans(mGameMainController.PreExitSceneId);
		}
		yield break;
	}
	
	/// <summary>
	/// Starts ads and the map timer and marks the map as entered. If SetCameraTrans placed the
	/// camera at a building, it tweens back to the map pose over 1.5 seconds, and the 1.6 second
	/// wait lets the tween finish. The camera is then reparented under the rig, aligned so that rig
	/// drag offsets start from the current view.
	/// </summary>
	private IEnumerator SwitchToMapFlow()
	{
		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
		string timeName = MapSceneName+"_duration_unlocked";
		TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(timeName);
		mGameMainController.HaveEnteredMainScene = true;
		if(mIsCameraNeedMove)
		{
			Invoke("ShowBuildingNames",0.8f);
			pIsZoomOut = true;
			iTween.MoveTo(mMainCamera.gameObject,iTween.Hash("position",mCameraRecordPos,
			                                                 "islocal",true,"time",1.5f));
			yield return new WaitForSeconds(1.6f);
			pIsZoomOut = false;
		}
		else{
			ShowBuildingNames();
		}
		Invoke("PlayGiftAnimation",1);
		mCameraMoveXParentTrans.localPosition = mMainCamera.transform.localPosition;
		mCametaMoveYParentTrans.localPosition = Vector3.zero;
		// The Y object takes the camera's rotation so the camera's local rotation under it is near
		// identity.
		mCametaMoveYParentTrans.rotation = mMainCamera.transform.rotation;
		mMainCamera.transform.parent = mCametaMoveYParentTrans;
		mMainCloudObj.SetActive(false);
		mCloudsParentObj.SetActive(false);
		// On the first ever map entry the power-less tip points to Dressup, and the key is written
		// only after that tip flow ends. Later entries show a due invitation and wait until some
		// path sets Play.
		if(! CheckHaveEnterdDressScene())
		{
			mPlayStatus = PlayStatus.None;
			yield return StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Dressup));
			CheckHaveEnterdDressScene(true);
			yield break;
		}
		else{
			mGameMainController.ShouldCheckDailyPresent = true;
			mPlayStatus = PlayStatus.SwitchFlow;
			yield return new WaitForEndOfFrame();
			StartCoroutine(StartShowInvitation());
		}
		while (mPlayStatus!= PlayStatus.Play) {
			yield return new WaitForEndOfFrame();
		}
		// Runs only once Play is reached, after any invitation is closed.
		GameMainController.SharedController.CurrentSceneStatus = AppShelfSceneStatus.MapPage;
		RandomPowerlessTip();
	}
	
	/// <summary>
	/// mRetausIsProcessing stays true until the spawned object's finished event fires.
	/// </summary>
	private void showRetaus()
	{
		var obj = Instantiate(Resources.Load("common_retaus")) as GameObject;
		if(obj != null)
		{
			obj.GetComponent<GameRetaus>().onRetausProcessFinished+=OnRetausProcessFinished;
			mRetausIsProcessing = true;
		}
	}
	
	private void OnRetausProcessFinished()
	{
		mRetausIsProcessing = false;
	}
	
	private void ShowBuildingNames()
	{
		for(int i=0;i<mBuldingControllers.Length;i++)
		{
			mBuldingControllers[i].StartChangeColor();
		}
	}
	
	private void PlayGiftAnimation()
	{
		GameMapGiftController anim = GameObject.FindObjectOfType<GameMapGiftController>();
		if(anim != null)
		{
			anim.NeedPlayAnimation = true;
		}
	}
	
	/// <summary>
	/// Show mode: with no invitation due it just enters Play. Otherwise it grows the popup's parent
	/// from 0.01 to full scale over 0.4 seconds and leaves the state at None, which blocks map
	/// touches. Hide mode uses SwitchFlow while shrinking, and 0.41 seconds lets the 0.4 second
	/// tween end before the popup is deactivated and Play resumes.
	/// </summary>
	private IEnumerator StartShowInvitation(bool pIsShow = true)
	{
		var parentInvitationTrans = mInvitationUiObj.transform.parent;
		if(pIsShow)
		{
			if(! mInvitationController.CheckShouldAddInvatation)
			{
				mPlayStatus = PlayStatus.Play;
				yield break;
			}
			if(mInvitationController.mIsInvitationShowing)
			{
				yield break;
			}
			mInvitationController.mIsInvitationShowing = true;
			parentInvitationTrans = mInvitationUiObj.transform.parent;
			parentInvitationTrans.localScale = Vector3.one*0.01f;
			mInvitationUiObj.SetActive(true);
			iTween.ScaleTo(parentInvitationTrans.gameObject
			               ,iTween.Hash("scale",Vector3.one,
			                            "time",0.4f,
			                            "easetype",iTween.EaseType.easeOutBack));
			yield return new WaitForSeconds(0.4f);
			mPlayStatus = PlayStatus.None;
		}
		else
		{
			mPlayStatus = PlayStatus.SwitchFlow;
			iTween.ScaleTo(parentInvitationTrans.gameObject
			               ,iTween.Hash("scale",Vector3.one*0.01f,
			                            "time",0.4f,
			                            "easetype",iTween.EaseType.easeInBack));
			yield return new WaitForSeconds(0.41f);
			
			mInvitationUiObj.SetActive(false);
			mPlayStatus = PlayStatus.Play;
			StartCoroutine(mInvitationController.ShowInvitationObj(true));
			mInvitationController.mIsInvitationShowing = false;
		}
		
	}
	
	/// <summary>
	/// Waits for the popup to close, then enters the FeedOutdoor building, which must exist in the
	/// dictionary.
	/// </summary>
	private IEnumerator InvitationGoNowProgress()
	{
		yield return StartCoroutine(StartShowInvitation(false));
		StartCoroutine(SwitchEnterNextScene(mSceneIdBuildingDatas[GameSceneId.FeedOutdoor]));
	}
	
	/// <summary>
	/// Only after returning from Race, picks Shower or Hospital with equal odds. Random.Range(0,2)
	/// on ints returns 0 or 1.
	/// </summary>
	private void RandomPowerlessTip()
	{
		if(mGameMainController.PreExitSceneId != GameSceneId.Race)
		{
			return;
		}
		if(Random.Range(0,2) ==0) 
		{
			StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Shower));
		}else{
			StartCoroutine(EnterNextScenePonyPowerLess(GameSceneId.Hospital));
		}
	}
	
	/// <summary>
	/// Places the camera at a per-building close-up of the scene just left and flags the zoom-out
	/// for SwitchToMapFlow. An unlisted id keeps the map pose and clears the flag.
	/// </summary>
	private void SetCameraTrans(GameSceneId pTargetSceneId)
	{
		mIsCameraNeedMove = true;
		var backPos = mCameraRecordPos;
		switch(pTargetSceneId)
		{
		case GameSceneId.Photo:
		    backPos = new Vector3(-0.34f,0.21f,0.34f);
			break;
		case GameSceneId.Dressup:
			backPos = new Vector3(0.38f,0.31f,0.3f);
			break;
		case GameSceneId.FeedIndoor:
			backPos = new Vector3(-0.18f,0.47f,0.24f);
			break;
		case GameSceneId.FeedOutdoor:
			backPos = new Vector3(0.02f,0.29f,0.49f);
			break;
		case GameSceneId.Hospital:
			backPos = new Vector3(0.25f,0.47f,0.2f);
			break;
		case GameSceneId.Shower:
			backPos = new Vector3(0.24f,0.146f,0.69f);
			break;
		case GameSceneId.Store:
			backPos = new Vector3(-0.16f,0.14f,0.58f);
			break;
		case GameSceneId.Race:
			backPos = new Vector3(-0.45f,0.38f,0.18f);
			break;
		default:
			mIsCameraNeedMove = false;
		    break;
		}
		mMainCamera.transform.localPosition = backPos;
		mMainCamera.transform.localEulerAngles = mCameraRecordEular;
	}
	
	/// <summary>
	/// Only whether the key exists matters, not the stored 0. Passing true writes the key.
	/// </summary>
	private bool CheckHaveEnterdDressScene(bool pIsNeedSetKey= false)
	{
		if(pIsNeedSetKey)
		{
			PlayerPrefs.SetInt("HaveEnteredDressScene",0);
			return true;
		}
		if(PlayerPrefs.HasKey("HaveEnteredDressScene"))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Writing the key also adds one remaining invitation time.
	/// </summary>
	private bool CheckHaveEnterdPlayScene(bool pIsNeedSetKey= false)
	{
		if(pIsNeedSetKey)
		{
			PlayerPrefs.SetInt("HaveEnteredPlayScene",0);
			mData.InvitationAddRemainingTimes(1);
			return true;
		}
		if(PlayerPrefs.HasKey("HaveEnteredPlayScene"))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Store is entered only for one channel and only when CheckStoreLimit reports true. Every
	/// other channel stops here.
	/// </summary>
	private IEnumerator SwitchEnterNextScene(GameMainMapBuildingData pData)
	{
		
		if(pData.targetSceneId == GameSceneId.Store)
		{
			if(WJUtils.GetChannelName() =="HUAWEI")
			{
				bool canEntered = false;
				yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit((bool pResult)=>{
					if(pResult)
					{
						canEntered = true;
					}
				}));
				if(! canEntered)
				{
					yield break;
				}
			}
			else
			{
				yield break;
			}
			
			
		}
		mGameMainController.ShowOrHideAppShelf(false);
		if(mGameMainController.MusicIsOn)
		{
			NGUITools.PlaySound(mBuildingClickAudio);
		}
		pData.SetAnimationSpeed(1.4f);
		if(pData.targetSceneId == GameSceneId.FeedOutdoor)
		{
			if(mData.InvitationRemainingTimes >0 || mData.IsSceneAllowEnter(pData.targetSceneId))
			{
				pData.PlayTargetAnimation();
			}
		}else{
			if(mData.IsSceneAllowEnter(pData.targetSceneId))
			{
				pData.PlayTargetAnimation();
			}
		}
			
		// SwitchFlow blocks gestures during the move. The camera leaves the rig, keeping its world
		// position, and tweens in scene-root space to the building's cameraTargetPos. The 1.6
		// second wait covers the 1.5 second tween.
		mPlayStatus = PlayStatus.SwitchFlow;
		mMainCamera.transform.parent = mSceneRootTrans;
		iTween.MoveTo(mMainCamera.gameObject,iTween.Hash("position",pData.cameraTargetPos,
		                                                 "islocal",true,"time",1.5f));
		yield return new WaitForSeconds(1.6f);

		string timeName = MapSceneName+"_duration_unlocked";
		TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(timeName);
		if(pData.targetSceneId == GameSceneId.Store)
		{
			StartCoroutine(UpdateProductInfosAndEnterStore());
		}else{
			mGameMainController.WillSwitchNextScene(pData.targetSceneId);
			PlayEnd();
		}
	}
	
	/// <summary>
	/// Shows the power-less tip and waits until it closes. If the player chose to go, Race is
	/// redirected to the FeedIndoor building. Otherwise Play resumes. A missing building logs an
	/// error and leaves the state unchanged.
	/// </summary>
	private IEnumerator EnterNextScenePonyPowerLess(GameSceneId pTargetSceneId)
	{
		mGameMainController.PowerLessTipTargetId = pTargetSceneId;
		yield return StartCoroutine(mGameMainController.ShowOrHidePowerLessTip(true,true));
		while (mGameMainController.IsPowerLessTipShow) 
		{
			yield return new WaitForEndOfFrame();
		}
		if(!mSceneIdBuildingDatas.ContainsKey(pTargetSceneId))
		{
			Debug.LogError("GameMainScene ->EnterNextScenePonyPowerLess ->not exit the data");
			yield break;
		}
		if(mGameMainController.ShouldGoNewScene)
		{
			if(pTargetSceneId == GameSceneId.Race)
			{ 
				StartCoroutine(SwitchEnterNextScene(mSceneIdBuildingDatas[GameSceneId.FeedIndoor]));
			}
			else
			{
				StartCoroutine(SwitchEnterNextScene(mSceneIdBuildingDatas[pTargetSceneId]));
			}
		}
		else{
			mPlayStatus = PlayStatus.Play;
			mGameMainController.ShouldCheckDailyPresent = true;
		}
	}
	#endregion
	
	#region Private Fields
	/// <summary>
	/// Shared flow state, read by PlayUpdate, the gesture handlers and the back handler.
	/// </summary>
	private enum PlayStatus
	{
		None,
		Play,
		VerifyParentalGate,
		PrepareFlow,
		SwitchFlow,
		CoverFlow
	}
	
	private PlayStatus mPlayStatus;
	
	#region Audio Fields
	public AudioClip startAudio;
	#endregion
	
	#region UI Fields
	private GameUISwitchSpriteIDButton mMusicButton;
	private TallenorUITransitionPlayer mStartButtonTransPlayer;
	#endregion
	
	#region Content Fields
	private Transform mCameraFlowFocusTrans;
	private Transform mCameraFlowPathTrans;
	public GameObject mEnvironmentPrefab;
	private GameObject mEnvironmentObj;
	private GameObject mStartButtonObj;
	private GameObject mMainNameSpriteObj;
	private GameObject mMainCloudObj;
	private GameObject mPlayCenterUIObj;
	private GameObject mCloudsParentObj;
	/// <summary>
	/// Rate used when easing the rig toward the drag targets. It starts at 8, becomes 6 at drag
	/// start and 4 after a snap-back.
	/// </summary>
	private float mBackSpeed = 8;
	private Transform mCameraMoveXParentTrans;
	private Transform mCametaMoveYParentTrans;
	/// <summary>
	/// Targets set by the drag and pinch handlers and eased toward in PlayUpdate.
	/// </summary>
	private float mLerpPosX;
	private float mLerpPosY;
	private float mCameraLerpPosZ;
	
	private float mCameraLerpSpeed = 5;
	private bool mIsDragCameraToMove = true;
	/// <summary>
	/// Set by SetCameraTrans so that SwitchToMapFlow tweens from a building close-up back to the
	/// map pose.
	/// </summary>
	private bool mIsCameraNeedMove;

	public AudioClip mBuildingClickAudio;
	
	private GameInvitationController mInvitationController;
	private GameObject mInvitationUiObj;
	/// <summary>
	/// Maps each target scene to its building. Created in InitMainSceneContent and used to enter
	/// scenes by id.
	/// </summary>
	private Dictionary<GameSceneId,GameMainMapBuildingData> mSceneIdBuildingDatas ;
	
	private GameObject mForParentObj;
	private GameObject mTermsOfUseObj;
	private GameObject mContactUsObj;
	
	/// <summary>
	/// Map camera pose for the current screen ratio, set in InitMainSceneContent.
	/// </summary>
	private Vector3 mCameraRecordPos;
	private Vector3 mCameraRecordEular;
	#endregion
	
	#region Animation Fields
	public GameObject mDollPrefab;
	#endregion
	
	#region Character Fields
	private GameAnimPlayerController mCharacterAnimationController;
	#endregion
	
	#region Dress Fields
	private TallenorDressController mDressController;
	#endregion
	
	#region GameData Fields
	private GameData mData;
	private GameMapBuildingNameController[] mBuldingControllers;
	#endregion

	#region Private Fields
	private string CoverPageSceneName;
	private string MapSceneName;
	
	private bool mRetausIsProcessing;

	private TorvilorUtilButton moreExciting;
	#endregion
	/// <summary>
	/// True during the zoom-out tween in SwitchToMapFlow. The back handler reads it to ignore exit
	/// requests on the cover page.
	/// </summary>
	private bool pIsZoomOut = false;
	#endregion
}
