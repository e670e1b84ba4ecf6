/*
 * Runs the game for the whole session as one persistent component. Awake keeps a single instance
 * alive, Start gathers the tagged scene roots, and the first Update builds the scene table,
 * gesture recognizers, data, plugins and character dress before it activates the Main scene.
 * WillSwitchNextScene only records a target; the switch begins when the current scene manager
 * reports its will-exit through ITallenorSceneManagerController. SceneSwitchTransition then covers
 * the screen with a transition prefab or a black fade, retires the old manager, activates the next
 * one and waits for its enter callbacks, while Update drives the loading bar that coroutine sets
 * up. The class also owns the background music, gesture prompt icons, model skinning helpers, the
 * app shelf and the power tip popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RenreRia;
using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

/// <summary>
/// Game main controller.
/// </summary>
[AddComponentMenu("Game/Main Controller")]
public class GameMainController : MonoBehaviour, ITallenorSceneManagerController{
	#region define

	/// <summary>
	/// The status of the game.
	/// </summary>
	private enum GameStatus{
		/// <summary>
		/// Value before Start runs; no readiness property reports ready in it.
		/// </summary>
		Non,
		/// <summary>
		/// Set by Start; the next Update runs the one-time setup under this case.
		/// </summary>
		Init,
		/// <summary>
		/// Held only inside Update's Init case, between activating Main and PrepareGamePlay;
		/// IsReadyForSceneInit accepts it as well as Play.
		/// </summary>
		Prepare,
		SwitchScene,
		/// <summary>
		/// Reached at the end of PrepareGamePlay and kept afterwards; scene play and exit readiness
		/// both require it.
		/// </summary>
		Play,
	}

	#endregion

	#region Member Variables

	/// <summary>
	/// Single instance of GameMainController.
	/// </summary>
	private static GameMainController mSharedController = null;

	/// <summary>
	/// Moves from Non to Init in Start, then from Init through Prepare to Play in the first Update;
	/// the readiness properties read it.
	/// </summary>
	private GameMainController.GameStatus mGameStatus = GameStatus.Non;
	/// <summary>
	/// Written from outside through CopyDressStartPrepared. SceneSwitchTransition holds after the
	/// new scene's will-enter until it is true; starting true lets that wait pass when nothing
	/// clears it.
	/// </summary>
	private bool mCopyDressStartPrepared = true;
	/// <summary>
	/// False only while a non-low-end transition shows its progress bar, and Update advances the
	/// bar only then.
	/// </summary>
	private bool mLoadNewSceneFinished = true;

	//game datas
	private GameData mData;
	//game plugins
	private GamePluginManager mPluginManager;
	//managing dress operations
	private TallenorDressController mDressController;
	//game character dress status
	private bool mBasicDressStartPrepared = false;

	//game bgm
	private string mCurrBgMusicName;
	/// <summary>
	/// Last info passed to PlayBgMusic with a new name; ResumeBgMusic replays it and BgMusicName
	/// returns it.
	/// </summary>
	private GameBgMusicContentInfo mGameBgMusinContentInfo;
	
	//game quit management
	private bool mGameQuitIsProcessing = false;

	#region root gameobject transforms in game scene

	/// <summary>
	/// Root transforms looked up by tag in InitGlobalRefences; the top objects of the screen, UI
	/// and scene roots are kept across scene loads.
	/// </summary>
	private Transform mScreenRootTrans;
	private Transform mUIRootTrans;
	private Transform mSceneRootTrans;
	
	private Transform mSceneContentRootTrans;
	private Transform mSceneMainCharacterParentTrans;
	/// <summary>
	/// Both this and mSceneMainCharacterTrans come from the object tagged Player.
	/// </summary>
	private Transform mSceneCharacterMainBoneTrans;
	
	private Transform mSceneBackgroundRootTrans;
	private Transform mSceneCharacterRootTrans;
	private Transform mSceneMainCharacterTrans;
	private Camera mSceneMainCamera;
	private ParticleSystem mSceneMainCharacterSuitEffect;
	private GameGesturePanel mGesturePanel;
	
	/// <summary>
	/// Full-screen mask found under the screen root; fades hide scene changes, and its collider
	/// blocks touches while it is enabled.
	/// </summary>
	private TallenorUIScreenMask mScreenMask;
	
	#endregion
	
	#region gesture recognizers
	
	/// <summary>
	/// Added at runtime by InitGestureRecognizers and handed to scene managers through the
	/// interface properties below.
	/// </summary>
	private TapRecognizer mTapRecognizer;
	private DragRecognizer mDragRecognizer;
	private DragRecognizer mTwoFingerDragRecognizer;
	private PinchRecognizer mPinchRecognizer;
	private SwipeRecognizer mSwipeRecognizer;
	private LongPressRecognizer mLongPressRecognizer;
	private FingerDownDetector mFingeDown;
    private FingerUpDetector mFingeUp;
	
	#endregion

	#region scene switch management
	
	/// <summary>
	/// Maps a scene id to its prefab name under Resources and its additive flag; filled by
	/// InitSceneDatas.
	/// </summary>
	private Dictionary<GameSceneId, GameSceneData> mSceneManagerDatas = null;
	
	/// <summary>
	/// Deactivated managers kept for reuse, keyed by scene id. ActivateWillEnteredScene takes them
	/// back out and destroys those cut from the route.
	/// </summary>
	private Dictionary<GameSceneId, GameSceneManagerBase> mRetainedSceneManagers = null;
	/// <summary>
	/// Route of scenes from the first one to the current one. Returning to an id already in the
	/// route cuts off everything after it.
	/// </summary>
	private List<GameSceneId> mPassedSceneIds = null;
	
	/// <summary>
	/// Target of the next switch. WillSwitchNextScene sets it, and ActivateWillEnteredScene resets
	/// it to Non after creating a new manager.
	/// </summary>
	private GameSceneId mWillEnteredSceneId = GameSceneId.Non;
	/// <summary>
	/// Holds the most recent target given to WillSwitchNextScene other than Main and Non.
	/// </summary>
	private GameSceneId mPreExitSceneId = GameSceneId.Non;

	private GameSceneManagerBase mCurrSceneManager = null;

	/// <summary>
	/// Every activated id in order, with repeats, because each activation appends one.
	/// </summary>
	private List<GameSceneId> mEnteredSceneIds;

	/// <summary>
	/// Transition prefabs that SceneSwitchTransition picks from at random; InitSceneDatas adds one.
	/// </summary>
	private List<GameTransitionData> mSceneTransitionDatas;
	/// <summary>
	/// True during the in and out animation phases of SceneSwitchTransition and false in between;
	/// it blocks scene play and exit readiness.
	/// </summary>
	private bool mSceneTransitionIsPlaying;
	/// <summary>
	/// Handshake flags: the scene-manager callbacks set them, and SceneSwitchTransition polls and
	/// clears them.
	/// </summary>
	private bool mOldSceneDidExit;
	private bool mNewSceneWillEnter;
	private bool mNewSceneDidEnter;

	private bool mTransitionIsRunning;

	/// <summary>
	/// Set by ShowInteri while an interstitial runs, which keeps IsReadyForScenePlay false.
	/// </summary>
	private bool mInterstitialIsPlaying;

	private GameObject mNewMoreAppObj = null;

	private GameGlobelUserData mGameGlobelUserData = null;

	#endregion

	#region camera wall

	/// <summary>
	/// Percentage from 0 to 100 shown by the loading bar. Update raises it, and
	/// SceneSwitchTransition resets it to 0 after the bar completes.
	/// </summary>
	private float mLoadNewSceneProgressBarValue = 0f;
	/// <summary>
	/// Input wall: enabling the CameraWall collider and disabling all NGUI cameras stops touches
	/// reaching the UI; see WallObjsOpenOrClose.
	/// </summary>
	private GameObject mCameraWallObj;
	private UICamera[] mNGUIWallObjs;
	private UILabel mProgressBarLabel;
	private UISlider mProgressSlider;
	/// <summary>
	/// Time until which Update keeps adding to the bar before it skips a frame and schedules the
	/// next burst.
	/// </summary>
	private float mLoadTime;
	/// <summary>
	/// Cap for the bar: random between 85 and 98 while the new scene loads, and 100 once it is
	/// ready.
	/// </summary>
	private float mLoadLimit;
	#endregion

	/// <summary>
	/// True when width over height is at most 4:3. For example, 1024x768 gives 1.33 and true, while
	/// 1920x1080 gives 1.78 and false.
	/// </summary>
	private bool mScreenRatioIsWide = false;

	//新增，记录小马玩过的次数
	private int mPlayParkNum = 0;
	/// <summary>
	/// The park count above and this race count both stop at 3; see WillSwitchNextScene.
	/// </summary>
	private int mPlayRaceNum = 0;
	/// <summary>
	/// Target of the most recent transition. SceneSwitchTransition reads it for the interstitial
	/// check before overwriting it with the new target.
	/// </summary>
	private GameSceneId mCurrentSceneId = GameSceneId.Main;

	#endregion
	
	#region public methods
	
	/// <summary>
	/// Awake this instance.
	/// Keep the game controller alive and initialize it once.
	/// </summary>
	private void Awake(){
		// A second copy removes only this component and stops, so the first instance stays the
		// shared one.
		if(mSharedController){
			Destroy (this);
			return;
		}
		
		// Keeps this object across scene loads; the scene roots get the same treatment in
		// InitGlobalRefences.
		DontDestroyOnLoad(this);
		mSharedController = this;
		// Needs an AudioSource on this object; that source plays the background music handled by
		// the music methods below.
		GetComponent<AudioSource>().volume = 0.7f;
	}
	
	/// <summary>
	/// Start this instance.
	/// Set the initial states of this controller and the game.
	/// </summary>
	private void Start () {
		// Must run first, because it fills mScreenMask and the other references used below and in
		// the first Update.
		InitGlobalRefences();
		
		// An opaque white mask with its collider on covers the screen and blocks touches until
		// PrepareGamePlay fades it out.
		mScreenMask.MaskColor = Color.white;
		mScreenMask.ColliderEnabled = true;
		
		mGameStatus = GameStatus.Init;
	}

	/// <summary>
	/// Saves the record when the app goes to the background. On return it clears scheduled local
	/// notifications and allows the daily present check again.
	/// </summary>
	void OnApplicationPause (bool pPause){
		if(pPause){
			ShouldCheckDailyPresent = false;
			
			if(mData != null){
				mData.SaveRecord();
			}
		}
		else{
			if(mPluginManager != null){
				mPluginManager.CleanLocalNotifications();
			}
			
			ShouldCheckDailyPresent = true;
		}
	}
	
	/// <summary>
	/// Initializes the game on the first frame, processes the back key and updates the loading progress bar.
	/// </summary>
	private void Update () {	
		GameStatus tmpGameStatus = mGameStatus;
		
		switch(tmpGameStatus){
		// Runs once: this case moves the status to Prepare and PrepareGamePlay moves it to Play in
		// the same frame. The order matters, because ActivateWillEnteredScene needs the tables
		// from InitSceneDatas.
		case GameStatus.Init:
			InitSceneDatas();
			InitGestureRecognizers();
			InitDataConfigurations();
			mWillEnteredSceneId = GameSceneId.Main;
			ActivateWillEnteredScene();
			mGameStatus = GameStatus.Prepare;
			PrepareGamePlay("Main");
			break;
		}			
		
        // The back key is handled only when no finger is on the screen, and ProcessBackKeyEvent
        // passes it on only in Play.
        if (mPluginManager != null && mPluginManager.BackKeyIsTouched && Input.touchCount < 1){
            ProcessBackKeyEvent();
        }

		// Drives the loading bar of the transition prefab while SceneSwitchTransition has set a
		// label and has not finished.
		if (!mLoadNewSceneFinished && mProgressBarLabel != null)
		{
			// Once the burst time passes, one frame is skipped and a new burst of 0.1 to 0.5
			// seconds begins. During a burst, each frame adds 1 to 3 points.
			if (mLoadTime < Time.time)
			{
				mLoadTime = Time.time + UnityEngine.Random.Range(0.1f, 0.5f);
				return;
			}
			
			float tmpProgressBarIncrement = UnityEngine.Random.Range(1f, 3f);
			mLoadNewSceneProgressBarValue += tmpProgressBarIncrement;
			// Clamped to mLoadLimit, so the bar stalls below 100 until the transition raises the
			// limit. Example: a value of 90 with a limit of 92 and an add of 2.5 gives 92.5,
			// clamped to 92; the slider moves toward 0.92 and the label reads 92%.
			mLoadNewSceneProgressBarValue = Mathf.Clamp(mLoadNewSceneProgressBarValue, 0f, mLoadLimit);
			float toValue = mLoadNewSceneProgressBarValue / 100f;
			float speed = UnityEngine.Random.Range(25f, 40f);
			// The slider eases toward the target at a random rate each frame, so it lags behind
			// the label.
			mProgressSlider.value = Mathf.Lerp(mProgressSlider.value, toValue, Time.deltaTime * speed);
			int tmpLblTempValue = (int)mLoadNewSceneProgressBarValue;
			string lblStr = string.Format("{0}{1}", tmpLblTempValue, "%");
			mProgressBarLabel.text = lblStr;
		}
	}
	
	/// <summary>
	/// The single instance of GameMainController.
	/// </summary>
	/// <value>
	/// GameMainController shared controller.
	/// </value>
	public static GameMainController SharedController{
		get{
			return mSharedController;
		}
	}

	/// <summary>
	/// The scene root trans.
	/// </summary>
	/// <value>Gets the screen root transform.</value>
	public Transform ScreenRootTrans{
		get{
			return mScreenRootTrans;
		}
	}

	/// <summary>
	/// The scene root trans.
	/// </summary>
	/// <value>Gets the scene root transform.</value>
	public Transform SceneRootTrans{
		get{
			return mSceneRootTrans;
		}
	}

	/// <summary>
	/// The scene character root trans.
	/// </summary>
	/// <value>Gets the scene character root transform.</value>
	public Transform SceneCharacterRootTrans{
		get{
			return mSceneCharacterRootTrans;
		}
	}                   

	public Transform SceneCharacterMainBoneTrans{
		get{
			return mSceneCharacterMainBoneTrans;
		}
	}

	public Transform SceneCharacterTrans{
		get{
			return mSceneMainCharacterTrans;
		}
	}

	public Transform SceneCharaterParentTrans{
		get{
			return mSceneMainCharacterParentTrans;
		}
	}

	public TallenorUIScreenMask MainScreenMask{
		get{
			return this.mScreenMask;
		}
	}

	/// <summary>
	/// Fixed maximum scale ratio for scene content.
	/// </summary>
	public float SceneContentScaleMaxRatio{
		get{
			return 2f;
		}
	}

	public string ScreenshotPath{
		get{
			string tmpScreenshotPath;
            // Builds the same file path on every call, so a new screenshot replaces the previous
            // one.
            tmpScreenshotPath = Application.persistentDataPath + "/TallenorPony." + TallenorPlatformSpecialSettings.DefaultImageFormat;
			return tmpScreenshotPath;
		}
	}

	public GameSceneId PreExitSceneId{
		get{
			return mPreExitSceneId;
		}
	}

	public bool IsLowEndDevice{
		get;
		set;
	}

	public bool IsHeighEndDevice{
		get;
		set;
	}

	public bool HaveEnteredMainScene{
		get;
		set;
	}

	public bool IsScreenRatioWide{
		get{
			return mScreenRatioIsWide;
		}
	}

	//小马玩公园的次数
	public int PlayedParkNum{
		get{
			return mPlayParkNum;
		}
	}

	//小马玩赛车的次数
	public int PlayedRaceNum{
		get{
			return mPlayRaceNum;
		}
	}

	public bool IsPlayedTwiceScene{
		get;
		set;
	}
	#endregion

	#region private methods

	/// <summary>
	/// Prepare game controller to start the game play.
	/// </summary>
	/// <param name="pLocation">Load location.</param>
	private void PrepareGamePlay(string pLocation)
	{
		// Fades the white mask to transparent over one second. The collider is turned off at once,
		// so touches pass through during the fade.
		StartCoroutine(this.mScreenMask.FadeMask(new Color(1.0f, 1.0f, 1.0f, 0f), 1.0f));
		mScreenMask.ColliderEnabled = false;
		mGameStatus = GameStatus.Play;
	}

	/// <summary>
	/// Finds the root objects of the game scene and sets up the global references.
	/// </summary>
	private void InitGlobalRefences(){
		// Each tag looked up here must exist in the loaded scene, because the result is used
		// without a null check.
		mScreenRootTrans = GameObject.FindWithTag("Screen_Root").transform;
		mUIRootTrans = GameObject.FindWithTag("UI_Root").transform;
		mSceneRootTrans = GameObject.FindWithTag("Scene_Root").transform;
		mSceneContentRootTrans = GameObject.FindWithTag("Scene_Content_Root").transform;
		mSceneBackgroundRootTrans = GameObject.FindWithTag("Scene_Background_Root").transform;
		mSceneCharacterRootTrans = GameObject.FindWithTag("Scene_Character_Root").transform;
		mSceneMainCharacterTrans = GameObject.FindWithTag("Player").transform;
		// Same Player object as the main character above.
		mSceneCharacterMainBoneTrans = GameObject.FindWithTag("Player").transform;
		mSceneMainCharacterParentTrans = mSceneMainCharacterTrans.parent;
		mSceneMainCamera = Camera.main;
		mSceneMainCharacterSuitEffect = GameObject.FindWithTag("Scene_Character_ParticleEffect").GetComponent<ParticleSystem>();
		mGesturePanel = GameObject.FindWithTag("UIPanel_GestureIcon").GetComponent<GameGesturePanel>();

		IsLowEndDevice = TallenorPlatformSpecialSettings.IsLowEndDevice;
		IsHeighEndDevice = TallenorPlatformSpecialSettings.IsHighEndDevice;

		// The wall parts must be found before WallObjsOpenOrClose uses them. Closing the wall here
		// enables every NGUI camera and disables the wall collider.
		mCameraWallObj = GameObject.FindWithTag("CameraWall");
		mNGUIWallObjs = FindObjectsOfType<UICamera>();
		Debug.LogWarning("NGUI Cameras num = " + mNGUIWallObjs.Length);
		WallObjsOpenOrClose(false);

		mNewMoreAppObj = GameObject.FindWithTag("MoreApps_AppShelf");
		GameObject tmpMoreAppButton = GameObject.Find("Texture_MoreApp");
		if(tmpMoreAppButton != null){
			UIEventListener.Get(tmpMoreAppButton).onClick = OnAppShelfButtonClicked;
		}

		mGameGlobelUserData = new GameGlobelUserData();
		mGameGlobelUserData.InitUserData();

		// The mask is the first TallenorUIScreenMask found under the screen root, nested children
		// included.
		mScreenMask = mScreenRootTrans.GetComponentInChildren<TallenorUIScreenMask>();

		float tmpScreenRatio = (float)Screen.width / (float)Screen.height;
		mScreenRatioIsWide = !(tmpScreenRatio > 4f / 3f);

		// Starts true because no switch is under way.
		SceneSwitchTransitionFinished = true;

		// Keeps the top objects of the three roots alive through scene loads, along with this
		// controller.
		DontDestroyOnLoad(mScreenRootTrans.root);
		DontDestroyOnLoad(mUIRootTrans.root);
		DontDestroyOnLoad(mSceneRootTrans.root);

		UICamera tmpUICamera = FindObjectOfType<UICamera>();
		if(tmpUICamera != null){
			// Multi-touch is turned off only on the first UICamera found.
			tmpUICamera.allowMultiTouch = false;
		}
	}

	/// <summary>
	/// Creates the gesture recognizers on the finger gestures object.
	/// </summary>
	private void InitGestureRecognizers(){
		// Clears the prompt icons before scenes set their own.
		mGesturePanel.ResetShowedGestureTypes(null);

		// Recognizers are added to the FingerGestures child, so one must exist under this
		// controller.
		GameObject tmpGestureObj = GetComponentInChildren<FingerGestures>().gameObject;

		mTapRecognizer = tmpGestureObj.AddComponent<TapRecognizer>();
		// Events are not broadcast by SendMessage; scene managers reach the recognizer objects
		// through the interface properties.
		mTapRecognizer.UseSendMessage = false;
		mTapRecognizer.IsExclusive = true;

		mDragRecognizer = tmpGestureObj.AddComponent<DragRecognizer>();
		mDragRecognizer.UseSendMessage = false;
		mDragRecognizer.IsExclusive = true;

		mTwoFingerDragRecognizer = tmpGestureObj.AddComponent<DragRecognizer>();
		// Two DragRecognizer components share the object and differ only in the required finger
		// count.
		mTwoFingerDragRecognizer.RequiredFingerCount = 2;
		mTwoFingerDragRecognizer.UseSendMessage = false;
		mTwoFingerDragRecognizer.IsExclusive = true;

		mPinchRecognizer = tmpGestureObj.AddComponent<PinchRecognizer>();
		mPinchRecognizer.UseSendMessage = false;
		mPinchRecognizer.IsExclusive = true;

		mSwipeRecognizer = tmpGestureObj.AddComponent<SwipeRecognizer>();
		mSwipeRecognizer.UseSendMessage = false;
		mSwipeRecognizer.IsExclusive = true;

		mLongPressRecognizer = tmpGestureObj.AddComponent<LongPressRecognizer>();
		mLongPressRecognizer.UseSendMessage = false;
		mLongPressRecognizer.IsExclusive = true;

		// The finger-down detector keeps its default SendMessage setting; only the finger-up
		// detector has it changed.
		mFingeDown = tmpGestureObj.AddComponent<FingerDownDetector>();
		mFingeUp = tmpGestureObj.AddComponent<FingerUpDetector>();
		mFingeUp.UseSendMessage = false;
	}

	/// <summary>
	/// Initializes settings, game data, plugins and the dress controller.
	/// </summary>
	private void InitDataConfigurations(){
		TallenorGlobalDefs.Settings_MusicIsOn = true;
		ShouldCheckDailyPresent = false;
		ScreenPopupIsShowing = false;
		mGameQuitIsProcessing = false;

		// GameData must be initialised before the plugin manager, whose notification setup reads
		// RecordVersionIsChanged.
		mData = GameData.SharedData;
		mData.Init();

		mPluginManager = GamePluginManager.ShareManager;
		mPluginManager.Init();
		mPluginManager.InitLocalNotifications(mData.RecordVersionIsChanged);

		TallenorAdRewardController.SharedController.InitAdReward();

		mDressController = TallenorDressController.SharedController;
		// The suit particle effect found in InitGlobalRefences is passed on to the dress
		// controller.
		mDressController.MainCharacterSuitEffect = mSceneMainCharacterSuitEffect;
		// Cleared, then set again at once by CreatCharacterDress, which runs up to its first yield
		// inside StartCoroutine.
		mBasicDressStartPrepared = false;
		StartCoroutine(CreatCharacterDress());
	}

	/// <summary>
	/// Prepares the dress datas and the basic dress of the main character.
	/// </summary>
	public IEnumerator CreatCharacterDress(){
		// Set first, so SceneSwitchTransition skips its own dress preparation.
		mBasicDressStartPrepared = true;
		mDressController.PrepareDressDatas();

		// Polls once per frame until the dress controller reports all dress data prepared; the
		// character is bound only after that.
		while(!mDressController.AllsDressDataPrepareIsReady){
			yield return new WaitForEndOfFrame();
		}

		mDressController.SetDressCharacter(mSceneMainCharacterTrans, mData.CharacterRootBoneName);
		mDressController.PrepareBasicDress();
	}

	/// <summary>
	/// Inits the scene datas.
	/// </summary>
	/// <description>
	/// Create the dictionary of scene datas, each scene data has a unique id and
	/// correlative Level instance.
	/// The game controller will dynamically manage the game level.
	/// </description>
	private void InitSceneDatas(){
		// Registers nine scenes, each with a prefab name under Resources and an additive flag. All
		// flags are false here, so a scene being entered from this table never marks the leaving
		// manager as retained.
		mSceneManagerDatas = new Dictionary<GameSceneId, GameSceneData>();
		
		GameSceneData tmpSceneData = new GameSceneData(GameSceneId.Main, "scene_manager_main", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.Dressup, "scene_manager_dressup", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.Race, "scene_manager_race", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.FeedIndoor, "scene_manager_feed_indoor", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.FeedOutdoor, "scene_manager_feed_outdoor", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.Photo, "scene_manager_photo", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.Store, "scene_manager_store", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
        tmpSceneData = new GameSceneData(GameSceneId.Hospital, "scene_manager_hospital", false);
        mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);
		tmpSceneData = new GameSceneData(GameSceneId.Shower, "scene_manager_shower", false);
		mSceneManagerDatas.Add(tmpSceneData.sceneId, tmpSceneData);

		// Recreating these collections drops any earlier route and any retained managers.
		mRetainedSceneManagers = new Dictionary<GameSceneId, GameSceneManagerBase>();
		mPassedSceneIds = new List<GameSceneId>();

		mWillEnteredSceneId = GameSceneId.Non;
		mCurrSceneManager = null;
		
		mEnteredSceneIds = new List<GameSceneId>();
		mSceneTransitionDatas = new List<GameTransitionData>();
		
		// One transition with in, idle and out clip names, so the random pick always returns it.
		mSceneTransitionDatas.Add(new GameTransitionData("UI Root (2D) - Transition", "in", "idle", "out"));
	}

    /// <summary>
    /// Switchs to the next scene.
    /// </summary>
    /// <param name="pSceneId">P scene identifier.</param>
    public void WillSwitchNextScene(GameSceneId pSceneId)
    {
        // Only records the target and updates the counters; the switch itself starts when the
        // current scene manager reports its will-exit.
        mWillEnteredSceneId = pSceneId;
        if (pSceneId != GameSceneId.Main && pSceneId != GameSceneId.Non)
        {
            // Example: a fourth park visit makes the count 4, which is set back to 3.
            if (pSceneId == GameSceneId.FeedOutdoor)
            {
                mPlayParkNum += 1;
                if (mPlayParkNum > 2)
                {
                    mPlayParkNum = 3;
                }
            }

            if (pSceneId == GameSceneId.Race)
            {
                mPlayRaceNum += 1;
                if (mPlayRaceNum > 2)
                {
                    mPlayRaceNum = 3;
                }
            }
            // Main and Non never overwrite the recorded id.
            mPreExitSceneId = pSceneId;
        }
    }
	public List<GameSceneId> EnteredSceneIds
	{
		get
		{
			return mEnteredSceneIds;
		}
	}
	public GameSceneId CurrentSceneId
	{
		get
		{
			return mCurrentSceneId;
		}
	}
	/// <summary>
	/// Switch to the previous scene.
	/// </summary>
	public void WillReturnPrevScene(){
		// Example: the route Main, Dressup, Store drops Store and targets Dressup. A route of one
		// entry or none is cleared and targets Main.
		if(mPassedSceneIds.Count > 1){
			mPassedSceneIds.RemoveAt(mPassedSceneIds.Count - 1);
			WillSwitchNextScene(mPassedSceneIds[mPassedSceneIds.Count - 1]);
		}
		else{
			mPassedSceneIds.Clear();
			WillSwitchNextScene(GameSceneId.Main);
		}
	}
	
	/// <summary>
	/// Activates the scene that will be entered.
	/// </summary>
	/// <description>
	/// Reuse a retained scene manager or instantiate a new one from the scene data.
	/// Re-locate the route of the scene is passed, which is a list of scene ids.
	/// On the other hand, destroy other passed but not exist scene objects to clean.
	/// </description>
	private void ActivateWillEnteredScene(){
		string tmpSceneManagerName;
		GameObject tmpSceneManagerObj;

		//check if level has been entered
		mEnteredSceneIds.Add(mWillEnteredSceneId);
		
		//add new scene to passed scene route or back to prev scene
		int pIndex = mPassedSceneIds.IndexOf(mWillEnteredSceneId);
		
		// An id not yet in the route is appended. For a known id, a route of Main, Dressup, Store,
		// Photo with target Dressup destroys the retained Photo and Store managers and cuts the
		// route to Main, Dressup; a target that is already last leaves the route as it is.
		if(pIndex < 0){
			mPassedSceneIds.Add(mWillEnteredSceneId);
		}
		else if(pIndex < mPassedSceneIds.Count - 1){
			
			for(int i = mPassedSceneIds.Count - 1; i > pIndex; i--){
				GameSceneId tmpSceneId = mPassedSceneIds[i];
				if(mRetainedSceneManagers.ContainsKey(tmpSceneId)){
					GameSceneManagerBase tmpSceneManager = mRetainedSceneManagers[tmpSceneId];
					mRetainedSceneManagers.Remove(tmpSceneId);
					Destroy(tmpSceneManager.gameObject);
				}
			}
			mPassedSceneIds.RemoveRange(pIndex + 1, mPassedSceneIds.Count - pIndex - 1);
		}

		// Cleared before a manager becomes active, so only callbacks from this activation count.
		mNewSceneWillEnter = false;
		mNewSceneDidEnter = false;

		// A retained manager is reactivated and removed from the pool; mWillEnteredSceneId is left
		// unchanged on this path.
		if(mRetainedSceneManagers.ContainsKey(mWillEnteredSceneId)){
			mCurrSceneManager = mRetainedSceneManagers[mWillEnteredSceneId];
			mRetainedSceneManagers.Remove(mWillEnteredSceneId);
			mCurrSceneManager.gameObject.SetActive(true);
			
			Debug.Log(Time.frameCount + " activate existed scene :" + mCurrSceneManager.SceneId);
		}
		else{
			// Needs an entry for the target in mSceneManagerDatas; Non and unlisted ids have none.
			tmpSceneManagerName = mSceneManagerDatas[mWillEnteredSceneId].managerNameInResources;
			tmpSceneManagerObj = TallenorGlobalDefs.AddChild(gameObject, tmpSceneManagerName, Resources.Load(tmpSceneManagerName) as GameObject);
			// Returns without assigning a current manager if the prefab could not be added.
			if(tmpSceneManagerObj == null){
				return;
			}

			mCurrSceneManager = tmpSceneManagerObj.GetComponent<GameSceneManagerBase>();
			// The new manager gets this controller and its id before Unity calls its Start.
			mCurrSceneManager.MainController = this;
			mCurrSceneManager.SceneId = mWillEnteredSceneId;

			mWillEnteredSceneId = GameSceneId.Non;
			
			Debug.Log(Time.frameCount + " create new scene :" + mCurrSceneManager.SceneId);
		}
	}
	
	/// <summary>
	/// Raises the scene will enter event by the scene manager.
	/// </summary>
	/// <param name='pSceneManager'>
	/// P scene manager.
	/// </param>
	void ITallenorSceneManagerController.OnSceneWillEnter(TallenorSceneManagerBase pSceneManager){
		// Polled by SceneSwitchTransition after activation.
		mNewSceneWillEnter = true;
	}
	
	/// <summary>
	/// Raises the scene did enter event by the scene manager.
	/// </summary>
	/// <param name='pSceneManager'>
	/// P scene manager.
	/// </param>
	void ITallenorSceneManagerController.OnSceneDidEnter(TallenorSceneManagerBase pSceneManager){
		mNewSceneDidEnter = true;
	}
	
	/// <summary>
	/// Raises the scene will exit event by the scene manager.
	/// Marks whether the current scene is retained and starts the scene switch transition.
	/// </summary>
	/// <param name='pSceneManager'>
	/// P scene manager.
	/// </param>
	void ITallenorSceneManagerController.OnSceneWillExit(TallenorSceneManagerBase pSceneManager){
		// Callbacks from any manager other than the current one are ignored.
		if(pSceneManager != mCurrSceneManager){
			return;
		}
		
		// Retention is decided by the additive flag of the scene being entered, not of the scene
		// leaving.
		if(mSceneManagerDatas.ContainsKey(mWillEnteredSceneId)){
			mCurrSceneManager.IsSceneRetained = mSceneManagerDatas[mWillEnteredSceneId].isAdditive;
		}
		
		// Cleared before the coroutine starts, so it waits for this manager's did-exit.
		mOldSceneDidExit = false;
		StartCoroutine(SceneSwitchTransition());
	}
	
	void ITallenorSceneManagerController.OnSceneDidExit(TallenorSceneManagerBase pSceneManager){
		// The exiting manager is always deactivated. A manager that is not current is destroyed at
		// once; the current one is left for SceneSwitchTransition to retain or destroy.
		pSceneManager.gameObject.SetActive(false);
		if(pSceneManager != mCurrSceneManager){
			Destroy(pSceneManager.gameObject);
			return;
		}

		mOldSceneDidExit = true;
	}
	
	TapRecognizer ITallenorSceneManagerController.GestureTapRecognizer{
		get{
			return mTapRecognizer;
		}
	}
	
	DragRecognizer ITallenorSceneManagerController.GestureDragRecognizer{
		get{
			return mDragRecognizer;
		}
	}
	
	PinchRecognizer ITallenorSceneManagerController.GesturePinchRecognizer{
		get{
			return mPinchRecognizer;
		}
	}
	
	SwipeRecognizer ITallenorSceneManagerController.GestureSwipeRecognizer{
		get{
			return mSwipeRecognizer;
		}
	}
	
	DragRecognizer ITallenorSceneManagerController.GestureTwoFingerDragRecognizer{
		get{
			return mTwoFingerDragRecognizer;
		}
	}
	FingerDownDetector ITallenorSceneManagerController.GestureFingerDownRecognizer{
		get{
			return mFingeDown;
		}
	}
    FingerUpDetector ITallenorSceneManagerController.GestureFingerUpRecognizer{
        get{
            return mFingeUp;
        }
    }
	LongPressRecognizer ITallenorSceneManagerController.GestureLongPressRecognizer{
		get{
			return mLongPressRecognizer;
		}
	}
	
	Transform ITallenorSceneManagerController.SceneContentRootTrans{
		get{
			return mSceneContentRootTrans;
		}
	}
	
	Transform ITallenorSceneManagerController.SceneBackgroundRootTrans{
		get{
			return mSceneBackgroundRootTrans;
		}
	}
	
	Transform ITallenorSceneManagerController.SceneUIRootTrans{
		get{
			return mUIRootTrans;
		}
	}
	
	public Camera SceneMainCamera{
		get{
			return mSceneMainCamera;
		}
	}

	public GameGlobelUserData UserData{
		get{
			return mGameGlobelUserData;
		}
	}

	/// <summary>
	/// Power reset value backed by PlayerPrefs; setting it writes through immediately.
	/// </summary>
	public int GameGetPonyStatusValue{
		get{
			// The first read stores 0 under the key, so later reads find it.
			if(!PlayerPrefs.HasKey("TallenorPony_ResetPowerValue")) {
				PlayerPrefs.SetInt("TallenorPony_ResetPowerValue", 0);
				mPonyResetValueNum = 0;
				return mPonyResetValueNum;
			}
			mPonyResetValueNum = PlayerPrefs.GetInt("TallenorPony_ResetPowerValue");
			return mPonyResetValueNum;
		}
		set{
			mPonyResetValueNum = value;
			PlayerPrefs.SetInt("TallenorPony_ResetPowerValue", mPonyResetValueNum);
		}
	}

	/// <summary>
	/// Scenes may initialise during Prepare or Play.
	/// </summary>
	bool ITallenorSceneManagerController.IsReadyForSceneInit{
		get{
			return mGameStatus == GameStatus.Play
				|| mGameStatus == GameStatus.Prepare;
		}
	}
	
	/// <summary>
	/// Play additionally waits for both the transition animations and any interstitial.
	/// </summary>
	bool ITallenorSceneManagerController.IsReadyForScenePlay{
		get{
			return mGameStatus == GameStatus.Play
				&& !mSceneTransitionIsPlaying
				&& !mInterstitialIsPlaying;
		}
	}
	
	bool ITallenorSceneManagerController.IsReadyForSceneExit{
		get{
			return mGameStatus == GameStatus.Play
				&& !mSceneTransitionIsPlaying;
		}
	}

	public bool MusicIsOn{
		get{
			return TallenorGlobalDefs.Settings_MusicIsOn;
		}
		set{
			UnityEngine.Debug.LogErrorFormat("SetMusicIsOn:{0}===============",value);
			
			// The same value returns early, so none of the side effects below run.
			if(TallenorGlobalDefs.Settings_MusicIsOn == value){
				return;
			}
            TallenorGlobalDefs.Settings_MusicIsOn = value;
			
			// After that, dress sounds, the music source, the current scene's sounds and every
			// UIPlaySound under the screen root, inactive ones included, follow the new setting.
			mDressController.DressSoundEffectDisabled = !TallenorGlobalDefs.Settings_MusicIsOn;
			
			if(GetComponent<AudioSource>() != null){
				if(TallenorGlobalDefs.Settings_MusicIsOn){
					GetComponent<AudioSource>().Play();
				}
				else{
					GetComponent<AudioSource>().Stop();
				}
			}
			
			if(mCurrSceneManager != null){
				mCurrSceneManager.SwitchSceneSound(TallenorGlobalDefs.Settings_MusicIsOn);
			}
			
			if(mScreenRootTrans != null){
				UIPlaySound[] tmpPlaySounds = mScreenRootTrans.GetComponentsInChildren<UIPlaySound>(true);
				if(tmpPlaySounds != null){
					foreach(UIPlaySound tmpPlaySound in tmpPlaySounds){
						tmpPlaySound.enabled = TallenorGlobalDefs.Settings_MusicIsOn;
					}
				}
			}
		}
	}

	/// <summary>
	/// Scenes the transition.
	/// </summary>
	/// <returns>
	/// The transition.
	/// </returns>
	/// <description>
	/// Busy when loading level data, also load assets and initialize before creating a new plane
	/// and loading Level script component.
	/// </description>
	private IEnumerator SceneSwitchTransition(){
        // && binds before ||, so there is no interstitial when staying on Main or when the target
        // is Non; going from Main to Store shows one.
        if (mCurrentSceneId == GameSceneId.Main && mWillEnteredSceneId == GameSceneId.Main || mWillEnteredSceneId == GameSceneId.Non)
        {
            Debug.LogErrorFormat("Don't Show Insterstitial:mCurrentSceneId is {0}, mWillEnteredSceneId is {1}", mCurrentSceneId.ToString(), mWillEnteredSceneId.ToString());
        }
        else
        {
            TorvilorCommon.ShowInsterstitialInOutGame(true);
        }

        // Recorded before any wait, so the next switch's check sees this target.
        mCurrentSceneId = mWillEnteredSceneId;
		SceneSwitchTransitionFinished = false;
		
		// The input wall stays on for the whole switch.
		WallObjsOpenOrClose(true);
		
		AudioSource tmpAudio = mSceneMainCharacterTrans.GetComponentInChildren<AudioSource>();
		if(tmpAudio != null){
			tmpAudio.Stop();
		}

		//instantiate transition objects and bind them to the root node.
        GameTransitionData transitionData = null;

		GameObject transitionObj = null;
		Animation[] transAnims = null;

		bool animsIsPlaying = true;
		
		mSceneTransitionIsPlaying = true;
		
		UIAtlas pUnloadAtlas = null;
		UITexture pUnloadTexture = null;
		
		mProgressBarLabel = null;
		mProgressSlider = null;

		// Low-end devices skip the prefab and use an activity indicator with a black fade instead.
		if(!TallenorPlatformSpecialSettings.IsLowEndDevice){
			// Random pick among the transition datas.
			int rdIdx = UnityEngine.Random.Range(0, mSceneTransitionDatas.Count);
            transitionData = mSceneTransitionDatas[rdIdx];
            transitionObj = Instantiate(Resources.Load(transitionData.nameInResources)) as GameObject;
			// Kept across level loads until it is destroyed at the end of the out phase.
			DontDestroyOnLoad(transitionObj);
			transAnims = transitionObj.GetComponentsInChildren<Animation>();
			
			// The transition textures are remembered so they can be unloaded once the prefab is
			// gone; the prefab needs a UISprite for this line.
			pUnloadAtlas = transitionObj.GetComponentInChildren<UISprite>().atlas;
			pUnloadTexture = transitionObj.GetComponentInChildren<UITexture>();
			mProgressBarLabel = transitionObj.GetComponentInChildren<UILabel>();
			mProgressSlider = transitionObj.GetComponentInChildren<UISlider>();
			// Caps the bar below 100 while loading. Setting mLoadNewSceneFinished false while the
			// label is set starts the bar in Update.
			mLoadLimit = UnityEngine.Random.Range(85f, 98f);
			mLoadNewSceneFinished = false;
			
			foreach(Animation tmpAnim in transAnims){
				tmpAnim.Play(transitionData.inAnimationName);
			}
			
			// Ends as soon as any one animation stops playing; the check runs once per frame.
			while(animsIsPlaying){
				yield return new WaitForEndOfFrame();
				foreach(Animation tmpAnim in transAnims){
					if(!tmpAnim.isPlaying){
						animsIsPlaying = false;
					}
				}
			}

			foreach(Animation tmpAnim in transAnims){
				tmpAnim.Play(transitionData.idleAnimationName);
			}
		}
		else{
			mPluginManager.StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
			mScreenMask.ColliderEnabled = true;
			yield return StartCoroutine(mScreenMask.FadeMask(Color.black, 1f));
		}

		// False between the two phases, so the new scene can become ready for exit and play while
		// loading.
		mSceneTransitionIsPlaying = false;

		//destroy old game scene
		while(!mOldSceneDidExit){
			yield return new WaitForEndOfFrame();
		}

		mOldSceneDidExit = false;
		
		// Retained managers go into the pool keyed by their id; that id must not already be
		// pooled, because Dictionary.Add rejects duplicates.
		if(mCurrSceneManager.IsSceneRetained){
			mRetainedSceneManagers.Add(mCurrSceneManager.SceneId, mCurrSceneManager);
		}
		else{
			Destroy(mCurrSceneManager.gameObject);
		}

		mCurrSceneManager = null;
		
		//clean assets
		if(mPluginManager.ShouldCleanAssetsAfterSceneExited){
			yield return StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());
		}
		
		// Prepares the dress here only when CreatCharacterDress has not set the flag, and in that
		// case also waits for the basic dress.
		if(!mBasicDressStartPrepared){
			mBasicDressStartPrepared = true;
			
			mDressController.PrepareDressDatas();
			
			//create a new dress prepare task after load the new level
			while(!mDressController.AllsDressDataPrepareIsReady){
				yield return new WaitForEndOfFrame();
			}
			
			mDressController.SetDressCharacter(mSceneMainCharacterTrans, mData.CharacterRootBoneName);
			mDressController.PrepareBasicDress();
			
			while(!mDressController.AllBasicDressPrepareIsReady){
				yield return new WaitForEndOfFrame();
			}
		}
		
		mScreenMask.MaskColor = Color.clear;
		mGesturePanel.ResetShowedGestureTypes(null);
		
		// Waits for any level load still in progress, then one more frame, before activating the
		// next scene.
		while(Application.isLoadingLevel){
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();

		//create new game scene manager
		ActivateWillEnteredScene();
		//wait new scene manager start and send level manaher a request
		while(!mNewSceneWillEnter){
			yield return new WaitForEndOfFrame();
		}
		
		mNewSceneWillEnter = false;

		// Holds until CopyDressStartPrepared is set true from outside.
		while(!mCopyDressStartPrepared){
			yield return new WaitForEndOfFrame();
		}

		// Switching off and back to the saved value reapplies every music side effect to the new
		// scene when music is on. When music is off, both sets return early.
		bool tmpOriginalBgMusicIsOn = MusicIsOn;
		MusicIsOn = false;
		MusicIsOn = tmpOriginalBgMusicIsOn;

		// Lifts the cap so Update can take the bar to 100.
		mLoadLimit = 100f;
		mSceneTransitionIsPlaying = true;

		if(!TallenorPlatformSpecialSettings.IsLowEndDevice){
			foreach(Animation tmpAnim in transAnims){
				tmpAnim.Play(transitionData.outAnimationName);
			}
			
			// Out animation, which again ends as soon as any one animation stops.
			animsIsPlaying = true;
			while(animsIsPlaying){
				yield return new WaitForEndOfFrame();
				foreach(Animation tmpAnim in transAnims){
					if(!tmpAnim.isPlaying){
						animsIsPlaying = false;
					}
				}
			}
			
			// Waits until Update brings the bar to 100; Update advances it only while the label is
			// still set, so the label is cleared only after this wait.
			while(mLoadNewSceneProgressBarValue < 100){
				yield return new WaitForEndOfFrame();
			}
			
			mProgressBarLabel = null;
			mProgressSlider = null;

			// Stops Update's bar driver and resets the value for the next switch.
			mLoadNewSceneFinished = true;
			mLoadNewSceneProgressBarValue = 0f;

			if(pUnloadAtlas != null){
				// Unloads the transition's atlas texture and UITexture from memory before the
				// instance is destroyed.
				Resources.UnloadAsset((Texture2D)pUnloadAtlas.spriteMaterial.mainTexture);
			}
			
			if(pUnloadTexture != null){
				Resources.UnloadAsset((Texture2D)pUnloadTexture.mainTexture);
			}
			
			Destroy(transitionObj);
		}
		else{
			// Fades back to clear, then releases touches and hides the indicator.
			yield return StartCoroutine(mScreenMask.FadeMask(Color.clear, 1f));
			mScreenMask.ColliderEnabled = false;
			mPluginManager.StopActivityIndicator();
		}

		mSceneTransitionIsPlaying = false;
		//wait the new level instance turn to in-play status
		while(!mNewSceneDidEnter){
			yield return new WaitForEndOfFrame();
		}
		
		mNewSceneDidEnter = false;
		
		//remove unused assets
		yield return StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());

		SceneSwitchTransitionFinished = true;
		
		WallObjsOpenOrClose(false);
	}
	
	/// <summary>
	/// Shows an interstitial ad between scenes.
	/// </summary>
	/// <description>
	/// Busy while the interstitial is playing.
	/// </description>
    public IEnumerator ShowInteri()
    {
        Debug.Log("ShowInteri->1");
        // Skipped when ads are removed or the ad controller declines to show one. Otherwise it
        // holds until the controller sets mInterstitialEnd, with mInterstitialIsPlaying blocking
        // scene play in the meantime.
        if (!(mData.AdsIsRemoved) && TallenorAdRewardController.SharedController.InterstitialShow("sceneTransitions"))
        {
            Debug.Log("ShowInteri->2");
            mInterstitialIsPlaying = true;
            // Cleared before waiting, so an end flag left from an earlier interstitial does not
            // end this wait at once.
            TallenorAdRewardController.SharedController.mInterstitialEnd = false;
            while (!TallenorAdRewardController.SharedController.mInterstitialEnd)
            {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("ShowInteri->3");
            mInterstitialIsPlaying = false;
        }
    }
	/// <summary>
	/// Same step as in Update but with fixed amounts, returning the new value for the caller to
	/// keep. Example: 40 plus 0.5 gives 40.5 under a limit of 98, and the label shows 40%.
	/// </summary>
	private float SetLoadNewSceneProgressBar(UILabel pTargetLabel, UISlider pTargetSlider, float pTargetValue, float pLimitValue, float pAddSpeedValue = 10f, float pAddValue = 0.5f)
	{
		pTargetValue += pAddValue;
		pTargetValue = Mathf.Clamp(pTargetValue, 0f, pLimitValue);
		float toValue = pTargetValue / 100;
		pTargetSlider.value = Mathf.Lerp(pTargetSlider.value, toValue, Time.deltaTime * pAddSpeedValue);
		
		int tmpLblTempValue = (int)pTargetValue;
		string lblStr = string.Format("{0}{1}", tmpLblTempValue, "%");
		pTargetLabel.text = lblStr;
		
		return pTargetValue;
	}

	public void WallObjsOpenOrClose(bool pIsOpen){
		// Opening turns the wall collider on and disables every NGUI camera, so no UI events
		// arrive; closing reverses both.
		mCameraWallObj.GetComponent<Collider>().enabled = pIsOpen;
		for(int i = 0; i < mNGUIWallObjs.Length; i++){
			mNGUIWallObjs[i].enabled = !pIsOpen;
		}
	}

	public bool CopyDressStartPrepared{
		set{
			mCopyDressStartPrepared = value;
		}
	}

	public void RequestCleanAssets(){
		// A coroutine cannot start on an inactive object, so the request is dropped in that case.
		if (gameObject.activeInHierarchy){
			StartCoroutine(TallenorGlobalDefs.CleanUnusedAssets());
		}
	}

	public void ScreenFadeMask(Color pToColor, float pDuration)
	{
		StartCoroutine(MainScreenMask.FadeMask(pToColor, pDuration));
	}

	/// <summary>
	/// Loads the game object model.
	/// </summary>
	/// <param name="pGo">P go.</param>
	/// <param name="pModelResName">P model res name.</param>
	public void LoadGameObjectModel(GameObject pGo, string pModelResName)
	{
		if (pGo == null)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(pModelResName))
		{
			return;
		}
		// A fresh instance of the model prefab supplies the skinned meshes; it is destroyed once
		// they have been moved.
		GameObject tmpModelGo = Instantiate(Resources.Load(pModelResName, typeof(GameObject))) as GameObject;
		if (tmpModelGo == null)
		{
			return;
		}
		
		SkinnedMeshRenderer[] tmpRenderers = tmpModelGo.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (tmpRenderers == null || tmpRenderers.Length == 0)
		{
			return;
		}
		
		// Bone candidates are collected once, before any renderer is moved under pGo.
		Transform[] tmpAllTrans = pGo.GetComponentsInChildren<Transform>();
		List<Transform> tmpBonesList = new List<Transform>(tmpAllTrans.Length);
		
		//	1. update bones
		//	2. change into new layer
		//	3. set animation invisible up
		foreach (SkinnedMeshRenderer tmpRenderer in tmpRenderers)
		{
			foreach (Transform targetBoneTrans in tmpRenderer.bones)
			{
				foreach (Transform sourceTrans in tmpAllTrans)
				{
					// Bones are matched by name, skipping transforms that carry a
					// SkinnedMeshRenderer, such as meshes added by an earlier load. A bone with no
					// match adds nothing, so the new array can be shorter than the original.
					if (sourceTrans.name == targetBoneTrans.name
						&& sourceTrans.gameObject.GetComponent<SkinnedMeshRenderer>() == null)
					{
						tmpBonesList.Add(sourceTrans);
						break;
					}
				}
			}
			
			tmpRenderer.bones = tmpBonesList.ToArray();
			tmpBonesList.Clear();
			
			// The renderer moves under pGo and takes its layer; updateWhenOffscreen keeps its
			// bounds updated as the borrowed bones animate.
			tmpRenderer.transform.parent = pGo.transform;
			tmpRenderer.gameObject.layer = pGo.layer;
			tmpRenderer.updateWhenOffscreen = true;
		}//end of foreach renderer loop
		
		// Renderers already moved out survive; the rest of the instance is removed.
		Destroy(tmpModelGo);
	}
	
	/// <summary>
	/// Unloads the game object model.
	/// </summary>
	/// <param name="pGo">P go.</param>
	public void UnloadGameObjectModel(GameObject pGo)
	{
		if (pGo == null)
		{
			return;
		}
		//find skinment renderer
		SkinnedMeshRenderer[] tmpRenderers = pGo.GetComponentsInChildren<SkinnedMeshRenderer>();
		// Every object holding a SkinnedMeshRenderer under pGo is destroyed, pGo itself included
		// if it has one.
		if (tmpRenderers == null || tmpRenderers.Length == 0)
		{
			return;
		}
		
		//destroy all bone model
		foreach (SkinnedMeshRenderer tmpRenderer in tmpRenderers)
		{
			Destroy(tmpRenderer.gameObject);
		}
	}

	/// <summary>
	/// The default of false unmutes.
	/// </summary>
	public void MuteBgMusic(bool isMute = false)
	{
		if (this.GetComponent<AudioSource>() == null){
			return;
		}
		this.GetComponent<AudioSource>().mute = isMute;
	}
	
	public void PlayBgMusic(GameBgMusicContentInfo pGameBgMusicContentInfo, bool pIsLooped = true)
	{
		// Needs an AudioSource and a non-empty name, and the source must be enabled; the volume is
		// applied before names are compared.
		if (this.GetComponent<AudioSource>() == null
		    || string.IsNullOrEmpty(pGameBgMusicContentInfo.BgMusicName))
		{
			return;
		}
		if (!this.GetComponent<AudioSource>().enabled)
		{
			return;
		}
		this.GetComponent<AudioSource>().volume = pGameBgMusicContentInfo.BgMusicVolum;
		
		// Same track: with loop on and looping wanted, it only restarts if stopped. With loop on
		// and looping not wanted, it turns loop off so the clip ends after its pass. With loop off
		// and looping wanted, it turns loop on and restarts if stopped. With loop off and looping
		// not wanted, it falls through and reloads the clip.
		if (mCurrBgMusicName == pGameBgMusicContentInfo.BgMusicName)
		{
			if (this.GetComponent<AudioSource>().loop && pIsLooped)
			{
				if (!this.GetComponent<AudioSource>().isPlaying && MusicIsOn)
				{
					this.GetComponent<AudioSource>().Play();
				}
				return;
			}
			else if (this.GetComponent<AudioSource>().loop)
			{
				this.GetComponent<AudioSource>().loop = false;
				return;
			}
			else if (pIsLooped)
			{
				this.GetComponent<AudioSource>().loop = true;
				if (!this.GetComponent<AudioSource>().isPlaying && MusicIsOn)
				{
					this.GetComponent<AudioSource>().Play();
				}
				return;
			}
		}
		
		//stop the non-relevant bgm
		if (this.GetComponent<AudioSource>().clip != null)
		{
			// The old clip is unloaded before the new one is loaded.
			Resources.UnloadAsset(this.GetComponent<AudioSource>().clip);
			this.GetComponent<AudioSource>().clip = null;
		}
		
		mGameBgMusinContentInfo = pGameBgMusicContentInfo;
		// The name is recorded before the load, so a failed load still counts as the current track
		// on the next call.
		mCurrBgMusicName = pGameBgMusicContentInfo.BgMusicName;
		AudioClip tmpNewBgMusicAudioClip = Resources.Load(mCurrBgMusicName, typeof(AudioClip)) as AudioClip;			
		if (tmpNewBgMusicAudioClip != null)
		{
			this.GetComponent<AudioSource>().loop = pIsLooped;
			this.GetComponent<AudioSource>().clip = tmpNewBgMusicAudioClip;
			// The clip is assigned even when music is off, so turning music on later plays it.
			if (MusicIsOn)
			{
				this.GetComponent<AudioSource>().Play();
			}
		}
	}

	public void StopBgMusic()
	{
		if (this.GetComponent<AudioSource>() == null)
		{
			return;
		}
		this.GetComponent<AudioSource>().Stop();
	}
	
	public void ResumeBgMusic()
	{
		// Replays the last track with looping on.
		PlayBgMusic(mGameBgMusinContentInfo);
	}
	
	public GameBgMusicContentInfo BgMusicName
	{
		get
		{
			return mGameBgMusinContentInfo;
		}
	}
	
	public bool BgMusicIsPlaying(GameBgMusicContentInfo pBgMusicName)
	{
		if (this.GetComponent<AudioSource>() == null)
		{
			return false;
		}
		
		// Compares the loaded clip's name with the requested name; no clip or a different name
		// counts as not playing.
		if (this.GetComponent<AudioSource>().clip == null
		    || this.GetComponent<AudioSource>().clip.name != pBgMusicName.BgMusicName)
		{
			return false;
		}
		
		return this.GetComponent<AudioSource>().isPlaying;
	}

	public void GesturePromptResetIcons(GameSceneId pSceneId, params TallenorGestureType[] pGestureTypes)
	{
		// Types already used in this scene are replaced by None in the passed array itself, so an
		// array the caller passes explicitly is changed too.
		if (pGestureTypes != null){
			for(int i = 0; i < pGestureTypes.Length; i++){
				if(mData.GestureIconIsUsed(pSceneId, pGestureTypes[i])){
					pGestureTypes[i] = TallenorGestureType.None;
				}
			}
		}
		mGesturePanel.ResetShowedGestureTypes(pGestureTypes);
	}
	
	public void GesturePromptGestureUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
	{
		mGesturePanel.HideGestureIcon(pGestureType);
		// Hides the icon and records it in GameData, so later resets for this scene drop it.
		mData.GestureIconUsed(pSceneId, pGestureType);
	}
	public void GesturePromptGestureHide(params TallenorGestureType[] pGestureTypes)
	{
		if (pGestureTypes != null)
		{
			foreach (TallenorGestureType tmpGestureType in pGestureTypes)
			{
				mGesturePanel.HideGestureIcon(tmpGestureType);
			}
		}
	}

	public void UpdateStoreProductItemPriceLabels(){
		if(mCurrSceneManager == null){
			return;
		}
		// Only the store scene has price labels to refresh.
		if(!(mCurrSceneManager is GameStoreSceneManager)){
			return;
		}
		((GameStoreSceneManager)mCurrSceneManager).UpdateStoreProductItemPriceLabels();
	}

	public GameSceneId EnterStoreFromScene{
		get;
		set;
	}

	public bool EnterFeedIndoorShowGift{
		get;
		set;
	}

	private void ProcessBackKeyEvent(){
        GameStatus tmpGameStatus = mGameStatus;
		// The back key reaches the scene only in Play and only when a current manager exists, so
		// it is ignored in the gap during a switch where no manager is set.
		switch(tmpGameStatus){
		case GameStatus.Play:
            if (mCurrSceneManager != null)
            {
                mCurrSceneManager.ProcessBackEvent();
            }
			break;
		}
	}

	public void WantEndGame(){
		if(mData != null){
			// Saves the record and cleans the plugins before the platform action call.
			mData.SaveRecord();
		}
		mPluginManager.Clean();
		
		WJUtils.CallAction_Void (16, "");
	}

	/// <summary>
	/// Ask for game quit prompt finished.
	/// </summary>
	/// <param name="pQuitCancelled">If set to <c>true</c> p quit cancelled.</param>

	private void AskForGameQuitPromptFinished(bool pQuitCancelled)
	{
		// Cancelling only clears the quit-in-progress flag.
		if(pQuitCancelled){
			mGameQuitIsProcessing = false;
			return;
		}
		
		mPluginManager.Clean();
		WJUtils.CallAction_Void (16, "");
	}
	
	public bool IsGameButtonClicked{
		get;
		set;
	}

	public AppShelfSceneStatus CurrentSceneStatus{
		get;
		set;
	}


	//More Games 按钮点击后回调
	private void OnAppShelfButtonClicked(GameObject pObj){
		Dictionary<string, object> tmpMoreAppClick = new Dictionary<string, object>();
		tmpMoreAppClick.Add("Clicks", "More_Apps");
		// Logs the click for the cover and map pages only; other statuses log nothing. The shelf
		// is shown only if its location is ready.
		switch(CurrentSceneStatus){
		case AppShelfSceneStatus.CoverPage:
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", tmpMoreAppClick);
			break;
		case AppShelfSceneStatus.MapPage:
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map", tmpMoreAppClick);
			break;
		}
		IsGameButtonClicked = true;
		if(TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps")){
            TallenorAdRewardController.SharedController.AppShelfShow("moreApps");
		}
	}

	public void ShowOrHideAppShelf(bool pIsShowAppShelf = true){
		if(mNewMoreAppObj == null){
			return;
		}
		if(pIsShowAppShelf){
			// Started by name so that the hide branch can stop it with StopCoroutine.
			StartCoroutine("ShowAppShelfProgress");
		}
		else{
			StopCoroutine("ShowAppShelfProgress");
			// Slides the shelf down to local y -100 over half a second.
			iTween.MoveTo(mNewMoreAppObj, iTween.Hash("position", new Vector3(-62f,-100f, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		}
	}

	private IEnumerator ShowAppShelfProgress(){
		yield return new WaitForEndOfFrame();	
		// Waits until the shelf location is ready, then slides the shelf up to local y 50 with an
		// elastic ease.
		while(!TallenorAdRewardController.SharedController.AppShelfLocationIsReady("moreApps")){
			yield return new WaitForEndOfFrame();	
		}
		iTween.MoveTo(mNewMoreAppObj, iTween.Hash("position", new Vector3(-62f, 50f, 0), "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
	}

	public GameSceneId PowerLessTipTargetId{
		get;
		set;
	}

	/// <summary>
	/// Must be run with StartCoroutine, because it is an iterator. Showing creates the tip under
	/// the UI camera and turns on the wall collider. Hiding stores pIsGoNewScene in
	/// ShouldGoNewScene, shrinks pTargetObj over 0.5 seconds, then releases input and destroys the
	/// object.
	/// </summary>
	public IEnumerator ShowOrHidePowerLessTip(bool pIsShowTip, bool pIsGoNewScene = true, GameObject pTargetObj = null){
		if(pIsShowTip){
			// The prefab is loaded by name from Resources and grows in from 1% scale.
			GameObject voiceInput = Instantiate(Resources.Load("PonyPwerLessTip", typeof(GameObject))) as GameObject;
			voiceInput.GetComponentInChildren<GamePowerLessTipController>().SetTargetDataBySceneId(PowerLessTipTargetId);
			voiceInput.transform.parent = mUIRootTrans.GetComponentInChildren<UICamera>().transform;
			voiceInput.transform.localPosition = Vector3.zero;
			voiceInput.transform.localScale = Vector3.one;
			IsPowerLessTipShow = true;
			mCameraWallObj.GetComponent<Collider>().enabled = true;
			iTween.ScaleFrom(voiceInput, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
		else{
			ShouldGoNewScene = pIsGoNewScene;
			iTween.ScaleTo(pTargetObj, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
			yield return new WaitForSeconds(0.5f);
			pTargetObj.SetActive(false);
			IsPowerLessTipShow = false;
			mCameraWallObj.GetComponent<Collider>().enabled = false;
			Destroy(pTargetObj, 0.1f);
		}
		
	}
    
	public bool IsPowerLessTipShow{
		get;
		set;
	}

	public bool ShouldGoNewScene{
		get;
		set;
	}

    public bool ShouldCheckDailyPresent
    {
        get;
        set;
    }
    public bool ScreenPopupIsShowing{
		get;
		set;
	}
	
	public bool SceneSwitchTransitionFinished{
		get;
		set;
	}
    private int mPonyResetValueNum;
	#endregion
}
