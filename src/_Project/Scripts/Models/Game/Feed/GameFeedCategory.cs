/// <summary>
/// Feed items and interactions. The names are part of saved keys (remaining counts), so keep them.
/// </summary>
public enum GameFeedCategory
{
	Non = 0,			// no category
	None = Non,			// same as Non

	// food
	Grass,
	Water,
	Carrot,
	Icecream,
	Grape,
	Lemon,
	Lolly,
	Gift,

	// toys and care
	Balloon,
	Nozzle,
	Kiss,
	Heart,
	Sleep,
	Whistle,
	Toyball,
	Stroke,
	Radio,

	// wishes that lead to another scene
	WantToRace,
	WantToHospital,
	WantToShower,
}

/// <summary>
/// Where a feed scene takes place.
/// </summary>
public enum GameFeedMainCategory
{
	Indoor,
	Outdoor,
}
