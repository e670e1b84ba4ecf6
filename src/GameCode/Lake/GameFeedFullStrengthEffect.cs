/*
 * A one-shot burst effect with two wind sprites and two light sprites, started from Start as two
 * parallel coroutines. Each wind sprite snaps to its start scale, then grows to its target scale
 * while fading to zero alpha over windTweenerTime. Each light sprite spins by a set Euler amount
 * at a linear rate while fading out over lightTweenerTime.
 */
using UnityEngine;
using System.Collections;

public class GameFeedFullStrengthEffect : MonoBehaviour {
	public Transform wind01;
	public float wind01FromScale;
	public float wind01ToScale;
	
	public Transform wind02;
	public float wind02FromScale;
	public float wind02ToScale;
	
	public float windTweenerTime;
	
	public Transform light01;
	public Vector3 light01AddEluerAngles;
	
	public Transform light02;
	public Vector3 light02AddEluerAngles;
	
	public float lightTweenerTime;

	
	void Start () {
		StartCoroutine(PlayWindEffect());
		StartCoroutine(PlayLightEffect());
	}
	
	void Update () {
	
	}
	
	IEnumerator PlayWindEffect(){
		// The scale is set before ScaleTo so that each play begins from wind01FromScale, whatever
		// scale the object was left at.
		wind01.localScale = Vector3.one*wind01FromScale;
		iTween.ScaleTo(wind01.gameObject, Vector3.one*wind01ToScale, windTweenerTime);
		iTween.FadeTo(wind01.gameObject, 0, windTweenerTime);
		
		wind02.localScale = Vector3.one*wind02FromScale;
		iTween.ScaleTo(wind02.gameObject, Vector3.one*wind02ToScale, windTweenerTime);
		iTween.FadeTo(wind02.gameObject, 0, windTweenerTime);
		
		
		yield return new WaitForSeconds(windTweenerTime);
		
	}
	
	IEnumerator PlayLightEffect(){
		
		// RotateAdd adds to the current rotation instead of setting an absolute angle. The linear
		// ease keeps the spin speed even while the sprite fades.
		iTween.RotateAdd(light01.gameObject,iTween.Hash("amount",light01AddEluerAngles, "time",lightTweenerTime, "easetype", iTween.EaseType.linear));
		iTween.FadeTo(light01.gameObject, 0, lightTweenerTime);
		
		iTween.RotateAdd(light02.gameObject,iTween.Hash("amount",light02AddEluerAngles, "time",lightTweenerTime, "easetype", iTween.EaseType.linear));
		iTween.FadeTo(light02.gameObject, 0, lightTweenerTime);
		
		yield return new WaitForSeconds(lightTweenerTime);
		
	}
}
