/*
 * Runs the hospital mini-game scene on top of the life cycle inherited from GameSceneManagerBase.
 * Assigning the main controller registers the first instance as the shared one and destroys the
 * component on any later instance. The Init, Content and UI overrides then load the level, place
 * the background, camera and character, and hook the buttons. After the scene is inited,
 * CreatCharacter clones the character and gives the clone the animation controller and a second
 * face material. It then chains into SwitchToPrepareFlowMode, which picks one of three X-ray slots
 * at random and moves mPlayStatus to PlayFlow. Tool controllers report each finished task through
 * GetMessionCompleteMessage, and the ninth report starts SwitchToFinishedAllMessionMode, which
 * runs the celebration and gift and then returns to the main scene. The Clean overrides restore
 * the character, colliders, shadow and camera, and unload textures gathered during init.
 */
using System;
using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the manager under Game/Global in the Unity component menu; the base class calls the
/// overridden Init, Clean, Play and touch hooks below in its own order.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Hospital")]
public class GameHospitalSceneManager : GameSceneManagerBase
{

	#region member variables

	/// <summary>
	/// The name of the flying level.
	/// </summary>
	public string FlyingLevelName = "Hospital";

	/// <summary>
	/// Scene play state, read by PlayUpdate, ProcessButtonClick and ProcessSceneDragAfterBase.
	/// Buttons are handled in PrepareFlow, PlayFlow and StateFlow. Drag rotation and the per-frame
	/// parent rotation run only in StateFlow. SwitchMode takes the implicit value 4.
	/// </summary>
	private enum PlayStatus
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Initialize.
		/// </summary>
		PrepareFlow = 1,

		/// <summary>
		/// Ready.
		/// </summary>
		PlayFlow = 2,

		/// <summary>
		/// Playing.
		/// </summary>
		StateFlow = 3,

