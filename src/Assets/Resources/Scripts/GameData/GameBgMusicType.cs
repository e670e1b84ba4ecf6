/// <summary>
/// Background music of each scene (GameData.BgMusicResourceName).
/// </summary>
public enum GameBgMusicType
{
	MainMap,
	Dressup,
	Feed,
	Play,
	Hospital,
	Race,
	Photo,
	Store,
	Spa,
}
