/*
 * Runs the shower mini-game scene. When it is attached to the main controller it registers itself
 * as the shared instance, then builds a camera rig, the background, UI hooks and an audio map, and
 * clones the character into a working copy. The body mesh of that copy gets a collider and a
 * five-layer material stack whose alphas show dirt, water, towel and face states. Tool scripts
 * report hits, drag ends and continuous use through the public Get…Message methods, which advance
 * per-tool progress in a gated order (shampoo, then nozzle, then towel, then blower, flour or
 * perfume). PlayStatus gates touch and button handling, and the Clean overrides undo the
 * reparenting, restore colliders and release textures.
 */
using System.Collections.Generic;
using System.Collections;
using RenreRia.GlobalCommon;
using RenreRia.MakeupSalon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;
using UnityEngine;

/// <summary>
/// Registers the component in the Unity editor's Add Component menu under this path.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Shower")]
/// <summary>
/// 游戏房间场景管理器 -- 淋浴
/// </summary>
public class GameShowerSceneManager : GameSceneManagerBase {

    /// <summary>
    /// Play phases. Scene touch is allowed only in PlayFlow, and ProcessButtonClick accepts
    /// PrepareFlow, PlayFlow and StateFlow.
    /// </summary>
    private enum PlayStatus {
        None = 0,
        PrepareFlow,
        PlayFlow,
        StateFlow,
        SwitchMode,
    }
    /// <summary>
    /// Starts at None. SwitchToPrepareFlowMode moves it to PlayFlow, and CleanContent, PlayEnd and
    /// SwitchToEndFlowMode set it back to None.
    /// </summary>
    PlayStatus mPlayStatus;
    /// <summary>
    /// Init passes this name to Application.LoadLevel, which replaces the loaded scene with the one
    /// of this name.
    /// </summary>
    public string FlyingLevelName = "Shower";

    GameData mData;

    /// <summary>
    /// Set by the MainController setter. Any later instance that finds it already set destroys
    /// itself instead of replacing it.
    /// </summary>
    static GameShowerSceneManager mSharedShowerController;
    #region 淋浴工具相关
    /// <summary>
    /// The child of the cloned character whose name contains "body". CreatCharacter gives it a
    /// MeshCollider and a GameShowerColliderData of type Body.
    /// </summary>
    GameObject makeupTarget;
    TallenorMakeupPaintKit mMakeupKit;
    TallenorMakeupPaintKit mMainMakeupKit;
    /// <summary>
    /// The clone built in CreatCharacter. All shower changes are made on it while the original
    /// character stays hidden, and CleanContent destroys it.
    /// </summary>
    GameObject mTempPonyRole;
    Transform mCharacterParentTrans;
    TallenorAnimationFlowRole[] mAnimFlowRoles;
    Transform mSceneRotTrans;
    TallenorSceneObjectShadow mCharacterShadow;
    TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
    GameAnimPlayerController mCharacterAnimationController;
    TallenorDressController mDressController;
    /// <summary>
    /// Captured in RecordInitSceneInfos and written back in ResumeInitSceneInfos.
    /// </summary>
    Vector3 mMainCameraOriginPos;
    Quaternion mMainCameraOriginRotation;
    /// <summary>
    /// Parent inserted above the main camera in InitContent, so rotating it orbits the camera.
    /// PlayEnd destroys it, and CleanShowerAssets clears the reference.
    /// </summary>
    Transform mCameraRotateParentTrans;
    /// <summary>
    /// Inspector-assigned template materials. CreatCharacter instantiates a copy of each into the
    /// matching private field, so the alpha changes below touch only the copies.
    /// </summary>
    public Material stainMaterialResName;
    public Material waterMaterialResName;
    public Material towelMaterialResName;
    public Material faceMatertialResName;
    /// <summary>
    /// Per-scene material copies in slots 0 to 3 of the body renderer. Water, towel and face start
    /// at alpha 0, and stain keeps its template alpha.
    /// </summary>
    Material mStainMaterial;
    Material mWaterMaterial;
    Material mTowelMaterial;
    Material mFaceMaterial;
    GameObject mUIToolShieldObj;
    GameObject mRightParentObj;
    public GameObject mRibcageLeafPrefab;
    public GameObject mScullLeafPrefab;
    public GameObject mPelvisLeafPrefab;
    /// <summary>
    /// Found by object name in CreatCharacter. The shampoo particle is moved onto each hit and
    /// parked far below on drag end.
    /// </summary>
    ParticleSystem mShampooParticle;
    ParticleSystem mShakeWaterParticle;
    ParticleSystem mFinishedParitlce;
    /// <summary>
    /// Shared throttle timestamp. Every timed tool branch runs at most once per 0.2 s, and because
    /// one field serves all tools, a step by one tool also holds back any other for up to 0.2 s.
    /// </summary>
    float mOperatDuration;
    #endregion

    /// <summary>
    /// Both are set from the rig's Y angle after it is turned by -60 degrees. Unity reports
    /// localEulerAngles in the 0 to 360 range, so they read 300, not -60.
    /// </summary>
    float mCameraRotateY;
    float mCameraLerpY;

    /// <summary>
    /// Reparented under the camera rig in InitContent, so it turns together with the camera.
    /// </summary>
    GameBubbleEmitController mEmitController;
    public AudioClip mFinishedEffectAudio;
    public AudioClip mBrushMoveAudio;
    public AudioClip mBrushDropAudio;
    public AudioClip mShampooMoveAudio;
    public AudioClip mNozzleWorkAudio;
    public AudioClip mTowelWorkAudio;
    public AudioClip mBlowerWorkAudio;
    public AudioClip mFlourWorkAudio;
    public AudioClip mPerfumeWorkAudio;
    public AudioClip mTipAudio;
    public AudioClip mTapBubbleAudio;
    public AudioClip mMessionCompleteAudio;
    /// <summary>
    /// Built in InitContent from the inspector clips. Dictionary.Add throws on a repeated key, and
    /// each key in the shown list is distinct.
    /// </summary>
    Dictionary<GameAudioClipType, AudioClip> mShowerAudioClipDatas;

    /// <summary>
    /// Clears CopyDressStartPrepared, which SwitchToPrepareFlowMode sets back to true once play
    /// starts. It then caches the shared dress controller and data and loads the shower level.
    /// </summary>
    protected override void Init() {
        base.Init();
        mGameMainController.CopyDressStartPrepared = false;
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
        Application.LoadLevel(FlyingLevelName);
    }

    /// <summary>
    /// Initialization waits until the dress controller reports every basic dress prepared, and only
    /// then defers to the base checks.
    /// </summary>
    protected override bool IsSceneReadyForInitialization {
        get {
            if(!mDressController.AllBasicDressPrepareIsReady) {
                return false;
            }
            return base.IsSceneReadyForInitialization;
        }
    }

    /// <summary>
    /// Loads the level named "Empty" before the base cleanup runs.
    /// </summary>
    protected override void Clean() {
        Application.LoadLevel("Empty");
        base.Clean();
    }

    /// <summary>
    /// Adds the UI, Content and Background bits to the owned element mask with a bitwise OR,
    /// keeping any bits the base set.
    /// </summary>
    protected override void InitSceneElementTypes() {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= 
            SceneElementType.UI | SceneElementType.Content | 
                SceneElementType.Background;
    }

    protected override void RecordInitSceneInfos() {
        base.RecordInitSceneInfos();
        mMainCameraOriginPos = mMainCamera.transform.localPosition;
        mMainCameraOriginRotation = mMainCamera.transform.localRotation;
    }

    /// <summary>
    /// The camera may already be gone at this point, hence the null check. Scale is forced to one
    /// because only position and rotation were recorded.
    /// </summary>
    protected override void ResumeInitSceneInfos() {
        if(mMainCamera != null) {
            mMainCamera.transform.localPosition = mMainCameraOriginPos;
            mMainCamera.transform.localRotation = mMainCameraOriginRotation;
            mMainCamera.transform.localScale = Vector3.one;
        }
        base.ResumeInitSceneInfos();
    }

    protected override bool IsSceneReadyForExit {
        get {
            return base.IsSceneReadyForExit;
        }
    }

    /// <summary>
    /// Null until some instance has received a main controller through the setter below.
    /// </summary>
    public static GameShowerSceneManager SharedShowerController {
        get {
            return mSharedShowerController;
        }
    }

