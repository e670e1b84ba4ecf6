/*
 * A jump trigger that, when a collider tagged "Player" enters, hands itself to the shared race
 * manager. For a collider tagged "AIPlayer", it hands itself to the GameAIPlayerController found
 * in that collider's children.
 */
using UnityEngine;
using System.Collections;

public class GameSceneContentInteractionJump : MonoBehaviour {
	
	public float mPassSpeed = 1.2f;
	
	private GameRaceSceneManager mGameRaceController;
	
	public float mJumpTopPosY;
	public float mJumpFallPosY;
	public bool mIsLimitUse;
	void Start () {
		
		// If no shared race controller exists at Start, mGameRaceController stays null.
		if(GameRaceSceneManager.SharedRaceController != null)
		{
			mGameRaceController = GameRaceSceneManager.SharedRaceController;
		}
	}
	
	IEnumerator ProcessInteraction(){

		
		yield return new WaitForEndOfFrame();
	}
	
	void OnTriggerEnter(Collider pCollider){	
		// This returns the first GameSceneContentInteractionJump on this object, which is this
		// component when it is the only one.
		GameSceneContentInteractionJump contentInteraction = gameObject.GetComponent<GameSceneContentInteractionJump>();
		if(pCollider.tag == "Player")
		{
			mGameRaceController.InteractionJumpActive(contentInteraction);
		}
		else if(pCollider.tag == "AIPlayer")
		{
			pCollider.GetComponentInChildren<GameAIPlayerController>().InteractionJumpActive(contentInteraction);
		}
	}
}
