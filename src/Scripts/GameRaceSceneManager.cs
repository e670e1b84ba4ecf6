/*
 * Runs a race scene in which the dressed player character and two AI dolls follow a track of path
 * points, from a 3-2-1 countdown through the race to a results panel. mPlayStatus gates input and
 * updates: None before setup, CountDownFlow during the countdown, SwitchMode during transitions,
 * RaceFlow while the player steers by drag, keys or buttons, and StateFlow once the results
 * buttons are shown. Speed is lerped each frame toward a target that coroutines and collision
 * messages (GetObstacleMessage, GetInteractionMessage, InteractionJumpActive) raise or cut, while
 * FixedPlayUpdate moves the root along the track and slides it between three lanes. Setup runs
 * through the base overrides (MainController, Init, InitContent, InitUI, ProcessWhenSceneInited),
 * and the Clean overrides undo the reparenting and the components added for the race.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;
using RenreRia.SceneManagement;

[AddComponentMenu("Game/Global/Scene Manager - Race")]
public class GameRaceSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Phases of the scene; ProcessButtonClick ignores every button while the status is None, and
	/// PlayUpdate and FixedPlayUpdate only move the character in RaceFlow.
	/// </summary>
	private enum PlayStatus
	{
		None = 0,
		CountDownFlow,
		RaceFlow,
		StateFlow,
		SwitchMode
	}
	
	/// <summary>
	/// Written by the flow coroutines and read by the update, button, drag and pause handlers, so
	/// it decides which input is live at any moment.
	/// </summary>
	PlayStatus mPlayStatus = PlayStatus.None;
	
	#region RaceDatas

	GameData mData;
	
	/// <summary>
	/// Single shared instance, set in the MainController setter; a second manager that receives a
	/// controller while this is set destroys itself instead of replacing it.
	/// </summary>
	static GameRaceSceneManager mSharedRaceController;

	public string RaceLevelName = "Race";
	public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";
	
	Transform mCharacterParentTrans;
	Transform mSceneRotTrans;
	
	/// <summary>
	/// Speed handed to iTween for the progress marker; TimeCountDown recomputes it from mLimitWidth
	/// before the race starts.
	/// </summary>
	private float mPointUiMoveSpeed = 20;
	private int mGetStarNum{get;set;}
	private int mTempGoldNum{get;set;}
	private int mRanking{get;set;}
	private int mGetScoreValue{get;set;}
	private int mGetGiftValue{get;set;}
	private int mFinalTimeValue{get;set;}
	private int mGetObstacleNum{get;set;}
	/// <summary>
	/// mPonySpeedValue is the current speed passed to the track each fixed step; mPonyTempSpeed is
	/// the target it is lerped toward in PlayUpdate, so most code changes the target and lets the
	/// lerp catch up.
	/// </summary>
	private float mPonySpeedValue = 0.5f;
	private float mPonyTempSpeed = 1f;
	private int mCurScoreNum{get;set;}
	private bool isRunFaster{get;set;}
	private float mFactorValue{get;set;}
	
	private float TempSpeedValue{get;set;}
	/// <summary>
	/// Gate for PonyRunFaster, changed only through CanRunFaster.
	/// </summary>
	private bool mIsCanRunFaster = true;
	/// <summary>
	/// True during a ramp jump or the fly prop; it blocks manual jumps, crouch, run-faster and the
	/// speed ramp, and stops SetPonyRootTransform from overwriting the height with the ground
	/// raycast.
	/// </summary>
	private bool IsInteractionJumpUp{get;set;}
	/// <summary>
	/// IsJumpUp marks the manual hop of the character mesh; IsJumpUpLimit is set by a JumpLimit
	/// interaction and blocks new jumps until JumpLimitResum arrives.
	/// </summary>
	private bool IsJumpUp{get;set;}
	private bool IsCrouch{get;set;}
	private bool IsJumpUpLimit{get;set;}

	/// <summary>
	/// Set by the EndLine interaction; it ends the timer, ranking and progress loops and blocks
	/// steering.
	/// </summary>
	private bool IsGameOver{get;set;}
	private bool IsRunSpeedLineOn{get;set;}
	private bool IsRunFastestLineOn{get;set;}
	private bool IsOpenFastestEffect{get;set;}
	private bool IsHaveShield{get;set;}
	private bool IsHaveSprint{get;set;}
	private bool IsHaveFly{get;set;}
	private bool IsDrag{get;set;}
	
	/// <summary>
	/// mPonyAcceleration is both the lerp rate in PlayUpdate and the step PonyRunFaster adds to the
	/// target; GameOverEffect lowers it to 1.3 and InteractionJumpActive raises it to 25.
	/// mMaxPonySpeed drops to 1.2 during the tutorial and is restored to 1.8 in SetTipAllFinished.
	/// </summary>
	private float mPonyAcceleration = 5;
	private float mMaxPonySpeed = 1.8f;
	private float mMinPonySpeed = 0.5f;
	/// <summary>
	/// PonyJump refuses to start while mCurJumpTimes has reached this count; with 1 only one hop
	/// can run at a time.
	/// </summary>
	private int mJumpLimitTime = 1;
	
	public float mAnimationSpeed = 1;
	
	/// <summary>
	/// While true, PlayUpdate snaps the camera to the animated path object each frame;
	/// TimeCountDown turns it on for the intro fly-over.
	/// </summary>
	private bool mIsNeedCameraAnim{get;set;}

	#endregion
	
	#region GameScene
	bool mGameSceneChangeActive = false;
	TallenorSceneObjectShadow mCharacterShadow;
		
	TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
		
	GameAnimPlayerController mCharacterAnimationController;
	
	TallenorDressController mDressController;	

	/// <summary>
	/// Decides whether AI dolls are created, dressed and ranked; with false the scene goes straight
	/// to the countdown and shows no rank.
	/// </summary>
	bool mIsShouldAddAiPlayers = true;
	
	private CapsuleCollider mCharacterCapsuleCollider;
	/// <summary>
	/// Slot 0 is the player and slots 1..n the AI dolls, in the same order as mAiControllers, which
	/// PonyRankingChange relies on when it maps rankings with an offset of one.
	/// </summary>
	private TallenorAnimationFlowRole[] mAnimFlowRoles;
	
	public GameObject mDollPrefab;
	
	private TallenorAnimationFlowRole[] mAIAnimRoles;

	/// <summary>
	/// Filled by RecordInitSceneInfos and written back by ResumeInitSceneInfos, since the race
	/// reparents and moves the camera.
	/// </summary>
	Vector3 mMainCameraOriginPos = Vector3.zero;
	Quaternion mMainCameraOriginRotation = Quaternion.identity;
	
	#endregion
	
	#region Emoji

	GameScreenshotCapture mGameScreenshotCapture = null;
	bool mIsScreenshotCapturing = false;
	bool mInteractionIsProcessing = false;
	
	[UnityEngine.SerializeField]
	GameSceneContentInteraction[] mSceneInteractions;

	#endregion
	
	#region UI
	
	UILabel mStarLabel;
	UISprite mRankSprite;
	
	Transform mDistancePointTrans;
	
	UISprite mCountDownSprite;
	UIPlayTween mCountDownPlayTween;
	GameObject mGrayUiBg;
	/// <summary>
	/// Pixel width of the progress bar; 0 until TimeCountDown sets 560, and both the marker target
	/// and the AI markers are scaled by it.
	/// </summary>
	private float mLimitWidth = 0;
	
	UILabel mFinalGiftLabel;
	UILabel mFinalStarLabel;
	UILabel mFinalTimeLabel;
	UISprite mFinalRankSprite;

	private GameObject mStateUiObj;
	private GameObject mFinalSureUiObj;
	private GameObject mFinalCloseUiObj;
	private GameObject mNewRecordObj;
	private GameObject mSystemUiObj;

	#endregion	
	
	#region RaceObj
	private GameRaceSpeedLineController mRunSpeedLineController;
	private GameRaceSpeedLineController mSprintSpeedLineController;
	private GameRaceSpeedLineController mSprintLineController;
	
	private bool mIsLimitSpeed = false;
	
	private GameObject mEndLineObj;
	/// <summary>
	/// Selects one of the three InitCamera presets; 2 is set during the countdown so the next cycle
	/// wraps to 0.
	/// </summary>
	private int mCameraPosIndex = 0;
	
	/// <summary>
	/// Open sprint window: while true, PonyRunFaster triggers a sprint instead of a plain speed
	/// step.
	/// </summary>
	private bool mIsCanSprint = false;
	
	private GameObject mMagnetColliderObj;
	private GameObject mMagnetParent;
	private GameRaceSpeedLineController mMagnetEffctLineController;

	
	private GameObject mShieldObj;

	private GameTrackPoints mGameTrack;
	private ObjOnPathData mPathData;
	/// <summary>
	/// Index of the last path point the root has passed, advanced by CheckRemainingDistance and
	/// used by CheckCrossedDistance for the progress marker.
	/// </summary>
	private int mCurTrackIndex = 0;
	private int mCurJumpTimes = 0;

	private GameAIPlayerController[] mAiControllers;

	#endregion

	#region PonyDataChange
	private bool mIsCanMove = false;
	/// <summary>
	/// World Y the root is placed at; the ground raycast sets it while grounded, and iTween
	/// callbacks drive it during flights and ramp jumps.
	/// </summary>
	private float mContactPointY = 0;
	private GameSceneContentInteractionJump mCurInteractionJump;

	/// <summary>
	/// Lanes, mapped by ChangeLine to local x of -2.2, 0 and 2.2.
	/// </summary>
	private enum PonyTrackState
	{
		Left = -1,
		Center = 0,
		Right = 1
	}

	private PonyTrackState mPonyTrackState;
	/// <summary>
	/// mCharacterTransEulY is the yaw tilt applied to the mesh while changing lanes;
	/// mTempCharacterTransEulY is an impulse of plus or minus mChangeLineRot that ChangeLine decays
	/// back to 0, giving a short lean.
	/// </summary>
	private float mCharacterTransEulY = 0;
	private float mTempCharacterTransEulY = 0;
	private const float mChangeLineRot = 60;
	private SkinnedMeshRenderer mWingRender;
	#endregion
	
	#region MoveTouch

	/// <summary>
	/// mOperationIndex is the drag direction code (1 left, 2 right, 3 up, 0 none); mNeedOperaIndex
	/// is the direction the current tutorial tip waits for, and mNeedWorkLimitNum counts matching
	/// drag updates.
	/// </summary>
	private int mOperationIndex;
	private int mNeedOperaIndex;
	private int mNeedWorkLimitNum = 0;
	/// <summary>
	/// Replaced in InitContent by Screen.width / 30, so a 1080-pixel-wide screen needs a 36-pixel
	/// drag.
	/// </summary>
	private float mMinDragDis = 15;
	
	/// <summary>
	/// mIsCanDrag is off during the tutorial except while a tip is waiting; mIsLimitSysUI blocks
	/// the pause menu while a tip has time stopped.
	/// </summary>
	private bool mIsCanDrag = true;
	private bool mIsLimitSysUI = false;
	#endregion
	
	#region GetPony
	
	private GameGetPropEffectController mGetCoinEffectController;
	private GameGetPropEffectController mGetFlyEffectController;
	
	private GameObject mBottomTipShieldObj;
	private GameObject mBottomBgObj;

	private SkinnedMeshRenderer[] mMeshRenders;
	#endregion

	#region Audio

	[SerializeField]
	public AudioClip mTimeCutAudio;
	[SerializeField]
	public AudioClip mGetCoinAudio;
	[SerializeField]
	public AudioClip mGetFlyPropAudio;
	[SerializeField]
	public AudioClip mGetPropAudio;
	[SerializeField]
	public AudioClip mCollideObstacleAudio;
	[SerializeField]
	public AudioClip mJumpAudio;
	[SerializeField]
	public AudioClip mCrouchAudio;
	[SerializeField]
	public AudioClip mCollideEndAudio;
	[SerializeField]
	public AudioClip mScoreAddingAudio;
	[SerializeField]
	public AudioClip mFontUIFallEffectAudio;
	[SerializeField]
	public AudioClip mShowSysUIAudio;
	[SerializeField]
	public AudioClip mWinPersonAudio;
	[SerializeField]
	public AudioClip mLosePersonAudio;
	#endregion

	#region UIAtlas
	UIAtlas mUnloadAtlas;
	UIAtlas mUnloadRaceAtlas;
	UITexture[] mUITextures;
	/// <summary>
	/// Built in InitContent from the Inspector clips and read by PlayEffectAudio and
	/// GetEffectAudioLength; the win and lose clips are not in it.
	/// </summary>
	Dictionary<GameAudioClipType,AudioClip> mRaceAudioClipDatas;
	#endregion
	
	#region RaceEffect
	public GameObject mFireWorkPrefab;
	public GameObject mCongratulationPrefab;
	private GameUIEffectController mEffectController;
	private ParticleSystem mAddScoreParticle;
	#endregion

	#region Teach
	
	private GameObject mTeachParentObj;
	private bool mHaveEnteredRace = false;
	private GameObject mTipLeftUIObj;
	private GameObject mTipRightUIObj;
	private GameObject mTipUpUIObj;
	private GameObject mTipBottomUIObj;
	#endregion

	private UIPlayTween mPlayTweenStarParent;
	
	private float mCameraClipRecord;
	private UIPlayTween mTimeCutUIPlayTween;
	private Transform mCameraFocusTrans;
	private Transform mCameraMoveTrans;
	#region Set Datas
	
	/// <summary>
	/// After the base stores the controller, a manager that finds another instance already shared
	/// destroys itself. Otherwise it becomes the shared instance, takes the scene transforms, turns
	/// off the idle animation player and makes sure a GameAnimPlayerController exists and is
	/// initialized on the character.
	/// </summary>
	public override RenreRia.SceneManagement.ITallenorSceneManagerController MainController {
		set {
			
			base.MainController = value;
			if (mGameMainController != null)
			{
				if(mSharedRaceController != null)
				{
					Destroy(this);
					
					return;
				}
				
				mSharedRaceController = this;

				mCharacterParentTrans = mGameMainController.SceneCharaterParentTrans;
				mSceneRotTrans =  mGameMainController.SceneRootTrans;
				
				mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
				
				if(mCharacterAnimationPlayer!=null)
				{
					mCharacterAnimationPlayer.enabled = false;
				}
				
				mCharacterAnimationController = mCharacterTrans.GetComponent<GameAnimPlayerController>();
				
				if(mCharacterAnimationController == null)
				{
					mCharacterAnimationController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
				}
				
				mCharacterAnimationController.InitAnimationCompoment(mCharacterTrans);
			}
		}
	}
	
	
	/// <summary>
	/// Frees unused assets before base setup, resets the phase, clears CopyDressStartPrepared (set
	/// again in SwitchToPrepareFlowMode) and loads the race level by name.
	/// </summary>
	protected override void Init () {

		Resources.UnloadUnusedAssets();
		
		base.Init ();
		
		mPlayStatus = PlayStatus.None;
		
		mGameMainController.CopyDressStartPrepared = false;
		
		mDressController = TallenorDressController.SharedController;
		mData = GameData.SharedData;

		Application.LoadLevel(RaceLevelName);
	}

	protected override bool IsSceneReadyForInitialization
	{
		get {
			// Initialization waits until the dress controller has its basic items ready, on top of
			// the base conditions.
			if(!mDressController.AllBasicDressPrepareIsReady)
			{
				return false;
			}
			return base.IsSceneReadyForInitialization;
		}	
	}

	protected override void Clean()
	{
		// Swaps to the level named "Empty" before the base cleanup runs.
		Application.LoadLevel("Empty");
		
		base.Clean ();
	}	
	
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		// The OR keeps the flags the base set and adds UI and Content.
		mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI |
			TallenorSceneManagerBase.SceneElementType.Content;
	}
	

	protected override void RecordInitSceneInfos ()
	{
		base.RecordInitSceneInfos ();
		
		// Camera pose is saved so ResumeInitSceneInfos can undo the race camera moves.
		mMainCameraOriginPos = mMainCamera.transform.localPosition;
		mMainCameraOriginRotation = mMainCamera.transform.localRotation;
	}


	protected override void ResumeInitSceneInfos ()
	{
		if(mMainCamera != null)
		{
			// Scale is reset as well as position and rotation.
			mMainCamera.transform.localPosition = mMainCameraOriginPos;
			mMainCamera.transform.localRotation = mMainCameraOriginRotation;
			mMainCamera.transform.localScale = Vector3.one;
		}
		
		base.ResumeInitSceneInfos ();
	}
	#endregion

	
	protected override bool IsSceneReadyForExit {
		get {
			return base.IsSceneReadyForExit;
		}
	}
	
	public static GameRaceSceneManager SharedRaceController {
		get {
			return mSharedRaceController;
		}
	}
	
	protected override void InitContent ()
	{
		base.InitContent ();
		
		mGameMainController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Race), true);
		
		// A fresh ObjOnPathData is created each race, and the near clip plane is saved so
		// CleanContent can restore it after forcing it to 1.
		mMinDragDis = Screen.width/30f;
		mPathData = new ObjOnPathData();
		mCameraClipRecord = mMainCamera.nearClipPlane;
		mMainCamera.nearClipPlane = 1;
		
		mEndLineObj = GameObject.Find("EndLineParent");
		
		mCharacterRootTrans.gameObject.SetActive(true);
		// The character mesh sits 0.7 below a parent raised 0.7, so the offsets cancel; PonyJump
		// uses the same -0.7 as its resting height.
		mCharacterTrans.localPosition = Vector3.up * (-0.7f);
		mCharacterTrans.localRotation = Quaternion.identity;
		mCharacterTrans.localScale = Vector3.one;
		mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
		mCharacterParentTrans.localEulerAngles = new Vector3(0,0,0);
		mCharacterParentTrans.localScale = Vector3.one;
		
		// WindowAutoYaw is off during the race and turned back on in CleanContent; the root is
		// turned 180 degrees, matching the -180 yaw given to AI roots in CreateAiPlayers.
		mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
		mCharacterRootTrans.localPosition = Vector3.up * 0.01f;
		mCharacterRootTrans.localEulerAngles = new Vector3(0,-180,0);
		mCharacterRootTrans.localScale = Vector3.one;
		
		mCharacterTrans.gameObject.SetActive(true);
		// Dress items are applied while the character is active; it is hidden again further down
		// until SwitchToPrepareFlowMode shows it.
		mDressController.UpdateStyleItems(true, true, true, true);
		mDressController.StopCharacterIdleAnimation(true);

		// Camera starts at the path object looking at the focus object; TimeCountDown later
		// animates the path object's parent.
		mCameraMoveTrans = GameObject.Find("camera_move_path_001").transform;
		mCameraFocusTrans = GameObject.Find("camera_move_focus_001").transform;
		
		mMainCamera.transform.position = mCameraMoveTrans.position;
		mMainCamera.transform.LookAt(mCameraFocusTrans);

		// The big speed lines go under the lane parent so they slide between lanes without the
		// lean that ChangeLine puts on the character; the small and middle lines go under the
		// character itself.
		mRunSpeedLineController = GameObject.FindWithTag("SpeedLineBig").GetComponent<GameRaceSpeedLineController>();
		mRunSpeedLineController.transform.parent = mCharacterParentTrans;
		mRunSpeedLineController.transform.localPosition = Vector3.zero;
		mRunSpeedLineController.transform.localEulerAngles = new Vector3(-90,180,0);
		
		mSprintSpeedLineController = GameObject.FindWithTag("SpeedLineSmall").GetComponent<GameRaceSpeedLineController>();
		mSprintSpeedLineController.transform.parent = mCharacterTrans;
		mSprintSpeedLineController.transform.localPosition = Vector3.zero;
		mSprintSpeedLineController.transform.localEulerAngles = new Vector3(-90,180,0);
		
		mSprintLineController = GameObject.FindWithTag("SpeedLineMiddle").GetComponent<GameRaceSpeedLineController>();
		mSprintLineController.transform.parent = mCharacterTrans;
		mSprintLineController.transform.localPosition = Vector3.zero;
		mSprintLineController.transform.localEulerAngles = new Vector3(-90,180,0);

		mMagnetParent = GameObject.FindWithTag("Magnet");
		mMagnetColliderObj = GameObject.FindWithTag("MagnetCollider");
		
		// The magnet pickup collider starts off and is enabled only for the duration of the fly
		// and magnet props.
		if(mMagnetColliderObj.GetComponent<Collider>().enabled)
		{
			mMagnetColliderObj.GetComponent<Collider>().enabled = false;
		}
		
		mMagnetParent.transform.parent = mCharacterTrans;
		mMagnetParent.transform.localPosition = Vector3.zero;
		mMagnetEffctLineController = mMagnetParent.GetComponentInChildren<GameRaceSpeedLineController>();
		
		// Shield is hidden until a Shield pickup and follows the character.
		mShieldObj = GameObject.FindWithTag("Shield");
		mShieldObj.SetActive(false);
		mShieldObj.transform.parent = mCharacterTrans;
		mShieldObj.transform.localPosition = Vector3.zero;
		
		// The root collider is turned off and replaced by a trigger capsule on the character; the
		// Rigidbody without gravity lets Unity raise trigger events for it. PonyCrouch moves the
		// 0.75 centre down and back.
		mCharacterRootTrans.GetComponent<Collider>().enabled = false;
		
		mCharacterCapsuleCollider = mCharacterTrans.gameObject.AddComponent<CapsuleCollider>();
		mCharacterCapsuleCollider.center = new Vector3(0,0.75f,0);
		mCharacterCapsuleCollider.isTrigger = true;
		mCharacterCapsuleCollider.radius = 0.65f;
		mCharacterCapsuleCollider.height = 1.6f;
		Rigidbody rb = mCharacterTrans.gameObject.AddComponent<Rigidbody>();
		rb.useGravity = false;

		// Pickup effects are moved onto the character 0.7 up and 0.7 forward so they play at the
		// character.
		mGetCoinEffectController = GameObject.FindWithTag("GetCoinEffect").GetComponentInChildren<GameGetPropEffectController>();
		mGetCoinEffectController.transform.parent = mCharacterTrans;
		mGetCoinEffectController.transform.localPosition = new Vector3(0,0.7f,0.7f);

		mGetFlyEffectController = GameObject.FindWithTag("GetPropEffect").GetComponentInChildren<GameGetPropEffectController>();
		mGetFlyEffectController.transform.parent = mCharacterTrans;
		mGetFlyEffectController.transform.localPosition = new Vector3(0,0.7f,0.7f);

		// The shadow goes under the lane parent, so it follows lane changes but not the hop, which
		// moves only the character mesh.
		mCharacterShadow = mCharacterRootTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
		if(mCharacterShadow!=null)
		{
			mCharacterShadow.transform.parent = mCharacterParentTrans;
			mCharacterShadow.transform.localPosition = new Vector3(0.02f,-0.7f,0);
			mCharacterShadow.transform.localScale = new Vector3(3f,5,3);
		}

		
		// Cached so ResumePonyColor and PonyCollideWood can reshow the meshes; CleanRaceAssets
		// drops them.
		mMeshRenders = mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		mCharacterTrans.gameObject.SetActive(false);

		
		
		mGameTrack = GameObject.Find("Race_Pony_Points").GetComponent<GameTrackPoints>();
		
		IsHaveShield = false;
		IsHaveSprint = false;
		IsHaveFly = false;
		
		// Two AI plus the player gives three flow roles; slots 1 and 2 stay empty unless
		// CreateAiPlayers fills them, and the ranking loop that reads them only runs when AI are
		// added.
		int pAiNum = 2;
		mAnimFlowRoles = new TallenorAnimationFlowRole[pAiNum + 1];

		mAnimFlowRoles[0] = new TallenorAnimationFlowRole(mCharacterTrans.gameObject,mData.CharacterRootBoneName);
		
		// Each key is added once, so Add does not throw; a clip left empty in the Inspector is
		// stored as null and GetEffectAudioLength returns 0 for it.
		mRaceAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>();
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_TimeCutAudio,mTimeCutAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_GetCoinAudio,mGetCoinAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_GetFlyPropAudio,mGetFlyPropAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_GetPropAudio,mGetPropAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_CollideObstacleAudio,mCollideObstacleAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_JumpAudio,mJumpAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_CrouchAudio,mCrouchAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_CollideEndAudio,mCollideEndAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_ScoreAddingAudio,mScoreAddingAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_FontUIFallEffectAudio,mFontUIFallEffectAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_ShowSysUIAudio,mShowSysUIAudio);
		

		if(mIsShouldAddAiPlayers)
		{
			CreateAiPlayers (pAiNum);
		}

		
	}
	/// <summary>
	/// Undoes InitContent: CleanRaceAssets runs first because it still reads the character and mesh
	/// list, then the AI dolls are undressed and destroyed, the race components and effects hung
	/// under the character are destroyed, and the transforms and shadow are put back.
	/// </summary>
	protected override void CleanContent () {
		
		mPlayStatus = PlayStatus.None;

		CleanRaceAssets();
		
		mAnimFlowRoles = null;
		
		mMainCamera.nearClipPlane = (mCameraClipRecord);
		
		if(mCharacterAnimationController!=null)
		{
			Destroy (mCharacterAnimationController);
		}

		
		if(mAIAnimRoles!=null)
		{
			foreach(TallenorAnimationFlowRole animRole in mAIAnimRoles)
			{
				// The dress controller cleans each doll before the doll object is destroyed.
				if(TallenorDressController.SharedController!=null)
				{
					TallenorDressController.SharedController.CleanDressCharacter(animRole.RoleObject.transform);
				}
				
				Destroy (animRole.RoleObject);
			}
			
			mAIAnimRoles = null;
		}

		
		if(mCharacterAnimationPlayer!=null)
		{
			mCharacterAnimationPlayer.enabled = true;
		}
		
		// WindowAutoYaw comes back on and the root is hidden again.
		if(mCharacterRootTrans!=null)
		{
			mCharacterRootTrans.GetComponent<Collider>().enabled = false;
			mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;
		}
		if(mCharacterRootTrans!=null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		
		if(mCharacterTrans!=null)
		{
			mCharacterTrans.gameObject.SetActive(false);
			
			// Character returns to its start offset, and the collider and Rigidbody added in
			// InitContent are removed.
			mCharacterTrans.localPosition = Vector3.up * (-0.7f);
			mCharacterTrans.localRotation = Quaternion.identity;
			mCharacterTrans.localScale = Vector3.one;

			Destroy(mCharacterTrans.GetComponent<Collider>());
			Destroy(mCharacterTrans.GetComponent<Rigidbody>());
			
			// These effects were reparented under the character or its parent in InitContent, so
			// they are destroyed here explicitly.
			Destroy(mRunSpeedLineController.gameObject);
			
			Destroy(mSprintSpeedLineController.gameObject);
			
			Destroy(mSprintLineController.gameObject);
			
			Destroy(mMagnetParent);
			mMagnetParent = null;
			
			Destroy (mShieldObj);
			mShieldObj = null;
			
			Destroy(mGetCoinEffectController.gameObject);
			Destroy(mGetFlyEffectController.gameObject);
		}
		
		if(mCharacterParentTrans!=null)
		{
			mCharacterParentTrans.localPosition = Vector3.up * 0.7f;
			mCharacterParentTrans.localRotation = Quaternion.identity;
			mCharacterParentTrans.localScale = Vector3.one;
		}
		
		if(mCharacterShadow!=null)
		{
			// Shadow goes back under the character at ground offset and is shown again in case a
			// flight or ramp jump left it hidden.
			mCharacterShadow.transform.parent = mCharacterTrans;
			mCharacterShadow.transform.localPosition = Vector3.up * 0.01f;
			mCharacterShadow.transform.localScale = new Vector3(3f,5,3);
			mCharacterShadow.gameObject.SetActive(true);
		}
	
		base.CleanContent ();
	}
	
	/// <summary>
	/// Drops the references the race took and unloads the textures shown by UITextures, then
	/// removes any AudioSource on the character.
	/// </summary>
	private void CleanRaceAssets()
	{
		mDollPrefab = null;
		
		mStarLabel = null;
		mRankSprite = null;
		mDistancePointTrans = null;
		
		mCountDownSprite = null;
		mCountDownPlayTween = null;
		mGrayUiBg = null;
		
		mFinalGiftLabel = null;
		mFinalStarLabel = null;
		mFinalTimeLabel = null;
		mFinalRankSprite = null;

		mStateUiObj = null;
		mFinalSureUiObj = null;
		mFinalCloseUiObj = null;
		mNewRecordObj = null;
		mSystemUiObj = null;

		mGameTrack.CleanTrackAssets();
		mGameTrack = null;
		mPathData = null;
		mCurInteractionJump = null;
		mEndLineObj = null;
		mMagnetColliderObj = null;
		mMagnetEffctLineController = null;
		
		// Each cached renderer entry is cleared before the array is dropped.
		for (int i = 0; i < mMeshRenders.Length; i++) {
			mMeshRenders[i] = null;
		}
		mMeshRenders = null;
		mDressController = null;
		mTimeCutAudio = null;
		mGetCoinAudio = null;
		mGetFlyPropAudio = null;
		mGetPropAudio = null;
		mCollideObstacleAudio = null;
		mJumpAudio = null;
		mCrouchAudio = null;
		mCollideEndAudio = null;
		mScoreAddingAudio = null;
		mFontUIFallEffectAudio = null;
		mShowSysUIAudio = null;
		mWinPersonAudio = null;
		mLosePersonAudio = null;
		
		AudioSource aud = mCharacterTrans.GetComponent<AudioSource>();
		if(aud != null)
		{
			Destroy(aud);
		}
		
		// A texture is unloaded and its slot cleared only when it has a main texture; empty slots
		// are left before the whole array is dropped.
		for(int i = 0;i < mUITextures.Length;i ++)
		{
			if(mUITextures[i].mainTexture != null)
			{
				Resources.UnloadAsset(mUITextures[i].mainTexture as Texture2D);
				mUITextures [i] = null;
			}
		}
		mUITextures = null;
	}
	
	/// <summary>
	/// Wires sprite buttons to this manager and finds the race HUD, countdown, results panel and
	/// pause menu by name, hiding most of them; GameObject.Find only returns active objects, so
	/// each lookup happens before its SetActive(false).
	/// </summary>
	protected override void InitUI () {
		base.InitUI ();

		GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		
		foreach(GameUISpriteIDButton button in buttons)
		{
			// Both events are subscribed per button; CleanUI removes the same handlers.
			button.onWidgetClicked += OnSpriteButtonClicked;

			button.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		mGameScreenshotCapture = null;
		mIsScreenshotCapturing = false;
		mUITextures = mUiRootTrans.GetComponentsInChildren<UITexture> ();
		mEffectController = GameObject.FindObjectOfType<GameUIEffectController> ();
		mAddScoreParticle = GameObject.Find ("Particle_star_003").GetComponent<ParticleSystem> ();
		mTimeCutUIPlayTween = GameObject.Find("TimeCutUI").GetComponent<UIPlayTween>();

		// Tutorial runs only when the PlayerPrefs key is absent; CheckHavaEnteredRace tests
		// presence only, not the stored value.
		mHaveEnteredRace = CheckHavaEnteredRace();
		
		if(!mHaveEnteredRace)
		{

			// First-time players get a lower top speed and the tip UI; the shield object catches
			// the click that ends the last tip.
			mMaxPonySpeed = 1.2f;
			
			mTeachParentObj = Instantiate(Resources.Load("TeachTipParent", typeof(GameObject)),
			                               Vector3.zero,
			                               Quaternion.identity) as GameObject;
			
			mBottomBgObj = GameObject.Find("SpriteGiftBg");
			mBottomTipShieldObj = GameObject.Find("BottomTipShield");
			UIEventListener.Get(mBottomTipShieldObj).onClick = OnBottomShieldClick;
			mBottomTipShieldObj.SetActive(false);
			
			mTipLeftUIObj = GameObject.Find("LeftTip");
			mTipLeftUIObj.SetActive(false);
			mTipRightUIObj = GameObject.Find("RightTip");
			mTipRightUIObj.SetActive(false);
			mTipUpUIObj = GameObject.Find("TopTip");
			mTipUpUIObj.SetActive(false);
			mTipBottomUIObj = GameObject.Find("BottomTip");
			mTipBottomUIObj.SetActive(false);
		}else
		{
			// When the tutorial is done the whole tip UI is hidden.
			GameObject.Find("TipUI").SetActive(false);
		}
		
		mDistancePointTrans = GameObject.Find("Sprite_pony").transform;
		mStarLabel = GameObject.Find("Label - Gold").GetComponent<UILabel>();
		// Shows the star count, 0 at start.
		mStarLabel.text = mGetStarNum.ToString();

		mPlayTweenStarParent = mStarLabel.GetComponentInParent<UIPlayTween>();
		mCountDownPlayTween = GameObject.Find("PlayTween - CountDown").GetComponent<UIPlayTween>();
		mCountDownSprite = GameObject.Find("Label - CountDown").GetComponent<UISprite>();
		// Atlases are kept only so CleanUI can unload their textures.
		mUnloadRaceAtlas = mCountDownSprite.atlas;
		mCountDownSprite.gameObject.SetActive(false);
		mRankSprite = GameObject.Find("Label - Rank").GetComponent<UISprite>();
		mRankSprite.gameObject.SetActive(false);
		
		mGrayUiBg = GameObject.Find("Sprite - GrayBg - State");
		mUnloadAtlas = mGrayUiBg.GetComponent<UISprite>().atlas;
		mGrayUiBg.SetActive(false);
		
		mStateUiObj = GameObject.Find("StateUI");
		mFinalStarLabel = GameObject.Find("Label - TotalScore").GetComponent<UILabel>();
		mFinalGiftLabel = GameObject.Find("Label - TotalGold").GetComponent<UILabel>();
		mFinalTimeLabel = GameObject.Find("Label - TotalTime").GetComponent<UILabel>();
		mNewRecordObj = GameObject.Find("Sprite - Factor");
		mNewRecordObj.SetActive(false);
		
		mFinalRankSprite = GameObject.Find("Sprite - FinalRank").GetComponent<UISprite>();
		mFinalRankSprite.gameObject.SetActive(false);
		
		mFinalSureUiObj = GameObject.Find("UI - Sprite Button - Next");
		mFinalSureUiObj.SetActive(false);
		
		mFinalCloseUiObj = GameObject.Find("UI - Sprite Button - Close");
		mFinalCloseUiObj.SetActive(false);
		
		mStateUiObj.SetActive(false);
		
		mSystemUiObj = GameObject.Find("SystemUI");
		mSystemUiObj.SetActive(false);

	}
	
	
	/// <summary>
	/// Removes the button handlers added in InitUI and unloads the two atlas textures, only while
	/// the UI root still exists.
	/// </summary>
	protected override void CleanUI () {
		
		if(mUiRootTrans != null)
		{
			GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			
			foreach(GameUISpriteIDButton button in buttons)
			{
				button.onWidgetClicked -= OnSpriteButtonClicked;
				
				button.onWidgetPressed -= OnSpriteButtonPressed;
			}
			
			Resources.UnloadAsset(mUnloadAtlas.spriteMaterial.mainTexture as Texture2D);
			mUnloadAtlas = null;
			
			Resources.UnloadAsset(mUnloadRaceAtlas.spriteMaterial.mainTexture as Texture2D);
			mUnloadRaceAtlas = null;
		}
		
		base.CleanUI ();
	}
	
	/// <summary>
	/// With AI, their random dressing runs first and then chains into SwitchToPrepareFlowMode;
	/// without AI the prepare step starts at once.
	/// </summary>
	protected override void ProcessWhenSceneInited ()
	{
		base.ProcessWhenSceneInited ();
		
		if(mIsShouldAddAiPlayers)
		{
			StartCoroutine(CharacterRandomDress());
		}else
		{
			StartCoroutine(SwitchToPrepareFlowMode());
		}
	}
	
	protected override void PlayUpdate () {
		
		base.PlayUpdate ();
		
		// Keys Q, R, J, K, U and H start the fly prop, countdown, results flow, star tween, magnet
		// and confetti, in any phase.
		if (Input.GetKeyDown (KeyCode.Q)) {
			StartCoroutine(PonyGetFlyProp());
		}
		
		if (Input.GetKeyDown (KeyCode.R)) {
			
			StartCoroutine(TimeCountDown());
		}
		
		if (Input.GetKeyDown (KeyCode.J)){
			StartCoroutine(EndStateFlow());
		}
		
		if (Input.GetKeyDown (KeyCode.K)) {
			mPlayTweenStarParent.Play(true);
		}
		
		if (Input.GetKeyDown (KeyCode.U)){
			StartCoroutine(PonyGetMagnetProp());
		}
		
		if (Input.GetKeyDown (KeyCode.H)){
			CreateCompletePaperEffectObjs();
		}
		#region State
		
		// Camera follows the animated path object while the intro animation runs.
		if (mIsNeedCameraAnim) {
			mMainCamera.transform.position = mCameraMoveTrans.position;
			mMainCamera.transform.LookAt(mCameraFocusTrans);
		}
		
		if(mPlayStatus == PlayStatus.RaceFlow)
		{
			// E lowers the target speed by 0.5 unless airborne from a ramp or prop;
			// PonySpeedAutoReduce clamps it back into range on its next tick.
			if (Input.GetKeyDown (KeyCode.E) && !IsInteractionJumpUp) {
				mPonyTempSpeed -= 0.5f;
			}
			
			#region ChangeLine

			if (mIsCanMove) {
				
				if(!IsGameOver)
				{
					#region move
					// A and D change lane, W jumps; S does nothing.
					if (Input.GetKeyDown (KeyCode.A)){
						PonyChangeLine(-1);
					}
					
					if (Input.GetKeyDown (KeyCode.D)){
						PonyChangeLine(1);
					}
					
					if (Input.GetKeyDown (KeyCode.W)){
						StartCoroutine(PonyJump());
					}
					
					if (Input.GetKeyDown (KeyCode.S)){
					}
					#endregion move
				}
				
				if(!mIsLimitSpeed)
				{
					// With acceleration 5 at 60 fps the factor is about 0.083, so from 0.5 toward
					// 1.8 the speed rises to about 0.61 in one frame. Skipped while slowed,
					// because then an iTween writes the speed through CollideWoodSpeedDown.
					mPonySpeedValue = Mathf.Lerp(mPonySpeedValue,mPonyTempSpeed,Time.deltaTime * mPonyAcceleration);	
				}
			}
			
			#endregion
			
		}
		#endregion
	}
	
	
	
	/// <summary>
	/// While racing and moving, each fixed step advances the root along the track and then eases
	/// the lane offset; after the finish, a hop in progress keeps the root pinned at
	/// mContactPointY.
	/// </summary>
	protected override void FixedPlayUpdate () {
		base.FixedPlayUpdate ();
		if(mPlayStatus == PlayStatus.RaceFlow)
		{
			if (mIsCanMove) {
				SetPonyRootTransform ();
				ChangeLine ();
			} else {
				if (IsJumpUp) {
					mCharacterRootTrans.position = new Vector3(mCharacterRootTrans.position.x,
					                                           mContactPointY,
					                                           mCharacterRootTrans.position.z);
				}
			}
		}
	}
	
	
	protected override void PlayStart () {
		base.PlayStart ();
		
	}
	
	protected override void PlayEnd () {
		// The camera was parented under the end line in GameOverEffect, so it is moved to the
		// scene root before the end line is destroyed.
		mMainCamera.transform.parent = mSceneRotTrans;

		Destroy (mEndLineObj);
		
		// Stops every race loop and effect coroutine, then reshows the meshes, redresses the
		// character and shows the wing renderer, if one is dressed.
		StopAllCoroutines();
		
		ResumePonyColor();
		
		mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
		
		mWingRender = FindCurDressedStyleMeshRenderer("wing");
		
		if(mWingRender != null)
		{
			mWingRender.gameObject.SetActive(true);
		}
		
		mPlayStatus = PlayStatus.None;
		
		base.PlayEnd ();
	}
	
	
	
	/// <summary>
	/// Back is always consumed: on the results screen it leaves for the main scene, otherwise it
	/// toggles the pause menu unless a tip is up or the menu is animating.
	/// </summary>
	public override bool ProcessBackEvent () {

		if (base.ProcessBackEvent ()) {
			return true;
		}
		
		if(mFinalSureUiObj.activeSelf)
		{
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			
			PlayEnd();
			return true;
		}
		
		if(!mIsLimitSysUI && !IsSystemUIsChanging)
		{
			IsSystemUIOnOff = !IsSystemUIOnOff;
			
			ShowSystemUIs();
		}
		
		return true;
	}
	
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
	
		// Buttons work in every phase except None.
		if(mPlayStatus != PlayStatus.RaceFlow && mPlayStatus != PlayStatus.CountDownFlow && mPlayStatus != PlayStatus.StateFlow && mPlayStatus != PlayStatus.SwitchMode) {
			
			return false;
		}
		
		bool result = true;
		
		switch ((pButton as GameUISpriteIDButton).buttonId) {			
		case GameButtonId.Common_Back:
		{
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			
			PlayEnd();
			
		}
			break;
		// Pause only opens the menu when it is closed and not animating.
		case GameButtonId.Race_Pause:
			if(!mIsLimitSysUI && !IsSystemUIsChanging && !IsSystemUIOnOff)
			{

				IsSystemUIOnOff = true;

				ShowSystemUIs();
			}
			
			break;
		// Restart closes the menu if possible, then switches to a new race scene regardless.
		case GameButtonId.Race_Restart:
			if(!IsSystemUIsChanging)
			{
				IsSystemUIOnOff = false;

				ShowSystemUIs();
			}
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Race);
			
			PlayEnd();
			
			break;
		// Continue closes the menu; during a race ShowSystemUisComplete then runs the PauseTimeCut
		// countdown before time resumes.
		case GameButtonId.Race_Continue:
			Debug.LogWarning("00000");
			if(!IsSystemUIsChanging)
			{
				Debug.LogWarning("1111");
				
				IsSystemUIOnOff = false;
				
			
				ShowSystemUIs();
			}
			break;
		// Race_Back closes the menu with IsShouldGoMapScene set, so ShowSystemUisComplete switches
		// to the main scene when the close tween ends.
		case GameButtonId.Race_Back:
			
			if(!IsSystemUIsChanging)
			{
				IsSystemUIOnOff = false;
				
				IsShouldGoMapScene = true;
				
				ShowSystemUIs();
			}
			
			break;
		case GameButtonId.Race_Next:
			
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			
			PlayEnd();
			
			break;
		case GameButtonId.Race_Faster:
			
			PonyRunFaster();
		
			break;
		case GameButtonId.Race_Jump:
			
			StartCoroutine(PonyJump());
		
			break;
		case GameButtonId.Race_ChangeCamera:
			
			// Index 10 makes InitCamera cycle to the next preset.
			InitCamera (false, 10);
			
			break;
		case GameButtonId.Hospital_CloseCheckList:
		
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			
			PlayEnd();
			break;
		default:
			
			result = false;
			
			break;
		}
			
		// Unknown buttons fall through to the base handler.
		if (!result) {
			result = base.ProcessButtonClick (pButton);
		}
		
		return result;
	}

	protected override void InitSceneGestureTypes(){
		base.InitSceneGestureTypes ();

		mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
	}

	/// <summary>
	/// Scene touch is always allowed during the race so drag gestures reach
	/// ProcessSceneDragAfterBase.
	/// </summary>
	protected override bool AllowSceneTouch {
		get {
			if(mPlayStatus == PlayStatus.RaceFlow)
			{
				return true;
			}
			
			return base.AllowSceneTouch;
		}
	}
	
	/// <summary>
	/// Turns a drag into one lane change or jump per gesture: IsDrag is reset at start and set by
	/// PonyChangeLine and PonyJump, so later updates of the same drag are ignored. In the tutorial
	/// the drag only counts toward finishing the shown tip.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase (pDragGesture)) {
			return true;
		}
		
		if(!mIsCanDrag || IsSystemUIsChanging || mPlayStatus !=  PlayStatus.RaceFlow)
		{
			return false;
		}
		
		
		switch (pDragGesture.Phase) {
		case ContinuousGesturePhase.Started:
			IsDrag = false;
			break;
		case ContinuousGesturePhase.Updated:
			
			if(!IsDrag)
			{
				// Example with mMinDragDis 36: dx 50, dy -10 gives length about 51, horizontal
				// wins and dx is positive, so the code is 2 (right). Upward drags give 3; downward
				// drags and short drags leave the previous code.
				float changeX = pDragGesture.Position.x - pDragGesture.StartPosition.x;
				
				float changeY = pDragGesture.Position.y - pDragGesture.StartPosition.y;
				
				float changeLong = Mathf.Sqrt(Mathf.Pow(changeX,2) + Mathf.Pow(changeY,2));
				
				if(changeLong > mMinDragDis)
				{
					if(Mathf.Abs(changeX) - Mathf.Abs(changeY) > 0)
					{
						if(changeX > 0)
						{
							mOperationIndex = 2;
							
						}else if(changeX < 0)
						{
							mOperationIndex = 1;
						}
						
					}else
					{
						if(changeY > 0)
						{
							mOperationIndex = 3;
						}
					}	
				}
				
				// Tutorial: a drag in the awaited direction counts on each update frame, and the
				// second match calls FinishedTipStep, which performs the move; the drag itself
				// never moves the character here.
				if(!mHaveEnteredRace)
				{
					if(mOperationIndex == mNeedOperaIndex)
					{
						mNeedWorkLimitNum ++;
						
						if(mNeedWorkLimitNum == 2)
						{
							FinishedTipStep(mOperationIndex);
						}
						
						return false;
					}else
					{
						return false;
					}
				}
				
				switch (mOperationIndex) {
				case 1://left
					
					PonyChangeLine(-1);
					
					break;
				case 2://right
					
					PonyChangeLine(1);
					
					break;
				case 3:
					
					StartCoroutine(PonyJump());
					
					break;
				}
				
			}
			
			break;
		case ContinuousGesturePhase.Ended:
			
			// Clearing the code at the end keeps a short next drag from repeating the last move.
			mOperationIndex = 0;
			IsDrag = false;
			break;
		}
		
		
		return true;
	}
	#region Base
	
	/// <summary>
	/// Clears the capture reference, asks the main controller to clean assets and drops the
	/// capturing flag.
	/// </summary>
	private void OnScreenshotProcessFinished()
	{
		mGameScreenshotCapture = null;

		mGameMainController.RequestCleanAssets ();
		
		mIsScreenshotCapturing = false;
	}
	#endregion
	

	#region StateChangeAndPlayAnim
	
	#region InitAndEnterFlow
	/// <summary>
	/// Shows the character in idle, fades through white only when re-entered from a running race,
	/// and starts the countdown once the scene switch transition has finished.
	/// </summary>
	private IEnumerator SwitchToPrepareFlowMode () {
		
		mGameMainController.CopyDressStartPrepared = true;

		bool isFading = mPlayStatus == PlayStatus.RaceFlow;
		
		mPlayStatus = PlayStatus.SwitchMode;
		
		mCharacterTrans.gameObject.SetActive (true);
		
		if(isFading)
		{
			isFading = true;
			
			yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 1f));
		}

		// Content root is reset between the fade out and the fade back in, so the reset is hidden
		// behind the mask.
		mContentRootTrans.localPosition = Vector3.zero;
		mContentRootTrans.localRotation = Quaternion.identity;
		mContentRootTrans.localScale = Vector3.one;

		if(isFading)
		{
			mGameMainController.ScreenFadeMask(new Color(1, 1, 1, 0), 1f);
		}
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
		
		while (!mGameMainController.SceneSwitchTransitionFinished) {
			yield return new WaitForEndOfFrame();
		}
		
		StartCoroutine(TimeCountDown());
	}

	/// <summary>
	/// Dresses each AI doll in turn: the dress controller is pointed at the doll, random items are
	/// prepared and awaited frame by frame, then applied, before moving on. Requires
	/// CreateAiPlayers to have run, which the same flag in ProcessWhenSceneInited guarantees.
	/// </summary>
	private IEnumerator CharacterRandomDress()
	{
		List<bool> posList = new List<bool>();
		posList.Add (false);
		posList.Add (false);
		posList.Add (false);
		posList.Add (false);
		
		for(int i = 0;i < mAIAnimRoles.Length;i ++)
		{
			mDressController.SetDressCharacter(mAIAnimRoles[i].RoleObject.transform, mData.CharacterRootBoneName);
			
			mDressController.PrepareRandomStyleItems(false);
			
			while (!mDressController.AllWillAddedStyleItemsIsReady) {
				
				yield return new WaitForEndOfFrame();
			}

			mDressController.UpdateStyleItems(false,false,true,true);

			// Hides the object found by this name, if one exists.
			GameObject shoesObjRight = GameObject.Find("asset_dress_001_item_001");

			if(shoesObjRight != null)
			{
				shoesObjRight.SetActive(false);
			}
			
			mAiControllers[i].InitShadow();
		}
		
		
		yield return new WaitForEndOfFrame();
		
		StartCoroutine(SwitchToPrepareFlowMode());
	}
	#endregion
	
	#region AudioEffect
	/// <summary>
	/// Plays a race clip by type. Nothing plays when music is off, and an unknown type only logs.
	/// One-shots alternate between the character's animation controller and this object's
	/// AudioSource via mIsChangeAudioSouce, starting with the character; other calls replace the
	/// clip on this object's source.
	/// </summary>
	public void PlayEffectAudio(GameAudioClipType pTargetType,bool pIsLoop = false,bool pIsOneShot = false,float pVolume = 1)
	{
		
		if(!mGameMainController.MusicIsOn)
			return;
		AudioSource effectAudioSource = transform.GetComponent<AudioSource>();
		
		if(effectAudioSource == null)
		{
			effectAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		if(!mRaceAudioClipDatas.ContainsKey(pTargetType))
		{
			Debug.LogWarning("not exist");
			return;
		}
		
		AudioClip clip = mRaceAudioClipDatas[pTargetType];
		
		if(pIsOneShot)
		{
			if(!mIsChangeAudioSouce)
			{
				mCharacterAnimationController.PlayTargetAudio(clip, false, false, 1);
			}else
			{
				effectAudioSource.PlayOneShot(clip);
			}
			
			mIsChangeAudioSouce = !mIsChangeAudioSouce;
			
			return;
		}
		
		effectAudioSource.volume = pVolume;
		effectAudioSource.loop  = pIsLoop;
		effectAudioSource.clip = clip;
		effectAudioSource.Play();
	}
	
	/// <summary>
	/// Stops this object's AudioSource, which also stops anything PlayAnimFlowAudio started on the
	/// same component.
	/// </summary>
	public void StopEffectAudio()
	{
		if(!mGameMainController.MusicIsOn)
			return;
		AudioSource effectAudioSource = transform.GetComponent<AudioSource>();
		
		if(effectAudioSource == null)
		{
			effectAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		effectAudioSource.Stop();
	}
	
	/// <summary>
	/// Returns the clip length in seconds, or 0 for an unknown type or an empty clip.
	/// </summary>
	public float GetEffectAudioLength(GameAudioClipType pTargetType)
	{
		if(!mRaceAudioClipDatas.ContainsKey(pTargetType))
		{
			Debug.LogWarning("not exist");
			return 0;
		}
		
		AudioClip clip = mRaceAudioClipDatas[pTargetType];
		
		if(clip == null)
		{
			return 0;
		}
		
		return clip.length;
	}
	
	/// <summary>
	/// Shares this object's AudioSource with PlayEffectAudio; the source is stopped first, even
	/// when the clip is null and nothing new plays.
	/// </summary>
	public void PlayAnimFlowAudio(AudioClip pTargetAudio, bool pIsLooped = false, bool pIsOnece = false, float pAudioVolum = 1)
	{
		AudioSource audio = this.gameObject.GetComponent<AudioSource>();
		
		if(audio == null)
		{
			audio = this.gameObject.AddComponent<AudioSource>();
		}
		
		audio.playOnAwake = false;
		audio.Stop();
		
		AudioClip clip = pTargetAudio;
		
		if(clip == null)
			return;
		
		if(!pIsOnece)
		{
			audio.clip = clip;
			audio.loop = pIsLooped;
			
			audio.Play();
		}else
		{
			audio.PlayOneShot(clip);
		}
	}
	
	/// <summary>
	/// Does nothing without a source or a clip, which is why CleanAnimAudio clears the countdown
	/// clip after it finishes.
	/// </summary>
	public void PauseAnimFlowAudio(bool pIsPause = true)
	{
		if(this.GetComponent<AudioSource>() == null)
			return;
		
		if(this.GetComponent<AudioSource>().clip  == null)
			return;
		
		if(pIsPause)
		{
			this.GetComponent<AudioSource>().Pause();
		}else
		{
			this.GetComponent<AudioSource>().Play();
		}
	}
	#endregion
	
	#region Match
	private bool mIsChangeAudioSouce = false;
	/// <summary>
	/// Runs the intro: the camera fly-over, the 3-2-1-go sprites 0.7 s apart, then a 1 s camera
	/// tween into the pose of InitCamera preset 0, and finally SwitchToRaceFlow.
	/// GameGetPonyStatusValue is raised by one but never past 3.
	/// </summary>
	private IEnumerator TimeCountDown () {
		
		if(GameMainController.SharedController.GameGetPonyStatusValue < 3)
		{
			GameMainController.SharedController.GameGetPonyStatusValue += 1;
		}
		
		mCameraMoveTrans.parent.GetComponent<Animation>().Play();
		
		mIsNeedCameraAnim = true;
		
		mPlayStatus = PlayStatus.CountDownFlow;
		
		yield return new WaitForSeconds(1.5F);
		
		// Bar width 560 gives a marker speed of 0.03448276 × 560, about 19.31 units per second;
		// the same values go to each AI so their markers match.
		mLimitWidth = 560;
		mPointUiMoveSpeed = 0.03448276f * mLimitWidth;

		if(mIsShouldAddAiPlayers)
		{
			for(int i= 0; i < mAiControllers.Length; i ++)
			{
				mAiControllers[i].InitStoogeUi(mPointUiMoveSpeed,mLimitWidth);
			}
		}
		
		mCameraPosIndex = 2;

		mCountDownSprite.gameObject.SetActive(true);
		
		if(mGameMainController.MusicIsOn)
		{
			
			// The countdown clip is cleared after its length, so a later pause and resume does not
			// replay it.
			PlayAnimFlowAudio(mTimeCutAudio,false,false,1f);
			
			float keepTime = mTimeCutAudio.length;
			
			Invoke("CleanAnimAudio",keepTime);
		}
		
		// Pausing is allowed from here until GameOverEffect sets it back.
		isCantPause = false;
		
		// Calls the strength controller with -200 at the start of each countdown.
		GameStrengthController.SharedController.AddStrengthValue(-200,0f);
		
		TimeCountChange("race_time_3",0.5f);
		yield return new WaitForSeconds(0.7f);
		TimeCountChange("race_time_2",0.5f);
		yield return new WaitForSeconds(0.7f);
		TimeCountChange("race_time_1",0.5f);
		yield return new WaitForSeconds(0.7f);
		TimeCountChange("race_time_go",0.5f);
		
		// Waits for the fly-over to finish before handing the camera to iTween.
		while(mCameraMoveTrans.parent.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		mIsNeedCameraAnim = false;
		
		mPlayStatus = PlayStatus.SwitchMode;

		yield return new WaitForEndOfFrame();

		iTween.RotateTo(mMainCamera.gameObject,
		                iTween.Hash("rotation", new Vector3(12,-180,0), "islocal", true, "time", 1f));
		
		iTween.MoveTo(mMainCamera.gameObject,
		              iTween.Hash("position",new Vector3(0,2.78f,5.58f), "islocal", true, "time",1f));
		
		yield return new WaitForSeconds(1.1f);
		
		StartCoroutine(SwitchToRaceFlow());
	}

	/// <summary>
	/// Resets the scale the tween leaves behind, swaps the sprite, sizes it to the sprite and
	/// replays the tween.
	/// </summary>
	private void TimeCountChange(string pSpritename,float pChangeTime)
	{
		mCountDownSprite.transform.localScale = Vector3.one;
		
		mCountDownSprite.spriteName = pSpritename;
		mCountDownSprite.MakePixelPerfect();
		
		mCountDownPlayTween.Play(true);
	}
	
	/// <summary>
	/// Clears the clip only if it is still the countdown clip, so a clip started later is kept.
	/// </summary>
	private void CleanAnimAudio()
	{
		if(this.GetComponent<AudioSource>() == null)
			return;
		
		if(this.GetComponent<AudioSource>().clip  != mTimeCutAudio)
			return;
		
		this.GetComponent<AudioSource>().clip  = null;
	}
	
	
	/// <summary>
	/// Starts the race: opens the sprint window (or sprints at once with a sprint start), parents
	/// the camera to the lane parent, enters RaceFlow and starts the speed, ranking, track,
	/// progress and timer loops. AI start now only when the tutorial is done; otherwise
	/// SetTipAllFinished starts them.
	/// </summary>
	private IEnumerator SwitchToRaceFlow () {
		
		if(IsHaveSprint)
		{
			mPonyTempSpeed = mMaxPonySpeed;
			mPonySpeedValue = mMaxPonySpeed;
			
			StartCoroutine(PonySprintEffect(0.7f));

		}else
		{
			// This window is started from an IEnumerator, so StopCoroutine("PonyCanSprint") does
			// not reach it; only the string-started one below can be stopped by name.
			StartCoroutine(PonyCanSprint(0.3f));
		}

		mFactorValue = 1;
		
		mGetStarNum = 0;
		
		isRunFaster = true;
		
		// Camera follows lane changes and track movement from here.
		mMainCamera.transform.parent = mCharacterParentTrans;
		
		mPlayStatus = PlayStatus.RaceFlow;
		
		mIsCanMove = true;
		
		if(!mHaveEnteredRace)
		{
			mIsCanDrag = false;
		}
		
		if(mIsShouldAddAiPlayers)
		{
			mRankSprite.gameObject.SetActive(true);
		}
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		
		StartCoroutine("PonyCanSprint",0.7f);
		
		StartCoroutine(PonySpeedAutoReduce());
		
		if(mIsShouldAddAiPlayers)
		{
			StartCoroutine(PonyRankingChange());
		}
		
		StartCoroutine(PonyAutoFindWay());
		
		StartCoroutine(CheckCrossedDistance());
		
		StartCoroutine(PonyUsedTimeAutoAdd());
		
		if(mIsShouldAddAiPlayers)
		{
			if(mHaveEnteredRace)
			{
				foreach (GameAIPlayerController aiContr in mAiControllers) {
					aiContr.SetAiStart();
				}
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// Outside the sprint window this adds mPonyAcceleration (5, or 3 while slowed) to the target
	/// and clamps, so 0.5 becomes 1.8 in one press. Inside the window it plays the sprint effect,
	/// jumps to top speed on the first window or adds 1 to both target and current speed later, and
	/// closes the window.
	/// </summary>
	private void PonyRunFaster()
	{
		if(mPlayStatus != PlayStatus.RaceFlow)
			return;
		
		if(!mIsCanRunFaster || !mIsCanMove || IsInteractionJumpUp || IsGameOver)
			return;
		
		float pAddDegree = mPonyAcceleration;
		
		if(mIsLimitSpeed)
		{
			pAddDegree *= 0.6f;
		}
		
		if(!mIsCanSprint)
		{
			mPonyTempSpeed += pAddDegree;
			mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed,mMinPonySpeed,mMaxPonySpeed);
		}else
		{
			StartCoroutine(PonySprintEffect(0.5f));
			
			if(isRunFaster)
			{
				mPonyTempSpeed = mMaxPonySpeed;
				
			}else
			{			
				mPonyTempSpeed ++;
				mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed,mMinPonySpeed,mMaxPonySpeed);
				
				mPonySpeedValue ++;
				mPonySpeedValue = Mathf.Clamp(mPonySpeedValue,mMinPonySpeed,mMaxPonySpeed);
			}
			
			StopCoroutine("PonyCanSprint");
			mIsCanSprint = false;
		}
	}
	
	private void CanRunFaster(bool pCanRunFaster)
	{
		mIsCanRunFaster = pCanRunFaster;
	}
	
	
	#region PonyActions
	
	
	
	/// <summary>
	/// Hops the character mesh from local y -0.7 to 1.6 in 0.3 s and back in 0.3 s. IsDrag is set
	/// before the checks, so a rejected jump still uses up the drag. Lerp clamps time at 1, so each
	/// half ends exactly on its target.
	/// </summary>
	private IEnumerator PonyJump()
	{
		IsDrag = true;
		
		if(mPlayStatus != PlayStatus.RaceFlow)
			yield break;
		
		if(IsJumpUp || IsInteractionJumpUp || IsJumpUpLimit ||!mIsCanMove || IsGameOver || mIsLimitSpeed)
			yield break;
		
		// The counter lets at most mJumpLimitTime hops run at once; it is released at the end, and
		// InteractionFallProgress resets it.
		if(mCurJumpTimes >= mJumpLimitTime)
			yield break;
		
		mCurJumpTimes ++;

		IsJumpUp = true;

		PlayEffectAudio(GameAudioClipType.Race_JumpAudio,false,true,1);
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);
		
		float startY = -0.7f;
		float targetY = 1.6f;
		
		#region jumpUp
		float time = 0;
		while(time < 1){
			time += Time.deltaTime / 0.3f;
			float yAni = Mathf.Lerp(startY,targetY,time);
			
			mCharacterTrans.localPosition = new Vector3(mCharacterTrans.localPosition.x,
			                                             yAni,
			                                             mCharacterTrans.localPosition.z);
			
			yield return null;
		}
		#endregion
		
		
		#region jumpDown

		time = 0;
		
		while(time < 1){
			
			time += Time.deltaTime / 0.3f;
			
			float yAni = Mathf.Lerp(targetY,startY,time);
			mCharacterTrans.localPosition = new Vector3(mCharacterTrans.localPosition.x,
			                                             yAni,
			                                             mCharacterTrans.localPosition.z);
			
			yield return null;
		}
		
		#endregion
		
		// Run animation resumes only if no ramp jump took over, the character can still move and
		// no collision slowdown is playing.
		if(!IsInteractionJumpUp && mIsCanMove && !mIsLimitSpeed)
			
		 	mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		
		mCurJumpTimes --;
		IsJumpUp = false;
	}
	
	/// <summary>
	/// Lowers the trigger capsule centre from 0.75 to 0 for 0.767 s while the crouch animation
	/// plays, under the same guards as PonyJump.
	/// </summary>
	private IEnumerator PonyCrouch()
	{
		IsDrag = true;
		
		if(mPlayStatus != PlayStatus.RaceFlow)
			yield break;
		
		if(IsCrouch || IsInteractionJumpUp || IsJumpUpLimit ||!mIsCanMove || IsGameOver)
			yield break;
		
		IsCrouch = true;

		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Crouch, WrapMode.Once);
		
		#region crouchCheng
		mCharacterCapsuleCollider.center = Vector3.zero;
		yield return new WaitForSeconds(0.767f);
		mCharacterCapsuleCollider.center = Vector3.up * 0.75f;
		#endregion
		
		if(!IsInteractionJumpUp && mIsCanMove)
			
			mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		
		IsCrouch = false;
	}
	
	/// <summary>
	/// Moves one lane in the given direction and sets the lean impulse of 60 toward it; a move past
	/// the outer lane is ignored and gives no lean.
	/// </summary>
	private void PonyChangeLine(int pDire)
	{
		mOperationIndex = 0;
		IsDrag = true;
		
		switch (mPonyTrackState) {
		case PonyTrackState.Left:
			
			if(pDire == 1)
			{
				mTempCharacterTransEulY = mChangeLineRot;
				
				mPonyTrackState = PonyTrackState.Center;
			}
			
			break;
		case PonyTrackState.Center:
			
			if(pDire == -1)
			{
				mTempCharacterTransEulY = -mChangeLineRot;
				
				mPonyTrackState = PonyTrackState.Left;
			}else
			{
				mTempCharacterTransEulY = mChangeLineRot;
				
				mPonyTrackState = PonyTrackState.Right;
			}
			
			break;
		case PonyTrackState.Right:
			if(pDire == -1)
			{
				mTempCharacterTransEulY = -mChangeLineRot;
				
				mPonyTrackState = PonyTrackState.Center;
			}
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Runs each fixed step: with the default 0.02 step the factor is 0.2, so the lean impulse
	/// decays from 60 to 48 while the yaw chases it, and x closes a fifth of the gap to -2.2, 0 or
	/// 2.2. These lane positions match the ±2.2 AI offsets in CreateAiPlayers.
	/// </summary>
	private void ChangeLine()
	{
		float x = mCharacterParentTrans.localPosition.x;
		
		mTempCharacterTransEulY = Mathf.Lerp(mTempCharacterTransEulY,0,Time.deltaTime * 10);
		
		mCharacterTransEulY = Mathf.Lerp(mCharacterTransEulY,mTempCharacterTransEulY,Time.deltaTime * 10);
		
		switch (mPonyTrackState) {
		case PonyTrackState.Left:
			
			x = Mathf.Lerp(x,-2.2f,Time.deltaTime * 10);
			
			break;
		case PonyTrackState.Center:
			
			x = Mathf.Lerp(x,0,Time.deltaTime * 10);
			
			break;
		case PonyTrackState.Right:
			
			x = Mathf.Lerp(x,2.2f,Time.deltaTime * 10);
			break;
		}
		
		// Y stays at 0.7, the parent height set in InitContent.
		mCharacterParentTrans.localPosition = new Vector3(x,0.7f,0);
		mCharacterTrans.localEulerAngles = new Vector3(0,mCharacterTransEulY,0);
	}
	
	/// <summary>
	/// Only works while counting down or racing. Index 10 cycles 0, 1, 2, 0; any other index is
	/// used directly. Preset 0 is the pose TimeCountDown tweens to; 1 and 2 are side and rear
	/// views.
	/// </summary>
	private void InitCamera(bool isChange = false,int pTempIndex = 10)
	{
		if(mPlayStatus != PlayStatus.RaceFlow && mPlayStatus != PlayStatus.CountDownFlow)
			return;
		
		if(pTempIndex == 10)
		{
			mCameraPosIndex ++;
			
			if(mCameraPosIndex > 2)
			{
				mCameraPosIndex = 0;
			}
		}else
		{
			mCameraPosIndex = pTempIndex;
		}
		

		switch (mCameraPosIndex) {
		case 0:
			mMainCamera.transform.localEulerAngles = new Vector3(12,180,0);
			mMainCamera.transform.localPosition = new Vector3(0,2.78f,5.58f);
			break;
		case 1:
			mMainCamera.transform.localEulerAngles = new Vector3(18,90,0);
			mMainCamera.transform.localPosition = new Vector3(-11,5,0);
			break;
		case 2:
			mMainCamera.transform.localEulerAngles = new Vector3(18,0,0);
			mMainCamera.transform.localPosition = new Vector3(0,5,-11.8f);
			break;
		default:
			break;
		}
	}
	#endregion
	#endregion
	
	#region Impact
	
	/// <summary>
	/// Opens the sprint window for pCanTime seconds; when it expires, isRunFaster is cleared, so
	/// only the first window gives an instant top speed.
	/// </summary>
	private IEnumerator PonyCanSprint(float pCanTime)
	{
		mIsCanSprint = true;
		yield return new WaitForSeconds(pCanTime);
		
		if(isRunFaster)
		{
			isRunFaster = false;
		}
		
		mIsCanSprint = false;
	}
	
	/// <summary>
	/// Same sprint lines as PonySprintEffect but without a timer; InteractionFallProgress turns
	/// them off.
	/// </summary>
	private void OpenPonySprintEffect(bool isOpenEffect)
	{
		if(isOpenEffect)
		{
			IsOpenFastestEffect = true;
			
			mSprintSpeedLineController.SetCurUseColor(0);
			mSprintSpeedLineController.StartOrStopUvChange(true);
			mSprintSpeedLineController.SetUvChangeSpeed(3f);
			
			mSprintLineController.SetCurUseColor(0);
			mSprintLineController.StartOrStopUvChange(true);
			mSprintLineController.SetUvChangeSpeed(3f);
			
		}else
		{
			mSprintSpeedLineController.StartOrStopUvChange(false);
			mSprintLineController.StartOrStopUvChange(false);
			
			IsRunFastestLineOn = false;
			IsOpenFastestEffect = false;
		}
	}
	
	/// <summary>
	/// Shows the sprint lines in colour 0 for pTime seconds. IsOpenFastestEffect keeps
	/// PonySpeedAutoReduce from overriding them, and clearing IsRunFastestLineOn lets that loop
	/// reapply its own colour on its next tick.
	/// </summary>
	private IEnumerator PonySprintEffect(float pTime)
	{
		IsOpenFastestEffect = true;
		
		mSprintSpeedLineController.SetCurUseColor(0);
		mSprintSpeedLineController.StartOrStopUvChange(true);
		mSprintSpeedLineController.SetUvChangeSpeed(3f);
		
		mSprintLineController.SetCurUseColor(0);
		mSprintLineController.StartOrStopUvChange(true);
		mSprintLineController.SetUvChangeSpeed(3f);
		
		yield return new WaitForSeconds(pTime);
		
		mSprintSpeedLineController.StartOrStopUvChange(false);
		mSprintLineController.StartOrStopUvChange(false);
		
		IsRunFastestLineOn = false;
		IsOpenFastestEffect = false;
	}

	/// <summary>
	/// Handles collider hits from the track objects. A shield absorbs one vine hit and is lost; the
	/// fly prop ignores vines and AI. Shield, Fly, Magnet and the tip types need pCollideObj, since
	/// they disable it or its collider.
	/// </summary>
	public void GetObstacleMessage(GameObstacleType pObstacleType,GameObject pCollideObj= null)
	{
		switch (pObstacleType) {
		case GameObstacleType.BottomVine:
			
			if(!IsHaveShield)
			{
				if(!IsHaveFly)
				{
					// Restarting the named coroutine resets its 2 s slowdown instead of stacking a
					// second one; only bottom vines are counted in mGetObstacleNum.
					StopCoroutine("PonyCollideWood");
					StartCoroutine("PonyCollideWood", false);
					
					mGetObstacleNum += 1;
					
				}
			}else
			{
				IsHaveShield = false;
				mShieldObj.SetActive(false);
			}
			
			break;
		case GameObstacleType.MiddleVine:
			
			if(!IsHaveShield)
			{
				if(!IsHaveFly)
				{
					StopCoroutine("PonyCollideWood");
					StartCoroutine("PonyCollideWood", false);
				}
			}else
			{
				IsHaveShield = false;
				mShieldObj.SetActive(false);
			}
			
			break;
		case GameObstacleType.Coin:
			
			PlayEffectAudio(GameAudioClipType.Race_GetCoinAudio,false,true,1);
			
			// The coin effect plays only while active; GameOverEffect deactivates it at the
			// finish.
			if(mGetCoinEffectController.gameObject.activeSelf)
			{
				mGetCoinEffectController.PlayEffct(true);
			}
			mGetStarNum += 1;
			mStarLabel.text = mGetStarNum.ToString();
			mPlayTweenStarParent.Play(true);
			
			break;
		case GameObstacleType.Shield:
			
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio,false,true,1);
			
			IsHaveShield = true;
			
			mShieldObj.SetActive(true);

			pCollideObj.SetActive(false);
			
			break;
		case GameObstacleType.Fly:
			
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio,false,true,1);
			
			StartCoroutine(PonyGetFlyProp());
			
			pCollideObj.SetActive(false);
			
			break;
		case GameObstacleType.Magnet:
			
			PlayEffectAudio(GameAudioClipType.Race_GetPropAudio,false,true,1);
			
			StartCoroutine(PonyGetMagnetProp());
			
			pCollideObj.SetActive(false);
			
			break;
		case GameObstacleType.AiPlayer:
			
			// Hitting an AI slows the character even with a shield.
			if(!IsHaveFly)
			{
				StopCoroutine("PonyCollideWood");
				StartCoroutine("PonyCollideWood", true);
			}
			
			break;

		// Tutorial tips freeze time, disable their trigger so each fires once, set the awaited
		// drag direction and re-enable dragging; the drag handler then calls FinishedTipStep.
		case GameObstacleType.TipLeft:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			
			Time.timeScale = 0;
			
			mNeedOperaIndex = 1;
			mTipLeftUIObj.SetActive(true);
			mTipLeftUIObj.GetComponentInChildren<TweenPosition>().enabled = true;
			
			mIsCanDrag = true;
			IsDrag = false;
			
			break;
		case GameObstacleType.TipRight:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			
			Time.timeScale = 0;
			
			mNeedOperaIndex = 2;
			mTipRightUIObj.SetActive(true);
			mTipRightUIObj.GetComponentInChildren<TweenPosition>().enabled = true;
			
			mIsCanDrag = true;
			IsDrag = false;
		
			break;
		case GameObstacleType.TipUp:
			mIsLimitSysUI = true;
			pCollideObj.GetComponent<Collider>().enabled = false;
			
			Time.timeScale = 0;
			
			mNeedOperaIndex = 3;
			mIsCanDrag = true;
			IsDrag = false;
			mTipUpUIObj.SetActive(true);
			mTipUpUIObj.GetComponentInChildren<TweenPosition>().enabled = true;
			break;
		// Index 4 is never produced by a drag, so this tip ends only through the shield click. Its
		// tween ignores the time scale because time is stopped, and calls SetBottomShield on
		// completion.
		case GameObstacleType.TipGetStar:
			
			mIsLimitSysUI = true;
			
			pCollideObj.GetComponent<Collider>().enabled = false;
			
			mNeedOperaIndex = 4;
			
			Time.timeScale = 0;
			mTipBottomUIObj.SetActive(true);
			mBottomBgObj = GameObject.Find("SpriteGiftBg");
			
			iTween.RotateFrom(mBottomBgObj,iTween.Hash("rotation", Vector3.right * 90,
			                                            "time", 0.01f,
			                                            "oncomplete", "SetBottomShield",
			                                            "oncompletetarget", this.gameObject,
			                                            "ignoretimescale", true));

			break;
		default:
			break;
		}
	}
	
	private void SetCanDrag()
	{
		mIsCanDrag = true;
	}
	
	
	
	/// <summary>
	/// Shows the click catcher once the background has rotated in.
	/// </summary>
	private void SetBottomShield()
	{
		mBottomTipShieldObj.SetActive(true);
		mIsCanDrag = true;
	}
	
	/// <summary>
	/// Ignored until SetBottomShield has run; rotates the background away over 0.5 s on unscaled
	/// time, then SetTipAllFinished ends the tutorial.
	/// </summary>
	private void OnBottomShieldClick(GameObject pObj)
	{
		if(!mIsCanDrag)
			return;
		
		iTween.RotateTo(mBottomBgObj,
		                iTween.Hash("rotation", Vector3.right * 90,
		                             "time",0.5f,
		                             "oncomplete", "SetTipAllFinished",
		                             "oncompletetarget", this.gameObject,
		                             "ignoretimescale", true));
		
	}
	
	/// <summary>
	/// Writes the key that CheckHavaEnteredRace looks for (its value does not matter), resumes
	/// time, starts the AI and restores the 1.8 top speed.
	/// </summary>
	private void SetTipAllFinished()
	{
		mHaveEnteredRace = true;
		
		PlayerPrefs.SetInt("HaveEnteredRace",0);
		
		Time.timeScale = 1;
		mTipBottomUIObj.SetActive(false);
		
		mIsLimitSysUI = false;
		
		IsDrag = false;
		
		foreach (GameAIPlayerController aiContr in mAiControllers) {
			aiContr.SetAiStart();
		}
		
		mMaxPonySpeed = 1.8f;
	}
	
	/// <summary>
	/// Hides the tip, resumes time, performs the move the player was asked for, locks dragging
	/// until the next tip and resets the match counter.
	/// </summary>
	public void FinishedTipStep(int pIndex)
	{
		switch (pIndex) {
		case 1:
			mTipLeftUIObj.GetComponentInChildren<TweenPosition>().enabled = false;
			mTipLeftUIObj.SetActive(false);
			Time.timeScale = 1;
			PonyChangeLine(-1);
			
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			
			mIsLimitSysUI = false;
			
			break;
		case 2:
			mTipRightUIObj.GetComponentInChildren<TweenPosition>().enabled = false;
			mTipRightUIObj.SetActive(false);
			Time.timeScale = 1;
			PonyChangeLine(1);
			
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			
			mIsLimitSysUI = false;
			break;
		case 3:
			
			mTipUpUIObj.GetComponentInChildren<TweenPosition>().enabled = false;
			mTipUpUIObj.SetActive(false);
			Time.timeScale = 1;
			StartCoroutine(PonyJump());
			
			mIsCanDrag = false;
			mNeedWorkLimitNum = 0;
			
			mIsLimitSysUI = false;
			break;
		}
	}
	
	/// <summary>
	/// JumpLimit blocks jumps until JumpLimitResum, which runs the same clean-up as the end of a
	/// ramp jump; EndLine starts the finish sequence.
	/// </summary>
	public void GetInteractionMessage(GameInteractionType pType)
	{
		switch (pType) {
		case GameInteractionType.JumpLimit:
			IsJumpUpLimit = true;
			break;
		case GameInteractionType.JumpLimitResum:
			InteractionFallProgress();
			break;
		case GameInteractionType.EndLine:
			IsGameOver = true;
			
			StartCoroutine(GameOverEffect());
			break;
		}
	}
	
	
	/// <summary>
	/// Flight of about 5.7 s: target speed is raised to mMaxPonySpeed + 0.8 (2.6 by default), until
	/// PonySpeedAutoReduce clamps it back on its next tick. The magnet collider is on, the height
	/// tweens to 26 in 0.7 s, then after 4.7 s to 20.01 in 0.5 s.
	/// </summary>
	private IEnumerator PonyGetFlyProp()
	{
		if(mGetFlyEffectController.gameObject.activeSelf)
		{
			mGetFlyEffectController.PlayEffct(true);
		}
		
		
		IsInteractionJumpUp = true;
		IsHaveFly = true;
		mPonyTempSpeed = mMaxPonySpeed + 0.8f;
		
		mMagnetColliderObj.GetComponent<Collider>().enabled = true;
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Fly_Glide, WrapMode.Loop);
		
		PlayEffectAudio(GameAudioClipType.Race_GetFlyPropAudio,false,true,1);
		
		mCharacterShadow.gameObject.SetActive(false);
		
		StartCoroutine(PonySprintEffect(5));
		
		iTween.MoveTo(mMainCamera.gameObject,iTween.Hash("z",-7.5f,"islocal", true,"time",0.7f,"easetype",iTween.EaseType.easeInCubic));
		// The tween writes mContactPointY through OnItweenJumpHeihtValue; IsInteractionJumpUp
		// stops the ground raycast from overwriting it.
		iTween.ValueTo(this.gameObject,
		               iTween.Hash("from",mContactPointY,"to", 26f, "easetype", iTween.EaseType.easeOutQuad, 
		             "time", 0.7f,"onupdate", "OnItweenJumpHeihtValue"));
		
		yield return new WaitForSeconds(4.7f);
		
		mCharacterShadow.gameObject.SetActive(true);
		iTween.ValueTo(this.gameObject,
		              iTween.Hash("from",mContactPointY,"to", 20.01f, "easetype", iTween.EaseType.easeOutQuad, 
		            "time", 0.5f,"onupdate", "OnItweenJumpHeihtValue"));
		iTween.MoveTo(mMainCamera.gameObject,iTween.Hash("z",-5.58f,"islocal", true,"time",0.6f,"easetype",iTween.EaseType.easeOutCubic));
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		
		// Jump input and the magnet stay blocked for 0.5 s after landing begins, and vine immunity
		// lasts another 0.5 s.
		yield return new WaitForSeconds(0.5f);
		
		IsInteractionJumpUp = false;
		mMagnetColliderObj.GetComponent<Collider>().enabled = false;
		
		yield return new WaitForSeconds(0.5f);
		
		mCharacterCapsuleCollider.height = 1.6f;
		
		IsHaveFly = false;
	}
	
	/// <summary>
	/// Turns the magnet collider and its lines on for 5 s; if a flight overlaps, whichever ends
	/// first turns the collider off.
	/// </summary>
	private IEnumerator PonyGetMagnetProp()
	{
		mMagnetColliderObj.GetComponent<Collider>().enabled = true;
		mMagnetEffctLineController.StartOrStopUvChange(true);
		yield return new WaitForSeconds(5);
		mMagnetEffctLineController.StartOrStopUvChange(false);
		mMagnetColliderObj.GetComponent<Collider>().enabled = false;
		
	}
	
	/// <summary>
	/// Slowdown after a hit: target 0, current speed halved and then tweened to 0 over 1.8 s (1.8
	/// becomes 0.9, then 0). After 2 s the limit lifts and the target returns to top speed so the
	/// lerp ramps back up. A repeat hit first reshows the meshes.
	/// </summary>
	private IEnumerator PonyCollideWood(bool pIsAi)
	{
		Debug.LogWarning(pIsAi?"collide AI !" : "collide vine");
		if(mIsLimitSpeed)
		{
			for(int i =0 ;i < mMeshRenders.Length;i ++)
			{
				mMeshRenders[i].gameObject.SetActive(true);
			}
		}
		
		mIsLimitSpeed = true;
		
		PlayEffectAudio(GameAudioClipType.Race_CollideObstacleAudio,false,true,1);
		
		mPonyTempSpeed = 0;
		mPonySpeedValue /= 2;
		
		iTween.ValueTo(this.gameObject,
		               iTween.Hash("from",mPonySpeedValue,"to", 0,"time",1.8f, "onupdate", "CollideWoodSpeedDown"));
		
		mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Collide,
		                                                       GameCharacterAnimType.Race_Run,true,AnimListPlayMode.RandomList);
		
		yield return new WaitForSeconds(2f);
		
		mIsLimitSpeed = false;
		
		mPonyTempSpeed = mMaxPonySpeed;
	}
	
	/// <summary>
	/// Called by the iTween started in PonyCollideWood, since PlayUpdate's lerp is skipped while
	/// slowed.
	/// </summary>
	private void CollideWoodSpeedDown(float pValue)
	{
		mPonySpeedValue = pValue;
	}
	
	/// <summary>
	/// Reactivates every cached character mesh.
	/// </summary>
	private void ResumePonyColor()
	{
		for(int i =0 ;i < mMeshRenders.Length;i ++)
		{
			mMeshRenders[i].gameObject.SetActive(true);
		}
	}
	#endregion
	
	#region AIPlayer
	
	/// <summary>
	/// Walks the path points: for N points it waits for N-1 crossings, one after the other.
	/// </summary>
	private IEnumerator PonyAutoFindWay()
	{
		mCurTrackIndex = 0;
		int pIndex = mGameTrack.mPathPoints.Length;
		
		if(!mIsCanMove)
		{
			mIsCanMove = true;
		}
		
		while(mCurTrackIndex < pIndex - 1)
		{
			yield return StartCoroutine(CheckRemainingDistance(mCurTrackIndex));
			
			yield return new WaitForFixedUpdate();
		}
	}
	
	/// <summary>
	/// Counts whole seconds of scaled time, so time spent paused or in a tutorial freeze is not
	/// counted.
	/// </summary>
	private IEnumerator PonyUsedTimeAutoAdd()
	{
		mFinalTimeValue = 0;
		
		while(!IsGameOver)
		{
			yield return new WaitForSeconds(1);
			
			mFinalTimeValue += 1;
		}
	}

	/// <summary>
	/// Waits until the root's world z is at or below that of the next point (the track runs toward
	/// negative z), then advances the index; the caller's loop bound keeps pPointIndex + 1 in
	/// range.
	/// </summary>
	private IEnumerator CheckRemainingDistance(int pPointIndex)
	{
		Vector3 pCurPointPos = mGameTrack.mPathPoints[pPointIndex + 1];
		
		float curZ = mCharacterRootTrans.position.z - pCurPointPos.z;
		
		while(curZ > 0)
		{
			yield return new WaitForFixedUpdate();
			
			curZ = mCharacterRootTrans.position.z - pCurPointPos.z;
		}
		
		mCurTrackIndex ++;
	}
	
	/// <summary>
	/// Every 0.2 s moves the progress marker toward index / 164 × width, clamped to the bar; index
	/// 41 on a 560 bar targets 140.
	/// </summary>
	private IEnumerator CheckCrossedDistance()
	{
		while(!IsGameOver)
		{
			float startX = mDistancePointTrans.localPosition.x;
			
			float targetX = ((float)mCurTrackIndex/164f) * mLimitWidth;
			
			if(targetX < 0)
			{
				targetX = 0;
			}
			else if(targetX > mLimitWidth)
			{
				targetX = mLimitWidth;
			}
			
			iTween.ValueTo(this.gameObject,
			               iTween.Hash("from",startX,"to",targetX,"speed",mPointUiMoveSpeed, "onupdate","SetSliderValue"));
			
			
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	/// <summary>
	/// Keeps the marker's y and puts z at 0.
	/// </summary>
	private void SetSliderValue(float pValue)
	{
		float originY = mDistancePointTrans.localPosition.y;
		mDistancePointTrans.localPosition =  new Vector3(pValue ,originY,0);
	}
	
	/// <summary>
	/// Finish sequence: the speed glides from 1.5 toward 0 at rate 1.3, effects are hidden, the end
	/// line is attached to the lane parent with the camera under it, and the camera moves in close.
	/// At rate 1.3 the speed falls below 0.6 after about ln(2.5) / 1.3 ≈ 0.7 s.
	/// </summary>
	private IEnumerator GameOverEffect()
	{
		mPonyAcceleration = 1.3f;
		
		mPonyTempSpeed = 0;
		mPonySpeedValue = 1.5f;
		
		mRunSpeedLineController.gameObject.SetActive(false);
		mSprintLineController.gameObject.SetActive(false);
		mSprintSpeedLineController.gameObject.SetActive(false);
		mRunSpeedLineController.gameObject.SetActive(false);
		mMagnetEffctLineController.gameObject.SetActive(false);
		mGetCoinEffectController.gameObject.SetActive(false);
		
		if(mShieldObj.activeSelf)
		{
			mShieldObj.SetActive(false);
		}
		
		PlayEffectAudio(GameAudioClipType.Race_CollideEndAudio,false,true,1);
		
		mEndLineObj.transform.parent = mCharacterParentTrans;
		mEndLineObj.transform.localPosition = Vector3.zero;
		
		mMainCamera.transform.parent = mEndLineObj.transform;
		
		iTween.RotateTo(mEndLineObj,
		                iTween.Hash("rotation",Vector3.zero,
		                             "islocal", true,
		                             "time",20,
		                             "easetype",iTween.EaseType.easeOutElastic));
		
		iTween.MoveTo(mMainCamera.gameObject,
		              iTween.Hash("position",new Vector3(0,0.8f,3.5f),
		                           "time",5,
		                           "islocal", true));
		
		while(mPonySpeedValue > 0.6f)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Movement stops and pausing is disabled before the win or lose animations.
		mIsCanMove = false;
		
		isCantPause = true;
		
		// Ranking 0 is first place: win animations, confetti, fireworks after 2 s, then 2.5 s
		// more; otherwise a lose animation for 3 s.
		if(mRanking == 0)
		{
			mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win,GameCharacterAnimType.Race_WinLoop,true,AnimListPlayMode.OneByOneCycle);
			
			CreateCompletePaperEffectObjs();
			
			yield return new WaitForSeconds(2);
			CreateCompleteFireworkEffectObjs();
			
			yield return new WaitForSeconds(2.5f);

		}else
		{
			mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Lose,GameCharacterAnimType.Common_Idle,true,AnimListPlayMode.RandomList);
			
			yield return new WaitForSeconds(3);
		}		

		StartCoroutine(EndStateFlow());
	}
	
	#region PonyDataChange

	
	/// <summary>
	/// Asks the track for the next midpoint and heading for the current speed (the point's y holds
	/// world z), sets the yaw keeping x and z rotation, and places the root at that point and
	/// mContactPointY.
	/// </summary>
	private void SetPonyRootTransform()
	{
		mPathData = mGameTrack.SetNextMidPointandRotationNew(mPathData, mPonySpeedValue);
		
		float rootRotationX = mCharacterRootTrans.localEulerAngles.x;
		float rootRotationZ = mCharacterRootTrans.localEulerAngles.z;
		
		mCharacterRootTrans.localEulerAngles = new Vector3(rootRotationX,mPathData.mCurrentAngle,rootRotationZ);
		
		float x = mPathData.mCurrentMidPoint.x;
		float z = mPathData.mCurrentMidPoint.y;
		
		// While grounded, a line cast from y 80 down to -80 against layer 12 only sets the ground
		// height plus 0.01; if nothing is hit, the previous height is kept.
		if(!IsInteractionJumpUp  && !IsJumpUp)
		{
			Vector3 startPos = new Vector3(mCharacterRootTrans.position.x,80,mCharacterRootTrans.position.z);
			RaycastHit hitNear;
			Vector3 endPos = new Vector3(mCharacterRootTrans.position.x,-80,mCharacterRootTrans.position.z);
			
			if(Physics.Linecast(startPos,endPos,out hitNear,1<<12))
			{
				mContactPointY = hitNear.point.y + 0.01f;
			}
		}

		mCharacterRootTrans.position =  new Vector3(x,mContactPointY,z);
	}
	
	#region JumpData
	
	/// <summary>
	/// Starts a ramp jump: stores the ramp, hides the shadow, raises the lerp rate to 25 toward the
	/// ramp's pass speed, slows the jump animation and shows the sprint lines. A limited ramp stops
	/// there with no height change; otherwise the height tweens to the top at speed 30, then
	/// InteractionJumpUpProgress takes over.
	/// </summary>
	public void InteractionJumpActive(GameSceneContentInteractionJump pJump)
	{
		mCurInteractionJump = pJump;
		
		PlayEffectAudio(GameAudioClipType.Race_GetFlyPropAudio,false,true,1);
		
		mCharacterShadow.gameObject.SetActive(false);
		
		mPonyAcceleration = 25;
		
		mPonyTempSpeed = mCurInteractionJump.mPassSpeed;
		
		mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump,0.3f);
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);
		
		OpenPonySprintEffect(true);
		
		if(pJump.mIsLimitUse)
			return;
		
		IsInteractionJumpUp = true;
		
		iTween.ValueTo(this.gameObject,
		               iTween.Hash("from",mContactPointY,"to", mCurInteractionJump.mJumpTopPosY, "easetype", iTween.EaseType.easeOutQuad,
		             "speed", 30f, "onupdate", "OnItweenJumpHeihtValue", "oncomplete", "InteractionJumpUpProgress"));

	}
	
	/// <summary>
	/// Falls from the ramp top to its fall height, then InteractionFallProgress lands the
	/// character.
	/// </summary>
	private void InteractionJumpUpProgress()
	{
		
		iTween.ValueTo(this.gameObject,
		               iTween.Hash("from", mCurInteractionJump.mJumpTopPosY, "to", mCurInteractionJump.mJumpFallPosY, "easetype", iTween.EaseType.easeInQuad,
		             "speed", 30f, "onupdate", "OnItweenJumpHeihtValue", "oncomplete", "InteractionFallProgress"));
	}
	
	/// <summary>
	/// Ends any ramp or limited jump: clears the flags and jump counter, turns off the sprint
	/// lines, reshows the shadow and restores the run animation and jump animation speed.
	/// </summary>
	private void InteractionFallProgress()
	{
		IsJumpUpLimit = false;
		
		IsInteractionJumpUp = false;
		
		OpenPonySprintEffect(false);
		
		mCharacterShadow.gameObject.SetActive(true);
		
		mCurJumpTimes = 0;
		IsJumpUp = false;
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump,1);
	}
	
	/// <summary>
	/// Height written by the flight and ramp tweens, clamped to 0..100.
	/// </summary>
	private void OnItweenJumpHeihtValue(float pValue)
	{
		
		mContactPointY =  pValue;
		mContactPointY = Mathf.Clamp(mContactPointY,0,100);
	}
	
	/// <summary>
	/// Once per second while moving: the target rises by 1 unless airborne, finished or slowed, and
	/// is then always clamped to 0.5..1.8, so 0.5 reaches 1.8 in two ticks. The sprint lines show
	/// colour 1 at exactly top speed, the run lines from target 1, and animation speed is 1.1 ×
	/// speed but never under 0.9 (1.8 gives 1.98).
	/// </summary>
	private IEnumerator PonySpeedAutoReduce()
	{
		int pTimeIndex = 0;
		
		while(mIsCanMove)
		{
			if(!IsInteractionJumpUp && !IsGameOver && !mIsLimitSpeed)
			{
				mPonyTempSpeed ++;
			}
			
			//加速不超过最高速度
			
			mPonyTempSpeed = Mathf.Clamp(mPonyTempSpeed,mMinPonySpeed,mMaxPonySpeed);
			
			// Skipped while a sprint or ramp effect owns the sprint lines.
			if(!IsOpenFastestEffect)
			{
				if(mPonyTempSpeed == mMaxPonySpeed)
				{
					if(!IsRunFastestLineOn)
					{
						mSprintLineController.SetCurUseColor(1);
						mSprintLineController.StartOrStopUvChange(true);
						
						mSprintSpeedLineController.SetCurUseColor(1);
						mSprintSpeedLineController.StartOrStopUvChange(true);
						
						IsRunFastestLineOn = true;
					}
					
					mSprintLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
					mSprintSpeedLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
					
				}else
				{
					if(IsRunFastestLineOn)
					{
						mSprintLineController.StartOrStopUvChange(false);
						mSprintSpeedLineController.StartOrStopUvChange(false);
						
						IsRunFastestLineOn = false;
					}
				}
			}

			if(mPonyTempSpeed >= 1)
			{
				if(!IsRunSpeedLineOn)
				{
					
					mRunSpeedLineController.StartOrStopUvChange(true);
					
					IsRunSpeedLineOn = true;
				}
				
				mRunSpeedLineController.SetUvChangeSpeed(mPonySpeedValue * 1.5f);
			}else
			{
				if(IsRunSpeedLineOn)
				{
					mRunSpeedLineController.StartOrStopUvChange(false);
					
					IsRunSpeedLineOn = false;
				}
			}
			
			mAnimationSpeed = Mathf.Clamp(mPonySpeedValue * 1.1f,0.9f,Mathf.Infinity);
			
			mCharacterAnimationController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Run,mAnimationSpeed);
			
			yield return new WaitForSeconds(1);
			
			pTimeIndex ++;
		}
	}

	
	/// <summary>
	/// Ten times a second each role's rank is the number of others with a lower z, i.e. further
	/// along the track. Player at -50 with AI at -40 and -60 gets 1, shown as the second-place
	/// sprite. Equal z gives both the same rank.
	/// </summary>
	private IEnumerator PonyRankingChange()
	{
		int pAiNum = mAnimFlowRoles.Length;
		int[] pRankings = new int[pAiNum];
		
		while(!IsGameOver)
		{
			
			for(int i = 0;i < mAnimFlowRoles.Length;i++)
			{
				for(int j = 0; j < mAnimFlowRoles.Length;j++)
				{
					if(i != j)
					{
						float curZ = mAnimFlowRoles[i].RoleObject.transform.position.z;
						float targetZ = mAnimFlowRoles[j].RoleObject.transform.position.z;
						
						if(curZ > targetZ)
						{
							pRankings[i] ++ ;
						}
					}
				}
			}
			
			// AI slot i reads ranking i + 1 because slot 0 of mAnimFlowRoles is the player.
			for(int i = 0; i < mAiControllers.Length; i ++)
			{
				mAiControllers[i].mRankingvalue = pRankings[i + 1];
			}
			
			int ranking = pRankings[0];
			switch (ranking) {
			case 0:
				
				// Sprite changes only when the rank differs from the last stored one; mRanking is
				// updated after the wait and the counts are reset for the next pass.
				if(pRankings[0] != mRanking)
				{
					mRankSprite.spriteName = "race_rank_1";
				}
				break;
			case 1:
				
				if(pRankings[0] != mRanking)
				{
					mRankSprite.spriteName = "race_rank_2";
				}
				break;
			case 2:
				
				if(pRankings[0] != mRanking)
				{
					mRankSprite.spriteName = "race_rank_3";
				}
				break;
			default:
				break;
			}
			
			yield return new WaitForSeconds(0.1f);
			
			mRanking = pRankings[0];
			
			for(int i = 0;i < pRankings.Length;i ++)
			{
				pRankings[i] = 0;
			}

		}
		
	}
	
	#endregion
	#endregion
	
	#region State
	/// <summary>
	/// True blocks ShowSystemUIs; set false when the countdown starts and true once the finish
	/// slowdown ends.
	/// </summary>
	private bool isCantPause{get;set;}
	/// <summary>
	/// Results flow: shows the panel and rank sprite, counts the score up on a win and adds stars /
	/// 25 gifts (60 stars gives 2), waits for any gift effect, shows the Next and Close buttons and
	/// enters StateFlow 0.51 s later.
	/// </summary>
	private IEnumerator EndStateFlow()
	{
		mPlayStatus = PlayStatus.SwitchMode;
		
		mStateUiObj.SetActive(true);
		mGrayUiBg.SetActive(true);

		FactorChange(true);
		
		iTween.ScaleFrom(mStateUiObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.8f,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.8f);
		
		mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
		
		mFinalRankSprite.gameObject.SetActive(true);
		iTween.ScaleFrom(mFinalRankSprite.gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f,"easetype",iTween.EaseType.easeOutBack));
		
		yield return new WaitForSeconds(0.2f);
		
		PlayEffectAudio(GameAudioClipType.Race_FontUIFallEffectAudio,false,true,1);
		
		
		yield return new WaitForEndOfFrame();
		
		if(mRanking == 0)
		{
			
			yield return StartCoroutine(GetChampionEffect());
			
			int pFinalGiftValue = mGetStarNum/25;
			
			mData.AddFeedGiftCount(pFinalGiftValue);
		}
		
		yield return new WaitForEndOfFrame();
		
		while(mIsAddGiftNum)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mFinalSureUiObj.SetActive(true);

		iTween.ScaleFrom(mFinalSureUiObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.5f,"easetype",iTween.EaseType.easeOutElastic));
		
		mFinalCloseUiObj.SetActive(true);
		
		iTween.ScaleFrom(mFinalCloseUiObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.5f,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.51f);
		
		mPlayStatus = PlayStatus.StateFlow;
	}
	
	/// <summary>
	/// Set at each multiple of 25 and cleared when a GetGiftEffect finishes; EndStateFlow waits on
	/// it.
	/// </summary>
	private bool mIsAddGiftNum{get;set;}
	
	/// <summary>
	/// Sets the shown score and starts a gift effect when the value changed, is positive and is a
	/// multiple of 25.
	/// </summary>
	private void ItweenStarValueChange(int pValue)
	{
		bool mIsChange = false;
		
		if(mGetScoreValue != pValue)
		{
			mIsChange = true;
		}
		
		mGetScoreValue = pValue;
		
		mFinalStarLabel.text = mGetScoreValue.ToString();
		
		int addIndex = mGetScoreValue%25;
		
		if(mIsChange && mGetScoreValue > 0)
		{
			if(addIndex == 0)
			{
				mIsAddGiftNum = true;
				
				StartCoroutine(GetGiftEffect());
			}
		}
	}
	
	/// <summary>
	/// Counts the score up by one every 0.03 s with a looping sound, so 60 stars take about 1.8 s
	/// and give gift effects at 25 and 50; the loop stops when the count reaches the star total.
	/// </summary>
	private IEnumerator GetChampionEffect()
	{
		PlayEffectAudio(GameAudioClipType.Race_ScoreAddingAudio,true,false,1);
		
		while(mGetScoreValue < mGetStarNum)
		{
			mGetScoreValue += 1;
			mFinalStarLabel.text = mGetScoreValue.ToString();
			
			int addIndex = mGetScoreValue%25;
			
			if(mGetScoreValue > 0)
			{
				if(addIndex == 0)
				{
					mIsAddGiftNum = true;
					
					StartCoroutine(GetGiftEffect());
					
				}
			}
			
			yield return new WaitForSeconds(0.03f);
		}
		
		StopEffectAudio();
	}
	
	/// <summary>
	/// Plays the UI effect, waits its duration, plays the sound and particle, then adds one to the
	/// shown gift count.
	/// </summary>
	private IEnumerator GetGiftEffect()
	{
		mEffectController.PlayTargetEffect();
		
		yield return new WaitForSeconds(mEffectController.durationTime);
		
		PlayEffectAudio(GameAudioClipType.Race_FontUIFallEffectAudio,false,true,1);
		
		mAddScoreParticle.Play();
		
		yield return new WaitForSeconds(0.1f);
		
		mGetGiftValue += 1;
		mFinalGiftLabel.text = mGetGiftValue.ToString();
		
		mIsAddGiftNum = false;
	}
	
	/// <summary>
	/// Fills the results text: 75 seconds shows as 01:15. A win starts score and gifts at 0 for the
	/// count-up; any other rank shows the stars directly and 0 gifts.
	/// </summary>
	private void FactorChange(bool isSetFactor = false)
	{
		int pMinute = mFinalTimeValue/60;
		int pSecond = mFinalTimeValue%60;
		
		mFinalTimeLabel.text = string.Format("{0:D2}:{1:D2}", pMinute, pSecond);
		mFinalStarLabel.text = 0.ToString();
		mFinalGiftLabel.text = 0.ToString();
		
		mGetGiftValue = 0;
		
		switch (mRanking) {
		case 0:
			// Sprite name comes from the localization table.
			mFinalRankSprite.spriteName = Localization.Get("txt_race_win");


			break;
		default:
			mFinalRankSprite.spriteName = Localization.Get("txt_race_lose");

			break;
		}
		
		mFinalRankSprite.MakePixelPerfect();
		
		if(mRanking != 0)
		{
			mFinalStarLabel.text = mGetStarNum.ToString();
			mFinalGiftLabel.text = mGetGiftValue.ToString();
		}
	}
	
	/// <summary>
	/// With no stored record the value is saved and reported as new; otherwise only a strictly
	/// larger value is new, and it is not saved.
	/// </summary>
	private bool CheckScoreIsNewRecord(float pCurValue)
	{
		if(PlayerPrefs.HasKey("RaceScoreRecord"))
		{
			float record = PlayerPrefs.GetFloat("RaceScoreRecord");
			
			if(pCurValue > record)
			{
				return true;
			}else
			{
				return false;
			}
			
		}else
		{
			PlayerPrefs.SetFloat("RaceScoreRecord",pCurValue);
			return true;
		}
	}
	#endregion
	
	#region effect
	
	/// <summary>
	/// Spawns the confetti prefab under the object named Top and copies its layer, since
	/// reparenting does not change a layer.
	/// </summary>
	private void CreateCompletePaperEffectObjs()
	{
		Transform parent = GameObject.Find("Top").transform;
		
		GameObject paper = Instantiate(mCongratulationPrefab) as GameObject;
		
		paper.transform.parent = parent;
		paper.transform.localPosition = Vector3.zero;
		paper.transform.localEulerAngles = Vector3.zero;
		paper.transform.localScale = Vector3.one;
		
		paper.layer = parent.gameObject.layer;
	}
	/// <summary>
	/// Same as the confetti, with the firework prefab under the object named Bottom.
	/// </summary>
	private void CreateCompleteFireworkEffectObjs()
	{
		Transform parent = GameObject.Find("Bottom").transform;
		
		GameObject paper = Instantiate(mFireWorkPrefab) as GameObject;
		
		paper.transform.parent = parent;
		paper.transform.localPosition = Vector3.zero;
		paper.transform.localEulerAngles = Vector3.zero;
		paper.transform.localScale = Vector3.one;
		
		paper.layer = parent.gameObject.layer;
	}
	
	#endregion
	
	#region SceneInteraction
	
	private void OnSceneInteractionFnished(GameSceneContentInteraction pInteraction, bool pInterrupted)
	{
		switch (mPlayStatus) {
		case PlayStatus.RaceFlow:
			
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region SystemUI
	private bool IsSystemUIsChanging{get;set;}
	private bool IsSystemUIOnOff { get; set; }
	private bool IsShouldGoMapScene{ get; set; }

	/// <summary>
	/// Opens or closes the pause menu by tween; does nothing once pausing is disabled. Opening
	/// stops time, so the tween ignores the time scale, and any resume countdown in progress is
	/// stopped.
	/// </summary>
	private void ShowSystemUIs()
	{
		if(isCantPause)
			return;
		
		IsSystemUIsChanging = true;
		PlayEffectAudio(GameAudioClipType.Race_ShowSysUIAudio,false,true,1);
		
		if(IsSystemUIOnOff)
		{
			PauseAnimFlowAudio(true);
			
			mGrayUiBg.SetActive(true);
			
			mSystemUiObj.transform.localScale = Vector3.one * 0.01f;
			
			mSystemUiObj.SetActive(true);
			
			iTween.ScaleTo(mSystemUiObj,iTween.Hash("scale", Vector3.one,
			                                         "time",0.5f,
			                                         "easetype",iTween.EaseType.easeOutElastic,
			                                         "oncomplete","ShowSystemUisComplete",
			                                         "oncompletetarget",this.gameObject,
			                                         "oncompleteparams", true,
			                                         "ignoretimescale", true));
			
			Time.timeScale = 0;
			
			StopCoroutine("PauseTimeCut");
		}else
		{
			mSystemUiObj.transform.localScale = Vector3.one;
			
			iTween.ScaleTo(mSystemUiObj,iTween.Hash("scale", Vector3.one * 0.01f,
			                                         "time",0.5f,
			                                         "easetype",iTween.EaseType.easeInBack,
			                                         "oncomplete","ShowSystemUisComplete",
			                                         "oncompletetarget",this.gameObject,
			                                         "oncompleteparams", false,
			                                         "ignoretimescale", true));
		}
	}
	
	/// <summary>
	/// After closing: hides the menu, and in a race runs the PauseTimeCut countdown before time
	/// resumes, otherwise resumes at once. If a return to the map was requested, it clears the
	/// countdown sprite, resumes time and leaves for the main scene.
	/// </summary>
	private void ShowSystemUisComplete(bool pIsPauseOrResume = false)
	{
		if(!pIsPauseOrResume)
		{
			mSystemUiObj.SetActive(false);
			
			mGrayUiBg.SetActive(false);
			
			if(mPlayStatus == PlayStatus.RaceFlow)
			{
				StartCoroutine("PauseTimeCut");
			}else
			{
				Time.timeScale = 1;
				
				if (!IsShouldGoMapScene) {
					PauseAnimFlowAudio(false);
				}
			}
		}
		
		IsSystemUIsChanging = false;
		
		if(IsShouldGoMapScene)
		{
			TimeCountChange(string.Empty,0.5f);
			
			Time.timeScale = 1;
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Main);
			
			PlayEnd();
		}
	}
	
	/// <summary>
	/// Resume countdown on real time, because WaitForSeconds stalls at time scale 0: three digits
	/// 0.7 s apart and "go" for 0.52 s, 2.62 s in all, then time resumes.
	/// </summary>
	private IEnumerator PauseTimeCut()
	{
		TimeCountChange("race_time_3",0.5f);
		
		float pTimeDuration = RealTime.time + 0.5f * 1.4f;
		
		while(RealTime.time < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		
		TimeCountChange("race_time_2",0.5f);
		
		pTimeDuration = RealTime.time + 0.5f * 1.4f;
		
		while(RealTime.time < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		
		TimeCountChange("race_time_1",0.5f);
		
		pTimeDuration = RealTime.time + 0.5f * 1.4f;
		
		while(RealTime.time < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		
		TimeCountChange("race_time_go",0.5f);
		
		pTimeDuration = RealTime.time  + 0.52f;
		
		while(RealTime.time < pTimeDuration)
		{
			yield return new WaitForEndOfFrame();
		}
		
		Time.timeScale = 1;
		
		if (!IsShouldGoMapScene)
		{
			PauseAnimFlowAudio(false);
		}
	}
	#endregion
	
	#region Other
	
	/// <summary>
	/// On returning to the app, opens the pause menu during the countdown or race if no tip is up
	/// and the menu is closed and still.
	/// </summary>
	private void OnApplicationPause(bool pIsPaused)
	{
		if(!pIsPaused)
		{
			Debug.LogWarning(mPlayStatus + " sss " + isCantPause.ToString());
			
			if(mPlayStatus != PlayStatus.CountDownFlow && mPlayStatus != PlayStatus.RaceFlow && !isCantPause)
				return;
			Debug.LogWarning("pppppppppp");
			
			if(!mIsLimitSysUI && !IsSystemUIsChanging && !IsSystemUIOnOff)
			{
				
				IsSystemUIOnOff = true;
				
				ShowSystemUIs();
			}
		}
	}
	
	/// <summary>
	/// Presence of the key alone marks the tutorial as done.
	/// </summary>
	private bool CheckHavaEnteredRace()
	{
		if(PlayerPrefs.HasKey("HaveEnteredRace"))
		{
			return true;
		}else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Fades through white when coming from the results, sets camera preset 0 and reruns the
	/// countdown.
	/// </summary>
	private IEnumerator RestartRace()
	{
		bool isFading = mPlayStatus == PlayStatus.StateFlow;
		
		mPlayStatus = PlayStatus.SwitchMode;
		
		if(isFading)
		{
			isFading = true;
			
			yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 1f));
		}
		
		if(isFading)
		{
			mGameMainController.ScreenFadeMask(new Color(1, 1, 1, 0), 1f);
		}
		
		mPlayStatus = PlayStatus.CountDownFlow;
		
		InitCamera(true,0);
		StartCoroutine(TimeCountDown());
	}
	
	private void ResetRaceDatas()
	{
		
	}
	
	/// <summary>
	/// Tells each AI controller to end its run.
	/// </summary>
	private void ClearAiPlayers()
	{
		foreach (GameAIPlayerController aiContr in mAiControllers) {
			aiContr.SetAiEnd();
		}
		
	}
	
	/// <summary>
	/// Builds each AI like the player: a root at the player's root with yaw -180, a rotate parent
	/// 0.7 up at lane offset -2.2 for the first AI and +2.2 for the others, and the doll 0.7 below
	/// it. Fills mAIAnimRoles, mAiControllers and mAnimFlowRoles[i + 1], so mAnimFlowRoles must
	/// already exist.
	/// </summary>
	private void CreateAiPlayers(int pAiNum)
	{
		mAIAnimRoles = new TallenorAnimationFlowRole[pAiNum];
		mAiControllers = new GameAIPlayerController[pAiNum];
		
		for(int i = 0 ;i < pAiNum ;i ++)
		{
			GameObject pAiRoot = new GameObject("AI_Pony_Root_" + i.ToString());
			
			Vector3 pOffset = Vector3.zero;
			
			if(i >= 1)
			{
				pOffset = new Vector3(2.2f,0.01f,0);
			}else
			{
				pOffset = new Vector3(-2.2f,0.01f,0);
			}
			
			pAiRoot.transform.position = mCharacterRootTrans.position;
			pAiRoot.transform.eulerAngles = new Vector3(0,-180,0);
			
			GameObject rotateParent = new GameObject("AI_RotateParent_" + i.ToString());
			
			rotateParent.transform.parent = pAiRoot.transform;
			
			rotateParent.transform.localScale = Vector3.one;
			rotateParent.transform.localPosition = new Vector3(0,0.7f,0) + pOffset;
			rotateParent.transform.localEulerAngles = new Vector3(0,0,0);
			
			
			// A thin trigger 6 units ahead in the rotate parent's local z, tagged AIPlayerRoot,
			// with a gravity-free Rigidbody so trigger events fire.
			BoxCollider rotateParentCollider =  rotateParent.AddComponent<BoxCollider>();
			
			rotateParentCollider.center = new Vector3(0,0.5f,6);
			rotateParentCollider.size = new Vector3(1,2,0.1f);
			
			rotateParentCollider.isTrigger = true;
			
			rotateParent.tag = "AIPlayerRoot";
			Rigidbody rotateParentRb =  rotateParent.AddComponent<Rigidbody>();
			rotateParentRb.useGravity = false;
			
			GameObject pAiCharacterRoot = GameObject.Instantiate(mDollPrefab) as GameObject;
			pAiCharacterRoot.name = "AI_Character_" + i.ToString();
			pAiCharacterRoot.tag = "AIPlayer";
			
			pAiCharacterRoot.transform.parent = rotateParent.transform;
			
			pAiCharacterRoot.transform.localScale = Vector3.one;
			pAiCharacterRoot.transform.localPosition = new Vector3(0,-0.7f,0);
			pAiCharacterRoot.transform.localEulerAngles = new Vector3(0,0,0);
			
			// Doll capsule uses the same size as the player's.
			CapsuleCollider pAiChaCapColli = pAiCharacterRoot.AddComponent<CapsuleCollider>() as CapsuleCollider;
			pAiChaCapColli.center = new Vector3(0,0.75f,0);
			pAiChaCapColli.isTrigger = true;
			pAiChaCapColli.radius = 0.65f;
			pAiChaCapColli.height = 1.6f;
			Rigidbody rb = pAiCharacterRoot.AddComponent<Rigidbody>();
			rb.useGravity = false;
			
			mAIAnimRoles[i] = new TallenorAnimationFlowRole(pAiCharacterRoot, pAiCharacterRoot.name);
			
			GameAIPlayerController aiController = pAiCharacterRoot.AddComponent<GameAIPlayerController>();
			
			GameAnimPlayerController AiCharacterAnimationController = pAiCharacterRoot.AddComponent<GameAnimPlayerController>();
			
			aiController.InitStoogeTrans(rotateParent.transform,pAiRoot.transform,AiCharacterAnimationController,i);
			
			mAiControllers[i] = aiController;
			
			mAnimFlowRoles[i + 1] = new TallenorAnimationFlowRole(pAiCharacterRoot,mData.CharacterRootBoneName);
			
			// Only direct children whose name contains "wing" are hidden.
			foreach (Transform child in pAiCharacterRoot.transform) {
				if(child.name.Contains("wing"))
				{
					child.gameObject.SetActive(false);
				}
			}
			
			
		}

	}
	#endregion
	
	/// <summary>
	/// Returns the first dressed renderer whose style category matches the name ignoring case, or
	/// null for an empty name or no match.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
	{
		
		if(string.IsNullOrEmpty(categoryName))
		{
			return null;
		}
		
		foreach(KeyValuePair<string, SkinnedMeshRenderer> linkedEntry in mDressController.mDressedSytleItemLinkedRenderers)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = linkedEntry.Value;
			
			if(skinnedMeshRenderer != null)
			{
				TallenorDressStyleCategoryItemData categoryItemData = mDressController.GetDressStyleCategoryItemData(skinnedMeshRenderer.gameObject);
				
				if(categoryItemData != null && categoryItemData.StyleItemInfo.category.Equals(categoryName, StringComparison.OrdinalIgnoreCase))
				{
					return skinnedMeshRenderer;
				}
			}
		}
		
		return null;
	}
	#endregion
	#endregion
}
