/// <summary>
/// Events of the stroke interaction (GameFeedStrokeController.onFeedStrokeEvent).
/// </summary>
public enum FeedEventType
{
	StartDragStrokeTips,
	EndDragStrokeTips,
	StartStroking,
	EndStroking,
}
