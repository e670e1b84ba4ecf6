/// <summary>
/// What triggers a scene interaction; bit flags, so several can be set.
/// </summary>
[System.Flags]
public enum GameSceneInteractTriggerType
{
	InArea			= 0x01,		// the role is inside the area
	ReachLocation	= 0x02,		// the role reached the location
}
