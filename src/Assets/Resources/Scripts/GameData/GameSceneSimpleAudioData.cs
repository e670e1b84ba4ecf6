/// <summary>
/// Describes a sound to play: its clip name, a delay and, optionally, a clip type. All values are
/// set once by a constructor and exposed read-only.
/// </summary>
public class GameSceneSimpleAudioData
{
    private string targetAudioName;
    private float targetAudioDelay;

    private GameAudioClipType targetAudioType;

    /// <summary>
    /// This overload never sets targetAudioType, so it keeps the enum's default value. The delay
    /// defaults to 0 seconds.
    /// </summary>
    public GameSceneSimpleAudioData(string pTargetAudioName, float pTargetAudioDelay = 0.0f)
    {
        targetAudioName = pTargetAudioName;
        targetAudioDelay = pTargetAudioDelay;
    }

    /// <summary>
    /// Use this overload when the clip type must differ from the enum default.
    /// </summary>
    public GameSceneSimpleAudioData(GameAudioClipType pTargetAudioType, string pTargetAudioName, float pTargetAudioDelay = 0.0f)
    {
        targetAudioType = pTargetAudioType;
        targetAudioName = pTargetAudioName;
        targetAudioDelay = pTargetAudioDelay;
    }

    public string TargetAudioName
    {
        get
        {
            return targetAudioName;
        }
    }

    public float TargetAudioDelay
    {
        get
        {
            return targetAudioDelay;
        }
    }

    public GameAudioClipType TargetAudioType
    {
        get
        {
            return targetAudioType;
        }
    }
}
