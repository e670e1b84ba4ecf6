/// <summary>
/// Store products of the game. GamePluginManager turns each into its store bundle id.
/// </summary>
public enum GameStoreProductId
{
	Unlock_All,
	RemoveAds,
	Dresses,
	SceneLimitation_Feed,
	SceneLimitation_Hospital,
	SceneLimitation_Photo,
	SceneLimitation_Shower,
}
