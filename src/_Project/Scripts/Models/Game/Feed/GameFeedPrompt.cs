/*
 * Shows a feed category's icon in a speech bubble and keeps the bubble over a moving world object,
 * projecting that object's position through the world camera into the UI camera every frame. Start
 * sets up the icon from the category's UI style data, subscribes to click and press events on the
 * child sprite buttons and finds both cameras. A click on the Feed_Prompt button raises
 * onFeedPromptClicked with the category. FeedPromptCategory and FollowObjectTrans must be assigned
 * before Start runs, because Init reads the category and the followed object's layer.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameFeedPrompt : MonoBehaviour
{
    public delegate void OnFeedPromptClicked(GameFeedCategory pCategory);
    public OnFeedPromptClicked onFeedPromptClicked;

    public UIAtlas categoryIconUiAtlas;
    public UISprite categorySprite;

    public Vector3 promptOffset;

    public AudioClip appearAudioClip;

    public Transform bubbleTrans;

    private Transform mFollowObjectTrans;
    private GameFeedCategory mFeedPromptCategory;
    private Vector3 mCategorySpritePosition;

    private Camera mUICamera;
    private Camera mWorldCamera;

    void Start()
    {
        Init();
    }

    void Update()
    {
        // Until a follow target is assigned there is nothing to track, so positioning is skipped.
        if (mFollowObjectTrans == null)
        {
            return;
        }

        UpdatePromptPosition();
    }

    private void Init()
    {
        categorySprite.atlas = categoryIconUiAtlas;
        GameFeedDragFrameButtonData tData = GameData.SharedData.FeedUICategoryData(mFeedPromptCategory);
        if (tData != null)
        {
            GameUIDragButtonStyleData tUIStyle = tData.UIStyleData;
            if (tUIStyle != null)
            {
                categorySprite.spriteName = tUIStyle.itemSpriteName;
                categorySprite.MakePixelPerfect();
                // Shrinks the icon to 70% of its pixel-perfect size; MakePixelPerfect must come
                // first or it would reset this scale.
                categorySprite.transform.localScale = Vector3.one * 0.7f;
            }
        }

        GameUISpriteIDButton[] tUISpriteButtons = GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tUISpriteButton in tUISpriteButtons)
        {
            tUISpriteButton.onWidgetClicked += OnSpriteButtonClicked;
            tUISpriteButton.onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound tUIPlaySound = tUISpriteButton.GetComponent<UIPlaySound>();
            if (tUIPlaySound != null)
            {
                // Button click sounds follow the global music setting as it stands when the prompt
                // is created.
                tUIPlaySound.enabled = GameMainController.SharedController.MusicIsOn;
            }
        }

        mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
        mWorldCamera = NGUITools.FindCameraForLayer(mFollowObjectTrans.gameObject.layer);

        // Keeps the icon's unmirrored local position as the fixed base that UpdatePromptPosition
        // mirrors from each frame.
        mCategorySpritePosition = categorySprite.transform.localPosition;

        UpdatePromptPosition();
    }

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        GameButtonId tButtonId = ((GameUISpriteIDButton)pItem).buttonId;
        // Only the button with the Feed_Prompt id forwards the click; any other child button's
        // click is ignored here.
        if (tButtonId == GameButtonId.Feed_Prompt)
        {
            if (onFeedPromptClicked != null)
            {
                onFeedPromptClicked(mFeedPromptCategory);
            }
        }
    }

    private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        // Copies the press state onto the widget so it can show its pressed look.
        pItem.Pressed = pIsDown;
    }

    #region public properties

    public GameFeedCategory FeedPromptCategory
    {
        get
        {
            return mFeedPromptCategory;
        }

        set
        {
            mFeedPromptCategory = value;
        }
    }

    public Transform FollowObjectTrans
    {
        set
        {
            mFollowObjectTrans = value;
        }
    }

    #endregion

    /// <summary>
    /// Recomputes the offset, bubble rotation and icon position from the stored originals every
    /// call, so the left-side mirroring never builds up across frames.
    /// </summary>
    private void UpdatePromptPosition()
    {
        Vector3 tPromptOffset = promptOffset;
        Vector3 tRotation = Vector3.zero;
        Vector3 tCategorySpritePosition = mCategorySpritePosition;

        // Near the left edge (follow x below -0.9) the bubble flips to the other side: the x
        // offset is negated and tripled, so an offset x of 0.2 becomes -0.6, the bubble turns 180
        // degrees about Y, and the icon x is reflected about the bubble's x, giving 2 × bubble x −
        // base x.
        if (mFollowObjectTrans.position.x < -0.9f)
        {
            tPromptOffset.x = -tPromptOffset.x * 3;
            tRotation = new Vector3(0, 180, 0);
            tCategorySpritePosition.x = bubbleTrans.position.x - (mCategorySpritePosition.x - bubbleTrans.position.x);
        }

        Vector3 tPromptScreenPosition = mWorldCamera.WorldToScreenPoint(mFollowObjectTrans.position + tPromptOffset);
        // Depth is dropped so the UI camera maps only the screen x and y into its own space.
        tPromptScreenPosition.z = 0;
        transform.position = mUICamera.ScreenToWorldPoint(tPromptScreenPosition);

		// When an ad banner with nonzero height is showing and ads are not removed, the prompt
		// moves down by half the banner height; a banner 100 tall lowers it by 50 local units.
		transform.localPosition = (TorvilorCommon.GetAdsRealSize().y != 0f && !TorvilorCommon.IsAdsRemoved() && TorvilorCommon.IsAdsRealVisible() ? transform.localPosition - new Vector3 (0, TorvilorCommon.GetAdsRealSize().y * 0.5f, 0) : transform.localPosition);

        bubbleTrans.localEulerAngles = tRotation;

        categorySprite.transform.localPosition = tCategorySpritePosition;
    }
}
