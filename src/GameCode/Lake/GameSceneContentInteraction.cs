/*
 * Base class for scene interactions that run as coroutines. A subclass supplies
 * ProcessInteraction. TriggerInteraction wraps it between the mIsProcessing flags and then calls
 * onInteractionFinished with the interrupted flag. A GameSceneContentInteractionArea feeds enter
 * and exit events into mIsInTriggerArea. InterruptInteraction only raises mWantInterrputed; the
 * subclass coroutine has to act on it and set mIsInterrupted.
 */
using UnityEngine;
using System.Collections;

public abstract class GameSceneContentInteraction : MonoBehaviour {
	
	public Transform targetTrans;
	public Transform targetChildTrans;
	
	public GameSceneInteractTriggerType triggerType = GameSceneInteractTriggerType.InArea;
	public GameSceneContentInteractionArea triggerArea;
	public Vector3 triggerRelativePosition = Vector3.zero;
	
	bool mIsInTriggerArea;
	
	bool mIsProcessing;
	protected bool mWantInterrputed = false;
	protected bool mIsInterrupted = false;
	
	public System.Action<GameSceneContentInteraction,bool> onInteractionFinished;
	
	#region Property
	public bool IsTriggerLocationReached{
		get{
			// triggerType is tested as bit flags. With the InArea bit set, collider tracking
			// decides. Otherwise targetTrans must sit at the area-relative point, checked with
			// Unity's approximate Vector3 equality.
			if((triggerType & GameSceneInteractTriggerType.InArea)==GameSceneInteractTriggerType.InArea){
				return mIsInTriggerArea;
			}else{
				return targetTrans.position==triggerArea.transform.TransformPoint(triggerRelativePosition);
			}
		}
	}
	
	public virtual Vector3 TargetTriggerPosition{
		get{
			// With the ReachLocation bit set, the target is the offset point in the area's space;
			// otherwise it is the area's origin.
			if((triggerType & GameSceneInteractTriggerType.ReachLocation)==GameSceneInteractTriggerType.ReachLocation)
				return triggerArea.transform.TransformPoint(triggerRelativePosition);
			else
				return triggerArea.transform.position;
		}
	}
	#endregion
	
	public void TriggerInteraction(){
		StartCoroutine(LaunchInteraction());
	}
	
	public void InterruptInteraction(){
		// An interrupt is requested only while processing, and only once per run.
		if(mIsProcessing && !mWantInterrputed && !mIsInterrupted){
			mWantInterrputed = true;
		}	
	}
	
	IEnumerator LaunchInteraction(){
		// Cleared at the start so that an earlier run's interruption is not reported again.
		mIsInterrupted = false;
		
		mIsProcessing = true;
		yield return StartCoroutine(ProcessInteraction());
		mIsProcessing = false;
		
		if(onInteractionFinished!=null){
			onInteractionFinished(this,mIsInterrupted);
		}
	}
	
	
	protected abstract IEnumerator ProcessInteraction();
	
	#region TriggerArea
	public virtual void OnTriggerAreaEnter(){
		mIsInTriggerArea = true;
	}
	
	public virtual void OnTriggerAreaExit(){
		mIsInTriggerArea = false;
	} 
	#endregion
	
	#region Resource
	public virtual void CleanRes(){
		
	} 
	#endregion
}
