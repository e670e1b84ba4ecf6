/*
 * Plays a rewarded video through the shared ad controller. When the video reports success, it
 * plays a two-second particle and sound effect built from a prefab under this object. Any particle
 * system already under the object is stopped and destroyed first, so repeated unlocks do not stack
 * effects.
 */
using UnityEngine;
using System.Collections;
using TallenorPlay;

public class GameUnlockItemController : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public 	GameObject	unlockEffectObjectPrefab;
	
	public IEnumerator ShowRewardAdsUnlockItem(System.Action<bool> pAction = null)
	{
		yield return StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo((pResult)=>{
			if(pResult)
			{
				// The effect runs as its own coroutine, so pAction receives the result without
				// waiting for the effect to finish.
				StartCoroutine(this.ShowUnlockEffect());
			}
			if(pAction != null)
			{
				pAction(pResult);
			}
		}));
	}
	
	private	IEnumerator	ShowUnlockEffect()
	{
		
		if(unlockEffectObjectPrefab == null)
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
			yield break;
		}
		
		ParticleSystem	effectCache = this.gameObject.GetComponentInChildren<ParticleSystem>();
		if(effectCache != null)
		{
			effectCache.Stop();
			if(effectCache.GetComponent<AudioSource>() != null)
			{
				effectCache.GetComponent<AudioSource>().Stop();
			}
			GameObject.Destroy(effectCache.gameObject) ;
		}
		
		GameObject effect = (GameObject)GameObject.Instantiate(unlockEffectObjectPrefab);
		if(effect != null)
		{
			// Parents the effect to this object with an identity local transform so it sits on the
			// item.
			effect.transform.parent = this.transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localRotation = Quaternion.identity;
			effect.transform.localScale = Vector3.one;
		}
		
		ParticleSystem	unlockEffect = (effect != null) ? effect.GetComponentInChildren<ParticleSystem>() : null;
		if(unlockEffect == null)
		{
			Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
			yield break;
		}
		

		// Sound plays only when music is enabled; the particles play either way.
		if(GameMainController.SharedController.MusicIsOn &&  unlockEffect.GetComponent<AudioSource>() != null)
		{
				unlockEffect.GetComponent<AudioSource>().Play();
		}
		unlockEffect.Play();
		
		yield return new WaitForSeconds(2.0f);

		unlockEffect.Stop();
		if(unlockEffect.GetComponent<AudioSource>() != null)
		{
				unlockEffect.GetComponent<AudioSource>().Stop();
		}
			
		GameObject.Destroy(unlockEffect.gameObject);
	}
}
