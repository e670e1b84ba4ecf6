/*
 * Base class for game scenes. When a GameMainController is assigned, it caches that controller's
 * character and scene transforms, snapshots their local transforms at init and restores them on
 * resume. Button widget callbacks are gated by AllowUITouch and routed to overridable
 * ProcessButtonClick and ProcessButtonPress. Store access runs as coroutines that first await
 * GameGlobalDefs.CheckStoreLimit, then either show a modal mini-store prefab or switch to the
 * Store scene. A lock-mask prefab is created at PlayStart when the scene may not be entered, and
 * per-scene activity durations, tagged locked or unlocked, are started on the first PlayUpdate and
 * ended in PlayEnd.
 */
using RenreRia.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;
using DG.Tweening;

public abstract class GameSceneManagerBase : TallenorSceneManagerBase
{
    /// <summary>
    /// Used for the enter-permission check, the activity-name lookup, the lock mask's owner and the
    /// store's return scene.
    /// </summary>
    public GameSceneId SceneId { get; set; }

    /// <summary>
    /// Typed view of mMainController; it stays null unless the assigned controller is a
    /// GameMainController, and the store, back-event and lock-mask code dereference it without a
    /// null check.
    /// </summary>
    protected GameMainController mGameMainController = null;

    public override ITallenorSceneManagerController MainController
    {
        // Reads mMainController after the base setter has run; if the value is not a
        // GameMainController, the cached transforms keep whatever they held before.
        set
        {
            base.MainController = value;

            if (mMainController != null)
            {
                if (mMainController is GameMainController)
                {
                    mGameMainController = mMainController as GameMainController;

                    mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                    mCharacterTrans = mGameMainController.SceneCharacterTrans;
                    mSceneRootTrans = mGameMainController.SceneRootTrans;
                }
            }
        }
    }

    /// <summary>
    /// Resetting mRecordedActivitiesTimeCount lets the next PlayUpdate start a fresh activity count
    /// for this run of the scene.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        mStoreProductInfoIsProcessing = false;