		/// <summary>
		/// The switch mode
		/// </summary>
		SwitchMode
	}

	/// <summary>
	/// Starts at None, so ProcessButtonClick ignores buttons until SwitchToPrepareFlowMode sets
	/// PlayFlow.
	/// </summary>
	private PlayStatus mPlayStatus = PlayStatus.None;

	private GameData mData;

	/// <summary>
	/// Static instance set by the MainController setter and returned by SharedHospitalController,
	/// so tool scripts can reach this manager without a reference.
	/// </summary>
	private static GameHospitalSceneManager mSharedHospitalController = null;

	/// <summary>
	/// Tool step currently in use; SetCurMessionStep compares against it to decide whether the
	/// X-ray controller must be resumed when the step changes.
	/// </summary>
	private GameHospitalMessionType mCurMessionType;

	//角色显示章节区域的节点
	private Transform mCharacterParentTrans;
	/// <summary>
	/// Scene root from the main controller; CleanContent puts the main camera back under it.
	/// </summary>
	private Transform mSceneRotTrans;
	//角色的阴影
	private TallenorSceneObjectShadow mCharacterShadow;

	//角色动画播放类
	private GameAnimPlayerController mCharacterAnimationController;
	/// <summary>
	/// Disabled as soon as the main controller is assigned, so the idle player does not animate the
	/// character during this scene.
	/// </summary>
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	/// <summary>
	/// Taken from the shared dress controller in Init; it gates IsSceneReadyForInitialization, and
	/// PlayEnd hands it the character's final part setup. CleanHospitalAssets drops the reference.
	/// </summary>
	private TallenorDressController mDressController;

	/// <summary>
	/// Single-entry array pairing the character object with the data's root bone name; it is filled
	/// in InitContent and dropped in CleanContent.
	/// </summary>
	private TallenorAnimationFlowRole[] mAnimFlowRoles;
	/// <summary>
	/// Clone of the character made in CreatCharacter and named "Stooge". Every hospital animation
	/// and the extra face material act on this clone while the original stays hidden, and
	/// CleanContent destroys it.
	/// </summary>
	private GameObject mTempPonyRole;

	private GameObject mGameBackgroundObj;
	/// <summary>
	/// Camera pose captured in RecordInitSceneInfos and written back in ResumeInitSceneInfos, since
	/// InitContent and the finish sequence move the camera.
	/// </summary>
	private Vector3 mMainCameraOriginPos;
	private Quaternion mMainCameraOriginRotation;

	private GameScreenshotCapture mGameScreenshotCapture;

	/// <summary>
	/// While true, AllowSceneTouch returns false; InitUI and OnScreenshotProcessFinished reset it.
	/// </summary>
	private bool mIsScreenshotCapturing;
	public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";

	private GameObject mTrayUIObj;

	/// <summary>
	/// Pool of particle systems found under SmallCompleteParticles, used round-robin by
	/// PlayTaskCompleteParticleEffect.
	/// </summary>
	private ParticleSystem[] mSmallTaskCompleteEffectPars;
	/// <summary>
	/// Advanced before use, so the first small effect plays on element 1, not 0.
	/// </summary>
	private Int32 mSmallCurParticleIndex;

	private ParticleSystem[] mBigTaskCompleteEffectPars;
	/// <summary>
	/// Same pre-increment ring index as the small pool, over mBigTaskCompleteEffectPars.
	/// </summary>
	private Int32 mCurBigParticlIndex;

	private ParticleSystem[] mSpliceBoneParticlePars;
	/// <summary>
	/// Unlike the task pools, this index is used first and advanced afterwards, so the splice
	/// effects start at element 0.
	/// </summary>
	private Int32 mCurSpliceParticleIndex;

	/// <summary>
	/// ShieldMenus object; it is shown while the TopRight group is pressed and hidden otherwise.
	/// </summary>
	private GameObject mShiledButtonsObj;

	private GameObject mRightParentObj;

	private UITexture mBackground;
	private Transform mBackgroundTrans;
	/// <summary>
	/// Fraction of the background's half height used for the edge distance in InitBackground; it is
	/// overwritten there with 0.9.
	/// </summary>
	private float mBackgroundEdgeRatio = 1f;
	public String backgroundResourceName = "pony_hospital_bg";

	/// <summary>
	/// Three X-ray check colliders and three shield bone sprites share slot indices.
	/// SwitchToPrepareFlowMode keeps only the randomly chosen slot active in both arrays.
	/// </summary>
	private GameObject[] mXRayCheckColliderObjs;
	private GameObject[] mXRayShiledBoneObjs;

	/// <summary>
	/// Prefab resource paths indexed by the chosen X-ray slot (0 to 2), so at least three entries
	/// are needed.
	/// </summary>
	public string[] spliceBoneResName;
	/// <summary>
	/// Splice bone panel loaded in SwitchToPrepareFlowMode. It is hidden until
	/// StartSpliceBoneProgress(true), and while it is active the back key resumes the X-ray
	/// controller.
	/// </summary>
	private GameObject mSpliceBoneObj;

	private GameHospitalCureListData mCureListData;

	/// <summary>
	/// Found under the UI root in InitUI; used by the back key, SetCurMessionStep and the
	/// woundplast plate check.
	/// </summary>
	private GameHospitalXRayController targetXRayController;
	private GameHospitalWoundplastController targetWoundplastController;

	//fx sounds
	public AudioClip mCureListShowAudio;
	public AudioClip mMessionCompleteAudio;
	public AudioClip mClipCollideAudio;
	public AudioClip mInjectionWorkAudio;
	public AudioClip mWashAudion;
	public AudioClip mInPlateAudio;
	public AudioClip mSprayAudio;
	public AudioClip mThermometerAudio;
	public AudioClip mWoundplastWorkAudio;
	public AudioClip mHeartWorkAudio;
	public AudioClip mSpliceBoneAudio;
	public AudioClip mXRayMachineMoveAudio;
	public AudioClip mEatMedcineAudio;
	public AudioClip mXRayFindAudio;
	public AudioClip mSinleCompleteAudio;

	//person sounds
	public AudioClip mEatMedcinePersonAudio;
	public AudioClip mSickPersonAudio;
	public AudioClip mSprayPersonAudio;
	public AudioClip mInjectionOrClipPersonAudio;
	public AudioClip mRecoveryPersonAudio;
	/// <summary>
	/// Mapped to the shared AllCompleteAudio key, not a Hospital_ key, in the clip dictionary.
	/// </summary>
	public AudioClip mAllCompleteEffectAudio;
	/// <summary>
	/// Stored under Hospital_MessionCompletePersonAudio, which GetMessionCompleteMessage plays
	/// after each finished task.
	/// </summary>
	public AudioClip mToolCompletePersonAudio;
	public AudioClip mTapToolAudio;

	//全部治疗完成的变量处理
	private Boolean mIsAllComplete;

	//处理滑动画面的旋转控制
	private Single mCameraRotateY;
	/// <summary>
	/// Smoothed copy of mCameraRotateY. Each StateFlow frame moves it by Lerp with t = deltaTime *
	/// 10; at 60 fps, t ≈ 0.167, so a gap of 30 degrees closes by about 5 degrees that frame.
	/// </summary>
	private Single mCameraLerpY;

	//卸载游戏中途加载的图片资源
	private UITexture[] mUITextures;

	//卸载游戏中中途加载的图集资源
	private UIAtlas mUnloadAtlas;
	/// <summary>
	/// Atlas of the SpriteCheckList sprite; CleanUI unloads its texture together with mUnloadAtlas.
	/// </summary>
	private UIAtlas mUnloadListAtlas;

	//治疗清单物体
	private GameObject mCheckListObj;

	/// <summary>
	/// Built in InitContent from the inspector clips. PlayEffectAudio and GetEffectAudioLength look
	/// types up here and warn and bail out on missing keys; a value can still be a null clip.
	/// </summary>
	private Dictionary<GameAudioClipType, AudioClip> mHospitalAudioClipDatas;

	//游戏中要切换的预制件物体
	public GameObject mFireWorkPrefab;
	public GameObject mCongratulationPrefab;

	public GameObject mGetGiftPrefab;
	public GameObject mAllCompleteStrengthPrefab;
	public Material mFaceRedMaterialPrefab;
	/// <summary>
	/// Per-run instance of mFaceRedMaterialPrefab made in CreatCharacter. It sits as the second
	/// material on the clone's body and is exposed through FaceRedMaterial.
	/// </summary>
	private Material mFaceRedMaterial;

	/// <summary>
	/// NGUI camera found in InitUI, where multi-touch is turned off so only one touch drives the UI
	/// at a time.
	/// </summary>
	private UICamera mUICamera;

	//在完成治疗之后送出的特殊奖励
	private GameFeedGiftEffect giftEffect;

	//ScrowView的控制物体
	private GameScrollViewArrawController mTargetArrawController;

	/// <summary>
	/// Flips on every one-shot in PlayEffectAudio, so back-to-back one-shots land on two different
	/// audio sources and can overlap.
	/// </summary>
	private bool mIsChangeAudioSouce;

	#endregion

	#region Override Methods & Properties
	/// <summary>
	/// Sets the main controller of scene.
	/// </summary>
	/// <value>The main controller.</value>
	public override ITallenorSceneManagerController MainController {
		// Base setter runs first so mGameMainController is set. If a shared instance already
		// exists, Destroy(this) removes only this component, not its GameObject. Otherwise this
		// instance becomes the shared one and caches the scene transforms.
		set {
			base.MainController = value;

			if (mGameMainController != null)
			{
				if (mSharedHospitalController != null)
				{
					Destroy(this);
				}
				else
				{
					mSharedHospitalController = this;

					mCharacterParentTrans = mGameMainController.SceneCharaterParentTrans;
					mSceneRotTrans = mGameMainController.SceneRootTrans;
					mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();

					if (mCharacterAnimationPlayer != null)
					{
						mCharacterAnimationPlayer.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void Init()
	{
		// Clears CopyDressStartPrepared, which SwitchToPrepareFlowMode sets back to true, then
		// loads the Unity level named by FlyingLevelName.
		base.Init();

		mGameMainController.CopyDressStartPrepared = false;
		mDressController = TallenorDressController.SharedController;
		mData = GameData.SharedData;

		Application.LoadLevel(FlyingLevelName);
	}

	/// <summary>
	/// Gets a value indicating whether this instance is scene ready for initialization.
	/// </summary>
	/// <value><c>true</c> if this instance is scene ready for initialization; otherwise, <c>false</c>.</value>
	protected override bool IsSceneReadyForInitialization {
		get {
			// Initialization waits until the dress controller reports every basic dress prepared,
			// then defers to the base check.
			if (!mDressController.AllBasicDressPrepareIsReady)
			{
				return false;
			}

			return base.IsSceneReadyForInitialization;
		}
	}

	/// <summary>
	/// Clean this instance.
	/// </summary>
	protected override void Clean()
	{
		// Loads the "Empty" level before the base cleanup runs, mirroring the level load in Init.
		Application.LoadLevel("Empty");

		base.Clean();
	}

	/// <summary>
	/// Inits the type of the scene element.
	/// </summary>
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();

		// Adds UI, Content and Background to the element types this scene owns, on top of whatever
		// the base set.
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
	}

	/// <summary>
	/// Records the init scene infos.
	/// </summary>
	protected override void RecordInitSceneInfos()
	{
		base.RecordInitSceneInfos();

		// Local pose only; scale is not recorded, and ResumeInitSceneInfos restores scale to one.
		mMainCameraOriginPos = mMainCamera.transform.localPosition;
		mMainCameraOriginRotation = mMainCamera.transform.localRotation;
	}

	/// <summary>
	/// Resumes the init scene infos.
	/// </summary>
	protected override void ResumeInitSceneInfos()
	{
		// Puts the camera back to the pose from RecordInitSceneInfos before the base restores its
		// own state; the null check skips this when no camera is set.
		if (mMainCamera != null)
		{
			mMainCamera.transform.localPosition = mMainCameraOriginPos;
			mMainCamera.transform.localRotation = mMainCameraOriginRotation;
			mMainCamera.transform.localScale = Vector3.one;
		}

		base.ResumeInitSceneInfos();
	}

	/// <summary>
	/// Gets a value indicating whether this instance is scene ready for exit.
	/// </summary>
	/// <value><c>true</c> if this instance is scene ready for exit; otherwise, <c>false</c>.</value>
	protected override bool IsSceneReadyForExit {
		get {
			return base.IsSceneReadyForExit;
		}
	}

	/// <summary>
	/// Gets the shared hospital controller.
	/// </summary>
	/// <value>The shared hospital controller.</value>
	public static GameHospitalSceneManager SharedHospitalController {
		get {
			return mSharedHospitalController;
		}
	}

	/// <summary>
	/// Init the background distance.
	/// </summary>
	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();

		mBackgroundDistance /= 1f;
	}

	/// <summary>
	/// Init the background.
	/// </summary>
	protected override void InitBackground()
	{
		base.InitBackground();

		// The background is generated with the scale argument (1.89, 1.7, 1.7), then its local
		// scale is forced to a uniform 1.7.
		mBackground = GenerateBackgroundUiTexture(new Vector3(1.89f, 1.7f, 1.7f), 0, null, backgroundResourceName);
		mBackground.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);

		TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);

		mBackgroundTrans = mBackground.transform;
		mBackgroundTrans.localPosition = new Vector3(0f, 0f, 0f);
		//设置背景的位置
		mBackgroundTrans.parent.localPosition = new Vector3(0, 0.7f, mBackgroundTrans.parent.localPosition.z);

		mBackgroundEdgeRatio = 0.9f;
		// Half of the visible height kept by the edge ratio. For example, with a texture 1000
		// high: 1.7 × 1000 × 0.9 / 2 = 765 local units from the center.
		float dangerDistance = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;

		Vector3 upOrigin = mBackgroundTrans.localPosition;
		upOrigin.y += dangerDistance;
		// Points above and below the background center at that distance, converted to world space
		// through the background root.
		upOrigin = mBackgroundRootTrans.TransformPoint(upOrigin);
		Vector3 upEnd = mBackgroundTrans.localPosition;
		upEnd.y -= dangerDistance;
		upEnd = mBackgroundRootTrans.TransformPoint(upEnd);

	}

	/// <summary>
	/// Clean the background.
	/// </summary>
	protected override void CleanBackground()
	{
		// Destroys the generated background object before the base cleanup so it is not left in
		// the scene.
		if (mBackground != null)
		{
			Destroy(mBackground.gameObject);
			mBackground = null;
		}

		base.CleanBackground();
	}

	/// <summary>
	/// Init the content.
	/// </summary>
	protected override void InitContent()
	{
		base.InitContent();

		// Starts the hospital background music named by the game data.
		mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Hospital), true);

		// Re-reads the parent from the character itself, replacing the value cached in the
		// MainController setter.
		mCharacterParentTrans = mCharacterTrans.parent;

		//开启角色的显示
		mCharacterRootTrans.gameObject.SetActive(true);

		// The root's capsule collider is switched off for this scene; CleanContent switches it
		// back on.
		CapsuleCollider targetCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();

		if (targetCollider != null)
		{
			targetCollider.enabled = false;
		}

		// Parent goes up 0.7 while the character goes down 0.7, so the character keeps its place.
		// Rotating the parent (PlayUpdate sets its Y angle) then turns the character about an axis
		// 0.7 above its origin.
		mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
		mCharacterParentTrans.localRotation = Quaternion.identity;
		mCharacterParentTrans.localScale = Vector3.one;

		mCharacterTrans.localPosition = Vector3.down * 0.7f;
		mCharacterTrans.localRotation = Quaternion.identity;
		mCharacterTrans.localScale = Vector3.one;

		// WindowAutoYaw is disabled so the fixed 90 degree yaw set next is not overridden;
		// CleanContent re-enables it. The code expects the component to exist on the root.
		mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
		mCharacterRootTrans.localEulerAngles = new Vector3(0, 90, 0);

		//设置相机的位置
		mMainCamera.transform.localPosition = new Vector3(0f, 0.46f, 2.02f);
		mMainCamera.transform.localEulerAngles = new Vector3(0, -180, 0);
		mMainCamera.transform.localScale = Vector3.one;

		mDressController.UpdateStyleItems(true,true,true,true);
		mDressController.StopCharacterIdleAnimation(true);

		//屏蔽背景点击，让相机转动
		mBackgroundRootTrans.GetComponent<Collider>().enabled = false;

		//开启小马的显示
		mCharacterTrans.gameObject.SetActive(true);

		//隐藏阴影
		mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
		if (mCharacterShadow != null)
		{
			mCharacterShadow.gameObject.SetActive(false);
		}

		mAnimFlowRoles = new TallenorAnimationFlowRole[1];
		mAnimFlowRoles[0] = new TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName);

		// One entry per hospital sound type. Inspector clips that were left empty are stored as
		// null values, and GetEffectAudioLength returns 0 for them.
		mHospitalAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>(){
			{GameAudioClipType.Hospital_CureListShowAudio, mCureListShowAudio},
			{GameAudioClipType.Hospital_MessionCompleteAudio, mMessionCompleteAudio},
			{GameAudioClipType.Hospital_ClipCollideAudio, mClipCollideAudio},
			{GameAudioClipType.Hospital_InjectionWorkAudio, mInjectionWorkAudio},
			{GameAudioClipType.Hospital_WashAudion, mWashAudion},
			{GameAudioClipType.Hospital_InPlateAudio, mInPlateAudio},
			{GameAudioClipType.Hospital_SprayAudio, mSprayAudio},
			{GameAudioClipType.Hospital_ThermometerAudio, mThermometerAudio},
			{GameAudioClipType.Hospital_WoundplastWorkAudio, mWoundplastWorkAudio},
			{GameAudioClipType.Hospital_HeartWorkAudio, mHeartWorkAudio},
			{GameAudioClipType.Hospital_SpliceBoneAudio, mSpliceBoneAudio},
			{GameAudioClipType.Hospital_XRayMachineMoveAudio, mXRayMachineMoveAudio},
			{GameAudioClipType.Hospital_EatMedcineAudio, mEatMedcineAudio},
			{GameAudioClipType.Hospital_XRayFindAudio, mXRayFindAudio},
			{GameAudioClipType.Hospital_SingleCompleteAudio, mSinleCompleteAudio},
			{GameAudioClipType.Hospital_EatMedcinePersonAudio, mEatMedcinePersonAudio},
			{GameAudioClipType.Hospital_SickPersonAudio, mSickPersonAudio},
			{GameAudioClipType.Hospital_SprayPersonAudio, mSprayPersonAudio},
			{GameAudioClipType.Hospital_InjectionOrClipPersonAudio, mInjectionOrClipPersonAudio},
			{GameAudioClipType.Hospital_RecoveryPersonAudio, mRecoveryPersonAudio},
			{GameAudioClipType.AllCompleteAudio, mAllCompleteEffectAudio},
			{GameAudioClipType.Hospital_MessionCompletePersonAudio, mToolCompletePersonAudio},
			{GameAudioClipType.Hospital_TapToolAudio, mTapToolAudio}
		};

	}

	/// <summary>
	/// Clean the content.
	/// </summary>
	protected override void CleanContent()
	{
		// Status goes to None first, so PlayUpdate and drag handling stop acting on objects this
		// method tears down; the camera returns under the scene root.
		mPlayStatus = PlayStatus.None;

		mMainCamera.transform.parent = mSceneRotTrans;

		// Drops references and unloads UI textures. It indexes both X-ray arrays over three slots,
		// so those arrays must already exist.
		CleanHospitalAssets();

		if (mTempPonyRole != null)
		{
			Destroy(mTempPonyRole);
			mTempPonyRole = null;
		}

		mAnimFlowRoles = null;

		// Only the component reference is destroyed here; the clone that carried it was destroyed
		// just above.
		if (mCharacterAnimationController != null)
		{
			Destroy(mCharacterAnimationController);
		}

		if (mCharacterRootTrans != null)
		{
			// Restores the auto-yaw and collider that InitContent disabled.
			mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;

			CapsuleCollider targetCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
			
			if (targetCollider != null)
			{
				targetCollider.enabled = true;
			}
		}

		if (mBackgroundRootTrans != null)
		{
			mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
		}

		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
		}

		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
			// Resets the hidden original character to the same local pose InitContent gave it.
			mCharacterTrans.localPosition = Vector3.down * 0.7f;
			mCharacterTrans.localRotation = Quaternion.identity;
			mCharacterTrans.localScale = Vector3.one;
		}

		if (mCharacterParentTrans != null)
		{
			mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
			mCharacterParentTrans.localRotation = Quaternion.identity;
			mCharacterParentTrans.localScale = Vector3.one;
		}

		//重新开启阴影
		if (mCharacterShadow != null)
		{
			mCharacterShadow.gameObject.SetActive(true);
		}

		base.CleanContent();
	}

	//清理医院场景的资源
	private void CleanHospitalAssets()
	{
		// Clears inspector-assigned prefabs, material and clips on this component, so a second run
		// in the same instance would find these fields null.
		mFireWorkPrefab = null;
		mCongratulationPrefab = null;
		mGetGiftPrefab = null;
		mAllCompleteStrengthPrefab = null;
		mFaceRedMaterialPrefab = null;
		mFaceRedMaterial = null;

		mDressController = null;

		mRightParentObj = null;

		mCheckListObj = null;

		mCureListShowAudio = null;
		mMessionCompleteAudio = null;
		mClipCollideAudio = null;
		mInjectionWorkAudio = null;
		mWashAudion = null;
		mInPlateAudio = null;
		mSprayAudio = null;
		mThermometerAudio = null;
		mWoundplastWorkAudio = null;
		mHeartWorkAudio = null;
		mSpliceBoneAudio = null;
		mXRayMachineMoveAudio = null;
		mEatMedcineAudio = null;
		mXRayFindAudio = null;
		mSinleCompleteAudio = null;

		mEatMedcinePersonAudio = null;
		mSickPersonAudio = null;
		mSprayPersonAudio = null;
		mInjectionOrClipPersonAudio = null;
		mRecoveryPersonAudio = null;
		
		// Both arrays are expected to have exactly three entries, as created in InitUI and
		// SwitchToPrepareFlowMode.
		for (Int32 i = 0;i < 3;i++)
		{
			mXRayCheckColliderObjs[i] = null;
			mXRayShiledBoneObjs[i] = null;
		}

		mXRayCheckColliderObjs = null;
		mXRayShiledBoneObjs = null;

		// Each UI texture with a main texture is unloaded through Resources.UnloadAsset and its
		// slot cleared; the whole array is dropped afterwards anyway.
		for (Int32 i = 0;i < mUITextures.Length;i++)
		{
			if (mUITextures[i].mainTexture != null)
			{
				Resources.UnloadAsset((Texture2D)mUITextures[i].mainTexture);
				mUITextures[i] = null;
			}
		}

		mUITextures = null;
	}

	/// <summary>
	/// Init the UI.
	/// </summary>
	protected override void InitUI()
	{
		base.InitUI();

		// Every sprite button under the UI root reports clicks and presses here; CleanUI
		// unsubscribes the same set.
		GameUISpriteIDButton[] targetSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		
		foreach (GameUISpriteIDButton targetButton in targetSpriteButtons)
		{
			targetButton.onWidgetClicked += OnSpriteButtonClicked;
			targetButton.onWidgetPressed += OnSpriteButtonPressed;
		}

		// Textures and the first sprite's atlas are recorded now so CleanHospitalAssets and
		// CleanUI can unload them.
		mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture>();
		mUnloadAtlas = mUiRootTrans.GetComponentInChildren<UISprite>().atlas;

		mUICamera = FindObjectOfType<UICamera>();
		mUICamera.allowMultiTouch = false;

		mTargetArrawController = mUiRootTrans.GetComponentInChildren<GameScrollViewArrawController>();

		// GameObject.Find only returns active objects with the exact name, so SpriteCheckList,
		// ShieldMenus, TopRight and the other named objects must be active in the loaded UI when
		// this runs.
		mCheckListObj = GameObject.Find("SpriteCheckList");
		mUnloadListAtlas = mCheckListObj.GetComponent<UISprite>().atlas;

		mShiledButtonsObj = GameObject.Find("ShieldMenus");
		// The collider is turned on and the object hidden; SetHospitalShieldActive later shows it
		// as a blocking layer.
		mShiledButtonsObj.GetComponent<Collider>().enabled = true;
		mShiledButtonsObj.SetActive(false);

		//点击右下角的按钮屏蔽背景按钮
		mRightParentObj = GameObject.Find("TopRight");
		// Assigning onPress replaces any handler already on TopRight rather than adding one.
		UIEventListener.Get(mRightParentObj).onPress = OnSpecialButtonPressed;

		// Finds SpriteShiledBone_0 to SpriteShiledBone_2; these indices line up with XRayCollider0
		// to XRayCollider2 found later.
		mXRayShiledBoneObjs = new GameObject[3];
		for (Int32 i = 0;i < mXRayShiledBoneObjs.Length;i++)
		{
			string targetBoneName = "SpriteShiledBone_" + i;
			mXRayShiledBoneObjs[i] = GameObject.Find(targetBoneName);
		}

		// Each effect group's child particle systems become a round-robin pool.
		mSmallTaskCompleteEffectPars = GameObject.Find("SmallCompleteParticles").GetComponentsInChildren<ParticleSystem>();
		mBigTaskCompleteEffectPars = GameObject.Find("BigCompleteParticles").GetComponentsInChildren<ParticleSystem>();
		mSpliceBoneParticlePars = GameObject.Find("SpliceBoneParticle").GetComponentsInChildren<ParticleSystem>();

		mTrayUIObj = GameObject.Find("Sprite_Tray");

		targetXRayController = mUiRootTrans.GetComponentInChildren<GameHospitalXRayController>();
		targetWoundplastController = mUiRootTrans.GetComponentInChildren<GameHospitalWoundplastController>();

		mCureListData = mUiRootTrans.GetComponentInChildren<GameHospitalCureListData>();

		// Resets screenshot state so touch is allowed at the start of every run.
		mGameScreenshotCapture = null;
		mIsScreenshotCapturing = false;
	}

	/// <summary>
	/// Clean the UI.
	/// </summary>
	protected override void CleanUI()
	{
		if (mUiRootTrans != null)
		{
			// Unsubscribes exactly what InitUI added, then unloads the two atlas textures recorded
			// there.
			GameUISpriteIDButton[] targetSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton targetButton in targetSpriteButtons)
			{
				targetButton.onWidgetClicked -= OnSpriteButtonClicked;
				targetButton.onWidgetPressed -= OnSpriteButtonPressed;
			}

			Resources.UnloadAsset((Texture2D)mUnloadAtlas.spriteMaterial.mainTexture);
			mUnloadAtlas = null;

			Resources.UnloadAsset((Texture2D)mUnloadListAtlas.spriteMaterial.mainTexture);
			mUnloadListAtlas = null;
		}

		base.CleanUI();
	}

	/// <summary>
	/// Processes the scene init-ed.
	/// </summary>
	protected override void ProcessWhenSceneInited()
	{
		// Starts CreatCharacter, which builds the clone and then starts SwitchToPrepareFlowMode.
		base.ProcessWhenSceneInited();

		//按照角色的位置开启播放
		StartCoroutine(CreatCharacter());
	}

	/// <summary>
	/// Play update.
	/// </summary>
	protected override void PlayUpdate()
	{
		base.PlayUpdate();

		//产生庆祝效果
		if (Input.GetKeyDown(KeyCode.Q))
		{
			CreateCompleteEffectObjs();

			mPlayStatus = PlayStatus.StateFlow;
			IsDragToRotateCamera = true;
		}

		// The W key starts the full finish sequence directly.
		if (Input.GetKeyDown(KeyCode.W))
		{
			StartCoroutine(SwitchToFinishedAllMessionMode());
		}

		switch (mPlayStatus)
		{
			case PlayStatus.StateFlow:

				mCameraLerpY = Mathf.Lerp(mCameraLerpY,mCameraRotateY, Time.deltaTime * 10);
				//处理旋转工作流程
				Vector3 eulerAngles = new Vector3(0, mCameraLerpY, 0);
				// Applies the smoothed angle to the character parent, turning the clone about the
				// raised pivot set in InitContent.
				mCharacterParentTrans.localEulerAngles = eulerAngles;

				//播放动画时播放恢复的音效
				if (mCharacterAnimationController.IsPlayingAnimation("dress_01") && !mIsAllComplete)
				{
					PlayEffectAudio(GameAudioClipType.Hospital_RecoveryPersonAudio, false, true);
					mIsAllComplete = true;
				}

				break;
		}
	}

	/// <summary>
	/// Plays the end.
	/// </summary>
	protected override void PlayEnd()
	{
		// Status goes to None before the base ends play. The original character transform is
		// handed to the dress controller with the data's root bone name.
		NGUIDebug.Clear();

		mPlayStatus = PlayStatus.None;

		//最后的时候把小马的部位配置收集起来
		mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);

		base.PlayEnd();
	}

	/// <summary>
	/// Process the back event.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		// Back is consumed in priority order: base handling, then closing the cure list, then
		// leaving the splice bone panel, then hiding the woundplast plate. Only when none apply
		// does it switch to the main scene. Outside ScenePlay it returns false.
		if (base.ProcessBackEvent())
		{
			return true;
		}

		if (mSceneStatus != SceneStatus.ScenePlay)
		{
			return false;
		}

		//处理UI清单的屏蔽
		if (mCureListData != null && mCureListData.IsCheckListShow)
		{
			//设置相机转动
			mCureListData.ShowOrHideCureList(false);
			IsDragToRotateCamera = true;
			return true;
		}

		//处理骨骼片的返回
		if (mSpliceBoneObj.activeSelf)
		{
			targetXRayController.ResumeXRayController();
			return true;
		}

		//处理药膏的操作
		if (targetWoundplastController.mIsShowPlate)
		{
			StartCoroutine(targetWoundplastController.HideWoundplastPlate());
			return true;
		}

		//切换场景到主界面
		mGameMainController.WillSwitchNextScene(GameSceneId.Main);
		PlayEnd();

		return true;
	}

	/// <summary>
	/// Processes the button click.
	/// </summary>
	/// <returns><c>true</c>, if process button click was ok, <c>false</c> otherwise.</returns>
	/// <param name="pButton">P button.</param>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		// Buttons are ignored in None and SwitchMode and are left unhandled (false).
		if (mPlayStatus != PlayStatus.PlayFlow && mPlayStatus != PlayStatus.PrepareFlow &&
			mPlayStatus != PlayStatus.StateFlow)
		{
			return false;
		}

		Boolean targetResult = true;

		// The button is cast to GameUISpriteIDButton, so other identifier types would throw here.
		switch (((GameUISpriteIDButton) pButton).buttonId)
		{
			// Continue and CloseCheckList do the same thing: click sound, hide the list, allow
			// drag rotation. Back only shows the list.
			case GameButtonId.Race_Continue:

				PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);

				mCureListData.ShowOrHideCureList(false);
				IsDragToRotateCamera = true;

				break;

			case GameButtonId.Race_Back:

				PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);
				mCureListData.ShowOrHideCureList(true);
				
				break;

			// Pause leaves the scene exactly as the final back-key branch does.
			case GameButtonId.Race_Pause:

				mGameMainController.WillSwitchNextScene(GameSceneId.Main);
				PlayEnd();

				break;

			case GameButtonId.Hospital_CloseCheckList:

				PlayEffectAudio(GameAudioClipType.Hospital_CureListShowAudio, false, true);

				mCureListData.ShowOrHideCureList(false);
				IsDragToRotateCamera = true;

				break;

			default:
				// Unmatched ids fall through to the base class.
				targetResult = false;
				break;
		}

		if (!targetResult)
		{
			targetResult = base.ProcessButtonClick(pButton);
		}

		return targetResult;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Event of special button pressed.
	/// </summary>
	/// <param name="pObj">P object.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	private void OnSpecialButtonPressed(GameObject pObj,Boolean pIsDown)
	{
		// Shield is shown while TopRight is held down and hidden on release.
		SetHospitalShieldActive(pIsDown);
	}

	/// <summary>
	/// 完成任务之后获取完成任务的Message类型
	/// </summary>
	/// <param name="pCompleteMession">完成任务的类型.</param>
	public void GetMessionCompleteMessage(GameHospitalMessionType pCompleteMession)
	{
		//处理清单动画执行
		if (mCheckListObj.GetComponent<Animation>().isPlaying)
		{
			mCheckListObj.GetComponent<Animation>().Stop();
			mCheckListObj.GetComponent<Animation>().Rewind();
		}

		mCheckListObj.GetComponent<Animation>().Play();

		// The cure list uses a fixed total of nine tasks; for example, the third completion sets
		// progress to 3 / 9 ≈ 0.333.
		messionTotalCompleteNum++;
		mCureListData.ActiveCureStepFinishedObj(pCompleteMession);

		Single targetValue = (Single)messionTotalCompleteNum / 9;
		mCureListData.SetCureProgressValue(targetValue);

		// A finished X-ray task hides all three colliders and shield sprites, not just the chosen
		// slot.
		if (pCompleteMession == GameHospitalMessionType.XRayMession)
		{
			for (Int32 i = 0;i < 3;i++)
			{
				mXRayCheckColliderObjs[i].SetActive(false);
				mXRayShiledBoneObjs[i].SetActive(false);
			}
		}

		//播放洗完手的动作
		PlayCurAnimationQueue(GameCharacterAnimType.Hospital_Wash, GameCharacterAnimType.Hospital_CureIdle);
		PlayEffectAudio(GameAudioClipType.Hospital_MessionCompletePersonAudio, false, true);

		//处理翻滚任务工具的动画处理
		if (messionTotalCompleteNum != 9)
		{
			if (firstPageMessionFinishedNum == 4)
			{
				mTargetArrawController.MoveToolMenu(Vector3.down * 770f);
				return;
			}

			if (secondPageMessionFinishedNum == 4)
			{
				mTargetArrawController.MoveToolMenu(Vector3.zero);
				return;
			}

			return;
		}

		// The ninth completion starts the finish sequence.
		StartCoroutine(SwitchToFinishedAllMessionMode());
	}

	/// <summary>
	/// Plaies the current animation queue.
	/// </summary>
	/// <param name="pFirstType">P first type.</param>
	/// <param name="pSecondType">P second type.</param>
	public void PlayCurAnimationQueue(GameCharacterAnimType pFirstType, GameCharacterAnimType pSecondType)
	{
		// Passes both types with true and RandomList to the clone's animation controller; the
		// clone must exist, so this cannot run before CreatCharacter.
		mCharacterAnimationController.PlayCharacterAnimsQueue(pFirstType, pSecondType,true,
		                                                       AnimListPlayMode.RandomList);
	}

	/// <summary>
	/// Plaies the current animation.
	/// </summary>
	/// <param name="pFirstType">P first type.</param>
	/// <param name="pWrapMode">P wrap mode.</param>
	public void PlayCurAnimation(GameCharacterAnimType pFirstType, WrapMode pWrapMode)
	{
		mCharacterAnimationController.PlayCharacterAnim(pFirstType, pWrapMode);
	}

	/// <summary>
	/// Sets the shield active.
	/// </summary>
	/// <param name="pIsActive">If set to <c>true</c> p is active.</param>
	public void SetHospitalShieldActive(Boolean pIsActive)
	{
		// The shield and the check list's collider are kept opposite: while the shield is up, the
		// check list cannot be tapped.
		mShiledButtonsObj.SetActive(pIsActive);
		SetCheckListButtonActive(!pIsActive);
	}

	/// <summary>
	/// Sets the check list button active.
	/// </summary>
	/// <param name="pIsEnabled">If set to <c>true</c> p is enabled.</param>
	public void SetCheckListButtonActive(Boolean pIsEnabled)
	{
		mCheckListObj.GetComponent<Collider>().enabled = pIsEnabled;
	}

	/// <summary>
	/// Plaies the task complete particle effect.
	/// </summary>
	/// <param name="pTargetPosition">Target position.</param>
	/// <param name="pIsSmallTask">If set to <c>true</c> p is small task.</param>
	public void PlayTaskCompleteParticleEffect(Vector3 pTargetPosition, Boolean pIsSmallTask = true)
	{
		if (pIsSmallTask)
		{
			// Pre-increment then wrap: with three systems, calls play on elements 1, 2, 0, 1, and
			// so on.
			mSmallCurParticleIndex ++;
			if (mSmallCurParticleIndex == mSmallTaskCompleteEffectPars.Length)
			{
				mSmallCurParticleIndex = 0;
			}

			mSmallTaskCompleteEffectPars[mSmallCurParticleIndex].transform.position = pTargetPosition;
			mSmallTaskCompleteEffectPars[mSmallCurParticleIndex].Play();
		}
		else
		{
			mCurBigParticlIndex ++;
			if (mCurBigParticlIndex == mBigTaskCompleteEffectPars.Length)
			{
				mCurBigParticlIndex = 0;
			}

			mBigTaskCompleteEffectPars[mCurBigParticlIndex].transform.position = pTargetPosition;
			mBigTaskCompleteEffectPars[mCurBigParticlIndex].Play();
		}
	}

	/// <summary>
	/// Plaies the splice bone complete particle.
	/// </summary>
	/// <param name="pTargetPosition">Target position.</param>
	public void PlaySpliceBoneCompleteParticle(Vector3 pTargetPosition)
	{
		// Plays the current element, then advances and wraps: with three systems, 0, 1, 2, 0.
		mSpliceBoneParticlePars[mCurSpliceParticleIndex].transform.position = pTargetPosition;
		mSpliceBoneParticlePars[mCurSpliceParticleIndex].Play();

		mCurSpliceParticleIndex ++;
		if (mCurSpliceParticleIndex == mSpliceBoneParticlePars.Length)
		{
			mCurSpliceParticleIndex = 0;
		}
	}

	/// <summary>
	/// Plaies the effect audio.
	/// </summary>
	/// <param name="pTargetType">P target type.</param>
	/// <param name="pIsLoop">If set to <c>true</c> p is loop.</param>
	/// <param name="pIsOneShot">If set to <c>true</c> p is one shot.</param>
	/// <param name="pVolume">P volume.</param>
	public void PlayEffectAudio(GameAudioClipType pTargetType, Boolean pIsLoop = false, Boolean pIsOneShot = false, Single pVolume = 1f)
	{
		// With music off nothing plays. An AudioSource is added to this object on first use if
		// missing.
		if (!mGameMainController.MusicIsOn)
		{
			return;
		}

		AudioSource audioSource = transform.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		if (!mHospitalAudioClipDatas.ContainsKey(pTargetType))
		{
			Debug.LogWarning("not exist");
			return;
		}

		AudioClip targetEffectClip = mHospitalAudioClipDatas[pTargetType];
		
		// One-shots alternate between the clone's animation controller and this object's
		// AudioSource. pIsLoop and pVolume are not used on this path.
		if (pIsOneShot)
		{
			//交替使用两个音源播放，同一时间能播放两种相似的音效
			if (!mIsChangeAudioSouce)
			{
				mCharacterAnimationController.PlayTargetAudio(targetEffectClip, false, false, 1f);
			}
			else
			{
				audioSource.PlayOneShot(targetEffectClip);
			}
			mIsChangeAudioSouce = !mIsChangeAudioSouce;
		}
		else
		{
			// Non-one-shot playback replaces whatever clip this object's source was playing.
			audioSource.volume = pVolume;
			audioSource.loop = pIsLoop;
			audioSource.clip = targetEffectClip;
			audioSource.Play();
		}
	}

	/// <summary>
	/// Stops the effect audio.
	/// </summary>
	public void StopEffectAudio()
	{
		// Stops only this object's own source; one-shots sent through the animation controller are
		// not touched.
		if (!mGameMainController.MusicIsOn)
		{
			return;
		}

		AudioSource audioSource = transform.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		audioSource.Stop();
	}

	/// <summary>
	/// Obtains the effect audio length with target type.
	/// </summary>
	/// <param name="pTargetType">P target type.</param>
	public Single GetEffectAudioLength(GameAudioClipType pTargetType)
	{
		// Returns 0 both for an unknown type and for a type mapped to a null clip, so callers can
		// wait on the result without checks.
		if (!mHospitalAudioClipDatas.ContainsKey(pTargetType))
		{
			Debug.LogWarning("not exist");
			return 0f;
		}

		AudioClip targetEffectClip = mHospitalAudioClipDatas[pTargetType];
		if (targetEffectClip == null)
		{
			return 0f;
		}

		return targetEffectClip.length;
	}

	/// <summary>
	/// Starts the splice bone progress.
	/// </summary>
	/// <param name="pIsStart">If set to <c>true</c> p is start.</param>
	public void StartSpliceBoneProgress(Boolean pIsStart)
	{
		// Opening pops the panel from 0.01 to full size over 0.5 s. Closing shrinks it back, and
		// iTween then calls HideSpliceBones by name on this object, so that method name must not
		// change.
		if (pIsStart)
		{
			mSpliceBoneObj.transform.localScale = Vector3.one * 0.01f;
			mSpliceBoneObj.SetActive(true);
			iTween.ScaleTo(mSpliceBoneObj, iTween.Hash("Scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
		else
		{
			iTween.ScaleTo(mSpliceBoneObj, iTween.Hash("Scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack,
			                                           "oncomplete", "HideSpliceBones", "oncompletetarget", gameObject));
		}
	}

	//隐藏切骨骼画面
	private void HideSpliceBones()
	{
		mSpliceBoneObj.SetActive(false);
	}

	/// <summary>
	/// Shows the or hide tray object.
	/// </summary>
	/// <param name="pIsShow">If set to <c>true</c> p is show.</param>
	/// <param name="pIncludeObj">P include object.</param>
	public void ShowOrHideTrayObj(Boolean pIsShow, GameObject pIncludeObj = null)
	{
		if (pIsShow)
		{
			// Showing slides the tray to local x = 150; hiding slides it to x = -150.
			iTween.MoveTo(mTrayUIObj, iTween.Hash("position",new Vector3(150f, 0f, 0f), "islocal",true, "time",0.5f, 
				"easetype",iTween.EaseType.easeOutBack));
		}
		else
		{
			iTween.MoveTo(mTrayUIObj, iTween.Hash("position",new Vector3(-150f, 0f, 0f), "islocal",true, "time",0.5f, 
				"easetype",iTween.EaseType.easeInBack));

			// pIncludeObj is only moved when hiding, and it follows the tray to the same local
			// position.
			if (pIncludeObj == null)
			{
				return;
			}

			iTween.MoveTo(pIncludeObj, iTween.Hash("position",new Vector3(-150f, 0f, 0f), "islocal",true, "time",0.5f, 
				"easetype",iTween.EaseType.easeInBack));
		}
	}

	/// <summary>
	/// Gets the tray object.
	/// </summary>
	/// <value>The tray object.</value>
	public GameObject TrayObj {
		get {
			return mTrayUIObj;
		}
	}

	/// <summary>
	/// Sets the current mession step.
	/// </summary>
	/// <param name="pType">P type.</param>
	public void SetCurMessionStep(GameHospitalMessionType pType)
	{
		// Repeating the current step does nothing. Leaving the X-ray step resumes its controller
		// before the new type is stored.
		if (mCurMessionType == pType)
		{
			return;
		}

		switch (mCurMessionType)
		{
			case GameHospitalMessionType.XRayMession:
				targetXRayController.ResumeXRayController();
				break;

			case GameHospitalMessionType.WoundplastMession:
				break;

			default:
				break;
		}

		mCurMessionType = pType;
	}

	/// <summary>
	/// Gets the type of the current mession.
	/// </summary>
	/// <value>The type of the current mession.</value>
	public GameHospitalMessionType CurrentMessionType {
		get {
			return mCurMessionType;
		}
	}

	/// <summary>
	/// Gets the face red material.
	/// </summary>
	/// <value>The face red material.</value>
	public Material FaceRedMaterial {
		get {
			return mFaceRedMaterial;
		}
	}

	#endregion

	#region Private Methods

	//开启角色的显示
	private IEnumerator CreatCharacter()
	{
		// The clone takes the original's world pose and is parented under the character parent;
		// the original is hidden until CleanContent.
		mTempPonyRole = Instantiate(mCharacterTrans.gameObject, mCharacterTrans.position,mCharacterTrans.rotation) as GameObject;
		mTempPonyRole.name = "Stooge";
		mTempPonyRole.transform.parent = mCharacterParentTrans;
		mCharacterTrans.gameObject.SetActive(false);

		// Reuses an animation controller already on the clone or adds one, then starts the looping
		// cure idle.
		mCharacterAnimationController = mTempPonyRole.GetComponent<GameAnimPlayerController>();
		if (mCharacterAnimationController == null)
		{
			mCharacterAnimationController = mTempPonyRole.AddComponent<GameAnimPlayerController>();
		}
		
		mCharacterAnimationController.InitAnimationCompoment(mTempPonyRole.transform);
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Hospital_CureIdle, WrapMode.Loop);

		//隐藏不是属于输液期间需要的元素
		foreach (Transform item in mTempPonyRole.transform)
		{
			// Matching is by case-sensitive substring on direct children only; any child whose
			// name contains wing, dress or shoes is hidden.
			if (item.name.Contains("wing") || item.name.Contains("dress") || item.name.Contains("shoes"))
			{
				item.gameObject.SetActive(false);
			}

			if (item.name.Contains("body"))
			{
				SkinnedMeshRenderer targetMeshRender = item.GetComponent<SkinnedMeshRenderer>();
				// For the body mesh, slot 0 gets a copy of its current material and slot 1 a fresh
				// instance of the face red material. Because the materials property returns a copy
				// of the array, the edited array is assigned back.
				Material unLoadMaterial = Instantiate(targetMeshRender.material) as Material;

				mFaceRedMaterial = Instantiate(mFaceRedMaterialPrefab) as Material;
				targetMeshRender.materials = new Material[2];

				Material[] materials = targetMeshRender.materials;
				materials[0] = unLoadMaterial;
				materials[1] = mFaceRedMaterial;

				targetMeshRender.materials = materials;
			}
		}

		// Waits one frame end before the prepare flow starts.
		yield return new WaitForEndOfFrame();
		StartCoroutine(SwitchToPrepareFlowMode());
	}

	/// <summary>
	/// Gets the thorn complete number.
	/// </summary>
	/// <value>The thorn complete number.</value>
	public Int32 thornCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the wash complete number.
	/// </summary>
	/// <value>The wash complete number.</value>
	public Int32 washCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the spray complete number.
	/// </summary>
	/// <value>The spray complete number.</value>
	public Int32 sprayCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the medicine complete number.
	/// </summary>
	/// <value>The medicine complete number.</value>
	public Int32 medicineCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the splice bone complete number.
	/// </summary>
	/// <value>The splice bone complete number.</value>
	public Int32 spliceBoneCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the woundplast complete number.
	/// </summary>
	/// <value>The woundplast complete number.</value>
	public Int32 woundplastCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Total of reported completions across all tools; GetMessionCompleteMessage increments it and
	/// compares it with nine.
	/// </summary>
	private Int32 messionTotalCompleteNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the first page mession finished number.
	/// </summary>
	/// <value>The first page mession finished number.</value>
	public Int32 firstPageMessionFinishedNum {
		get;
		set;
	}

	/// <summary>
	/// Gets the second page mession finished number.
	/// </summary>
	/// <value>The second page mession finished number.</value>
	public Int32 secondPageMessionFinishedNum {
		get;
		set;
	}

	#endregion

	#region Override and new touch event methods

	/// <summary>
	/// Init the scene gesture types.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();

		// Adds drag to the gestures this scene accepts, which feeds ProcessSceneDragAfterBase.
		mValidGestureTypes |= TallenorGestureType.Drag;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is allow scene touch.
	/// </summary>
	/// <value><c>true</c> if this instance is allow scene touch; otherwise, <c>false</c>.</value>
	protected override Boolean AllowSceneTouch {
		get {
			// Blocks all scene touch while a screenshot capture is running.
			if (mIsScreenshotCapturing)
			{
				return false;
			}

			return base.AllowSceneTouch;
		}
	}

	/// <summary>
	/// Processes the scene drag after base.
	/// </summary>
	/// <returns><c>true</c>, if scene drag after base was processed, <c>false</c> otherwise.</returns>
	/// <param name="pDragGesture">P drag gesture.</param>
	protected override Boolean ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		// The base handler gets the drag first. Outside StateFlow the drag is left unhandled.
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}

		if (mPlayStatus != PlayStatus.StateFlow)
		{
			return false;
		}

		if (IsDragToRotateCamera)
		{
			//处理图片动画的实时旋转
			mCameraRotateY -= pDragGesture.DeltaMove.x * Time.deltaTime * 8;
		}

		// In StateFlow the drag is consumed even when IsDragToRotateCamera is false.
		return true;
	}


	/// <summary>
	/// Raises the screenshot process finished event.
	/// </summary>
	private void OnScreenshotProcessFinished()
	{
		// Clears capture state, asks the main controller to clean assets, and lets touch through
		// again.
		mGameScreenshotCapture = null;
		mGameMainController.RequestCleanAssets();

		mIsScreenshotCapturing = false;
	}

	#endregion

	/// <summary>
	/// Gets or sets a value indicating whether this instance is switch camera line rotation.
	/// </summary>
	/// <value><c>true</c> if this instance is switch camera line rotation; otherwise, <c>false</c>.</value>
	private Boolean IsDragToRotateCamera {
		get;
		set;
	}

	//切换场景到初始化动画播放的状态
	private IEnumerator SwitchToPrepareFlowMode()
	{
		//处理骨骼物体的选择
		mXRayCheckColliderObjs = new GameObject[3];
		// Finds XRayCollider0 to XRayCollider2, matched by index to the shield sprites found in
		// InitUI.
		for (int i = 0;i < mXRayCheckColliderObjs.Length;i++)
		{
			string targetBoneName = "XRayCollider" + i;
			mXRayCheckColliderObjs[i] = GameObject.Find(targetBoneName);
		}

		//随机决定切骨骼的铅片
		int mXRayShieldIndex = UnityEngine.Random.Range(0, 3);
		for (Int32 i = 0;i < 3;i++)
		{
			if (mXRayShieldIndex != i)
			{
				mXRayCheckColliderObjs[i].SetActive(false);
				mXRayShiledBoneObjs[i].SetActive(false);
			}
		}

		//赋值制作工作
		mGameMainController.CopyDressStartPrepared = true;

		mContentRootTrans.localPosition = Vector3.zero;
		mContentRootTrans.localRotation = Quaternion.identity;
		mContentRootTrans.localScale = Vector3.one;

		// Waits for the scene switch transition to finish before loading the splice bone prefab.
		while (!mGameMainController.SceneSwitchTransitionFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		//处理骨骼图片的内容
		mSpliceBoneObj = Instantiate(Resources.Load(spliceBoneResName[mXRayShieldIndex],typeof(GameObject))) as GameObject;
		GameObject centerObj = GameObject.Find("Center");
		mSpliceBoneObj.transform.parent = centerObj.transform;
		mSpliceBoneObj.transform.localScale = Vector3.one;
		mSpliceBoneObj.transform.localPosition = Vector3.zero;
		mSpliceBoneObj.SetActive(false);

		// PlayFlow, which enables button handling, is set only once the scene is no longer locked.
		while (SceneIsLocking)
		{
			yield return new WaitForEndOfFrame();
		}

		mPlayStatus = PlayStatus.PlayFlow;
	}

	/// <summary>
	/// Plaies the animation flow audio.
	/// </summary>
	/// <param name="pAudioResName">P audio res name.</param>
	/// <param name="pIsLooped">If set to <c>true</c> p is looped.</param>
	/// <param name="pIsOnece">If set to <c>true</c> p is oncece.</param>
	/// <param name="pAudioVolum">P audio volum.</param>
	private void PlayAnimFlowAudio(string pAudioResName, bool pIsLooped = false, bool pIsOnece = false, float pAudioVolum = 0.7f)
	{
		// Loads a clip from Resources by name. Without pIsOnece it replaces this object's clip and
		// plays it, looping if asked; otherwise it plays the clip as a one-shot. Missing clips or
		// music off do nothing.
		if (!mGameMainController.MusicIsOn)
		{
			return;
		}

		AudioSource targetAudioSource = transform.GetComponent<AudioSource>();
		if (targetAudioSource == null)
		{
			targetAudioSource = gameObject.AddComponent<AudioSource>();
		}

		AudioClip targetAudioClip = Resources.Load(pAudioResName, typeof(AudioClip)) as AudioClip;
		
		if (targetAudioClip == null)
		{
			return;
		}
		
		if (!pIsOnece)
		{
			targetAudioSource.clip = targetAudioClip;
			targetAudioSource.loop = pIsLooped;
			targetAudioSource.Play();
			return;
		}
		targetAudioSource.PlayOneShot(targetAudioClip);
	}

	/// <summary>
	/// Stops the animation flow audio.
	/// </summary>
	private void StopAnimFlowAudio()
	{
		// Acts on the original character's AudioSource: stops it, clears looping, unloads its clip
		// through Resources and clears the reference.
		if (mCharacterTrans == null)
		{
			return;
		}

		AudioSource targetAudioSource = mCharacterTrans.GetComponent<AudioSource>();
		if (targetAudioSource == null)
		{
			return;
		}

		if (targetAudioSource.clip == null)
		{
			return;
		}

		targetAudioSource.Stop();
		targetAudioSource.loop = false;
		Resources.UnloadAsset(targetAudioSource.clip);
		targetAudioSource.clip = null;
	}

	/// <summary>
	/// Pauses the animation flow audio.
	/// </summary>
	/// <param name="pIsPause">If set to <c>true</c> p is pause.</param>
	private void PauseAnimFlowAudio(Boolean pIsPause = true)
	{
		// Pauses or plays the original character's AudioSource when it has a clip.
		if (mCharacterTrans == null)
		{
			return;
		}

		AudioSource targetAudioSource = mCharacterTrans.GetComponent<AudioSource>();
		if (targetAudioSource == null)
		{
			return;
		}

		if (targetAudioSource.clip == null)
		{
			return;
		}

		if (pIsPause)
		{
			targetAudioSource.Pause();
		}
		else
		{
			targetAudioSource.Play();
		}
	}

	//切换完成全部任务
	private IEnumerator SwitchToFinishedAllMessionMode()
	{
		// Status goes to None, which stops drag handling and the per-frame parent rotation for the
		// rest of the sequence.
		mPlayStatus = PlayStatus.None;
		IsDragToRotateCamera = true;

		yield return new WaitForSeconds(0.5f);

		//产生相机推进的动作
		Vector3 targetPosition = new Vector3(0f, 0.7f, 2.9f);
		// The camera moves to (0, 0.7, 2.9) over 1.5 s; the wait below matches that time.
		iTween.MoveTo(mMainCamera.gameObject, iTween.Hash("position", targetPosition,"time",1.5f));
		yield return new WaitForSeconds(1.5f);

		//庆祝动作
		CreateCompleteEffectObjs();
		// The root turns from the 90 degree yaw set in InitContent back to zero over 1.3 s while
		// the celebration animations run.
		iTween.RotateTo(mCharacterRootTrans.gameObject, iTween.Hash("rotation", Vector3.zero, "local", true, "time", 1.3f));

		//播放庆祝动画
		mCharacterAnimationController.PlayCharacterAnimListToList(GameCharacterAnimType.Hospital_MessionAllComplete, GameCharacterAnimType.Shower_AllComplete);

		// Timeline: 0.5 s pause, 1.5 s camera move, 4.5 s celebration, then a strength effect that
		// is removed after 2.5 s, about 9 s before the gift appears.
		yield return new WaitForSeconds(4.5f);
		GameObject strengthObj = Instantiate(mAllCompleteStrengthPrefab, mCharacterRootTrans.position, Quaternion.identity) as GameObject;
		PlayEffectAudio(GameAudioClipType.AllCompleteAudio, false, true);

		yield return new WaitForSeconds(2.5f);
		Destroy(strengthObj);

		//产生正常场景动作
		mPlayStatus = PlayStatus.None;
		yield return new WaitForEndOfFrame();

		//按照礼物的状态跳转场景界面
		GameObject targetGiftObj = TallenorGlobalDefs.AddChild(GameObject.Find("GiftCenter"), null, mGetGiftPrefab);
		targetGiftObj.transform.localPosition = Vector3.zero;

		giftEffect = targetGiftObj.GetComponent<GameFeedGiftEffect>();
		giftEffect.GiftCategory = GameFeedCategory.Gift;
		mData.AddFeedRemainingCount(GameFeedCategory.Gift, 1);

		// The scene waits until the gift effect reports itself hidden, then enters the main scene.
		while (!giftEffect.IsGiftEffectHide)
		{
			yield return new WaitForEndOfFrame();
		}

		EnterGameScene(GameSceneId.Main);
	}

	//创建完成庆祝时的效果
	private void CreateCompleteEffectObjs()
	{
		//创建烟花效果
		Transform targetParentObj = GameObject.Find("Bottom").transform;

		GameObject targetFireWorkObj = Instantiate(mFireWorkPrefab) as GameObject;
		targetFireWorkObj.transform.parent = targetParentObj;
		targetFireWorkObj.transform.localPosition = Vector3.zero;
		targetFireWorkObj.transform.localEulerAngles = Vector3.zero;
		targetFireWorkObj.transform.localScale = Vector3.one;
		targetFireWorkObj.layer = targetParentObj.gameObject.layer;
		// After the reset to the parent origin, this moves the fireworks one unit along their own
		// up axis, scaled by the parent.
		targetFireWorkObj.transform.position = targetFireWorkObj.transform.TransformPoint(Vector3.up);

		//处理关闭音频播放
		if (!mGameMainController.MusicIsOn)
		{
			// With music off, every AudioSource inside the firework object is muted, since those
			// sounds do not go through PlayEffectAudio.
			AudioSource[] audioSources = targetFireWorkObj.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource targetAudioSource in audioSources)
			{
				targetAudioSource.mute = true;
			}
		}

		//创建祝贺效果
		targetParentObj = GameObject.Find("Top").transform;

		targetFireWorkObj = Instantiate(mCongratulationPrefab) as GameObject;
		targetFireWorkObj.transform.parent = targetParentObj;
		targetFireWorkObj.transform.localPosition = Vector3.zero;
		targetFireWorkObj.transform.localEulerAngles = Vector3.zero;
		targetFireWorkObj.transform.localScale = Vector3.one;
		targetFireWorkObj.layer = targetParentObj.gameObject.layer;
	}
}
