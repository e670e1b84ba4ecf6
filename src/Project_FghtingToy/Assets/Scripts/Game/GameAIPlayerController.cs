/*
 * Moves an AI pony along the shared GameTrackPoints path once per physics step. Its root is placed
 * on the ground found by a downward line cast, its lane parent eases sideways, and its body
 * swerves during lane changes. Update picks random lane changes and sets a target speed from the
 * rank, and FixedUpdate eases the real speed toward that target. Obstacle and interaction messages
 * start coroutines that jump, slow down, fly over ramps or finish the race. The flags mIsJumpUp,
 * mIsInteractionJumpUp, mIsJumpUpLimit and mIsLimitSpeed block each other. InitStoogeTrans must
 * run first, because SetAiStart and FixedUpdate do nothing without the track it looks up.
 */
using UnityEngine;
using System.Collections;
using RenreRia.GlobalCommon;

/// <summary>
/// An AI rival of the race: runs the track on its own lane, changes lanes, jumps or dodges the vines its sensor
/// sees ahead, takes the ramps, keeps pace by its rank, bumps the player and moves its own marker on the distance bar.
/// </summary>
public class GameAIPlayerController : MonoBehaviour
{
	/// <summary>
	/// Rank set by the race (0 = first).
	/// </summary>
	public int mRankingvalue;

	/// <summary>
	/// InitStoogeTrans overwrites this with 1.6 + 0.1 × index + a random 0 to 0.1, so the AI at
	/// index 2 gets between 1.8 and 1.9.
	/// </summary>
	public float mMaxSpeed = 1.7f;
	public float mMinSpeed = 0.5f;
	public float mAcceleration = 5f;

	/// <summary>
	/// The lane parent's x eases toward mTrackState times this value: -2.2, 0 or 2.2.
	/// </summary>
	private const float mLaneWidth = 2.2f;
	/// <summary>
	/// Used only for timing: an obstacle is taken to be 5.5 track units away (this value minus 0.5)
	/// when it is reported.
	/// </summary>
	private const float mSensorDistance = 6f;
	/// <summary>
	/// Each lane change starts the body's yaw at ±60 degrees, and UpdateLine lets it decay back to
	/// 0.
	/// </summary>
	private const float mChangeLineRot = 60f;

	private Transform mRotateParentTrans;
	private Transform mAiRootTrans;
	private GameAnimPlayerController mAnimController;
	private int mAiIndex;

	private GameTrackPoints mGameTrack;
	private ObjOnPathData mPathData;
	private float mSpeedValue;
	private float mTempSpeed;
	/// <summary>
	/// The ground height the root sits at. The line cast in FixedUpdate sets it, except during a
	/// ramp flight, when MoveContactPointY drives it.
	/// </summary>
	private float mContactPointY;
	/// <summary>
	/// Until this time, Update keeps the ramp's pass speed as the target instead of the rank-based
	/// speed.
	/// </summary>
	private float mRampSpeedEndTime;

	/// <summary>
	/// Lane index: -1, 0 or 1.
	/// </summary>
	private int mTrackState;
	/// <summary>
	/// mTempEulY is the yaw kick that decays toward 0, and mEulY follows it. Together they make a
	/// swerve that straightens out.
	/// </summary>
	private float mTempEulY;
	private float mEulY;
	private float mNextLaneChangeTime;

	private bool mIsRunning;
	private bool mIsFinished;
	private bool mIsJumpUp;
	private bool mIsInteractionJumpUp;
	private bool mIsJumpUpLimit;
	private bool mIsLimitSpeed;

	private Transform mShadowTrans;

	private Transform mPointTrans;
	private float mPointUiMoveSpeed;
	private float mLimitWidth;

	#region Init

