/*
 * Runs the photo scene, where the dressed character is posed over a background that is either a
 * still image or a live device camera feed. The base scene manager calls the Init, Clean, Play and
 * gesture overrides; each one hands background work to a GamePhotoSceneBgController and moves,
 * scales or turns the character's transforms. Switching between image and camera mode is done by
 * coroutines that rotate the old background out and the new one in. While a switch runs, the
 * background mode is set to ModeSwitch, which blocks touch. Album picks, camera switches and
 * screenshots also set flags that block scene and UI touch until their callbacks clear them.
 */
using System.Collections;
using UnityEngine;

public class GamePhotoSceneManager : GameSceneManagerBase
{
	private GamePluginManager mPluginManager;

	private GameData mData;

	private GamePhotoSceneBgController mBackgroundController;

	private RenreRia.GlobalCommon.TallenorRoleIdleAnimationPlayer mCharacterIdleAnimPlayer;

	/// <summary>
	/// Set to true when play starts.
	/// </summary>
	private bool mIsDressedEffectIsShowed;

	private GameObject mMoveBackgroundTips;

	/// <summary>
	/// Holds the "moveBackgroundTip" preference read on init; 1 means the user has already dragged
	/// the background and the tip stays hidden.
	/// </summary>
	private int mMoveBackgroundFlags;

	public Shader backCameraShader;

	public Shader frontCameraShader;

	public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";

	private GameScreenshotCapture mGameScreenshotCapture;

	private bool mScreenshotIsProcessing;

	/// <summary>
	/// Shared by the drag and pinch handlers, so its meaning depends on the active gesture. It is
	/// the world hit point for a character drag or pinch, or the last background-local point for a
	/// background drag.
	/// </summary>
	protected Vector3 mHitPointPos;

	/// <summary>
	/// For a character drag or pinch this is the hit point minus the root position, so the grabbed
	/// spot stays under the finger. During a background drag it holds the horizontal step since the
	/// last update.
	/// </summary>
	protected Vector3 mHitPointOffset;

	protected bool mIsDragCharacter;

	private GameUISpriteIDButton mImageAlbumButton;

	private GameUISpriteIDButton mCameraSwitchButton;

	private GameUISwitchSpriteIDButton mModeSwitchButton;

	private RenreRia.DressOrganization.TallenorDressController mDressController;

	private TweenScale mFocusEffectTweenScale;

	private CapsuleCollider mCapsuleCollider;

	/// <summary>
	/// Original collider radius, saved by InitContent and put back by CleanContent.
	/// </summary>
	private float mCapsuleColliderRadius;

	public AudioClip switchBackgroundAudio;

	private GameObject mPickImageBtn;

	/// <summary>
	/// Only ever cleared, by HandlePermissionRequest.
	/// </summary>
	private bool processingPermissionRequest;

	public override RenreRia.SceneManagement.ITallenorSceneManagerController MainController
	{
		set
		{
			// The idle animation player is fetched as soon as a main controller is assigned.
			// InitContent uses it without a null check, so the controller must be set before
			// content is initialised.
			base.MainController = value;
			if (mGameMainController != null)
			{
				mCharacterIdleAnimPlayer = mCharacterTrans.GetComponent<RenreRia.GlobalCommon.TallenorRoleIdleAnimationPlayer>();
			}
		}
	}

	protected override void Init()
	{
		base.Init();
		mPluginManager = GamePluginManager.ShareManager;
		mData = GameData.SharedData;
		mDressController = RenreRia.DressOrganization.TallenorDressController.SharedController;
		// The background controller is created once and kept across later Init calls; only its
		// mode and first image are reset each time.
		if (mBackgroundController == null)
		{
			mBackgroundController = new GamePhotoSceneBgController(sceneBackgroundObjectPrefab, mBackgroundRootTrans);
			mBackgroundController.backCameraShader = backCameraShader;
			mBackgroundController.frontCameraShader = frontCameraShader;
			mBackgroundController.switchBackgroundAudio = switchBackgroundAudio;
		}
		// Mode Non makes SceneIsIdling false, so touch stays blocked until SwitchToImageMode
		// finishes.
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;
		mBackgroundController.InitFirstImageBackground();
	}

