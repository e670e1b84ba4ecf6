/*
 * Lazily created singleton that drives the dress scene's colour slider. Dragging samples a pixel
 * from the slider's palette sprite and tints the selected item's skinned mesh material with it.
 * Init must run first: it finds the slider by tag, hooks its callbacks and creates the
 * dictionaries the other members use. Setting ItemData records each item's original colour once,
 * and UpdateDressColorSlider restores the item's remembered value and picks its category palette.
 * Values at or below 0.01 count as default: the default thumb is shown and the recorded colour is
 * written instead of a sampled one.
 */
using UnityEngine;
using System.Collections.Generic;

using RenreRia.DressOrganization;

public class GameDressColorController
{
    public static GameDressColorController SharedController
    {
        get
        {
            if (mColorController == null)
            {
                mColorController = new GameDressColorController();
            }
            return mColorController;
        }
    }

    /// <summary>
    /// False until the first onChange after Init. That first callback only shows the default thumb
    /// and is neither stored nor applied.
    /// </summary>
    bool                  mColorSliderInitFinished;
    GameObject            mColorSlider;
    Texture2D             mTexture;
    UISpriteData          mUISpriteData;
    Transform             mSliderBlock;                     // Not Equal Default;
    Transform             mDefalutSliderBlock;              // Equal Default;
    /// <summary>
    /// Which thumb is currently shown. It starts false, and UpdateSliderBlock does nothing when
    /// asked for the state it already has.
    /// </summary>
    bool                  mCurDefaultSliderBlock;

    SkinnedMeshRenderer mSkinnedMeshRenderer;
    TallenorDressIconCategoryItemData mItemData;

    /// <summary>
    /// Each item's original material colour, keyed by item name and captured the first time the
    /// item is assigned.
    /// </summary>
    Dictionary<string, Color> mStyleItemDefaultColor;

    /// <summary>
    /// Each item's last slider value, keyed by item name; a missing entry means 0, the default
    /// colour.
    /// </summary>
    Dictionary<string, float> mStyleItemColorSliderValue;

    private static GameDressColorController mColorController;

    public bool IsSlideringBlock { get; private set; }

    public void Init()
    {
        mColorSliderInitFinished = false;

        mColorSlider = GameObject.FindWithTag("DressColorSlider");
	    if(mColorSlider == null)
        {
            Debug.LogWarning("Can't find ColorSlider in Dress Scene.");
        }
        UISprite uiSprite = mColorSlider.GetComponent<UISprite>();
        // Initial palette source; UpdateDressColorSlider replaces both values with the current
        // category's palette sprite.
        mTexture          = (Texture2D)uiSprite.atlas.texture;
        mUISpriteData     = uiSprite.GetAtlasSprite();
        UIProgressBar bar = mColorSlider.GetComponent<UIProgressBar>();
        bar.value         = 0.0f;
        EventDelegate.Add(bar.onChange, ValueChange);
        // Appends to any existing drag-finished delegate instead of replacing it.
        bar.onDragFinished = bar.onDragFinished + SliderDragFinished;

        mSliderBlock        = mColorSlider.transform.Find("Thumb");
        mDefalutSliderBlock = mColorSlider.transform.Find("Thumb-Default");

        // Init recreates both dictionaries, which drops every remembered default colour and slider
        // value.
        mStyleItemDefaultColor = new Dictionary<string, Color>();
        mStyleItemColorSliderValue = new Dictionary<string, float>();
    }

    public TallenorDressIconCategoryItemData ItemData
    {
        get { return mItemData; }
        set
        {
            // Cleared so that UpdateSkinnedMeshRenderer looks the renderer up again for the new
            // item.
            mSkinnedMeshRenderer = null;
            mItemData            = value;
            string styleItemName = mItemData.itemInfo.name;
            // Only the first assignment for a name records a default colour. If no renderer is
            // linked yet, nothing is stored and a later assignment tries again.
            if (!mStyleItemDefaultColor.ContainsKey(styleItemName))
            {
                UpdateSkinnedMeshRenderer();
                if(mSkinnedMeshRenderer != null)
                    mStyleItemDefaultColor.Add(styleItemName, mSkinnedMeshRenderer.material.color);
            }
        }
    }

