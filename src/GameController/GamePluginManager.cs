using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using RenreRia.GlobalCommon;
using TORVILOR;

/// <summary>
/// The game's facade over the native side (the WJUtils SDK bridge and the device): back key, local notifications,
/// activity indicator, info pages, store products (purchase and restore), alert views, photo album and web cams.
/// </summary>
[AddComponentMenu("Game/Global/Plugin Manager")]
public class GamePluginManager : MonoBehaviour
{
	#region define

	// prefix of the game's own store product ids ("com.zenmenia." ids are mapped to the channel's IAP ids by StoreTemplate)
	private const string mStoreProductBundlePrefix = "com.zenmenia.cocopony.";

	// the reminder sent one day after the last play
	private const string mLocalNotificationKey = "GamePluginManager_LocalNotificationDate";
	private const double mLocalNotificationDelayDays = 1.0;

	// longest side of a screenshot or a camera picture, in pixels
	private const float mScreenshotMaxSize = 1024f;

	// the album folder when the channel names none
	private const string mDefaultAlbumFolder = "Album";

	#endregion

	#region Member Variables

	private static GamePluginManager mShareManager = null;

	private bool mStoreProductInfoIsUpdated = false;

	private bool mActivityIndicatorIsShowing = false;
	private string mActivityIndicatorText = null;

	private string mBackWebCamDeviceName = null;
	private string mForeWebCamDeviceName = null;

