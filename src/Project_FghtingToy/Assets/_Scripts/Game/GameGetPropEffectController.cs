/*
 * Animates a pickup effect on a target object, which is this object by default. PlayEffct starts
 * separate timed coroutines for colour, scale and Euler rotation. Each is enabled by its own flag
 * and lerps from a from-value to a to-value over its duration. With ColorAutoChange set, Start
 * also launches an endless colour cycle in Loop or PingPong fashion. Start caches the target's
 * transform and its renderer's material instance, so it must run before PlayEffct or
 * StopChangeEffect. StopChangeEffect halts every running coroutine, including the automatic cycle,
 * and makes the colour fully transparent.
 */
using UnityEngine;
using System.Collections;

public class GameGetPropEffectController : MonoBehaviour {


	public float ColorChangeDuration=1f;
	public Color fromColor=Color.white;
	public Color toColor=Color.white;


	public float ScaleChangeDuration=1f;
	public Vector3 fromScale=Vector3.one;
	public Vector3 toScale=Vector3.one;

	public float EularChangeDuration=1f;
	public Vector3 fromEurlarAngle=Vector3.zero;
	public Vector3 toEurlarAngle=Vector3.zero;

	//target gameobject
	public GameObject targetGameObject;

	public bool ColorChangeFunction;
	public bool ColorAutoChange;
	/// <summary>
	/// Read by ChangeColorAuto: Loop and PingPong animate, and any other mode holds fromColor.
	/// </summary>
	public WrapMode changeWrapMode;

	public bool ScaleChangeFunction;

	public bool EularChangeFunction;


	private Transform mTargetTrans;
	private Material mTargetMaterial;

	private string[] mCollectColorPropertyNames;

	// Use this for initialization
	void Start () {
		mCollectColorPropertyNames=new string[]{"_MainColor","_TintColor"};
		if(targetGameObject==null)
		{
			targetGameObject=gameObject;
		}
		mTargetTrans=targetGameObject.transform;
		// Renderer.material gives this renderer its own material instance, so colour changes do
		// not affect other objects sharing the asset.
		mTargetMaterial=targetGameObject.GetComponent<Renderer>().material;
		if(ColorAutoChange)
		{
			StartCoroutine(ChangeColorAuto());
		}
	}

	/// <summary>
	/// 播放此组件酒加载到组件上的特效
	/// </summary>
	/// <param name="pIsForward">If set to <c>true</c> p is forward.</param>
	public void PlayEffct (bool pIsForward=true)
	{
		if(ColorChangeFunction)
		{
			StartCoroutine(ChangColor());
		}
		if(ScaleChangeFunction)
		{
			StartCoroutine(ChangeScale());
		}
		if(EularChangeFunction)
		{
			StartCoroutine(ChangeRotate());
		}
	}

	/// <summary>
	/// Stops the change effect.
	/// </summary>
	public void StopChangeEffect()
	{
		// Stopping all coroutines also ends ChangeColorAuto, even though ColorAutoChange stays
		// true.
		StopAllCoroutines();
		string pTempColorName=GetColorPropertyNameId();
		Color pTempColor=mTargetMaterial.GetColor(pTempColorName);
		// Keeps the current RGB and zeroes only the alpha.
		pTempColor.a=0f;
		mTargetMaterial.SetColor(pTempColorName,pTempColor);
	}

	/// <summary>
	/// Changs the color.
	/// </summary>
	/// <returns>The color.</returns>
	private IEnumerator ChangColor()
	{
		float pTime=Time.time+ColorChangeDuration;
		// A duration of 0 puts the end time at the current time, so the loop body never runs.
		bool pIsValide=pTime > Time.time;
		float pLerpValue=0;
		float pLerpSpeed=1/ColorChangeDuration;
		string pColorNameId=GetColorPropertyNameId();
		if(pColorNameId==string.Empty)
		{
			Debug.LogError("You must select a Shader which has a color property !");
			yield break;
		}

		while(pIsValide)
		{
			// The factor rises by 1/duration per second; with a 0.5 s duration it reaches 0.5
			// after 0.25 s. Color.Lerp clamps it, so a late frame past 1 still gives toColor.
			pLerpValue+=Time.deltaTime*pLerpSpeed;
			Color pTempColor = Color.Lerp(fromColor,toColor,pLerpValue);
			mTargetMaterial.SetColor(pColorNameId,pTempColor);

			yield return new WaitForEndOfFrame();
			pIsValide=pTime > Time.time;
		}
	}

