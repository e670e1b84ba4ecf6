/// <summary>
/// Ids of the game's UI buttons, set on the buttons in the prefabs.
/// </summary>
public enum GameButtonId
{
	None = 0,

	// common
	Common_Home,
	Common_Map,
	Common_Store,
	Common_Music,
	Common_Back,
	Common_Next,
	Common_Effect,
	Common_Shoot,

	// cover page
	Main_Start,
	Main_ForParents,
	Main_TermsOfuse,
	Main_Facebook,

	// 2D map
	Map_Dressup,
	Map_Feed,
	Map_Race,
	Map_Photo,
	Map_Store,
	Map_Hospital,

	// scene lock
	SceneLock_LeftTime,
	SceneLock_UnlockIt,

	// store
	Store_Close,
	Store_Shop,
	Store_Restore,
	Store_GodMode,
	Store_Preview_Buy,
	Store_Mini_BuySucceed,

	// feed
	Feed_Gift,
	Feed_Prompt,
	Scene_Race,
	Scene_Fly,

	// race
	Race_Pause,
	Race_Restart,
	Race_Continue,
	Race_Back,
	Race_Next,
	Race_Faster,
	Race_Jump,
	Race_ChangeCamera,

	// hospital
	Hospital_CloseCheckList,

	// photo
	Photo_CameraSwitch,
	Photo_ImageAlbum,
	Photo_ModeSwitch,
	Photo_ImagePrev,
	Photo_ImageNext,

	// rate and feedback popup
	Gutaus_Point,
	Gutaus_Close,
	Gutaus_FeedBack,
	Gutaus_GoGutaus,
	FeedBack_Close,
}

/// <summary>
/// A UI button that carries a game button id.
/// </summary>
public interface IGameUIButtonIdentifier
{
	GameButtonId ButtonId { get; }
}