	/// <summary>
	/// Links the AI to its lane parent, its track root and its animation player.
	/// </summary>
	public void InitStoogeTrans(Transform pRotateParentTrans, Transform pAiRootTrans, GameAnimPlayerController pAnimController, int pIndex)
	{
		mRotateParentTrans = pRotateParentTrans;
		mAiRootTrans = pAiRootTrans;
		mAnimController = pAnimController;
		mAiIndex = pIndex;

		if(mAnimController != null)
		{
			mAnimController.InitAnimationCompoment(transform);
		}

		float laneX = mRotateParentTrans.localPosition.x;
		// The starting lane comes from the lane parent's x, with a dead zone of ±0.1 around the
		// middle.
		mTrackState = laneX < -0.1f ? -1 : (laneX > 0.1f ? 1 : 0);

		mMaxSpeed = 1.6f + 0.1f * pIndex + Random.Range(0f, 0.1f);
		mSpeedValue = mMinSpeed;
		mTempSpeed = mMinSpeed;
		mContactPointY = mAiRootTrans.position.y;
		mPathData = new ObjOnPathData();

		// If this object is missing, mGameTrack stays null, SetAiStart refuses to start and
		// FixedUpdate does nothing.
		GameObject trackObj = GameObject.Find("Race_Pony_Points");
		if(trackObj != null)
		{
			mGameTrack = trackObj.GetComponent<GameTrackPoints>();
		}
	}

	/// <summary>
	/// Puts the AI's shadow on its lane parent so that it stays on the ground when the AI jumps.
	/// </summary>
	public void InitShadow()
	{
		TallenorSceneObjectShadow shadow = GetComponentInChildren<TallenorSceneObjectShadow>();
		if(shadow == null || mRotateParentTrans == null)
		{
			return;
		}
		mShadowTrans = shadow.transform;
		mShadowTrans.parent = mRotateParentTrans;
		mShadowTrans.localPosition = new Vector3(0.02f, -0.7f, 0);
		mShadowTrans.localScale = new Vector3(3f, 5, 3);
	}

	/// <summary>
	/// Makes the AI's marker on the distance bar, next to the player's one.
	/// </summary>
	public void InitStoogeUi(float pPointUiMoveSpeed, float pLimitWidth)
	{
		mPointUiMoveSpeed = pPointUiMoveSpeed;
		mLimitWidth = pLimitWidth;

		// Only one marker is built. A later call only updates the move speed and the bar width.
		if(mPointTrans != null)
		{
			return;
		}
		GameObject playerPoint = GameObject.Find("Sprite_pony");
		if(playerPoint == null)
		{
			return;
		}
		GameObject aiPoint = TallenorGlobalDefs.AddChild(playerPoint.transform.parent.gameObject, "Sprite_pony_ai_" + mAiIndex, playerPoint);
		mPointTrans = aiPoint.transform;
		mPointTrans.localPosition = new Vector3(0, playerPoint.transform.localPosition.y, playerPoint.transform.localPosition.z);
		mPointTrans.localScale = playerPoint.transform.localScale * 0.8f;

		UISprite aiSprite = aiPoint.GetComponent<UISprite>();
		UISprite playerSprite = playerPoint.GetComponent<UISprite>();
		if(aiSprite != null && playerSprite != null)
		{
			aiSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			// The marker is drawn under the player's marker, and each later AI is one step lower:
			// index 0 gets the player's depth - 1, index 1 gets depth - 2.
			aiSprite.depth = playerSprite.depth - 1 - mAiIndex;
		}
	}

	#endregion

	#region Start & End

	public void SetAiStart()
	{
		// Needs the track, and cannot restart an AI that has already finished.
		if(mGameTrack == null || mIsRunning || mIsFinished)
		{
			return;
		}
		mIsRunning = true;
		// Update replaces this with the rank-based speed on the next frame, unless a slowdown or
		// ramp is in effect.
		mTempSpeed = mMaxSpeed;
		mNextLaneChangeTime = Time.time + Random.Range(2f, 5f);
		PlayAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
	}

	public void SetAiEnd()
	{
		mIsRunning = false;
		// Cancels any pending jump, collision, ramp or finish coroutine, so the flags those
		// coroutines would have cleared are reset here.
		StopAllCoroutines();
		mIsJumpUp = false;
		mIsInteractionJumpUp = false;
		mIsLimitSpeed = false;
		PlayAnim(GameCharacterAnimType.Common_Idle, WrapMode.Loop);
	}

