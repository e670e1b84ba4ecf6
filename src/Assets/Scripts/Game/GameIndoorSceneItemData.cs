/*
 * A component holding per-item indoor scene data: the target scene, a move target position and
 * open/close animation names. Its IsOpening flag is reset to false when the component starts.
 */
using UnityEngine;

public class GameIndoorSceneItemData : MonoBehaviour
{
    #region public member variable

    public bool IsOpening { get; set; }

    public GameSceneId sceneId;
    public Vector3 moveTargetPosition;
    public string animOpenName;
    public string animCloseName;

    #endregion

    #region local member varible

    #endregion

    #region public method

    #endregion

    #region local method

    #region MonoBehaviour method

    // Use this for initialization
    void Start()
    {
        IsOpening = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    #endregion
}
