using UnityEngine;
using System.Collections;

/// <summary>
/// UI fly-in effect of the race results: a copy of the effect target flies (and scales) from its place to the
/// end target in durationTime, then goes away.
/// </summary>
public class GameUIEffectController : MonoBehaviour {

	public float durationTime = 0.6f;

	//the object that flies; the first child when not set
	public GameObject effectTarget;
	//where it lands
	public Transform endTarget;

	public Vector3 fromScale = Vector3.one;
	public Vector3 toScale = Vector3.one * 0.5f;

	void Start ()
	{
		if(effectTarget == null && transform.childCount > 0)
		{
			effectTarget = transform.GetChild(0).gameObject;
		}
		if(effectTarget != null)
		{
			effectTarget.SetActive(false);
		}
	}

	/// <summary>
	/// Plays one fly-in.
	/// </summary>
	public void PlayTargetEffect()
	{
		if(effectTarget == null)
		{
			return;
		}
		StartCoroutine(PlayEffect());
	}

	private IEnumerator PlayEffect()
	{
		GameObject effectObj = Instantiate(effectTarget) as GameObject;
		Transform effectTrans = effectObj.transform;
		effectTrans.parent = effectTarget.transform.parent;
		effectTrans.localRotation = effectTarget.transform.localRotation;

		Vector3 fromPos = effectTarget.transform.position;
		Vector3 toPos = endTarget != null ? endTarget.position : fromPos;
		effectTrans.position = fromPos;
		effectTrans.localScale = fromScale;
		effectObj.SetActive(true);

		float time = 0;
		while(time < durationTime)
		{
			time += Time.deltaTime;
			float t = durationTime > 0 ? Mathf.Clamp01(time / durationTime) : 1;
			//ease in: slow start, fast landing
			float easeT = t * t;
			effectTrans.position = Vector3.Lerp(fromPos, toPos, easeT);
			effectTrans.localScale = Vector3.Lerp(fromScale, toScale, easeT);
			yield return null;
		}
		effectTrans.position = toPos;
		Destroy(effectObj);
	}
}
