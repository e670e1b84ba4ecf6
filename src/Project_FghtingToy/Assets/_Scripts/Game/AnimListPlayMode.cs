/// <summary>
/// How GameAnimPlayerController plays an animation list: in random order, or one after another in a cycle.
/// </summary>
public enum AnimListPlayMode
{
	RandomList,
	OneByOneCycle,
}
