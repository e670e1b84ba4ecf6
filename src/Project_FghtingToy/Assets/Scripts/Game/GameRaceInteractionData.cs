/*
 * Relays trigger contacts to the code that handles an interaction. A "Player" collider sends
 * mInteractionType to the shared race scene manager, and an "AIPlayer" collider sends it to the
 * GameAIPlayerController found in that collider's hierarchy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameRaceInteractionData: MonoBehaviour {

	private GameRaceSceneManager mGameRaceController;

	public GameInteractionType mInteractionType;

	// Use this for initialization
	void Start () {
		if(GameRaceSceneManager.SharedRaceController!=null)
		{
			mGameRaceController=GameRaceSceneManager.SharedRaceController;
		}
	}

	private IEnumerator ProcessInteraction()
	{
		yield return new WaitForEndOfFrame();
	}

	void OnTriggerEnter(Collider pCollider)
	{
		if(pCollider.tag=="Player")
		{
			mGameRaceController.GetInteractionMessage(mInteractionType);
		}
		else if(pCollider.tag=="AIPlayer")
		{
			pCollider.GetComponentInChildren<GameAIPlayerController>().GetInteractionMessage(mInteractionType);
		}
	}
}
