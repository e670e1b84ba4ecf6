/// <summary>
/// What a pop effect adds when it reaches its target: feeling or power.
/// </summary>
public enum FeedPopEffectType
{
	FeelingEffect,
	PowerEffect,
}
