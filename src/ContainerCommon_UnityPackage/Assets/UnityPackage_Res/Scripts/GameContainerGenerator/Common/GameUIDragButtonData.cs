using UnityEngine;

/// <summary>
/// Container button data.
/// </summary>
public class GameUIDragButtonData 
{
	/// <summary>
	/// Name and style are fixed here; the style's itemSpriteName becomes the icon sprite when
	/// assigned through GameUIDragButton.ItemData.
	/// </summary>
	public GameUIDragButtonData(string pName, GameUIDragButtonStyleData pStyleData)
	{
		Name = pName;
		UIStyleData = pStyleData;
	}

	public string Name {get;private set;}
	public GameUIDragButtonStyleData UIStyleData {get;private set;}
}

/// <summary>
/// container button style data.
/// </summary>
public class GameUIDragButtonStyleData
{
	public string itemSpriteName;
	public GameUIDragButtonStyleData(string pItemSpriteName)
	{
		itemSpriteName = pItemSpriteName;
	}
}
