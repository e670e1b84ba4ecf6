/*
 * Runs the indoor feeding scene on top of GameFeedSceneManagerBase. InitContent sets up the
 * camera, lights, colliders and tagged scene objects, and CleanContent undoes that setup. Scene
 * taps become walk, sleep, trinket or gift actions. Category buttons, drags, the sleep prompt and
 * the automatic gift check all call StartFeedInteraction. That call maps the category to an
 * interaction type and runs CheckAndStartInteraction, which guards with mSwitchingCategory and a
 * remaining-count check, then awaits StartInteraction, which runs one coroutine for that type and
 * returns to Idle. The food, gift and sleep coroutines share mCurrentInteractCategory and
 * mCharacterIsInteractAnimation, which the back-button and power-change handlers read.
 */
using UnityEngine;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using System.Collections.Generic;
using System.Collections;

// Scene Manager for Feed Game Scene - Indoor.
[AddComponentMenu("Game/Global/Scene Manager - FeedIndoor")]
public class GameFeedIndoorSceneManager : GameFeedSceneManagerBase
{
    /// <summary>
    /// Light found under the main camera. InitContent switches it off and CleanContent switches it
    /// back on.
    /// </summary>
    Light mMainCameraLight;
    
    /// <summary>
    /// World position of the object tagged FeedIndoor_FoodTarget, read once in InitContent. It is
    /// where tapped food and gifts land, and its z is the depth at which drag screen points are
    /// mapped into the world.
    /// </summary>
    Vector3 mFoodTargetPosition;
    /// <summary>
    /// Bed whose Animation clips are played by the sleep sequence and by tapping the bed.
    /// </summary>
    GameObject mIndoorBedObject;
    /// <summary>
    /// Found by name, so it can be null. Its name is compared against tapped objects to start
    /// sleep.
    /// </summary>
    GameObject mSleepTipsObject;
    GameSleepTipsController mSleepTipsController;
    
    public GameObject sleepParticleSystemPrefab;
    /// <summary>
    /// At most one instance exists. AddSleepParticleSystem refuses to add a second one, and
    /// DestroySleepParticleSystem sets this back to null.
    /// </summary>
    ParticleSystem mSleepParticleSystem;
    
    // Gift Effect in UI.
    public GameObject uiGiftEffectPrefab;
    /// <summary>
    /// True while ShowGiftEffect runs its reward animation. Scene taps are swallowed for that whole
    /// time.
    /// </summary>
    bool mIsUiGiftEffectShow;
    
    /// <summary>
    /// Set by tapping a FeedIndoor_Gift object or by the ten-second timeout. ShowGiftEffect polls
    /// it each frame to end its wait and clears it both before and after.
    /// </summary>
    bool mTapedGiftObject;
    
    GameObject mDraggingFoodObject;
    
    /// <summary>
    /// Set when ShowPowerFullTip starts, so OnCharacterPowerChanged starts that coroutine only
    /// once.
    /// </summary>
    bool mPowerFullTipShow;
    /// <summary>
    /// True from the happy jump on full power until power drops below full. While true it blocks
    /// prompts and stops the jump from restarting.
    /// </summary>
    bool mPlayingPowerFullAnim;
    
    public GameObject openGiftEffectPrefab;
    
    /// <summary>
    /// Gift button found in InitUI. Its UITweener pulses while gifts remain.
    /// </summary>
    GameObject mGiftButtonObject;
    UILabel mGiftCountLabel;

    /// <summary>
    /// Removed from the candidate list so the same reward category is not drawn twice in a row.
    /// Removing a value that is not in the list changes nothing.
    /// </summary>
    GameFeedCategory mLastGiftCategory;
    
    /// <summary>
    /// Category of the running food, gift or sleep interaction, set back to Non when it finishes.
    /// ProcessBackEvent refuses to leave while it is Gift.
    /// </summary>
    GameFeedCategory mCurrentInteractCategory;
    
    /// <summary>
    /// True from the start of CheckAndStartInteraction until its interaction finishes. This makes a
    /// second start request exit at once.
    /// </summary>
    bool mSwitchingCategory;
    
    /// <summary>
    /// Cleared by OnDragItemStart and set again only by OnDragItemEnd, so overlapping drag starts
    /// are ignored.
    /// </summary>
    bool mAllowDragButton = true;
    
    /// <summary>
    /// World point under the current drag, with x later clamped to [-1, 1]. StartFoodInteraction
    /// reads it as the start point for dragged food.
    /// </summary>
    Vector3 mDragPosition;
    
    /// <summary>
    /// Camera near clip plane saved by Init and restored by Clean.
    /// </summary>
    float mCameraNearClipPlane;

    /// <summary>
    /// True while the food or gift animation plays. OnCharacterPowerChanged does not re-enable the
    /// idle animation player during that time.
    /// </summary>
    bool mCharacterIsInteractAnimation;
    
