/*
 * Scene manager for the store. InitUI gives atlas-less sprites the store atlas, shows or hides
 * buttons based on where the store was entered from, subscribes click handlers and builds the
 * product items. CleanUI removes those subscriptions. mPlayStatus gates input: product taps and UI
 * touch work only in StorePlay. A restore or purchase switches status and creates a
 * GameStoreProductPurchase whose onProcessFinished brings the scene back to StorePlay and
 * refreshes the price labels. Back returns to the previous scene in StorePlay, and passes to the
 * purchase object in StorePreview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;

[AddComponentMenu("Game/Global/Scene Manager - Store")]
public class GameStoreSceneManager : GameSceneManagerBase {

	protected enum PlayStatus{
		None,
		StorePlay,
		StorePreview,
		StoreRestore,
	}

	/// <summary>
	/// The status is None before PlayStart and after PlayEnd. StorePlay is the only status that
	/// accepts product taps.
	/// </summary>
	PlayStatus mPlayStatus = PlayStatus.None;
	
	
	
	public string uiDressStoreUIAtlasResourceName;

	UIAtlas mDressStoreUIAtlas;
	
	public GameObject uiDressStoreProductBigItemObjectPrefab;
	public GameObject uiDressStoreProductMediumItemObjectPrefab;
	public GameObject uiDressStoreProductSmallItemObjectPrefab;
	
	
	List<GameUIStoreProductSpriteButton> mProductButtons;
	
	public GameObject storeProductPurchaseObjectPrefab;
	
	GameStoreProductPurchase mGameStoreProductPurchase;
	
	
	protected override void InitSceneElementTypes() {
		base.InitSceneElementTypes ();
		
		// UI and Background are ORed into the element flags the base class already set.
		mOwnedSceneElementTypes = mOwnedSceneElementTypes |
			TallenorSceneManagerBase.SceneElementType.UI |
				TallenorSceneManagerBase.SceneElementType.Background;
	}
	/// <summary>
	/// Decides whether the GodMode button is visible and enters the removeAds placement check.
	/// Nothing in this class sets it to true.
	/// </summary>
	bool mStoreDebugMode = false;
	
	
	protected override void InitUI () {
		base.InitUI ();
		
		// The entry scene is read and then reset to Non, so a later store entry does not reuse it.
		// The Map button shows when the store was entered from Main, and Back shows otherwise.
		bool fromMap = GameMainController.SharedController.EnterStoreFromScene == GameSceneId.Main;
		GameMainController.SharedController.EnterStoreFromScene = GameSceneId.Non;
		
		mDressStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiDressStoreUIAtlasResourceName);
		// Only sprites with no atlas get the device-matched store atlas; sprites that already have
		// one keep it.
		foreach (UISprite sprite in mUiRootTrans.GetComponentsInChildren<UISprite>()){
			if(sprite.atlas == null){
				sprite.atlas = mDressStoreUIAtlas;
			}
		}
		foreach (GameUISpriteIDButton button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()){
			if(button.buttonId == GameButtonId.Store_Restore){
				if(!GamePluginManager.ShareManager.StoreKitCanRestore){
					button.gameObject.SetActive(false);
					// The hidden Restore button skips the handler subscription below.
					continue;
				}
			}else if(button.buttonId == GameButtonId.Common_Map){
				button.gameObject.SetActive(fromMap);
			}else if(button.buttonId==GameButtonId.Common_Back){
				button.gameObject.SetActive(!fromMap);
			}else if(button.buttonId == GameButtonId.Store_GodMode){
				button.gameObject.SetActive(mStoreDebugMode);
			}
			
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		InitStoreProductItems();
		
		// Ads stay hidden while the store is open; both back paths call ShowAds again before
		// leaving.
		TorvilorCommon.HideAds();
	}
	
	protected override void CleanUI ()
	{
		if(mUiRootTrans!=null){
			foreach (GameUISpriteIDButton button in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>()){
				button.onWidgetClicked -= OnSpriteButtonClicked;
				button.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		
		base.CleanUI ();
	}
	
	
	
	protected override void PlayStart ()
	{
		base.PlayStart ();
		
		mPlayStatus = PlayStatus.StorePlay;

		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Store),true);
	}
	
	protected override void PlayEnd ()
	{
		// The status becomes None before base.PlayEnd runs, which blocks product taps during
		// teardown.
		mPlayStatus = PlayStatus.None;
		
		base.PlayEnd ();
	}
	
	public override bool ProcessBackEvent ()
	{
		// The base class gets the first chance to handle the event. Otherwise ads are shown again,
		// and the event is reported as handled whatever the status.
		if(base.ProcessBackEvent ())
			return true;

		TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);

		switch(mPlayStatus){
			case PlayStatus.StorePlay:
				GameMainController.SharedController.WillReturnPrevScene();
				PlayEnd();
				break;
			case PlayStatus.StorePreview:
				if(mGameStoreProductPurchase!=null){
					mGameStoreProductPurchase.ProcessBackEvent();
				}
				break;
			default:
				break;
		}
		
		return true;
	}
	
	#region implemented abstract members of GameSceneManagerBase
	protected override bool AllowUITouch {
		get {
			// Touch is blocked in every status other than StorePlay, for example during a restore
			// or a GodMode preview.
			if(mPlayStatus!=PlayStatus.StorePlay){
				return false;
			}
			
			return base.AllowUITouch;
		}
	}
	
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool processed = true;
		GameButtonId buttonid = pButton.ButtonId;
		switch(buttonid){
			case GameButtonId.Common_Back:
				GameMainController.SharedController.WillReturnPrevScene();
				TorvilorCommon.ShowAds(TorvilorCommon.AdsPosition.Top);
				PlayEnd();
				break;
			case GameButtonId.Store_Restore:
				// A restore starts only when no purchase object exists, so repeated taps while one
				// is running do nothing.
				if(mGameStoreProductPurchase==null){
					GameObject purchaseObj = GameObject.Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
					if(purchaseObj!=null){
						mGameStoreProductPurchase = purchaseObj.GetComponent<GameStoreProductPurchase>();
						mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
						mPlayStatus = PlayStatus.StoreRestore;
						// The status stays StoreRestore until the purchase object raises
						// onProcessFinished.
						StartCoroutine(mGameStoreProductPurchase.ProcessRestore());
					}
				}
				break;
			case GameButtonId.Store_GodMode:
				{
					// GodMode records Unlock_All directly in GameData and then runs the shared
					// finish handler, which sets the status back to StorePlay.
					mPlayStatus = PlayStatus.StorePreview;
					string productId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
					GameData.SharedData.PurchaseStoreProduct(productId);
					OnStoreProductProductProcessFinished();
				}
				break;
			default:
				processed = false;
				break;
		}
		
		// Button ids not handled here fall through to the base class.
		if(!processed){
			processed = base.ProcessButtonClick(pButton);
		}
		
		return processed;
	}
	#endregion

	void InitStoreProductItems(){
		foreach(GameUIStoreProductSpriteButton button in mUiRootTrans.GetComponentsInChildren<GameUIStoreProductSpriteButton>()){
			if(button.name.ToLower().Contains("removeads")){
				break;
			}
			
		}
		
		
		UIGrid middleGrid = null;
		UIGrid upGrid = null;
		UIGrid downGrid = null;
		// Grids are found by lowercase name substring, checked in order: smallmiddle, then
		// smallup, then smalldown.
		foreach (UIGrid grid in mUiRootTrans.GetComponentsInChildren<UIGrid>()){
			string name = grid.name.ToLower();
			if(name.Contains ("smallmiddle")){
				middleGrid = grid;
			}else if(name.Contains ("smallup")){
				upGrid = grid;
			}else if(name.Contains ("smalldown")){
				downGrid = grid;
			}
		}
		
		GameUIStoreProductSpriteButton newRoleButton;
		
		mProductButtons = new List<GameUIStoreProductSpriteButton>();
		
		List<TallenorStoreProductItemData> storeProductDatas = GameData.SharedData.StoreProductDatas;
		GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		string removeAdsBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
		GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Feed);
		GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Hospital);
		string sceneLimitationPhotoBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo);
		string sceneLimitationShowerBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Shower);
		GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses);
		// Only two products get an item: the Shower bundle goes into the up grid and the Photo
		// bundle into the down grid. Every other bundle id, or a missing grid, leaves newRoleObj
		// null, and that entry is skipped.
		for(int pi=0;pi<storeProductDatas.Count;++pi){
			GameObject newRoleObj = null;
			string bundleId = storeProductDatas[pi].BundleId;
			if(bundleId == sceneLimitationShowerBundleId){
				if(upGrid!=null){
					newRoleObj = upGrid.gameObject.AddChild(uiDressStoreProductSmallItemObjectPrefab);
				}
			}else if (bundleId == sceneLimitationPhotoBundleId){
				if(downGrid!=null){
					newRoleObj = downGrid.gameObject.AddChild(uiDressStoreProductSmallItemObjectPrefab);
				}
			}
			
			if(newRoleObj==null){
				continue;
			}
			
			if(bundleId==removeAdsBundleId && !mStoreDebugMode && !GamePluginManager.ShareManager.StoreKitCanRestore){
				Vector3 pos = newRoleObj.transform.localPosition;
				
				newRoleObj.transform.localPosition = new Vector3(0,pos.y,pos.z);
			}
			
			// Each spawned item's handlers are subscribed here; this is separate from the scene
			// buttons handled in InitUI and CleanUI.
			newRoleButton = newRoleObj.GetComponent<GameUIStoreProductSpriteButton>();
			
			newRoleButton.onWidgetClicked += OnStoreProductButtonClicked;
			newRoleButton.onWidgetPressed += OnStoreProductButtonPressed;
			
			newRoleButton.UiAtlas = mDressStoreUIAtlas;
			
			foreach(UISprite sprite in newRoleButton.GetComponentsInChildren<UISprite>()){
				if(sprite.atlas == null){
					sprite.atlas = mDressStoreUIAtlas;
				}
			}
			
			
			newRoleButton.StoreProductData = storeProductDatas[pi];
			// The depth and name follow the data index. For pi = 7 the depth is 107 and the name
			// starts "007 StoreProduct - ", so items sort in data order.
			newRoleButton.Depth = 100+pi;
			newRoleButton.name = string.Format("{0:D3}",pi) + " StoreProduct - "+storeProductDatas[pi].BundleId;
			
			mProductButtons.Add(newRoleButton);
		}
		
		upGrid.repositionNow = true;
		middleGrid.repositionNow = true;
		downGrid.repositionNow = true;
	}
	
	void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton){
		// Taps are ignored outside StorePlay.
		if(mPlayStatus!=PlayStatus.StorePlay){
			return;
		}
		
		Debug.LogWarning("XXXXXXXXXXXXX");
		GameUIStoreProductSpriteButton storeProductButton = (GameUIStoreProductSpriteButton)pButton;
		
		// An already-owned product only shows an optional info prompt and starts no purchase.
		if(storeProductButton.StoreProductData.IsContentsObtained){
			if(GamePluginManager.ShareManager.StoreKitShouldShowPrompt){
				StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                                            Localization.Get("txt_prompt_info_store_unlocked"), 
				                                                            Localization.Get("txt_prompt_button_ok"),
				                                                            null,null));
			}
			return;
		}
		
		if(mGameStoreProductPurchase!=null){
			mGameStoreProductPurchase = null;
		}
		
		// A new purchase object is created for each accepted tap. Its finish event goes to
		// OnStoreProductProductProcessFinished, like restore.
		GameObject purchaseObj = GameObject.Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
		if(purchaseObj!=null){
			mGameStoreProductPurchase = purchaseObj.GetComponent<GameStoreProductPurchase>();
			mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
			StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(storeProductButton.StoreProductData));
		}
	}
	
	void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown){
		if(mPlayStatus!=PlayStatus.StorePlay){
			return;
		}
		
		pButton.Pressed = pIsDown;
		
		string unlockAllBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		
		// While the Unlock_All button is held, its TweenScale is paused; it resumes on release.
		if(((GameUIStoreProductSpriteButton)pButton).StoreProductData.BundleId == unlockAllBundleId){
			TweenScale tween = pButton.GetComponent<TweenScale>();
			if(tween!=null){
				tween.enabled = !pIsDown;
			}
		}
		
	}
	
	/// <summary>
	/// The shared finish handler for restore, purchase preview and GodMode. It drops the purchase
	/// reference, requests asset cleanup, refreshes prices and sets the status back to StorePlay.
	/// </summary>
	void OnStoreProductProductProcessFinished(){
		mGameStoreProductPurchase = null;
		
		GameMainController.SharedController.RequestCleanAssets();
		
		UpdateStoreProductItemPriceLabels();

		mPlayStatus = PlayStatus.StorePlay;
	}
	
	public void UpdateStoreProductItemPriceLabels(){
		// Returns early if InitStoreProductItems has not yet built the item list.
		if(mProductButtons==null){
			return;
		}
		foreach(GameUIStoreProductSpriteButton btn in mProductButtons){
			btn.UpdatePriceLabel();
		}
	}
	
}
