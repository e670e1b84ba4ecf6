/*
 * Sets up the host of a test makeup scene. Awake falls back to Camera.main or this object's
 * transform for any camera or root left unset, adds the gesture recognizers, then gives the
 * assigned or found TestMakeupScene a paint kit and this controller. A scene manager then reports
 * its enter and exit steps through the ITallenorSceneManagerController members. mCurrSceneManager
 * and mSceneIsPlaying record which manager has entered and whether it is playing, and the IsReady
 * properties read only these two fields.
 */
using UnityEngine;

using RenreRia.SceneManagement;
using RenreRia.MakeupSalon;

/// <summary>
/// Host of the makeup test scene: gives TestMakeupScene its roots, camera and gestures, and the paint kit
/// for the makeup target; the right eighth of the screen is kept for the UI.
/// </summary>
public class TestMainController : MonoBehaviour, ITallenorSceneManagerController
{
	/// <summary>
	/// When left unset, Awake replaces it with Camera.main.
	/// </summary>
	public Camera sceneMainCamera;
	/// <summary>
	/// When left unset, this root and the two below become this object's transform, so all three
	/// can end up as the same transform.
	/// </summary>
	public Transform sceneContentRootTrans;
	public Transform sceneBackgroundRootTrans;
	public Transform sceneUIRootTrans;

	/// <summary>
	/// When unset, Awake searches the scene for one. If none is found it stays null, and Awake then
	/// builds no kit and sets no controller.
	/// </summary>
	public TestMakeupScene makeupScene;

	public GameObject makeupTarget;
	/// <summary>
	/// Passed to SetCurrentCanvasLayer when the kit is built.
	/// </summary>
	public int makeupLayerId = 0;
	public Texture2D brushMask;
	public Texture2D canvasMask;
	public Texture2D patternMask;
	public TallenorMakeupPattern.FillMode patternFillMode;
	public Color32 brushColor = new Color32(255, 120, 160, 255);

	private TapRecognizer mTapRecognizer;
	private DragRecognizer mDragRecognizer;
	private DragRecognizer mTwoFingerDragRecognizer;
	private PinchRecognizer mPinchRecognizer;
	private SwipeRecognizer mSwipeRecognizer;
	private LongPressRecognizer mLongPressRecognizer;
	private FingerDownDetector mFingerDown;
	private FingerUpDetector mFingerUp;

	/// <summary>
	/// Set when a manager will enter; cleared on did-exit only when the exiting manager is this
	/// same one.
	/// </summary>
	private TallenorSceneManagerBase mCurrSceneManager;
	/// <summary>
	/// True only between did-enter and will-exit of the current manager.
	/// </summary>
	private bool mSceneIsPlaying = false;
	private bool mMusicIsOn = true;

	void Awake()
	{
		if (sceneMainCamera == null)
		{
			sceneMainCamera = Camera.main;
		}
		if (sceneContentRootTrans == null)
		{
			sceneContentRootTrans = transform;
		}
		if (sceneBackgroundRootTrans == null)
		{
			sceneBackgroundRootTrans = transform;
		}
		if (sceneUIRootTrans == null)
		{
			sceneUIRootTrans = transform;
		}

		// The recognizers are made before the scene gets this controller, so the gesture getters
		// already return objects by then.
		InitGestureRecognizers();

		if (makeupScene == null)
		{
			makeupScene = FindObjectOfType<TestMakeupScene>();
		}
		if (makeupScene != null)
		{
			// CreateMakeupKit returns null when there is no makeupTarget, so MakeupKit can be null
			// here.
			makeupScene.MakeupKit = CreateMakeupKit();
			makeupScene.MainController = this;
		}
	}

	private void InitGestureRecognizers()
	{
		FingerGestures fingerGestures = GetComponentInChildren<FingerGestures>();
		// The recognizers go on the first FingerGestures object found among this object and its
		// children, or on this object when there is none.
		GameObject gestureObj = fingerGestures != null ? fingerGestures.gameObject : gameObject;

		mTapRecognizer = gestureObj.AddComponent<TapRecognizer>();
		mTapRecognizer.UseSendMessage = false;
		mTapRecognizer.IsExclusive = true;

		mDragRecognizer = gestureObj.AddComponent<DragRecognizer>();
		mDragRecognizer.UseSendMessage = false;
		mDragRecognizer.IsExclusive = true;

		// A second DragRecognizer on the same object; RequiredFingerCount 2 and the
		// GestureTwoFingerDragRecognizer getter are all that set it apart from mDragRecognizer.
		mTwoFingerDragRecognizer = gestureObj.AddComponent<DragRecognizer>();
		mTwoFingerDragRecognizer.RequiredFingerCount = 2;
		mTwoFingerDragRecognizer.UseSendMessage = false;
		mTwoFingerDragRecognizer.IsExclusive = true;

		mPinchRecognizer = gestureObj.AddComponent<PinchRecognizer>();
		mPinchRecognizer.UseSendMessage = false;
		mPinchRecognizer.IsExclusive = true;

		mSwipeRecognizer = gestureObj.AddComponent<SwipeRecognizer>();
		mSwipeRecognizer.UseSendMessage = false;
		mSwipeRecognizer.IsExclusive = true;

		mLongPressRecognizer = gestureObj.AddComponent<LongPressRecognizer>();
		mLongPressRecognizer.UseSendMessage = false;
		mLongPressRecognizer.IsExclusive = true;

		// Only the finger-up detector has UseSendMessage turned off; the finger-down detector
		// keeps its default.
		mFingerDown = gestureObj.AddComponent<FingerDownDetector>();
		mFingerUp = gestureObj.AddComponent<FingerUpDetector>();
		mFingerUp.UseSendMessage = false;
	}

