/*
 * Animates a speed-line material. While mIsUvShouldChange is set, Update scrolls the texture
 * offset leftward, wrapping it to 1, and eases the colour toward the chosen entry of mStoredColrs.
 * While the flag is clear, the offset eases back to 0 and the colour fades toward
 * mSpeedLineHideColor. Start must run before any colour call, because it picks the colour property
 * the material has and takes the first stored colour as the target, so mStoredColrs needs at least
 * one entry.
 */
using UnityEngine;

public class GameRaceSpeedLineController : MonoBehaviour {

	public float mUvChangeSpeed=1f;
	public bool mIsUvShouldChange;
	public Color mSpeedLineHideColor;
	public Color[] mStoredColrs;

	private string[] mCollectColorPropertyNames;
	private string mColorPropertyName;
	private Color mCurShowColor;
	// Use this for initialization
	void Start () {
		mCollectColorPropertyNames=new string[]{"_MainColor","_TintColor"};
		mColorPropertyName=GetColorPropertyNameId();
		mCurShowColor=mStoredColrs[0];
	}

	void Update()
	{
		if(mIsUvShouldChange)
		{
			ChangeUv();
		}
		else
		{
			ClearUvAlpha();
		}
	}

	public void StartOrStopUvChange(bool pIsChange)
	{
		mIsUvShouldChange=pIsChange;
	}
	public void SetUvChangeSpeed(float pValue)
	{
		mUvChangeSpeed=pValue;
	}

	public void SetCurUseColor(int pTempIndex)
	{
		mCurShowColor=mStoredColrs[pTempIndex];
		// With no known colour property, the target still changes but the material is left alone.
		if(mColorPropertyName==string.Empty)
		{
			return;
		}
		// Snaps to the hide colour so that the following ChangeUv frames fade in from it to the
		// new target.
		SetMaterialColor(mSpeedLineHideColor);
	}

	private void ChangeUv()
	{
		//UV位移
		Vector2 pTargetVec2=GetComponent<Renderer>().material.mainTextureOffset;
		float pTargetValue=pTargetVec2.x-Time.deltaTime*mUvChangeSpeed;
		// Example: an offset of 0.01, speed 1 and a 0.02 s frame give -0.01, which wraps to 1.
		if(pTargetValue<0)
		{
			pTargetValue=1;
		}
		pTargetVec2=new Vector2(pTargetValue,0);
		GetComponent<Renderer>().material.mainTextureOffset=pTargetVec2;
		//整体颜色变化
		Color pResultColor=Color.Lerp(GetMaterialColor(),mCurShowColor,Time.deltaTime*10);
		SetMaterialColor(pResultColor);
	}

	/// <summary>
	/// Clears the u vand alpha.
	/// </summary>
	private void ClearUvAlpha()
	{
		//clear channel rgba
		
		Vector2 pTargetVec2=GetComponent<Renderer>().material.mainTextureOffset;
		float pTargetValue=pTargetVec2.x;
		pTargetValue=Mathf.Lerp(pTargetValue,0,Time.deltaTime*mUvChangeSpeed);
		pTargetVec2=new Vector2(pTargetValue,0);
		GetComponent<Renderer>().material.mainTextureOffset=pTargetVec2;
		
		//整体颜色变化
		Color pResultColor=Color.Lerp(GetMaterialColor(),mSpeedLineHideColor,Time.deltaTime*mUvChangeSpeed*10);
		SetMaterialColor(pResultColor);
	}

	/// <summary>
	/// Sets the material color.
	/// </summary>
	/// <param name="pTempColor">P temp color.</param>
	private void SetMaterialColor(Color pTempColor)
	{
		if(mColorPropertyName==string.Empty)
		{
			return;
		}
		GetComponent<Renderer>().material.SetColor(mColorPropertyName,pTempColor);
	}

	/// <summary>
	/// Gets the color of the material.
	/// </summary>
	/// <returns>The material color.</returns>
	private Color GetMaterialColor()
	{
		return GetComponent<Renderer>().material.GetColor(mColorPropertyName);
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
			if(GetComponent<Renderer>().material.HasProperty(pTempStr))
			{
				// Later matches overwrite earlier ones, so "_TintColor" wins when the material has
				// both; the result is empty when it has neither.
				pTempResult=pTempStr;
			}
		}
		return pTempResult;
	}

}
