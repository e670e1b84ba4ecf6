/*
 * Runs the park version of the feed scene on top of GameFeedSceneManagerBase. It places the
 * camera, adds tap and drag gestures, and adds a fly-gift popup manager at play start. While that
 * manager exists, it takes the back event. Taps on a strength pop collect the pop, and drags go to
 * the nozzle controller while one exists. Choosing a category, by tap or by dragging a frame
 * button, runs CheckAndStartInteraction. That coroutine allows one interaction at a time through
 * mSwitchingCategory, checks the category's remaining count, runs a stroke, nozzle or toy
 * interaction, and then returns to Idle. The nozzle controller is added only for a nozzle
 * interaction and is destroyed after it or in CleanContent.
 */
using UnityEngine;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using System.Collections;

// Scene Manager for Feed Game Scene - Outdoor (the park).
[AddComponentMenu("Game/Global/Scene Manager - FeedOutdoor")]
public class GameFeedOutdoorSceneManager : GameFeedSceneManagerBase
{
	/// <summary>
	/// Particles on the pony while the nozzle sprays it.
	/// </summary>
	public GameObject nozzleCharacterParticleSystemPrefab;

	/// <summary>
	/// The fly gift popup shown on entering the park.
	/// </summary>
	public GameObject flyGiftUIPopupObjectPrefab;

	/// <summary>
	/// Non-null only during a nozzle interaction. The drag handlers use its presence to send drags
	/// to the nozzle.
	/// </summary>
	GameFeedNozzleController mNozzleController;

	/// <summary>
	/// Exists from PlayStart until the popup finishes, and takes the back button meanwhile.
	/// </summary>
	GameFeedFlyGiftPopupManager mFlyGiftPopupManager;

	/// <summary>
	/// Set for the whole of CheckAndStartInteraction, so a second category request in the meantime
	/// is ignored.
	/// </summary>
	bool mSwitchingCategory;

	/// <summary>
	/// Lets only one frame-button drag start at a time. OnDragItemEnd clears it.
	/// </summary>
	bool mAllowDragButton = true;

	#region Scene

	protected override void InitContent()
	{
		base.InitContent();

		GameMainController.SharedController.PlayBgMusic(mData.BgMusicResourceName(GameBgMusicType.Play), true);

		// Set Main Camera Position
		if (mMainCamera != null)
		{
			// Places the camera in front of the pony, turned 180 degrees to face it. The viewer
			// then allows only ±10 degrees of yaw around that.
			mMainCamera.transform.localPosition = new Vector3(0.0f, 1.60f, 4.5f);
			mMainCamera.transform.localEulerAngles = new Vector3(12.0f, 180.0f, 0.0f);
		}

		if (mFeedCameraViewer != null)
		{
			mFeedCameraViewer.SetEulerAngleYRange(170.0f, 190.0f);
		}

		// AllowExecutiveAction permits actions only in Idle, so the scene starts there.
		UpdateInteractionType(FeedInteractType.Idle);
	}

	protected override void CleanContent()
	{
		// The nozzle can still exist if the scene is cleaned in the middle of an interaction. Its
		// particles are destroyed before the component.
		if (mNozzleController != null)
		{
			mNozzleController.DestroyCharacterNozzleParticleSystem();
			Destroy(mNozzleController);
			mNozzleController = null;
		}

		mFoodController.DestroyAllInteractionObjects();
		mFoodController.ClearWillEatFood();

		base.CleanContent();
	}

	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();

