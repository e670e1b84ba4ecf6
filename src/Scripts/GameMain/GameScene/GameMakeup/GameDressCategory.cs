/// <summary>
/// Main steps of the dress scene.
/// </summary>
public enum GameDressMainCategory
{
	Dressup,
}

/// <summary>
/// Sub categories of a dress step (GameData.DressUISubCategoryInfos).
/// </summary>
public enum GameDressSubCategory
{
	Skin,
	Dress,
	Hair,
	Tail,
	Shoes,
	Wing,
	Horn,
	Accessories,
	Eyecolor,
	Eyelash,
	Eyeshadow,
	Tattoo,
}
