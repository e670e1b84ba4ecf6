/// <summary>
/// Kind of a building on the main map.
/// </summary>
public enum GameBuildingType
{
	None = 0,
}
