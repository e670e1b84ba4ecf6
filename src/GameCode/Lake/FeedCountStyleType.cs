/// <summary>
/// How a feed button counts its remaining uses.
/// </summary>
public enum FeedCountStyleType
{
	None = 0,			// not counted
	HasShowCount,		// counted, the count is shown
	HasHideCount,		// counted, the count is hidden
	NoCountLimit,		// never runs out
}
