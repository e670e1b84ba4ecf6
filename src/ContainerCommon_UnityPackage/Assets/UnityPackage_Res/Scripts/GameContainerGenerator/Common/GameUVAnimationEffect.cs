/*
 * Scrolls the renderer's main texture horizontally for playTime seconds after delayTime; a
 * coroutine toggles the flag that Update checks.
 */
using UnityEngine;
using System.Collections;

public class GameUVAnimationEffect : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(StartChangeUV());
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mShouldChangeUV)
		{
			UpdateUvEffect();
		}
	}
	
	public	float 	uvChangeSpeed = 1.0f;
	public	float	playTime = 1.0f;
	public	float	delayTime = 0.0f;

	private		bool	mShouldChangeUV = false;
	
	private IEnumerator StartChangeUV()
	{
		if(delayTime > 0)
		{
			yield return new WaitForSeconds(delayTime);
		}
		
		mShouldChangeUV = true;
		// With playTime 0 or less, the flag is cleared in the same frame it is set, so nothing
		// scrolls.
		if(playTime > 0)
		{
			yield return new WaitForSeconds(playTime);
		}
		mShouldChangeUV = false;
	}
	
	private void UpdateUvEffect()
	{
		Vector2 textureOffset = this.GetComponent<Renderer>().material.mainTextureOffset;
		
		float newUvV = textureOffset.x - Time.deltaTime * uvChangeSpeed;
		// Wraps to 1 once the value drops below zero. For example, an offset of 0.01 with
		// deltaTime 0.02 and speed 1 gives -0.01, which becomes 1. The vertical offset is reset to
		// 0.
		if(newUvV < 0)
		{
			newUvV = 1.0f;
		}
		
		textureOffset = new Vector2(newUvV, 0);
		
		this.GetComponent<Renderer>().material.mainTextureOffset = textureOffset;
		
	
	}
}
