/// <summary>
/// Ids of the game scenes. The names are part of saved keys ("<SceneId>_<Gesture>"), so keep them.
/// </summary>
public enum GameSceneId
{
	Non = 0,			// no scene (before the first one)
	Main,				// cover page and 3D map
	Dressup,
	Race,
	FeedIndoor,
	FeedOutdoor,
	Photo,
	Store,
	Hospital,
	Shower,
}
