/*
 * Turns this object to face a focus helper in LateUpdate, after other scripts have moved things
 * that frame. Because of ExecuteInEditMode this also runs in the editor. When no helper is
 * assigned, one is created on enable, and only that created helper is destroyed on disable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameLookAt : MonoBehaviour
{
    #region public member variable

    public GameObject focusHelper;

    #endregion

    #region local member varible

    /// <summary>
    /// Remembers the helper this component created itself, so OnDisable never destroys a helper
    /// that was assigned from outside.
    /// </summary>
    private GameObject createdHelper;

    #endregion

    #region public method

    #endregion

    #region local method

    #region MonoBehaviour method

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        if (focusHelper == null)
        {
            focusHelper = new GameObject("focus_helper");
            createdHelper = focusHelper;
        }
    }

    void OnDisable()
    {
        if (focusHelper != null && focusHelper == createdHelper)
        {
            // DestroyImmediate is used because Destroy is not allowed in edit mode, where this
            // component also runs.
            GameObject.DestroyImmediate(focusHelper);
            focusHelper = null;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (focusHelper == null)
        {
            return;
        }

        transform.LookAt(focusHelper.transform);
    }

    #endregion

    #endregion
}
