/// <summary>
/// Where the "more apps" shelf was opened from (picks the analytics bucket).
/// </summary>
public enum AppShelfSceneStatus
{
	None,
	CoverPage,
	MapPage,
}