    /// <summary>
    /// After the base stores the controller, a second instance destroys itself and returns before
    /// touching shared state. The first instance registers itself, caches the character parent and
    /// scene root, and turns off the character's idle animation player so it does not run during
    /// the shower scene.
    /// </summary>
    public override RenreRia.SceneManagement.ITallenorSceneManagerController MainController {
        set {
            base.MainController = value;
            if(mGameMainController != null) {
                if(GameShowerSceneManager.SharedShowerController != null) {
                    Destroy(this);
                    return;
                }
                mSharedShowerController = this;
                mCharacterParentTrans = mGameMainController.SceneCharaterParentTrans;
                mSceneRotTrans = mGameMainController.SceneRootTrans;
                mCharacterAnimationPlayer =
                    mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
                if(mCharacterAnimationPlayer != null) {
                    mCharacterAnimationPlayer.enabled = false;
                }
            }
        }
    }

    protected override void InitContent() {
        base.InitContent();
        mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Spa), true);
        // Moves the character's parent up by 0.7 and the character down by 0.7. Its world
        // placement stays the same while rotations of the parent pivot 0.7 units above the
        // character's origin. For example, with the parent at local y 0.7 and the child at -0.7,
        // the feet stay at y 0 of the grandparent.
        mCharacterParentTrans = mCharacterTrans.parent;
        mCharacterRootTrans.gameObject.SetActive(true);
        // Disables the root capsule collider so it cannot block raycasts aimed at the body's mesh
        // collider. CleanContent re-enables it.
        CapsuleCollider tempCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        if(tempCollider != null) {
            tempCollider.enabled = false;
        }
        mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
        mCharacterParentTrans.localRotation = Quaternion.identity;
        mCharacterParentTrans.localScale = Vector3.one;
        mCharacterTrans.localPosition = Vector3.down * 0.7f;
        mCharacterTrans.localRotation = Quaternion.identity;
        mCharacterTrans.localScale = Vector3.one;
        // Stops automatic yaw and zeroes the root rotation so the camera rig alone decides the
        // viewing angle.
        mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
        mCharacterRootTrans.localEulerAngles = Vector3.zero;
        // Inserts a new rig between the camera and its old parent. The camera is then placed at
        // (0, 1.4, 2.85) in rig space, turned 180 degrees to face -Z and tilted 10 degrees down
        // toward the character.
        mCameraRotateParentTrans = new GameObject("MainCameraRotateParent").transform;
        mCameraRotateParentTrans.parent = mMainCamera.transform.parent;
        mMainCamera.transform.parent = mCameraRotateParentTrans;
        mMainCamera.transform.localPosition = new Vector3(0f, 1.4f, 2.85f);
        mMainCamera.transform.localEulerAngles = new Vector3(10f, -180f, 0f);
        mMainCamera.transform.localScale = Vector3.one;
        // A GameBubbleEmitController must exist in the loaded level. FindObjectOfType returns null
        // otherwise, and the next line would throw.
        mEmitController = FindObjectOfType<GameBubbleEmitController>();
        mEmitController.transform.parent = mCameraRotateParentTrans;
        mDressController.UpdateStyleItems(true, true, true, true);
        mDressController.StopCharacterIdleAnimation(true);
        
        // The background collider is disabled so taps reach the character and bubbles.
        // CleanContent turns it back on.
        mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
        mCharacterTrans.gameObject.SetActive(true);
        // Hides the character's shadow for the scene. CleanContent shows it again.
        mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
        if(mCharacterShadow != null) {
            mCharacterShadow.gameObject.SetActive(false);
        }

        // Wraps the character and its root bone name as the single animation-flow role.
        mAnimFlowRoles = new TallenorAnimationFlowRole[1];
        mAnimFlowRoles[0] = 
            new TallenorAnimationFlowRole(
                mCharacterTrans.gameObject, 
                mData.CharacterRootBoneName);

        // Maps each effect type to its inspector clip. PlayEffectAudio and GetEffectAudioLength
        // look clips up here and warn on unknown types.
        mShowerAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>();
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_ToolFinishedAudio, mFinishedEffectAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_BrushMoveAudio, mBrushMoveAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_BrushDropAudio, mBrushDropAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_ShampooMoveAudio, mShampooMoveAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_NozzleWorkAudio, mNozzleWorkAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_TowelWorkAudio, mTowelWorkAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_BlowerWorkAudio, mBlowerWorkAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_FlourWorkAudio, mFlourWorkAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_PerfumeWorkAudio, mPerfumeWorkAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_TipAudio, mTipAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Shower_TapBubbleAudio, mTapBubbleAudio);
        mShowerAudioClipDatas.Add(GameAudioClipType.Hospital_MessionCompleteAudio, mMessionCompleteAudio);

    }

    /// <summary>
    /// Undoes InitContent. The camera goes back under the scene root rather than under its recorded
    /// parent. CleanShowerAssets runs first and walks mUITextures, so InitUI must already have run.
    /// The character transforms are reset to the same ±0.7 offsets InitContent used, not to values
    /// recorded beforehand.
    /// </summary>
    protected override void CleanContent() {
        mPlayStatus = PlayStatus.None;
        mMainCamera.transform.parent = mSceneRotTrans;
        CleanShowerAssets();
        if(mTempPonyRole != null) {
            GameObject.Destroy(mTempPonyRole);
            mTempPonyRole = null;
        }
        // Destroys the animation controller on the clone, whether it was reused or added in
        // CreatCharacter.
        if(mCharacterAnimationController != null) {
            Destroy(mCharacterAnimationController);
        }
        if(mCharacterRootTrans != null) {
            mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;
            CapsuleCollider tempCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
            if(tempCollider != null) {
                tempCollider.enabled = true;
            }
        }
        if(mBackgroundRootTrans != null) {
            mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
        }
        if(mCharacterRootTrans != null) {
            mCharacterRootTrans.gameObject.SetActive(false);
        }
        if(mCharacterTrans != null) {
            mCharacterTrans.gameObject.SetActive(false);
            mCharacterTrans.localPosition = Vector3.down * 0.7f;
            mCharacterTrans.localRotation = Quaternion.identity;
            mCharacterTrans.localScale = Vector3.one;
        }
        if(mCharacterParentTrans != null) {
            mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
            mCharacterParentTrans.localRotation = Quaternion.identity;
            mCharacterParentTrans.localScale = Vector3.one;
        }
        if(mCharacterShadow != null) {
            mCharacterShadow.gameObject.SetActive(true);
        }
        base.CleanContent();
    }

    #region UI
    Camera mUICamera;
    UITexture[] mUITextures;
    UIAtlas mUnloadAtlas;
    UIAtlas mUnloadListAtlas;
    UISprite mFinishFillSprite;
    GameScrollViewArrawController mTargetArrawController;
    GameShowerCureListData mShowerCureListData;
    GameObject mCheckListObj;
    GameHospitalTipData mDragToolTipData;
    Dictionary<GameObject, UISprite> mHairTipDatas;
    Dictionary<GameObject, UISprite> mLeafTipDatas;
    /// <summary>
    /// Subscribes to click and press events on every GameUISpriteIDButton under the UI root, and
    /// CleanUI unsubscribes the same set. The objects fetched with GameObject.Find must be active,
    /// since Find skips inactive objects.
    /// </summary>
    protected override void InitUI() {
        base.InitUI();
        mUICamera =
            mUiRootTrans.GetComponentInParent<UICamera>().GetComponent<Camera>();
        foreach(GameUISpriteIDButton tempButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()) {
            tempButton.onWidgetClicked += OnSpriteButtonClicked;
            tempButton.onWidgetPressed += OnSpriteButtonPressed;
        }
        mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
        // The atlas of the first UISprite under the UI root and the atlas of the check-list sprite
        // are kept so that CleanUI can unload their textures.
        mUnloadAtlas = mUiRootTrans.GetComponentInChildren<UISprite>().atlas;
        mDragToolTipData = mUiRootTrans.GetComponentInChildren<GameHospitalTipData>();
        mShowerCureListData = mUiRootTrans.GetComponentInChildren<GameShowerCureListData>();
        mCheckListObj = GameObject.Find("SpriteCheckList");
        mUnloadListAtlas = mCheckListObj.GetComponent<UISprite>().atlas;
        mTargetArrawController = mUiRootTrans.GetComponentInChildren<GameScrollViewArrawController>();
        // Pools of particle systems reused in round-robin order by PlayTaskCompleteParticleEffect
        // and by the comb and brush hit handling.
        mCompleteParticleSystems = GameObject.Find("CompleteParticleParent").GetComponentsInChildren<ParticleSystem>();
        mCombSingleParticles = GameObject.Find("ShowerSingleCompleteParents").GetComponentsInChildren<ParticleSystem>();
        mFinishFillSprite = GameObject.Find("SpriteFillCircle").GetComponent<UISprite>();
        // Hides the parent of the fill circle at start.
        mFinishFillSprite.transform.parent.gameObject.SetActive(false);
        mUIToolShieldObj = GameObject.Find("Showr_Sprite_ToolShield");
        mRightParentObj = GameObject.Find("RightParent");
        // Assigning onPress replaces any earlier handler on RightParent. While it is held the tool
        // shield shows and the check-list collider turns off, and on release the reverse happens.
        UIEventListener.Get(mRightParentObj).onPress = OnSpecialButtonClick;
        SetToolShieldActive(false);
    }

    /// <summary>
    /// Unsubscribes the button handlers before base cleanup, then unloads the two atlas textures
    /// captured in InitUI.
    /// </summary>
    protected override void CleanUI () {
        if(mUiRootTrans != null) {
            foreach(GameUISpriteIDButton tempButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()) {
                tempButton.onWidgetClicked -= OnSpriteButtonClicked;
                tempButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
            Resources.UnloadAsset(mUnloadAtlas.spriteMaterial.mainTexture);
            mUnloadAtlas = null;
            Resources.UnloadAsset(mUnloadListAtlas.spriteMaterial.mainTexture);
            mUnloadListAtlas = null;
        }
        base.CleanUI ();
    }
    #endregion

    #region background
    UITexture mBackground;
    Transform mBackgroundTrans;
    float mBackgroundEdgeRatio;
    /// <summary>
    /// Builds the background texture from backgroundResourceName, scales it by 1.7, normalizes its
    /// UV rect and centres it. Its parent is raised to y 0.7 while keeping its z.
    /// </summary>
    protected override void InitBackground() {
        base.InitBackground();
        mBackground = GenerateBackgroundUiTexture(new Vector3(1.89f, 1.7f, 1.7f), 0,
            null, backgroundResourceName);
        mBackground.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);
        mBackgroundTrans = mBackground.transform;
        mBackgroundTrans.localPosition = new Vector3(0f, 0f, 0f);
        mBackgroundTrans.parent.localPosition = new Vector3(0f, 0.7f, mBackgroundTrans.parent.localPosition.z);
        mBackgroundEdgeRatio = 0.9f;
        float tempHalfSizeH = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
        Vector3 tempLocalPos = mBackgroundTrans.localPosition;
        tempLocalPos.y += tempHalfSizeH;
        tempLocalPos = mBackgroundRootTrans.TransformPoint(tempLocalPos);
        tempLocalPos = mBackgroundTrans.localPosition;
        tempLocalPos.y -= tempHalfSizeH;
        tempLocalPos = mBackgroundRootTrans.TransformPoint(tempLocalPos);
    }

    protected override void CleanBackground() {
        if(mBackground != null) {
            Destroy(mBackground.gameObject);
            mBackground = null;
        }
        base.CleanBackground();
    }

    #endregion

    /// <summary>
    /// Creates "BackParent" under the camera rig and moves it to the background's world position
    /// before reparenting, so the background's local offset under it starts at zero. The local
    /// offset (0, 0.32, -2.7) and scale 1.6 set afterwards then decide where it ends up. Because
    /// the camera sits at z 2.85 facing -Z, this places the background across the rig origin, in
    /// view, and it turns with the camera.
    /// </summary>
    protected override void ProcessWhenSceneInited() {
        base.ProcessWhenSceneInited();
        Transform tempBackParentTrans = new GameObject("BackParent").transform;
        tempBackParentTrans.parent = mCameraRotateParentTrans;
        tempBackParentTrans.position = mBackgroundRootTrans.position;
        mBackgroundRootTrans.parent = tempBackParentTrans;
        tempBackParentTrans.localPosition = new Vector3(0f, 0.32f, -2.7f);
        tempBackParentTrans.localScale = Vector3.one * 1.6f;
        // Turns the rig so the scene starts viewed from a -60 degree yaw, and records that angle
        // in both camera angle fields.
        mCameraRotateParentTrans.localEulerAngles = -Vector3.up * 60f;

        mCameraRotateY = mCameraRotateParentTrans.localEulerAngles.y;
        mCameraLerpY = mCameraRotateY;

        // Character setup runs as a coroutine, and it starts PlayFlow itself when it finishes.
        StartCoroutine(CreatCharacter());
    }

    /// <summary>
    /// In PlayFlow, the Q key plays the tool-finished effect, W starts the end sequence and E
    /// queues the single-complete then idle animations.
    /// </summary>
    protected override void PlayUpdate() {
        base.PlayUpdate();
        switch(mPlayStatus) {
            case PlayStatus.PrepareFlow:
                break;
            case PlayStatus.PlayFlow:
                if(Input.GetKeyDown(KeyCode.Q)) {
                    PlayShowerCompleteEffect();
                }
                if(Input.GetKeyDown(KeyCode.W)) {
                    StartCoroutine(SwitchToEndFlowMode());
                }
                if (Input.GetKeyDown(KeyCode.E))
                {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingleComplete, GameCharacterAnimType.Common_Idle, false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays idle once for 0.1 s and then stops it.
    /// </summary>
    IEnumerator Test() {
        mCharacterAnimationController.PlayCharacterAnim(
            GameCharacterAnimType.Common_Idle, WrapMode.Once);
        yield return new WaitForSeconds(0.1f);
        mCharacterAnimationController.StopCharacterAnim();
    }

    /// <summary>
    /// Hands the character back to the dress controller and moves the background and camera out of
    /// the rig before destroying it. Destroying the rig first would destroy both along with it.
    /// </summary>
    protected override void PlayEnd() {
        NGUIDebug.Clear();
        mPlayStatus = PlayStatus.None;
        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
        mBackgroundRootTrans.parent = mContentRootTrans;
        mMainCamera.transform.parent = mCameraRotateParentTrans.parent;
        Destroy(mCameraRotateParentTrans.gameObject);
        base.PlayEnd();
    }

    /// <summary>
    /// Order matters: the base gets first chance, then anything outside ScenePlay is left
    /// unhandled. An open check list is closed before anything else, and only then does back leave
    /// for the main scene.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
            return true;

        if (mSceneStatus != SceneStatus.ScenePlay)
        {
            return false;
        }

        if(mShowerCureListData != null && mShowerCureListData.IsCheckListShow) {
            mShowerCureListData.ShowOrHideCureList(false);
            IsDragToRotateCamera = true;
            return true;
        }

        mGameMainController.WillSwitchNextScene(GameSceneId.Main);
        PlayEnd();
        return true;
    }

    /// <summary>
    /// Buttons are ignored in None and SwitchMode. The cast assumes every button is a
    /// GameUISpriteIDButton and throws InvalidCastException for any other type. IDs not handled
    /// here fall through to the base.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {
        if(mPlayStatus != PlayStatus.PlayFlow &&
           mPlayStatus != PlayStatus.PrepareFlow &&
           mPlayStatus != PlayStatus.StateFlow) {
            return false;
        }
        bool tempRet = true;
        switch(((GameUISpriteIDButton)pButton).buttonId) {
            case GameButtonId.Race_Next:
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                break;
            case GameButtonId.Race_Continue:
                mShowerCureListData.ShowOrHideCureList(false);
                IsDragToRotateCamera = true;
                break;
            case GameButtonId.Race_Back:
                mShowerCureListData.ShowOrHideCureList(true);
                break;
            case GameButtonId.Hospital_CloseCheckList:
                mShowerCureListData.ShowOrHideCureList(false);
                IsDragToRotateCamera = true;
                break;
            default:
                tempRet = false;
                break;
        }
        if(!tempRet) {
            tempRet = base.ProcessButtonClick(pButton);
        }
        return tempRet;
    }

    void OnSpecialButtonClick(GameObject pObj,bool pIsDown) {
        SetToolShieldActive(pIsDown);
    }

    /// <summary>
    /// Drops references to scene objects and materials. It unloads each UITexture's texture and
    /// clears that slot; slots with no texture are skipped, and then the whole array is discarded.
    /// </summary>
    void CleanShowerAssets() {
        makeupTarget = null;
        mMakeupKit = null;
        mMainMakeupKit = null;
        mDressController = null;
        mCameraRotateParentTrans = null;
        stainMaterialResName = null;
        waterMaterialResName = null;
        towelMaterialResName = null;
        faceMatertialResName = null;
        mStainMaterial = null;
        mWaterMaterial = null;
        mTowelMaterial = null;
        mFaceMaterial = null;
        mCheckListObj = null;
        mShowerCureListData = null;
        mUIToolShieldObj = null;
        mRightParentObj = null;
        mRibcageLeafPrefab = null;
        mPelvisLeafPrefab = null;
        mScullLeafPrefab = null;
        mShampooParticle = null;
        mShakeWaterParticle = null;
        mFinishedParitlce = null;
        mFireWorkPrefab = null;
        mCongratulationPrefab = null;
        mGetGiftPrefab = null;
        mDragToolTipData = null;
        for (int i = 0; i < mUITextures.Length; i++) {
            if (mUITextures[i].mainTexture != null) {
                Resources.UnloadAsset(mUITextures[i].mainTexture);
                mUITextures[i] = null;
            }
        }
        mUITextures = null;
    }
    /// <summary>
    /// Adds Tap and Drag to the gesture mask while keeping the base bits.
    /// </summary>
    protected override void InitSceneGestureTypes() {
        base.InitSceneGestureTypes();
        mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
    }

    /// <summary>
    /// Touch is refused outside PlayFlow, before the base gets a say.
    /// </summary>
    protected override bool AllowSceneTouch {
        get {
            if(mPlayStatus != PlayStatus.PlayFlow) {
                return false;
            }
            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// Casts a ray from the current mouse position, not the gesture's, and pops any bubble hit with
    /// a one-shot sound. It returns false even after popping one, so the tap is reported as
    /// unconsumed.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture) {
        if(base.ProcessSceneTapAfterBase(pTapGesture)) {
            return true;
        }
        RaycastHit pHit;
        if(Physics.Raycast(mMainCamera.ScreenPointToRay(Input.mousePosition), out pHit)) {
            GameObjectLookAtMainCamera tempLookAtMainCamera = 
                pHit.transform.GetComponent<GameObjectLookAtMainCamera>();
            if(tempLookAtMainCamera != null) {
                PlayEffectAudio(GameAudioClipType.Shower_TapBubbleAudio, false, true, 1f);
                tempLookAtMainCamera.GetTapMessage();
            }
        }
        return false;
    }

    /// <summary>
    /// Set true when play starts and each time the check list is closed.
    /// </summary>
    bool IsDragToRotateCamera {
        get;
        set;
    }

    /// <summary>
    /// Claims every drag the base did not handle while in PlayFlow, and refuses it otherwise.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture) {
        if(base.ProcessSceneDragAfterBase(pDragGesture)) {
            return true;
        }
        if(mPlayStatus != PlayStatus.PlayFlow) {
            return false;
        }
        return true;
    }

    #region create  character
    IEnumerator CreatCharacter() {
        // 重新创建character
        mTempPonyRole = 
            (GameObject)Instantiate(
                mCharacterTrans.gameObject, mCharacterTrans.position, mCharacterTrans.rotation);
        // The clone goes under the character parent and the original is deactivated. From here on
        // only the clone is visible and found by GameObject.Find.
        mTempPonyRole.name = "Stooge";
        mTempPonyRole.transform.parent = mCharacterParentTrans;
        mCharacterTrans.gameObject.SetActive(false);

        #region 初始化
        mShampooParticle = GameObject.Find("ShapooParticlePrefab").GetComponent<ParticleSystem>();
        mShakeWaterParticle = GameObject.Find("WaterEffectParent").GetComponentInChildren<ParticleSystem>();
        mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();

        // Reuses an existing GameAnimPlayerController on the clone or adds one, initializes it,
        // and plays idle once; it is stopped again after the 0.1 s wait below.
        mCharacterAnimationController = mTempPonyRole.GetComponent<GameAnimPlayerController>();
        if(mCharacterAnimationController == null) {
            mCharacterAnimationController = 
                mTempPonyRole.AddComponent<GameAnimPlayerController>();
        }
        mCharacterAnimationController.InitAnimationCompoment(mTempPonyRole.transform);
        mCharacterAnimationController.PlayCharacterAnim(
            GameCharacterAnimType.Common_Idle, WrapMode.Once);
        #endregion
        
        #region 创建物体重力
        // Iterates direct children only and matches names by substring. Wing, dress and shoe parts
        // are hidden. A "body" child gets a MeshCollider built from its skinned mesh's shared mesh
        // plus a Body collider tag; if several match, the last one becomes makeupTarget. At least
        // one must match, or the next line throws.
        foreach (Transform childPony in mTempPonyRole.transform) {
            if (childPony.name.Contains("wing") || childPony.name.Contains("dress") || childPony.name.Contains("shoes")) {
                childPony.gameObject.SetActive(false);
            } else if(childPony.name.Contains("body")) {
                makeupTarget = childPony.gameObject;
                MeshCollider tempMeshColliderObj = makeupTarget.AddComponent<MeshCollider>();
                SkinnedMeshRenderer tempSkinMeshRenderer = makeupTarget.GetComponent<SkinnedMeshRenderer>();
                tempMeshColliderObj.sharedMesh = tempSkinMeshRenderer.sharedMesh;
                GameShowerColliderData tempShowerColliderData = 
                    makeupTarget.AddComponent<GameShowerColliderData>();
                tempShowerColliderData.selfShowerColliderType = ShowerColliderType.Body;
            }
        }
        #endregion
        //创建身体所需透明材质
        SkinnedMeshRenderer tempSkinRenderer = makeupTarget.GetComponent<SkinnedMeshRenderer>();
        // Copies the current skin material and samples its texture's centre pixel as the skin
        // colour, for example pixel (512, 256) of a 1024x512 texture. GetPixel requires the
        // texture to be readable.
        Material tempMatObj = Instantiate(tempSkinRenderer.material) as Material;
        Texture2D tempTex = (Texture2D)tempMatObj.mainTexture;
        Color pSkinColor = tempTex.GetPixel(tempTex.width / 2, tempTex.height / 2);

        mWaterMaterial = Instantiate(waterMaterialResName) as Material;
        mStainMaterial = Instantiate(stainMaterialResName) as Material;
        mTowelMaterial = Instantiate(towelMaterialResName) as Material;
        mFaceMaterial = Instantiate(faceMatertialResName) as Material;

        // Assigns a five-slot array and reads it back to get a five-length copy, fills the slots
        // as stain, water, towel, face and skin from 0 to 4, and assigns it again. Unity draws
        // materials beyond the submesh count over the last submesh, so the layers stack on the
        // body.
        tempSkinRenderer.materials = new Material[5];
        Material[] tempMatList = tempSkinRenderer.materials;
        tempMatList[4] = tempMatObj;
        tempMatList[3] = mFaceMaterial;
        tempMatList[2] = mTowelMaterial;
        tempMatList[1] = mWaterMaterial;
        tempMatList[0] = mStainMaterial;
        tempSkinRenderer.materials = tempMatList;

        // Water, towel and face start invisible. The nozzle, towel and face-fade routines raise or
        // lower these alphas later.
        Color TempWaterColor = mWaterMaterial.color;
        TempWaterColor.a = 0f;
        mWaterMaterial.color = TempWaterColor;

        Color TempTowelColor = mTowelMaterial.color;
        TempTowelColor.a = 0f;
        mTowelMaterial.color = TempTowelColor;

        Color TempFaceColor = mFaceMaterial.color;
        TempFaceColor.a = 0f;
        mFaceMaterial.color = TempFaceColor;

        yield return new WaitForSeconds(0.1f);

        mCharacterAnimationController.StopCharacterAnim();

        #region 创建贴纸

        // Moves the leaf and hair holders under objects found by these names so they follow that
        // part of the skeleton. Because the original character was deactivated above, Find
        // resolves these names on the clone.
        Transform TempParentTrans = GameObject.Find("Horse001Ribcage").transform;
        Transform TempChildTrans = GameObject.Find("Leaf_Parent_Ribcage").transform;
        Transform TempHairTrans = GameObject.Find("Hair_Ribcage_Parent").transform;
        TempChildTrans.parent = TempParentTrans;
        TempHairTrans.parent = TempParentTrans;

        // Tints every hair piece with the sampled skin colour. Renderer.material gives each
        // renderer its own material instance.
        foreach (Transform childHair in TempHairTrans) {
            childHair.GetComponent<Renderer>().material.color = pSkinColor;
        }
        
        TempParentTrans = GameObject.Find("Horse001Pelvis").transform;
        TempChildTrans = GameObject.Find("Leaf_Parent_Pelvis").transform;
        TempHairTrans = GameObject.Find("Hair_Pelvis_Parent").transform;
        TempChildTrans.parent = TempParentTrans;
        TempHairTrans.parent = TempParentTrans;

        foreach (Transform childHair in TempHairTrans) {
            childHair.GetComponent<Renderer>().material.color = pSkinColor;
        }

        TempParentTrans = GameObject.Find("Horse001Scull").transform;
        TempChildTrans = GameObject.Find("Leaf_Parent_Head").transform;
        TempChildTrans.parent = TempParentTrans;

        TempChildTrans = GameObject.Find("PonyHeadShield").transform;
        TempChildTrans.parent = TempParentTrans;

        #endregion
         
        // Waits a frame so the reparented objects have their new positions before they are
        // projected to UI space.
        yield return new WaitForEndOfFrame();

        #region 创建任务提示箭头
        // Pairs tip sprites with Leaf and Hair colliders in FindObjectsOfType order, sharing one
        // index across both kinds, so there must be at least as many sprites as leaf and hair
        // colliders combined. Each sprite is placed at its collider's projected UI position,
        // scaled to 0.5 and hidden.
        UISprite[] tempSpriteRetList =
            GameObject.Find("HairOrLeafTipParent").GetComponentsInChildren<UISprite>();
        GameShowerColliderData[] tempShowerColliderDataArr =
            GameObject.FindObjectsOfType<GameShowerColliderData>();
        int tempIndex = 0;
        mLeafTipDatas = new Dictionary<GameObject, UISprite>();
        mHairTipDatas = new Dictionary<GameObject, UISprite>();
        for(int i = 0; i < tempShowerColliderDataArr.Length; i++) {
            if(tempShowerColliderDataArr[i].selfShowerColliderType ==
               ShowerColliderType.LeafType) {
                mLeafTipDatas.Add(
                    tempShowerColliderDataArr[i].gameObject,
                    tempSpriteRetList[tempIndex]);
                tempSpriteRetList[tempIndex].transform.position =
                    GetWorldToUIPos(tempShowerColliderDataArr[i].transform.position);
                tempSpriteRetList[tempIndex].transform.localScale = Vector3.one * 0.5f;
                // TransformPoint applies the sprite's own 0.5 scale, so the 100-unit lift becomes
                // 50 units along the sprite's up axis before any parent scale.
                tempSpriteRetList[tempIndex].transform.position =
                    tempSpriteRetList[tempIndex].transform.TransformPoint(Vector3.up * 100f);
                tempSpriteRetList[tempIndex].alpha = 0f;
                tempIndex++;
            } else if(tempShowerColliderDataArr[i].selfShowerColliderType ==
                      ShowerColliderType.Hair) {
                mHairTipDatas.Add(
                    tempShowerColliderDataArr[i].gameObject,
                    tempSpriteRetList[tempIndex]);
                tempSpriteRetList[tempIndex].transform.position =
                    GetWorldToUIPos(tempShowerColliderDataArr[i].transform.position);
                tempSpriteRetList[tempIndex].transform.localScale = Vector3.one * 0.5f;
                tempSpriteRetList[tempIndex].transform.position =
                    tempSpriteRetList[tempIndex].transform.TransformPoint(Vector3.up * 100f);
                tempSpriteRetList[tempIndex].alpha = 0f;
                tempIndex++;
            }
        }
        #endregion

        // Switches the clone to looping idle and hands over to the prepare coroutine, which opens
        // PlayFlow.
        yield return new WaitForEndOfFrame();

        mCharacterAnimationController.PlayCharacterAnim(
            GameCharacterAnimType.Common_Idle, WrapMode.Loop);

        StartCoroutine(SwitchToPrepareFlowMode());
    }

    /// <summary>
    /// Raises the face alpha by deltaTime each frame for one second. Starting at 0 at a steady 60
    /// fps, 60 steps of about 1/60 bring it to roughly 1.
    /// </summary>
    IEnumerator FaceRedMaterialChange() {
        float tempTargetTime = Time.time + 1f;
        Color tempTargetColor = mFaceMaterial.color;
        while(tempTargetTime > Time.time) {
            tempTargetColor.a += Time.deltaTime * 1f;
            mFaceMaterial.color = tempTargetColor;
            yield return new WaitForEndOfFrame();
        }
    }

    void SetMakeUpkitDataAndBrushData() {
    }

    /// <summary>
    /// Stamps five dots with the makeup kit, each as its own stroke with a paint end. The positions
    /// are texel coordinates divided by 1024 to give UVs, for example 442/1024 ≈ 0.43. MakeupKit
    /// must be assigned before this runs.
    /// </summary>
    void SetBlotAndScar() {
        float[,] tempBlotPosArray = new float[,] {
            { 442f / 1024f, 160f / 1024f },
            { 400f / 1024f, 248f / 1024f },
            { 568f / 1024f, 240f / 1024f },
            { 304f / 1024f, 258f / 1024f },
            { 276f / 1024f, 314f / 1024f }
        };
        for(int i = 0; i < 5; i++) {
            MakeupKit.Paint(new Vector2(tempBlotPosArray[i, 0], tempBlotPosArray[i, 1]));
            MakeupKit.PaintEnd();
        }
    }

    public TallenorMakeupPaintKit MakeupKit {
        get;
        set;
    }

    /// <summary>
    /// Keeps ShowerTipArrawEffect looping while true, and StopShowerTipEffect clears it. Concurrent
    /// runs share this one flag.
    /// </summary>
    bool pIsTipShouldShow {
        get;
        set;
    }

    /// <summary>
    /// Blinks the leaf or hair tip sprites every 0.25 s. The counter goes from 1 to 6 and the alpha
    /// is counter % 2, giving 1, 0, 1, 0, 1, 0 over about 1.5 s. pTempTime starts at 0, so the
    /// first change happens on the first frame. Clearing the flag ends it early, and every exit
    /// leaves the sprites at alpha 0.
    /// </summary>
    public IEnumerator ShowerTipArrawEffect(bool pIsHairTip = false) {
        pIsTipShouldShow = true;
        float pTempTime = 0f;
        float pChangeNumber = 0f;
        ICollection pTaregetSprites;
        if(pIsHairTip) {
            pTaregetSprites = mHairTipDatas.Values;
        } else {
            pTaregetSprites = mLeafTipDatas.Values;
        }
        while(pIsTipShouldShow && pChangeNumber < 6f) {
            if(pTempTime < Time.time) {
                pTempTime = Time.time + 0.25f;
                pChangeNumber = pChangeNumber + 1f;
                float tempValue = pChangeNumber % 2f;
                foreach(UISprite tempSprite in pTaregetSprites) {
                    tempSprite.alpha = tempValue;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        pIsTipShouldShow = false;
        foreach(UISprite tempSprite in pTaregetSprites) {
            tempSprite.alpha = 0f;
        }
    }

    public void StopShowerTipEffect() {
        pIsTipShouldShow = false;
    }

    /// <summary>
    /// Deactivates the tip sprite paired with a finished object. Null or unpaired objects are
    /// ignored.
    /// </summary>
    public void DisableTipArraw(GameObject pTargetObj, bool pIsHairTip = false) {
        if(pTargetObj == null) {
            return;
        }
        if(pIsHairTip) {
            if(mHairTipDatas.ContainsKey(pTargetObj)) {
                mHairTipDatas[pTargetObj].gameObject.SetActive(false);
            }
        } else if(mLeafTipDatas.ContainsKey(pTargetObj)) {
            mLeafTipDatas[pTargetObj].gameObject.SetActive(false);
        }
    }

    public GameHospitalTipData ShowerToolsTipData {
        get {
            return mDragToolTipData;
        }
    }

    /// <summary>
    /// The tool shield and the check-list button are always set to opposite states.
    /// </summary>
    public void SetToolShieldActive(bool pIsActive) {
        mUIToolShieldObj.SetActive(pIsActive);
        SetCheckListButtonActive(!pIsActive);
    }

    /// <summary>
    /// Handles a single tool hit at a surface point. Comb and brush hits move the next pooled
    /// particle to the hit point and face it along the normal. Nozzle, towel and blower hits do
    /// nothing here, since their work happens in GetShowerToolMessage. pIsComplete suppresses the
    /// completion effects.
    /// </summary>
    public void GetShowerToolHitDataMessage(ShowerToolType pTargetType, Vector3 pNormalVec, Vector3 pHitPos, bool pIsComplete) {
        float tempFromValue = 0f, tempToValue = 0f;
        switch(pTargetType) {
            case ShowerToolType.Shower_MessionComb:
                mCombSingleParticles[mCombParticleIndex].transform.position = pHitPos;
                mCombSingleParticles[mCombParticleIndex].transform.forward = pNormalVec;
                mCombParticleIndex++;
                if(mCombParticleIndex == mCombSingleParticles.Length) {
                    mCombParticleIndex = 0;
                }

                // Comb progress counts hits out of 11, for example from 3/11 ≈ 0.27 to 4/11 ≈
                // 0.36. The effect plays on the eleventh hit, and the counter is not capped
                // afterwards.
                tempFromValue = (float)leafMessionCompleteNum / (float)11;
                leafMessionCompleteNum += 1;
                tempToValue = (float)leafMessionCompleteNum / (float)11;
                combProgressValue = tempToValue;
                SetFinishedSpriteFillAmount(tempFromValue, tempToValue);
                if(leafMessionCompleteNum == 11 && !pIsComplete) {
                    PlayShowerCompleteEffect();
                }
                break;
            case ShowerToolType.Shower_MessionShampoo:
                mShampooParticle.transform.position = pHitPos;
                mShampooParticle.transform.forward = pNormalVec;
                // Moves the shampoo particle 0.02 units along the surface normal so it sits just
                // off the body.
                Vector3 tempParLocalPos = mShampooParticle.transform.TransformPoint(Vector3.forward * 0.02f);
                mShampooParticle.transform.position = tempParLocalPos;
                if(mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    if(!shampooMessionCompleteStatus) {
                        Color TempColor = mStainMaterial.color;
                        // While shampoo is not yet complete, each 0.2 s step lowers the stain
                        // alpha by 0.15 but not below 0.5: 1.0 goes to 0.85, 0.7, 0.55 and then
                        // 0.5, after which it stays.
                        if(TempColor.a > 0.5f) {
                            TempColor.a -= 0.15f;
                            TempColor.a = Mathf.Clamp(TempColor.a, 0.5f, 1f);
                            mStainMaterial.color = TempColor;
                        }
                    }


                    tempFromValue = shampooProgressValue;
                    shampooProgressValue += 0.1f;
                    // The clamp pins the sum at exactly 1 even if ten float adds of 0.1 stop just
                    // short or overshoot, so the equality test below is eventually met.
                    shampooProgressValue = Mathf.Clamp(shampooProgressValue, 0f, 1f);
                    tempToValue = shampooProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);

                    if(shampooProgressValue == 1f) {
                        if(!shampooMessionCompleteStatus && !pIsComplete) {
                            shampooMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                    }
                }

                break;
            case ShowerToolType.Shower_MessionBrush:
                mCombSingleParticles[mCombParticleIndex].transform.position = pHitPos;
                mCombSingleParticles[mCombParticleIndex].transform.forward = pNormalVec;
                mCombParticleIndex++;
                if(mCombParticleIndex == mCombSingleParticles.Length) {
                    mCombParticleIndex = 0;
                }
                // Brush progress is counted out of 9, but the effect fires on the fifth hit, when
                // progress is 5/9 ≈ 0.56.
                tempFromValue = (float)hairMessionCompleteNum / (float)9;
                hairMessionCompleteNum += 1;
                tempToValue = (float)hairMessionCompleteNum / (float)9;
                brushProgressValue = tempToValue;
                SetFinishedSpriteFillAmount(tempFromValue, tempToValue);
                if(hairMessionCompleteNum == 5 && !pIsComplete) {
                    PlayShowerCompleteEffect();
                }
                break;
            case ShowerToolType.Shower_MessionNozzle:
                break;
            case ShowerToolType.Shower_MessionTowel:
                break;
            case ShowerToolType.Shower_MessionBlower:
                break;
            case ShowerToolType.Shower_MessionFlour:
                // 可以改变进度条
                if(!towelMessionCompleteStatus) {
                    return;
                }
                if(mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    tempFromValue = flourProgressValue;
                    flourProgressValue += 0.1f;
                    flourProgressValue = Mathf.Clamp(flourProgressValue, 0f, 1f);
                    tempToValue = flourProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);
                    if(flourProgressValue == 1f && !flourMessionCompleteStatus) {
                        if(!pIsComplete) {
                            flourMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                    }
                }
                break;
            case ShowerToolType.Shower_MessionPerfume:
                // Perfume uses the same towel gate and throttle. The effect plays before the
                // status flag is set.
                if(towelMessionCompleteStatus && mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    tempFromValue = perfumeProgressValue;
                    perfumeProgressValue += 0.1f;
                    perfumeProgressValue = Mathf.Clamp(perfumeProgressValue, 0f, 1f);
                    tempToValue = perfumeProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);
                    if(perfumeProgressValue == 1f && !perfumeMessionCompleteStatus) {
                        if(!pIsComplete) {
                            PlayShowerCompleteEffect();
                            perfumeMessionCompleteStatus = true;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Picks the character reaction when a tool drag ends. Most tools use the first or second end
    /// animation depending on whether playLoopAnimIndex is 0, followed by the single-complete
    /// animation. The nozzle shakes water, and the blower plays the once variant and then returns
    /// to idle.
    /// </summary>
    public void GetToolDragEndMessage(ShowerToolType pTargetType) {
        switch(pTargetType) {
            case ShowerToolType.Shower_MessionComb:
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionShampoo:
                // Parks the shampoo particle 100 units below the origin, out of view, once shampoo
                // dragging stops.
                mShampooParticle.transform.position = Vector3.down * 100f;
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionNozzle:
                PlayCurAnimationQueue(GameCharacterAnimType.Shower_ShakeWater, GameCharacterAnimType.Shower_SingleComplete, false);
                break;
            case ShowerToolType.Shower_MessionTowel:
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionBlower:
                PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingelCompleteOnce, GameCharacterAnimType.Common_Idle, false);
                break;
            case ShowerToolType.Shower_MessionBrush:
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionFlour:
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            case ShowerToolType.Shower_MessionPerfume:
                if(playLoopAnimIndex == 0) {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndFirst, GameCharacterAnimType.Shower_SingleComplete, false);
                } else {
                    PlayCurAnimationQueue(GameCharacterAnimType.Shower_EndSecond, GameCharacterAnimType.Shower_SingleComplete, false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles continuous use each frame for the nozzle, towel and blower. The timed part of each
    /// branch runs at most once per 0.2 s through the shared mOperatDuration. pIsComplete
    /// suppresses completion.
    /// </summary>
    public void GetShowerToolMessage(ShowerToolType pTargetType, bool pIsComplete) {
        float tempFromValue = 0f, tempToValue = 0f;
        switch(pTargetType) {
            case ShowerToolType.Shower_MessionNozzle:
                // Fades every live shampoo particle by 0.8 × deltaTime per call, about 0.013 a
                // frame at 60 fps.
                int meshCount = mShampooParticle.particleCount;
                ParticleSystem.Particle[] changeParticles = new ParticleSystem.Particle[meshCount];
                mShampooParticle.GetParticles(changeParticles);
                for(int i = 0; i < changeParticles.Length; i++) {
                    Color tempColor = changeParticles[i].color;
                    tempColor.a -= Time.deltaTime * 0.8f;
                    tempColor.a = Mathf.Clamp(tempColor.a, 0f, 1f);
                    changeParticles[i].color = tempColor;
                }
                mShampooParticle.SetParticles(changeParticles, meshCount);
                // 刷新物体的显示
                if(mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    // The water alpha rises by 0.15 per step, and the towel alpha is set to match
                    // it. Progress is skipped until shampoo is complete.
                    Color TempColor = mWaterMaterial.color;
                    TempColor.a += 0.15f;
                    TempColor.a = Mathf.Clamp(TempColor.a, 0f, 1f);
                    mWaterMaterial.color = TempColor;
                    mTowelMaterial.color = new Color(mTowelMaterial.color.r, mTowelMaterial.color.g, mTowelMaterial.color.b, TempColor.a);

                    if(!shampooMessionCompleteStatus) {
                        return;
                    }
                    TempColor = mStainMaterial.color;
                    // The stain only fades here once shampoo has brought it down to 0.5 or below:
                    // 0.5 goes to 0.35, 0.2, 0.05 and then 0.
                    if(TempColor.a <= 0.5f) {
                        TempColor.a -= 0.15f;
                        TempColor.a = Mathf.Clamp(TempColor.a, 0f, 1f);
                        mStainMaterial.color = TempColor;
                    }

                    tempFromValue = nozzleProgressValue;
                    nozzleProgressValue += 0.1f;
                    nozzleProgressValue = Mathf.Clamp(nozzleProgressValue, 0f, 1);
                    tempToValue = nozzleProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);

                    // Finishing the nozzle resets shampoo progress and status. After that the
                    // nozzle gate closes until shampoo is done again.
                    if(nozzleProgressValue == 1f) {
                        if(!nozzleMessionCompleteStatus && !pIsComplete) {
                            nozzleMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                            shampooProgressValue = 0f;
                            shampooMessionCompleteStatus = false;
                        }
                    }
                }
                break;
            case ShowerToolType.Shower_MessionTowel:
                if(mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    // Drying lowers both the water and towel alphas by 0.15 per step even before
                    // the nozzle is complete. Only progress waits for the nozzle.
                    Color TempColor = mWaterMaterial.color;
                    TempColor.a -= 0.15f;
                    TempColor.a = Mathf.Clamp(TempColor.a, 0f, 1f);
                    mWaterMaterial.color = TempColor;
                    TempColor = mTowelMaterial.color;
                    TempColor.a -= 0.15f;
                    TempColor.a = Mathf.Clamp(TempColor.a, 0f, 1f);
                    mTowelMaterial.color = TempColor;

                    if(!nozzleMessionCompleteStatus) {
                        return;
                    }


                    tempFromValue = towelProgressValue;
                    towelProgressValue += 0.1f;
                    towelProgressValue = Mathf.Clamp(towelProgressValue, 0f, 1f);
                    tempToValue = towelProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);

                    // Finishing the towel resets nozzle progress and status, and sets the towel
                    // flag that the blower, flour and perfume steps require.
                    if(towelProgressValue == 1) {
                        if(!towelMessionCompleteStatus && !pIsComplete) {
                            towelMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                            nozzleProgressValue = 0f;
                            nozzleMessionCompleteStatus = false;
                        }
                    }
                }
                break;
            case ShowerToolType.Shower_MessionBlower:
                if(!towelMessionCompleteStatus) {
                    break;
                }
                if(mOperatDuration < Time.time) {
                    mOperatDuration = Time.time + 0.2f;
                    tempFromValue = blowerProgressValue;
                    blowerProgressValue += 0.1f;
                    blowerProgressValue = Mathf.Clamp(blowerProgressValue, 0f, 1f);
                    tempToValue = blowerProgressValue;
                    SetFinishedSpriteFillAmount(tempFromValue, tempToValue);

                    if(blowerProgressValue == 1) {
                        if(!blowerMessionCompleteStatus && !pIsComplete) {
                            blowerMessionCompleteStatus = true;
                            PlayShowerCompleteEffect();
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Resets tools in the order nozzle, towel, blower, brush, flour, perfume, keeping the first
    /// pLimitIndex of them. For example, 2 keeps nozzle and towel and resets the rest. A tool whose
    /// progress is already 0 keeps its status flag. Shampoo and comb are not touched.
    /// </summary>
    void ResetAllToolStatus(int pLimitIndex = 0) {
        if(nozzleProgressValue != 0f && pLimitIndex < 1) {
            nozzleProgressValue = 0f;
            nozzleMessionCompleteStatus = false;
        }
        if(towelProgressValue != 0f && pLimitIndex < 2) {
            towelProgressValue = 0f;
            towelMessionCompleteStatus = false;
        }
        if(blowerProgressValue != 0f && pLimitIndex < 3) {
            blowerProgressValue = 0f;
            blowerMessionCompleteStatus = false;
        }
        if(brushProgressValue != 0f && pLimitIndex < 4) {
            brushProgressValue = 0f;
            brushMessionCompleteStatus = false;
        }
        if(flourProgressValue != 0f && pLimitIndex < 5) {
            flourProgressValue = 0f;
            flourMessionCompleteStatus = false;
        }
        if(perfumeProgressValue != 0f && pLimitIndex < 6) {
            perfumeProgressValue = 0f;
            perfumeMessionCompleteStatus = false;
        }
    }

    public void PlayShakeWaterEffect() {
        mShakeWaterParticle.Play();
    }

    /// <summary>
    /// Plays the finished burst and the tool-finished sound as a one-shot.
    /// </summary>
    public void PlayShowerCompleteEffect() {
        mFinishedParitlce.Play();
        PlayEffectAudio(GameAudioClipType.Shower_ToolFinishedAudio, false, true, 1f);
    }

    /// <summary>
    /// Plays the next pooled completion system at the position and then advances the index,
    /// wrapping at the end: with three systems it goes 0, 1, 2, 0. Small requests play nothing.
    /// </summary>
    public void PlayTaskCompleteParticleEffect(Vector3 pTargetPos, bool pIsSmall) {
        if(!pIsSmall) {
            mCompleteParticleSystems[mCompleteParticleIndex].transform.position = pTargetPos;
            mCompleteParticleSystems[mCompleteParticleIndex].Play();
            mCompleteParticleIndex++;
            if(mCompleteParticleIndex == mCompleteParticleSystems.Length) {
                mCompleteParticleIndex = 0;
            }
        }
    }

    public void SetFinishedSpriteFillAmount(float pFromValue, float pToValue) {
    }

    public void SetCurMessionStep(ShowerToolType pToolType) {
    }

    void ItweenSpriteFillChange(float pValue) {
        mFinishFillSprite.fillAmount = pValue;
    }

    ShowerToolType mCurShowerToolType {
        get;
        set;
    }

    /// <summary>
    /// Restarts the check-list animation from the beginning even if it is mid-play, marks the
    /// tool's step, and sets the overall bar to the completed count out of 8, for example 3/8 =
    /// 0.375. The count is read here, not incremented.
    /// </summary>
    public void GetMessionCompleteMessage(ShowerToolType pToolType) {
        if(mCheckListObj.GetComponent<Animation>().isPlaying) {
            mCheckListObj.GetComponent<Animation>().Stop();
            mCheckListObj.GetComponent<Animation>().Rewind();
        }
        mCheckListObj.GetComponent<Animation>().Play();
        mShowerCureListData.ActiveCureStepFinishedObj(pToolType);
        float tempPerValue = (float)showerAllMessionCompleteNum / (float)8;
        mShowerCureListData.SetCureProgressValue(tempPerValue);
    }

    public void SetCheckListButtonActive(bool pIsEnabled) {
        mCheckListObj.GetComponent<Collider>().enabled = pIsEnabled;
    }

    /// <summary>
    /// Queues two animations in random-list mode through the clone's controller.
    /// </summary>
    public void PlayCurAnimationQueue(GameCharacterAnimType pFirstType, GameCharacterAnimType pSecondType, bool pIsLoop = false) {
        mCharacterAnimationController.PlayCharacterAnimsQueue(pFirstType, pSecondType, pIsLoop, AnimListPlayMode.RandomList);
    }

    public void PlayCurAnimation(GameCharacterAnimType pFirstType, WrapMode pWrapMode) {
        mCharacterAnimationController.PlayCharacterAnim(pFirstType, pWrapMode);
    }

    public void StopCurAnim() {
        mCharacterAnimationController.StopCharacterAnim();
    }

    /// <summary>
    /// Does nothing while music is off. A missing type only logs a warning. One-shot requests play
    /// through the character's animation controller at volume 1, ignoring pIsLoop and pVolume.
    /// Otherwise the scene manager's own AudioSource, added on first use, is reconfigured, so any
    /// clip already on it is replaced.
    /// </summary>
    public void PlayEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1f) {
        if(!mGameMainController.MusicIsOn) {
            return;
        }
        AudioSource tempSource = transform.GetComponent<AudioSource>();
        if(tempSource == null) {
            tempSource = gameObject.AddComponent<AudioSource>();
        }
        if(!mShowerAudioClipDatas.ContainsKey(pTargetType)) {
            Debug.LogWarning("not exist");
            return;
        }
        AudioClip tempClip = mShowerAudioClipDatas[pTargetType];
        if(pIsOneShot) {
            mCharacterAnimationController.PlayTargetAudio(tempClip, false, true, 1f);
            return;
        }
        tempSource.volume = pVolume;
        tempSource.loop = pIsLoop;
        tempSource.clip = tempClip;
        tempSource.Play();
    }
    /// <summary>
    /// Stops only the scene manager's own AudioSource, not one-shots played through the character.
    /// It also does nothing while music is off.
    /// </summary>
    public void StopEffectAudio() {
        if(!mGameMainController.MusicIsOn) {
            return;
        }
        AudioSource tempSource = transform.GetComponent<AudioSource>();
        if(tempSource == null) {
            tempSource = gameObject.AddComponent<AudioSource>();
        }
        tempSource.Stop();
    }
    /// <summary>
    /// Returns 0 for an unknown type or a missing clip, and otherwise the clip length in seconds.
    /// </summary>
    public float GetEffectAudioLength(GameAudioClipType pTargetType) {
        if(!mShowerAudioClipDatas.ContainsKey(pTargetType)) {
            Debug.LogWarning("not exist");
            return 0f;
        }
        AudioClip tempClip = mShowerAudioClipDatas[pTargetType];
        if(tempClip == null) {
            return 0f;
        }
        return tempClip.length;
    }
    public void MoveToolPage(Vector3 pPos) {
        mTargetArrawController.MoveToolMenu(pPos);
    }

    #region message
    /// <summary>
    /// Hit counters for the comb (out of 11) and brush (out of 9), raised in
    /// GetShowerToolHitDataMessage.
    /// </summary>
    public int leafMessionCompleteNum {
        get;
        set;
    }
    public int hairMessionCompleteNum {
        get;
        set;
    }
    /// <summary>
    /// Per-tool completion flags. Shampoo, nozzle and towel gate the next step, and completing a
    /// later step clears the earlier flag as described in GetShowerToolMessage.
    /// </summary>
    public bool shampooMessionCompleteStatus {
        get;
        set;
    }
    public bool nozzleMessionCompleteStatus {
        get;
        set;
    }
    public bool towelMessionCompleteStatus {
        get;
        set;
    }
    public bool blowerMessionCompleteStatus {
        get;
        set;
    }
    public bool brushMessionCompleteStatus {
        get;
        set;
    }
    public bool flourMessionCompleteStatus {
        get;
        set;
    }
    public bool perfumeMessionCompleteStatus {
        get;
        set;
    }
    /// <summary>
    /// Picks the first (0) or second end animation in GetToolDragEndMessage.
    /// </summary>
    public int playLoopAnimIndex {
        get;
        set;
    }
    /// <summary>
    /// Per-tool progress values in the range 0 to 1, advanced in 0.1 steps or by hit fractions and
    /// clamped where they are timed.
    /// </summary>
    public float combProgressValue {
        get;
        set;
    }
    public float shampooProgressValue {
        get;
        set;
    }
    public float nozzleProgressValue {
        get;
        set;
    }
    public float towelProgressValue {
        get;
        set;
    }
    public float blowerProgressValue {
        get;
        set;
    }
    public float brushProgressValue {
        get;
        set;
    }
    public float flourProgressValue {
        get;
        set;
    }
    public float perfumeProgressValue {
        get;
        set;
    }
    /// <summary>
    /// The overall completed-step count, shown out of 8 in GetMessionCompleteMessage.
    /// </summary>
    public int showerAllMessionCompleteNum {
        get;
        set;
    }
    public int showerToolsFirstPageFinishedNum {
        get;
        set;
    }
    public int showerToolsSecondPageFinishedNum {
        get;
        set;
    }
    #endregion

    #endregion

    #region switch
    public GameObject mFireWorkPrefab;
    public GameObject mCongratulationPrefab;
    public GameObject mGetGiftPrefab;

    /// <summary>
    /// Sets the flag cleared in Init, then polls every frame until the scene transition finishes.
    /// After that it goes straight to PlayFlow and enables camera drag.
    /// </summary>
    IEnumerator SwitchToPrepareFlowMode() {
        mGameMainController.CopyDressStartPrepared = true;
        while(!mGameMainController.SceneSwitchTransitionFinished) {
            yield return new WaitForEndOfFrame();
        }
        mPlayStatus = PlayStatus.PlayFlow;
        IsDragToRotateCamera = true;
    }

    /// <summary>
    /// Sets the status to None first so touch and buttons stop. It starts the win animation, which
    /// hands over to a looping all-complete one, and spawns the effects. After 3 s it shows a gift
    /// card, credits one gift count before the card is dismissed, and enters the main scene once
    /// the card reports it is hidden.
    /// </summary>
    IEnumerator SwitchToEndFlowMode() {
        mPlayStatus = PlayStatus.None;
        yield return new WaitForEndOfFrame();
        // 最后一个动作是永远循环
        mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Shower_AllComplete, true, AnimListPlayMode.RandomList);
        CreateCompleteEffectObjs();
        yield return new WaitForSeconds(3f);
        GameObject tempGameChestCard = TallenorGlobalDefs.AddChild(GameObject.Find("Center"), null, mGetGiftPrefab);
        tempGameChestCard.transform.localPosition = Vector3.zero;
        GameFeedGiftEffect giftEffect = 
            tempGameChestCard.GetComponent<GameFeedGiftEffect>();
        giftEffect.GiftCategory = GameFeedCategory.Gift;
        mData.AddFeedRemainingCount(GameFeedCategory.Gift, 1);
        while(!giftEffect.IsGiftEffectHide){
            yield return new WaitForEndOfFrame();
        }
        EnterGameScene(GameSceneId.Main);
    }

    /// <summary>
    /// Spawns the fireworks under "Bottom" and the congratulation under "Top" with a reset local
    /// transform. Each takes its parent's layer; only the root object's layer is changed.
    /// </summary>
    void CreateCompleteEffectObjs() {
        Transform TempParentTrans = GameObject.Find("Bottom").transform;
        GameObject TempGoodEffectObj = (GameObject)Instantiate(mFireWorkPrefab);
        TempGoodEffectObj.transform.parent = TempParentTrans;
        TempGoodEffectObj.transform.localPosition = Vector3.zero;
        TempGoodEffectObj.transform.localEulerAngles = Vector3.zero;
        TempGoodEffectObj.transform.localScale = Vector3.one;
        TempGoodEffectObj.layer = TempParentTrans.gameObject.layer;


        TempParentTrans = GameObject.Find("Top").transform;
        GameObject TempCongratulationObj = (GameObject)Instantiate(mCongratulationPrefab);
        TempCongratulationObj.transform.parent = TempParentTrans;
        TempCongratulationObj.transform.localPosition = Vector3.zero;
        TempCongratulationObj.transform.localEulerAngles = Vector3.zero;
        TempCongratulationObj.transform.localScale = Vector3.one;
        TempCongratulationObj.layer = TempParentTrans.gameObject.layer;
    }
    #endregion

    #region Test
    public void GoToStore() {
        // Starts the base store-entry coroutine with a null argument.
        StartCoroutine(UpdateProductInfosAndEnterStore(null));
    }
    #endregion
    /// <summary>
    /// Background texture name passed to GenerateBackgroundUiTexture in InitBackground.
    /// </summary>
    public string backgroundResourceName = "pony_spa_bg";

    #region Particle
    /// <summary>
    /// Pools with wrap-around indices. The complete pool is advanced by
    /// PlayTaskCompleteParticleEffect, and the comb pool by comb and brush hits.
    /// </summary>
    ParticleSystem[] mCompleteParticleSystems;
    int mCompleteParticleIndex;
    ParticleSystem[] mCombSingleParticles;
    int mCombParticleIndex;

    /// <summary>
    /// Projects a world point to the screen with the main camera, drops its depth, unprojects it
    /// through the UI camera, and flattens z to 0 so the point lies on the UI plane.
    /// </summary>
    Vector3 GetWorldToUIPos(Vector3 pWorldPos) {

        Vector3 tempScreenPos = mMainCamera.WorldToScreenPoint(pWorldPos);
        tempScreenPos.z = 0;
        Vector3 tempFinalPos = mUICamera.ScreenToWorldPoint(tempScreenPos);
        tempFinalPos.z = 0f;
        return tempFinalPos;
    }

    Vector3 GetUIToScreenPos(Camera pCamera,Vector3 pPos) {
        return pCamera.WorldToScreenPoint(pPos);
    }

    /// <summary>
    /// Returns the first collider hit by a main-camera ray through the screen point at any
    /// distance, or null if nothing is hit.
    /// </summary>
    GameObject GetMainCameraScreenRay(Vector3 pScreenPos) {
        RaycastHit pHit;
        if(Physics.Raycast(mMainCamera.ScreenPointToRay(pScreenPos), out pHit, Mathf.Infinity)) {
            return pHit.transform.gameObject;
        }
        return null;
    }
    #endregion
}
