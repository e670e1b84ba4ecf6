/*
 * Stretches the shadow and line sprites of a photo grid to the screen size in UIRoot virtual
 * units, and places the four lines on the thirds of the screen. The sizes are computed once, in
 * Start, as Screen.width * manualHeight / Screen.height for the width and manualHeight for the
 * height. All of this uses integer arithmetic.
 */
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
        // For example, on a 1920x1080 screen with manualHeight 720, the width is 1920*720/1080 =
        // 1280. Each height works out to 1080*720/1080 = 720.
        mShadowTop.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mShadowBottom.width = Screen.width * tempRoot.manualHeight/ Screen.height;
        mShadowLeft.height = Screen.height * tempRoot.manualHeight/ Screen.height;
        mShadowRight.height = Screen.height * tempRoot.manualHeight/ Screen.height;
   
        mLineTop.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mLineBottom.width = Screen.width * tempRoot.manualHeight / Screen.height;
        mLineLeft.height = Screen.height * tempRoot.manualHeight/ Screen.height;
        mLineRight.height = Screen.height * tempRoot.manualHeight/ Screen.height;

        Vector3 temp = mLineLeft.transform.localPosition;
        // Vertical lines sit at plus or minus one sixth of the virtual width from the centre,
        // which splits the width into three equal parts. With a virtual width of 1280 that is
        // integer 213, so the x positions are -213 and 213.
        temp.x = -(Screen.width * tempRoot.manualHeight / Screen.height) / 6;
        mLineLeft.transform.localPosition = temp;

        temp = mLineRight.transform.localPosition;
        temp.x = (Screen.width*tempRoot.manualHeight/Screen.height) / 6;
        mLineRight.transform.localPosition = temp;

        temp = mLineTop.transform.localPosition;
        // Horizontal lines sit at plus or minus one sixth of the virtual height. With a height of
        // 720 that is -120 for the top line and 120 for the bottom line.
        temp.y = -(Screen.height * tempRoot.manualHeight / Screen.height) / 6;
        mLineTop.transform.localPosition = temp;

        temp = mLineBottom.transform.localPosition;
        temp.y = (Screen.height * tempRoot.manualHeight / Screen.height) / 6;
        mLineBottom.transform.localPosition = temp;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    #endregion
}
