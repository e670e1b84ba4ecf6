/*
 * Runs a one-shot mini store popup. On Start it waits a frame, builds the popup under the screen
 * root, wires up its buttons, fills the product buttons from GameData and plays the appear
 * transition. Input is accepted only after the appear transition reports, which sets StorePlay.
 * Every way of closing goes through Disappear. The disappeared callback clears the processing
 * flag, and the waiting coroutine then unhooks handlers, destroys the popup, reports the final
 * FinishedState through onMiniStoreFinished and destroys this manager's own GameObject. Purchases
 * run in a separate instantiated GameStoreProductPurchase, whose finish callback decides between
 * success and failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;

public class GameMiniStoreManager : MonoBehaviour
{
    #region data type define

    /// <summary>
    /// The result reported to onMiniStoreFinished when the popup closes. It is the last value
    /// written before the disappear transition completes.
    /// </summary>
    public enum FinishedState
    {
        None,
        Closed,
        EnterStore,
        BuySuccessful,
        BuyFailed,
    }

    public delegate void OnMiniStoreFinished(FinishedState pState);

    /// <summary>
    /// Gates all button handlers. Clicks and presses are ignored unless the status is StorePlay.
    /// </summary>
    protected enum PlayStatus
    {
        None,  //初始非法状态
        StorePlay,  // 内购活动进行中, 显示内购界面
        StorePreview,  //商品预览
    }

    #endregion

    #region public member variable

    public OnMiniStoreFinished onMiniStoreFinished;

    public string uiMiniStoreUIAtlasResourceName;

    public GameObject uiMiniStoreObjectPrefab;     // {内购元素面板}在Hierarchy中的预设对象.

    public GameObject uiStoreProductBigItemObjectPrefab;   // 内购商品大图面板在Hierarchy中的预设对象.
    public GameObject uiStoreProductSmallItemObjectPrefab; // 内购商品小图面板在Hierarchy中的预设对象.

    public GameStoreProductId singleStoreProductId;  // 当前要调用的单个商品ID.

    #endregion

    #region member variable

    private UIAtlas mMiniStoreUIAtlas;

    private bool mMiniStoreIsProcessing;
    private PlayStatus mPlayStatus;

    private GameMainController mMainController;

    private GameObject mMiniStoreObject;
    private TallenorUITransitionPlayer mMiniStoreTransition;

    private List<GameUIStoreProductSpriteButton> mProductButtons;

    // Mini-Store finished state
    private FinishedState mFinishedState;

    // Store Product Purchase property
    public GameObject storeProductPurchaseObjectPrefab; // GameStoreProductPurchase对象的预设

    // GameStoreProductPurchase script on gameObject
    private GameStoreProductPurchase mGameStoreProductPurchase;

    /// <summary>
    /// Set when a purchase starts and cleared once its result has been read in
    /// OnStoreProductProductProcessFinished.
    /// </summary>
    private TallenorStoreProductItemData mCurProductItemData;//记录要解锁的全部或则个体人物
    #endregion

    #region local member varible

    #endregion

    #region public method

    public bool MiniStoreIsProcessing
    {
        get
        {
            return mMiniStoreIsProcessing;
        }
    }

    /// <summary>
    /// Closing by the back event is treated like the close button, and it also shows top ads. It
    /// has no effect unless the popup is currently running.
    /// </summary>
    public void ProcessBackEvent()
    {
        if (mMiniStoreIsProcessing)
        {
            mFinishedState = FinishedState.Closed;
            mMiniStoreTransition.Disappear();
            TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
        }
    }

    #endregion

    #region local method

    #region MonoBehaviour method

    // Use this for initialization
    void Start()
    {
        mMainController = GameMainController.SharedController;

        mMiniStoreIsProcessing = false;

        mFinishedState = FinishedState.None;

        StartCoroutine(ShowMiniStore());
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    /// <summary>
    /// Waits one end-of-frame before building, and refuses to run a second time while a popup is
    /// already processing. The loop below keeps this coroutine alive until
    /// OnPreviewPopupDisappeared clears mMiniStoreIsProcessing. Only after that does teardown
    /// happen, in this order: unsubscribe, destroy the popup, notify, destroy the manager.
    /// </summary>
    private IEnumerator ShowMiniStore()
    {
        yield return new WaitForEndOfFrame();
        if (mMiniStoreIsProcessing)
        {
            yield break;
        }
        mMiniStoreIsProcessing = true;

        if (mMiniStoreObject != null)
        {
            Destroy(mMiniStoreObject);
        }

        mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName);
        mMiniStoreObject = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, uiMiniStoreObjectPrefab);

        mMiniStoreTransition = mMiniStoreObject.GetComponent<TallenorUITransitionPlayer>();

        mMiniStoreTransition.onUIAppeared += OnPreviewPopupAppeared;
        mMiniStoreTransition.onUIDisappeared += OnPreviewPopupDisappeared;

        // Click sounds on the popup's buttons follow the controller's music setting.
        GameUISpriteIDButton[] buttons = mMiniStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tempButton in buttons)
        {
            tempButton.onWidgetClicked += OnPreviewPopupButtonClicked;
            tempButton.onWidgetPressed += OnPreviewPopupButtonPressed;

            UIPlaySound tempPlayerSound = tempButton.GetComponent<UIPlaySound>();
            if (tempPlayerSound != null)
            {
                tempPlayerSound.enabled = mMainController.MusicIsOn;
            }
        }

        InitStoreProductItems();
        mMiniStoreTransition.Appear();

        // The popup is polled once per frame.
        while (mMiniStoreIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }
        mMiniStoreTransition.onUIAppeared -= OnPreviewPopupAppeared;
        mMiniStoreTransition.onUIDisappeared -= OnPreviewPopupDisappeared;

        foreach (GameUISpriteIDButton tempButton in buttons)
        {
            tempButton.onWidgetClicked -= OnPreviewPopupButtonClicked;
            tempButton.onWidgetPressed -= OnPreviewPopupButtonPressed;
        }

        Destroy(mMiniStoreObject);

        if (onMiniStoreFinished != null)
        {
            onMiniStoreFinished(mFinishedState);
        }
        mPlayStatus = PlayStatus.None;
        // Destroying the manager's own GameObject makes each instance single-use.
        Destroy(gameObject);
    }

    /// <summary>
    /// Looks up the products for unlock-all and for singleStoreProductId by bundle identifier, then
    /// binds them to the product buttons. A product that is not found stays null, and the matching
    /// button receives null data.
    /// </summary>
    private void InitStoreProductItems()
    {
        if (mMiniStoreObject == null)
        {
            return;
        }

        mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName);

        TallenorStoreProductItemData tempProductItemForUnlockAll = null;
        TallenorStoreProductItemData tempProductItemForUnlockSingle = null;

        string tempBundleIdentifierForUnlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        string tempBundleIdentifierForUnlockSingle = GamePluginManager.ShareManager.StoreProductBundleIdentifier(singleStoreProductId);

        List<TallenorStoreProductItemData> tempStoreProductDatas = GameData.SharedData.StoreProductDatas;
        for (int i = 0; i < tempStoreProductDatas.Count; ++i)
        {
            TallenorStoreProductItemData tempProductData = tempStoreProductDatas[i];

            if (tempProductData.BundleId == tempBundleIdentifierForUnlockAll)
            {
                tempProductItemForUnlockAll = tempProductData;
            }
            else if (tempProductData.BundleId == tempBundleIdentifierForUnlockSingle)
            {
                tempProductItemForUnlockSingle = tempProductData;
            }

            // The scan stops as soon as both products have been found.
            if ((tempProductItemForUnlockAll != null) && (tempProductItemForUnlockSingle != null))
            {
                break;
            }
        }

        GameUIStoreProductSpriteButton[] buttons = mMiniStoreObject.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
        foreach (GameUIStoreProductSpriteButton tempButton in buttons)
        {
            tempButton.onWidgetClicked += OnStoreProductButtonClicked;
            tempButton.onWidgetPressed += OnStoreProductButtonPressed;

            UIPlaySound tempPlayerSound = tempButton.GetComponent<UIPlaySound>();
            if (tempPlayerSound != null)
            {
                tempPlayerSound.enabled = mMainController.MusicIsOn;
            }

            tempButton.UiAtlas = mMiniStoreUIAtlas;
            // Any child sprite without an atlas is given the mini store atlas.
            foreach(UISprite tempSprite in tempButton.GetComponentsInChildren<UISprite>())
            {
                if (tempSprite.atlas==null)
                {
                    tempSprite.atlas = mMiniStoreUIAtlas;
                }
            }

            // Buttons are matched by lower-cased name. A name containing "unlockfull" gets the
            // unlock-all product, and one containing "unlocksingle" gets the single product and is
            // enlarged to 1.1 times its scale. Other names keep whatever data they already had.
            string tempName = tempButton.name.ToLower();
            if (tempName.Contains("unlockfull"))
            {
                tempButton.StoreProductData = tempProductItemForUnlockAll;

            }
            else if (tempName.Contains("unlocksingle"))
            {
                tempButton.StoreProductData = tempProductItemForUnlockSingle;
                tempButton.transform.localScale = Vector3.one * 1.1f;
            }
        }
    }

    /// <summary>
    /// Only once the appear transition has finished do the buttons start responding.
    /// </summary>
    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
        mPlayStatus = PlayStatus.StorePlay;
    }

    /// <summary>
    /// Clearing this flag ends the wait loop in ShowMiniStore, which then tears the popup down.
    /// </summary>
    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        mMiniStoreIsProcessing = false;
    }

    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
        {
            return;
        }

        
        GameUISpriteIDButton tempUIItem = (GameUISpriteIDButton)pItem;
        switch (tempUIItem.buttonId)
        {
            case GameButtonId.Store_Close:
                {
                    mFinishedState = FinishedState.Closed;
                    mMiniStoreTransition.Disappear();
                }
                break;

            case GameButtonId.Store_Shop:
                {
                    mFinishedState = FinishedState.EnterStore;
                    mMiniStoreTransition.Disappear();
                }
                break;

            // Other button ids only reset the state, and the popup stays open.
            default:
                {
                    mFinishedState = FinishedState.None;
                }
                break;
        }
        
    }

    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
        {
            return;
        }

        pItem.Pressed = pIsDown;
    }

    /// <summary>
    /// If the product is already obtained, no purchase starts. The user is told, after an alert
    /// when the plugin asks for one, and the popup closes as a success. Otherwise a purchase object
    /// is instantiated, its finish callback is hooked, the product is remembered, and the preview
    /// purchase runs as a coroutine on this manager.
    /// </summary>
    private void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
        {
            return;
        }

        GameUIStoreProductSpriteButton GameUIBtnSender = (GameUIStoreProductSpriteButton)pButton;
        //如果此内购项的内购状态未已购则警告用户不需要再购买
        if (GameUIBtnSender.StoreProductData.IsContentsObtained)
        {
            if (GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
            {
                StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_unlocked"), Localization.Get("txt_prompt_button_ok"), null, (bool pResult) =>
                {
                    OnStoreProductHasUnlocked();
                }));
            }
            else
            {
                OnStoreProductHasUnlocked();
            }
            return;
        }

        if (mGameStoreProductPurchase != null)
        {
            mGameStoreProductPurchase = null;
        }
        if (mCurProductItemData != null)
        {
            mCurProductItemData = null;
        }
        GameObject productPurchaseObject = GameObject.Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
        if (productPurchaseObject != null)
        {
            mGameStoreProductPurchase = productPurchaseObject.GetComponent<GameStoreProductPurchase>();
            mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
            mCurProductItemData = GameUIBtnSender.StoreProductData;
            StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(GameUIBtnSender.StoreProductData));
        }
    }

  
    /// <summary>
    /// For the unlock-all product, its scale tween is paused while the button is held down and
    /// resumed on release.
    /// </summary>
    private void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
        {
            return;
        }

        pButton.Pressed = pIsDown;

        string tempUnlockAllBundleIdentifier = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        if (((GameUIStoreProductSpriteButton)pButton).StoreProductData.BundleId == tempUnlockAllBundleIdentifier)
        {
            TweenScale tempTween = pButton.gameObject.GetComponent<TweenScale>();
            if (tempTween != null)
            {
                tempTween.enabled = !pIsDown;
            }
        }
    }

    /// <summary>
    /// Called when the purchase object finishes. Input is re-enabled, and the state is taken from
    /// whether the remembered product's contents are now obtained. Only a success closes the popup.
    /// After a failure it stays open with BuyFailed, which a later close or shop click overwrites.
    /// </summary>
    private void OnStoreProductProductProcessFinished()
    {
        mGameStoreProductPurchase = null;
        //购买界面destroy后进行资源销毁操作
        GameMainController.SharedController.RequestCleanAssets();
        mPlayStatus = PlayStatus.StorePlay;

        if (mCurProductItemData == null)
        {
            Debug.LogError("ProductItemData is null");
            return;
        }
        Debug.LogErrorFormat("本次购买结果是否成功:{0}", mCurProductItemData.IsContentsObtained);
        mFinishedState =mCurProductItemData.IsContentsObtained
            ? FinishedState.BuySuccessful : FinishedState.BuyFailed;
        mCurProductItemData = null;//处理完购买结果后置空mCurProductItemData
        if (mFinishedState == FinishedState.BuySuccessful)
        {
            mMiniStoreTransition.Disappear();
        }
    }

    /// <summary>
    /// Treats an already-owned product as a successful outcome and closes the popup.
    /// </summary>
    private void OnStoreProductHasUnlocked()
    {
        mFinishedState = FinishedState.BuySuccessful;
        mMiniStoreTransition.Disappear();
    }

    #endregion
}