        mRecordedActivitiesTimeCount = false;
    }

    protected override void Clean()
    {
        // Tracked dynamic children are destroyed before the base cleanup runs.
        CleanDynamicChildObjects();

        base.Clean();
    }

    /// <summary>
    /// False while the scene is locked or while a store-limit check is pending; all four widget
    /// callbacks return early when it is false.
    /// </summary>
    protected virtual bool AllowUITouch
    {
        get
        {
            if (mSceneIsLocking)
            {
                return false;
            }

            if (mStoreProductInfoIsProcessing)
            {
                return false;
            }

            return true;
        }
    }

    protected override bool AllowSceneTouch
    {
        get
        {
            if (mSceneIsLocking)
            {
                return false;
            }

            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Evaluated only once per start, in CheckCreateSceneLockMask; its result is cached in
    /// mSceneIsLocking.
    /// </summary>
    protected virtual bool ShouldLockScene
    {
        get
        {
            return !GameData.SharedData.IsSceneAllowEnter(SceneId);
        }
    }

    /// <summary>
    /// Returns the cached value and does not re-query GameData, so it stays false after a
    /// buy-success unlock.
    /// </summary>
    protected virtual bool SceneIsLocking
    {
        get
        {
            return mSceneIsLocking;
        }
    }

    /// <summary>
    /// True only while CheckStoreLimit is being awaited; it blocks UI touches and swallows back
    /// events.
    /// </summary>
    protected bool mStoreProductInfoIsProcessing;

    /// <summary>
    /// Awaits the store-limit check, then shows a mini store for pProductId as a modal popup and
    /// resumes only after OnMiniStoreFinished releases it; on failure it calls pFailureAction
    /// instead.
    /// </summary>
    protected IEnumerator UpdateProductInfosAndShowMiniStore(GameStoreProductId pProductId, System.Action pFailureAction = null)
    {
        mStoreProductInfoIsProcessing = true;

        // Only the callback can set this, so any result other than true leads to the failure path.
        bool canEntered = false;
        
        yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit((result)=>
            {
                if(result)
                {
                    canEntered = true;
                }
            }
            ));
        
        mStoreProductInfoIsProcessing = false;

        if (canEntered)
        {
            // A second request while a mini store is open exits silently, without calling
            // pFailureAction.
            if (mMiniStoreIsProcessing)
            {
                yield break;
            }

            mMiniStoreIsProcessing = true;

            // ScreenPopupIsShowing is shared with other popups; waiting frame by frame keeps two
            // popups from owning the mask at once.
            while (mGameMainController.ScreenPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }

            mGameMainController.ScreenPopupIsShowing = true;
            mGameMainController.MainScreenMask.ColliderEnabled = true;

            // The original mask position is saved so it can be restored once the store closes.
            var maskPos = mGameMainController.MainScreenMask.transform.localPosition;
            mGameMainController.MainScreenMask.transform.localPosition = new Vector3(0.0f, 0.0f, 0.01f);

            // Fades to half-transparent black over 0.3 seconds; the fade back at the end uses the
            // same duration.
            mGameMainController.ScreenFadeMask(new Color(0.0f, 0.0f, 0.0f, 0.5f), 0.3f);
            GameObject addPrefab = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;

            if(addPrefab != null)
            {
                // The manager receives the product to show and reports back through
                // onMiniStoreFinished.
                mMiniStoreManager = addPrefab.GetComponent<GameMiniStoreManager>();
                mMiniStoreManager.singleStoreProductId = pProductId;
                mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;
            }

            // This loop ends only when OnMiniStoreFinished clears mMiniStoreIsProcessing.
            while (mMiniStoreIsProcessing)
            {
                yield return new WaitForEndOfFrame();
            }

            Destroy(addPrefab);

            mGameMainController.ScreenFadeMask(Color.clear, 0.3f);
            mGameMainController.ScreenPopupIsShowing = false;
            mGameMainController.MainScreenMask.ColliderEnabled = false;
            mGameMainController.MainScreenMask.transform.localPosition = maskPos;

            mMiniStoreManager = null;

            // Set when the mini store finished with EnterStore; the full store entry repeats the
            // limit check before switching scenes.
            if (mEnterStoreWhenMiniStoreFinished)
            {
                StartCoroutine(UpdateProductInfosAndEnterStore());
            }
        }
        else
        {
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }

    /// <summary>
    /// Awaits the same limit check; on success it records this scene as the store's return scene
    /// and leaves through EnterGameScene, which also ends activity counting.
    /// </summary>
    protected IEnumerator UpdateProductInfosAndEnterStore(System.Action pFailureAction = null)
    {
        mStoreProductInfoIsProcessing = true;

        bool canEntered = false;

        yield return StartCoroutine(GameGlobalDefs.CheckStoreLimit((result) =>
        {
            if (result)
            {
                canEntered = true;
            }
        }
            ));

        mStoreProductInfoIsProcessing = false;

        if (canEntered)
        {
            mGameMainController.EnterStoreFromScene = SceneId;
            EnterGameScene(GameSceneId.Store);

            yield break;
        }
        else
        {
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }

    /// <summary>
    /// Subscribed to the mini store's finish event; every state releases the wait loop, and only
    /// EnterStore also requests entering the full store.
    /// </summary>
    public virtual void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        switch (pState)
        {
            case GameMiniStoreManager.FinishedState.EnterStore:

                mEnterStoreWhenMiniStoreFinished = true;

                break;

            default:
                break;
        }

        mMiniStoreIsProcessing = false;
    }

    /// <summary>
    /// The base snapshot is taken first, then the local position, scale and rotation of each
    /// character transform that exists.
    /// </summary>
    protected override void RecordInitSceneInfos()
    {
        base.RecordInitSceneInfos();

        if (mCharacterRootTrans != null)
        {
            mCharacterRootOriginPos = mCharacterRootTrans.localPosition;
            mCharacterRootOriginScale = mCharacterRootTrans.localScale;
            mCharacterRootOriginRotation = mCharacterRootTrans.localRotation;
        }

        if (mCharacterTrans != null)
        {
            mCharacterOriginPos = mCharacterTrans.localPosition;
            mCharacterOriginScale = mCharacterTrans.localScale;
            mCharacterOriginRotation = mCharacterTrans.localRotation;
        }
    }

    /// <summary>
    /// Restores the character transforms before calling the base, which is the reverse of the order
    /// used when recording.
    /// </summary>
    protected override void ResumeInitSceneInfos()
    {
        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.localPosition = mCharacterRootOriginPos;
            mCharacterRootTrans.localScale = mCharacterRootOriginScale;
            mCharacterRootTrans.localRotation = mCharacterRootOriginRotation;
        }

        if (mCharacterTrans != null)
        {
            mCharacterTrans.localPosition = mCharacterOriginPos;
            mCharacterTrans.localScale = mCharacterOriginScale;
            mCharacterTrans.localRotation = mCharacterOriginRotation;
        }

        base.ResumeInitSceneInfos();
    }

    protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        // Buttons that do not implement IGameUIButtonIdentifier are ignored.
        var button = pButton as IGameUIButtonIdentifier;

        if(button != null)
        {
            ProcessButtonClick(button);
        }
    }

    protected virtual void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        var button = pButton as IGameUIButtonIdentifier;

        if (button != null)
        {
            ProcessButtonPress(button, pIsDown);
        }

        // The pressed state is updated even for buttons without an identifier, but not while
        // touches are blocked.
        pButton.Pressed = pIsDown;
    }

    protected virtual void OnSwitchSpriteButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        var button = pButton as IGameUIButtonIdentifier;

        if (button != null)
        {
            ProcessButtonClick(button);
        }
    }

    protected virtual void OnSwitchSpriteButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        // Switch buttons only update their pressed state; they are never forwarded to
        // ProcessButtonPress.
        pButton.Pressed = pIsDown;
    }

    /// <summary>
    /// Returns true when it handled the button and false for unknown IDs, so overrides can call the
    /// base and handle what remains; Home and Map both lead to Main, and Music flips MusicIsOn.
    /// </summary>
    protected virtual bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool processRet = true;

        GameButtonId buttonId = pButton.ButtonId;

        switch (buttonId)
        {
            case GameButtonId.Common_Home:
                
                EnterGameScene(GameSceneId.Main);

                break;

            case GameButtonId.Common_Map:

                EnterGameScene(GameSceneId.Main);

                break;

            case GameButtonId.Common_Store:

                StartCoroutine(UpdateProductInfosAndEnterStore());

                break;

            case GameButtonId.Common_Music:

                mMainController.MusicIsOn = !mMainController.MusicIsOn;

                break;

            default:

                processRet = false;

                break;
        }

        return processRet;
    }

    /// <summary>
    /// Handles no IDs and returns false for every button; subclasses add cases in overrides.
    /// </summary>
    protected virtual bool ProcessButtonPress(IGameUIButtonIdentifier pButton, bool pIsPressDown)
    {
        bool processRet = true;

        GameButtonId buttonId = pButton.ButtonId;

        switch (buttonId)
        {
            default:

                processRet = false;

                break;
        }

        return processRet;
    }

    protected bool IsUIButtonClick { get; set; }

    /// <summary>
    /// Returning true marks the back event as consumed. The checks run in priority order: Android
    /// PSDK handler, unfinished scene transition, active lock mask (forwarded), pending store
    /// check, open mini store (forwarded). Only when none applies does the base handle it.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (Application.platform == RuntimePlatform.Android && TabTale.Plugins.PSDK.PSDKMgr.Instance.OnBackPressed())
        {
            return true;
        }

        if (!mGameMainController.SceneSwitchTransitionFinished)
        {
            return true;
        }

        if (mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing)
        {
            mGameSceneLockMask.ProcessBackEvent();

            return true;
        }

        if (mStoreProductInfoIsProcessing)
        {
            return true;
        }

        if (mMiniStoreIsProcessing)
        {
            if (mMiniStoreManager != null)
            {
                mMiniStoreManager.ProcessBackEvent();
            }

            return true;
        }

        return base.ProcessBackEvent();
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        // StartCoroutine runs the coroutine synchronously up to its first yield, so
        // mSceneIsLocking is already set before the first PlayUpdate.
        StartCoroutine(CheckCreateSceneLockMask());
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Activity counting starts only on the first update after Init.
        if (!mRecordedActivitiesTimeCount)
        {
            mRecordedActivitiesTimeCount = true;

            if(GameData.SharedData.mSceneName.ContainsKey(SceneId))
            {
                string sceneActivitiesName = GameData.SharedData.mSceneName[SceneId];             

                if (!string.IsNullOrEmpty(sceneActivitiesName))
                {
                    // The suffix reflects the lock state at this moment; for example, a scene name
                    // X becomes X_duration_locked while the scene is locked.
                    if(mSceneIsLocking)
                    {
                        sceneActivitiesName = sceneActivitiesName + "_duration_locked";
                    }
                    else
                    {
                        sceneActivitiesName = sceneActivitiesName + "_duration_unlocked";
                    }

                    Debug.LogWarning("playUpdate -> " + sceneActivitiesName);

                    TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(sceneActivitiesName);
                }
            }
        }
    }

    /// <summary>
    /// Ends the count using the same naming rule as PlayUpdate; after a buy-success unlock,
    /// mSceneIsLocking is false, so the unlocked count started there is the one ended.
    /// </summary>
    protected override void PlayEnd()
    {
        base.PlayEnd();

        if(GameData.SharedData.mSceneName.ContainsKey(SceneId))
        {

            string sceneActivitiesName = GameData.SharedData.mSceneName[SceneId];
    
            if(sceneActivitiesName != string.Empty)
            {
                if(mSceneIsLocking)
                {
                    sceneActivitiesName = sceneActivitiesName + "_duration_locked";
                }
                else
                {
                    sceneActivitiesName = sceneActivitiesName + "_duration_unlocked";
                }

                Debug.LogWarning("playEnd -> " + sceneActivitiesName);

                TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(sceneActivitiesName);
            }
        }
    }

    /// <summary>
    /// Caches the lock state, then exits if the scene is unlocked or a mask already exists.
    /// Otherwise it waits for the scene transition to finish before instantiating the lock-mask
    /// prefab.
    /// </summary>
    private IEnumerator CheckCreateSceneLockMask()
    {
        mSceneIsLocking = ShouldLockScene;

        if(!mSceneIsLocking)
        {
            yield break;
        }

        if (mGameSceneLockMask != null)
        {
            yield break;
        }

        while(!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject addPrefab = Instantiate(Resources.Load(mSceneLockMaskObjectPrefabName)) as GameObject;

        if(addPrefab != null)
        {
            mGameSceneLockMask = addPrefab.GetComponent<GameSceneLockMask>();
            // Tells the mask which scene it is locking and subscribes to its finish event.
            mGameSceneLockMask.OwenerSceneId = SceneId;

            mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
        }
    }

    /// <summary>
    /// Drops the mask reference and requests asset cleanup for every button ID. Map goes to Main,
    /// Store switches to Store with this scene recorded for return, and a mini-store purchase
    /// unlocks the scene in place. Other IDs do nothing further.
    /// </summary>
    protected virtual void OnSceneLockMaskProcessFinished(GameButtonId pButtonId)
    {
        mGameSceneLockMask = null;

        mGameMainController.RequestCleanAssets();

        switch (pButtonId)
        {
            case GameButtonId.Common_Map:
                EnterGameScene(GameSceneId.Main);

                break;

            case GameButtonId.Common_Store:
                mGameMainController.EnterStoreFromScene = SceneId;
                EnterGameScene(GameSceneId.Store);

                break;

            case GameButtonId.Store_Mini_BuySucceed:
            {
                // update cacheLockStatus, record again for buy successfully
                mSceneIsLocking = false;

                string sceneActivitiesNameAfter = GameData.SharedData.mSceneName[SceneId];

                if(sceneActivitiesNameAfter != string.Empty)
                {   
                    sceneActivitiesNameAfter = GameData.SharedData.mSceneName[SceneId] + "_duration_locked";

                    Debug.LogWarning("mini sucessed - > " + sceneActivitiesNameAfter);

                    TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(sceneActivitiesNameAfter);

                    sceneActivitiesNameAfter = GameData.SharedData.mSceneName[SceneId] + "_duration_unlocked";
                    
                    Debug.LogWarning("mini sucessed - > " + sceneActivitiesNameAfter);

                    TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(sceneActivitiesNameAfter);
                }
                
                break;
            }
        }
    }

    /// <summary>
    /// Requests the switch first, then runs PlayEnd so the activity count for this scene is closed.
    /// </summary>
    protected virtual void EnterGameScene(GameSceneId pSceneId)
    {
        GameMainController.SharedController.WillSwitchNextScene(pSceneId);

        PlayEnd();
    }

    #region DynamicObject Control

    protected string emptySceneLevelName = "Empty";

    private List<GameObject> mDynamicGenerateObjects = null;

    /// <summary>
    /// A null prefab logs an error and returns null. The list is created on first use. The instance
    /// is tracked even if it lacks a T component, in which case null is returned but Clean still
    /// destroys the object.
    /// </summary>
    protected T AddDynamicChildObject<T>(GameObject pParent, GameObject pPrefab) where T : Component
    {
        if (pPrefab == null)
        {
            Debug.LogError("Dynamic Object Prefab is null");

            return null;
        }

        if(mDynamicGenerateObjects == null)
        {
            mDynamicGenerateObjects = new List<GameObject>();
        }

        GameObject generateObj = TallenorGlobalDefs.AddChild(pParent, null, pPrefab);

        mDynamicGenerateObjects.Add(generateObj);

        return generateObj.GetComponent<T>();
    }

    /// <summary>
    /// Only objects created through AddDynamicChildObject are removed and destroyed; untracked
    /// objects are left alone.
    /// </summary>
    protected void RemoveDynamicChildObject(GameObject pObject)
    {
        if (pObject == null)
        {
            return;
        }

        if(mDynamicGenerateObjects == null)
        {
            return;
        }

        if (!mDynamicGenerateObjects.Contains(pObject))
        {
            return;
        }

        mDynamicGenerateObjects.Remove(pObject);

        Destroy(pObject);
    }

    /// <summary>
    /// Destroys every tracked object and empties the list, keeping the list for reuse after the
    /// next Init.
    /// </summary>
    protected void CleanDynamicChildObjects()
    {
        if (mDynamicGenerateObjects == null)
        {
            return;
        }

        foreach (GameObject obj in mDynamicGenerateObjects)
        {
            Destroy(obj);
        }

        mDynamicGenerateObjects.Clear();
    }
    #endregion

    #region MiniStore

    /// <summary>
    /// Name of the prefab loaded through Resources.Load; as a public field it is serialized by
    /// Unity and can be overridden per scene.
    /// </summary>
    public string miniStoreObjectPrefabName = "common_mini_store";

    private GameMiniStoreManager mMiniStoreManager;
    private bool mMiniStoreIsProcessing;
    private bool mEnterStoreWhenMiniStoreFinished;

    #endregion

    #region SceneLockmask

    /// <summary>
    /// Name of the prefab loaded through Resources.Load when the scene is locked.
    /// </summary>
    private string mSceneLockMaskObjectPrefabName = "common_scene_lock_mask";
    private GameSceneLockMask mGameSceneLockMask;

    #endregion

    private string mSceneName;

    protected Transform mCharacterRootTrans;
    protected Transform mCharacterTrans;
    protected Transform mSceneRootTrans;

    /// <summary>
    /// Filled by RecordInitSceneInfos and written back by ResumeInitSceneInfos.
    /// </summary>
    Vector3 mCharacterRootOriginPos;
    Vector3 mCharacterRootOriginScale;
    Quaternion mCharacterRootOriginRotation;

    Vector3 mCharacterOriginPos;
    Vector3 mCharacterOriginScale;
    Quaternion mCharacterOriginRotation;

    /// <summary>
    /// Set at PlayStart from ShouldLockScene and cleared when a mini-store purchase succeeds on the
    /// lock mask.
    /// </summary>
    private bool mSceneIsLocking;

    /// <summary>
    /// Guards the once-per-Init start of the activity count.
    /// </summary>
    private bool mRecordedActivitiesTimeCount;
}
