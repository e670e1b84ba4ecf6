/// <summary>
/// Immutable settings for a feed drag button: its category, how its count is styled, and whether
/// get-free is allowed, plus the name and style passed to the base.
/// </summary>
public class GameFeedDragFrameButtonData :GameUIDragButtonData
{
	public GameFeedDragFrameButtonData(string pName, GameFeedCategory pCategory, FeedCountStyleType pCountShowType, bool pAllowGetfree, GameUIDragButtonStyleData pStyleData)
		:base(pName, pStyleData){
		FeedCountShowType = pCountShowType;
		AllowGetfree = pAllowGetfree;
		Category = pCategory;
	}

	public bool AllowGetfree{
		get;
		private set;
	}
	
	public GameFeedCategory Category{
		get;
		private set;
	}
	
	public FeedCountStyleType FeedCountShowType{
		get;
		private set;
	}
}
