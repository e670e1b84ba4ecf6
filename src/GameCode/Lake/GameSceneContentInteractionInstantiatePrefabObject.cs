/*
 * An interaction that loads one prefab from Resources, picked at random, places it under the
 * trigger area and destroys it after objectDuration seconds. The coroutine ends in the same frame
 * it starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneContentInteractionInstantiatePrefabObject : GameSceneContentInteraction {
	public float objectDuration = 5f;
	public string[] objectResNames;
	
	protected override IEnumerator ProcessInteraction ()
	{
		if(objectResNames == null || objectResNames.Length == 0){
			yield break;
		}
		
		// The integer Random.Range excludes its upper bound, so the index stays within 0 to
		// Length-1.
		Object resObj = Resources.Load(objectResNames[Random.Range(0, objectResNames.Length)],typeof(GameObject));
		GameObject go = Object.Instantiate(resObj) as GameObject;
		if(go!=null){
			Transform tra = go.transform;
			// The local transform is saved before reparenting and restored after it, so the
			// prefab's authored offsets become relative to the trigger area.
			Vector3 originLocalPos = tra.localPosition;
			Quaternion originLocalRotation = tra.localRotation;
			Vector3 originLocalScale = tra.localScale;
			
			tra.parent = triggerArea.transform;
			
			tra.localPosition = originLocalPos;
			tra.localRotation = originLocalRotation;
			tra.localScale = originLocalScale;
			
			
			Object.Destroy(go, objectDuration);
		}
		
		yield break;
	}
}
