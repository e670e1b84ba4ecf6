/*
 * Forwards trigger enter and exit events from this collider to the linked interaction. The forward
 * happens only when the other collider's transform is exactly the interaction's targetTrans; a
 * child collider of the target does not count.
 */
using UnityEngine;

public class GameSceneContentInteractionArea : MonoBehaviour {
	public GameSceneContentInteraction contentInteraction;
	
	void OnTriggerEnter(Collider pCollider){
		if(contentInteraction == null) return;
		
		if(pCollider.transform != contentInteraction.targetTrans) return;
		
		contentInteraction.OnTriggerAreaEnter();
		
	}
	
	void OnTriggerExit(Collider pCollider){
		if(contentInteraction == null) return;
		
		if(pCollider.transform != contentInteraction.targetTrans) return;
		
		contentInteraction.OnTriggerAreaExit();		
	}
}
