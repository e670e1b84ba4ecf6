/// <summary>
/// Holds a background music track's name and the volume to play it at. Both values are fixed at
/// construction and exposed read-only.
/// </summary>
public class GameBgMusicContentInfo
{
    private string mBgMusicName;
    private float mBgMusicVolum = 0.7f;

    /// <summary>
    /// The constructor always assigns the volume, so a caller who omits it gets 1.0.
    /// </summary>
    public GameBgMusicContentInfo(string pBgMusicName, float pBgMusicVolum = 1.0f)
    {
        mBgMusicName = pBgMusicName;
        mBgMusicVolum = pBgMusicVolum;
    }

    public string BgMusicName
    {
        get
        {
            return mBgMusicName;
        }
    }

    public float BgMusicVolum
    {
        get
        {
            return mBgMusicVolum;
        }
    }
}