		// Adds Tap and Drag to whatever the base set.
		mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
	}

	protected override void PlayStart()
	{
		base.PlayStart();

		// Fly Gift Popup
		mFlyGiftPopupManager = gameObject.AddComponent<GameFeedFlyGiftPopupManager>();
		mFlyGiftPopupManager.flyGiftUIPopupObjectPrefab = flyGiftUIPopupObjectPrefab;
		// OnFlyGiftPopupFinished destroys the manager and clears the field, which hands the back
		// button back to the scene.
		mFlyGiftPopupManager.onPopupProcessFinished += OnFlyGiftPopupFinished;
	}

	public override bool ProcessBackEvent()
	{
		// GameFeedSceneManagerBase
		if (base.ProcessBackEvent())
		{
			return true;
		}

		// While the popup manager exists, every back event goes to it.
		if (mFlyGiftPopupManager != null)
		{
			mFlyGiftPopupManager.BackEventProgress();
			return true;
		}

		// Outside ScenePlay, the back event is not consumed.
		if (mSceneStatus != SceneStatus.ScenePlay)
		{
			return false;
		}

		// The next scene is chosen before PlayEnd starts the exit.
		mGameMainController.WillSwitchNextScene(GameSceneId.Main);
		PlayEnd();

		return true;
	}

	void OnFlyGiftPopupFinished()
	{
		Destroy(mFlyGiftPopupManager);
		mFlyGiftPopupManager = null;
	}

	#endregion

	#region Touch

	protected override bool AllowSceneTouch
	{
		get
		{
			// A tap on a strength pop belongs to the scene: the pop is collected by OnSceneTapObject.
			if (TouchedStrengthPop != null)
			{
				// A pop under the touch overrides the base rule. It is blocked only while the
				// scene is locking.
				return !SceneIsLocking;
			}
			return base.AllowSceneTouch;
		}
	}

	/// <summary>
	/// The strength pop under the touch (seen by the UI camera), or null.
	/// </summary>
	GameFeedPopEffect TouchedStrengthPop
	{
		get
		{
			// Reads NGUI's last UI camera hit, so only pops with a collider seen by that camera
			// count.
			Collider tmpCollider = UICamera.lastHit.collider;
			return (tmpCollider != null) ? tmpCollider.GetComponent<GameFeedPopEffect>() : null;
		}
	}

	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		// GameFeedSceneManagerBase
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}

		GameFeedPopEffect tmpPop = TouchedStrengthPop;
		if (tmpPop != null)
		{
			tmpPop.OnSceneTapObject();
		}
		// Returns true even when no pop was hit, so the tap is always consumed here.
		return true;
	}

	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		// While the nozzle exists, it takes every scene drag and the base never sees one.
		if (mNozzleController != null)
		{
			mNozzleController.OnProcessSceneDragNozzle(pDragGesture);
			return true;
		}

		base.ProcessSceneDragAfterBase(pDragGesture);

		return true;
	}

	protected override void OnDragItemStart(GameObject go)
	{
		if (!mAllowDragButton)
		{
			return;
		}

		// The flag is cleared before the switching check, so a drag started during a switch still
		// blocks other drags until it ends.
		mAllowDragButton = false;

		GameFeedDragFrameButton tmpFrameButton = go.GetComponent<GameFeedDragFrameButton>();
		tmpFrameButton.AllowDragItem = false;

		if (mSwitchingCategory)
		{
			return;
		}

		// The button's item data must be a GameFeedDragFrameButtonData, because it is cast to read
		// the category.
		StartFeedInteraction(((GameFeedDragFrameButtonData)tmpFrameButton.ItemData).Category, true);

		base.OnDragItemStart(go);
	}

	protected override void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		if (mNozzleController != null)
		{
			// Passes the current touch position so the nozzle follows the dragged button.
			mNozzleController.OnProcessUIDragNozzle(ContinuousGesturePhase.Updated, UICamera.currentTouch.pos);
		}

		base.OnDragItemUpdate(go, delta);
	}

	protected override void OnDragItemEnd(GameObject go)
	{
		mAllowDragButton = true;

		if (mNozzleController != null)
		{
			mNozzleController.OnProcessUIDragNozzle(ContinuousGesturePhase.Ended, UICamera.currentTouch.pos);
		}

		base.OnDragItemEnd(go);
	}

	#endregion

	#region Interaction

	protected override bool AllowExecutiveAction(FeedInteractType pType)
	{
		// The requested type is ignored: any action is allowed only while the interaction is Idle.
		return CurrentIsInteractionType(FeedInteractType.Idle);
	}

	protected override void StartFeedInteraction(GameFeedCategory pCategory, bool pFromDrag = false)
	{
		// Categories not in the switch keep None.
		FeedInteractType tmpInteractType = FeedInteractType.None;
		switch (pCategory)
		{
		case GameFeedCategory.Kiss:
			tmpInteractType = FeedInteractType.Kiss;
			break;
		case GameFeedCategory.Heart:
			tmpInteractType = FeedInteractType.Heart;
			break;
		case GameFeedCategory.Whistle:
			tmpInteractType = FeedInteractType.Whistle;
			break;
		case GameFeedCategory.Balloon:
			tmpInteractType = FeedInteractType.Balloon;
			break;
		case GameFeedCategory.Nozzle:
			tmpInteractType = FeedInteractType.Nozzle;
			break;
		case GameFeedCategory.Toyball:
			tmpInteractType = FeedInteractType.Toyball;
			break;
		case GameFeedCategory.Radio:
			tmpInteractType = FeedInteractType.Radio;
			break;
		case GameFeedCategory.Stroke:
			tmpInteractType = FeedInteractType.Stroke;
			break;
		}

		StartCoroutine(CheckAndStartInteraction(tmpInteractType, pCategory, pFromDrag));
	}

	IEnumerator CheckAndStartInteraction(FeedInteractType pInteractType, GameFeedCategory pCategory, bool pFromDrag)
	{
		// A request is dropped while another switch is running or when the same interaction is
		// already on.
		if (mSwitchingCategory || CurrentIsInteractionType(pInteractType))
		{
			yield break;
		}

		mSwitchingCategory = true;

		mWalkController.StopMove(false);

		if (IsFeedPromptVisible())
		{
			StartCoroutine(HideFeedPrompt());
		}

		// check category remaining: the park's toys are sold with the park itself
		bool tmpAllowInteraction = true;
		yield return StartCoroutine(CheckCategoryRemainingCount(pCategory, GameStoreProductId.SceneLimitation_Feed, (bool pResult) =>
		{
			tmpAllowInteraction = pResult;
		}));

		if (tmpAllowInteraction)
		{
			// The type is set before the interaction and set back to Idle after it.
			// mSwitchingCategory is cleared even when the check refused.
			UpdateInteractionType(pInteractType);
			HideFeedCategoryPanel();

			if (pInteractType == FeedInteractType.Stroke)
			{
				yield return StartCoroutine(StartStrokeInteraction());
			}
			else if (pInteractType == FeedInteractType.Nozzle)
			{
				yield return StartCoroutine(StartNozzleInteraction(pFromDrag));
			}
			else
			{
				yield return StartCoroutine(StartToyInteraction(pCategory));
			}

			UpdateInteractionType(FeedInteractType.Idle);
		}

		mSwitchingCategory = false;
	}

	IEnumerator StartToyInteraction(GameFeedCategory pCategory)
	{
		// one toy is used (unlimited ones stay)
		if (!mData.FeedCountLimitationIsReleased(pCategory))
		{
			// Uses up one toy, unless the category's count limitation has been released.
			mData.AddFeedRemainingCount(pCategory, -1);
			UpdateAllCategorysRemainingCount();
		}

		GameObject tmpToyObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, pCategory);
		if (tmpToyObject != null)
		{
			// Places the toy 0.8 units in front of the pony.
			tmpToyObject.transform.position = mCharacterRootTrans.position + mCharacterRootTrans.forward * 0.8f;
			Animation tmpToyAnimation = tmpToyObject.GetComponent<Animation>();
			if (tmpToyAnimation != null)
			{
				tmpToyAnimation.Play();
			}
		}

		TallenorRoleIdleAnimAudioData tmpAudioData = null;
		TallenorRoleIdleAnimData tmpAnimData = ToyAnimData(pCategory, out tmpAudioData);
		PlaySceneAudio(tmpAudioData);

		mBeginInteractAddStrength = true;
		mInteractingAddStrength = true;
		// The strength gain uses the animation clip's length, and both flags stay on while the
		// animation plays.
		AddCategoryStrength(pCategory, CalcAnimationClipLength(tmpAnimData));
		yield return StartCoroutine(PlayInteractionAnimationOnce(tmpAnimData, 1.0f, true));
		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;

		mFoodController.DestroyInteractionObject(pCategory);
	}

	/// <summary>
	/// The pony's animation for a toy, and the sound the toy makes.
	/// </summary>
	TallenorRoleIdleAnimData ToyAnimData(GameFeedCategory pCategory, out TallenorRoleIdleAnimAudioData pAudioData)
	{
		// Balloon and any other category fall to the default, which plays the balloon animation
		// with no sound.
		pAudioData = null;
		switch (pCategory)
		{
		case GameFeedCategory.Kiss:
			pAudioData = mData.animCharacterKissedAudioData;
			return mData.animCharacterInteractionShyAfterKiss;
		case GameFeedCategory.Heart:
			pAudioData = mData.animCharacterHeartedAudioData;
			return mData.animCharacterInteractionDizzyAfterLove;
		case GameFeedCategory.Whistle:
			pAudioData = mData.animWhistleAudioData;
			return mData.animCharacterInteractionWhistle;
		case GameFeedCategory.Toyball:
			pAudioData = mData.animTonyballAudioData;
			return mData.animCharacterInteractionToyball;
		case GameFeedCategory.Radio:
			pAudioData = mData.animRadioDanceAudioData;
			return mData.animCharacterInteractionDance1;
		default:
			return mData.animCharacterInteractionPlayingBalloon;
		}
	}

	IEnumerator StartNozzleInteraction(bool pFromDrag)
	{
		// The camera's position is saved here and moved back with iTween over 1 s once the nozzle
		// is done. The wait of the same length lets the move finish before the interaction
		// returns.
		Vector3 tmpCameraSavedPosition = mMainCamera.transform.position;

		mNozzleController = gameObject.AddComponent<GameFeedNozzleController>();
		mNozzleController.nozzleObject = mFoodController.GenerateInteractionObject(mFeedSceneRootTrans.gameObject, GameFeedCategory.Nozzle);
		mNozzleController.nozzleCharacterParticleSystemPrefab = nozzleCharacterParticleSystemPrefab;
		// The nozzle controller switches strength gain on and off through this event.
		mNozzleController.onFeedStrenthEvent += OnNozzleStrengthEvent;

		mBeginInteractAddStrength = true;
		// Passes 5.0 in the place where a toy interaction passes the clip length.
		AddCategoryStrength(GameFeedCategory.Nozzle, 5.0f);

		// the controller reads the scene in its Start
		yield return null;
		// The whole nozzle session runs inside the controller's ProcessNozzle.
		yield return StartCoroutine(mNozzleController.ProcessNozzle(pFromDrag));

		mInteractingAddStrength = false;
		mBeginInteractAddStrength = false;

		// The controller and its nozzle object are destroyed, so drags go back to the base
		// handling.
		Destroy(mNozzleController);
		mNozzleController = null;
		mFoodController.DestroyInteractionObject(GameFeedCategory.Nozzle);

		iTween.MoveTo(mMainCamera.gameObject, tmpCameraSavedPosition, 1.0f);
		yield return new WaitForSeconds(1.0f);
	}

	void OnNozzleStrengthEvent(bool pAddStrength)
	{
		mInteractingAddStrength = pAddStrength;
	}

	#endregion
}