	#endregion

	#region Run

	void Update()
	{
		// The marker keeps moving while the AI is stopped, so it still catches up after the
		// finish.
		if(!mIsRunning || mIsFinished)
		{
			UpdatePointUi();
			return;
		}

		if(Time.time >= mNextLaneChangeTime)
		{
			// The timer is re-armed even when a jump skips the change, so the next try waits
			// another 3 to 6 seconds.
			mNextLaneChangeTime = Time.time + Random.Range(3f, 6f);
			if(!mIsJumpUp && !mIsInteractionJumpUp)
			{
				ChangeLine(Random.Range(0, 2) == 0 ? -1 : 1);
			}
		}

		// The target is only recalculated when there is no collision slowdown, no ramp flight and
		// no active ramp speed window.
		if(!mIsLimitSpeed && !mIsInteractionJumpUp && Time.time >= mRampSpeedEndTime)
		{
			// Example: with max 1.8, rank 0 gives 1.656 and rank 2 gives 1.908. The result is kept
			// between mMinSpeed and 1.98.
			mTempSpeed = Mathf.Clamp(mMaxSpeed * RankSpeedRatio, mMinSpeed, mMaxSpeed * 1.1f);
		}
		UpdatePointUi();
	}

	void FixedUpdate()
	{
		// There is no check of mIsFinished here, so after the end line the AI keeps moving while
		// FinishProgress brings its speed down.
		if(!mIsRunning || mGameTrack == null || mGameTrack.mPathPoints == null)
		{
			return;
		}

		if(!mIsLimitSpeed)
		{
			// During a collision, CollideAfter sets mSpeedValue directly, so this easing is
			// skipped.
			mSpeedValue = Mathf.Lerp(mSpeedValue, mTempSpeed, Time.deltaTime * mAcceleration);
		}

		// mPathData carries the distance and segment index from one step to the next.
		mPathData = mGameTrack.SetNextMidPointandRotationNew(mPathData, mSpeedValue);

		Vector3 rootEuler = mAiRootTrans.localEulerAngles;
		mAiRootTrans.localEulerAngles = new Vector3(rootEuler.x, mPathData.mCurrentAngle, rootEuler.z);

		float x = mPathData.mCurrentMidPoint.x;
		// mCurrentMidPoint holds the track's x and z, so its y is the world z.
		float z = mPathData.mCurrentMidPoint.y;
		if(!mIsInteractionJumpUp)
		{
			RaycastHit hitNear;
			// Casts straight down from y 80 to y -80, only against layer 12. On a miss, the last
			// height is kept. The 0.01 lifts the pony just above the surface.
			if(Physics.Linecast(new Vector3(x, 80, z), new Vector3(x, -80, z), out hitNear, 1 << 12))
			{
				mContactPointY = hitNear.point.y + 0.01f;
			}
		}
		mAiRootTrans.position = new Vector3(x, mContactPointY, z);

		UpdateLine();
	}

	/// <summary>
	/// Leading AIs ease off, the last one pushes.
	/// </summary>
	private float RankSpeedRatio
	{
		get
		{
			// Ranks 2 and above, and any negative rank, fall to the default ratio of 1.06.
			switch(mRankingvalue)
			{
			case 0:
				return 0.92f;
			case 1:
				return 1f;
			default:
				return 1.06f;
			}
		}
	}

	private bool ChangeLine(int pDire)
	{
		// Returns false when the AI is already in the outer lane in that direction. MiddleVine
		// relies on this to fall back to a collision.
		int toState = Mathf.Clamp(mTrackState + pDire, -1, 1);
		if(toState == mTrackState)
		{
			return false;
		}
		mTrackState = toState;
		mTempEulY = pDire * mChangeLineRot;
		return true;
	}

