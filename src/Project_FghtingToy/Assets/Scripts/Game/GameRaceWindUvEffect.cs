using UnityEngine;

public class GameRaceWindUvEffect : MonoBehaviour {
	//in order to show special effect or not 
	public bool mIsShouldChangeUv=true;
	//the uv offset speed changing
	public float mUvChangeSpeed=1f;
	
	// Update is called once per frame
	void Update () {
		if(mIsShouldChangeUv)
		{
			ChangeUvEffect();
		}
	}

	/// <summary>
	/// 改变当前材质的Uv值以产生移动效果
	/// </summary>
	private void ChangeUvEffect()
	{
		//UV位移
		Vector2 pTargetVec2=GetComponent<Renderer>().material.mainTextureOffset;
		// x moves down by mUvChangeSpeed per second and wraps from below 0 back to 1; y is always
		// reset to 0.
		float pTargetValue=pTargetVec2.x-Time.deltaTime*mUvChangeSpeed;
		if(pTargetValue<0)
		{
			pTargetValue=1;
		}
		pTargetVec2=new Vector2(pTargetValue,0);
		GetComponent<Renderer>().material.mainTextureOffset=pTargetVec2;
	}
	
}