	protected override void InitBackground()
	{
		base.InitBackground();
		// Image mode is the starting mode; the switch runs as a coroutine because it waits a frame
		// and animates.
		StartCoroutine(SwitchToImageMode());
	}

	protected override void CleanBackground()
	{
		// Stops any mode switch or button routine still running before the backgrounds it works on
		// are destroyed.
		StopAllCoroutines();
		mBackgroundController.CleanImageBackground();
		mBackgroundController.CleanCameraBackground();
		base.CleanBackground();
	}

	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		mOwnedSceneElementTypes |= RenreRia.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI | RenreRia.SceneManagement.TallenorSceneManagerBase.SceneElementType.Content | RenreRia.SceneManagement.TallenorSceneManagerBase.SceneElementType.Background;
	}

	protected override void InitContent()
	{
		base.InitContent();
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
		mDressController.UpdateStyleItems(true, true, true);
		mDressController.StopCharacterIdleAnimation();
		mCharacterIdleAnimPlayer.enabled = true;
		// Replaces the idle animation data with the photo pose data and resets the players.
		mCharacterIdleAnimPlayer.UpdateAnimationDatas(GameData.SharedData.CharacterPhotoPoseAnimPlayerData, bResetPlayers: true);
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.transform.position = new Vector3(0f, 0f, 0f);
			// The character starts at the origin at 0.4 scale, inside the 0.1 to 0.5 range that
			// pinching allows.
			mCharacterRootTrans.transform.localScale = Vector3.one * 0.4f;
		}
		if (mCharacterTrans != null)
		{
			mCharacterTrans.localEulerAngles = new Vector3(5f, 15f, 0f);
		}
		mCapsuleCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
		if (mCapsuleCollider != null)
		{
			// The radius is saved before it is overwritten with 0.5, so CleanContent can put the
			// original back.
			mCapsuleColliderRadius = mCapsuleCollider.radius;
			mCapsuleCollider.radius = 0.5f;
		}
	}

	protected override void CleanContent()
	{
		if (mCharacterIdleAnimPlayer != null)
		{
			mCharacterIdleAnimPlayer.enabled = true;
		}
		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(false);
		}
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		if (mCapsuleCollider != null)
		{
			mCapsuleCollider.radius = mCapsuleColliderRadius;
		}
		base.CleanContent();
	}

	protected override void InitUI()
	{
		base.InitUI();
		mUiRootTrans.gameObject.name = "UI Root (2D) - Photo";
		UpdateMoveBackgroundTips(bInit: true);
		GameUISpriteIDButton[] componentsInChildren = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		// Each sprite button gets the click and press handlers, and InitButtonSettings keeps a
		// reference to the album and camera-switch buttons.
		foreach (GameUISpriteIDButton gameUISpriteIDButton in componentsInChildren)
		{
			gameUISpriteIDButton.onWidgetClicked += OnSpriteButtonClicked;
			gameUISpriteIDButton.onWidgetPressed += OnSpriteButtonPressed;
			InitButtonSettings(gameUISpriteIDButton);
		}
		GameUISwitchSpriteIDButton[] componentsInChildren2 = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
		// The mode switch button is a toggle type, so it is collected separately and stored as
		// mModeSwitchButton.
		foreach (GameUISwitchSpriteIDButton gameUISwitchSpriteIDButton in componentsInChildren2)
		{
			gameUISwitchSpriteIDButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
			gameUISwitchSpriteIDButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
			InitButtonSettings(gameUISwitchSpriteIDButton);
		}
		mGameMainController.GesturePromptResetIcons(SceneId, RenreRia.SceneManagement.TallenorGestureType.Drag, RenreRia.SceneManagement.TallenorGestureType.TwoFingerDrag, RenreRia.SceneManagement.TallenorGestureType.Pinch);
		// The focus effect starts hidden; a tap shows it and plays its scale tween, and
		// OnFocusEffectFinished hides it again.
		GameObject gameObject = GameObject.FindGameObjectWithTag("Photo_Focus_Effect");
		if (gameObject != null)
		{
			gameObject.SetActive(false);
			mFocusEffectTweenScale = gameObject.GetComponent<TweenScale>();
			if (mFocusEffectTweenScale != null)
			{
				EventDelegate.Add(mFocusEffectTweenScale.onFinished, OnFocusEffectFinished);
			}
		}
		mPickImageBtn = GameObject.FindWithTag("Pick_Image_Btn");
	}

	protected override void InitBackgroundDistance()
	{
		base.InitBackgroundDistance();
		// Brings the background closer than the base distance, for example 30 becomes 20.
		mBackgroundDistance /= 1.5f;
	}

	public override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
	}

	protected override void PlayStart()
	{
		base.PlayStart();
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Photo));
		mIsDressedEffectIsShowed = true;
	}

	protected override void PlayEnd()
	{
		// Mode Non is set first so that SceneIsIdling turns false and touch is blocked while the
		// scene closes.
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;
		base.PlayEnd();
	}

	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		// Runs every frame so the camera feed texture follows the device orientation while in
		// camera mode.
		mBackgroundController.UpdateCameraBackgroundTextureDirection();
	}

	public override bool ProcessBackEvent()
	{
		if (base.ProcessBackEvent())
		{
			return true;
		}
		if (mSceneStatus != RenreRia.SceneManagement.TallenorSceneManagerBase.SceneStatus.ScenePlay)
		{
			return false;
		}
		// While a screenshot capture exists, Back is passed to it and goes no further.
		if (mGameScreenshotCapture != null)
		{
			mGameScreenshotCapture.ProcessBackEvent();
			return true;
		}
		// During startup (mode Non) Back is not handled here. In every other mode, including
		// ModeSwitch, it returns to the main scene.
		if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.Non)
		{
			return false;
		}
		mGameMainController.WillSwitchNextScene(GameSceneId.Main);
		PlayEnd();
		return true;
	}

	/// <summary>
	/// Rotates the current background out and the image background in. It turns the camera
	/// background from 0 to 90 degrees on x (only when leaving camera mode), then the image
	/// background from 90 back to 0. During the animation the mode is ModeSwitch, which blocks
	/// touch, and at the end the toggle shows the image side.
	/// </summary>
	private IEnumerator SwitchToImageMode()
	{
		// Waiting for the end of the frame lets the current frame finish before the mode and
		// button states change.
		yield return new WaitForEndOfFrame();
		if (PlayerPrefs.GetInt("moveBackgroundTip") != 1)
		{
			mMoveBackgroundTips.SetActive(true);
		}
		bool flag = mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.CameraMode;
		Vector3 eulerAngle = Vector3.zero;
		Vector3 middleEulerAngle = Vector3.zero;
		middleEulerAngle.x = 90f;
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;
		// The front/back camera button has no use in image mode, so it is hidden here and shown
		// again only by AllowSwitchCamera.
		mCameraSwitchButton.gameObject.SetActive(false);
		if (flag)
		{
			yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrCameraBackgroundTrans, 1f, eulerAngle, middleEulerAngle));
			mBackgroundController.CleanCameraBackground();
		}
		// The new image background must exist before it is rotated into view.
		mBackgroundController.InitPreloadedImageBackground();
		yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1f, middleEulerAngle, eulerAngle));
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ImageMode;
		mModeSwitchButton.IsOn = true;
	}

	/// <summary>
	/// Camera mode is entered only through CameraRequseCallBack. When either camera device name is
	/// missing, permission is requested first and the callback decides later.
	/// </summary>
	private IEnumerator SwitchToCameraMode()
	{
		yield return new WaitForEndOfFrame();
		mMoveBackgroundTips.SetActive(false);
		if (!CanSwitchCamera)
		{
			// Removing the handler before adding it stops repeated requests from stacking up
			// several subscriptions.
			WJUtils.OnRequestCameraPermissionCallback -= CameraRequseCallBack;
			WJUtils.OnRequestCameraPermissionCallback += CameraRequseCallBack;
			WJUtils.RequestCameraPermission();
		}
		else
		{
			CameraRequseCallBack(sucess: true);
		}
	}

	/// <summary>
	/// On success the device names are filled in if they were missing, and the switch animation
	/// starts. On failure a message box asks for camera permission and the mode stays as it is.
	/// </summary>
	private void CameraRequseCallBack(bool sucess)
	{
		if (sucess)
		{
			if (!CanSwitchCamera)
			{
				GamePluginManager.ShareManager.SetWebCamDeviceName();
			}
			StartCoroutine(AllowSwitchCamera());
		}
		else
		{
			WJUtils.ShowMessageBox("请开启相机权限");
		}
	}

	/// <summary>
	/// Mirrors SwitchToImageMode. It rotates the image background out (when leaving image mode),
	/// frees the preloaded image, builds the camera background and waits for a forced camera switch
	/// lasting 2 seconds. Then it sets CameraMode and turns the toggle off.
	/// </summary>
	private IEnumerator AllowSwitchCamera()
	{
		bool flag = mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode;
		Vector3 eulerAngle = Vector3.zero;
		Vector3 middleEulerAngle = Vector3.zero;
		middleEulerAngle.x = 90f;
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;
		if (flag)
		{
			yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1f, eulerAngle, middleEulerAngle));
			mBackgroundController.CleanPreloadedImageBackground();
		}
		mBackgroundController.InitCameraBackground();
		yield return StartCoroutine(mBackgroundController.SwitchCamera(2f, pIsForced: true));
		// The front/back switch button appears only when the controller reports that the camera
		// can be switched.
		if (mBackgroundController.CanSwitchCamera)
		{
			mCameraSwitchButton.gameObject.SetActive(true);
		}
		mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.CameraMode;
		mModeSwitchButton.IsOn = false;
	}

	/// <summary>
	/// With bInit it only reads the saved flag and hides the tip if it is 1. Otherwise it stores 0
	/// when the tip is shown and 1 when it is hidden, then saves the record. A finished background
	/// drag calls this with bActive false, so the tip never returns on later visits.
	/// </summary>
	private void UpdateMoveBackgroundTips(bool bInit, bool bActive = true)
	{
		if (mMoveBackgroundTips == null)
		{
			mMoveBackgroundTips = GameObject.FindWithTag("Tips_MoveBackground");
		}
		// When no object carries the tip tag, the tip logic does nothing.
		if (!(mMoveBackgroundTips == null))
		{
			if (bInit)
			{
				mMoveBackgroundFlags = PlayerPrefs.GetInt("moveBackgroundTip");
				if (mMoveBackgroundFlags == 1)
				{
					mMoveBackgroundTips.SetActive(false);
				}
			}
			else
			{
				PlayerPrefs.SetInt("moveBackgroundTip", bActive ? 0 : 1);
				mData.SaveRecord();
				mMoveBackgroundTips.SetActive(bActive);
			}
		}
	}

	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		mValidGestureTypes |= RenreRia.SceneManagement.TallenorGestureType.Drag | RenreRia.SceneManagement.TallenorGestureType.Pinch | RenreRia.SceneManagement.TallenorGestureType.TwoFingerDrag;
		mValidGestureTypes |= RenreRia.SceneManagement.TallenorGestureType.Tap | RenreRia.SceneManagement.TallenorGestureType.Swipe;
	}

	/// <summary>
	/// Any tap the base does not handle moves the focus effect to the tap's screen point and
	/// replays it. The tap counts as handled even when there is no effect.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		if (mFocusEffectTweenScale != null)
		{
			Camera camera = NGUITools.FindCameraForLayer(mFocusEffectTweenScale.gameObject.layer);
			if (camera != null)
			{
				mFocusEffectTweenScale.gameObject.transform.position = camera.ScreenToWorldPoint(pTapGesture.Position);
			}
			mFocusEffectTweenScale.gameObject.SetActive(true);
			mFocusEffectTweenScale.PlayForward();
		}
		return true;
	}

	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// What the touch starts on decides the whole drag. If the character root is picked,
			// the character moves. Otherwise the background pans, but only in image mode.
			mIsDragCharacter = (RenreRia.GlobalCommon.TallenorGlobalDefs.PickObject(mMainCamera, pDragGesture.Position, mMainCamera.cullingMask) == mCharacterRootTrans.gameObject);
			if (mIsDragCharacter)
			{
				mHitPointPos = RenreRia.GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
				mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
			}
			else if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode)
			{
				mBackgroundController.OnGestureStartDrag();
				mHitPointPos = mBackgroundRootTrans.InverseTransformPoint(RenreRia.GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
				// z is zeroed so that only the in-plane position is compared on later updates.
				mHitPointPos.z = 0f;
			}
			break;
		case ContinuousGesturePhase.Updated:
			if (mIsDragCharacter)
			{
				Vector2 vector = RenreRia.GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z) - mHitPointOffset;
				// The horizontal limit grows with the screen's aspect ratio. For a 1920×1080
				// screen the ratio is about 1.7778, divided by the constant gives about 1.0017, so
				// x is clamped to about ±0.651. y is always clamped to between -0.2 and 0.45.
				float num = (float)Screen.width / (float)Screen.height / 1.7747396f;
				if (vector.x < -0.65f * num)
				{
					vector.x = -0.65f * num;
				}
				else if (vector.x > 0.65f * num)
				{
					vector.x = 0.65f * num;
				}
				if (vector.y < -0.2f)
				{
					vector.y = -0.2f;
				}
				else if (vector.y > 0.45f)
				{
					vector.y = 0.45f;
				}
				mCharacterRootTrans.position = vector;
			}
			else if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode)
			{
				Vector3 vector2 = mBackgroundRootTrans.InverseTransformPoint(RenreRia.GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
				vector2.z = 0f;
				// y is pinned to the start value, so only horizontal movement reaches the
				// background controller. For example, points at x 1.0 then 1.3 give a step of 0.3.
				vector2.y = mHitPointPos.y;
				mHitPointOffset = vector2 - mHitPointPos;
				mHitPointPos = vector2;
				mBackgroundController.OnGestureDraging(mHitPointOffset);
			}
			break;
		case ContinuousGesturePhase.Ended:
			if (mIsDragCharacter)
			{
				mGameMainController.GesturePromptGestureUsed(SceneId, RenreRia.SceneManagement.TallenorGestureType.Drag);
			}
			else if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode)
			{
				mGameMainController.GesturePromptGestureUsed(SceneId, RenreRia.SceneManagement.TallenorGestureType.Drag);
				mBackgroundController.OnGestureEndDrag();
				UpdateMoveBackgroundTips(bInit: false, bActive: false);
			}
			break;
		}
		// The drag is reported as handled only when the character was picked at its start.
		// Background drags return false.
		return mIsDragCharacter;
	}

	protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
	{
		if (base.ProcessScenePinchAfterBase(pPinchGesture))
		{
			return true;
		}
		switch (pPinchGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			// The pivot x is taken from the content root rather than the finger, so the character
			// scales about a fixed horizontal line and the finger's vertical position.
			mHitPointPos = RenreRia.GlobalCommon.TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mCharacterRootTrans.position.z);
			mHitPointPos.x = mContentRootTrans.position.x;
			mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
			break;
		case ContinuousGesturePhase.Updated:
		{
			// Each update scales relative to the current size. For example, 0.4 with a delta of 10
			// gives 0.4 × 1.08 = 0.432, and a delta of 100 would give 0.72, which is clamped to
			// 0.5.
			float num = Mathf.Clamp(mCharacterRootTrans.localScale.x * (1f + pPinchGesture.Delta * 0.008f), 0.1f, 0.5f);
			mCharacterRootTrans.localScale = Vector3.one * num;
			// Moving the root back by the saved offset keeps the pinch point in place while the
			// size changes.
			mCharacterRootTrans.position = mHitPointPos - mHitPointOffset;
			break;
		}
		case ContinuousGesturePhase.Ended:
			mGameMainController.GesturePromptGestureUsed(SceneId, RenreRia.SceneManagement.TallenorGestureType.Pinch);
			break;
		}
		return true;
	}

	protected override bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture)
	{
		if (base.ProcessSceneSwipeAfterBase(pSwipeGesture))
		{
			return true;
		}
		// Swipes count only if they start on the scene background root and no character drag flag
		// is set; left or right swipes change the image only in image mode.
		if (RenreRia.GlobalCommon.TallenorGlobalDefs.PickObject(mMainCamera, pSwipeGesture.StartPosition, mMainCamera.cullingMask) != mMainController.SceneBackgroundRootTrans.gameObject)
		{
			return false;
		}
		if (mIsDragCharacter)
		{
			return false;
		}
		switch (pSwipeGesture.Direction)
		{
		case FingerGestures.SwipeDirection.Left:
		case FingerGestures.SwipeDirection.Right:
			if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode)
			{
				mBackgroundController.OnGestureSwip(mMainCamera, pSwipeGesture);
			}
			break;
		}
		return true;
	}

	protected override bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneTwoFingerDragAfterBase(pDragGesture))
		{
			return true;
		}
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Updated:
			// Turns the character about y by half the horizontal finger movement, against its
			// sign; for example 20 pixels to the right gives -10 degrees.
			mCharacterTrans.Rotate(0f, (0f - pDragGesture.DeltaMove.x) / 2f, 0f);
			break;
		case ContinuousGesturePhase.Ended:
			mGameMainController.GesturePromptGestureUsed(SceneId, RenreRia.SceneManagement.TallenorGestureType.TwoFingerDrag);
			break;
		}
		return true;
	}

	protected override bool AllowSceneTouch
	{
		get
		{
			if (mSceneStatus != RenreRia.SceneManagement.TallenorSceneManagerBase.SceneStatus.ScenePlay)
			{
				return false;
			}
			if (mScreenshotIsProcessing)
			{
				return false;
			}
			if (!SceneIsIdling)
			{
				return false;
			}
			return base.AllowSceneTouch;
		}
	}

	/// <summary>
	/// Keeps references to the buttons that mode switching shows, hides or toggles; other IDs are
	/// ignored.
	/// </summary>
	protected void InitButtonSettings(IGameUIButtonIdentifier pButton)
	{
		switch (pButton.ButtonId)
		{
		case GameButtonId.Photo_CameraSwitch:
			mCameraSwitchButton = (GameUISpriteIDButton)pButton;
			break;
		case GameButtonId.Photo_ImageAlbum:
			mImageAlbumButton = (GameUISpriteIDButton)pButton;
			break;
		case GameButtonId.Photo_ModeSwitch:
			mModeSwitchButton = (GameUISwitchSpriteIDButton)pButton;
			break;
		}
	}

	private void HandlePermissionRequest(string[] permissions, bool[] isGranted)
	{
		processingPermissionRequest = false;
	}

	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		// The listed buttons are deferred to a coroutine and reported as handled. Any other button
		// goes to the base, and false is returned whatever the base does.
		if (pButton.ButtonId == GameButtonId.Common_Back || pButton.ButtonId == GameButtonId.Photo_ImageAlbum || pButton.ButtonId == GameButtonId.Photo_ModeSwitch || pButton.ButtonId == GameButtonId.Common_Effect || pButton.ButtonId == GameButtonId.Common_Shoot || pButton.ButtonId == GameButtonId.Photo_ImagePrev || pButton.ButtonId == GameButtonId.Photo_ImageNext || pButton.ButtonId == GameButtonId.Photo_CameraSwitch)
		{
			StartCoroutine(ProcessButtonClickRoutine(pButton));
			return true;
		}
		base.ProcessButtonClick(pButton);
		return false;
	}

	private IEnumerator ProcessButtonClickRoutine(IGameUIButtonIdentifier pButton)
	{
		yield return new WaitForEndOfFrame();
		switch (pButton.ButtonId)
		{
		case GameButtonId.Common_Back:
			mGameMainController.WillSwitchNextScene(GameSceneId.Main);
			PlayEnd();
			break;
		case GameButtonId.Photo_ImageAlbum:
			// The pick button's collider is off for 1.5 seconds to stop repeated album requests.
			// Invoke finds EnablePickImageBtn by its name as a string, so renaming that method
			// breaks the re-enable.
			mPickImageBtn.GetComponent<Collider>().enabled = false;
			SelectImageFromAlbum();
			Invoke("EnablePickImageBtn", 1.5f);
			break;
		case GameButtonId.Photo_ModeSwitch:
			switch (mBackgroundController.CurrBackgroundMode)
			{
			case GamePhotoSceneBgController.BackgroundMode.ImageMode:
				StartCoroutine(SwitchToCameraMode());
				break;
			case GamePhotoSceneBgController.BackgroundMode.CameraMode:
				StartCoroutine(SwitchToImageMode());
				break;
			}
			break;
		case GameButtonId.Common_Effect:
			RenreRia.DressOrganization.TallenorDressController.SharedController.DressShowPhotoSuitEffect();
			break;
		case GameButtonId.Common_Shoot:
			// A new capture object is created only when none exists, and the processing flag then
			// blocks touch until OnScreenshotProcessFinished runs.
			if (!(mGameScreenshotCapture != null))
			{
				GameObject gameObject = Object.Instantiate(Resources.Load(screenshotCaptureObjectPrefabName)) as GameObject;
				if (gameObject != null)
				{
					mGameScreenshotCapture = gameObject.GetComponent<GameScreenshotCapture>();
					mGameScreenshotCapture.onScreenshotProcessFinished += OnScreenshotProcessFinished;
					mScreenshotIsProcessing = true;
				}
			}
			break;
		case GameButtonId.Photo_ImagePrev:
			mBackgroundController.SelectNextImage(bNext: false);
			break;
		case GameButtonId.Photo_ImageNext:
			mBackgroundController.SelectNextImage(true);
			break;
		case GameButtonId.Photo_CameraSwitch:
			StartCoroutine(mBackgroundController.SwitchCamera(2f));
			break;
		}
	}

	private void EnablePickImageBtn()
	{
		mPickImageBtn.GetComponent<Collider>().enabled = true;
	}

	public void SelectImageFromAlbum()
	{
		// The flag makes SceneIsIdling false until ImageBackgroundPickedFromPhotoAlbum clears it,
		// so touch stays blocked while the picker is open.
		mBackgroundController.AlbumPictureIsProcessing = true;
		Vector2 zero = Vector2.zero;
		if (mImageAlbumButton != null)
		{
			Camera camera = NGUITools.FindCameraForLayer(mImageAlbumButton.gameObject.layer);
			if (camera != null)
			{
				// The album button's screen position goes to the picker; it stays (0,0) if the
				// button or its camera is not found.
				zero = camera.WorldToScreenPoint(mImageAlbumButton.transform.position);
			}
		}
		StartCoroutine(GamePluginManager.ShareManager.PhotoAlbumPickImage(zero, ImageBackgroundPickedFromPhotoAlbum));
	}

	private void ImageBackgroundPickedFromPhotoAlbum(RenreRia.GlobalCommon.TallenorTextureRefData pTextureData)
	{
		mBackgroundController.SetImage(pTextureData);
		mBackgroundController.AlbumPictureIsProcessing = false;
	}

	/// <summary>
	/// True only when both the back and the front camera device names are non-empty.
	/// </summary>
	private bool CanSwitchCamera
	{
		get
		{
			if (!string.IsNullOrEmpty(mPluginManager.BackWebCamDeviceName))
			{
				return !string.IsNullOrEmpty(mPluginManager.ForeWebCamDeviceName);
			}
			return false;
		}
	}

	private void OnScreenshotProcessFinished()
	{
		// Clearing the reference lets the Shoot button create a new capture, and clearing the flag
		// lets touch through again.
		mGameScreenshotCapture = null;
		mGameMainController.RequestCleanAssets();
		mScreenshotIsProcessing = false;
	}

	protected override bool AllowUITouch
	{
		get
		{
			if (!SceneIsIdling)
			{
				return false;
			}
			if (mSceneStatus != RenreRia.SceneManagement.TallenorSceneManagerBase.SceneStatus.ScenePlay)
			{
				return false;
			}
			if (mScreenshotIsProcessing)
			{
				return false;
			}
			return base.AllowUITouch;
		}
	}

	/// <summary>
	/// Scene initialisation waits until the background controller reports that its image has been
	/// updated.
	/// </summary>
	protected override bool IsSceneReadyForInitialization
	{
		get
		{
			if (!mBackgroundController.BackgroundImageIsUpdated)
			{
				return false;
			}
			return base.IsSceneReadyForInitialization;
		}
	}

	/// <summary>
	/// The scene is idle only in image or camera mode, and only when no store request, album pick
	/// or camera switch is in progress; scene and UI touch both depend on this.
	/// </summary>
	private bool SceneIsIdling
	{
		get
		{
			if (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.Non || mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ModeSwitch)
			{
				return false;
			}
			if (mStoreProductInfoIsProcessing || mBackgroundController.AlbumPictureIsProcessing || mBackgroundController.CameraIsSwitching)
			{
				return false;
			}
			return true;
		}
	}

	private void OnFocusEffectFinished()
	{
		if (mFocusEffectTweenScale != null)
		{
			// The tween is rewound before the effect is hidden so the next tap's PlayForward
			// starts from the beginning.
			mFocusEffectTweenScale.ResetToBeginning();
			mFocusEffectTweenScale.gameObject.SetActive(false);
		}
	}
}