	private void UpdateLine()
	{
		// Both values ease with a factor of 10 × deltaTime. Inside FixedUpdate, Unity's deltaTime
		// is the fixed step.
		mTempEulY = Mathf.Lerp(mTempEulY, 0, Time.deltaTime * 10);
		mEulY = Mathf.Lerp(mEulY, mTempEulY, Time.deltaTime * 10);

		Vector3 lanePos = mRotateParentTrans.localPosition;
		lanePos.x = Mathf.Lerp(lanePos.x, mTrackState * mLaneWidth, Time.deltaTime * 10);
		mRotateParentTrans.localPosition = lanePos;

		// The yaw is set on the body, not on the root, which carries the track heading.
		transform.localEulerAngles = new Vector3(0, mEulY, 0);
	}

	private void UpdatePointUi()
	{
		if(mPointTrans == null || mGameTrack == null || mGameTrack.mPathPoints == null || mGameTrack.mPathPoints.Length < 2)
		{
			return;
		}
		// Example: at point index 50 of 101 points and a bar width of 400, the target x is 50/100
		// × 400 = 200. The index moves one point at a time, so MoveTowards smooths the steps.
		float targetX = Mathf.Clamp((float)mPathData.mCurrentIndex / (mGameTrack.mPathPoints.Length - 1) * mLimitWidth, 0, mLimitWidth);
		Vector3 pointPos = mPointTrans.localPosition;
		pointPos.x = Mathf.MoveTowards(pointPos.x, targetX, mPointUiMoveSpeed * Time.deltaTime);
		mPointTrans.localPosition = pointPos;
	}

	private void PlayAnim(GameCharacterAnimType pAnimType, WrapMode pWrapMode)
	{
		if(mAnimController != null)
		{
			mAnimController.PlayCharacterAnim(pAnimType, pWrapMode);
		}
	}

	private void ShowShadow(bool pIsShow)
	{
		if(mShadowTrans != null)
		{
			mShadowTrans.gameObject.SetActive(pIsShow);
		}
	}

	#endregion

	#region Obstacles

	/// <summary>
	/// The AI's sensor (6 units ahead on its lane) met something on the track.
	/// </summary>
	public void GetObstacleMessage(GameObstacleType pObstacleType)
	{
		if(!mIsRunning || mIsFinished || mIsInteractionJumpUp)
		{
			return;
		}

		// Track units per second. The 0.1 floor keeps the division from exploding at a standstill.
		// Example: 1.6 × 15 = 24 gives a delay of 5.5/24 ≈ 0.23 s.
		float speed = Mathf.Max(mSpeedValue * mGameTrack.mDistancePerSpeed, 0.1f);
		float hitDelay = (mSensorDistance - 0.5f) / speed;
		// The leader reacts 60% of the time and the others 85%.
		bool reacts = Random.value < (mRankingvalue == 0 ? 0.6f : 0.85f);

		switch(pObstacleType)
		{
		case GameObstacleType.BottomVine:
			if(reacts && !mIsJumpUpLimit)
			{
				// The jump starts 0.3 s before the hit, but never with a negative delay. With 0.23
				// s it starts at once.
				StartCoroutine(JumpAfter(Mathf.Max(hitDelay - 0.3f, 0f)));
			}
			else
			{
				StartCoroutine(CollideAfter(hitDelay));
			}
			break;
		case GameObstacleType.MiddleVine:
			// From the middle lane the AI dodges to a random side, and from an outer lane toward
			// the middle. If it does not react, or the change fails, it collides.
			if(!(reacts && ChangeLine(mTrackState == 0 ? (Random.Range(0, 2) == 0 ? -1 : 1) : -mTrackState)))
			{
				StartCoroutine(CollideAfter(hitDelay));
			}
			break;
		default:
			break;
		}
	}

	private IEnumerator JumpAfter(float pDelay)
	{
		yield return new WaitForSeconds(pDelay);

		// State is checked again after the wait, because a ramp, collision or stop may have
		// happened meanwhile.
		if(mIsJumpUp || mIsInteractionJumpUp || mIsJumpUpLimit || mIsLimitSpeed || !mIsRunning)
		{
			yield break;
		}
		mIsJumpUp = true;
		PlayAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);

