using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using UnityEngine;

/// <summary>
/// 装扮场景 - 场景控制器.
/// </summary>
public class GameDressSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Scene play state. None holds before PlayStart and after PlayEnd. DressPlay is the idle state
    /// in which AllowSceneTouch and AllowUITouch can pass. DressPrepare, DressIconPrepare and
    /// DressSkinSwitch are waiting states that PlayUpdate polls until their assets are ready, and
    /// each then ends in ResumeDressPlayStatus.
    /// </summary>
    private enum PlayStatus
    {
        None,
        DressPrepare,
        DressIconPrepare,
        DressPlay,
        DressSkinSwitch,
    }

    /// <summary>
    /// Written by step switching, the click and tap handlers and PlayEnd; read by PlayUpdate, the
    /// two touch gates and ProcessBackEvent.
    /// </summary>
    private PlayStatus mPlayStatus;

    /// <summary>
    /// mData and the three controllers below are shared instances fetched in Init;
    /// mCharacterAnimationPlayer is taken from the character in the MainController setter instead.
    /// </summary>
    private GameData mData;
    private TallenorDressController mDressController;
    private TallenorDressAssetManager mDressAssetManager;
    private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
    private GameDressColorController mDressColorController;

    /// <summary>
    /// Resource name of the device-matched atlas that InitUI loads and hands to every UI sprite
    /// without an atlas and to each category button.
    /// </summary>
    public string needMatchedUIAtlasResourceName = "uiatlas_makeup_dressup";
    public string backgroundResourceName;

    /// <summary>
    /// Background texture made in InitBackground and destroyed in CleanBackground; its transform is
    /// also kept in mBackgroundTrans for the edge math.
    /// </summary>
    private UITexture mBackground;
    private Transform mBackgroundTrans;
    private UIAtlas mNeedMatchedUIAtlas;

    /// <summary>
    /// Prefab cloned once per available UI category when the category grid is rebuilt.
    /// </summary>
    public GameObject uiCategoryButtonObjectPrefab;
    private TallenorUITransitionPlayer mUiDressCategoryTransition;
    private UIPanel mUiDressCategoryPanel;
    private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;
    /// <summary>
    /// Set by UpdateDressPanel. When true, hiding the icon panel also hides the category panel, and
    /// PlayUpdate waits for both to be hidden, rebuilds the category buttons and shows that panel
    /// first.
    /// </summary>
    private bool mUICategoryPanelShouldReload;
    /// <summary>
    /// Set by SelectDressIconCategoryItemIcon so that, when no reload happens, PlayUpdate only
    /// moves the highlight to mCurrUICategoryData instead of rebuilding the category buttons.
    /// </summary>
    private bool mUICategoryPanelShouldRefresh;
    /// <summary>
    /// Starting local Y of the category panel, captured in InitUI; SwitchDressUiCategoryButtons
    /// returns the panel to it so a rebuilt list starts unscrolled.
    /// </summary>
    private float mUiDressCategoryPanelOriginPosY;

    /// <summary>
    /// Prefab for each item icon; the next prefab is the single clear button added ahead of the
    /// icons in categories that allow clearing.
    /// </summary>
    public GameObject uiIconItemObjectPrefab;
    public GameObject uiIconClearItemObjectPrefab;
    private TallenorUITransitionPlayer mUiDressIconTransition;
    private UIPanel mUiDressIconPanel;
    /// <summary>
    /// Starting local Y of the icon panel, restored after each icon rebuild before any new-category
    /// offset is applied.
    /// </summary>
    private float mUiDressIconPanelOriginPosY;

    /// <summary>
    /// Drag state. mIsDragRotating is fixed when a drag starts. mHitPointPos is the world point
    /// under the finger at the content root's depth, with x pinned to the root's x, and
    /// mHitPointOffset is that point minus the root position; drags keep the offset, pinches
    /// rescale it.
    /// </summary>
    private bool mIsDragRotating;
    private Vector3 mHitPointPos;
    private Vector3 mHitPointOffset;

    /// <summary>
    /// mBackgroundEdgeRatio places the guarded edge lines at that fraction of the background's half
    /// height. The two screen Y values are measured once in InitBackground and act as fixed limits
    /// for FitToBackgroundEdges.
    /// </summary>
    private float mBackgroundEdgeRatio;
    private float mBackgroundUpperEdgeScreenPosY;
    private float mBackgroundLowerEdgeScreenPosY;

    /// <summary>
    /// -1 before the first step and after PlayEnd. mDressUICategoryStepDatas has one slot per step
    /// order and is filled as steps are entered; mCurrUICategoryData is the category whose icons
    /// are shown.
    /// </summary>
    private int mCurrDressUICategoryStepIndex;
    private GameDressUICategoryStepData[] mDressUICategoryStepDatas;
    private TallenorUIDressCategoryData mCurrUICategoryData;

    public GameObject UnlockEffectObjectPrefab;
    /// <summary>
    /// Turned off while the scene runs so it does not re-aim the character root, and turned back on
    /// in CleanContent.
    /// </summary>
    private WindowAutoYaw mCharacterAutoYaw;

    /// <summary>
    /// After the base assignment, caches the character's idle animation player once
    /// mGameMainController is set; UpdateIdleAnimation relies on this field.
    /// </summary>
    public override ITallenorSceneManagerController MainController
    {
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
    /// Caches shared controllers and data. CopyDressStartPrepared stays false until PlayStart sets
    /// it to true.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        mDressController = TallenorDressController.SharedController;
        mDressAssetManager = TallenorDressAssetManager.SharedManager;
        mGameMainController.CopyDressStartPrepared = false;
        mData = GameData.SharedData;
        mDressColorController = GameDressColorController.SharedController;
    }

    /// <summary>
    /// The scene is not ready to initialise until the dress controller reports all basic dress
    /// assets prepared; only then is the base condition consulted.
    /// </summary>
    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            if (!mDressController.AllBasicDressPrepareIsReady)
            {
                return false;
            }
            return base.IsSceneReadyForInitialization;
        }
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        // Adds UI, content and background to the element flags gathered by the base, matching the
        // Init and Clean overrides that follow.
        mOwnedSceneElementTypes |=
        TallenorSceneManagerBase.SceneElementType.UI |
        TallenorSceneManagerBase.SceneElementType.Content |
        TallenorSceneManagerBase.SceneElementType.Background;
    }
    #region Background Init & Clean
    protected override void InitBackgroundDistance()
    {
        base.InitBackgroundDistance();
        // Brings the background closer by a factor of 1.5: a base distance of 15 becomes 10.
        mBackgroundDistance /= 1.5f;
    }

    /// <summary>
    /// Creates the background texture, widened to 1.2 times on x and shifted right by 0.1, then
    /// records the screen Y of an upper and a lower edge line that FitToBackgroundEdges later holds
    /// the content against.
    /// </summary>
    protected override void InitBackground()
    {
        base.InitBackground();

        mBackground = GenerateBackgroundUiTexture(new Vector3(1.2f, 1, 1), pTextureResName: backgroundResourceName);
        mBackground.transform.localScale = new Vector3(1.2f, 1.0f, 1f);
        TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground);

        mBackgroundTrans = mBackground.transform;
        mBackgroundTrans.localPosition = new Vector3(0.1f, 0f, 0f); // 局部移动背景
        // With 0.9 the guarded lines sit inside the texture, at 90 percent of its half height from
        // the centre.
        mBackgroundEdgeRatio = 0.9f;
        // Half of the guarded height in local units: a texture 1000 high at y scale 1 gives 1 *
        // 1000 * 0.9 / 2 = 450 above and below the centre.
        float offsetY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
        Vector3 backgroundUpperEdgeScreenPos = mBackgroundTrans.localPosition;
        backgroundUpperEdgeScreenPos.y += offsetY;
        // The local point goes to world space through the background root, then to screen space
        // through the main camera; only the screen Y is kept.
        backgroundUpperEdgeScreenPos = mBackgroundRootTrans.TransformPoint(backgroundUpperEdgeScreenPos);
        mBackgroundUpperEdgeScreenPosY = mMainCamera.WorldToScreenPoint(backgroundUpperEdgeScreenPos).y;
        Vector3 backgroundLowerEdgeScreenPos = mBackgroundTrans.localPosition;
        backgroundLowerEdgeScreenPos.y -= offsetY;
        backgroundLowerEdgeScreenPos = mBackgroundRootTrans.TransformPoint(backgroundLowerEdgeScreenPos);
        mBackgroundLowerEdgeScreenPosY = mMainCamera.WorldToScreenPoint(backgroundLowerEdgeScreenPos).y;
    }

    /// <summary>
    /// Destroys the background made in InitBackground and drops the reference before the base
    /// cleanup runs.
    /// </summary>
    protected override void CleanBackground()
    {
        if (mBackground != null)
        {
            UnityEngine.Object.Destroy(mBackground.gameObject);
            mBackground = null;
        }
        base.CleanBackground();
    }
    #endregion

    #region Content Init & Clean
    /// <summary>
    /// Shows the character, refreshes its style items, stops the idle animation and disables auto
    /// yaw, then poses the character for dressing: root shrunk and shifted, body turned, shadow
    /// enlarged. mPlayStatus starts at None so no touch is accepted until PlayStart enters the
    /// first step.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();
        mPlayStatus = PlayStatus.None;

        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        mDressController.UpdateStyleItems();
        mDressController.StopCharacterIdleAnimation();

        if (mCharacterRootTrans != null)
        {
            mCharacterAutoYaw = mCharacterRootTrans.GetComponent<WindowAutoYaw>();
            if (mCharacterAutoYaw != null)
            {
                mCharacterAutoYaw.enabled = false;
            }

            mCharacterRootTrans.transform.localPosition = new Vector3(0.04f, 0.02f, 0); // 局部移动角色
            // Uniform 0.35 scale; CleanContent restores the root to scale one and position zero.
            mCharacterRootTrans.transform.localScale = Vector3.one * 0.35f;
        }

        if (mCharacterTrans != null)
        {
            // Initial yaw of the body; drag rotation and FocusSceneContent later change this same
            // local Y angle.
            mCharacterTrans.transform.localEulerAngles = new Vector3(0, 30, 0);
        }
        
        TallenorSceneObjectShadow shadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
        if (shadow != null)
        {
            shadow.transform.localScale = new Vector3(2f, 3f, 2f);
        }
    }

    /// <summary>
    /// Undoes InitContent: stops the idle animation, hides character and root, resets the root's
    /// position and scale and re-enables auto yaw before the base cleanup.
    /// </summary>
    protected override void CleanContent()
    {
        if (mDressController != null)
        {
            mDressController.StopCharacterIdleAnimation(true);
        }

        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
        }

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);
            mCharacterRootTrans.transform.localPosition = Vector3.zero;
            mCharacterRootTrans.transform.localScale = Vector3.one;
        }
        
        if (mCharacterAutoYaw != null)
        {
            mCharacterAutoYaw.enabled = true;
        }
        
        base.CleanContent();
    }
    #endregion

    #region UI Init & Clean
    /// <summary>
    /// Loads the device-matched atlas, finds the two panels by tag and hooks their transition
    /// events, replaces the icon panel's slide coroutines, wires the static buttons, sets gesture
    /// prompts and starts the color controller with its slider hidden.
    /// </summary>
    protected override void InitUI()
    {
        base.InitUI();

        mUiRootTrans.gameObject.name = "UI Root (2D) - Dress";

        mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);

        // Includes inactive children; only sprites with no atlas receive the loaded one, so
        // sprites already bound keep their own.
        UISprite[] Sprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
        if (Sprites != null && Sprites.Length > 0)
        {
            foreach (UISprite item in Sprites)
            {
                if (item.atlas == null)
                    item.atlas = mNeedMatchedUIAtlas;
            }
        }

        // 面板 - 衣服类别
        GameObject uiPanelDressCategoryRoot = GameObject.FindWithTag("UIPanel_DressCategory");
        mUiDressCategoryPanel = uiPanelDressCategoryRoot.GetComponent<UIPanel>();
        mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;
        // The transition player may sit on the tagged object or an ancestor, so FindInParents is
        // used; the icon panel instead takes it from its tagged object directly.
        mUiDressCategoryTransition = uiPanelDressCategoryRoot.FindInParents<TallenorUITransitionPlayer>();
        // OnDressCategoryPanelAppeared chains the icon panel's appearance after a category reload.
        mUiDressCategoryTransition.onUIAppeared += OnDressCategoryPanelAppeared;
        mUiDressCategoryTransition.onUIDisappeared += OnDressCategoryPanelDisappeared;
        // When present, the evade component is set to act horizontally only and on the content
        // root.
        GameSceneContentAutoEvade contentAvoid = mUiDressCategoryTransition.GetComponent<GameSceneContentAutoEvade>();
        if (contentAvoid != null) {
            contentAvoid.evadedHorizontally = true;
            contentAvoid.evadedVertically = false;
            contentAvoid.EvadedRootTrans = mContentRootTrans;
        }

        // 面板 - 衣服图标
        GameObject uiPanelDressIconRoot = GameObject.FindWithTag("UIPanel_DressIcon");
        mUiDressIconPanel = uiPanelDressIconRoot.GetComponentInChildren<UIPanel>();
        mUiDressIconPanelOriginPosY = mUiDressIconPanel.transform.localPosition.y;
        mUiDressIconTransition = uiPanelDressIconRoot.GetComponent<TallenorUITransitionPlayer>();
        mUiDressIconTransition.onUIAppeared += OnDressIconPanelAppeared;
        mUiDressIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
        // The icon panel slides with the spring coroutines DressIconPanelAppear and
        // DressIconPanelDisappear instead of its default transition.
        mUiDressIconTransition.appearCoroutneFunc = DressIconPanelAppear;
        mUiDressIconTransition.disappearCoroutneFunc = DressIconPanelDisappear;

        // Button click sounds are switched on or off once here from the current music setting.
        bool musicIsOn = mMainController.MusicIsOn;
        GameUISpriteIDButton[] uiSpriteIDButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton item in uiSpriteIDButtons)
        {
            item.onWidgetClicked += OnSpriteButtonClicked;
            item.onWidgetPressed += OnSpriteButtonPressed;
            UIPlaySound soundPlayCtrl = item.GetComponent<UIPlaySound>();
            if (soundPlayCtrl != null)
            {
                soundPlayCtrl.enabled = musicIsOn;
            }
        }
        GameUISwitchSpriteIDButton[] uiSwitchSpriteIDButtons = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
        foreach (GameUISwitchSpriteIDButton item in uiSwitchSpriteIDButtons)
        {
            item.onWidgetClicked += OnSwitchSpriteButtonClicked;
            item.onWidgetPressed += OnSwitchSpriteButtonPressed;
            UIPlaySound soundPlayCtrl = item.GetComponent<UIPlaySound>();
            if (soundPlayCtrl != null)
            {
                soundPlayCtrl.enabled = musicIsOn;
            }
        }

        // Resets gesture prompt icons for drag and pinch; the drag and pinch handlers report each
        // use when the gesture ends.
        mGameMainController.GesturePromptResetIcons(SceneId, new TallenorGestureType[] { TallenorGestureType.Drag, TallenorGestureType.Pinch });

        // The slider starts hidden and is shown only by EnableDressColorSlider for a dressed item
        // whose category supports color change.
        mDressColorController.Init();
        {
            DisableDressColorSlider();
        }
    }

    /// <summary>
    /// Calling the two rebuild methods without category data destroys every icon and category
    /// button, and the icon call also releases the bundle data those icons held. The category call
    /// rebuilds nothing only while the step index is out of range, such as the -1 left by PlayEnd.
    /// </summary>
    protected override void CleanUI()
    {
        if (mUiDressIconPanel != null)
        {
            SwitchUiDressIconButtons(mUiDressIconPanel);
            mUiDressIconPanel = null;
        }
        if (mUiDressCategoryPanel != null)
        {
            SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
            mUiDressCategoryPanel = null;
        }
        base.CleanUI();
    }
    #endregion

    protected override bool IsSceneReadyForExit
    {
        get
        {
            if (!base.IsSceneReadyForExit)
            {
                return false;
            }
            // Exit also waits for both panel transitions to finish hiding; PlayEnd starts that by
            // hiding the icon panel with a category reload.
            return mUiDressIconTransition.IsHided && mUiDressCategoryTransition.IsHided;
        }
    }

    protected override void ProcessWhenSceneInited()
    {
        base.ProcessWhenSceneInited();
    }

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
    }

    /// <summary>
    /// Marks the dressing as prepared, starts the dress-up music and, from index -1, advances to
    /// the first step that has any icon to show.
    /// </summary>
    protected override void PlayStart()
    {
        base.PlayStart();

        mGameMainController.CopyDressStartPrepared = true;
        GameMainController.SharedController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Dressup));
        mCurrDressUICategoryStepIndex = -1;
        SwitchDressUICategoryStep(true);
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // Only the three waiting states do work here; DressPlay and None fall to the default.
        switch (mPlayStatus)
        {
            // Waits until the category's icon atlases are loaded, the category panel is hidden
            // when a reload is pending, and the icon panel is hidden; the checks run again every
            // frame until all three hold.
            case PlayStatus.DressIconPrepare:
                if (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData)) { break; }
                if (mUICategoryPanelShouldReload && !mUiDressCategoryTransition.IsHided) { break; }
                if (!mUiDressIconTransition.IsHided) { break; }

                // Icons are rebuilt while their panel is hidden. On reload the category panel is
                // rebuilt and shown and the icon panel follows through
                // OnDressCategoryPanelAppeared; otherwise only the highlight moves, if asked, and
                // the icon panel is shown directly.
                SwitchUiDressIconButtons(mUiDressIconPanel, mCurrUICategoryData);
                if (mUICategoryPanelShouldReload)
                {
                    SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
                    mUiDressCategoryTransition.Appear();

                    mUICategoryPanelShouldReload = false;
                    mUICategoryPanelShouldRefresh = false;
                }
                else
                {
                    if (mUICategoryPanelShouldRefresh)
                    {
                        RefreshCategoryItems();
                        mUICategoryPanelShouldRefresh = false;
                    }
                    mUiDressIconTransition.Appear();
                }
                // Status goes back to DressPlay at once while the panels may still be sliding in;
                // the category and icon click handlers also check IsShowed.
                EnableDressColorSlider(); 
                AutoFocusSceneContent();
                ResumeDressPlayStatus();
                break;
            // Waits until AllWillAddedStyleItemsIsReady, then applies the pending style change,
            // asks for unused assets to be freed, refreshes the color slider and reopens touch.
            case PlayStatus.DressPrepare:
                if (!mDressController.AllWillAddedStyleItemsIsReady) { break; }

                mDressController.UpdateStyleItems(true, false);
                mGameMainController.RequestCleanAssets();
                EnableDressColorSlider();
                ResumeDressPlayStatus();
                break;
            // Same pattern for a skin change prepared by PrepareSwitchSkin.
            case PlayStatus.DressSkinSwitch:
                if (mDressController.AllWillSwitchSkinItemsIsReady)
                {
                    mDressController.UpdateDressSkin();
                    mGameMainController.RequestCleanAssets();
                    EnableDressColorSlider();
                    ResumeDressPlayStatus();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets step and category, then hides the icon panel with a category reload so both panels
    /// hide, which IsSceneReadyForExit waits for, before the base ends play.
    /// </summary>
    protected override void PlayEnd()
    {
        mCurrDressUICategoryStepIndex = -1;
        mCurrUICategoryData = null;
        mPlayStatus = PlayStatus.None;
        UpdateDressPanel(true);
        base.PlayEnd();
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Adds tap, drag and pinch to the gestures the base accepts; the three
        // ProcessScene...AfterBase overrides handle them.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }

    /// <summary>
    /// Scene gestures pass only in DressPlay, with no store product being processed and no color
    /// slider drag in progress, and then only if the base also allows them.
    /// </summary>
    protected override bool AllowSceneTouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.DressPlay || mStoreProductInfoIsProcessing)
            {
                return false;
            }
            if (mDressColorController.IsSlideringBlock)
            {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }
    /// <summary>
    /// Finds which color-changeable garment was tapped. Each dressed renderer whose category
    /// supports color change gets a MeshCollider holding a mesh baked from its current pose, the
    /// character's capsule collider is turned off so the ray can reach those meshes, the pick runs,
    /// and colliders added here are removed. A different garment selects its category and icon; a
    /// tap on the background root refocuses the content to its default framing.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture)) { return true; }

        // The meshes are baked with the content root at scale one; the original scale is put back
        // before picking.
        Vector3 originalLocalScale = mContentRootTrans.localScale;
        mContentRootTrans.localScale = Vector3.one;

        List<MeshCollider> bakedMeshColliders = new List<MeshCollider>();
        foreach (var item in mDressController.mDressedSytleItemLinkedRenderers)
        {
            string linkItemName = item.Key;
            TallenorDressStyleCategoryItemData itemData = mDressController.CurrStyleItemData(linkItemName);
            // Items with no current data or in a category without color change get no collider, so
            // the pick cannot return them.
            if (itemData == null) { continue; }
            if (!mData.GetDressSupportChangeColor(itemData.StyleItemInfo.category)) { continue; }

            SkinnedMeshRenderer skinnedMeshRenderer = item.Value;
            MeshCollider meshCollider = skinnedMeshRenderer.gameObject.GetComponent<MeshCollider>();
            // Existing colliders are reused; only the ones added here are listed for removal after
            // the pick.
            if (meshCollider == null)
            {
                meshCollider = skinnedMeshRenderer.gameObject.AddComponent<MeshCollider>();
                bakedMeshColliders.Add(meshCollider);
            }
            // Every tap bakes a fresh Mesh, so the one left on a reused collider from the previous
            // tap is destroyed first.
            Mesh mesh = meshCollider.sharedMesh;
            if (mesh != null)
            {
                UnityEngine.Object.Destroy(mesh);
            }
            mesh = new Mesh();
            skinnedMeshRenderer.BakeMesh(mesh);
            mesh.name = skinnedMeshRenderer.sharedMesh.name;
            meshCollider.sharedMesh = mesh;
        }

        mContentRootTrans.localScale = originalLocalScale;

        CapsuleCollider characterCollider = mCharacterRootTrans.gameObject.GetComponent<CapsuleCollider>();
        // The capsule's enabled state is saved and restored so the pick sees garments rather than
        // the character's body collider.
        bool originalEnabled = characterCollider.enabled;
        characterCollider.enabled = false;
        GameObject tappedObject = TallenorGlobalDefs.PickObject(mMainCamera, pTapGesture.Position, mMainCamera.cullingMask);
        characterCollider.enabled = originalEnabled;

        foreach (var item in bakedMeshColliders)
        {
            UnityEngine.Object.Destroy(item);
        }

        if (tappedObject != null)
        {
            UnityEngine.Debug.Log("Tapped Object : " + tappedObject.name);
            // Hitting the background root refocuses to position zero, scale one and angle 0 with
            // an automatic duration.
            if (tappedObject.transform != mMainController.SceneBackgroundRootTrans) {
                TallenorDressStyleCategoryItemData tappedItemData = mDressController.GetDressStyleCategoryItemData(tappedObject);
                if (tappedItemData != null) {
                    // Tapping the garment already bound to the color controller changes nothing;
                    // another garment hides the slider, moves the panels to its category and shows
                    // the tap effect.
                    if (mDressColorController.ItemData != tappedItemData) {
                        DisableDressColorSlider();
                        SelectDressIconCategoryItemIcon(tappedItemData);
                        mDressController.ShowTappedDressEffect(tappedItemData);
                    }
                }
                else {
                    UnityEngine.Debug.LogWarning("Get Tap Object CategoryItemData failed.");
                }
            }
            else {
                StartCoroutine(FocusSceneContent(Vector3.zero, Vector3.one, 0f));
            }
        }

        // The tap counts as handled whether or not anything was hit.
        return true;
    }

    /// <summary>
    /// Drag either turns the character or pans the content vertically. The mode is chosen on the
    /// first movement: a delta of (5, -2) rotates, (1, 8) pans. Starting a drag stops any running
    /// focus. Rotation is minus half a degree per horizontal pixel, so 40 pixels to the right turns
    /// the body -20 degrees about its own Y.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture)) { return true; }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                if (mContentIsFocusing) {
                    mContentFocusForceStop = true;
                }
                mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
                if (!mIsDragRotating)
                {
                    // The grab point is taken at the content root's depth with x pinned, so later
                    // moves keep the same spot under the finger in y.
                    mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
                    mHitPointPos.x = mContentRootTrans.position.x;
                    mHitPointOffset = mHitPointPos - mContentRootTrans.position;
                }
                break;
            case ContinuousGesturePhase.Updated:
                if (mIsDragRotating)
                {
                    mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x / 2.0f, 0, Space.Self);
                }
                else
                {
                    // The world point under the finger at the grab depth, less the grab offset,
                    // gives the new root position; x stays, then the edges are enforced.
                    Vector3 toWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
                    toWorldPos.x = mContentRootTrans.position.x;
                    mContentRootTrans.position = toWorldPos;
                    FitToBackgroundEdges();
                }
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Pinch zooms the content about the point where it started. Each update multiplies the scale
    /// by 1 + Delta * 0.008 and clamps it to [1, SceneContentScaleMaxRatio]: from 1.5 a Delta of 25
    /// gives 1.5 * 1.2 = 1.8 when the maximum allows. The grab offset grows by the same factor, 1.8
    /// / 1.5 = 1.2, so the grab point stays fixed while the root moves. Reaching exactly scale one
    /// snaps the root back to its original y and z, keeping the current x.
    /// </summary>
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture)) { return true; }

        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                if (mContentIsFocusing) {
                    mContentFocusForceStop = true;
                }
                mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mContentRootTrans.position.z);
                mHitPointPos.x = mContentRootTrans.position.x;
                mHitPointOffset = mHitPointPos - mContentRootTrans.position;
                break;
            case ContinuousGesturePhase.Updated:
                float scale = Mathf.Clamp(mContentRootTrans.localScale.x * (1f + pPinchGesture.Delta * 0.0080f), 1, mGameMainController.SceneContentScaleMaxRatio);
                mHitPointOffset *= (scale / mContentRootTrans.localScale.x);
                mContentRootTrans.localScale = Vector3.one * scale;
                if (mContentRootTrans.localScale == Vector3.one) {
                    Vector3 toPos = mContentRootOriginPos;
                    toPos.x = mContentRootTrans.position.x;
                    mContentRootTrans.position = toPos;
                }
                else {
                    mContentRootTrans.position = mHitPointPos - mHitPointOffset;
                    FitToBackgroundEdges();
                }
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// UI buttons respond only in DressPlay, and then only if the base allows.
    /// </summary>
    protected override bool AllowUITouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.DressPlay)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }
    /// <summary>
    /// Second half of a category reload: once the rebuilt category panel is shown, the icon panel,
    /// already filled in PlayUpdate, slides in.
    /// </summary>
    private void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
    {
        if (mUiDressIconTransition.IsHided)
        {
            mUiDressIconTransition.Appear();
        }
    }
    private void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {
    }
    /// <summary>
    /// Ignored outside DressPlay, before the category panel is fully shown, or for the button
    /// already selected. Otherwise it selects the button, hides the icon panel without a category
    /// reload and lets PlayUpdate refill the icons in DressIconPrepare.
    /// </summary>
    private void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
    {
        if (!AllowUITouch) { return; }
        if (!mUiDressCategoryTransition.IsShowed) { return; }
        if (pItem == mCurrSelectedCategoryButton) { return; }

        SwitchUICategoryButton(pItem as GameUIDressCategoryFrameSpriteButton);
        UpdateDressPanel(false);
        mPlayStatus = PlayStatus.DressIconPrepare;
    }
    private void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
    {
    }
    private void OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel)
    {
    }
    /// <summary>
    /// With a reload pending, hiding the icons is followed by hiding the category panel, which
    /// PlayUpdate waits for before rebuilding.
    /// </summary>
    private void OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {
        if (mUICategoryPanelShouldReload)
        {
            mUiDressCategoryTransition.Disappear();
        }
    }
    /// <summary>
    /// Locked icons run the reward-ad unlock; its callback refreshes lock flags on every icon in
    /// the grid whatever the result, and on success unlocks this icon and records the model item as
    /// reward-unlocked. Unlocked style icons toggle the item on or off and reset its color; skin
    /// icons switch skin unless it is already applied. Each accepted change waits in a prepare
    /// state for PlayUpdate to apply.
    /// </summary>
    private void OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (!AllowUITouch) { return; }
        if (!mUiDressIconTransition.IsShowed) { return; }

        GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;
        if (iconItem.Locked) {
            GameUnlockItemController unlockCtrl = iconItem.GetComponent<GameUnlockItemController>();
            StartCoroutine(unlockCtrl.ShowRewardAdsUnlockItem(
                (bool pResult) => {
                    var uiGrid = iconItem.GetComponentInParent<UIGrid>();
                    if (uiGrid != null) {
                        GameUIDressIconSpriteButton[] iconSpriteButtons = uiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                        foreach (GameUIDressIconSpriteButton item in iconSpriteButtons) {
                            item.UpdateLockFlag();
                        }
                    }
                    if (pResult) {
                        iconItem.Locked = false;
                        TallenorDressStyleCategoryItemData styleItemData = iconItem.ItemData as TallenorDressStyleCategoryItemData;
                        mDressController.AddRewardUnlockDressItem(styleItemData.StyleItemInfo.modelItem);
                    }
                }
            ));
            return;
        }

        if (iconItem.ItemData is TallenorDressStyleCategoryItemData)
        {
            TallenorDressStyleCategoryItemData styleItemData = iconItem.ItemData as TallenorDressStyleCategoryItemData;
            String itemName = iconItem.name;
            // The object name carries a leading underscore, set in SwitchUiDressIconButtons when
            // the button read as unlocked at naming time; one is removed to get the style item
            // name, so "_coat" becomes "coat".
            if (itemName.StartsWith("_")) { itemName = itemName.Remove(0, 1); }
            if (mDressController.StyleItemIsDressed(itemName))
            {
                mDressController.PrepareRemoveStyleItem(itemName, styleItemData);
            }
            else
            {
                // Adding an item clears its new-unlock mark both in the asset manager and on the
                // icon.
                mDressAssetManager.DressStylePackCancelNewUnlockFlag((TallenorDressStylePackInfo)styleItemData.linkedIconPackBundleData.IconPackInfo, styleItemData.StyleItemInfo.id);
                iconItem.IsNew = false;
                mDressController.PrepareAddStyleItem(itemName, styleItemData);
            }
            mDressColorController.ResetStyleItemColor(itemName);
            mPlayStatus = PlayStatus.DressPrepare;
        }
        else if (iconItem.ItemData is TallenorDressSkinCategoryItemData)
        {
            TallenorDressSkinCategoryItemData skinItemData = iconItem.ItemData as TallenorDressSkinCategoryItemData;
            // Choosing the skin already applied does nothing and leaves the status in DressPlay.
            if (mDressController.StyleItemIsSkinned(skinItemData.SkinItemInfo.name))
            {
                return;
            }
            mDressController.PrepareSwitchSkin(skinItemData);
            mPlayStatus = PlayStatus.DressSkinSwitch;
        }
    }
    /// <summary>
    /// Press and release only toggle the icon's pressed look, under the same gates as clicks.
    /// </summary>
    private void OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!AllowUITouch) { return; }
        if (!mUiDressIconTransition.IsShowed) { return; }

        if (pItem is GameUIDressIconSpriteButton)
        {
            ((GameUIDressIconSpriteButton)pItem).Pressed = pIsDown;
        }
    }
    /// <summary>
    /// The clear button gets the same pressed-look handling as item icons.
    /// </summary>
    private void OnDressIconClearItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!AllowUITouch) { return; }
        if (!mUiDressIconTransition.IsShowed) { return; }

        if (pItem is GameUIDressIconSpriteButton)
        {
            ((GameUIDressIconSpriteButton)pItem).Pressed = pIsDown;
        }
    }
    /// <summary>
    /// Removes every style item of the shown UI category and waits in DressPrepare for the change
    /// to be applied.
    /// </summary>
    private void OnDressIconClearItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (!AllowUITouch) { return; }
        if (!mUiDressIconTransition.IsShowed) { return; }

        mDressController.PrepareRemoveStyleItemsByUICategory(mCurrUICategoryData);
        mPlayStatus = PlayStatus.DressPrepare;
    }
    /// <summary>
    /// After a successful purchase, recomputes Locked for each style icon in the visible grid with
    /// the rule used when icons are built: locked while its model pack is locked and the item has
    /// not been reward-unlocked. Other results only reach the base.
    /// </summary>
    public override void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        if (pState == GameMiniStoreManager.FinishedState.BuySuccessful)
        {
            UIGrid uiGrid = mUiDressIconPanel.GetComponentInChildren<UIGrid>();
            if (uiGrid != null)
            {
                GameUIDressIconSpriteButton[] iconSpriteButtons = uiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                foreach (GameUIDressIconSpriteButton item in iconSpriteButtons)
                {
                    TallenorDressIconCategoryItemData iconItemData = item.ItemData;
                    if (iconItemData is TallenorDressStyleCategoryItemData)
                    {
                        TallenorDressStyleCategoryItemData styleItemData = iconItemData as TallenorDressStyleCategoryItemData;
                        TallenorDressStyleItemInfo styleItemInfo = (iconItemData as TallenorDressStyleCategoryItemData).StyleItemInfo;
                        item.Locked = mDressAssetManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
                    }
                }
            }
        }
        base.OnMiniStoreFinished(pState);
    }

    /// <summary>
    /// Next and Back move one step; any other button is left to the base, whose result is returned.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool processed = true;
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Next:
                SwitchDressUICategoryStep(true); break;
            case GameButtonId.Common_Back:
                SwitchDressUICategoryStep(false); break;
            default:
                processed = false;
                break;
        }
        if (!processed)
        {
            processed = base.ProcessButtonClick(pButton);
        }
        return processed;
    }

    /// <summary>
    /// The base gets the event first. Outside DressPlay it is reported unhandled; otherwise it
    /// moves back one step, which on the first step leaves the scene.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent()) { return true; }
        if (mPlayStatus != PlayStatus.DressPlay) { return false; }

        SwitchDressUICategoryStep(false);
        return true;
    }

    /// <summary>
    /// Builds the item lists for the step at the current index. It carries over dressed slot info
    /// from the previous step, walks the step's sub-categories that exist and should show in the
    /// panel, and for each pack compatible with the step keeps icons that have both icon names set,
    /// are compatible with the step and, for style items, are not in a hidden model pack. A step
    /// with nothing to show is stored anyway and the next step is built in its place, so several
    /// empty steps are skipped in a row.
    /// </summary>
    private void InitUICategoryStepData()
    {
        // Past the last step the index is left as is; SwitchDressUICategoryStep sees it at or
        // beyond the length and leaves the scene.
        if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length) { return; }

        if (mDressUICategoryStepDatas == null)
        {
            mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
        }

        GameDressUICategoryStepData stepData = new GameDressUICategoryStepData();
        // Index 0 has no predecessor. For later steps the previous slot is expected to be filled,
        // since steps are entered in order and empty ones are stored too.
        if (mCurrDressUICategoryStepIndex > 0)
        {
            stepData.AddDressedSlotInfo(mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
        }

        List<string> subCategoryNames = new List<string>(mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[mCurrDressUICategoryStepIndex]).Values);
        foreach (string subCategoryName in subCategoryNames)
        {
            TallenorUIDressCategoryData UICategoryData = mDressAssetManager.DressUICategoryData(subCategoryName);
            if (UICategoryData != null && UICategoryData.ShouldShowInPanel)
            {
                List<TallenorDressCategoryItemPackData> categoryItemPackDataList = UICategoryData.CategoryItemPackDatas;
                if (categoryItemPackDataList != null && categoryItemPackDataList.Count > 0)
                {
                    // One list is shared by all packs of this UI category and passed after each
                    // compatible pack, growing as packs are read.
                    List<TallenorDressIconCategoryItemData> availableIconItemDatas = new List<TallenorDressIconCategoryItemData>();
                    foreach (TallenorDressCategoryItemPackData categoryItemPack in categoryItemPackDataList)
                    {
                        if (stepData.IsCompatibleWithCategoryData(categoryItemPack))
                        {
                            foreach (TallenorDressIconCategoryItemData iconItemData in categoryItemPack.ItemDatas.Values)
                            {
                                // Icons missing either the icon name or its atlas sprite name are
                                // never shown.
                                if (string.IsNullOrEmpty(iconItemData.itemInfo.icon) ||
                                    string.IsNullOrEmpty(iconItemData.itemInfo.iconInUiAtlas))
                                {
                                    continue;
                                }
                                if (stepData.IsCompatibleWithIconItemData(iconItemData))
                                {
                                    if (iconItemData is TallenorDressStyleCategoryItemData && 
                                        mDressAssetManager.DressModelPackIsHidden(((TallenorDressStyleCategoryItemData)iconItemData).StyleItemInfo.modelPack)) {
                                        continue;
                                    }
                                    availableIconItemDatas.Add(iconItemData);
                                }
                            }
                            stepData.AddAvailableIconItemDatas(UICategoryData, availableIconItemDatas);
                        }
                    }
                }
            }
        }
        // Stored even when empty so a later step can read this slot's dressed slot info.
        mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex] = stepData;

        if (!stepData.HasAvailableIconItemData)
        {
            mCurrDressUICategoryStepIndex++;
            InitUICategoryStepData();
        }
    }

    /// <summary>
    /// Destroys the current category buttons, then, when the step index is in range, adds one
    /// button per available UI category of that step, highlights the one matching
    /// mCurrUICategoryData and scrolls the panel back to its start.
    /// </summary>
    private void SwitchDressUiCategoryButtons(UIPanel pUIPanel)
    {
        UIGrid uiGrid = pUIPanel.GetComponentInChildren<UIGrid>();

        GameUIDressCategoryFrameSpriteButton[] cateItems = uiGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
        foreach (var item in cateItems)
        {
            Component insComponent = item;
            // Destroy takes effect at the end of the frame, so deactivating first removes the
            // button from view and from active-only child searches made later in the same frame.
            insComponent.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(insComponent.gameObject);
        }

        if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
        {
            bool musicIsOn = mMainController.MusicIsOn;
            foreach (TallenorUIDressCategoryData UICategoryData in mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas)
            {
                GameObject item = uiGrid.gameObject.AddChild(uiCategoryButtonObjectPrefab);
                if (item == null) { continue; }
                
                GameUIDressCategoryFrameSpriteButton itemSpriteButton = item.GetComponent<GameUIDressCategoryFrameSpriteButton>();
                itemSpriteButton.onWidgetClicked += OnDressCategoryButtonClicked;
                itemSpriteButton.onWidgetPressed += OnDressCategoryButtonPressed;
                itemSpriteButton.ItemUiAtlas = mNeedMatchedUIAtlas;
                itemSpriteButton.ItemData = UICategoryData;
                UIPlaySound soundPlayCtrl = itemSpriteButton.GetComponent<UIPlaySound>();
                if (soundPlayCtrl != null)
                {
                    soundPlayCtrl.enabled = musicIsOn;
                }
                // Automatic collider sizing is turned off so the touch area stays at a fixed 128
                // by 120.
                item.GetComponent<UISprite>().autoResizeBoxCollider = false;
                item.GetComponent<BoxCollider>().size = new Vector3(128, 120, 0);
                // The button for the current category is highlighted through
                // SwitchUICategoryButton, which sets mCurrUICategoryData again from that button's
                // data.
                if (mCurrUICategoryData == UICategoryData)
                {
                    SwitchUICategoryButton(itemSpriteButton);
                }
            }

            // Panel position and clip offset go back to their starting values and the grid lays
            // out its new children.
            Vector3 posi = pUIPanel.transform.localPosition;
            posi.y = mUiDressCategoryPanelOriginPosY;
            pUIPanel.transform.localPosition = posi;
            pUIPanel.clipOffset = Vector2.zero;
            uiGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Destroys the current icons and, given category data, rebuilds the grid: an optional clear
    /// button, then one icon per available item of the current step and category, each marked
    /// selected, locked or new. Bundle data held by the old icons and unused atlases are cleaned
    /// afterwards. Without category data only the destruction and cleanup run.
    /// </summary>
    private void SwitchUiDressIconButtons(UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData = null)
    {
        UIGrid uiGrid = pUIPanel.GetComponentInChildren<UIGrid>();

        List<TallenorAssetBundleRefData> itemPackBundleDatas = new List<TallenorAssetBundleRefData>();
        GameUIDressIconSpriteButton[] iconItems = uiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
        foreach (var item in iconItems)
        {
            // Bundle data is collected and the item data detached before destruction;
            // CleanAllUnusedDatas runs on each collected bundle only at the end, once the new
            // icons hold their data.
            if (item.ItemData != null && item.ItemData.linkedIconPackBundleData != null)
            {
                itemPackBundleDatas.Add(item.ItemData.linkedIconPackBundleData);
                item.ItemData = null;
            }
            Component insComponent = item;
            insComponent.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(insComponent.gameObject);
        }

        if (pUICategoryData != null)
        {
            bool musicIsOn = mMainController.MusicIsOn;

            // Only categories that allow clearing get the clear button, named "__Clear" and wired
            // to the clear callbacks.
            if (mData.DressUICategoryAllowCleaned(pUICategoryData.Name)) {
                GameObject clearObject = uiGrid.gameObject.AddChild(uiIconClearItemObjectPrefab);
                clearObject.name = "__Clear";
                GameUIDressIconSpriteButton clearObjectSpriteButton = clearObject.GetComponent<GameUIDressIconSpriteButton>();
                clearObjectSpriteButton.onWidgetClicked += OnDressIconClearItemClicked;
                clearObjectSpriteButton.onWidgetPressed += OnDressIconClearItemPressed;
                UIPlaySound soundPlayCtrl = clearObjectSpriteButton.GetComponent<UIPlaySound>();
                if (soundPlayCtrl != null)
                {
                    soundPlayCtrl.enabled = musicIsOn;
                }
                clearObject.GetComponent<UISprite>().autoResizeBoxCollider = false;
                clearObject.GetComponent<BoxCollider>().size = new Vector3(200, 150, 0);
            }

            // Requires step data at the current index.
            List<TallenorDressIconCategoryItemData> availableIconItemDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].GetAvailableIconItemDatas(pUICategoryData);
            foreach (TallenorDressIconCategoryItemData iconItemData in availableIconItemDatas)
            {
                GameObject item = uiGrid.gameObject.AddChild(uiIconItemObjectPrefab);
                if (item == null) { continue; }
                
                GameUIDressIconSpriteButton itemSpriteButton = item.GetComponent<GameUIDressIconSpriteButton>();
                itemSpriteButton.onWidgetClicked += OnDressIconItemClicked;
                itemSpriteButton.onWidgetPressed += OnDressIconItemPressed;
                itemSpriteButton.ItemData = iconItemData;
                // Name is the item name, prefixed with an underscore when the button reads as
                // unlocked at this point; OnDressIconItemClicked strips that prefix.
                item.name = (itemSpriteButton.Locked ? string.Empty : "_") + iconItemData.itemInfo.name;
                if (iconItemData is TallenorDressStyleCategoryItemData)
                {
                    TallenorDressStyleCategoryItemData styleItemData = iconItemData as TallenorDressStyleCategoryItemData;
                    TallenorDressStyleItemInfo styleItemInfo = (iconItemData as TallenorDressStyleCategoryItemData).StyleItemInfo;
                    // Style icons: selected when dressed, locked when the model pack is locked and
                    // no reward unlock exists, new only when unlocked and flagged as newly
                    // unlocked in its style pack. Skin icons only get the selected mark.
                    itemSpriteButton.Selected = mDressController.StyleItemIsDressed(iconItemData.itemInfo.name);
                    itemSpriteButton.Locked = mDressAssetManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
                    itemSpriteButton.IsNew = !itemSpriteButton.Locked && mDressAssetManager.DressStylePackIsItemNewUnlocked((TallenorDressStylePackInfo)styleItemData.linkedIconPackBundleData.IconPackInfo, styleItemInfo.id);
                }
                else if (iconItemData is TallenorDressSkinCategoryItemData)
                {
                    itemSpriteButton.Selected = mDressController.StyleItemIsSkinned(iconItemData.itemInfo.name);
                }
                UIPlaySound soundPlayCtrl = itemSpriteButton.GetComponent<UIPlaySound>();
                if (soundPlayCtrl != null)
                {
                    soundPlayCtrl.enabled = musicIsOn;
                }
                item.GetComponent<UISprite>().autoResizeBoxCollider = false;
                item.GetComponent<BoxCollider>().size = new Vector3(200, 150, 0);
            }

            // Style categories sort icons by object name; skin categories keep the order they were
            // added.
            if (pUICategoryData is TallenorUIDressStyleCategoryData)
            {
                uiGrid.sorting = UIGrid.Sorting.Alphabetic;
            }
            else if (pUICategoryData is TallenorUIDressSkinCategoryData)
            {
                uiGrid.sorting = UIGrid.Sorting.None;
            }
            uiGrid.repositionNow = true;
            Vector3 posi = pUIPanel.transform.localPosition;
            posi.y = mUiDressIconPanelOriginPosY;
            pUIPanel.transform.localPosition = posi;
            pUIPanel.clipOffset = Vector2.zero;
            // For a new category the panel starts scrolled by the full grid height, counting item
            // icons only: 7 items at 3 per line give (7 + 3 - 1) / 3 = 3 lines, and with a cell
            // height of 150 the panel moves up 450 while the clip offset moves down 450.
            if (pUICategoryData.IsNew) {
                int lines = (availableIconItemDatas.Count + uiGrid.maxPerLine - 1) / uiGrid.maxPerLine;
                float cellTotalHeight = lines * uiGrid.cellHeight;
                pUIPanel.transform.localPosition += new Vector3(0f, cellTotalHeight, 0f);
                pUIPanel.clipOffset -= new Vector2(0f, cellTotalHeight);
            }
        }

        // Cleanup runs after the rebuild, once the new icons have taken their data, and ends with
        // a request to clean assets.
        foreach (var item in itemPackBundleDatas)
        {
            item.CleanAllUnusedDatas();
        }
        mDressAssetManager.CleanAllUnusedUiAtlasDatas();
        mGameMainController.RequestCleanAssets();
    }

    /// <summary>
    /// Moves the highlight: the previous button is deselected and the current category cleared,
    /// then the given button is selected and its data becomes the current category. A null argument
    /// leaves nothing selected and, when a button was selected, clears the category. Always returns
    /// true.
    /// </summary>
    private bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
    {
        if (mCurrSelectedCategoryButton != null)
        {
            mCurrSelectedCategoryButton.Selected = false;
            mCurrUICategoryData = null;
        }

        mCurrSelectedCategoryButton = pCategoryButton;

        if (mCurrSelectedCategoryButton != null)
        {
            mCurrSelectedCategoryButton.Selected = true;
            mCurrUICategoryData = mCurrSelectedCategoryButton.ItemData;
        }

        return true;
    }

    /// <summary>
    /// Turns the idle animation player on and loads the dress pose animation data; called on every
    /// step switch that stays in range.
    /// </summary>
    private void UpdateIdleAnimation()
    {
        mCharacterAnimationPlayer.enabled = true;
        mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterDressPoseAnimPlayerData, true, true);
    }

    /// <summary>
    /// Moves one step forward or back. Forward builds the new step's data, skipping empty steps;
    /// going back reuses the data built when that step was entered. Leaving the range either way
    /// switches to the main scene and ends play: with three steps, Next from index 2 reaches 3 and
    /// exits, Back from 0 reaches -1 and exits. Otherwise the first available category becomes
    /// current, the panels reload fully and PlayUpdate fills the icons in DressIconPrepare.
    /// </summary>
    private void SwitchDressUICategoryStep(bool pToNext)
    {
        if (pToNext)
        {
            mCurrDressUICategoryStepIndex++;
            if (mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
            {
                InitUICategoryStepData();
            }
            if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
            {
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                return;
            }
        }
        else
        {
            mCurrDressUICategoryStepIndex--;
            if (mCurrDressUICategoryStepIndex < 0)
            {
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                return;
            }
        }

        List<TallenorUIDressCategoryData> availableUICategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
        mCurrUICategoryData = availableUICategoryDatas[0];
        // The reference is dropped without deselecting; the category rebuild in PlayUpdate
        // destroys that button and highlights the new one.
        mCurrSelectedCategoryButton = null;
        mPlayStatus = PlayStatus.DressIconPrepare;
        UpdateDressPanel(true);
        UpdateIdleAnimation();
    }

    /// <summary>
    /// Starts the hide chain: the icon panel disappears and, when pReloadCategory is true,
    /// OnDressIconPanelDisappeared hides the category panel after it. The color slider is hidden
    /// meanwhile.
    /// </summary>
    private void UpdateDressPanel(bool pReloadCategory)
    {
        mUICategoryPanelShouldReload = pReloadCategory;
        mUiDressIconTransition.Disappear();
        DisableDressColorSlider();
    }

    /// <summary>
    /// Slides the icon panel with a spring of strength 13 to its current y plus the clip offset.
    /// After a new-category rebuild the panel sits a grid height above its origin with the offset
    /// at minus that height, so the target is the origin. Scrolling is disabled while the spring
    /// runs, and the transition's end action is called once it finishes.
    /// </summary>
    private IEnumerator DressIconPanelAppear(float pNormalizedTime, System.Action pEndAction) {
        UIScrollView scrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
        scrollView.enabled = false;
        UIPanel uiPanel = mUiDressIconTransition.GetComponent<UIPanel>();
        Vector3 pos = uiPanel.transform.localPosition;
        pos.y += uiPanel.clipOffset.y;
        SpringPanel springPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f);
        bool finished = false;
        springPanel.onFinished = () => {
            finished = true;
        };
        // The spring's onFinished callback sets the flag; the loop checks it once per frame.
        while (!finished) {
            yield return new WaitForEndOfFrame();
        }
        if (pEndAction != null) {
            pEndAction();
        }
        scrollView.enabled = true;
        yield break;
    }

    /// <summary>
    /// Same spring, aimed one clip-region height (baseClipRegion.w) further down than the appear
    /// target.
    /// </summary>
    private IEnumerator DressIconPanelDisappear(float pNormalizedTime, System.Action pEndAction) {
        UIScrollView scrollView = mUiDressIconTransition.GetComponent<UIScrollView>();
        scrollView.enabled = false;
        UIPanel uiPanel = mUiDressIconTransition.GetComponent<UIPanel>();
        Vector3 pos = uiPanel.transform.localPosition;
        pos.y += uiPanel.clipOffset.y - uiPanel.baseClipRegion.w;
        SpringPanel springPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, pos, 13f);
        bool finished = false;
        springPanel.onFinished = () => {
            finished = true;
        };
        while (!finished) {
            yield return new WaitForEndOfFrame();
        }
        if (pEndAction != null) {
            pEndAction();
        }
        scrollView.enabled = true;
        yield break;
    }

    /// <summary>
    /// 选择Dress的Icon并切换Category
    /// </summary>
    protected void SelectDressIconCategoryItemIcon(TallenorDressStyleCategoryItemData pItemData)
    {
        // Finds where a tapped style item lives: it scans the steps already built, in step order,
        // and in each the sub-category whose name equals the item's category, comparing pack items
        // by reference. On a match the step index and current category jump there; the panels
        // hide, the category panel reloads only when the step changed, the highlight is refreshed
        // and PlayUpdate refills the icons. With no match it only logs.
        bool isFind = false;
        bool isAnotherCategory = false;
        GameDressMainCategory[] mainCategoies = mData.DressCategoryStepOrders;
        for (int categoryIdx = 0; categoryIdx < mainCategoies.Length; categoryIdx++)
        {
            // Steps not yet entered have no data and are skipped, so an item is found only in a
            // step the player has reached.
            if (mDressUICategoryStepDatas[categoryIdx] == null) { continue; }
            List<string> subCategoryNames = new List<string>(mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[categoryIdx]).Values);
            foreach (string subCategoryName in subCategoryNames)
            {
                TallenorUIDressCategoryData UICategoryData = mDressAssetManager.DressUICategoryData(subCategoryName);
                if (UICategoryData != null && UICategoryData.ShouldShowInPanel)
                {
                    if (pItemData.StyleItemInfo.category.Equals(subCategoryName))
                    {
                        List<TallenorDressCategoryItemPackData> categoryItemPackDataList = UICategoryData.CategoryItemPackDatas;
                        if (categoryItemPackDataList != null && categoryItemPackDataList.Count > 0)
                        {
                            foreach (TallenorDressCategoryItemPackData categoryItemPack in categoryItemPackDataList)
                            {
                                foreach (TallenorDressIconCategoryItemData iconItemData in categoryItemPack.ItemDatas.Values)
                                {
                                    if (iconItemData == pItemData)
                                    {
                                        isFind = true;
                                        if (mCurrDressUICategoryStepIndex != categoryIdx)
                                        {
                                            isAnotherCategory = true;
                                        }
                                        mCurrUICategoryData = UICategoryData;
                                        mCurrDressUICategoryStepIndex = categoryIdx;
                                        break;
                                    }
                                }
                            }
                            if (isFind) { break; }
                        }
                    }
                }
            }
            if (isFind) { break; }
        }
        if (isFind)
        {
            UpdateDressPanel(isAnotherCategory);
            mUICategoryPanelShouldRefresh = true;
            mPlayStatus = PlayStatus.DressIconPrepare;
        } else {
            Debug.Log("Can't find Category - " + pItemData.itemInfo.name);
        }
    }

    /// <summary>
    /// Highlights the category button whose data is the current category; does nothing when no
    /// button matches.
    /// </summary>
    private void RefreshCategoryItems()
    {
        UIGrid uiGrid = mUiDressCategoryPanel.GetComponentInChildren<UIGrid>().gameObject.GetComponent<UIGrid>();
        GameUIDressCategoryFrameSpriteButton[] buttonItems = uiGrid.gameObject.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
        foreach (GameUIDressCategoryFrameSpriteButton item in buttonItems)
        {
            if (item.ItemData == mCurrUICategoryData)
            {
                SwitchUICategoryButton(item);
                return;
            }
        }
    }

    /// <summary>
    /// Returns the first item, across the current category's packs in order, whose name the dress
    /// controller reports as dressed, or null when none is; a null argument returns null at once.
    /// </summary>
    private TallenorDressIconCategoryItemData GetSelectedDressIconCategoryItem(TallenorUIDressCategoryData pUICategoryData)
    {
        if (pUICategoryData == null) { return null; }
        List<TallenorDressCategoryItemPackData> categoryItemPackDataList = mCurrUICategoryData.CategoryItemPackDatas;
        if (categoryItemPackDataList != null && categoryItemPackDataList.Count > 0)
        {
            foreach (TallenorDressCategoryItemPackData categoryItemPack in categoryItemPackDataList)
            {
                foreach (TallenorDressIconCategoryItemData iconItemData in categoryItemPack.ItemDatas.Values)
                {
                    if (mDressController.StyleItemIsDressed(iconItemData.itemInfo.name))
                    {
                        return iconItemData;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the color slider only for a current category that supports color change and has a
    /// dressed item, which becomes the controller's target. When UpdateDressColorSlider returns
    /// false the slider is left as it was, hidden if UpdateDressPanel ran before.
    /// </summary>
    private void EnableDressColorSlider()
    {
        if (mCurrUICategoryData == null) { return; }
        if (!mData.GetDressSupportChangeColor(mCurrUICategoryData.Name))
        {
            DisableDressColorSlider();
            return;
        }

        TallenorDressIconCategoryItemData selectedItemData = GetSelectedDressIconCategoryItem(mCurrUICategoryData);
        if (selectedItemData == null)
        {
            Debug.Log("Can't find any CategoryItem is selected.");
            DisableDressColorSlider();
            return;
        }
        mDressColorController.ItemData = selectedItemData;

        if (!mDressColorController.UpdateDressColorSlider()) {
            // 状态不正常时，直接返回
            return;
        }
        mDressColorController.ShowColorSlider(true);
    }

    private void DisableDressColorSlider()
    {
        mDressColorController.ShowColorSlider(false);
    }

    /// <summary>
    /// Coroutine form of the slider setup: it waits for the category's icon atlases, binds the
    /// dressed item and refreshes the slider, then waits until the icon panel is fully shown before
    /// showing it.
    /// </summary>
    private IEnumerator ActiveDressColorSlider()
    {
        while (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
        {
            yield return new WaitForEndOfFrame();
        }

        TallenorDressIconCategoryItemData selectedItemData = GetSelectedDressIconCategoryItem(mCurrUICategoryData);
        if (selectedItemData == null)
        {
            Debug.Log("Can't find any CategoryItem is selected.");
            DisableDressColorSlider();
            yield break;
        }
        mDressColorController.ItemData = selectedItemData;
        if (!mDressColorController.UpdateDressColorSlider())
        {
            // 状态不正常时，直接返回
            yield break;
        }
        while (!mUiDressIconTransition.IsShowed)
        {
            yield return new WaitForEndOfFrame();
        }
        mDressColorController.ShowColorSlider(true);
    }

    /// <summary>
    /// Aims the character root from its viewport position: yaw is (2x - 1) times yawAmount, so x =
    /// 0.75 gives half of yawAmount and the centre gives zero; pitch is 10 divided by the root's
    /// lossy x scale, about 28.6 degrees at 0.35.
    /// </summary>
    private void MakeCharacterFaceToCamera()
    {
        if (mCharacterAutoYaw != null)
        {
            var viewportPosition = mCharacterAutoYaw.uiCamera.WorldToViewportPoint(mCharacterRootTrans.position);
            Quaternion mNewRotation = Quaternion.Euler(10f / mCharacterRootTrans.lossyScale.x, (viewportPosition.x * 2f - 1f) * mCharacterAutoYaw.yawAmount, 0);
            mCharacterRootTrans.localRotation = mNewRotation;
        }
    }
    
    /// <summary>
    /// Only style categories have a focus; the first category name's global info supplies position,
    /// scale and character angle for FocusSceneContent.
    /// </summary>
    private void AutoFocusSceneContent() {
        if (mCurrUICategoryData == null) { return; }
        if (mCurrUICategoryData is TallenorUIDressStyleCategoryData) {
            string category = mCurrUICategoryData.Categories[0];
            TallenorDressGlobalCatetoryInfo categoryInfo = mDressAssetManager.GetDressCategoryInfo(category);
            StartCoroutine(FocusSceneContent(categoryInfo.focusPos, Vector3.one * categoryInfo.focusScale, categoryInfo.focusAngle));
        }
    }

    /// <summary>
    /// mContentIsFocusing is true while a FocusSceneContent run is active. mContentFocusForceStop
    /// asks that run to stop after its current frame; drags, pinches and a newer focus set it, and
    /// the run clears both when it stops.
    /// </summary>
    private bool mContentIsFocusing = false;
    private bool mContentFocusForceStop = false;

    /// <summary>
    /// Eases the content root and the character's yaw toward a target. A newer call stops the
    /// running one and waits for it to end. The root's x is never changed. A negative pDuration is
    /// replaced by distance / 4 + scale distance + |angle| / 90, clamped to 1..2 seconds: moving 2
    /// units, scaling from 1 to 1.5 (distance about 0.87) and turning 45 degrees gives 0.5 + 0.87 +
    /// 0.5 = 1.87 seconds.
    /// </summary>
    private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration = -1f) {
        if (mContentIsFocusing) {
            mContentFocusForceStop = true;
        }
        while (mContentIsFocusing) {
            yield return new WaitForEndOfFrame();
        }

        mContentIsFocusing = true;

        pPosition.x = mContentRootTrans.localPosition.x;
        Vector3 characterEulerAngles = mCharacterTrans.localEulerAngles;
        // Both angles are wrapped before the difference is taken; the difference only feeds the
        // duration estimate.
        characterEulerAngles.y = TallenorGlobalDefs.WrapAngle(characterEulerAngles.y);
        pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
        float characterDeltaAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle - characterEulerAngles.y);

        if (pDuration < 0f) {
            pDuration = Vector3.Distance(pPosition, mContentRootTrans.localPosition) / 4;
            pDuration += Vector3.Distance(pScale, mContentRootTrans.localScale);
            pDuration += Mathf.Abs(characterDeltaAngle) / 90;
            pDuration = Mathf.Clamp(pDuration, 1f, 2f);
        }

        float time = 0f;
        while (time < pDuration)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            pPosition.x = mContentRootTrans.localPosition.x;
            // Each frame lerps from the current value with t = time / pDuration, so motion slows
            // as it nears the target; the assignments after the loop place it exactly.
            mContentRootTrans.localPosition = Vector3.Lerp(mContentRootTrans.localPosition, pPosition, time / pDuration);
            mContentRootTrans.localScale = Vector3.Lerp(mContentRootTrans.localScale, pScale, time / pDuration);
            characterEulerAngles.y = Mathf.Lerp(characterEulerAngles.y, pCharacterAngle, time / pDuration);
            characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
            characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
            mCharacterTrans.localEulerAngles = characterEulerAngles;
            FitToBackgroundEdges();

            // A stop request leaves the content wherever this frame put it.
            if (mContentFocusForceStop) {
                mContentFocusForceStop = false;
                mContentIsFocusing = false;
                yield break;
            }
        }

        pPosition.x = mContentRootTrans.localPosition.x;
        mContentRootTrans.localPosition = pPosition;
        mContentRootTrans.localScale = pScale;
        characterEulerAngles.y = pCharacterAngle;
        characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
        characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
        mCharacterTrans.localEulerAngles = characterEulerAngles;
        FitToBackgroundEdges();

        mContentIsFocusing = false;
    }

    /// <summary>
    /// Holds the upper edge line at or above its cached screen Y and the lower line at or below its
    /// own by shifting the content root vertically by the world-space gap at the edge's depth. Only
    /// one edge is corrected per call, the upper first. Example: an upper line cached at 900 px and
    /// now at 850 px moves the root up by the world distance of those 50 px.
    /// </summary>
    private void FitToBackgroundEdges() {
        if (mBackgroundTrans == null || mContentRootTrans == null) { return; }

        float offsetY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;
        Vector3 backgroundUpperEdgeScreenPos = mBackgroundTrans.localPosition;
        backgroundUpperEdgeScreenPos.y += offsetY;
        backgroundUpperEdgeScreenPos = mBackgroundRootTrans.TransformPoint(backgroundUpperEdgeScreenPos);
        Vector3 originalScreenPosition = mMainCamera.WorldToScreenPoint(backgroundUpperEdgeScreenPos);
        
        if (originalScreenPosition.y < mBackgroundUpperEdgeScreenPosY)
        {
            // Screen.width / 2 is an integer division; only the y of the result is used.
            Vector3 screenBottomWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), backgroundUpperEdgeScreenPos.z);
            Vector3 deltaPos = screenBottomWorldPos - backgroundUpperEdgeScreenPos;
            deltaPos.x = 0f;
            deltaPos.z = 0f;
            mContentRootTrans.position += deltaPos;
        } 
        else
        {
            Vector3 backgroundLowerEdgeScreenPos = mBackgroundTrans.localPosition;
            backgroundLowerEdgeScreenPos.y -= offsetY;
            backgroundLowerEdgeScreenPos = mBackgroundRootTrans.TransformPoint(backgroundLowerEdgeScreenPos);
            originalScreenPosition = mMainCamera.WorldToScreenPoint(backgroundLowerEdgeScreenPos);
            
            if (originalScreenPosition.y > mBackgroundLowerEdgeScreenPosY)
            {
                Vector3 screenUpperWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), backgroundLowerEdgeScreenPos.z);
                Vector3 deltaPos = screenUpperWorldPos - backgroundLowerEdgeScreenPos;
                deltaPos.x = 0f;
                deltaPos.z = 0f;
                mContentRootTrans.position += deltaPos;
            }
        }
    }

    /// <summary>
    /// Single return point to DressPlay, reopening scene and UI touch after each waiting state.
    /// </summary>
    private void ResumeDressPlayStatus()
    {
        mPlayStatus = PlayStatus.DressPlay;
    }
}