	/// <summary>
	/// Paint kit of the makeup target with the inspector's brush, canvas mask and pattern.
	/// </summary>
	private TallenorMakeupPaintKit CreateMakeupKit()
	{
		if (makeupTarget == null)
		{
			return null;
		}
		TallenorMakeupPaintKit makeupKit = new TallenorMakeupPaintKit(makeupTarget, null);
		// The layer is chosen before the brush, mask and pattern are set on the kit.
		makeupKit.SetCurrentCanvasLayer(makeupLayerId);
		makeupKit.CurrentBrush = new TallenorMakeupBrush(brushMask);
		makeupKit.CurrentBrush.MixColor = brushColor;
		makeupKit.CurrentPaintMask = new TallenorMakeupMask(canvasMask);
		makeupKit.CurrentPattern = new TallenorMakeupPattern(patternMask, patternFillMode);
		return makeupKit;
	}

	/// <summary>
	/// True when the screen point is on the UI strip, where touches do not paint.
	/// </summary>
	public bool IsInsideUI(Vector2 pScreenPos)
	{
		// Integer math: for a width of 1000 the strip starts at 7000 / 8 = 875 and is 1000 / 8 =
		// 125 wide. A point counts as inside when 875 <= x < 1000 and the y value lies within the
		// screen height.
		return new Rect(Screen.width * 7 / 8, 0, Screen.width / 8, Screen.height).Contains(pScreenPos);
	}

	public bool MusicIsOn
	{
		get
		{
			return mMusicIsOn;
		}
		set
		{
			mMusicIsOn = value;
			// The audio source is looked up on every set. Without one, only the flag changes.
			AudioSource audioSource = GetComponent<AudioSource>();
			if (audioSource != null)
			{
				if (mMusicIsOn)
				{
					audioSource.Play();
				}
				else
				{
					audioSource.Stop();
				}
			}
		}
	}

	#region ITallenorSceneManagerController implementation
	void ITallenorSceneManagerController.OnSceneWillEnter(TallenorSceneManagerBase pSceneManager)
	{
		mCurrSceneManager = pSceneManager;
	}

	void ITallenorSceneManagerController.OnSceneDidEnter(TallenorSceneManagerBase pSceneManager)
	{
		// A did-enter from a manager other than the current one leaves the scene marked as not
		// playing.
		mSceneIsPlaying = pSceneManager == mCurrSceneManager;
	}

	void ITallenorSceneManagerController.OnSceneWillExit(TallenorSceneManagerBase pSceneManager)
	{
		mSceneIsPlaying = false;
	}

	void ITallenorSceneManagerController.OnSceneDidExit(TallenorSceneManagerBase pSceneManager)
	{
		// Every exiting manager is deactivated, but the current reference is cleared only when it
		// is the one exiting.
		pSceneManager.gameObject.SetActive(false);
		if (pSceneManager == mCurrSceneManager)
		{
			mCurrSceneManager = null;
		}
	}

	bool ITallenorSceneManagerController.IsReadyForSceneInit
	{
		// A new scene can initialize only after the previous manager has reached did-exit.
		get { return mCurrSceneManager == null; }
	}

	bool ITallenorSceneManagerController.IsReadyForScenePlay
	{
		get { return true; }
	}

	bool ITallenorSceneManagerController.IsReadyForSceneExit
	{
		// Exit is allowed once will-exit has cleared the flag, or before did-enter has set it.
		get { return !mSceneIsPlaying; }
	}

	/// <summary>
	/// Public rather than explicit, so other code can read the camera as well.
	/// </summary>
	public Camera SceneMainCamera
	{
		get { return sceneMainCamera; }
	}

	Transform ITallenorSceneManagerController.SceneContentRootTrans
	{
		get { return sceneContentRootTrans; }
	}

	Transform ITallenorSceneManagerController.SceneBackgroundRootTrans
	{
		get { return sceneBackgroundRootTrans; }
	}

	Transform ITallenorSceneManagerController.SceneUIRootTrans
	{
		get { return sceneUIRootTrans; }
	}

	TapRecognizer ITallenorSceneManagerController.GestureTapRecognizer
	{
		get { return mTapRecognizer; }
	}

	DragRecognizer ITallenorSceneManagerController.GestureDragRecognizer
	{
		get { return mDragRecognizer; }
	}

	PinchRecognizer ITallenorSceneManagerController.GesturePinchRecognizer
	{
		get { return mPinchRecognizer; }
	}

	SwipeRecognizer ITallenorSceneManagerController.GestureSwipeRecognizer
	{
		get { return mSwipeRecognizer; }
	}

	DragRecognizer ITallenorSceneManagerController.GestureTwoFingerDragRecognizer
	{
		get { return mTwoFingerDragRecognizer; }
	}

	FingerDownDetector ITallenorSceneManagerController.GestureFingerDownRecognizer
	{
		get { return mFingerDown; }
	}

	FingerUpDetector ITallenorSceneManagerController.GestureFingerUpRecognizer
	{
		get { return mFingerUp; }
	}

	LongPressRecognizer ITallenorSceneManagerController.GestureLongPressRecognizer
	{
		get { return mLongPressRecognizer; }
	}
	#endregion
}