		// The body's local y rises from -0.7 to 1.6 over about 0.3 s and falls back over another
		// 0.3 s.
		float startY = -0.7f;
		float targetY = 1.6f;
		float time = 0;
		while(time < 1)
		{
			time += Time.deltaTime / 0.3f;
			SetJumpHeight(Mathf.Lerp(startY, targetY, time));
			yield return null;
		}
		time = 0;
		while(time < 1)
		{
			time += Time.deltaTime / 0.3f;
			SetJumpHeight(Mathf.Lerp(targetY, startY, time));
			yield return null;
		}

		// The run animation comes back only if no ramp, collision or finish took over during the
		// jump.
		if(!mIsInteractionJumpUp && !mIsLimitSpeed && !mIsFinished)
		{
			PlayAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
		mIsJumpUp = false;
	}

	private void SetJumpHeight(float pY)
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, pY, pos.z);
	}

	private IEnumerator CollideAfter(float pDelay)
	{
		yield return new WaitForSeconds(pDelay);

		// A collision is dropped if the AI is jumping, flying, already slowed, stopped or
		// finished.
		if(mIsJumpUp || mIsInteractionJumpUp || mIsLimitSpeed || !mIsRunning || mIsFinished)
		{
			yield break;
		}
		mIsLimitSpeed = true;
		if(mAnimController != null)
		{
			mAnimController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Collide, GameCharacterAnimType.Race_Run, true, AnimListPlayMode.RandomList);
		}

		// Speed drops to half at once, then falls to 0 over 1.8 s, then holds for 0.2 s. Example:
		// 1.8 becomes 0.9, then 0.
		float fromSpeed = mSpeedValue / 2;
		float time = 0;
		while(time < 1.8f)
		{
			time += Time.deltaTime;
			mSpeedValue = Mathf.Lerp(fromSpeed, 0, time / 1.8f);
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);

		mIsLimitSpeed = false;
		mTempSpeed = mMaxSpeed;
	}

	/// <summary>
	/// The AI ran into the player: the player is slowed down by the race.
	/// </summary>
	void OnTriggerEnter(Collider pCollider)
	{
		// Only a collider tagged Player counts. The race controller is told to slow the player.
		if(pCollider.tag != "Player" || !mIsRunning || mIsFinished)
		{
			return;
		}
		if(GameRaceSceneManager.SharedRaceController != null)
		{
			GameRaceSceneManager.SharedRaceController.GetObstacleMessage(GameObstacleType.AiPlayer);
		}
	}

	#endregion

	#region Interactions

	public void GetInteractionMessage(GameInteractionType pType)
	{
		switch(pType)
		{
		case GameInteractionType.JumpLimit:
			// While set, GetObstacleMessage and JumpAfter allow no obstacle jumps.
			// InteractionFallProgress clears it.
			mIsJumpUpLimit = true;
			break;
		case GameInteractionType.JumpLimitResum:
			InteractionFallProgress();
			break;
		case GameInteractionType.EndLine:
			// Only the first end line starts the finish.
			if(!mIsFinished)
			{
				mIsFinished = true;
				StartCoroutine(FinishProgress());
			}
			break;
		}
	}

	/// <summary>
	/// A ramp: the AI takes its speed and, unless the ramp is limited, flies over it.
	/// </summary>
	public void InteractionJumpActive(GameSceneContentInteractionJump pJump)
	{
		if(!mIsRunning || mIsFinished)
		{
			return;
		}
		// The ramp speed is held for 1 s through mRampSpeedEndTime.
		mTempSpeed = pJump.mPassSpeed;
		mRampSpeedEndTime = Time.time + 1f;
		ShowShadow(false);
		if(mAnimController != null)
		{
			// The jump animation runs at 0.3 speed for the ramp. InteractionFallProgress sets it
			// back to 1.
			mAnimController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump, 0.3f);
		}
		PlayAnim(GameCharacterAnimType.Race_Jump, WrapMode.Once);

		// A limited ramp changes only speed and animation. The shadow stays hidden until
		// InteractionFallProgress runs.
		if(pJump.mIsLimitUse)
		{
			return;
		}
		mIsInteractionJumpUp = true;
		// The string overloads let a new ramp cancel an earlier flight by name.
		StopCoroutine("InteractionJumpProgress");
		StartCoroutine("InteractionJumpProgress", pJump);
	}

	private IEnumerator InteractionJumpProgress(GameSceneContentInteractionJump pJump)
	{
		yield return StartCoroutine(MoveContactPointY(pJump.mJumpTopPosY, true));
		yield return StartCoroutine(MoveContactPointY(pJump.mJumpFallPosY, false));
		InteractionFallProgress();
	}

	// moves the height at 30 units a second, easing out going up and in coming down
	private IEnumerator MoveContactPointY(float pToY, bool pEaseOut)
	{
		float fromY = mContactPointY;
		// Takes |distance| / 30 seconds: going from 0 to 6 takes 0.2 s. With no distance, the loop
		// is skipped and the height is simply set.
		float duration = Mathf.Abs(pToY - fromY) / 30f;
		float time = 0;
		while(time < duration)
		{
			time += Time.deltaTime;
			float t = Mathf.Clamp01(time / duration);
			// Going up uses 1 - (1 - t)², which slows near the top. Coming down uses t², which
			// speeds up toward the ground.
			t = pEaseOut ? 1 - (1 - t) * (1 - t) : t * t;
			mContactPointY = Mathf.Clamp(Mathf.Lerp(fromY, pToY, t), 0, 100);
			yield return null;
		}
		mContactPointY = Mathf.Clamp(pToY, 0, 100);
	}

	private void InteractionFallProgress()
	{
		StopCoroutine("InteractionJumpProgress");
		mIsJumpUpLimit = false;
		mIsInteractionJumpUp = false;
		mIsJumpUp = false;
		ShowShadow(true);
		// After the finish, the flags are still cleared, but speed and animation are left to
		// FinishProgress.
		if(mIsFinished)
		{
			return;
		}
		mTempSpeed = mMaxSpeed;
		PlayAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		if(mAnimController != null)
		{
			mAnimController.SetCharacterAnimSpeed(GameCharacterAnimType.Race_Jump, 1);
		}
	}

	/// <summary>
	/// Past the end line: slow down, stop, then cheer or sulk by the place it crossed in
	/// (behind the pony when the pony is further down the track, and behind each rival already over the line).
	/// </summary>
	private IEnumerator FinishProgress()
	{
		// The place starts at 1 if the player is ahead along the root's forward direction, and
		// adds one for each other AI already finished. Example: player ahead and one rival
		// finished gives 2, so this AI loses. Only 0 wins.
		int tmpPlace = Vector3.Dot(GameObject.FindWithTag("Player").transform.position - transform.position, mAiRootTrans.forward) > 0 ? 1 : 0;
		foreach(GameAIPlayerController t in FindObjectsOfType<GameAIPlayerController>())
		{
			if(t != this && t.mIsFinished)
			{
				tmpPlace++;
			}
		}
		mIsLimitSpeed = false;
		// Update returns early once mIsFinished is set, so this target of 0 stays. FixedUpdate
		// eases the speed down, and below 0.6 the AI stops running.
		mTempSpeed = 0;
		while(mSpeedValue > 0.6f)
		{
			yield return null;
		}
		mIsRunning = false;

		if(mAnimController == null)
		{
			yield break;
		}
		if(tmpPlace == 0)
		{
			mAnimController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Race_WinLoop, true, AnimListPlayMode.OneByOneCycle);
		}
		else
		{
			mAnimController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Lose, GameCharacterAnimType.Common_Idle, true, AnimListPlayMode.RandomList);
		}
	}

	#endregion
}