    /// <summary>
    /// Caches the first GameUISpriteIDButton with id Feed_Gift under the UI root, together with its
    /// label, then shows the current gift count. If no such button exists, both fields stay null
    /// and UpdateGiftRemainingCount does nothing.
    /// </summary>
    protected override void InitUI()
    {
        base.InitUI();

        // Gift Button
        GameUISpriteIDButton[] btnArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton btn in btnArray)
        {
            if (btn.buttonId == GameButtonId.Feed_Gift)
            {
                mGiftButtonObject = btn.gameObject;
                mGiftCountLabel = btn.GetComponentInChildren<UILabel> ();
                this.UpdateCategroyRemainingCount(GameFeedCategory.Gift);
                break;
            }
        }
    }
    
    /// <summary>
    /// Saves the camera's near clip plane and forces it to 1.0 for this scene. Clean puts the saved
    /// value back.
    /// </summary>
    protected override void Init ()
    {
        base.Init();
        
        // Camera Near Clip Plane
        if(mMainCamera != null)
        {
            mCameraNearClipPlane = mMainCamera.nearClipPlane;
            mMainCamera.nearClipPlane = 1.0f;
        }
    }

    protected override void Clean ()
    {
        // Restore Camera Near Clip Plane
        if(mMainCamera != null)
        {
            mMainCamera.nearClipPlane = mCameraNearClipPlane;
        }
        
        base.Clean();
    }

    /// <summary>
    /// Starts the looping feed music, places the camera at (0, 1.6, 4.5) facing back along z, and
    /// limits the viewer's yaw to 170–190 degrees, which is 10 degrees either side of that facing.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();

        GameMainController.SharedController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Feed), true);

        // Set Main Camera Position
        if (mMainCamera != null) 
        {
            mMainCamera.transform.localPosition = new Vector3 (0.0f, 1.60f, 4.5f);
            mMainCamera.transform.localEulerAngles = new Vector3(12.0f, 180.0f, 0.0f);
        }
        
        // Init FeedCameraView
        if(mFeedCameraViewer != null)
        {
            mFeedCameraViewer.SetEulerAngleYRange(170.0f, 190.0f);
        }
        
        // The scene must contain an object tagged FeedIndoor_FoodTarget, because its transform is
        // read straight away.
        GameObject foodTarget = GameObject.FindWithTag("FeedIndoor_FoodTarget");
        mFoodTargetPosition = foodTarget.transform.position;

        mIndoorBedObject = GameObject.FindWithTag("FeedIndoor_Bed");
        
        mSleepTipsObject = GameObject.Find("FeedSleepTips");
        if(mSleepTipsObject != null)
        {
            mSleepTipsController = mSleepTipsObject.GetComponent<GameSleepTipsController>();
        }

        // Starting in Idle is what lets AllowExecutiveAction and AllowClickPrompt accept input.
        this.UpdateInteractionType (FeedInteractType.Idle);
        
        // Disable Background Collider.
        if(mBackgroundRootTrans != null)
        {
            // CleanContent turns this collider back on.
            BoxCollider boxCollider = mBackgroundRootTrans.GetComponent<BoxCollider> ();
            boxCollider.enabled = false;
        }
        
        // Disable MainCamera Light.
        mMainCameraLight = mMainCamera.GetComponentInChildren<Light>();
        if(mMainCameraLight != null)
        {
            mMainCameraLight.gameObject.SetActive(false);
        }

        mAdAddFeedCount = 2;
    }
    
    /// <summary>
    /// Undoes InitContent before the base clean-up. It restores the light and the collider, removes
    /// every spawned food or gift object and any food waiting to be eaten, and removes leftover
    /// sleep particles if the scene closes mid-sleep.
    /// </summary>
    protected override void CleanContent()
    {
        // Enable MainCamera Light.
        if(mMainCameraLight != null)
        {
            mMainCameraLight.gameObject.SetActive(true);
        }

        // Enable Background Collider.
        if(mBackgroundRootTrans != null)
        {
            BoxCollider boxCollider = mBackgroundRootTrans.GetComponent<BoxCollider> ();
            boxCollider.enabled = true;
        }
        
        mFoodController.DestroyAllInteractionObjects();
        mFoodController.ClearWillEatFood();

        this.DestroySleepParticleSystem();
        
        base.CleanContent ();
    }

    /// <summary>
    /// Adding Tap and Drag to the mask is what routes those gestures to ProcessSceneTapAfterBase
    /// and ProcessSceneDragAfterBase.
    /// </summary>
    protected override void InitSceneGestureTypes ()
    {
        base.InitSceneGestureTypes ();

        mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
    }

    protected override bool AllowUITouch 
    {
        get 
        {
            return base.AllowUITouch;
        }
    }
    
    protected override bool AllowSceneTouch
    {
        get 
        {
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Hides prompts while the full-power celebration plays.
    /// </summary>
    protected override bool AllowShowPrompt
    {
        get
        {
            if(mPlayingPowerFullAnim)
            {
                return false;
            }
            return base.AllowShowPrompt;
        }
    }

    /// <summary>
    /// Feed prompts can be clicked only while no interaction is running.
    /// </summary>
    protected override bool AllowClickPrompt
    {
        get
        {
            if(CurrentIsInteractionType(FeedInteractType.Idle))
            {
                return base.AllowClickPrompt;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Lets the base handle the tap first, then ignores taps during the gift reward effect.
    /// Otherwise it raycasts from the tap through the main camera's culling mask up to its far
    /// plane and picks an action by tag, then by object name. Any other object carrying
    /// GameIndoorSceneItemData toggles as a trinket. It returns true even when nothing is hit, so
    /// the tap is always treated as consumed.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        // GameFeedSceneManagerBase
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        
        // Playing Gift Effect.
        if(this.mIsUiGiftEffectShow)
        {
            return true;
        }

        RaycastHit hit;
        Ray ray = mMainCamera.ScreenPointToRay (pTapGesture.Position);
        if (Physics.Raycast(ray, out hit, mMainCamera.farClipPlane, mMainCamera.cullingMask))
        {
            GameObject targetObject = hit.collider.gameObject;
            if(targetObject.tag == "Feed_GroundTrinket")
            {
                this.InteractGroundTrinket(targetObject);

            }
            else if(targetObject.name == "feed_floor" || targetObject.name == "Cube")
            {
                this.InteractWalk(hit.point);
            }
            else if(targetObject.name == "indoor_bed_001")
            {
                // Tapping the bed itself also plays the bed's tap clip before sleep starts.
                InteractSleep(targetObject, true);
            }
            else if(targetObject.name == this.mSleepTipsObject.name)
            {
                // Tapping the sleep tips starts the same sleep interaction without the bed's tap
                // clip.
                InteractSleep(targetObject, false);
            }
            else if(targetObject.tag == "FeedIndoor_Gift")
            {
                // Only raises the flag here. The waiting loop in ShowGiftEffect sees it on its
                // next frame and opens the gift.
                PlayObjectAudio(targetObject);
                mTapedGiftObject = true;
            }
            else
            {
                GameIndoorSceneItemData itemData = targetObject.GetComponent<GameIndoorSceneItemData>();
                if(itemData != null)
                {
                    this.OnTapSceneTrinket(targetObject, itemData);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The base result is ignored, so every drag counts as handled.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
    {
        base.ProcessSceneDragAfterBase (pDragGesture);

        return true;
    }
    
    /// <summary>
    /// After the base start, may open a pending gift automatically once the scene transition ends.
    /// </summary>
    protected override void PlayStart()
    {
        base.PlayStart ();
        
        StartCoroutine(this.CheckShowGift());
    }

    /// <summary>
    /// Returning false leaves the back event unhandled. This happens when the scene is not in
    /// ScenePlay or a gift interaction is running. Otherwise it queues the main scene and ends
    /// play.
    /// </summary>
    public override bool ProcessBackEvent ()
    {
        // GameSceneManagerBase
        if (base.ProcessBackEvent ())
        {
            return true;
        }
        
        // Is PowerLess Tip Show
        if(mSceneStatus != SceneStatus.ScenePlay)
        {
            return false;
        }
        
        if(mCurrentInteractCategory == GameFeedCategory.Gift)
        {
            return false;
        }
        
        mGameMainController.WillSwitchNextScene (GameSceneId.Main);
        this.PlayEnd ();
        
        return true;
    }
    
    /// <summary>
    /// Handles the gift and fly buttons here and passes every other button id to the base class.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool isHandled = true;

        GameButtonId btnIdentifier = pButton.ButtonId;
        switch(btnIdentifier)
        {
        case GameButtonId.Feed_Gift :
            StartFeedInteraction(GameFeedCategory.Gift);
            break;
        case GameButtonId.Scene_Fly :
            EnterGameScene(GameSceneId.FeedOutdoor);
            break;
        default :
            isHandled = false;
            break;
        }
        
        // Handle Common Button.
        if(!isHandled)
        {
            isHandled = base.ProcessButtonClick(pButton);
        }
        
        return isHandled;
    }

    /// <summary>
    /// Maps a category to an interaction type. For example, Lemon becomes EatFood and WantToShower
    /// becomes EnterScene. Categories not listed keep None. The coroutine is started but not
    /// awaited, so the call returns at once.
    /// </summary>
    protected override void StartFeedInteraction(GameFeedCategory pCategory, bool pFromDrag = false)
    {
        FeedInteractType interactType = FeedInteractType.None;
        switch(pCategory)
        {
        case GameFeedCategory.Carrot:
        case GameFeedCategory.Grape:
        case GameFeedCategory.Grass:
        case GameFeedCategory.Icecream:
        case GameFeedCategory.Water:
        case GameFeedCategory.Lemon:
        case GameFeedCategory.Lolly:
            interactType = FeedInteractType.EatFood;
            break;
        case GameFeedCategory.Gift:
            interactType = FeedInteractType.OpenGift;
            break;
        case GameFeedCategory.Sleep:
            interactType = FeedInteractType.Sleep;
            break;
        case GameFeedCategory.WantToRace:
        case GameFeedCategory.WantToHospital:
        case GameFeedCategory.WantToShower:
            interactType = FeedInteractType.EnterScene;
            break;
        case GameFeedCategory.Stroke:
            interactType = FeedInteractType.Stroke;
            break;
        }
        
        StartCoroutine(this.CheckAndStartInteraction(interactType, pCategory, pFromDrag));
    }
    
    /// <summary>
    /// Refuses to start while another start is in progress or when the same type is already active.
    /// It stops walking, hides the prompt without waiting for it, and asks
    /// CheckCategoryRemainingCount through its callback whether the category may be used. Because
    /// StartInteraction is awaited before mSwitchingCategory is cleared, the flag blocks new
    /// interactions for the whole length of the current one.
    /// </summary>
    IEnumerator CheckAndStartInteraction(FeedInteractType pInteractType, GameFeedCategory pCategory, bool pFromDrag)
    {
        if(mSwitchingCategory)
        {
            yield break;
        }
        
        mSwitchingCategory = true;
        
        if(this.CurrentIsInteractionType(pInteractType))
        {
            mSwitchingCategory = false;
            yield break;
        }
        
        // Walking must stop before the interaction takes over the character's position.
        mWalkController.StopMove(false);
        
        if(this.IsFeedPromptVisible())
        {
            StartCoroutine(this.HideFeedPrompt());
        }

        // check category remaining
        bool allowInteraction = true;
        yield return StartCoroutine(this.CheckCategoryRemainingCount(pCategory, GameStoreProductId.Dresses, (bool pResult) => {
            allowInteraction = pResult;
        }));
        if(!allowInteraction)
        {
            mSwitchingCategory = false;
            yield break;
        }

        yield return StartCoroutine(this.StartInteraction(pInteractType, pCategory, pFromDrag));

        mSwitchingCategory = false;
    }
    
    /// <summary>
    /// Sets the type first so AllowExecutiveAction rejects walk taps. It waits for any walk to
    /// finish and runs the coroutine for the type. Whatever that coroutine does, the type always
    /// goes back to Idle at the end. None and LeaveScene run nothing.
    /// </summary>
    IEnumerator StartInteraction(FeedInteractType pInteractType, GameFeedCategory pCategory, bool pFromDrag)
    {
        this.UpdateInteractionType(pInteractType);
        
        while(mWalkController.IsWalkingStatus)
        {
            yield return new WaitForEndOfFrame();
        }
        // The category panel is hidden for every category except Gift, whose interaction leaves
        // the panel up.
        if(pCategory != GameFeedCategory.Gift)
        {
            this.HideFeedCategoryPanel();
        }
        
        switch(pInteractType)
        {
        case FeedInteractType.OpenGift :
            yield return StartCoroutine(this.StartGiftInteraction());
            break;
        case FeedInteractType.EatFood :
            yield return StartCoroutine(this.StartFoodInteraction(pCategory, pFromDrag));
            break;
        case FeedInteractType.Sleep:
            yield return this.StartCoroutine(this.StartSleepInteraction());
            break;
        case FeedInteractType.EnterScene:
            yield return this.StartCoroutine(this.StartEnterSceneInteraction(pCategory));
            break;
        case FeedInteractType.Stroke:
            yield return this.StartCoroutine(this.StartStrokeInteraction());
            break;
        case FeedInteractType.LeaveScene:
            break;
        }
        
        this.UpdateInteractionType(FeedInteractType.Idle);
    }
    
    /// <summary>
    /// Walks to the SleepOrigin object, which must exist, and turns to its rotation over 0.5 s.
    /// Then it plays bed and character clips with timed audio, dims the room, loops the sleep
    /// animation for 6 s, restores colours, plays the wake-up, and walks back to the world origin.
    /// </summary>
    IEnumerator StartSleepInteraction()
    {
        mCurrentInteractCategory = GameFeedCategory.Sleep;

        if(mSleepTipsController != null)
        {
            mSleepTipsController.OnSleepStart();
        }

        // sleep interact
        mStrengthController.InteractSleepFirstTime = false;
        GameObject sleepAnimOriginObject = GameObject.Find("SleepOrigin");
        Vector3 sleepAnimOriginPosition = sleepAnimOriginObject.transform.position;
        yield return StartCoroutine(mWalkController.WaitForMoveToTarget(sleepAnimOriginPosition));
        Quaternion sleepAnimOriginRotation = sleepAnimOriginObject.transform.rotation;
        iTween.RotateTo(mCharacterRootTrans.gameObject, sleepAnimOriginRotation.eulerAngles, 0.5f);
        yield return new WaitForSeconds(0.5f);
        
        Animation bedAnim = mIndoorBedObject.GetComponent<Animation>();
        bedAnim.Play("take 001_01");

        float animGotoBedDuration = this.CalcAnimationClipLength(mData.animCharacterInteractionIdleToSleep);
        // The clip runs on its own. The audio starts 0.5 s in, and the second wait covers the rest
        // of the clip. For example, a 2.3 s clip gives waits of 0.5 s and 1.8 s.
        StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionIdleToSleep, 1.0f, false));
        yield return new WaitForSeconds(0.5f);
        this.PlayCharacterAudio(mData.animGotoBedAudioData);
        yield return new WaitForSeconds(animGotoBedDuration - 0.5f);
        
        // fade out scene
        Dictionary<MeshRenderer, Color> sceneRendererColors = new Dictionary<MeshRenderer, Color>();

        Transform rootTrans = mFeedSceneRootTrans.Find("HomePrefab");
        if(rootTrans != null)
        {
            MeshRenderer[] meshRendererArray = rootTrans.GetComponentsInChildren<MeshRenderer>();
            foreach(MeshRenderer meshRenderer in meshRendererArray)
            {
                // Stores each renderer's original _Color so it can be restored later. The dimmed
                // colour scales RGB by 0.6 and keeps alpha, so (1, 0.5, 0.2, 1) becomes (0.6, 0.3,
                // 0.12, 1) over one second.
                Color orgColor = meshRenderer.material.GetColor("_Color");
                sceneRendererColors.Add(meshRenderer, orgColor);

                float orgAlpha = orgColor.a;
                orgColor = orgColor * 0.60f;
                orgColor.a = orgAlpha;
                iTween.ColorTo(meshRenderer.gameObject, orgColor, 1.0f);
            }
        }

        this.AddSleepParticleSystem();

        // 开始睡眠
        PlayInteractionAnimationLoop(mData.animCharacterInteractionSleep);
        bedAnim.Play("take 001_02");
        
        // play sleep anim
        yield return new WaitForSeconds(6.0f);
        // Fades every saved renderer back to its own colour. Renderers destroyed during the sleep
        // are skipped by the null check.
        foreach(KeyValuePair<MeshRenderer, Color> kvp in sceneRendererColors)
        {
            MeshRenderer keyMesh = kvp.Key;
            Color orgColor = kvp.Value;
            if(keyMesh != null)
            {
                iTween.ColorTo(keyMesh.gameObject, orgColor, 1.0f);
            }            
        }

        // The looping sleep animation's audio has to be stopped explicitly.
        StopCharacterAudio(mData.animCharacterInteractionSleep.AnimAudioData.AudioResourceName);
        
        this.DestroySleepParticleSystem();

        // Runs in parallel, so strength is added 1.5 s into the wake-up.
        StartCoroutine(this.DelayAddSleepStrength());
        
        bedAnim.Play("take 001_03");
        float animSleepToEndDuration = this.CalcAnimationClipLength(mData.animCharacterInteractionSleepToEnd);
        // The wake-up clip plays on its own. The bed audio starts 1.0 s in, and the second wait
        // covers the rest of the clip.
        StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterInteractionSleepToEnd, 1.0f, true));
        yield return new WaitForSeconds(1.0f);
        this.PlayObjectAudio(mIndoorBedObject);
        yield return new WaitForSeconds(animSleepToEndDuration - 1.0f);

        // Turns the character 150 degrees from the sleep origin's facing before it walks away. For
        // example, an origin yaw of 30 becomes 180.
        sleepAnimOriginRotation.eulerAngles += new Vector3(0, 150, 0);
        mCharacterRootTrans.eulerAngles = sleepAnimOriginRotation.eulerAngles;

        yield return StartCoroutine(mWalkController.WaitForMoveToTarget(Vector3.zero));

        if(mSleepTipsController != null)
        {
            mSleepTipsController.OnSleepEnd();
        }

        mCurrentInteractCategory = GameFeedCategory.Non;
    }
    
    /// <summary>
    /// Maps the three WantTo categories to their scenes. Any other category passes GameSceneId.Non
    /// to EnterGameScene. The final yield makes this a one-frame coroutine.
    /// </summary>
    IEnumerator StartEnterSceneInteraction(GameFeedCategory pCategory)
    {
        GameSceneId sceneId = GameSceneId.Non;
        switch(pCategory)
        {
        case GameFeedCategory.WantToRace :
            sceneId = GameSceneId.Race;
            break;
        case GameFeedCategory.WantToHospital :
            sceneId = GameSceneId.Hospital;
            break;
        case GameFeedCategory.WantToShower :
            sceneId = GameSceneId.Shower;
            break;
        }
        
        EnterGameScene(sceneId);
        
        yield return null;
    }
    
    /// <summary>
    /// Waits until the drag button releases. A dragged item that never came near the character is
    /// cancelled without using up a count. Otherwise it uses one count, spawns the food, flies it
    /// in, walks the character 0.6 in front of it, plays the eat animation while strength is added,
    /// moves some foods off screen, and then destroys the food.
    /// </summary>
    IEnumerator StartFoodInteraction(GameFeedCategory pCategory, bool pFromDrag)
    {
        mCurrentInteractCategory = pCategory;
        
        Transform dragButtonTrans = GetDragButtonTrans(pCategory);
        GameFeedDragFrameButton dragingButton = dragButtonTrans.GetComponent<GameFeedDragFrameButton>();
        
        while(dragingButton.IsDragingItem)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // DragIsBreaked is set by OnDragItemUpdate when the drag comes close to the character.
        // Only such drags go on to feed.
        if(pFromDrag && !dragingButton.DragIsBreaked)
        {
            
            mCurrentInteractCategory = GameFeedCategory.Non;
            yield break;
        }
        
        mData.AddFeedRemainingCount(pCategory, -1);
        this.UpdateAllCategorysRemainingCount();
        
        mCharacterIsInteractAnimation = true;
        GameObject foodObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, pCategory);
        foodObject.tag = "FeedIndoor_Food";
        
        BoxCollider collider = foodObject.GetComponent<BoxCollider> ();
        if(collider != null)
        {
            collider.enabled = false;
        }
        
        // Reuses mDragPosition as scratch space. x becomes the character's x clamped to [-1, 1],
        // so a character at x 1.4 gives 1.0, and y is floored at 0.
        mDragPosition.x = Mathf.Clamp(mCharacterRootTrans.position.x, -1.0f, 1.0f);
        mDragPosition.y = Mathf.Max(0, mDragPosition.y);
        // Dragged food drops straight down from the drag point to the floor. Tapped food flies
        // from (3.7, 5, 3.7) above and beside the food target down onto it, over one second.
        Vector3 foodTargetPosition = pFromDrag ? new Vector3(mDragPosition.x, 0, mDragPosition.z) : mFoodTargetPosition;
        Vector3 foodSourcePosition = pFromDrag ? mDragPosition : foodTargetPosition + new Vector3(3.7f, 5.0f, 3.7f);
        foodObject.transform.position = foodSourcePosition;
        iTween.MoveTo(foodObject, iTween.Hash(
                    "position", foodTargetPosition, 
                    "time", 1.0f));
        yield return new WaitForSeconds(1.0f);
        
        // Snaps the food exactly onto the target once the one-second tween has had its time.
        foodObject.transform.position = foodTargetPosition;
        
        Vector3 walkTargetPosition = foodObject.transform.position;
        walkTargetPosition.z -= 0.6f;
        mWalkController.MoveToTarget(walkTargetPosition);
        
        while(mWalkController.IsWalkingStatus)
        {
            yield return new WaitForEndOfFrame();
        }
        
        CharacterLookAtTarget(foodObject.transform.position, true);
        TallenorRoleIdleAnimPlayerData playerData = mData.GetCharacterEatFoodAnimPlayerData(pCategory);
        
        TallenorRoleIdleAnimData eatFoodAnimData = mData.GetFoodIsEatedAnimData(pCategory);
        if(eatFoodAnimData != null)
        {
            // Turns the food to the direction pointing from the character to the food over one
            // second, before the food's eaten clip plays.
            if(FoodNeedRotateToCharacter(pCategory))
            {
                Quaternion rotation = Quaternion.LookRotation(foodObject.transform.position - mCharacterRootTrans.position);
                iTween.RotateTo(foodObject, rotation.eulerAngles, 1.0f);
            }
            
            Animation foodAnimation = foodObject.GetComponent<Animation>();
            foodAnimation.Play(eatFoodAnimData.AnimName);
        }
        
        // Strength is added over exactly the length of the eat clip, with both strength flags held
        // true until that clip has finished.
        float strengthAnimDuration = this.CalcAnimationClipLength(playerData.BasicAnimData);
        mBeginInteractAddStrength = true;
        mInteractingAddStrength = true;
        AddCategoryStrength(pCategory, strengthAnimDuration);
        yield return StartCoroutine(PlayInteractionAnimationOnce(playerData.BasicAnimData, 1.0f, true));
        mInteractingAddStrength = false;
        mBeginInteractAddStrength = false;
        
        // Grass and Water fly up and off to the left by (-4.8, 5, 0) with an ease-out. Other foods
        // stay where they are until they are destroyed.
        if(FoodNeedMoveOutScreen(pCategory))
        {
            iTween.MoveTo(foodObject, iTween.Hash(
                        "position", foodObject.transform.position + new Vector3(-4.8f, 5.0f, 0), 
                        "time", 1.0f, 
                        "easetype", iTween.EaseType.easeOutCubic));
            yield return new WaitForSeconds(1.0f);
        }
        
        mFoodController.DestroyInteractionObject(pCategory);
        
        mCurrentInteractCategory = GameFeedCategory.Non;
        mCharacterIsInteractAnimation = false;
    }
    
    /// <summary>
    /// Runs only while a gift remains, but sets and clears the shared flags either way. The count
    /// itself is used up later in ShowGiftEffect, once the box has opened.
    /// </summary>
    IEnumerator StartGiftInteraction()
    {
        mCurrentInteractCategory = GameFeedCategory.Gift;
        mCharacterIsInteractAnimation = true;
        
        if(mData.FeedHasRemainingCount(GameFeedCategory.Gift))
        {
            Vector3 giftTargetPosition = mFoodTargetPosition;
            // Keeps the gift from landing on the character. If the target is within 0.6, it shifts
            // 0.6 along x away from the character. For example, with matching y and z, a target at
            // x 0 and a character at x 0.3 gives a target at x -0.6.
            if(Vector3.Distance(giftTargetPosition, mCharacterRootTrans.position) < 0.6f)
            {
                if(giftTargetPosition.x < mCharacterRootTrans.position.x)
                {
                    giftTargetPosition.x -= 0.6f;
                }
                else
                {
                    giftTargetPosition.x += 0.6f;
                }
            }
            
            GameObject giftObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Gift);
            giftObject.tag = "FeedIndoor_Gift";
            giftObject.transform.position = giftTargetPosition + new Vector3(3.7f, 5.0f, 3.7f);
            iTween.MoveTo(giftObject, iTween.Hash(
                        "position", giftTargetPosition, 
                        "time", 1.0f));
            yield return new WaitForSeconds(1.0f);
            
            giftObject.transform.position = giftTargetPosition;
            
            Vector3 walkTargetPosition = giftObject.transform.position;
            walkTargetPosition.z -= 0.6f;
            mWalkController.MoveToTarget(walkTargetPosition);
            
            while(mWalkController.IsWalkingStatus)
            {
                yield return new WaitForEndOfFrame();
            }
            
            CharacterLookAtTarget(giftObject.transform.position, true);
            TallenorRoleIdleAnimPlayerData playerData = mData.GetCharacterEatFoodAnimPlayerData(GameFeedCategory.Gift);
            
            // The gift animation is not awaited. After 0.9 s the coroutine moves on to the opening
            // effect, which waits for a tap or the timeout.
            StartCoroutine(PlayInteractionAnimationOnce(playerData.BasicAnimData, 1.0f, true));
            yield return new WaitForSeconds(0.9f);
            
            //Play Gift Effect In UI
            yield return StartCoroutine(this.ShowGiftEffect(giftObject));
            
            if(FoodNeedMoveOutScreen(GameFeedCategory.Gift))
            {
                iTween.MoveTo(giftObject, iTween.Hash(
                            "position", giftObject.transform.position + new Vector3(-4.8f, 5.0f, 0), 
                            "time", 1.0f, 
                            "easetype", iTween.EaseType.easeOutCubic));
                yield return new WaitForSeconds(1.0f);
            }
            mFoodController.DestroyInteractionObject(GameFeedCategory.Gift);
        }
        
        mCurrentInteractCategory = GameFeedCategory.Non;
        mCharacterIsInteractAnimation = false;
    }
    
    /// <summary>
    /// mSwitchingCategory covers the whole interaction, so this is false whenever any feed
    /// interaction is starting or running.
    /// </summary>
    private bool SceneAllowInteract
    {
        get
        {
            // switch category
            if(mSwitchingCategory)
            {
                return false;
            }
            return true;
        }
    }
    
    /// <summary>
    /// Marks the drag button busy and switches off its item drag before checking whether the scene
    /// allows interaction. So when the scene is busy, the button stays disabled, and the later
    /// update and end calls return early. Otherwise it starts the category's interaction as a drag.
    /// </summary>
    protected override void OnDragItemStart(GameObject go)
    {
        if(!mAllowDragButton)
        {
            return;
        }
        
        mAllowDragButton = false;
        
        GameFeedDragFrameButton frameButton = go.GetComponent<GameFeedDragFrameButton>();
        frameButton.AllowDragItem = false;
        
        if(!this.SceneAllowInteract)
        {
            return;
        }
        
        GameFeedDragFrameButtonData itemData = (GameFeedDragFrameButtonData)frameButton.ItemData;
        StartFeedInteraction(itemData.Category, true);

        base.OnDragItemStart(go);
    }
    
    /// <summary>
    /// Only acts while the button allows dragging and is actually dragging. It projects the touch
    /// onto the food target's depth. While the drag is close to the character, it plays the scene
    /// audio on every update and marks the drag as broken, which is what lets the food be given.
    /// </summary>
    protected override void OnDragItemUpdate(GameObject go, Vector2 delta)
    {
        GameFeedDragFrameButton frameButton = go.GetComponent<GameFeedDragFrameButton>();
        if(!frameButton.AllowDragItem)
        {
            return;
        }
        
        if(!frameButton.IsDragingItem)
        {
            return;
        }
        
        Vector3 screenPoint = UICamera.currentTouch.pos;
        mDragPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, (Vector2)screenPoint, mFoodTargetPosition.z);
        
        if(this.IsDragNearCharacter())
        {
            this.PlaySceneAudio(new TallenorRoleIdleAnimAudioData("1.06", false));
            frameButton.DragIsBreaked = true;
        }
        
        // Clamping happens after the proximity test, so IsDragNearCharacter sees the unclamped x.
        mDragPosition.x = Mathf.Clamp(mDragPosition.x, -1.0f, 1.0f);
        
        base.OnDragItemUpdate(go, delta);
    }
    
    /// <summary>
    /// Re-enables drag starts before the early return, so a drag that was blocked at its start
    /// still frees the next one.
    /// </summary>
    protected override void OnDragItemEnd(GameObject go)
    {
        mAllowDragButton = true;
        GameFeedDragFrameButton frameButton = go.GetComponent<GameFeedDragFrameButton>();
        if(!frameButton.AllowDragItem)
        {
            return;
        }
        base.OnDragItemEnd(go);
    }
    
    /// <summary>
    /// Walk taps run only while Idle.
    /// </summary>
    private void InteractWalk(Vector3 pTargetPosition)
    {
        if (!AllowExecutiveAction(FeedInteractType.Walk))
        {
            return;
        }

        StartCoroutine(this.StartWalkInteraction(pTargetPosition));
    }

    private void InteractSleep(GameObject pObject, bool pPlayBedAnim)
    {
        if(pPlayBedAnim)
        {
            this.PlayBedAnimation();
        }
        this.PlayObjectAudio(pObject);
        StartFeedInteraction(GameFeedCategory.Sleep);
    }
    
    /// <summary>
    /// pType is ignored. Every action is allowed only while Idle.
    /// </summary>
    protected override bool AllowExecutiveAction(FeedInteractType pType)
    {
        if(!this.CurrentIsInteractionType(FeedInteractType.Idle))
        {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Toggles a trinket between opening and closing. When the item has no close clip, the open
    /// clip plays again, but IsOpening still flips. Objects without an Animation only play their
    /// audio.
    /// </summary>
    private void OnTapSceneTrinket(GameObject pObject, GameIndoorSceneItemData pItemDta)
    {
        Animation anim = pObject.GetComponent<Animation>();
        if(anim != null)
        {
            string animName = pItemDta.animOpenName;
            if(pItemDta.IsOpening)
            {
                if(!string.IsNullOrEmpty(pItemDta.animCloseName))
                {
                    animName = pItemDta.animCloseName;
                }
            }
            anim.Play(animName);
            
            pItemDta.IsOpening = !pItemDta.IsOpening;
        }
        
        this.PlayObjectAudio(pObject);
    }
    
    private void PlayBedAnimation()
    {
        if(mIndoorBedObject == null)
        {
            return;
        }
        
        Animation anim = mIndoorBedObject.GetComponent<Animation>();
        anim.Play("take 001_04");
    }
    
    /// <summary>
    /// Waits 1.5 s, then holds both strength flags while two seconds of sleep strength are
    /// requested. The flags stay up for 2 s when SleepShouldAddPower is true and for 1 s otherwise.
    /// </summary>
    IEnumerator DelayAddSleepStrength()
    {
        yield return new WaitForSeconds(1.5f);
        
        mBeginInteractAddStrength = true;
        mInteractingAddStrength = true;
        AddCategoryStrength(GameFeedCategory.Sleep, 2.0f);
        
        if(mStrengthController.SleepShouldAddPower)
        {
            yield return new WaitForSeconds(2.0f);
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }
        
        mInteractingAddStrength = false;
        mBeginInteractAddStrength = false;
    }

    /// <summary>
    /// Gates the sleep prompt. It is armed by CheckShowGift, used up when the prompt is shown, and
    /// armed again whenever power is back at 20 or more.
    /// </summary>
    bool mCanShowSleepPrompt;
    /// <summary>
    /// With no gift, it arms the sleep prompt at once. Otherwise it waits for the scene transition
    /// to finish, starts the gift interaction, and arms the prompt 1 s later so the prompt does not
    /// appear right at the start.
    /// </summary>
    IEnumerator CheckShowGift()
    {
        if(!mData.FeedHasRemainingCount(GameFeedCategory.Gift))
        {
            mCanShowSleepPrompt = true;
            yield break;
        }
        
        while(!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        StartFeedInteraction(GameFeedCategory.Gift);

        yield return new WaitForSeconds (1.0f);
        mCanShowSleepPrompt = true;
    }
    
    /// <summary>
    /// True for the same seven categories that StartFeedInteraction maps to EatFood.
    /// </summary>
    private bool CategoryIsFood(GameFeedCategory pCategory)
    {
        if(pCategory == GameFeedCategory.Carrot || pCategory == GameFeedCategory.Grape || 
           pCategory == GameFeedCategory.Icecream || pCategory == GameFeedCategory.Lemon ||
           pCategory == GameFeedCategory.Lolly || pCategory == GameFeedCategory.Grass ||
           pCategory == GameFeedCategory.Water)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Grass and Water are left out, so they keep their spawn rotation while being eaten.
    /// </summary>
    private bool FoodNeedRotateToCharacter(GameFeedCategory pCategory)
    {
        if(pCategory == GameFeedCategory.Carrot || pCategory == GameFeedCategory.Grape || 
           pCategory == GameFeedCategory.Icecream || pCategory == GameFeedCategory.Lemon ||
           pCategory == GameFeedCategory.Lolly
           )
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Includes Gift, so the same off-screen move runs after a gift has been opened.
    /// </summary>
    private bool FoodNeedMoveOutScreen(GameFeedCategory pCategory)
    {
        if(pCategory == GameFeedCategory.Grass ||
           pCategory == GameFeedCategory.Water ||
           pCategory == GameFeedCategory.Gift)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Logs an error and keeps the existing system instead of adding a second one. With no prefab
    /// assigned, it does nothing. Otherwise it adds the effect as a child of the character at local
    /// (0, 1.5, 2.5).
    /// </summary>
    private void AddSleepParticleSystem()
    {
        if(mSleepParticleSystem != null)
        {
            Debug.LogError("Sleep ParticleSystem is existed.");
            return;
        }
        
        if(sleepParticleSystemPrefab == null)
        {
            return;
        }
        
        GameObject instantiateObj = TallenorGlobalDefs.AddChild (mCharacterRootTrans.gameObject, null, sleepParticleSystemPrefab);
        instantiateObj.transform.localPosition = new Vector3(0.0f, 1.5f, 2.5f);
        mSleepParticleSystem = instantiateObj.GetComponent<ParticleSystem> ();
        mSleepParticleSystem.Play();
    }
    
    private void DestroySleepParticleSystem()
    {
        if(mSleepParticleSystem != null)
        {
            mSleepParticleSystem.Stop();
            Destroy(mSleepParticleSystem.gameObject);
            mSleepParticleSystem = null;
        }
    }
    
    /// <summary>
    /// Near means within 0.30 on x, or both past x 1.0. The second case covers a character standing
    /// beyond the edge. For example, a character at 1.6 and a drag at 1.2 differ by 0.4, yet they
    /// still count as near.
    /// </summary>
    private bool IsDragNearCharacter()
    {
        if(Mathf.Abs(mDragPosition.x - mCharacterRootTrans.position.x) < 0.30f)
        {
            return true;
        }
        
        if(mCharacterRootTrans.position.x > 1.0f && mDragPosition.x > 1.0f)
        {
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Shows the fly tip over the gift the first time only, remembered through PlayerPrefs. It
    /// loops the box's idle clip until a tap or the timeout, then opens the box, uses up one gift,
    /// draws a reward category and count, and animates the reward into the category button. It adds
    /// the reward count only after that animation.
    /// </summary>
    IEnumerator ShowGiftEffect(GameObject pGiftObject)
    {
        int openGiftTipsShowed = PlayerPrefs.GetInt("OpenGiftTipsShowed", 0);
        if(mFlyTipsObject != null && openGiftTipsShowed == 0)
        {
            PlayerPrefs.SetInt("OpenGiftTipsShowed", 1);
            
            // Converts the gift's world position to a screen point and then into the UI camera's
            // world space, then raises it 90 local units above the gift.
            Vector3 screenPosition = mMainCamera.WorldToScreenPoint(pGiftObject.transform.position);
            screenPosition.z = 0;
            Camera uiCamera = NGUITools.FindCameraForLayer(mFlyTipsObject.layer);
            mFlyTipsObject.transform.position = uiCamera.ScreenToWorldPoint(screenPosition);
            mFlyTipsObject.transform.localPosition += new Vector3(0.0f, 90.0f, 0.0f);
            mFlyTipsObject.SetActive(true);
        }
        
        // opening time
        Animation boxAnimation = pGiftObject.GetComponent<Animation>();
        boxAnimation.Play("indoor_box_003_01");
        
        mTapedGiftObject = false;
        float animTime = 0;
        float passedTime = 0;
        bool hasExpandedCollider = false;
        // The flag is checked before each frame's wait, so a tap between frames ends the loop on
        // the next pass.
        while(true)
        {
            if(mTapedGiftObject)
            {
                break;
            }
            
            yield return new WaitForEndOfFrame();
            
            animTime += Time.deltaTime;
            // Replays the idle clip every 4 seconds of waiting.
            if(animTime > 4)
            { 
                animTime = 0;
                boxAnimation.Play("indoor_box_003_01");
            }
            
            // expand box trigger collider
            passedTime += Time.deltaTime;
            // After 3 s, the collider is made 20 times wider and taller and 3 times deeper, once
            // only, so a rough tap near the box still hits it.
            if(passedTime > 3.0f && !hasExpandedCollider)
            {
                hasExpandedCollider = true;
                
                BoxCollider boxCollider = pGiftObject.GetComponent<BoxCollider> ();
                if(boxCollider != null)
                {
                    Vector3 boxColliderSize = boxCollider.size;
                    boxColliderSize.x *= 20.0f;; 
                    boxColliderSize.y *= 20.0f; 
                    boxColliderSize.z *= 3.0f; 
                    boxCollider.size = boxColliderSize;
                }
            }
            
            // auto finish
            if(passedTime > 10.0f)
            {
                mTapedGiftObject = true;
            }
        }
        mTapedGiftObject = false;
        
        // disappear fly tips
        if(mFlyTipsObject != null)
        {
            mFlyTipsObject.SetActive(false);
        }
        
        // The opening effect is parented to the UI object named "Anchor (Bottom)".
        GameObject bottomAnchorObject = GameObject.Find("Anchor (Bottom)");
        Transform openGiftEffectTrans = AddDynamicChildObject<Transform>(bottomAnchorObject, openGiftEffectPrefab);
        
        mData.AddFeedRemainingCount(GameFeedCategory.Gift, -1);
        this.UpdateCategroyRemainingCount(GameFeedCategory.Gift);
        
        boxAnimation.Play("indoor_box_003_02");
        yield return new WaitForSeconds(boxAnimation.GetClip("indoor_box_003_02").length);
        
        // hide FeedGift object
        mIsUiGiftEffectShow = true;
        // Candidates are the five foods minus the last reward. With an empty history, removal
        // finds nothing and all five stay in the list.
        List<GameFeedCategory> randomableCategory = new List<GameFeedCategory>();
        randomableCategory.Add(GameFeedCategory.Carrot);
        randomableCategory.Add(GameFeedCategory.Grape);
        randomableCategory.Add(GameFeedCategory.Icecream);
        randomableCategory.Add(GameFeedCategory.Lemon);
        randomableCategory.Add(GameFeedCategory.Lolly);
        
        randomableCategory.Remove(mLastGiftCategory);
        
        
        GameFeedCategory giftCategory = mStrengthController.GenerateRandomCategory(randomableCategory);
        mLastGiftCategory = giftCategory;
        Transform uiWillAddCategoryTrans = GetDragButtonTrans(giftCategory);
        Debug.Log("[Feed] RandomGift : " + giftCategory);
        
        Vector3 giftWorldPos = pGiftObject.transform.position + new Vector3(0.05f, 0.15f, 0.32f);
        Vector3 giftScreenPos = mMainCamera.WorldToScreenPoint(giftWorldPos);
        giftScreenPos.z = 0;
        Camera uicamera = NGUITools.FindCameraForLayer(mUiPromptPanel.gameObject.layer);
        Vector3 giftUiScenePos = uicamera.ScreenToWorldPoint(giftScreenPos);
        GameObject giftEffectObj = TallenorGlobalDefs.AddChild(mUiPromptPanel, null, uiGiftEffectPrefab);
        giftEffectObj.transform.position = giftUiScenePos;
        
        // The integer Random.Range excludes its maximum, so the reward is 1 or 2 items.
        int willAddFoodCount = Random.Range(1, 3); //randomly give count
        GameFeedGiftEffect giftEffect = giftEffectObj.GetComponent<GameFeedGiftEffect>();
        giftEffect.GiftCategory = giftCategory;
        giftEffect.UiCategoryButtonTrans = uiWillAddCategoryTrans;
        giftEffect.WillAddFoodCount = willAddFoodCount;
        giftEffect.autoDisappear = true;
        giftEffect.showGrayBackground = false;
        giftEffect.playAudioEffect = false;
        
        // check and add to category view.
        GameDragViewArrowButton upButton = null, downButton = null;
        
        // Picks the arrow buttons by lower-cased name. A name containing "up" is tested first. The
        // view then scrolls toward whichever page grid holds the reward's button.
        GameDragViewArrowButton[] arrowBtns = mUiCategoryPanel.GetComponentsInChildren<GameDragViewArrowButton>();
        foreach(GameDragViewArrowButton arrowBtn in arrowBtns)
        {
            string btnName = arrowBtn.name.ToLower();
            if(btnName.Contains("up"))
            {
                upButton = arrowBtn;
            }
            else if(btnName.Contains("down"))
            {
                downButton = arrowBtn;
            }
        }
        if(NGUITools.IsChild(mPage1Grid.transform, uiWillAddCategoryTrans))
        {
            upButton.Move();
        }
        else if(NGUITools.IsChild(mPage2Grid.transform, uiWillAddCategoryTrans))
        {
            downButton.Move();
        }
        
        // Polls each frame until the reward effect reports it is hidden. The stars animation runs
        // before the count is added, so the label changes only after the visuals finish.
        while(!giftEffect.IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }
        
        yield return StartCoroutine(this.ShowAddStrengthStar(uiWillAddCategoryTrans, giftEffect.WillAddFoodCount, Vector3.zero));
        
        mData.AddFeedRemainingCount(giftCategory, willAddFoodCount);
        this.UpdateCategroyRemainingCount(giftCategory);
        
        this.RemoveDynamicChildObject(openGiftEffectTrans.gameObject);
        Destroy(giftEffectObj);

        mIsUiGiftEffectShow = false;
    }
    
    /// <summary>
    /// Gift has its own label on the gift button. Every other category is updated by the base
    /// class.
    /// </summary>
    protected override void UpdateCategroyRemainingCount(GameFeedCategory pCategory)
    {
        if(pCategory == GameFeedCategory.Gift)
        {
            this.UpdateGiftRemainingCount();
        }
        else
        {
            base.UpdateCategroyRemainingCount(pCategory);
        }
    }

    /// <summary>
    /// Counts above 99, including int.MaxValue, show as "99+", so 150 shows as "99+". The button's
    /// tween plays while at least one gift remains and is disabled at zero.
    /// </summary>
    private void UpdateGiftRemainingCount()
    {
        if (mGiftCountLabel != null)
        {
            int count = mData.FeedRemainingCount(GameFeedCategory.Gift);
            string countString = (count == int.MaxValue || count > 99) ? "99+" : count.ToString ();
            this.mGiftCountLabel.text = countString;

            int showTween = count > 0 ? 1 : 0;
            UITweener tweener =  mGiftButtonObject.GetComponent<UITweener>();
            if(showTween != 0)
            {
                tweener.enabled = true;
                tweener.PlayForward();
            }
            else
            {
                tweener.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// The base update does not cover the gift button, so it is refreshed here as well.
    /// </summary>
    protected override void UpdateAllCategorysRemainingCount()
    {
        base.UpdateAllCategorysRemainingCount ();
        
        this.UpdateCategroyRemainingCount(GameFeedCategory.Gift);
    }
    
    /// <summary>
    /// At full power, it lights the slider. While Idle, it adds the full-strength effect once,
    /// starts the power-full tip once, and plays the happy jump once per full-power episode,
    /// stopping any walk first. Below full, it turns the light off, removes the effect and re-arms
    /// the jump. Separately, power under 20 shows the sleep prompt once, provided the character is
    /// not walking and prompts are allowed and none is visible.
    /// </summary>
    protected override void OnCharacterPowerChanged()
    {
        base.OnCharacterPowerChanged();
        
        if(mStrengthController.IsCharacterPowerFull)
        {
            this.ActiveStrengthSliderLightEffect(mPowerSliderLightEffect, true);
            if(CurrentIsInteractionType(FeedInteractType.Idle))
            {
                if(mfullStrengthEffectTrans == null)
                {
                    mfullStrengthEffectTrans = AddDynamicChildObject<Transform>(mCharacterRootTrans.gameObject, fullStrengthEffectPrefab);
                }
                
                if(!mPowerFullTipShow)
                {
                    StartCoroutine(this.ShowPowerFullTip());
                }
                
                if(!mPlayingPowerFullAnim)
                {
                    PlaySceneAudio(mData.animFullStrengthAudioData);
                    mPlayingPowerFullAnim = true;
                    mWalkController.StopMove(true);
                    StartCoroutine(PlayInteractionAnimationOnce(mData.animCharacterHappyJump, 1.0f, false));
                    if(!mCharacterIsInteractAnimation)
                    {
                        // Turns the idle animation player back on only when no food or gift
                        // animation owns the character.
                        mCharacterAnimationPlayer.enabled = true;
                        mCharacterAnimationPlayer.SwitchAnimation(true);
                    }
                }
            }
        }
        else
        {
            this.ActiveStrengthSliderLightEffect(mPowerSliderLightEffect, false);
            
            if(mfullStrengthEffectTrans != null)
            {
                StartCoroutine(DestroyFullStrengthParticleSystemObject());
            }
            
            mPlayingPowerFullAnim = false;
        }
        
        // check sleep tips
        if(mStrengthController.CurrentPowerValue < 20.0f)
        {
            if(mCanShowSleepPrompt && !mWalkController.IsWalkingStatus && AllowShowPrompt && !IsFeedPromptVisible())
            {
                mCanShowSleepPrompt = false;
                StartCoroutine(ShowFeedPrompt(GameFeedCategory.Sleep));
            }
        }
        else
        {
            mCanShowSleepPrompt = true;
        }
    }
    
    /// <summary>
    /// Waits 2 s, then shows the power-less tip aimed at this scene and polls each frame until it
    /// closes. If the player chose to move on, it enters the race scene.
    /// </summary>
    IEnumerator ShowPowerFullTip()
    {
        mPowerFullTipShow = true;
        
        yield return new WaitForSeconds(2.0f);
        mGameMainController.PowerLessTipTargetId = GameSceneId.FeedIndoor;
        yield return StartCoroutine(mGameMainController.ShowOrHidePowerLessTip(true, true));

        while(mGameMainController.IsPowerLessTipShow)
        {
            yield return new WaitForEndOfFrame();
        }
        
        if(mGameMainController.ShouldGoNewScene)
        {
            EnterGameScene(GameSceneId.Race);
        }
    }
    
    protected override void ShowFeedCategoryPanel()
    {
        base.ShowFeedCategoryPanel();
    }
        
    override protected void HideFeedCategoryPanel()
    {
        base.HideFeedCategoryPanel();
    }
    
    /// <summary>
    /// Sleep tips may show only while the sleep prompt is up, and OnFeedPromptWillHide turns them
    /// off again.
    /// </summary>
    protected override void OnFeedPromptWillShow (GameFeedCategory pCategory)
    {
        base.OnFeedPromptWillShow (pCategory);
        
        if(pCategory == GameFeedCategory.Sleep && mSleepTipsController != null)
        {
            mSleepTipsController.AllowShowTips = true;
        }
    }
    
    protected override void OnFeedPromptWillHide (GameFeedCategory pCategory)
    {
        base.OnFeedPromptWillHide (pCategory);
        
        if(pCategory == GameFeedCategory.Sleep && mSleepTipsController != null)
        {
            mSleepTipsController.AllowShowTips = false;
        }
    }
}
