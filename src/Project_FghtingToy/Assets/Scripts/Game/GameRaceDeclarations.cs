/// <summary>
/// Things on the race track (coins, vines, props, tips) and the AI pony.
/// </summary>
public enum GameObstacleType
{
	Coin,
	BottomVine,
	MiddleVine,
	Shield,
	Fly,
	Magnet,
	AiPlayer,
	TipLeft,
	TipRight,
	TipUp,
	TipGetStar,
}

/// <summary>
/// Track interactions: jump limits and the end line.
/// </summary>
public enum GameInteractionType
{
	JumpLimit,
	JumpLimitResum,
	EndLine,
}
