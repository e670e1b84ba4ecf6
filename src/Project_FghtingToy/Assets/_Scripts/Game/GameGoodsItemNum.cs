using UnityEngine;

public class GameGoodsItemNum : MonoBehaviour {


	public string mGoodsName;
	public int mProductPrice;


	public string mProductName="";
	//num label
	/// <summary>
	/// Inits the goods number.
	/// </summary>
	/// <param name="pValue">P value.</param>
	public void InitGoodsNum(int pValue)
	{
		// Shows pValue on the UILabel of this object; without one nothing happens.
		UILabel pNumLabel=transform.GetComponent<UILabel>();
		if(pNumLabel!=null)
		{
			pNumLabel.text=pValue.ToString();
		}
	}

}
