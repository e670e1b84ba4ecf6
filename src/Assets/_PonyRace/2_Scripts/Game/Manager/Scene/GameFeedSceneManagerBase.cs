/*
 * Runs a feeding scene for the character as an abstract scene manager. Init loads the configured
 * level. InitUI then wires the NGUI sprites, buttons, power and feeling sliders, the category drag
 * buttons and a row of pop target slots, and InitContent sets the character up with a walk
 * controller, a CharacterController and a camera viewer; the Clean methods reverse that work.
 * During play, a prompt coroutine suggests a category after idle time, dragging on the idle
 * character starts stroking, and category buttons and prompts lead to the abstract
 * StartFeedInteraction that subclasses implement. Strength gains spawn pop effects that call
 * OnAddStrength, which adds power and feeling through the shared strength controller, and two
 * flags gate pop spawning during stroking.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia;
using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.CommonUI;
using RenreRia.DressOrganization;

/// <summary>
/// Game feed scene manager base.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public abstract class GameFeedSceneManagerBase : GameSceneManagerBase
{ 	
	// ----------------------------------
	// Variables
	// ----------------------------------
	
	// // Locally    

    protected enum PlayStatus
    {
        /// <summary>
        /// PlayStatus is set to Play in PlayStart and to None in PlayEnd. While it is not Play,
        /// ProcessBackEvent consumes the back event, and while it is None, AllowUITouch refuses UI
        /// touches.
        /// </summary>
        None,
        Play,
        Fly,
        Nozzle
    }
    /// <summary>
    /// The current value lives in mCurrentInteractType and is changed only through
    /// UpdateInteractionType. Idle gates prompts, starting a stroke by dragging the character, and
    /// switching back to idle animations. Stroke routes scene drags to the stroke controller.
    /// </summary>
    public enum FeedInteractType : int
    {
        None,

        Walk,
        Idle,
        Stroke,
        Kiss,
        Heart,
        Whistle,
        Balloon,
        Nozzle,
        Toyball,
        Fly,
        Radio,
        OpenGift,
        EatFood,
        Sleep,
        LeaveScene,             // 场景切换 Enter&Leave
        EnterScene,
    }

    /// <summary>
    /// Each member has an explicit number, so reordering the members keeps their integer values.
    /// </summary>
    public enum FeedTouchObject
    {
        None    = 0,
        Ground  = 1,            
        StrengthPop = 2,
        GroundTrinket = 3,
        Balloon = 4,
        Nozzle = 5,
        Character = 6,
    }

    /// <summary>
    /// Taken from the shared food controller in Init.
    /// </summary>
    protected GameFoodController mFoodController;                    

    /// <summary>
    /// Shared game data, cached in Init. It supplies category data, remaining counts, animation
    /// data and audio data for every interaction below.
    /// </summary>
    protected GameData mData;                                        

    /// <summary>
    /// Shared strength controller cached in Init. Its power and feeling change events drive the two
    /// sliders, and OnAddStrength writes into it.
    /// </summary>
    protected GameStrengthController mStrengthController;            

    /// <summary>
    /// Found on or added to the character root in InitContent and destroyed in CleanContent. Its
    /// IsWalkingStatus is polled by the walk, prompt and animation-switch logic.
    /// </summary>
    protected GameWalkController mWalkController;                    

    /// <summary>
    /// Camera on the scene UI root. It converts the pop target screen positions into UI world
    /// positions and maps the character position into UI space when pops spawn.
    /// </summary>
    protected Camera mUICamera;                                    

    #region Scene Status

    /// <summary>
    /// Read by AllowUITouch and ProcessBackEvent to tell whether the scene is actively playing.
    /// </summary>
    protected PlayStatus mPlayStatus;                               

    #endregion

	// // Visiable In Scenes

    public string sceneLevelName;                 
    /// <summary>
    /// Selects which categories become buttons in InitUiCategoryButtons, and which category the
    /// strength controller suggests for prompts.
    /// </summary>
    public GameFeedMainCategory feedMainCategory;                

    #region Initialize Resources

    // UI Resource
    protected UIPanel mUiCategoryPanel;                           

    /// <summary>
    /// Cached when MainController is assigned. Interaction animations disable it while they play,
    /// and it is re-enabled with SwitchAnimation to return to idle poses.
    /// </summary>
    protected TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;   

    /// <summary>
    /// Reused if the main camera already carries one; otherwise it is added and focused on the
    /// character root with a 0.8 upward offset. CleanContent destroys it in both cases.
    /// </summary>
    protected GameFeedCameraViewer mFeedCameraViewer;               

    #region Interaction Effect

    // 加体力星星display 
    public GameObject addingStrengthStarPrefab;                     

    /// <summary>
    /// Passed unchanged to every pop effect spawned by AddCategoryStrengthStatus.
    /// </summary>
    public GameFeedPopData feedPopData;                              

    /// <summary>
    /// Used as the pop type for power pops only; pops flying to the feeling slider always use
    /// FeelingEffect.
    /// </summary>
    public FeedPopEffectType popType;                               

    /// <summary>
    /// Instantiated under the object tagged UIPanel_FeedStrengthPop for each pop.
    /// </summary>
    public GameObject uiStrengthPopPrefab;                          

    /// <summary>
    /// Each pop texture is sized to 1.2 times this texture, truncated to int; a 64x64 texture gives
    /// 76x76, since 76.8 truncates to 76.
    /// </summary>
    public Texture uiPopEffectTexture;                               

    /// <summary>
    /// Handed to the stroke controller when a stroke interaction starts.
    /// </summary>
    public GameObject strokeHeartParticleSystemPrefab;              

    /// <summary>
    /// Handed to the stroke controller together with the heart particle prefab.
    /// </summary>
    public GameObject strokeFingerParticleSystemprefab;             

    /// <summary>
    /// Name of the atlas loaded per device in InitUI. The atlas is assigned to every UI sprite that
    /// has none and to each category button.
    /// </summary>
    private string mNeedMatchedUIAtlasResourceName = "uiatlas_pony_feed";   
    /// <summary>
    /// Number of pop landing slots built in InitUI. Pops cycle through the slots in order, and a
    /// slot's previous pop is told to disappear when the slot is reused.
    /// </summary>
    public int strengthPopTargetCount = 5;                          
    #endregion

    /// <summary>
    /// Shared dress controller. It refreshes the character's dress on entry and stops or resets its
    /// idle animation on entry and exit.
    /// </summary>
    private TallenorDressController mDressController;               

    /// <summary>
    /// First TallenorSceneObjectShadow found in the scene. It is hidden in InitContent and shown
    /// again in CleanContent.
    /// </summary>
    private TallenorSceneObjectShadow mRoleShadow;                      

    /// <summary>
    /// The character root's auto-yaw component, turned off while feeding and back on in
    /// CleanContent.
    /// </summary>
    private WindowAutoYaw mCharacterAutoYaw;                        

    #region Feed Category

    /// <summary>
    /// Prefab for each category drag button created in InitUiCategoryButtons.
    /// </summary>
    public GameObject uiCategoryButtonObjectPrefab;                 

    protected GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;     

    /// <summary>
    /// Bubble prompt prefab. It is instantiated under the prompt panel when a prompt shows and no
    /// prompt object exists yet.
    /// </summary>
    public GameObject feedBubblePromptPrefab;                       

    /// <summary>
    /// A non-null value means a prompt is on screen; HideFeedPrompt destroys it and sets this back
    /// to null.
    /// </summary>
    protected GameFeedPrompt mGameFeedPrompt;                       

    #endregion

    public GameObject fullStrengthEffectPrefab;                     

    /// <summary>
    /// Cleared by DestroyFullStrengthParticleSystemObject before the effect is removed, so a second
    /// call finds null and returns at once.
    /// </summary>
    protected Transform mfullStrengthEffectTrans;                   

    /// <summary>
    /// Effect spawned under an icon by DressShowUnlockEffect; without it no effect plays.
    /// </summary>
    public GameObject unlockEffectObjectPrefab;                     

    /// <summary>
    /// Device-matched atlas loaded from mNeedMatchedUIAtlasResourceName at the start of InitUI,
    /// before the category buttons are built.
    /// </summary>
    private UIAtlas mNeedMatchedUIAtlas;                            

    #endregion

    #region Interaction Status

    /// <summary>
    /// Written only by UpdateInteractionType and read through CurrentIsInteractionType and
    /// GetCurrentInteractionType.
    /// </summary>
    private FeedInteractType mCurrentInteractType;                  

    /// <summary>
    /// Added to a category's remaining count each time a reward ad for it succeeds in
    /// CheckCategoryRemainingCount.
    /// </summary>
    protected int mAdAddFeedCount = 1;                  // 看广告增加请求次数

    #endregion

    #region Scene Nodes

    /// <summary>
    /// Saved in RecordInitSceneInfos and written back in ResumeInitSceneInfos, together with the
    /// rotation below.
    /// </summary>
    private Vector3 mMainCameraOriginPos;

    private Quaternion mMainCameraOriginRotation;

    /// <summary>
    /// This and the other slider parts below stay null when no object carries the matching slider
    /// tag; the change handlers check for null.
    /// </summary>
    private UIProgressBar mPowerProgress;

    private UIProgressBar mFeelingProgress;

    private UILabel mPowerValue;

    private UILabel mFeelingValue;

    /// <summary>
    /// The slider child named LightEffect, toggled by ActiveStrengthSliderLightEffect.
    /// </summary>
    protected Transform mPowerSliderLightEffect;

    protected Transform mFeelingSliderLightEffect;

    /// <summary>
    /// True only while StartStrokeInteraction runs. Pop coroutines end as soon as it is false.
    /// </summary>
    protected bool mBeginInteractAddStrength;

    /// <summary>
    /// Set and cleared by the stroke controller's StartStroking and EndStroking events. Pop
    /// coroutines wait frame by frame while it is false.
    /// </summary>
    protected bool mInteractingAddStrength;

    protected Transform mUIPowerSliderTrans;

    protected Transform mUIFeelingSliderTrans;

    protected GameObject mUiPromptPanel;

    /// <summary>
    /// The character's capsule collider, disabled during feeding and re-enabled in CleanContent.
    /// </summary>
    protected CapsuleCollider mCharacterCollider;

    /// <summary>
    /// Root of the loaded feed scene, found by tag. Hit-ground tips are parented here.
    /// </summary>
    protected Transform mFeedSceneRootTrans;

    /// <summary>
    /// Added in InitContent and destroyed in CleanContent. Because it is a collider, the
    /// stroke-start raycast can hit the character root while the capsule collider is off.
    /// </summary>
    protected CharacterController mCharacterController;

    /// <summary>
    /// Found active and hidden in InitUI. Its layer selects the UI camera that places the drag
    /// trigger tips.
    /// </summary>
    protected GameObject mFlyTipsObject;

    /// <summary>
    /// Exists only while StartStrokeInteraction runs and is null otherwise, so the drag handlers
    /// check for null before using it.
    /// </summary>
    protected GameFeedStrokeController mStrokeController;

    /// <summary>
    /// Found by name and hidden in InitContent, then given to the stroke controller.
    /// </summary>
    protected GameObject mStrokeArea;

    /// <summary>
    /// Grid whose name contains page1. It receives the first four category buttons.
    /// </summary>
    protected UIGrid mPage1Grid;

    /// <summary>
    /// Grid whose name contains page2. It receives every category button after the fourth.
    /// </summary>
    protected UIGrid mPage2Grid;

    /// <summary>
    /// Transition player found in the category panel's parents. It makes the panel appear and
    /// disappear and reports both through events.
    /// </summary>
    private TallenorUITransitionPlayer mUiFeedCategoryTransition;

    public GameObject hitGroundTipsPrefab;

    /// <summary>
    /// Holds at most one tip; ShowHitGroundTips destroys the previous tip before creating a new
    /// one.
    /// </summary>
    private GameObject mHitGroundTips;

    /// <summary>
    /// Keyed 0 to strengthPopTargetCount minus 1. Each entry keeps a fixed UI world position and
    /// the transform of the last pop sent to that slot.
    /// </summary>
    private Dictionary<int, StrengthPopTargetData> mStrengthPopTargetDatas;

    /// <summary>
    /// Index of the slot the next pop uses, advanced modulo the slot count.
    /// </summary>
    private int mNextPopTargetIndex;

    /// <summary>
    /// Seconds of prompt-eligible idle time, accumulated by CheckShowFeedPrompt.
    /// </summary>
    private float mCharacterIdleTime;

    #endregion

    #region Overrides

    // ----------------------------------
    // Override
    // ----------------------------------
		
    public override RenreRia.SceneManagement.ITallenorSceneManagerController MainController
    {
        // After the base stores the controller, the idle animation player is cached from
        // mCharacterTrans, which must already be assigned at this point.
        set
        {
            base.MainController = value;
            if (mGameMainController != null)
            {
                mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    /// <summary>
    /// Caches the shared data and controllers before the level loads, so the later init stages can
    /// use them.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        mData = GameData.SharedData;
        mDressController = TallenorDressController.SharedController;
       
        // Init Service.
        mStrengthController = GameStrengthController.SharedController;
        mFoodController = GameFoodController.SharedController;

        // Loads the feed level by its configured name. Application.LoadLevel replaces the loaded
        // scene rather than adding to it.
        Application.LoadLevel(sceneLevelName);
    }

    /// <summary>
    /// Loads the empty level first, then lets the base finish cleanup.
    /// </summary>
    protected override void Clean()
    {
        Application.LoadLevel(emptySceneLevelName);

        base.Clean();
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // Adds the UI and Content element types to whatever the base already set, so both stages
        // belong to this scene.
        mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI | TallenorSceneManagerBase.SceneElementType.Content;
    }

    #endregion		

    #region Initialize

    protected override void InitUI()
    {
        base.InitUI();

        // Needed before the pop slot loop below, which converts screen points through this camera.
        mUICamera = mMainController.SceneUIRootTrans.GetComponent<Camera>();

        // The true argument also collects inactive sprites. Only sprites with no atlas receive the
        // loaded atlas; sprites that already have one keep it.
        mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(mNeedMatchedUIAtlasResourceName);
        UISprite[] sprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
        if (sprites != null && sprites.Length > 0)
        {
            foreach (UISprite sp in sprites)
            {
                if (sp.atlas == null)
                {
                    sp.atlas = mNeedMatchedUIAtlas;
                }
            }
        }
            
        // Initialize ui button actions
        GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        // Without the true argument only active buttons are found. CleanUI runs the same search to
        // unsubscribe the same handlers.
        foreach (GameUISpriteIDButton b in buttons)
        {
            b.onWidgetClicked += OnSpriteButtonClicked;
            b.onWidgetPressed += OnSpriteButtonPressed;
        }

        // initial main ui
        mFlyTipsObject = GameObject.Find("FlyTips");
        // GameObject.Find finds only active objects, so FlyTips and DragTriggerTips must be active
        // when InitUI runs; they are hidden immediately afterwards.
        mFlyTipsObject.SetActive(false);
        mDragTriggerTips = GameObject.Find("DragTriggerTips");
        mDragTriggerTips.SetActive(false);

        // Tag lookups for the scene root and the prompt panel, used later as parents for tips and
        // prompts.
        mFeedSceneRootTrans = GameObject.FindGameObjectWithTag("Feed_Scene_Root").transform;
        mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");

        // Init Category and Bottom nodes.
        GameObject uiCategoryObject = GameObject.FindWithTag("UIPanel_FeedCategory");
        mUiCategoryPanel = uiCategoryObject.GetComponent<UIPanel>();
        // Must run after the atlas load above, because each button is given mNeedMatchedUIAtlas.
        InitUiCategoryButtons(mUiCategoryPanel);

        // Init Slider
        GameObject _powerSlider = GameObject.FindWithTag("Feed_PowerSlider");
        // Slider parts are optional; when the tagged slider is missing, the fields stay null.
        if (_powerSlider != null){
            mUIPowerSliderTrans = _powerSlider.transform;
            mPowerProgress = _powerSlider.GetComponent<UIProgressBar>();
            mPowerValue = _powerSlider.GetComponentInChildren<UILabel>();
            mPowerSliderLightEffect = mUIPowerSliderTrans.Find("LightEffect");
        }
        // The handler is subscribed even without a slider, because it null-checks each part.
        // CleanUI removes it again.
        EventDelegate.Add(mStrengthController.onPowerChanged, OnCharacterPowerChanged);

        GameObject _feelingSlider = GameObject.FindWithTag("Feed_FeelingSlider");
        if (_feelingSlider != null){
            mUIFeelingSliderTrans = _feelingSlider.transform;
            mFeelingProgress = _feelingSlider.GetComponent<UIProgressBar>();
            mFeelingValue = _feelingSlider.GetComponentInChildren<UILabel>();
            mFeelingSliderLightEffect = mUIFeelingSliderTrans.Find("LightEffect");
        }
        EventDelegate.Add(mStrengthController.onFeelingChanged, OnCharacterFeelingChanged);

        // Category Panel Transition
        mUiFeedCategoryTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(mUiCategoryPanel.gameObject);
        // Both handlers are empty virtual hooks here; subclasses react to panel transitions by
        // overriding them.
        mUiFeedCategoryTransition.onUIAppeared += OnFeedCategoryPanelAppeared;
        mUiFeedCategoryTransition.onUIDisappeared += OnFeedCategoryPanelDisappeared;

        // Init Strength Pop Target
        mStrengthPopTargetDatas = new Dictionary<int, StrengthPopTargetData>();
        // Slot x moves from 15% to 80% of screen width at fraction (i+1)/(count+1), and y is 10%
        // of screen height. With count 5 and width 1000, the x values are 258.3, 366.7, 475, 583.3
        // and 691.7, so no slot sits on either end point.
        for (int i = 0 ; i < strengthPopTargetCount; i++)
        {
            Debug.LogWarning((float) (i+1)/ (float)(strengthPopTargetCount+1));
            float _screenWidthOffset = Mathf.Lerp((float) UnityEngine.Screen.width * 0.15f, (float) UnityEngine.Screen.width * 0.8f, (float)(i+1)/ (float)(strengthPopTargetCount+1));  
            Vector3 _screenPos = new Vector3(_screenWidthOffset, UnityEngine.Screen.height * 0.1f, 0f);
            // Converts the screen point to a UI world position through the UI camera; the pops
            // later use it as their drop position.
            Vector3 _worldPos = mUICamera.ScreenToWorldPoint(_screenPos);
            StrengthPopTargetData _data = new StrengthPopTargetData(i, _worldPos, null);
            mStrengthPopTargetDatas.Add(i, _data);
        }

        // The category panel is shown once the UI is built.
        ShowFeedCategoryPanel();
    }

    protected override void CleanUI()
    {
        // Handlers are removed only when the UI root still exists. The strength controller events
        // are removed in every case.
        if (mUiRootTrans != null)
        {
            GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton b in buttons)
            {
                b.onWidgetClicked -= OnSpriteButtonClicked;
                b.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        EventDelegate.Remove(mStrengthController.onPowerChanged, OnCharacterPowerChanged);
        EventDelegate.Remove(mStrengthController.onFeelingChanged, OnCharacterFeelingChanged);

        base.CleanUI();
    }

    protected override void InitContent()
    {
        base.InitContent();

        // Init Status
        UpdateInteractionType(FeedInteractType.None);

        // Init Ui Order And Nodes
        mFeedCameraViewer = mMainCamera.gameObject.GetComponent<GameFeedCameraViewer>();
        // When the main camera already has a viewer, its existing focus and offset are kept
        // unchanged.
        if (mFeedCameraViewer == null)
        {
            mFeedCameraViewer = mMainCamera.gameObject.AddComponent<GameFeedCameraViewer>();
            mFeedCameraViewer.focusTrans = mCharacterRootTrans;
            mFeedCameraViewer.offset = new Vector3(0f, 0.8f, 0f);
        }

        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.localPosition = Vector3.zero;
            // Puts the character root at the local origin, turned 40 degrees about y, at unit
            // scale.
            mCharacterRootTrans.localEulerAngles = new Vector3(0f, 40f, 0f);
            mCharacterRootTrans.localScale = Vector3.one;
        }
        
        // Display character dress
        mDressController.UpdateStyleItems(true, true, true, true);
        // After the dress refresh, the dress controller's own idle animation is stopped. The feed
        // animation player then drives poses from UpdateIdleAnimation.
        mDressController.StopCharacterIdleAnimation();

        // Disable Character auto yaw
        mCharacterAutoYaw = mCharacterRootTrans.GetComponent<WindowAutoYaw>();
        if (mCharacterAutoYaw != null)
        {
            mCharacterAutoYaw.enabled = false;
        }
        
        // Reset Character Power & Feeling
        mStrengthController.AllowAutoReducePower = true;

        // Init interact controller
        mStrokeArea = GameObject.Find("StrokeArea");
        mStrokeArea.SetActive(false);		
		
        // The shadow is hidden for the feed scene and shown again in CleanContent.
        mRoleShadow = FindObjectOfType<TallenorSceneObjectShadow>();
        if (mRoleShadow != null)
        {
            mRoleShadow.gameObject.SetActive(false);
        }

        // Init Interaction Action Controller
        mWalkController = mCharacterRootTrans.GetComponent<GameWalkController>();
        // A walk controller is added only if one is missing, with walk and run animation data.
        // CleanContent destroys it whether or not it was added here.
        if (mWalkController == null)
        {
            mWalkController = mCharacterRootTrans.gameObject.AddComponent<GameWalkController>();
            mWalkController.animData = new GameCharacterWalkAnimData(mData.animCharacterWalk, mData.animCharacterRun);
        }

        // Close Character Collider
        mCharacterCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        if (mCharacterCollider != null)
        {
            mCharacterCollider.enabled = false;
        }

        // Add Character Controller
        mCharacterController = mCharacterRootTrans.gameObject.AddComponent<CharacterController>();
        // The capsule is centred 1.0 up with height 1.8, so it spans y 0.1 to 1.9, and its radius
        // is 0.4. A step offset of 0 means it climbs no steps.
        mCharacterController.center = new Vector3(0, 1.0f, 0);
        mCharacterController.height = 1.8f;
        mCharacterController.stepOffset = 0.0f;
        mCharacterController.radius = 0.4f;

        // Init enter feed scene animation(idle to default pose)
        UpdateIdleAnimation();        
    }

    protected override void CleanContent()
    {
        if (mCharacterController != null)
        {
            // Teardown mirrors InitContent: added components are destroyed, and the collider,
            // shadow and auto-yaw are restored.
            Destroy(mCharacterController);
            mCharacterController = null;
        }

        if (mCharacterCollider != null)
        {
            mCharacterCollider.enabled = true;
        }

        if (mWalkController != null)
        {
            Destroy(mWalkController);
            mWalkController = null;
        }

        if (mFeedCameraViewer != null)
        {
            Destroy(mFeedCameraViewer);
            mFeedCameraViewer = null;
        }

        if (mRoleShadow != null)
        {
            mRoleShadow.gameObject.SetActive(true);
        }

        // Stops automatic power loss and passes true to reset the dress controller's idle
        // animation on exit.
        mStrengthController.AllowAutoReducePower = false;
        mDressController.StopCharacterIdleAnimation(true);

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
        }
        if (mCharacterAutoYaw != null)
        {
            mCharacterAutoYaw.enabled = true;
        }
                
        // Removes a leftover hit-ground tip if a walk was still running when the scene closed.
        HideHitGroundTips();

        UpdateInteractionType(FeedInteractType.None);

        base.CleanContent();
    }

    protected override void RecordInitSceneInfos()
    {
        base.RecordInitSceneInfos();

        // Captured here and restored in ResumeInitSceneInfos, so the camera tweens during stroking
        // do not outlast the scene.
        mMainCameraOriginPos = mMainCamera.transform.localPosition;
        mMainCameraOriginRotation = mMainCamera.transform.localRotation;
    }

    protected override void ResumeInitSceneInfos()
    {
        if (mMainCamera != null)
        {
            // Restores the local position and rotation and forces unit scale before the base
            // resumes its own values.
            mMainCamera.transform.localPosition = mMainCameraOriginPos;
            mMainCamera.transform.localRotation = mMainCameraOriginRotation;
            mMainCamera.transform.localScale = Vector3.one;
        }

        base.ResumeInitSceneInfos();
    }

    #endregion

    #region Playable

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);  
    }

    protected override void PlayStart()
    {
        base.PlayStart();
        
        // Play status must be set before the prompt loop starts, because touch and back handling
        // read it.
        mPlayStatus = PlayStatus.Play;

        // The prompt loop never exits by itself; the StopAllCoroutines call in PlayEnd ends it.
        StartCoroutine(CheckShowFeedPrompt());
    }

    protected override void PlayEnd()
    {
        // Stops every coroutine on this component, including the prompt loop, stroke, pop, star
        // and tips coroutines, then stops camera tweens.
        StopAllCoroutines();

        iTween.Stop(mMainCamera.gameObject);
		
        mPlayStatus = PlayStatus.None;

        base.PlayEnd();
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Q raises and W lowers both power and feeling by 10 on the frame the key goes down.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            mStrengthController.AddStrengthValue(10.0f, 10.0f);
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            mStrengthController.AddStrengthValue(-10.0f, -10.0f);
        }
    }

    public override bool ProcessBackEvent()
    {
        // Returns true (handled) when the base handled the event or the scene is not in Play. Only
        // while playing does an unhandled back event return false.
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mPlayStatus != PlayStatus.Play)
        {
            return true;
        }

        return false;
    }
   
    #endregion
    
    #region Handle Input Event

    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            // Check dress resource is ready
            if (!mDressController.AllBasicDressPrepareIsReady)
            {
                return false;
            }
            
            return base.IsSceneReadyForInitialization;
        }
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool _processed = true;

        GameButtonId _buttonId = pButton.ButtonId;

        // Jump To Race
        if (_buttonId == GameButtonId.Scene_Race)
        {           
            EnterGameScene(GameSceneId.Race);
        }
        else
        {
            _processed = false;
        }

        if (!_processed)
        {
            _processed = base.ProcessButtonClick(pButton);
        }

        return _processed;
    }

    protected override bool AllowUITouch
    {
        get
        {
            // While play status is None, all UI touches are refused, whatever the base allows.
            if (mPlayStatus == PlayStatus.None)
            {
                return false;
            }
            
            return base.AllowUITouch;
        }
    }

    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        // Once the base has consumed the drag, this override does nothing.
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }

        // Handle Touch Idle Pony Event
        if (pDragGesture.Phase == ContinuousGesturePhase.Started)
        {		
            // A drag that starts on the idle character begins a stroke. The ray is cast from the
            // drag point up to the far clip plane against the camera's culling mask, and only a
            // hit on the character root object counts.
            if (CurrentIsInteractionType(FeedInteractType.Idle))
            {
                RaycastHit _hit;
                if (Physics.Raycast(mMainCamera.ScreenPointToRay(pDragGesture.Position), out _hit, 
                        mMainCamera.farClipPlane, mMainCamera.cullingMask))
                {
                    if (_hit.collider.gameObject == mCharacterRootTrans.gameObject)
                    {
                        StartFeedInteraction(GameFeedCategory.Stroke);
                        return true;
                    }
                }
            }
        }
        else if (pDragGesture.Phase == ContinuousGesturePhase.Ended)
        {
            // Handle Trigger Stroke Interacting 
            if (CurrentIsInteractionType(FeedInteractType.Stroke))
            {
                if (mStrokeController != null){
                    mStrokeController.ShouldStopStrokeMode = true;
                    return true;
                }               
            }
            // Handle Gesture Prompt DragIn
            mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
        }

        // During a stroke, every drag phase reaching this point is offered to the stroke
        // controller.
        if (CurrentIsInteractionType(FeedInteractType.Stroke))
        {
            if (mStrokeController != null)
            {
                if (mStrokeController.OnProcessSceneDragStroke(pDragGesture))
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region Interfaces    

    #region Check Categorys RemainingCount

        /// <summary>
        /// Coroutine that reports through pAction whether feeding may continue. It allows feeding
        /// when the category is None, no button is found, the button shows no count, or the
        /// remaining count is not zero. At zero it offers a reward ad or the mini store and reports
        /// false even when that adds count; for example, an ad success with mAdAddFeedCount 1
        /// leaves one use for the next press.
        /// </summary>
        protected IEnumerator CheckCategoryRemainingCount(GameFeedCategory pCategory, GameStoreProductId pStoreProductId, System.Action<bool> pAction)
        {
            bool _canFeedContinue = true;

            if (pCategory != GameFeedCategory.None)
            {
                Transform _dragingButtonTrans = GetDragButtonTrans(pCategory);                
                if (_dragingButtonTrans != null)
                {
                    GameFeedDragFrameButton _dragingButton = _dragingButtonTrans.GetComponent<GameFeedDragFrameButton>();

                    // Start To Feed
                    if (((GameFeedDragFrameButtonData)_dragingButton.ItemData).FeedCountShowType != FeedCountStyleType.None
                        && mData.FeedRemainingCount(pCategory) == 0)
                    {
                        if (_dragingButton.AllowGetFree)
                        {
                            if (_dragingButton.IsGetFreeShowing)
                            {
                                GameUnlockItemController _unlockController = _dragingButton.GetComponent<GameUnlockItemController>();
                                // On a successful ad the count grows and all buttons refresh.
                                // Either way, OnPressItem with false then releases the press and
                                // stops the drag tips.
                                yield return StartCoroutine(_unlockController.ShowRewardAdsUnlockItem(
                                    delegate(bool pResult)
                                    {
                                        if (pResult)
                                        {
                                            mData.AddFeedRemainingCount(pCategory, mAdAddFeedCount);
                                            UpdateAllCategorysRemainingCount();
                                        }
                                        OnPressItem(_dragingButtonTrans.gameObject, false);
                                    }));
                            }
                            else
                            {
                                // Opens the mini store for the product and refreshes every count
                                // after it returns; a purchase also refreshes through
                                // OnMiniStoreFinished.
                                yield return StartCoroutine(UpdateProductInfosAndShowMiniStore(pStoreProductId, null));
                                UpdateAllCategorysRemainingCount();
                            }
                        }

                        _canFeedContinue = false;
                    }

                    // Drag handlers check AllowDragItem, so a false result blocks dragging this
                    // button until the next check.
                    _dragingButton.AllowDragItem = _canFeedContinue;
                }
            }

            if (pAction != null)
            {
                pAction(_canFeedContinue);
            }
        }

    #endregion

    #region MiniStore Call Back

        public override void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
        {
            base.OnMiniStoreFinished(pState);

            // Remaining counts are refreshed only after a successful purchase.
            if (pState == GameMiniStoreManager.FinishedState.BuySuccessful)
            {
                UpdateAllCategorysRemainingCount();
            }
        }
        
        protected virtual void UpdateAllCategorysRemainingCount()
        {
            // Every category button takes its count from mData again; found in the category panel,
            // matched by its data's category.
            GameFeedDragFrameButton[] _dragButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
            foreach (GameFeedDragFrameButton _d in _dragButtons)
            {
                GameFeedDragFrameButtonData _data = (GameFeedDragFrameButtonData)_d.ItemData;
                _d.RemainingCount = mData.FeedRemainingCount(_data.Category);
            }
        }

        protected virtual void UpdateCategroyRemainingCount(GameFeedCategory pCategory)
        {
            // Refreshes only the buttons whose category matches, leaving the others unchanged.
            GameFeedDragFrameButton[] _dragButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
            foreach (GameFeedDragFrameButton _d in _dragButtons)
            {
                if (((GameFeedDragFrameButtonData)_d.ItemData).Category == pCategory)
                {
                    _d.RemainingCount = mData.FeedRemainingCount(pCategory);
                }
            }
        }
    
    #endregion

    #region Unlock Effect

        /// <summary>
        /// Removes the icon's first particle child and its audio. It then spawns the unlock effect
        /// under the icon with identity local transform, plays its particles, and plays its audio
        /// only when music is on. After pDuration seconds it stops them and destroys the particle
        /// system's object.
        /// </summary>
        private IEnumerator DressShowUnlockEffect(Transform pIconItem, float pDuration) 
        {
            if (unlockEffectObjectPrefab == null) 
            {
                Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
                yield break;
            }

            if (pIconItem == null)
            {
                yield break;
            }

            // Reset
            ParticleSystem _childParticleSystem = pIconItem.GetComponentInChildren<ParticleSystem>();
            if (_childParticleSystem != null)
            {
                _childParticleSystem.Stop();
                if (_childParticleSystem.GetComponent<AudioSource>() != null)
                {
                    _childParticleSystem.GetComponent<AudioSource>().Stop();
                }
                Destroy(_childParticleSystem.gameObject);
            }
            
            // In Review feed scene, pIconItem is character.
            GameObject _effectObject = GameObject.Instantiate(unlockEffectObjectPrefab) as GameObject;
            if (_effectObject != null)
            {
                _effectObject.transform.parent = pIconItem.transform;
                _effectObject.transform.localPosition = Vector3.zero;
                _effectObject.transform.localRotation = Quaternion.identity;
                _effectObject.transform.localScale = Vector3.one;
            }
            ParticleSystem unlockEffect = (_effectObject != null) ? _effectObject.GetComponentInChildren<ParticleSystem>() : null;
            if (unlockEffect == null) 
            {
                Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
                yield break;
            }

            // Audio plays only when music is on, but it is stopped at the end in every case.
            if (GameMainController.SharedController.MusicIsOn && unlockEffect.GetComponent<AudioSource>() != null) 
            {
                unlockEffect.GetComponent<AudioSource>().Play();
            }
            unlockEffect.Play();

            yield return new WaitForSeconds(pDuration);

            unlockEffect.Stop();
            if (unlockEffect.GetComponent<AudioSource>() != null) 
            {
                unlockEffect.GetComponent<AudioSource>().Stop();  
            }
            Destroy(unlockEffect.gameObject);
        }

    #endregion
    

    #endregion

		
    #region Feed category button logic

    protected virtual bool AllowShowPrompt
    {
        get
        {
            // Prompts are allowed only while the interaction type is Idle.
            if (!CurrentIsInteractionType(FeedInteractType.Idle))
            {
                return false;
            }

            return true;
        }
    }

    protected virtual bool AllowClickPrompt
    {
        get
        {
            // Always true here; subclasses can override it to ignore prompt clicks.
            return true;
        }
    }

    private void InitUiCategoryButtons(UIPanel pUIPanel) 
    {
        UIGrid[] _grids = pUIPanel.GetComponentsInChildren<UIGrid>();

        // Check Category Nodes Count.
        if (_grids == null || _grids.Length != 2)
        {
            return;
        }

        // Delete Examples Items.
        foreach (UIGrid _g in _grids)
        {
            GameUIDressCategoryFrameSpriteButton[] _categoryItems = _g.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
            foreach (GameUIDressCategoryFrameSpriteButton _i in _categoryItems)
            {
                // Each placeholder is deactivated before Destroy, because Destroy takes effect
                // only at the end of the frame; deactivating hides it and removes it from the
                // active children at once.
                _i.gameObject.SetActive(false);
                Destroy(_i.gameObject);
            }

            // Init Node
            string _nodeName = _g.name.ToLower();
            // Names are lowercased before the check, so Page1 and PAGE1 both match.
            if (_nodeName.Contains("page1"))
            {
                mPage1Grid = _g;
            }
            else if (_nodeName.Contains("page2"))
            {
                mPage2Grid = _g;
            }
        }

        // Create Category Items.
        bool _soundEnabled = mMainController.MusicIsOn;

        int _index = 0;
        foreach (GameFeedCategory _category in mData.FeedStepOrderCategorys(feedMainCategory))
        {
            GameFeedDragFrameButtonData _categoryItemData = (GameFeedDragFrameButtonData)mData.FeedUICategoryData(_category);
            // Index counts only buttons that were created: the first four go to page 1 and the
            // rest to page 2. With six categories, page 1 gets four and page 2 gets two; a failed
            // AddChild skips a category without using an index.
            GameObject _dragCategoryObject = TallenorGlobalDefs.AddChild((_index < 4) ? mPage1Grid.gameObject : mPage2Grid.gameObject, uiCategoryButtonObjectPrefab);
            if (_dragCategoryObject == null)
            {
                continue;
            }

            _index ++;
            GameFeedDragFrameButton _button = _dragCategoryObject.GetComponent<GameFeedDragFrameButton>();
            _button.ItemUiAtlas = mNeedMatchedUIAtlas;
            _button.ItemData = mData.FeedUICategoryData(_category);

            // The count is shown only for HasShowCount. CheckCategoryRemainingCount still blocks
            // any type other than None once the count reaches zero.
            _button.ShowRemainingCount = (_categoryItemData.FeedCountShowType == FeedCountStyleType.HasShowCount);
            _button.AllowGetFree = _categoryItemData.AllowGetfree;
            _button.RemainingCount = mData.FeedRemainingCount(_category);

            // Press, drag start and drag update are added with +=, while drag end is assigned with
            // =, which replaces any earlier drag-end handler on that listener.
            UIEventListener.Get(_button.gameObject).onPress += OnPressItem;
            UIEventListener.Get(_button.gameObject).onDragStart += OnDragItemStart;
            UIEventListener.Get(_button.gameObject).onDrag += OnDragItemUpdate;
            UIEventListener.Get(_button.gameObject).onDragEnd = OnDragItemEnd;
            
            UIPlaySound _playSound = _button.GetComponent<UIPlaySound>();
            if (_playSound != null)
            {
                // Button click sound follows the music setting read once, when the buttons are
                // built.
                _playSound.enabled = _soundEnabled;
            }
        }

        // Both grids lay out their new children on their next update.
        mPage1Grid.repositionNow = true;
        mPage2Grid.repositionNow = true;
    }

    protected void AddCategoryStrength(GameFeedCategory pCategory, float pTotalTime)
    {
        // Missing data for the category starts nothing. Power and feeling run as separate pop
        // coroutines over the same total time.
        GameInteractionAddStrengthData _data = mData.GetInteractionAddStrengthData(pCategory);
        if (_data != null)
        {
            if (_data.addPowerValue > 0 && mUIPowerSliderTrans != null)
            {
                //安抚用计算临时数值增加
                int _currentState=GameMainController.SharedController.GameGetPonyStatusValue;
                int _stateValue=0;
                // Pony status 0, 1 and 2 give 37, 29 and 24, and status 3 uses the configured
                // addPowerValue. Any other status leaves 0, which AddCategoryStrengthStatus
                // ignores.
                switch(_currentState)
                {
                case 0:
                    _stateValue=37;
                    break;
                case 1:
                    _stateValue=29;
                    break;
                case 2:
                    _stateValue=24;
                    break;
                case 3:
                    _stateValue=_data.addPowerValue;
                    break;
                }
                    
                StartCoroutine(AddCategoryStrengthStatus(mUIPowerSliderTrans, pTotalTime, _stateValue));
            }
            if (_data.addFeelingValue > 0 && mUIFeelingSliderTrans != null)
            {
                StartCoroutine(AddCategoryStrengthStatus(mUIFeelingSliderTrans, pTotalTime, _data.addFeelingValue));
            }
        }
    }

    /// <summary>
    /// Spawns pops that add up to pTotalValue, each worth 2 to 4 because Random.Range with int
    /// bounds excludes 5, with the last pop clamped to the remainder. After waiting 20% of
    /// pTotalTime, it spaces pops by the remaining 80% divided by pTotalValue/3. With 5 s and 37,
    /// it waits 1 s, then spaces about 13 pops by 4/12.33, or about 0.32 s.
    /// </summary>
    private IEnumerator AddCategoryStrengthStatus(Transform pDisappearTrans, float pTotalTime, int pTotalValue)
    {
        if (pTotalTime <= 0.0f)
        {
            yield break;
        }

        if (pTotalValue <= 0)
        {
            yield break;
        }

        float _passedTime = pTotalTime * 0.2f;
        yield return new WaitForSeconds(_passedTime);
        int _hasPopedValue = 0;
        float _waitTimeForPerStrengthPop = (float) (pTotalTime - _passedTime) / (float)(pTotalValue / 3f);
        while (_hasPopedValue < pTotalValue)
        {
            // Ends at once when the stroke interaction is over. While the begin flag holds but no
            // stroking happens, it waits frame by frame without counting time.
            if (!mBeginInteractAddStrength)
            {
                yield break;
            }
            while (!mInteractingAddStrength)
            {
                if (!mBeginInteractAddStrength)
                {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }            

            // Near the end the value is clamped: with 37 total and 35 popped, a roll of 4 becomes
            // 2.
            int _timePopValue = Mathf.Min(UnityEngine.Random.Range(2, 5), pTotalValue - _hasPopedValue);
            GameObject _addStrengthObj = TallenorGlobalDefs.AddChild(
                GameObject.FindGameObjectWithTag("UIPanel_FeedStrengthPop"), 
                null, uiStrengthPopPrefab);

            if (_addStrengthObj != null)
            {
                AudioSource _audio = _addStrengthObj.GetComponent<AudioSource>();
                if (_audio != null)
                {
                    _audio.enabled = GameMainController.SharedController.MusicIsOn;
                }

                UITexture _texture = _addStrengthObj.GetComponentInChildren<UITexture>();
                if (_texture != null)
                {
                    _texture.mainTexture = uiPopEffectTexture;
                    _texture.width = (int)(uiPopEffectTexture.width * 1.2f);
                    _texture.height = (int)(uiPopEffectTexture.height * 1.2f);
                }

                // Set Position
                Vector3 _locPos = NGUIMath.WorldToLocalPoint(mCharacterRootTrans.position + new Vector3(0f, 1.0f, 0f), 
                    mMainCamera, mUICamera, null);
                _addStrengthObj.transform.position = new Vector3(_locPos.x, _locPos.y, 0f);

                // Before a slot is reused, its previous pop starts to disappear. The updated entry
                // is stored back, and the index wraps, so with 5 slots index 4 is followed by 0.
                StrengthPopTargetData _popTargetData = mStrengthPopTargetDatas[mNextPopTargetIndex];
                if (_popTargetData.trans != null)
                {
                    GameFeedPopEffect _lastPopObject = _popTargetData.trans.GetComponent<GameFeedPopEffect>();
                    if (_lastPopObject != null)
                    {
                        _lastPopObject.StartDisappear();
                    }
                    _popTargetData.trans = null;
                }
                _popTargetData.trans = _addStrengthObj.transform;
                mStrengthPopTargetDatas[mNextPopTargetIndex] = _popTargetData;
                mNextPopTargetIndex = (mNextPopTargetIndex + 1) % mStrengthPopTargetDatas.Count;

                GameFeedPopEffect _addStrengthEffect = _addStrengthObj.GetComponent<GameFeedPopEffect>();
                _addStrengthEffect.popData = feedPopData;
                // Pops aimed at the feeling slider use FeelingEffect; all others use the
                // configured popType.
                _addStrengthEffect.popType = (pDisappearTrans == mUIFeelingSliderTrans) ? FeedPopEffectType.FeelingEffect : popType;
                _addStrengthEffect.popValue = _timePopValue;
                _addStrengthEffect.uiPopTargetTrans = pDisappearTrans;
                _addStrengthEffect.dropTargetPos = _popTargetData.pos;
                // Each pop calls OnAddStrength with its value, so strength is added when the pop
                // reports it, not when it spawns.
                _addStrengthEffect.OnAddStrengthEvent += OnAddStrength;
            }

            _hasPopedValue += _timePopValue;
            if (_hasPopedValue >= pTotalValue)
            {
                break;
            }

            yield return new WaitForSeconds(_waitTimeForPerStrengthPop);            
        }
    }
    
    // Assign by pop prefab
    private void OnAddStrength(int pPowerValue, int pFeelingValue)
    {
        // Shows a rising star on each slider that gains a positive value, both at a local offset
        // of (248, 15), then adds both values through the strength controller, which raises the
        // slider change events.
        Debug.Log(String.Format("[Add Strength Value] Power : {0} ; Feeling : {1} ", pPowerValue, pFeelingValue));

        Vector3 _offset = new Vector3(248f, 15f, 0f);

        // Show Interacting Add Strength Star
        if (pPowerValue > 0)
        {
            StartCoroutine(ShowAddStrengthStar(mUIPowerSliderTrans, pPowerValue, _offset));
        }
        if (pFeelingValue > 0)
        {
            StartCoroutine(ShowAddStrengthStar(mUIFeelingSliderTrans, pFeelingValue, _offset));
        }

        // Add Strength 
        mStrengthController.AddStrengthValue(pPowerValue, pFeelingValue);
    }

    /// <summary>
    /// Creates the star under the slider and moves it 35 units up over 1 s. It pulses the first
    /// child sprite whose name contains icon to 1.2 scale for 0.05 s, fades the star to zero alpha
    /// over 1 s, then destroys it.
    /// </summary>
    protected IEnumerator ShowAddStrengthStar(Transform pParentTrans, int pValue, Vector3 pOffset)
    {
        if (addingStrengthStarPrefab == null)
        {
            yield break;
        }

        if (pParentTrans == null)
        {
            yield break;
        }

        GameObject _starObj = TallenorGlobalDefs.AddChild(pParentTrans.gameObject, null, addingStrengthStarPrefab);
        if (_starObj != null)
        {         
            _starObj.transform.localPosition = pOffset;

            AudioSource _audio = _starObj.GetComponent<AudioSource>();
            if (_audio != null)
            {
                _audio.enabled = GameMainController.SharedController.MusicIsOn;
            }

            // Init Star Value
            UISprite _starSprite = _starObj.GetComponentInChildren<UISprite>();
            if (_starSprite != null)
            {
                // The value is appended after a literal 0, so a value of 3 selects
                // feed_addstrength_effect_03.
                string _spriteName = string.Format("feed_addstrength_effect_0{0}", pValue);
                _starSprite.spriteName  = _spriteName;
                _starSprite.MakePixelPerfect();
            }

            // Init Animation
            float _animDuration = 1f;
            Vector3 _targetPos = _starObj.transform.localPosition + new Vector3(0, 35f, 0);
            iTween.MoveTo(_starObj, iTween.Hash(
                "position", _targetPos,
                "islocal", true,
                "time", _animDuration));

            // Display Transition Animation
            UISprite[] _sprites = pParentTrans.GetComponentsInChildren<UISprite>();
            foreach (UISprite _sprite in _sprites)
            {
                if (_sprite.name.ToLower().Contains("icon"))
                {
                    _sprite.transform.localScale = Vector3.one * 1.2f;
                    // Only the first matching icon pulses; the break stops the search after the
                    // restore.
                    yield return new WaitForSeconds(0.05f);
                    _sprite.transform.localScale = Vector3.one;
                    break;
                }
            }

            TweenAlpha _fadeOut = _starObj.AddComponent<TweenAlpha>();
            _fadeOut.to = 0f;
            _fadeOut.duration = _animDuration;
            _fadeOut.Play(true);

            yield return new WaitForSeconds(_animDuration);
            Destroy(_starObj);
        }
    }

    protected virtual void OnCharacterPowerChanged()
    {
        if (mPowerProgress != null)
        {
            // The bar uses the percent, and the label shows the value rounded up over 100, so 42.1
            // displays as 43/100.
            mPowerProgress.value = mStrengthController.CurrentPowerPercent;
        }
        if (mPowerValue != null)
        {
            mPowerValue.text = string.Format("{0}/100", Mathf.CeilToInt(mStrengthController.CurrentPowerValue));
        }
    }
    
    protected virtual void OnCharacterFeelingChanged()
    {
        if (mFeelingProgress != null)
        {
            // Same rule as power: the bar takes the percent, and the label shows the feeling value
            // rounded up over 100.
            mFeelingProgress.value = mStrengthController.CurrentFeelingPercent;
        }
        if (mFeelingValue != null)
        {
            mFeelingValue.text = string.Format("{0}/100", Mathf.CeilToInt(mStrengthController.CurrentFeelingValue));
        }
    }

    protected void ActiveStrengthSliderLightEffect(Transform pSliderLightEffect, bool pActive)
    {
        // Acts only on a change of state. On activation, every child tweener is reset and played
        // forward before the object becomes active, so the effect restarts from its first frame.
        if (pActive)
        {
            if (pSliderLightEffect != null && !pSliderLightEffect.gameObject.activeSelf)
            {
                UITweener[] _tweeners = pSliderLightEffect.GetComponentsInChildren<UITweener>();
                foreach (UITweener _t in _tweeners)
                {
                    _t.ResetToBeginning();
                    _t.PlayForward();
                }

                pSliderLightEffect.gameObject.SetActive(true);
            }
        }
        else
        {
            if (pSliderLightEffect != null && pSliderLightEffect.gameObject.activeSelf)
            {
                pSliderLightEffect.gameObject.SetActive(false);
            }
        }
    }

    // 全体力特效
    protected IEnumerator DestroyFullStrengthParticleSystemObject()
    {
        if (mfullStrengthEffectTrans == null)
        {
            yield break;
        }

        // End Effect
        Transform _tempFullStrengthTrans = mfullStrengthEffectTrans;
        mfullStrengthEffectTrans = null;
        ParticleSystem[] _effects = _tempFullStrengthTrans.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem _e in _effects)
        {
            _e.Stop();
        }
        yield return new WaitForSeconds(0.5f);
        RemoveDynamicChildObject(_tempFullStrengthTrans.gameObject);
    }

    protected Transform GetDragButtonTrans(GameFeedCategory pCategory)
    {
        // Returns the first button whose data category matches, or null when no button has it.
        GameFeedDragFrameButton[] _dragButtons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
        foreach (GameFeedDragFrameButton _d in _dragButtons)
        {
            GameFeedDragFrameButtonData _data = (GameFeedDragFrameButtonData) _d.ItemData;
            if (_data.Category == pCategory)
            {
                return _d.gameObject.transform;
            }
        }

        return null;
    }

    #endregion

    #region Animation

    protected void InteractGroundTrinket(GameObject pTrinketObject)
    {
        if (pTrinketObject == null)
        {
            return;
        }

        // The Animation may sit on the trinket or a parent. It plays once, and audio comes from
        // the object carrying the Animation.
        Animation _trinketAnimation = pTrinketObject.GetComponentInParent<Animation>();
        if (_trinketAnimation != null)
        {
            _trinketAnimation.wrapMode = WrapMode.Once;
            _trinketAnimation.Play();
            PlayObjectAudio(_trinketAnimation.gameObject);
        }
    }    

    // Audio    
    protected void PlayCharacterAudio(TallenorRoleIdleAnimAudioData pAudioData)
    {
        // Null audio data is ignored. The character variants play on the character object, and the
        // scene variants play on this manager's object.
        if (pAudioData == null)
        {
            return;
        }

        GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAudioData.AudioResourceName, pAudioData.AudioIsLoop);        
    }

    protected void PlaySceneAudio(TallenorRoleIdleAnimAudioData pAudioData)
    {
        if (pAudioData == null)
        {
            return;
        }

        GameGlobalDefs.PlayAudioSource(gameObject, pAudioData.AudioResourceName, pAudioData.AudioIsLoop);
    }

    protected void PlayObjectAudio(GameObject pObject)
    {
        GameGlobalDefs.PlayAudioSource(pObject);
    }

    protected void StopCharacterAudio(string pAudioName)
    {
        GameGlobalDefs.StopAudioSource(mCharacterTrans.gameObject, pAudioName);
    }

    protected void StopSceneAudio(string pAudioName)
    {
        GameGlobalDefs.StopAudioSource(gameObject, pAudioName);
    }

    protected void StopObjectAudio(GameObject pObject)
    {
        GameGlobalDefs.StopAudioSource(pObject);
    }

    // Interaction Play
    protected float CalcAnimationClipLength(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f)
    {
        if (pAnimData == null)
        {
            return 0.0f;
        }
        
        // Returns the clip length divided by the speed, so a 2 s clip at speed 0.5 lasts 4 s.
        // Missing data or a missing clip gives 0.
        AnimationClip _clip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
        if (_clip == null)
        {
            return 0.0f;
        }

        return _clip.length / pAnimSpeed;
    }

    // Play Once Interaction Animation 
    protected IEnumerator PlayInteractionAnimationOnce(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f, bool pSwitchAnim = true, bool pCheckIdle = false, System.Action pAction = null)
    {
        // Does nothing if the clip is already playing, and then pAction is not called either.
        // Otherwise the idle player stays off until the clip ends.
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            yield break;
        }

        // Disable Idle Animation
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        // Play Animation Audio        
        if (pAnimData.AnimAudioData != null)
        {
            GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }
        // Play Animation
        mCharacterTrans.GetComponent<Animation>()[(pAnimData.AnimName)].speed = pAnimSpeed;
        mCharacterTrans.gameObject.GetComponent<Animation>().Play(pAnimData.AnimName);
        float _clipDuration = CalcAnimationClipLength(pAnimData, pAnimSpeed);
        yield return new WaitForSeconds(_clipDuration);
        if (pSwitchAnim)
        {
            // Ignore switch animation if it is not idle status
            if (!pCheckIdle || (CurrentIsInteractionType(FeedInteractType.Idle) && !mWalkController.IsWalkingStatus))
            {
                // Switch To Next Idle Animation
                mCharacterAnimationPlayer.enabled = true;
                mCharacterAnimationPlayer.SwitchAnimation();
            }
        }

        if (pAction != null)
        {
            pAction();
        }
    }
    
    // Play Loop Interaction Until Next Action Stop It
    protected void PlayInteractionAnimationLoop(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f)
    {
        // Sets the clip's wrap mode to Loop and crossfades to it. The idle player stays disabled
        // until UpdateIdleAnimation, a one-shot animation with switching, or the end of a stroke
        // turns it back on.
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            return;
        }

        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        // Play Animation Audio        
        if (pAnimData.AnimAudioData != null)
        {
            GameGlobalDefs.PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }
        // Play Animation
        mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName).wrapMode = WrapMode.Loop;
        mCharacterTrans.GetComponent<Animation>()[(pAnimData.AnimName)].speed = pAnimSpeed;
        mCharacterTrans.GetComponent<Animation>().CrossFade(pAnimData.AnimName);
    }

    protected void UpdateIdleAnimation()
    {
        // Turns the player on and loads the feed pose data, which replaces whatever animation set
        // it held.
        mCharacterAnimationPlayer.enabled = true;
        mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterFeedPoseAnimPlayerData);
    }

    // FeedInteract Type
    protected virtual void UpdateInteractionType(FeedInteractType pType)
    {
        // Only Idle triggers panel display here; other types leave the panel as it is.
        mCurrentInteractType = pType;

        if (pType == FeedInteractType.Idle)
        {
            // Switch Prompt Supply Button
            ShowFeedCategoryPanel();
        }
    }

    protected bool CurrentIsInteractionType(FeedInteractType pType)
    {
        return (mCurrentInteractType == pType);
    }

    protected FeedInteractType GetCurrentInteractionType()
    {
        return mCurrentInteractType;
    }
    
    protected void CharacterLookAtTarget(Vector3 pTargetPosition, bool pKeepY = true)
    {
        // With pKeepY set, the direction is flattened, so the character turns only about y. A
        // target closer than about 0.032 units (sqrt 0.001) is ignored. Running rotation tweens on
        // the root are stopped before the new one.
        Vector3 _lookAtDir = pTargetPosition - mCharacterTrans.position;
        if (pKeepY)
        {
            _lookAtDir.y = 0.0f;
        }
        if (_lookAtDir.sqrMagnitude < 0.001f)
        {
            return;
        }
        _lookAtDir.Normalize();        
        Quaternion _lookAtQuaternion = Quaternion.LookRotation(_lookAtDir);
        iTween.Stop(mCharacterRootTrans.gameObject);
        iTween.RotateTo(mCharacterRootTrans.gameObject, iTween.Hash(
            "rotation", _lookAtQuaternion.eulerAngles, 
            "speed", 90.0f));
    }

    #region Tips

    private void ShowHitGroundTips(Vector3 pPosition)
    {
        // Any previous tip is removed first. The new one sits at the target's x and z, 0.02 above
        // the ground, at half scale.
        HideHitGroundTips();        
        mHitGroundTips = TallenorGlobalDefs.AddChild(mFeedSceneRootTrans.gameObject, null, hitGroundTipsPrefab);
        mHitGroundTips.transform.position = new Vector3(pPosition.x, 0.02f, pPosition.z);
        mHitGroundTips.transform.localScale = Vector3.one * 0.5f;
    }

    private void HideHitGroundTips()
    {
        if (mHitGroundTips != null)
        {
            Destroy(mHitGroundTips);
            mHitGroundTips = null;
        }
    }

    #endregion

    protected IEnumerator StartWalkInteraction(Vector3 pTargetPosition)
    {
        // Play Animation Audio  
        PlaySceneAudio(mData.animHitGroundAudioData);

        // Show Hit Ground Tips
        ShowHitGroundTips(pTargetPosition);

        // Start Move 
        mWalkController.MoveToTarget(pTargetPosition);

        // Wait For Moving .... 
        while (mWalkController.IsWalkingStatus)
        {
            yield return new WaitForEndOfFrame();
        }

        // Stop Move. Hide Tips.
        HideHitGroundTips();
    }

    /// <summary>
    /// Moves the camera over 1 s toward a point offset (0.58, 1.14, 2.6) from the character root.
    /// It turns the root toward the camera's horizontal direction plus 45 degrees of yaw and starts
    /// 5 s of stroke pops. After ProcessStroke finishes, it tears the stroke down and returns the
    /// camera to its saved position over 1 s.
    /// </summary>
    public IEnumerator StartStrokeInteraction()
    {
        // Move Camera To Target Position & View
        Vector3 cameraSavedPosition = mMainCamera.transform.position;
        Vector3 _stopPos1 = mCharacterRootTrans.position + new Vector3(0.58f, 1.14f, 2.6f);
        iTween.MoveTo(mMainCamera.gameObject, _stopPos1, 1.0f);
        
        Vector3 _lookAtDir = _stopPos1 - mCharacterRootTrans.position;
        _lookAtDir.y = 0.0f;
        Quaternion _lookAtQuaternion = Quaternion.LookRotation(_lookAtDir);
        _lookAtQuaternion.eulerAngles += new Vector3(0f, 45f, 0f);
        iTween.RotateTo(mCharacterRootTrans.gameObject, _lookAtQuaternion.eulerAngles, 1.0f);
        
        // The begin flag is set before pops start; those coroutines exit as soon as it is false
        // and pause while no stroking is reported.
        mBeginInteractAddStrength = true;
        AddCategoryStrength(GameFeedCategory.Stroke, 5.0f);

        // Add Stroke Interaction
        mStrokeController = gameObject.AddComponent<GameFeedStrokeController>();
        if (mStrokeController != null)
        {
            mStrokeController.strokeHeartParticleSystemPrefab = strokeHeartParticleSystemPrefab;
            mStrokeController.strokeFingerParticleSystemprefab = strokeFingerParticleSystemprefab;
            mStrokeController.strokeArea = mStrokeArea;
            mStrokeController.onFeedStrokeEvent += OnFeedStrokeEvent;
        }
        yield return StartCoroutine(mStrokeController.ProcessStroke());

        // Destroying the controller and clearing both flags ends any pop coroutine still running.
        // The idle player is restored only if an interaction left it disabled.
        Destroy(mStrokeController);
        mStrokeController = null;
        mBeginInteractAddStrength = false;
        mInteractingAddStrength = false;
        if (!mCharacterAnimationPlayer.enabled)
        {
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.SwitchAnimation();
        }

        iTween.MoveTo(mMainCamera.gameObject, cameraSavedPosition, 1.0f);
        yield return new WaitForSeconds(1.0f);
    }

    private void OnFeedStrokeEvent(FeedEventType pEventType)
    {
        // Stroke tips hide and show the category panel, and stroking start and end open and close
        // the pop gate.
        switch(pEventType)
        {
            case FeedEventType.StartDragStrokeTips:
                HideFeedCategoryPanel();
            break;

            case FeedEventType.EndDragStrokeTips:
                ShowFeedCategoryPanel();
            break;

            case FeedEventType.StartStroking:
                mInteractingAddStrength = true;
            break;

            case FeedEventType.EndStroking:
                mInteractingAddStrength = false;
            break;
        }
    }

    protected IEnumerator CharacterShakeHeadRefuse()
    {
        // Walking stops even when the head shake is already playing and the coroutine exits.
        mWalkController.StopMove(true);

        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(mData.animCharacterInteractionShakeHead.AnimName))
        {
            yield break;
        }

        // Disable Idle Animation
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        PlayCharacterAudio(mData.animCharacterInteractionShakeHead.AnimAudioData);
        mCharacterTrans.gameObject.GetComponent<Animation>().Play(mData.animCharacterInteractionShakeHead.AnimName);
        float _clipDuration = CalcAnimationClipLength(mData.animCharacterInteractionShakeHead, 1.0f);
        yield return new WaitForSeconds(_clipDuration);
        // After the clip, idle poses resume only when the type is Idle; otherwise the idle player
        // stays off.
        if (CurrentIsInteractionType(FeedInteractType.Idle))
        {
            // Switch To Next Idle Animation
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.SwitchAnimation();

            yield break;
        }
    }

    protected void EnableCameraViewer(bool pEnable)
    {
        if (mFeedCameraViewer != null)
        {
            mFeedCameraViewer.enabled = pEnable;
        }
    }

    #endregion

    #region Prompt
     
    private IEnumerator CheckShowFeedPrompt()
    {
        // Loops until PlayEnd stops it. Idle time grows each frame and resets while walking or
        // while prompts are not allowed. After 8 s a prompt is hidden if one is visible, or else a
        // suggested category is shown for 8 s. The timer does not grow during those waits, so
        // prompts come about 16 s apart.
        while (true)
        {
            yield return new WaitForEndOfFrame();
            mCharacterIdleTime += Time.deltaTime;
            if (mWalkController.IsWalkingStatus || !AllowShowPrompt)
            {
                mCharacterIdleTime = 0f;
            }
            // While Idle 8s & Interaction(Category panel appearing).
            if (mCharacterIdleTime > 8.0f)
            {
                mCharacterIdleTime = 0f;
                if (IsFeedPromptVisible())
                {
                    yield return new WaitForSeconds(8f);
                    StartCoroutine(HideFeedPrompt());
                }
                else
                {
                    // The strength controller picks the suggested category for this scene's main
                    // category; None means no prompt.
                    GameFeedCategory _category = mStrengthController.GetFeedPromptCategory(feedMainCategory);
                    if (_category != GameFeedCategory.None)
                    {
                        if (!mWalkController.IsWalkingStatus)
                        {
                            StartCoroutine(ShowFeedPrompt(_category));
                            yield return new WaitForSeconds(8f);
                            if (IsFeedPromptVisible())
                            {
                                StartCoroutine(HideFeedPrompt());
                            }
                        }
                    }
                }
            }
        }
    }

    protected IEnumerator ShowFeedPrompt(GameFeedCategory pCategory)
    {
        if (!AllowShowPrompt)
        {
            yield break;
        }
        
        // The prompt object is created once and reused until HideFeedPrompt destroys it. Its audio
        // follows the music setting.
        if (mGameFeedPrompt == null)
        {
            GameObject _promptObj = TallenorGlobalDefs.AddChild(mUiPromptPanel, null, feedBubblePromptPrefab);
            mGameFeedPrompt = _promptObj.GetComponent<GameFeedPrompt>();

            AudioSource _audio = _promptObj.GetComponent<AudioSource>();
            if (_audio != null)
            {
                _audio.enabled  = GameMainController.SharedController.MusicIsOn;
            }
        }

        OnFeedPromptWillShow(pCategory);

        // Stops walking without the flag StopMove gets in the head-shake refusal, then plays the
        // thinking animation once without switching.
        mWalkController.StopMove(false);

        if (mGameFeedPrompt != null)
        {
            mGameFeedPrompt.FeedPromptCategory = pCategory;
            mGameFeedPrompt.FollowObjectTrans = mCharacterRootTrans;
            mGameFeedPrompt.onFeedPromptClicked += OnFeedPromptClicked;
        }

        yield return StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionThinkPrompt, 1.0f, false));

        bool _switchIdleAnimation = false;

        // Idle poses resume when the character is Idle and not walking, or, outside Idle, when any
        // category button is being dragged.
        if (CurrentIsInteractionType(FeedInteractType.Idle))
        {
            if (!mWalkController.IsWalkingStatus)
            {
                _switchIdleAnimation = true;
            }
        } 
        else
        {
            GameFeedDragFrameButton[] _buttons = mUiCategoryPanel.GetComponentsInChildren<GameFeedDragFrameButton>();
            foreach (GameFeedDragFrameButton _item in _buttons)
            {
                if (_item.IsDragingItem)
                {
                    _switchIdleAnimation = true;
                    break;
                }
            }
        }

        if (_switchIdleAnimation)
        {
            // Switch To Next Idle Animation
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.SwitchAnimation();
        }
    }

    protected IEnumerator HideFeedPrompt()
    {
        // Waits to the end of the frame, then calls the hide hook with the prompt's category
        // before destroying it.
        yield return new WaitForEndOfFrame();
        if (mGameFeedPrompt == null)
        {
            yield break;
        }

        OnFeedPromptWillHide(mGameFeedPrompt.FeedPromptCategory);

        Destroy(mGameFeedPrompt.gameObject);
        mGameFeedPrompt = null;
    }

    protected bool IsFeedPromptVisible()
    {
        return mGameFeedPrompt != null;
    }

    private void OnFeedPromptClicked(GameFeedCategory pCategory)
    {
        // When clicks are not allowed, the prompt stays visible and nothing starts.
        if (!AllowClickPrompt)
        {
            return;
        }

        StartCoroutine(HideFeedPrompt());

        StartFeedInteraction(pCategory);
    }

    #region Overridable
    
    /// <summary>
    /// Empty hooks for subclasses, called just before a prompt shows and just before it is
    /// destroyed.
    /// </summary>
    protected virtual void OnFeedPromptWillShow(GameFeedCategory pCategory) {}

    protected virtual void OnFeedPromptWillHide(GameFeedCategory pCategory) {}

    #endregion

    #endregion

    #region FeedCategory

    protected abstract bool AllowExecutiveAction(FeedInteractType pType);

    /// <summary>
    /// Start Feed Interaction.
    /// 看广告次数为零时播放跳转到小店流程，实现区别逻辑时请重载OnPressItem方法。
    /// </summary>
    /// <param name="pCategory">P category.</param>
    protected abstract void StartFeedInteraction(GameFeedCategory pCategory, bool pFromDrag = false);

    #region Transition

    protected virtual void ShowFeedCategoryPanel()
    {
        // Both methods do nothing until InitUI has found the transition player.
        if (mUiFeedCategoryTransition != null)
        {
            mUiFeedCategoryTransition.Appear();
        }
    }

    protected virtual void HideFeedCategoryPanel()
    {
        if (mUiFeedCategoryTransition != null)
        {
            mUiFeedCategoryTransition.Disappear();
        }
    }

    protected virtual void OnFeedCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
    {
    }
    
    protected virtual void OnFeedCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {  
    }

    #endregion

    #region UI Action

    protected virtual void OnPressItem(GameObject go, bool isPressed)
    {
        // The press is forwarded to the button. Pressing starts the blinking drag tips, and
        // releasing sets the stop flag, which the blink loop checks before each blink.
        go.GetComponent<GameFeedDragFrameButton>().OnPressItem(go, isPressed);

        if (isPressed)
        {
            mShouldStopDragTriggerTips = false;
            StartCoroutine(ShowDragTriggerTips());
        }
        else
        {
            mShouldStopDragTriggerTips = true;
        }
    }

    protected virtual void OnDragItemStart(GameObject go)
    {
        GameFeedDragFrameButton _ui = go.GetComponent<GameFeedDragFrameButton>();
        // Drag start, update and end reach the button only while its AllowDragItem is true.
        if (!_ui.AllowDragItem)
        {
            return;
        }

        _ui.OnDragItemStart(go);
    }

    protected virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
    {
        GameFeedDragFrameButton _ui = go.GetComponent<GameFeedDragFrameButton>();
        // A broken drag stops the tips even when dragging is not allowed.
        if (_ui.DragIsBreaked)
        {
            mShouldStopDragTriggerTips = true;
        }

        if (!_ui.AllowDragItem)
        {
            return;
        }

        _ui.OnDragItemUpdate(go, delta);

    }

    protected virtual void OnDragItemEnd(GameObject go)
    {
        // Tips stop at drag end whatever the button allows.
        mShouldStopDragTriggerTips = true;

        GameFeedDragFrameButton _ui = go.GetComponent<GameFeedDragFrameButton>();
        if (!_ui.AllowDragItem)
        {
            return;
        }

        _ui.OnDragItemEnd(go);
    }

    // Display Drag Trigger Tips
    // Exclude : Stroke, Leave and Enter
    private bool mShouldStopDragTriggerTips;
    /// <summary>
    /// Found active and hidden in InitUI.
    /// </summary>
    protected GameObject mDragTriggerTips;
    private IEnumerator ShowDragTriggerTips()
    {

        if (mDragTriggerTips == null)
        {
            yield break;
        }
        // Places the tips 0.6 left of and 0.5 above the character root. The point goes to screen
        // space through the main camera, then into the world of the UI camera chosen by the
        // FlyTips layer, and the tips are turned -90 degrees about z.
        Vector3 _screenPos = mMainCamera.WorldToScreenPoint(mCharacterRootTrans.position + new Vector3(-0.6f, 0.5f, 0f));
        _screenPos.z = 0f;
        Camera _uiCamera = NGUITools.FindCameraForLayer(mFlyTipsObject.layer);
        mDragTriggerTips.transform.position = _uiCamera.ScreenToWorldPoint(_screenPos);
        mDragTriggerTips.transform.localEulerAngles = new Vector3(0,0,-90);
        mDragTriggerTips.SetActive(false);

        // Blinks up to 3 times, 0.25 s on and 0.25 s off, for at most 1.5 s. The stop flag is
        // checked before each blink, and the tips end hidden.
        for (int _showedTimes = 0; _showedTimes < 3 && !mShouldStopDragTriggerTips; _showedTimes++)
        {
            mDragTriggerTips.SetActive(true);
            yield return new WaitForSeconds(0.25f);
            mDragTriggerTips.SetActive(false);
            yield return new WaitForSeconds(0.25f);
        }

        mDragTriggerTips.SetActive(false);

    }
    
    #endregion

    #endregion    
}
