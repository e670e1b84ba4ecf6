/*
 * Lets the player drag one shower tool over a 3D character and scores what the tool touches. A
 * press starts the drag and the tool follows the touch. On each frame a ray is cast from a point
 * on the tool, through the main camera, into the scene to find body, leaf or hair colliders. Hits
 * start character animations, time-gated audio and particles, and progress messages to the shared
 * scene manager, which holds the progress values and counters this code reads back. When a tool's
 * goal is met, its status becomes 2 and movement stops. A coroutine then snaps the tool home,
 * plays the completion effects and may switch the tool page or start the end flow.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Names the tool a controller drives and is passed to the scene manager with every step and
/// progress message. None clears the current step, which happens on release and after completion.
/// </summary>
public enum ShowerToolType
{
    None,
    Shower_MessionComb,
    Shower_MessionShampoo,
    Shower_MessionNozzle,
    Shower_MessionTowel,
    Shower_MessionBlower,
    Shower_MessionBrush,
    Shower_MessionFlour,
    Shower_MessionPerfume
}

/// <summary>
/// One instance sits on each tool button. selfToolType picks which branch of Update and
/// AllToolMessage applies, and the fields below hold all the state for one drag.
/// </summary>
public class GameShowerToolController : MonoBehaviour
{

    /// <summary>
    /// Copied in Start from the static shared manager. Every press, hit and completion path calls
    /// into it, so the manager must exist before this component starts.
    /// </summary>
    private GameShowerSceneManager mShowerController;

    /// <summary>
    /// 拖拽方向
    /// </summary>
    private UIDragDirection mUIDragDirection;

    /// <summary>
    /// 当前道具类型
    /// </summary>
    public ShowerToolType selfToolType;

    /// <summary>
    /// The scale pair is applied on press and restored on release or reset. onNormalSpriteName is
    /// overwritten in Start with the sprite's current name, so any inspector value for it is
    /// replaced.
    /// </summary>
    public Vector3 onNormalScale;
    public Vector3 onDragedScale;
    public string onNormalSpriteName;
    public string onDragedSpriteName;

    /// <summary>
    /// Euler angles are set to onDragedEular on press and back to onNormalEular on release and in
    /// ResetButtons.
    /// </summary>
    public Vector3 onNormalEular;
    public Vector3 onDragedEular;

    /// <summary>
    /// mMainCamera sends the 3D rays into the character scene. mUICamera turns tool positions into
    /// screen pixels and turns touch pixels back into UI world positions.
    /// </summary>
    private Camera mMainCamera;
    private Camera mUICamera;

    /// <summary>
    /// 水平拖动临界角度
    /// </summary>
    public float mDragHorAngle = 60f;

    /// <summary>
    /// 鼠标是否松开
    /// </summary>
    private bool mIsDragEnd = true;

    /// <summary>
    /// 是否可移动
    /// </summary>
    private bool mIsCanMove = true;

    /// <summary>
    /// 初始位置
    /// </summary>
    private Vector3 recordPos;

    /// <summary>
    /// 弹起Y轴位置
    /// </summary>
    private Vector3 mTargetPos = Vector3.zero;

    /// <summary>
    /// 偏移位置
    /// </summary>
    public Vector3 mOffSetPos = Vector3.zero;

    /// <summary>
    /// 控制UI层级变化
    /// </summary>
    private GameHospitalChangeUIDepth selfChangeUIDepth;

    /// <summary>
    /// UI滑动脚本
    /// </summary>
    private UIDragScrollView selfDragScrollView;

    /// <summary>
    /// 目标子精灵
    /// </summary>
    public UISprite targetChildSprite;

    /// <summary>
    /// 子粒子
    /// </summary>
    private ParticleSystem selfChildParticle;

    /// <summary>
    /// 自身控制动画脚本
    /// </summary>
    private UIPlayTween selfUIPlayTween;

    /// <summary>
    /// The Time.time until which the looping character animation may not restart. For example, at
    /// Time.time 10 with the 0.933 constant, the next UpdateFirst can start only after 10.933.
    /// </summary>
    private float mAnimDuration;
    /// <summary>
    /// The same kind of gate for audio and particle effects. Each tool sets it from an audio clip
    /// length, a fixed 2.033 s or a random interval.
    /// </summary>
    private float mEffectDuration;

    /// <summary>
    /// Set only in ResetButtons after the tool's goal is reached. After that, AllToolMessage
    /// returns at once, a release re-enables the tool at once, and hit messages to the manager
    /// carry true.
    /// </summary>
    private bool mIsToolComplete;

    /// <summary>
    /// 拖动物品时当前屏幕坐标
    /// </summary>
    private Vector3 mCurScreenPos;

    /// <summary>
    /// Caches components, records the resting local position and hooks the drag events. The status
    /// index starts at 0, the only value for which Update's hit logic runs. targetChildSprite must
    /// be assigned in the inspector because its name is read here.
    /// </summary>
    private void Start()
    {
        // The manager is copied only when the shared instance exists. All later paths use
        // mShowerController without checking it.
        if (GameShowerSceneManager.SharedShowerController != null)
        {
            mShowerController = GameShowerSceneManager.SharedShowerController;
        }

        // Stored as a local position because the release tween uses islocal true to return the
        // tool here.
        recordPos = transform.localPosition;
        selfChangeUIDepth = transform.GetComponent<GameHospitalChangeUIDepth>();
        selfDragScrollView = transform.GetComponent<UIDragScrollView>();
        // Takes only the first particle system among the children. Release and reset check it for
        // null, but the nozzle, blower, flour and perfume branches call Play on it directly, so
        // those tools need one.
        selfChildParticle = transform.GetComponentInChildren<ParticleSystem>();
        selfUIPlayTween = transform.GetComponentInChildren<UIPlayTween>();
        mSelfStatusIndex = 0;
        onNormalSpriteName = targetChildSprite.spriteName;
        mMainCamera = Camera.main;
        // GetComponentInParent also checks this object before its ancestors, so the nearest camera
        // up the hierarchy becomes the UI camera.
        mUICamera = transform.GetComponentInParent<Camera>();
        // These are plain assignments, so they replace any handlers already set on this object's
        // listener instead of adding to them.
        UIEventListener.Get(gameObject).onDragStart = OnDragStartItem;
        UIEventListener.Get(gameObject).onDragEnd = OnDragEndItem;
        UIEventListener.Get(gameObject).onDrag = OnDragItemUpdate;
    }

    /// <summary>
    /// Runs only during a drag (mIsDragEnd false) and while movable (mIsCanMove false during
    /// completion). The first state waits for real pointer movement, then the drag stays in
    /// Horizontal until release.
    /// </summary>
    private void Update()
    {
        if (mIsCanMove == false) return;
        if (mIsDragEnd == true) return;

        switch (mUIDragDirection)
        {
            case UIDragDirection.None:
                // mCurScreenPos was stored at press time, so this is the pointer's total movement
                // since the press.
                Vector3 mPosDif = (Input.mousePosition - mCurScreenPos);
                // A squared distance under 1 means less than one pixel of movement. For example, a
                // move of (0.6, 0.6) gives 0.72, so the tool still waits. This keeps a plain tap
                // from starting the tool.
                if (Vector3.SqrMagnitude(mPosDif) < 1) return;
                // Horizontal is the only direction ever chosen here, so every drag that moves ends
                // up in the positioning branch below.
                mUIDragDirection = UIDragDirection.Horizontal;
                // Comb and brush start their own arrow tip inside their branches, so the general
                // tools tip effect is started only for the other six tools.
                if (selfToolType != ShowerToolType.Shower_MessionComb && selfToolType != ShowerToolType.Shower_MessionBrush)
                {
                    StartCoroutine(mShowerController.ShowerToolsTipData.StartTipEffect());
                }
                break;

            case UIDragDirection.Horizontal:
                // The tool is first placed at the latest drag target and then moved by mOffSetPos
                // in its own local space. That offset is therefore scaled and rotated by the
                // dragged scale and euler angles.
                transform.position = mTargetPos;
                transform.position = transform.TransformPoint(mOffSetPos);

                // Every case runs only while the status index is 0. Once AllToolMessage sets it to
                // 2, hits stop counting even before movement is locked.
                switch (selfToolType)
                {
                    //梳子
                    case ShowerToolType.Shower_MessionComb:
                        // mIsShouldShowTip works as a "this drag has started" flag. The first
                        // moving frame plays the start animation and reports the step, and release
                        // clears the flag.
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                StartCoroutine(mShowerController.ShowerTipArrawEffect(false));
                                mIsShouldShowTip = true;
                                mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The comb's working point (-30, -19) in local space becomes a world
                            // point, then a UI screen pixel. A ray from the main camera through
                            // that pixel projects the UI tool onto the 3D character.
                            Vector3 mUICombPos = transform.TransformPoint(new Vector3(-30f,-19f,0f));
                            Vector3 mCombScreenPos = GetUIToScreenPos(mUICamera, mUICombPos);
                            RaycastHit mNozzleRayHit;
                            // Layer mask 1 lets only the Default layer (layer 0) be hit.
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mCombScreenPos),out mNozzleRayHit,Mathf.Infinity,1))
                            {
                                GameShowerColliderData mShowerColliderData = mNozzleRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null)
                                {
                                    if (mShowerColliderData.selfShowerColliderType == ShowerColliderType.LeafType)
                                    {
                                        // The animation restarts at most once per 0.967 s while
                                        // the comb touches leaves, so it is not restarted every
                                        // frame.
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                        // This audio has no time gate. It plays once per leaf,
                                        // because GetHitDataMessage sets the leaf's type to None,
                                        // so the next frame's ray no longer matches LeafType.
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushDropAudio, false, true, 0.8f);
                                        // Passes the hit normal and point so the manager can place
                                        // effects where the comb touched.
                                        GetHitDataMessage(mShowerColliderData, mNozzleRayHit.normal, mNozzleRayHit.point);
                                    }
                                    else if (mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                    {
                                        // On the body the comb only plays movement audio,
                                        // repeating once the previous clip's length has passed.
                                        if (mEffectDuration < Time.time)
                                        {
                                            mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_BrushMoveAudio);
                                            mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushMoveAudio, false, true, 1f);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    //洗发露
                    case ShowerToolType.Shower_MessionShampoo:
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                mIsShouldShowTip = true;
                                // playLoopAnimIndex is chosen randomly (0 or 1) at press. It picks
                                // the First or Second animation set for the whole drag.
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The shampoo works from the tool's own origin, so no tip offset is
                            // applied.
                            Vector3 mUIShampooPos = transform.TransformPoint(Vector3.zero);
                            Vector3 mShampooScreenPos = GetUIToScreenPos(mUICamera, mUIShampooPos);
                            RaycastHit mShampooRayHit;
                            // This cast has no layer mask, so unlike the other tools it can also
                            // hit layer 13.
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mShampooScreenPos), out mShampooRayHit, Mathf.Infinity))
                            {
                                GameShowerColliderData mShowerColliderData = mShampooRayHit.transform.GetComponent<GameShowerColliderData>();
                                // Only body colliders advance shampoo progress. Any other hit is
                                // ignored.
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    if (mShowerController.playLoopAnimIndex == 0)
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.933f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                        }
                                    }
                                    else
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                    }
                                    // Movement audio repeats only after the previous clip length,
                                    // taken from the manager, has passed.
                                    if (mEffectDuration < Time.time)
                                    {
                                        mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_ShampooMoveAudio);
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_ShampooMoveAudio, false, true, 1f);
                                    }
                                    GetHitDataMessage(mShowerColliderData, mShampooRayHit.normal, mShampooRayHit.point);
                                }
                            }
                        }
                        break;

                    //喷头
                    case ShowerToolType.Shower_MessionNozzle:
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                // An empty dragged sprite name keeps the current sprite. Otherwise
                                // the nozzle swaps sprites and resizes to the new sprite's pixel
                                // size.
                                if (onDragedSpriteName != string.Empty)
                                {
                                    targetChildSprite.spriteName = onDragedSpriteName;
                                    targetChildSprite.MakePixelPerfect();
                                }
                                mIsShouldShowTip = true;
                                // The spray particles start once per drag and are stopped on
                                // release or reset.
                                selfChildParticle.Play();
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                                // Work audio starts once when the drag begins. It is stopped
                                // through StopEffectAudio on release and at completion.
                                mShowerController.PlayEffectAudio(GameAudioClipType.Shower_NozzleWorkAudio, true, false, 1f);
                            }

                            // Clamps the local y to between -400 and 340 after positioning. For
                            // example, a drag to local y 500 leaves the nozzle at 340.
                            Vector3 mPosMostY = transform.localPosition;
                            mPosMostY.y = Mathf.Clamp(mPosMostY.y,-400f,340f);
                            transform.localPosition = mPosMostY;

                            Vector3 mUINozzlePos = transform.TransformPoint(new Vector3(-135f, -140f, 0f));
                            Vector3 mNozzleScreenPos = GetUIToScreenPos(mUICamera, mUINozzlePos);
                            RaycastHit mNozzleRayHit;
                            // A sphere cast of radius 0.1 widens the spray's hit area beyond a
                            // thin ray. The mask ~(1 << 13) excludes only layer 13.
                            if (Physics.SphereCast(mMainCamera.ScreenPointToRay(mNozzleScreenPos),0.1f, out mNozzleRayHit, Mathf.Infinity, ~(1 << 13)))
                            {
                                GameShowerColliderData mShowerColliderData = mNozzleRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    // The water shake effect plays at most once every 2.033 s
                                    // while the spray is on the body.
                                    if (mEffectDuration < Time.time)
                                    {
                                        mEffectDuration = Time.time + 2.033f;
                                        mShowerController.PlayShakeWaterEffect();
                                    }

                                    if (mShowerController.playLoopAnimIndex == 0)
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.933f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                        }
                                    }
                                    else
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                    }
                                    // GetCollideMessage has no case for Body, so this only
                                    // forwards progress and checks completion.
                                    GetCollideMessage(mShowerColliderData);
                                }
                            }
                        }
                        break;

                    //毛巾
                    case ShowerToolType.Shower_MessionTowel:
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                mIsShouldShowTip = true;
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The towel, like the shampoo, casts from the tool origin, but this
                            // cast excludes layer 13.
                            Vector3 mUITowelPos = transform.TransformPoint(Vector3.zero);
                            Vector3 mTowelScreenPos = GetUIToScreenPos(mUICamera, mUITowelPos);
                            RaycastHit mTowelRayHit;
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mTowelScreenPos), out mTowelRayHit, Mathf.Infinity, ~(1 << 13)))
                            {
                                GameShowerColliderData mShowerColliderData = mTowelRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    if (mShowerController.playLoopAnimIndex == 0)
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.933f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                        }
                                    }
                                    else
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                    }
                                    // Towel audio repeats once the previous clip has finished,
                                    // using the clip length from the manager.
                                    if (mEffectDuration < Time.time)
                                    {
                                        mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_TowelWorkAudio);
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_TowelWorkAudio, false, true, 1f);
                                    }
                                    // Like the nozzle, the towel reports without hit normal or
                                    // point.
                                    GetCollideMessage(mShowerColliderData);
                                }
                            }
                        }
                        break;

                    //吹风机
                    case ShowerToolType.Shower_MessionBlower:
                        // The blower has no start animation. It reapplies the dragged angles,
                        // starts its particles and begins its work audio.
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                transform.localEulerAngles = onDragedEular;
                                mIsShouldShowTip = true;
                                selfChildParticle.Play();
                                mShowerController.SetCurMessionStep(selfToolType);
                                mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BlowerWorkAudio, true, false, 1f);
                            }

                            // The nozzle-end offset (-120, -18) sets where the air meets the
                            // character.
                            Vector3 mUIBlowerPos = transform.TransformPoint(new Vector3(-120f, -18f, 0f));
                            Vector3 mBlowerScreenPos = GetUIToScreenPos(mUICamera, mUIBlowerPos);
                            RaycastHit mBlowerRayHit;
                            // The sphere cast radius 0.01 is much tighter than the nozzle's 0.1,
                            // and layer 13 is excluded.
                            if (Physics.SphereCast(mMainCamera.ScreenPointToRay(mBlowerScreenPos), 0.01f, out mBlowerRayHit, Mathf.Infinity, ~(1 << 13)))
                            {
                                GameShowerColliderData mShowerColliderData = mBlowerRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    // The dedicated blower animation restarts at most once every
                                    // 1.5 s while the air hits the body.
                                    if (mAnimDuration < Time.time)
                                    {
                                        mAnimDuration = Time.time + 1.5f;
                                        mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_Blower, WrapMode.Once);
                                    }
                                    GetCollideMessage(mShowerColliderData);
                                }
                            }
                        }
                        break;

                    //刷子
                    case ShowerToolType.Shower_MessionBrush:
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                // Passes true where the comb passes false, so the manager shows
                                // the brush's version of the arrow tip.
                                StartCoroutine(mShowerController.ShowerTipArrawEffect(true));
                                mIsShouldShowTip = true;
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The brush's working point is 40 units to the left of its origin.
                            Vector3 mUIBrushPos = transform.TransformPoint(new Vector3(-40f, 0f, 0f));
                            Vector3 mBrushScreenPos = GetUIToScreenPos(mUICamera, mUIBrushPos);
                            RaycastHit mBrushRayHit;
                            // Like the comb, the brush hits only the Default layer.
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mBrushScreenPos), out mBrushRayHit, Mathf.Infinity, 1))
                            {
                                GameShowerColliderData mShowerColliderData = mBrushRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null)
                                {
                                    // A hair collider is turned to None by GetHitDataMessage on
                                    // its first hit, so each hair piece triggers this path once.
                                    if (mShowerColliderData.selfShowerColliderType == ShowerColliderType.Hair)
                                    {
                                        if (mShowerController.playLoopAnimIndex == 0)
                                        {
                                            if (mAnimDuration < Time.time)
                                            {
                                                mAnimDuration = Time.time + 0.933f;
                                                mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                            }
                                        }
                                        else
                                        {
                                            if (mAnimDuration < Time.time)
                                            {
                                                mAnimDuration = Time.time + 0.967f;
                                                mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                            }
                                        }
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushDropAudio, false, true, 0.8f);
                                        GetHitDataMessage(mShowerColliderData, mBrushRayHit.normal, mBrushRayHit.point);
                                    }
                                    else if (mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                    {
                                        // Brushing the body gives only movement audio and no
                                        // progress.
                                        if (mEffectDuration < Time.time)
                                        {
                                            mEffectDuration = Time.time + mShowerController.GetEffectAudioLength(GameAudioClipType.Shower_BrushMoveAudio);
                                            mShowerController.PlayEffectAudio(GameAudioClipType.Shower_BrushMoveAudio, false, true, 1f);
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    //爽身粉
                    case ShowerToolType.Shower_MessionFlour:
                        if(mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                mIsShouldShowTip = true;
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The flour's working point is 25 units to the left of the origin.
                            Vector3 mUIFlourPos = transform.TransformPoint(new Vector3(-25f, 0f, 0f));
                            Vector3 mFlourScreenPos = GetUIToScreenPos(mUICamera, mUIFlourPos);
                            RaycastHit mFlourRayHit;
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mFlourScreenPos), out mFlourRayHit, Mathf.Infinity, ~(1 << 13)))
                            {
                                GameShowerColliderData mShowerColliderData = mFlourRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    if (mShowerController.playLoopAnimIndex == 0)
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.933f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                        }
                                    }
                                    else
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                    }
                                    if (mEffectDuration < Time.time)
                                    {
                                        // Each puff comes after a random 0.4 to 0.7 s, replaying
                                        // the particles and audio together.
                                        mEffectDuration = Time.time + Random.Range(0.4f, 0.7f);
                                        selfChildParticle.Play();
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_FlourWorkAudio, false, true, 1f);
                                    }
                                    // Progress is reported every frame the flour is over the body.
                                    // Only the effects are time-gated.
                                    GetHitDataMessage(mShowerColliderData, mFlourRayHit.normal, mFlourRayHit.point);
                                }
                            }
                        }
                        break;

                    //香精
                    case ShowerToolType.Shower_MessionPerfume:
                        if (mSelfStatusIndex == 0)
                        {
                            if (mIsShouldShowTip == false)
                            {
                                mIsShouldShowTip = true;
                                if (mShowerController.playLoopAnimIndex == 0)
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartFirst, WrapMode.Once);
                                }
                                else
                                {
                                    mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_StartSecond, WrapMode.Once);
                                }
                                mShowerController.SetCurMessionStep(selfToolType);
                            }

                            // The perfume's working point (-30, 51) lies above and to the left of
                            // the origin.
                            Vector3 mUIPerfumePos = transform.TransformPoint(new Vector3(-30f, 51f, 0f));
                            Vector3 mPerfumeScreenPos = GetUIToScreenPos(mUICamera, mUIPerfumePos);
                            RaycastHit mPerfumeRayHit;
                            if (Physics.Raycast(mMainCamera.ScreenPointToRay(mPerfumeScreenPos), out mPerfumeRayHit, Mathf.Infinity, ~(1 << 13)))
                            {
                                GameShowerColliderData mShowerColliderData = mPerfumeRayHit.transform.GetComponent<GameShowerColliderData>();
                                if (mShowerColliderData != null && mShowerColliderData.selfShowerColliderType == ShowerColliderType.Body)
                                {
                                    if (mShowerController.playLoopAnimIndex == 0)
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.933f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateFirst, WrapMode.Once);
                                        }
                                    }
                                    else
                                    {
                                        if (mAnimDuration < Time.time)
                                        {
                                            mAnimDuration = Time.time + 0.967f;
                                            mShowerController.PlayCurAnimation(GameCharacterAnimType.Shower_UpdateSecond, WrapMode.Once);
                                        }
                                    }
                                    if (mEffectDuration < Time.time)
                                    {
                                        // Spray puffs come every random 0.5 to 0.8 s, slightly
                                        // slower than the flour.
                                        mEffectDuration = Time.time + Random.Range(0.5f, 0.8f);
                                        selfChildParticle.Play();
                                        mShowerController.PlayEffectAudio(GameAudioClipType.Shower_PerfumeWorkAudio, false, true, 1f);
                                    }
                                    GetHitDataMessage(mShowerColliderData, mPerfumeRayHit.normal, mPerfumeRayHit.point);
                                }
                            }
                        }
                        break;
                }
                break;
        }
    }

    #region Drag Function
    /// <summary>
    /// Drag start and drag end both go through OnPressItem, which splits on the flag.
    /// </summary>
    private void OnDragStartItem(GameObject pObj)
    {
        OnPressItem(pObj, true);
    }

    private void OnDragEndItem(GameObject pObj)
    {
        OnPressItem(pObj, false);
    }

    /// <summary>
    /// 按下物品事件
    /// </summary>
    private void OnPressItem(GameObject pObj, bool pIsDown)
    {
        // On press, the tool takes over. Its collider is off for the drag and is turned back on by
        // ResumeButton, ResetButtons or the completed-tool block below. The direction is reset so
        // Update waits for movement again.
        if (pIsDown == true)
        {
            mShowerController.PlayEffectAudio(GameAudioClipType.Shower_TapBubbleAudio, false, true, 1f);

            mIsDragEnd = false;
            GetComponent<Collider>().enabled = false;
            mShowerController.SetCurMessionStep(selfToolType);
            mCurScreenPos = Input.mousePosition;
            // Starting the target at the current position keeps the tool in place until the first
            // drag event arrives.
            mTargetPos = transform.position;
            selfChangeUIDepth.ChangeUIDepth(true);
            mShowerController.SetToolShieldActive(true);
            mUIDragDirection = UIDragDirection.None;
            transform.localScale = onDragedScale;
            transform.localEulerAngles = onDragedEular;
            // The integer Random.Range excludes the upper bound, so this yields 0 or 1.
            mShowerController.playLoopAnimIndex = Random.Range(0, 2);
            return;
        }
        // On release, status 0 means the tool is still in use, so it is restored and tweened home.
        // Status 2 means it completed during this drag, so only the tip flag is cleared later. Any
        // other value does nothing here.
        switch (mSelfStatusIndex)
        {
            case 0:
                transform.localScale = onNormalScale;
                transform.localEulerAngles = onNormalEular;
                mShowerController.ShowerToolsTipData.StopTipEffect();
                // The restore and the messages to the manager run only if this drag actually
                // started the tool by moving past the one-pixel threshold.
                if (mIsShouldShowTip == true)
                {
                    mIsShouldShowTip = false;
                    mShowerController.StopShowerTipEffect();
                    if (onNormalSpriteName != string.Empty)
                    {
                        targetChildSprite.spriteName = onNormalSpriteName;
                        targetChildSprite.MakePixelPerfect();
                    }
                    mShowerController.GetToolDragEndMessage(selfToolType);
                    mShowerController.SetCurMessionStep(ShowerToolType.None);
                    if (selfChildParticle != null)
                    {
                        selfChildParticle.Stop();
                    }
                    mShowerController.StopEffectAudio();
                }

                // The 0.3 s return tween and the 0.3 s delayed ResumeButton are matched, so the
                // collider and depth come back when the tool lands.
                iTween.MoveTo(gameObject, iTween.Hash("position", recordPos, "islocal", true, "time", 0.3f));
                Invoke("ResumeButton", 0.3f);
                break;

            case 2:
                Invoke("ResumeFinishedButton", 0.4f);
                break;
        }
        // Set after the switch. The delayed ResumeButton reads it to tell whether a new drag began
        // during the tween.
        mIsDragEnd = true;

        // Once complete, a release makes the tool draggable again at once. This also covers a
        // completion that happened while the player was still holding the tool, where ResetButtons
        // skipped these steps.
        if (mIsToolComplete == true)
        {
            mIsShouldShowTip = false;
            GetComponent<Collider>().enabled = true;
            mShowerController.SetToolShieldActive(false);
            mSelfStatusIndex = 0;
            mIsCanMove = true;
        }
    }

    /// <summary>
    /// Reads the absolute touch pixel from the UI camera instead of the delta argument, and turns
    /// it into a UI world position with z 0.
    /// </summary>
    private void OnDragItemUpdate(GameObject pObj, Vector2 pPos)
    {
        Vector3 mDragPos = new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0f);
        mTargetPos = GetScreenToUIWorldPos(mDragPos);
    }
    #endregion

    /// <summary>
    /// Skipped if the tool was pressed again within the tween time, so a new drag keeps its
    /// collider off and its raised depth.
    /// </summary>
    private void ResumeButton()
    {
        if (mIsDragEnd == false) return;

        GetComponent<Collider>().enabled = true;
        selfChangeUIDepth.ChangeUIDepth(false);
        mShowerController.SetToolShieldActive(false);
        mUIDragDirection = UIDragDirection.None;
    }

    /// <summary>
    /// Runs 0.4 s after a release that followed completion. It returns the status to 0 and clears
    /// the started flag.
    /// </summary>
    private void ResumeFinishedButton()
    {
        mSelfStatusIndex = 0;
        mIsShouldShowTip = false;
    }

    #region property Function
    /// <summary>
    /// 0 means idle or in use, and 2 means the goal was reached and a reset is pending. No other
    /// value is set in this class.
    /// </summary>
    public int mSelfStatusIndex
    {
        get;
        set;
    }

    /// <summary>
    /// True from the first moving frame of a drag until release or reset, so the start block runs
    /// once per drag.
    /// </summary>
    private bool mIsShouldShowTip
    {
        get;
        set;
    }

    private bool mIsPlayAnim
    {
        get;
        set;
    }

    private bool selfCompleteStatus
    {
        get;
        set;
    }
    #endregion

    #region Collide Function
    /// <summary>
    /// A leaf hit here detaches and drops the leaf once by setting its type to None. Any type is
    /// then reported to the manager, followed by the completion check.
    /// </summary>
    private void GetCollideMessage(GameShowerColliderData pData)
    {
        ShowerColliderType mColliderType = pData.selfShowerColliderType;
        switch (mColliderType)
        {
            case ShowerColliderType.LeafType:
                pData.selfShowerColliderType = ShowerColliderType.None;
                LeafFallEffect(pData.transform);
                break;
        }
        mShowerController.GetShowerToolMessage(selfToolType, mIsToolComplete);
        AllToolMessage(selfToolType);
    }

    /// <summary>
    /// Only Body, LeafType and Hair are reported. Leaf and hair colliders are set to None first, so
    /// each counts once and the manager can hide its tip arrow (false for leaf, true for hair).
    /// </summary>
    private void GetHitDataMessage(GameShowerColliderData pData,Vector3 pHitNormal,Vector3 pHitPoint)
    {
        switch (pData.selfShowerColliderType)
        {
            case ShowerColliderType.Body:
                mShowerController.GetShowerToolHitDataMessage(selfToolType,pHitNormal,pHitPoint,mIsToolComplete);
                AllToolMessage(selfToolType);
                break;

            case ShowerColliderType.LeafType:
                pData.selfShowerColliderType = ShowerColliderType.None;
                mShowerController.DisableTipArraw(pData.gameObject, false);
                LeafFallEffect(pData.transform);
                mShowerController.GetShowerToolHitDataMessage(selfToolType, pHitNormal, pHitPoint, mIsToolComplete);
                AllToolMessage(selfToolType);
                break;

            case ShowerColliderType.Hair:
                pData.selfShowerColliderType = ShowerColliderType.None;
                mShowerController.DisableTipArraw(pData.gameObject, true);
                LeafFallEffect(pData.transform);
                mShowerController.GetShowerToolHitDataMessage(selfToolType, pHitNormal, pHitPoint, mIsToolComplete);
                AllToolMessage(selfToolType);
                break;
        }
    }

    #endregion Collide Function

    #region AllToolMessage Function
    /// <summary>
    /// Compares the manager's values with each tool's goal. The progress values must reach exactly
    /// 1f, the comb needs 7 leaves and the brush 5 hairs. The first four tools count toward the
    /// first page and the last four toward the second.
    /// </summary>
    private void AllToolMessage(ShowerToolType pTargetToolType)
    {
        if (mIsToolComplete == true) return;
        bool mIsFinishedMession = false;
        switch (pTargetToolType)
        {
            case ShowerToolType.Shower_MessionComb:
                if (mShowerController.leafMessionCompleteNum == 7)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsFirstPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionShampoo:
                if (mShowerController.shampooProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsFirstPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionNozzle:
                if (mShowerController.nozzleProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsFirstPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionTowel:
                if (mShowerController.towelProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsFirstPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionBlower:
                if (mShowerController.blowerProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsSecondPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionBrush:
                if (mShowerController.hairMessionCompleteNum == 5)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsSecondPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionFlour:
                if (mShowerController.flourProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsSecondPageFinishedNum += 1;
                }
                break;

            case ShowerToolType.Shower_MessionPerfume:

                if (mShowerController.perfumeProgressValue == 1f)
                {
                    mIsFinishedMession = true;
                    mShowerController.showerToolsSecondPageFinishedNum += 1;
                }
                break;
        }
        // Status 2 stops further hits in Update, so during the completion delay the page counter
        // rises once even before mIsToolComplete is set.
        if (mIsFinishedMession == false) return;

        mSelfStatusIndex = 2;
        StartCoroutine(MessionCompleteProgress(pTargetToolType));
    }

    /// <summary>
    /// Locks movement and stops audio, then adds the comb's celebration or the flour's face
    /// material change. It waits for the end of the frame, runs ResetButtons to the end and then
    /// clears the current step.
    /// </summary>
    private IEnumerator MessionCompleteProgress(ShowerToolType pTempType)
    {
        mIsCanMove = false;
        mShowerController.StopEffectAudio();
        switch (pTempType)
        {
            case ShowerToolType.Shower_MessionComb:
                mShowerController.PlayCurAnimationQueue(GameCharacterAnimType.Shower_SingelCompleteOnce, GameCharacterAnimType.Common_Idle, false);
                mShowerController.PlayShowerCompleteEffect();
                break;

            case ShowerToolType.Shower_MessionFlour:
                mShowerController.StartCoroutine("FaceRedMaterialChange");
                break;
        }
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(ResetButtons());
        mShowerController.SetCurMessionStep(ShowerToolType.None);
    }

    /// <summary>
    /// Puts the tool back to its normal look, tweens it to local zero rather than recordPos, then
    /// plays the completion particles, audio and tween. If the player has already released it, it
    /// re-enables the tool.
    /// </summary>
    private IEnumerator ResetButtons()
    {
        transform.localScale = onNormalScale;
        transform.localEulerAngles = onNormalEular;
        if (onNormalSpriteName != string.Empty)
        {
            targetChildSprite.spriteName = onNormalSpriteName;
            targetChildSprite.MakePixelPerfect();
        }
        if(selfChildParticle != null)
        {
            selfChildParticle.Stop();
        }
        mShowerController.GetToolDragEndMessage(selfToolType);
        iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.3f);
        selfChangeUIDepth.ChangeUIDepth(false);
        mShowerController.PlayTaskCompleteParticleEffect(transform.position, false);
        mShowerController.PlayEffectAudio(GameAudioClipType.Hospital_MessionCompleteAudio, false, true, 1f);
        selfUIPlayTween.Play(true);
        // While the player still holds the tool, these steps wait for release, where the
        // mIsToolComplete block in OnPressItem performs them.
        if (mIsDragEnd == true)
        {
            mShowerController.SetToolShieldActive(false);
            GetComponent<Collider>().enabled = true;
            mSelfStatusIndex = 0;
            mIsCanMove = true;
            mIsShouldShowTip = false;
        }
        mIsToolComplete = true;
        mShowerController.showerAllMessionCompleteNum += 1;
        mShowerController.GetMessionCompleteMessage(selfToolType);
        // Eight completions match the eight tool types, so the end flow starts 1.66 s after the
        // last one.
        if (mShowerController.showerAllMessionCompleteNum == 8)
        {
            yield return new WaitForSeconds(1.66f);
            mShowerController.StartCoroutine("SwitchToEndFlowMode");
        }
        else
        {
            // The first-page check is made first. Whenever that counter is 4, the page moves down
            // 770 units; otherwise a second-page count of 4 moves it back to zero.
            if (mShowerController.showerToolsFirstPageFinishedNum == 4)
                mShowerController.MoveToolPage(Vector3.down * 770f);
            else if (mShowerController.showerToolsSecondPageFinishedNum == 4)
                mShowerController.MoveToolPage(Vector3.zero);
        }
    }

    /// <summary>
    /// Zeroes the manager's progress field for the given tool. The comb has no case, and the brush
    /// resets brushProgressValue, which AllToolMessage does not compare.
    /// </summary>
    private void ResetCurToolTypeProgressValue(ShowerToolType pToolType)
    {
        switch (pToolType)
        {
            case ShowerToolType.Shower_MessionShampoo:
                mShowerController.shampooProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionNozzle:
                mShowerController.nozzleProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionTowel:
                mShowerController.towelProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionBlower:
                mShowerController.blowerProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionBrush:
                mShowerController.brushProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionFlour:
                mShowerController.flourProgressValue = 0f;
                break;

            case ShowerToolType.Shower_MessionPerfume:
                mShowerController.perfumeProgressValue = 0f;
                break;
        }
    }
    #endregion AllToolMessage Function

    /// <summary>
    /// Detaches the object so it falls freely. It adds a rigidbody with a 0.8 impulse along its
    /// forward axis and destroys it after 1 s.
    /// </summary>
    private void LeafFallEffect(Transform pLeafTrans)
    {
        pLeafTrans.parent = null;
        pLeafTrans.gameObject.AddComponent<Rigidbody>().AddForce(pLeafTrans.forward * 0.8f, ForceMode.Impulse);
        Destroy(pLeafTrans.gameObject, 1f);
    }

    /// <summary>
    /// Given a UI world position and the UI camera, returns its screen pixel, which the main
    /// camera's ScreenPointToRay then uses.
    /// </summary>
    private Vector3 GetUIToScreenPos(Camera pCamera,Vector3 pPos)
    {
        return pCamera.WorldToScreenPoint(pPos);
    }

    /// <summary>
    /// Returns the object first hit by a main camera ray through the screen point on any layer, or
    /// null when nothing is hit.
    /// </summary>
    private GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
    {
        RaycastHit mRayHit;
        if (Physics.Raycast(mMainCamera.ScreenPointToRay(pScreenPos), out mRayHit, Mathf.Infinity))
        {
            return mRayHit.transform.gameObject;
        }
        return null;
    }

    /// <summary>
    /// The inverse of GetUIToScreenPos. With z 0 from the drag handler, the result lies on the UI
    /// camera's near side.
    /// </summary>
    private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
    {
        return mUICamera.ScreenToWorldPoint(pPos);
    }
}
