/*
 * Runs one store purchase or restore as a single-use object that destroys itself when done.
 * ProcessPreviewPurchase caches the controller singletons, then takes one of two routes. It shows
 * a preview popup with the product's image and localized title, whose Buy button starts
 * PurchaseProduct, or it purchases at once when the prompt is off, the prefab is missing or the
 * product has no preview texture. ProcessRestore runs the plugin manager's restore instead.
 * mIsProcessing is true while a store call is pending and blocks popup input; both routes end by
 * invoking onProcessFinished and destroying the gameObject.
 */
using System.Collections;
using RenreRia.GlobalCommon;
using UnityEngine;


[AddComponentMenu("Game/Common/StoreProduct Purchase")]
public class GameStoreProductPurchase : MonoBehaviour
{
	//开放一个接口
	public delegate void OnProcessFinished();
	public OnProcessFinished onProcessFinished;

	public GameObject previewPopupObjectPrefab; // 预览弹出窗口
	private TallenorUITransitionPlayer mPreviewPopup;
    private bool mPreviewPopupIsShowing;

    private bool mIsProcessing;

    private GameMainController mMainController;
    private GamePluginManager mPluginManager;

    private TallenorStoreProductItemData mProductItemData;

    /// <summary>
    /// Run through StartCoroutine; it stores pProductData so that PurchaseProduct can read the
    /// bundle ID from it.
    /// </summary>
    public IEnumerator ProcessPreviewPurchase(TallenorStoreProductItemData pProductData)
    {
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        mProductItemData = pProductData;

        yield return new WaitForEndOfFrame();

        if (mPluginManager.StoreKitShouldShowPrompt && 
            previewPopupObjectPrefab != null && 
            !string.IsNullOrEmpty(mProductItemData.UIPreviewTexture))
        {
            Texture2D previewTexture = Resources.Load(mProductItemData.UIPreviewTexture, typeof(Texture2D)) as Texture2D;
            string previewTitle = Localization.Get(mProductItemData.Title);
			//--------------------------------------以下为弹框内容-----------------------------------------------------
            while (mMainController.ScreenPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            mMainController.ScreenPopupIsShowing = true;

            GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
            mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
            mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

            GameUIPopupStoreProductContent previewContent = mPreviewPopup.GetComponentInChildren<GameUIPopupStoreProductContent>();
            previewContent.ContentTexture = previewTexture;//商品图像
            previewContent.ContentTitle = previewTitle;//商品标签

            mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;

            // Read once when the popup opens; each button's click sound is enabled only if music
            // is on at that moment.
            bool musicIsOn = mMainController.MusicIsOn;//是否有音乐

            var buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked += OnPreviewPopupButtonClicked;
                button.onWidgetPressed += OnPreviewPopupButtonPressed;

                UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
                if (buttonSound != null)
                {
                    buttonSound.enabled = musicIsOn;
                }
            }

            // The mask collider blocks touches behind the popup; OnPopupOutsideClicked turns it
            // off again when closing.
            mMainController.MainScreenMask.ColliderEnabled = true;
            mMainController.ScreenFadeMask(new Color(0, 0, 0, 0.75f), 0.3f);

            mPreviewPopupIsShowing = true;
            mPreviewPopup.Appear();

            // Ends when OnPreviewPopupDisappeared clears the flag. Outside taps and back presses
            // are ignored while mIsProcessing is true, so these routes cannot close the popup
            // while a purchase is pending.
            while (mPreviewPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;
            mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked -= OnPreviewPopupButtonClicked;
                button.onWidgetPressed -= OnPreviewPopupButtonPressed;
            }

            // The texture reference is dropped before the popup is destroyed and the preview asset
            // is unloaded.
            previewContent.ContentTexture = null;
            GameObject.Destroy(previewPopupObj);
            mMainController.ScreenPopupIsShowing = false;

            Resources.UnloadAsset(previewTexture);
        }
        else
        {
            // Without a popup, the purchase runs to completion before the finish steps below.
            yield return StartCoroutine(PurchaseProduct());
        }

        Debug.LogError("购买操作完成:onProcessFinished................");

        if (onProcessFinished != null)
        {
            onProcessFinished();
        }
        // Completion callbacks run first, then the object removes itself.
        Destroy(gameObject);
    }

    #region - Popup and Topbar Events（弹出UI和TopBar事件） -

    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
    }
    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        mPreviewPopupIsShowing = false;
    }

    //弹出界面-----点击事件
    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!mPreviewPopupIsShowing) return;

        // Taps are ignored while a store request is pending, so a second Buy tap cannot start a
        // second purchase.
        if (mIsProcessing)
        {
            return;
        }

        GameButtonId buttonId = ((GameUISpriteIDButton)pButton).buttonId;
        // Only the Buy button acts; other button IDs do nothing here.
        if (buttonId == GameButtonId.Store_Preview_Buy)
        {
            StartCoroutine(PurchaseProduct());//购买操作
        }
    }

    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (!mPreviewPopupIsShowing) return;

        if (mIsProcessing)
        {
            return;
        }

        pButton.Pressed = pIsDown;
    }

    //点击弹出UI框旁的遮罩,弹出UI退场
    private void OnPopupOutsideClicked()
    {
        if (!mPreviewPopupIsShowing) return;

        if (mIsProcessing)
        {
            return;
        }

        mPreviewPopup.Disappear();

        mMainController.MainScreenMask.ColliderEnabled = false;
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
    }
    #endregion

    #region - Store Product Manage（商店产品管理） -

    //（1）购买操作
    private IEnumerator PurchaseProduct()
    {
        mIsProcessing = true;//购买处理中

        // Waits for the plugin manager's coroutine for this bundle ID to finish; no result is read
        // here, and the flag is cleared afterwards.
        yield return StartCoroutine(mPluginManager.StoreKitPurchaseProduct(mProductItemData.BundleId));

        mIsProcessing = false; //处理结束
    }

    //恢复购买    
    public IEnumerator ProcessRestore()
    {
        // Restore entry point: it caches the singletons itself because it does not go through
        // ProcessPreviewPurchase, and it shows no popup.
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        yield return new WaitForEndOfFrame();

        mIsProcessing = true;
        yield return StartCoroutine(mPluginManager.StoreKitRestore());//改变处理状态
        mIsProcessing = false;

        if (onProcessFinished != null)
        {
            onProcessFinished();
        }

        Destroy(gameObject);
    }
    #endregion

    //按下Android返回键
    public void ProcessBackEvent()
    {
        // The Android back key is treated like a tap outside the popup and passes through the same
        // guards.
        OnPopupOutsideClicked();
    }

}
