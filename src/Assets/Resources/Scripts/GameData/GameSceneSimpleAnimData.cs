/// <summary>
/// Pairs an animation name with an optional audio name. Both are fixed at construction and exposed
/// read-only.
/// </summary>
public class GameSceneSimpleAnimData
{
    private string targetAnimName;
    private string targetAudioName;

    /// <summary>
    /// If no audio name is given, the audio name defaults to an empty string.
    /// </summary>
    public GameSceneSimpleAnimData(string pTargetAnimName, string pTargetAudionName = "")
    {
        targetAnimName = pTargetAnimName;
        targetAudioName = pTargetAudionName;
    }

    public string TargetAnimName
    {
        get
        {
            return targetAnimName;
        }
    }

    public string TargetAudionName
    {
        get
        {
            return targetAudioName;
        }
    }
}
