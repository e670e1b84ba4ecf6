/*
 * Spins the object about its local up axis at speed degrees per second while iTween shrinks it to
 * zero scale over showTimes seconds; then the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameScaleEffect : MonoBehaviour 
{
	public float speed = 270f;

	public float showTimes = 1.0f;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(AutoDisappear());
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(Vector3.up, Time.deltaTime * speed);
	}

	private IEnumerator AutoDisappear()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", showTimes, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds(showTimes);
		// The wait matches the tween time, so the object is removed once it has shrunk to zero.
		Destroy(gameObject);
	}
}
