/*
 * Moves the scene character toward a point using a state machine driven by Update. MoveToTarget
 * clamps the target, turns the character and sets StartMove. Update then picks walk or run, steps
 * a CharacterController each frame until arrival, overshoot or a collision, and hands control back
 * to the idle animation player. Start must run before MoveToTarget, because it fetches the root
 * and character transforms, the controller and the bound object used for clamping.
 * WaitForMoveToTarget lets a coroutine wait until the state returns to Idle.
 */
using UnityEngine;
using System.Collections;
using RenreRia.GlobalCommon;

/// <summary>
/// Pairs the looping clips played for walking and for running.
/// </summary>
public class GameCharacterWalkAnimData
{
	public GameCharacterWalkAnimData(TallenorRoleIdleAnimData pCharacterWalk, TallenorRoleIdleAnimData pCharacterRun)
	{
		animCharacterWalk = pCharacterWalk;
		animCharacterRun = pCharacterRun;
	}
	
	public	TallenorRoleIdleAnimData	animCharacterWalk;
	public	TallenorRoleIdleAnimData	animCharacterRun;
}

public class GameWalkController : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		// Fields left null fall back to the shared main controller's scene character; the
		// CharacterController is always read from the root, so the root is what gets moved.
		if(mCharacterRootTrans == null)
		{
			mCharacterRootTrans = GameMainController.SharedController.SceneCharacterRootTrans;
		}
		
		if(mCharacterTrans == null)
		{
			mCharacterTrans = GameMainController.SharedController.SceneCharacterTrans;
		}
		
		if(mCharacterAnimationPlayer == null)
		{
			mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
		}
		
		mCharacterController = mCharacterRootTrans.GetComponent<CharacterController>();
		
		// The tagged bound object's z position caps how far along z a target may lie.
		mBoundColliderObject = GameObject.FindWithTag("Feed_Bound");
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(mMoveStatus)
		{
		case MoveStatus.StartMove:
			mAnimMove = animData.animCharacterWalk;
			mMoveSpeed = walkSpeed;
			
			float dist = Vector3.Distance(mCharacterRootTrans.position, mTargetPosition);

			//角色没有移动位置
			if(dist < 0.01f)
			{
				// A target closer than 0.01 returns to Idle without playing any clip.
				this.mMoveStatus = MoveStatus.Idle;
				break;
			}

			// Walk time decides the gait. With walkSpeed 0.95, a distance of 6 gives about 6.3
			// seconds, which is over 6, so the character runs at 2.0 and takes 3 seconds. The
			// switch happens beyond about 5.7 units.
			mMoveTotalTime = dist/ walkSpeed;
			//超过一定的时间， 让角色用跑的速度
			if(mMoveTotalTime > 6)
			{
				mAnimMove = animData.animCharacterRun;
				mMoveSpeed = runSpeed;
				mMoveTotalTime = dist/ runSpeed;
			}
			
			mMoveDirection = mTargetPosition - mCharacterRootTrans.position;
			mMoveDirection.Normalize();
			
			GameGlobalDefs.PlayCharacterAnimationLoop(mAnimMove,1f);
			
			// Clears any collision flag from earlier so that only hits during this move stop it.
			this.mColliderHit = false;
			this.mMoveStatus = MoveStatus.Moving;
			
			break;
			
		case MoveStatus.Moving:
			// Move raises OnControllerColliderHit for this frame's contacts, so the collision
			// check below sees them in the same frame.
			mCharacterController.Move(mMoveDirection * Time.deltaTime * mMoveSpeed );
			
			//角色到达目的地
			if(Vector3.SqrMagnitude(mTargetPosition - mCharacterRootTrans.position) < 0.001f 
				|| Vector3.Dot(mTargetPosition - mCharacterRootTrans.position, mMoveDirection) <= 0f )
			{
				// A non-positive dot product with the starting direction means this step carried
				// the character past the target.
				this.mMoveStatus = MoveStatus.MoveEnd;
			}

			//角色碰撞后，立刻停止移动
			if(this.mColliderHit)
			{
				this.mMoveStatus = MoveStatus.MoveEnd;
			}
			
			break;
			
		case MoveStatus.MoveEnd:
			if(!mColliderHit)
			{
				// Snaps onto the exact target to absorb overshoot; after a collision the target
				// already equals the stop point.
				mCharacterRootTrans.position = this.mTargetPosition;
			}
			
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
			
			this.mColliderHit = false;
			this.mMoveStatus = MoveStatus.Idle;
			
			break;

		// Reached through StopMove(false); it ends like MoveEnd but leaves the character where it
		// is.
		case MoveStatus.MoveBreak:
			mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
			
			this.mColliderHit = false;
			this.mMoveStatus = MoveStatus.Idle;
			
			break;
		}
	}
	
	private enum MoveStatus
	{
		Idle = 0,
		StartMove,
		Moving,
		MoveEnd,
		MoveBreak,
	}
	
	public float 			walkSpeed = 0.95f;
	public float	 		runSpeed = 2.0f;
	
	private	Transform		mCharacterRootTrans;
	private	Transform		mCharacterTrans;
	
	private Vector3 		mTargetPosition = Vector3.zero;
	private	TallenorRoleIdleAnimationPlayer		mCharacterAnimationPlayer;
	
	private	float			mAnimWalkToIdleDuration;
	private	float			mAnimRunToIdleDuration;
	
	private	bool			mIsMoving = false;
	
	private	float			mMoveTotalTime;
	private	float			mPassedTime;
	
	private	Vector3			mMoveDirection;
	private	TallenorRoleIdleAnimData mAnimMove;
	
	private	float			mMoveSpeed = 0f;
	
	//角色是否碰撞了桌子或者食物
	private	bool			mColliderHit = false;
	
	private		GameWalkController.MoveStatus mMoveStatus = GameWalkController.MoveStatus.Idle;

	private	CharacterController	mCharacterController;

	private	GameObject		mBoundColliderObject;
	
	public		GameCharacterWalkAnimData		animData;

	public	void	MoveToTarget(Vector3 pTarget)
	{
		this.mTargetPosition = pTarget;
		mTargetPosition.y = this.mCharacterRootTrans.position.y;
		// Keeps y at the root's height so motion stays horizontal, and caps z at the bound
		// object's z minus the controller radius so the capsule stops short of it.
		mTargetPosition.z = Mathf.Min(mTargetPosition.z , mBoundColliderObject.transform.position.z - this.mCharacterController.radius);
		this.CharacterLookAtTarget(this.mTargetPosition, true);
		this.mMoveStatus = MoveStatus.StartMove;
	}
	
	
	/// <summary>
	/// Starts a move and yields at each frame end until the state is Idle again, whether by
	/// arrival, break or collision.
	/// </summary>
	public		IEnumerator WaitForMoveToTarget(Vector3 pTarget)
	{
		this.MoveToTarget(pTarget);
		while(this.IsWalkingStatus)
		{
			yield return new WaitForEndOfFrame();
		}
	}


	/// <summary>
	/// Does nothing when already Idle. Passing true jumps straight to Idle and skips the MoveBreak
	/// step that re-enables the idle animation player.
	/// </summary>
	public	void	StopMove(bool pStopUpdates = false)
	{
		if(!this.IsWalkingStatus)
			return;
		
		if(pStopUpdates)
		{
			this.mMoveStatus = MoveStatus.Idle;
		}
		else
		{
			mMoveStatus = MoveStatus.MoveBreak;
		}
	}
	
	public bool IsWalkingStatus
	{
		get { return mMoveStatus != MoveStatus.Idle;}
	}
		
	private	void	CharacterLookAtTarget(Vector3 pTarget, bool pKeepY = true)
	{
		// The direction is measured from the character transform, but the rotation is tweened on
		// the root at 120 degrees per second. Targets almost on top of the character leave the
		// rotation unchanged.
		Vector3		lookAt = pTarget - mCharacterTrans.position;
		
		
		if(pKeepY)
		{
			lookAt.y = 0;
		}
		
		if(lookAt.sqrMagnitude < 0.001f)
			return ;
			
		lookAt.Normalize();
		Quaternion	lookAtRotation = Quaternion.LookRotation(lookAt);
		iTween.RotateTo(mCharacterRootTrans.gameObject, iTween.Hash("rotation",lookAtRotation.eulerAngles , "speed",120f));
	}
	
	private	void	OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Hits on the collider named feed_floor or on objects tagged FeedIndoor_Food are ignored;
		// any other hit stops the move where the character stands.
		if(hit.collider.name != "feed_floor" 
			&& hit.collider.tag != "FeedIndoor_Food")
		{
			mColliderHit = true;
			mTargetPosition = mCharacterRootTrans.position;
		}
	}
}