	/// <summary>
	/// Automatics the change color.
	/// </summary>
	/// <returns>The change color auto.</returns>
	private IEnumerator ChangeColorAuto()
	{
		float pLerpValue=0;
		float pLerpSpeed=1/ColorChangeDuration;
		string pColorNameId=GetColorPropertyNameId();
		if(pColorNameId==string.Empty)
		{
			Debug.LogError("You must select a Shader which has a color property !");
			yield break;
		}
		float pChangeDir=1;

		// The flag is checked every frame, so clearing ColorAutoChange ends the cycle.
		while(ColorAutoChange)
		{
			if(changeWrapMode==WrapMode.Loop)
			{
				pLerpValue+=Time.deltaTime*pLerpSpeed*pChangeDir;
				// Loop mode jumps back to fromColor after reaching toColor.
				if(pLerpValue>1)
				{
					pLerpValue=0;
				}
			}
			else if(changeWrapMode==WrapMode.PingPong)
			{
				pLerpValue+=Time.deltaTime*pLerpSpeed*pChangeDir;
				// Ping-pong reverses at each end; the value can overshoot 0 or 1 by one frame's
				// step, which Color.Lerp clamps.
				if(pLerpValue>=1)
				{
					pChangeDir=-1;
				}
				else if(pLerpValue<=0)
				{
					pChangeDir=1;
				}
			}
			Color pTempColor = Color.Lerp(fromColor,toColor,pLerpValue);
			mTargetMaterial.SetColor(pColorNameId,pTempColor);

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Changs the scale.
	/// </summary>
	/// <returns>The scale.</returns>
	private IEnumerator ChangeScale()
	{
		float pTime=Time.time+ScaleChangeDuration;
		bool pIsValide=pTime > Time.time;
		float pLerpValue=0;
		float pLerpSpeed=1/ScaleChangeDuration;
		while(pIsValide)
		{
			pLerpValue+=Time.deltaTime*pLerpSpeed;
			Vector3 pTempVec3 = Vector3.Lerp(fromScale,toScale,pLerpValue);
			mTargetTrans.localScale=pTempVec3;

			yield return new WaitForEndOfFrame();
			pIsValide=pTime > Time.time;
		}
	}

	/// <summary>
	/// Changs the rotate.
	/// </summary>
	/// <returns>The rotate.</returns>
	private IEnumerator ChangeRotate()
	{
		float pTime=Time.time+EularChangeDuration;
		bool pIsValide=pTime > Time.time;
		float pLerpValue=0;
		float pLerpSpeed=1/EularChangeDuration;
		while(pIsValide)
		{
			pLerpValue+=Time.deltaTime*pLerpSpeed;
			Vector3 pTempVec3 = Vector3.Lerp(fromEurlarAngle,toEurlarAngle,pLerpValue);
			// Euler angles are lerped component by component, so going from 0 to 350 turns the
			// long way through 180 instead of 10 degrees back.
			mTargetTrans.localEulerAngles=pTempVec3;

			yield return new WaitForEndOfFrame();
			pIsValide=pTime > Time.time;
		}
	}

	/// <summary>
	/// Gets the color property name identifier.
	/// </summary>
	/// <returns>The color property name identifier.</returns>
	private string GetColorPropertyNameId()
	{
		string pTempResult=string.Empty;
		foreach(string pTempStr in mCollectColorPropertyNames)
		{
			if(mTargetMaterial.HasProperty(pTempStr))
			{
				// Later matches overwrite earlier ones, so "_TintColor" wins when the shader has
				// both; the result is empty when it has neither.
				pTempResult=pTempStr;
			}
		}
		return pTempResult;
	}

}
