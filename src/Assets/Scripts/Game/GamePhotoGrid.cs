using UnityEngine;

public class GamePhotoGrid : MonoBehaviour
{
    #region public member variable
    public UISprite mShadowLeft;
    public UISprite mShadowRight;
    public UISprite mShadowTop;
    public UISprite mShadowBottom;

    public UISprite mLineLeft;
    public UISprite mLineRight;
    public UISprite mLineTop;
    public UISprite mLineBottom;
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
        UIRoot tempRoot=NGUITools.FindInParents<UIRoot>(gameObject);
        mShadowTop.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mShadowBottom.width = Screen.width * tempRoot.manualHeight/ Screen.height;
        mShadowLeft.height = Screen.height * tempRoot.manualHeight/ Screen.height;
        mShadowRight.height = Screen.height * tempRoot.manualHeight/ Screen.height;
   
        mLineTop.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mLineBottom.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mLineLeft.height = Screen.height * tempRoot.manualHeight/ Screen.height;
        mLineRight.height = Screen.height * tempRoot.manualHeight/ Screen.height;

        Vector3 temp = mLineLeft.transform.position;
        temp.x = -(Screen.width * tempRoot.manualHeight / Screen.height) / 6;

        temp = mLineRight.transform.position;
        temp.x = (Screen.width*tempRoot.manualHeight/Screen.height) / 6;

        temp = mLineTop.transform.position;
        temp.y = -(Screen.height * tempRoot.manualHeight / Screen.height) / 6;

        temp = mLineBottom.transform.position;
        temp.y = (Screen.height * tempRoot.manualHeight / Screen.height) / 6;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    #endregion
}