	// answers of the SDK's store
	private string mPurchasingIapId = null;
	private bool mPurchaseIsAnswered = false;
	private bool mPurchaseIsPaid = false;
	private bool mRestoreIsAnswered = false;
	private bool mRestoreIsDone = false;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		if (mShareManager == null)
		{
			mShareManager = this;
		}
	}

	void OnDestroy()
	{
		WJUtils.OnPurchaseResult -= OnPurchaseResult;
		WJUtils.OnRestoreResult -= OnRestoreResult;
		if (mShareManager == this)
		{
			mShareManager = null;
		}
	}

	#endregion

	#region Interfaces

	/// <summary>
	/// The single instance (created, kept across scenes, on first use).
	/// </summary>
	public static GamePluginManager ShareManager
	{
		get
		{
			if (mShareManager == null)
			{
				GameObject tObject = new GameObject("_GamePluginManager");
				DontDestroyOnLoad(tObject);
				mShareManager = tObject.AddComponent<GamePluginManager>();
			}
			return mShareManager;
		}
	}

	/// <summary>
	/// Starts the SDK and listens to its store answers.
	/// </summary>
	public void Init()
	{
		ListenToStore();
		TorvilorCommon._Init();
	}

	/// <summary>
	/// Cleans up before the game quits: stops listening to the SDK, hides the indicator, saves the settings.
	/// </summary>
	public void Clean()
	{
		WJUtils.OnPurchaseResult -= OnPurchaseResult;
		WJUtils.OnRestoreResult -= OnRestoreResult;
		StopActivityIndicator();
		PlayerPrefs.Save();
	}

	#region Device

	/// <summary>
	/// The back key (Android) was pressed this frame.
	/// </summary>
	public bool BackKeyIsTouched
	{
		get
		{
			return Input.GetKeyDown(KeyCode.Escape);
		}
	}

	/// <summary>
	/// The device's language, for the art that has one version per language.
	/// </summary>
	public GameLanguage Language
	{
		get
		{
			bool tIsRussian = Application.platform == RuntimePlatform.Android
				? RenreRiaAndroid.GetCurrentLanguage().StartsWith("ru")
				: Application.systemLanguage == SystemLanguage.Russian;
			if (tIsRussian)
			{
				return GameLanguage.Russia;
			}

			switch (TallenorPlatformSpecialSettings.Language)
			{
			case TallenorLanguage.ChineseSimplified:
				return GameLanguage.ChineseSimplified;
			case TallenorLanguage.ChineseTraditional:
				return GameLanguage.ChineseTraditional;
			case TallenorLanguage.Japanese:
				return GameLanguage.Japanese;
			case TallenorLanguage.Korean:
				return GameLanguage.Korean;
			default:
				return GameLanguage.English;
			}
		}
	}

	/// <summary>
	/// Low-end devices free the unused assets after each scene.
	/// </summary>
	public bool ShouldCleanAssetsAfterSceneExited
	{
		get
		{
			return TallenorPlatformSpecialSettings.IsLowEndDevice;
		}
	}

	/// <summary>
	/// Shows the native "busy" indicator with pText.
	/// </summary>
	public void StartActivityIndicator(string pText)
	{
		mActivityIndicatorIsShowing = true;
		mActivityIndicatorText = pText;
		Debug.Log("GamePluginManager: activity indicator on: " + pText);
	}

	/// <summary>
	/// Hides the "busy" indicator.
	/// </summary>
	public void StopActivityIndicator()
	{
		if (!mActivityIndicatorIsShowing)
		{
			return;
		}
		mActivityIndicatorIsShowing = false;
		Debug.Log("GamePluginManager: activity indicator off: " + mActivityIndicatorText);
		mActivityIndicatorText = null;
	}

	#endregion

	#region Local Notifications

	/// <summary>
	/// Schedules the reminder to come back (one day later); a new game version drops the ones it scheduled before.
	/// </summary>
	public void InitLocalNotifications(bool pRecordVersionChanged)
	{
		if (pRecordVersionChanged)
		{
			CleanLocalNotifications();
		}

		DateTime tFireDate = DateTime.Now.AddDays(mLocalNotificationDelayDays);
		PlayerPrefs.SetString(mLocalNotificationKey, tFireDate.ToString("o"));
		PlayerPrefs.Save();
		Debug.Log("GamePluginManager: local notification scheduled at " + tFireDate);
	}

	/// <summary>
	/// Cancels the scheduled reminders (the player is back).
	/// </summary>
	public void CleanLocalNotifications()
	{
		if (!PlayerPrefs.HasKey(mLocalNotificationKey))
		{
			return;
		}
		PlayerPrefs.DeleteKey(mLocalNotificationKey);
		PlayerPrefs.Save();
	}

	#endregion

	#region Info Pages

	/// <summary>
	/// A parental gate guards the links out of the game (App Store rules).
	/// </summary>
	public bool IsParentalGateEnabled
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer || WJUtils.GetChannelName() == "APP_STORE";
		}
	}

	/// <summary>
	/// Opens the "for parents" page of the channel.
	/// </summary>
	public void ShowForParents()
	{
		TorvilorUtil.ShowForParents();
	}

	/// <summary>
	/// Opens the terms of use (the privacy policy page) of the channel.
	/// </summary>
	public void ShowTermsOfUse()
	{
		TorvilorUtil.ShowPrivacry();
	}

	/// <summary>
	/// The game's page in the channel's store.
	/// </summary>
	public string appLinkUrl
	{
		get
		{
			CommonTemplate tTemplate = TorvilorUtil.CommonTemp;
			return tTemplate != null ? tTemplate.THIS_APP_STORE_URL : string.Empty;
		}
	}

	/// <summary>
	/// Shows a native alert; pOnFinished gets true when it is closed with pOkButton.
	/// The SDK's message box has one button, its OK one.
	/// </summary>
	public IEnumerator AlertViewShow(string pTitle, string pMessage, string pOkButton, string pOtherButton, Action<bool> pOnFinished)
	{
		WJUtils.ShowMessageBox(string.IsNullOrEmpty(pTitle) ? pMessage : pTitle + "\n" + pMessage);

		// the box closes on a later frame
		yield return null;

		if (pOnFinished != null)
		{
			pOnFinished(true);
		}
	}

	#endregion

	#region Store

	/// <summary>
	/// The store bundle id of a game product ("com.zenmenia.cocopony." + the product's name in lower case).
	/// </summary>
	public string StoreProductBundleIdentifier(GameStoreProductId pProductId)
	{
		return mStoreProductBundlePrefix + pProductId.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// The prices of the products have been read from the store.
	/// </summary>
	public bool StoreProductInfoIsUpdated
	{
		get
		{
			return mStoreProductInfoIsUpdated;
		}
	}

	/// <summary>
	/// The channel has a store, so its prompts (already bought, previews) are shown.
	/// </summary>
	public bool StoreKitShouldShowPrompt
	{
		get
		{
			return TorvilorCommon.IsAllowStore();
		}
	}

	/// <summary>
	/// The channel's store can restore earlier purchases.
	/// </summary>
	public bool StoreKitCanRestore
	{
		get
		{
			return TorvilorCommon.IsAllowStore();
		}
	}

	/// <summary>
	/// Reads the products' prices from the store into the game's products, then refreshes the store's price labels.
	/// </summary>
	public IEnumerator StoreKitUpdateProductInfos()
	{
		List<object> tProductInfos = WJUtils.GetProductInfoList() as List<object>;
		yield return null;

		if (tProductInfos == null || tProductInfos.Count == 0)
		{
			Debug.LogWarning("GamePluginManager: the store has no product info.");
			yield break;
		}

		foreach (TallenorStoreProductItemData tProduct in GameData.SharedData.StoreProductDatas)
		{
			string tIapId = TorvilorCommon.GetIapId(tProduct.BundleId);
			foreach (object tInfo in tProductInfos)
			{
				Dictionary<string, object> tInfoDict = tInfo as Dictionary<string, object>;
				if (tInfoDict == null || !tInfoDict.ContainsKey("productID") || (string)tInfoDict["productID"] != tIapId)
				{
					continue;
				}
				string tPrice = tInfoDict.ContainsKey("productPrice") ? (string)tInfoDict["productPrice"] : string.Empty;
				int tNumberStart = 0;
				while (tNumberStart < tPrice.Length && !char.IsDigit(tPrice[tNumberStart]))
				{
					tNumberStart++;
				}
				tProduct.CurrencySymbol = tPrice.Substring(0, tNumberStart).Trim();
				tProduct.Price = tPrice.Substring(tNumberStart).Trim();
				break;
			}
		}
		mStoreProductInfoIsUpdated = true;

		if (GameMainController.SharedController != null)
		{
			GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
		}
	}

	/// <summary>
	/// Buys a product through the SDK's store; when it is paid the game gets its contents (GameData.PurchaseStoreProduct).
	/// </summary>
	public IEnumerator StoreKitPurchaseProduct(string pBundleId)
	{
		string tIapId = TorvilorCommon.GetIapId(pBundleId);
		if (string.IsNullOrEmpty(tIapId))
		{
			Debug.LogError("GamePluginManager: no IAP id for " + pBundleId);
			yield break;
		}

		// bought before: only the contents are missing
		if (WJUtils.IsInAppPurchased(tIapId))
		{
			ObtainPurchasedProduct(pBundleId);
			yield break;
		}

		ListenToStore();
		StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
		mPurchasingIapId = tIapId;
		mPurchaseIsAnswered = false;
		mPurchaseIsPaid = false;
		WJUtils.PurchaseInApp(tIapId);
		while (!mPurchaseIsAnswered)
		{
			yield return null;
		}
		mPurchasingIapId = null;
		StopActivityIndicator();

		if (mPurchaseIsPaid)
		{
			TorvilorCommon.OneIapPurchased();
			ObtainPurchasedProduct(pBundleId);
		}
		else
		{
			Debug.Log("GamePluginManager: " + pBundleId + " was not bought.");
		}
	}

	/// <summary>
	/// Restores the earlier purchases: every product the store keeps as bought gets its contents again.
	/// </summary>
	public IEnumerator StoreKitRestore()
	{
		ListenToStore();
		StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
		mRestoreIsAnswered = false;
		mRestoreIsDone = false;
		WJUtils.RestoreInApp();
		while (!mRestoreIsAnswered)
		{
			yield return null;
		}
		StopActivityIndicator();

		if (mRestoreIsDone)
		{
			foreach (GameStoreProductId tProductId in Enum.GetValues(typeof(GameStoreProductId)))
			{
				string tBundleId = StoreProductBundleIdentifier(tProductId);
				if (WJUtils.IsInAppPurchased(TorvilorCommon.GetIapId(tBundleId)))
				{
					ObtainPurchasedProduct(tBundleId);
				}
			}
		}
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.NotifyOnBillingPurchaseRestored(mRestoreIsDone);
	}

	#endregion

	#region Photo Album And Cameras

	/// <summary>
	/// Scale of a screenshot or a camera picture to the screen: whole, or smaller so that its longest side stays within 1024 pixels.
	/// </summary>
	public float ScreenshotScaleRatio
	{
		get
		{
			float tLongSide = Mathf.Max(Screen.width, Screen.height);
			return tLongSide > mScreenshotMaxSize ? mScreenshotMaxSize / tLongSide : 1f;
		}
	}

	/// <summary>
	/// Saves the image at pImagePath into the photo album (the channel's album folder); pOnFailed is called when it cannot.
	/// </summary>
	public IEnumerator PhotoAlbumSaveImage(string pImagePath, Action pOnFailed)
	{
		yield return null;

		try
		{
			string tFolder = AlbumFolder;
			Directory.CreateDirectory(tFolder);
			string tTarget = Path.Combine(tFolder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + Path.GetExtension(pImagePath));
			File.Copy(pImagePath, tTarget, true);
			Debug.Log("GamePluginManager: saved " + pImagePath + " to the album as " + tTarget);
		}
		catch (Exception e)
		{
			Debug.LogWarning("GamePluginManager: cannot save " + pImagePath + " to the album: " + e.Message);
			if (pOnFailed != null)
			{
				pOnFailed();
			}
		}
	}

	/// <summary>
	/// Picks a picture of the photo album (the newest one); pOnPicked gets it, or null when the album is empty.
	/// </summary>
	public IEnumerator PhotoAlbumPickImage(Vector2 pScreenPos, Action<TallenorTextureRefData> pOnPicked)
	{
		yield return null;

		TallenorTextureRefData tPicked = null;
		string tFolder = AlbumFolder;
		if (Directory.Exists(tFolder))
		{
			string tNewest = null;
			DateTime tNewestTime = DateTime.MinValue;
			foreach (string tFile in Directory.GetFiles(tFolder))
			{
				string tExtension = Path.GetExtension(tFile).ToLowerInvariant();
				if (tExtension != ".png" && tExtension != ".jpg" && tExtension != ".jpeg")
				{
					continue;
				}
				DateTime tTime = File.GetLastWriteTime(tFile);
				if (tNewest == null || tTime > tNewestTime)
				{
					tNewest = tFile;
					tNewestTime = tTime;
				}
			}
			if (tNewest != null)
			{
				tPicked = new TallenorTextureRefData("file://" + tNewest, -1);
			}
		}

		if (tPicked == null)
		{
			Debug.Log("GamePluginManager: the photo album has no picture.");
		}
		if (pOnPicked != null)
		{
			pOnPicked(tPicked);
		}
	}

	/// <summary>
	/// Name of the back (world-facing) camera; null when there is none (or before SetWebCamDeviceName).
	/// </summary>
	public string BackWebCamDeviceName
	{
		get
		{
			return mBackWebCamDeviceName;
		}
	}

	/// <summary>
	/// Name of the front (user-facing) camera; null when there is none (or before SetWebCamDeviceName).
	/// </summary>
	public string ForeWebCamDeviceName
	{
		get
		{
			return mForeWebCamDeviceName;
		}
	}

	/// <summary>
	/// The front camera's picture comes upside down (Android devices mount it turned half a turn).
	/// </summary>
	public bool FrontFacingCameraIsReversed
	{
		get
		{
			return Application.platform == RuntimePlatform.Android;
		}
	}

	/// <summary>
	/// The back camera's picture comes upside down: never, the back camera is the orientation the pictures are turned to.
	/// </summary>
	public bool BackFacingCameraIsReversed
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Reads the device's cameras (after the camera permission was given): the first front and the first back one.
	/// </summary>
	public void SetWebCamDeviceName()
	{
		mBackWebCamDeviceName = null;
		mForeWebCamDeviceName = null;
		foreach (WebCamDevice tDevice in WebCamTexture.devices)
		{
			if (tDevice.isFrontFacing)
			{
				if (mForeWebCamDeviceName == null)
				{
					mForeWebCamDeviceName = tDevice.name;
				}
			}
			else if (mBackWebCamDeviceName == null)
			{
				mBackWebCamDeviceName = tDevice.name;
			}
		}
	}

	#endregion

	#endregion

	#region Private Methods

	// the channel's photo album folder
	private string AlbumFolder
	{
		get
		{
			CommonTemplate tTemplate = TorvilorUtil.CommonTemp;
			string tFolderName = (tTemplate != null && !string.IsNullOrEmpty(tTemplate.SAVETO_ALBUM_FOLDER)) ? tTemplate.SAVETO_ALBUM_FOLDER : mDefaultAlbumFolder;
			return Path.Combine(Application.persistentDataPath, tFolderName);
		}
	}

	// gives the game the contents of a bought product (Unlock_All: of every product; RemoveAds: removes the ads)
	private void ObtainPurchasedProduct(string pBundleId)
	{
		GameData tData = GameData.SharedData;
		if (pBundleId == StoreProductBundleIdentifier(GameStoreProductId.Unlock_All))
		{
			foreach (TallenorStoreProductItemData tProduct in tData.StoreProductDatas)
			{
				tData.PurchaseStoreProduct(tProduct.BundleId);
			}
		}
		else if (pBundleId == StoreProductBundleIdentifier(GameStoreProductId.RemoveAds))
		{
			TorvilorCommon.RemoveAds();
			tData.RemoveAds();
		}
		tData.PurchaseStoreProduct(pBundleId);
	}

	// (again) listens to the answers of the SDK's store
	private void ListenToStore()
	{
		WJUtils.OnPurchaseResult -= OnPurchaseResult;
		WJUtils.OnPurchaseResult += OnPurchaseResult;
		WJUtils.OnRestoreResult -= OnRestoreResult;
		WJUtils.OnRestoreResult += OnRestoreResult;
	}

	private void OnPurchaseResult(string pIapId, bool pPurchased)
	{
		if (pIapId != mPurchasingIapId)
		{
			return;
		}
		mPurchaseIsPaid = pPurchased;
		mPurchaseIsAnswered = true;
	}

	private void OnRestoreResult(bool pIsDone)
	{
		mRestoreIsDone = pIsDone;
		mRestoreIsAnswered = true;
	}

	#endregion
}