    public bool UpdateDressColorSlider()
    {
        if (mItemData == null) return false;

        UIProgressBar progress = mColorSlider.GetComponent<UIProgressBar>();
        if(progress == null)
        {
            return false;
        }
        float curSliderValue = 0.0f;
        // Items never adjusted, or cleared with ResetStyleItemColor, start at 0.
        if (mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
            curSliderValue = mStyleItemColorSliderValue[mItemData.itemInfo.name];
        progress.value = curSliderValue;
        IsSlideringBlock = false;

        // Requires ItemData to be a TallenorDressStyleCategoryItemData; any other type throws
        // InvalidCastException.
        string itemCategory = ((TallenorDressStyleCategoryItemData)mItemData).StyleItemInfo.category;
        string paletteName = GameData.SharedData.GetDressColorSliderPalette(itemCategory);
        if(!string.IsNullOrEmpty(paletteName))
        {
            // Switches the slider background to the category's palette sprite and re-reads its
            // atlas texture and sprite rectangle, which GetTexturePixelColor samples.
            UISprite colorBkgoundSprite = mColorSlider.GetComponent<UISlider>().backgroundWidget.gameObject.GetComponent<UISprite>();
            colorBkgoundSprite.spriteName = paletteName;
            colorBkgoundSprite.MakePixelPerfect();
            mTexture      = (Texture2D)colorBkgoundSprite.atlas.texture;
            mUISpriteData = colorBkgoundSprite.GetAtlasSprite();
        }
        else
        {
            Debug.LogError("Get the Palette for [ " + mItemData.itemInfo.name + " ] Failed.");
            return false;
        }

	    // The thumb is updated only after a palette was found, to match the restored value.
	    UpdateSliderBlock(IsDefaultSliderColor(curSliderValue));
        return true;
    }

    public void ResetStyleItemColor(string pItemName)
    {
        if (string.IsNullOrEmpty(pItemName)) return;
        if (mStyleItemColorSliderValue.ContainsKey(pItemName))
        {
            // The next UpdateDressColorSlider for this item then starts at 0; the recorded default
            // colour is kept.
            mStyleItemColorSliderValue.Remove(pItemName);
        }
    }

    public void ShowColorSlider(bool pShow)
    {
        if(mColorSlider == null)
        {
            return;
        }

        if(!pShow)
        {
            mSkinnedMeshRenderer = null;
            mItemData = null;
            // Hiding also drops the current item and renderer and shows the default thumb.
            UpdateSliderBlock(true);
        }

        if (pShow)
        {
            mColorSlider.SetActive(true);
        }
        else
        {
            mColorSlider.SetActive(false);
        }
    }

    void SliderDragFinished()
    {
        // IsSlideringBlock stays true from a stored value change until the drag finishes or the
        // slider is refreshed.
        IsSlideringBlock = false;
    }

    void ValueChange()
    {
        if(!mColorSliderInitFinished)
        {
            UpdateSliderBlock(true);
            mColorSliderInitFinished = true;
            return;
        }

        if (mItemData == null) return;
        IsSlideringBlock = true;
        float currentValue = UIProgressBar.current.value;
        if (mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
            mStyleItemColorSliderValue[mItemData.itemInfo.name] = currentValue;
        else
            mStyleItemColorSliderValue.Add(mItemData.itemInfo.name, currentValue);

        bool isDefaultColor = IsDefaultSliderColor(currentValue);
        UpdateSliderBlock(isDefaultColor);

        Color curItemColor;
        if(isDefaultColor)
        {
            if(mItemData != null && mStyleItemDefaultColor.ContainsKey(mItemData.itemInfo.name))
            {
                curItemColor = mStyleItemDefaultColor[mItemData.itemInfo.name];
                // The recorded original colour is written with alpha 0, whereas sampled palette
                // colours always get alpha 1.
                curItemColor.a = 0.0f;
            }
	        else
	        {
                Debug.LogWarning("Can't Find Default Color for item [ " + mItemData.itemInfo.name + " ].");
		        return;
	        }
        }
        else
        {
            curItemColor = GetTexturePixelColor(currentValue);
        }
        ChangeCurrentItemColor(curItemColor);
    }

    void ChangeCurrentItemColor(Color pColor)
    {
        UpdateSkinnedMeshRenderer();
        if (mSkinnedMeshRenderer == null)
        {
            Debug.LogWarning("Can't find SkinnedMeshRenderer for ColorSlider");
            return;
        }

        string itemCategory = ((TallenorDressStyleCategoryItemData)mItemData).StyleItemInfo.category;
        string hairCategoryName = GameData.SharedData.GetCategoryName(GameDressSubCategory.Hair);
        // Hair items are tinted through the _Graycolor shader property; every other category uses
        // _Discolor.
        if(hairCategoryName !=null && itemCategory.Equals(hairCategoryName))
        {
            mSkinnedMeshRenderer.material.SetColor("_Graycolor", pColor);
        }
        else
        { 
            mSkinnedMeshRenderer.material.SetColor("_Discolor", pColor);
        }
    }

    void UpdateSkinnedMeshRenderer()
    {
        // Looks up the renderer only when none is cached, in the dress controller's map of worn
        // items by name; an item that is not in the map leaves it null.
        if(mSkinnedMeshRenderer == null && mItemData != null && TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(mItemData.itemInfo.name))
        {
            mSkinnedMeshRenderer = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[mItemData.itemInfo.name];
        }
    }

    bool IsDefaultSliderColor(float pValue)
    {
        // A threshold rather than exact zero, so a value dragged back near the start, such as
        // 0.005, still counts as default.
        return pValue <= 0.01f;
    }

    void UpdateSliderBlock(bool pShowDefault)
    {
        if (pShowDefault == mCurDefaultSliderBlock) return;

        mCurDefaultSliderBlock = pShowDefault;
	    if(mSliderBlock != null && mDefalutSliderBlock != null)
	    {
            mSliderBlock.gameObject.SetActive(!pShowDefault);
            mDefalutSliderBlock.gameObject.SetActive(pShowDefault);
	    }
    }

    Color GetTexturePixelColor(float pValue)
    {
        Color result = new Color();
        // Samples the palette at pValue along the fill axis and at the middle of the other axis;
        // RightToLeft and BottomToTop use 1 - pValue instead. The row is flipped as texture height
        // minus the offset, because the sprite rectangle is measured from the top while GetPixel
        // counts rows from the bottom. Any other direction returns an all-zero colour.
        UIProgressBar.FillDirection fillDirection = mColorSlider.GetComponent<UISlider>().fillDirection;
        switch(fillDirection)
        {
            case UIProgressBar.FillDirection.LeftToRight:
            {
                // For example, sprite x 100, padding 0, width 200 and value 0.25 give column 150.
                int texture_X = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * pValue);
                int texture_Y = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height * 0.5f));
                result = mTexture.GetPixel(texture_X, texture_Y);
                result.a = 1.0f;
            }
                break;
            case UIProgressBar.FillDirection.RightToLeft:
            {
                int texture_X = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * (1.0f - pValue));
                int texture_Y = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height *  0.5f));
                result = mTexture.GetPixel(texture_X, texture_Y);
                result.a = 1.0f;
            }
                break;
            case UIProgressBar.FillDirection.TopToBottom:
            {
                int texture_X = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * 0.5f);
                int texture_Y = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height * pValue));
                result = mTexture.GetPixel(texture_X, texture_Y);
                result.a = 1.0f;
            }
                break;
            case UIProgressBar.FillDirection.BottomToTop:
            {
                int texture_X = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * 0.5f);
                int texture_Y = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height * ( 1.0f - pValue)));
                result = mTexture.GetPixel(texture_X, texture_Y);
                result.a = 1.0f;
            }
                break;
        }
        return result;
    }

}
