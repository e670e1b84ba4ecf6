// Stand-in for the WJUtils SDK bridge (channel, in-app billing, banner ads, reward videos, native dialogs): not the maker's code, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class WJUtils
{
	public delegate void RewardVideoCallbackDelegate(string rewardKey, int rewardTag);
	public delegate void PurchaseCallbackDelegate(string iapId, bool purchased);

	public static event RewardVideoCallbackDelegate OnGetFreeRewardVideoStart;
	public static event RewardVideoCallbackDelegate OnGetFreeRewardVideoClose;
	public static event Action<bool> OnRequestCameraPermissionCallback;
	/// <summary>Answer of PurchaseInApp: the IAP id and whether it was paid.</summary>
	public static event PurchaseCallbackDelegate OnPurchaseResult;
	/// <summary>Answer of RestoreInApp.</summary>
	public static event Action<bool> OnRestoreResult;

	/// <summary>Any paid purchase also removes the ads.</summary>
	public static bool s_removeAdsByPurchaseAnything = true;

	private const string mAdsRemovedKey = "__WJUtils_AdsRemoved__";
	private const string mIapDisabledKey = "__WJUtils_IapDisabled__";
	private const string mGetFreeKeyPrefix = "__WJUtils_GetFree__";
	private static bool mBannerShown;

	internal static void ResetStandIn()
	{
		OnGetFreeRewardVideoStart = null;
		OnGetFreeRewardVideoClose = null;
		OnRequestCameraPermissionCallback = null;
		OnPurchaseResult = null;
		OnRestoreResult = null;
		s_removeAdsByPurchaseAnything = true;
		mBannerShown = false;
	}

	#region Channel and device
	public static string GetChannelName()
	{
		return SdkStandIn.Channel;
	}

	public static string GetThisAppVerName()
	{
		return Application.version;
	}

	public static bool IsNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void CallAction_Void(int action, string param)
	{
		SdkStandIn.Record("CallAction_Void", action, param);
		if (action == 16)
		{
			Application.Quit();
		}
	}

	public static string CallAction_Retstr(int action, string param)
	{
		SdkStandIn.Record("CallAction_Retstr", action, param);
		string tReply;
		return SdkStandIn.ActionReplies.TryGetValue(action, out tReply) ? tReply : "";
	}
	#endregion

	#region Dialogs and pages
	public static void ShowMessageBox(string message)
	{
		SdkStandIn.Record("ShowMessageBox", message);
		Debug.Log("WJUtils message box: " + message);
	}

	public static void OpenURL(string url, bool inApp)
	{
		Application.OpenURL(url);
	}

	public static void PromptForRating(string title, string message, string url, bool force)
	{
		SdkStandIn.Record("PromptForRating", title, message, url, force);
	}

	public static void InitPromote()
	{
		SdkStandIn.Record("InitPromote");
	}

	public static bool IsMoreGameEnabled()
	{
		return IsNetworkAvailable();
	}

	public static void RequestCameraPermission()
	{
		SdkStandIn.Record("RequestCameraPermission");
		SdkStandIn.Later(() =>
		{
			if (OnRequestCameraPermissionCallback != null)
			{
				OnRequestCameraPermissionCallback(SdkStandIn.CameraAllowed);
			}
		});
	}
	#endregion

	#region In-app billing
	/// <summary>The SDK keeps a purchase as PlayerPrefs[iapId] = 1.</summary>
	public static bool IsInAppPurchased(string iapId)
	{
		return !string.IsNullOrEmpty(iapId) && PlayerPrefs.GetInt(iapId, 0) == 1;
	}

	public static bool IsInAppPurchased(string iapId, string fullVersionIapId)
	{
		return IsInAppPurchased(iapId) || IsInAppPurchased(fullVersionIapId);
	}

	public static void SetInAppPurchased(string iapId, bool purchased)
	{
		if (string.IsNullOrEmpty(iapId))
		{
			return;
		}
		PlayerPrefs.SetInt(iapId, purchased ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static void SetIapDisabled(bool disabled)
	{
		PlayerPrefs.SetInt(mIapDisabledKey, disabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>The store's product list: Dictionary entries with productID, productPrice, productDescription.</summary>
	public static object GetProductInfoList()
	{
		var tList = new List<object>();
		foreach (var item in SdkStandIn.Prices)
		{
			tList.Add(new Dictionary<string, object> { { "productID", item.Key }, { "productPrice", item.Value }, { "productDescription", "" } });
		}
		return tList;
	}

	/// <summary>Buys an IAP; the answer comes through OnPurchaseResult on a later frame (paid only when a test allows it).</summary>
	public static void PurchaseInApp(string iapId)
	{
		SdkStandIn.Record("PurchaseInApp", iapId);
		bool tPaid = SdkStandIn.PurchasesPay && PlayerPrefs.GetInt(mIapDisabledKey, 0) == 0;
		SdkStandIn.Later(() =>
		{
			if (tPaid)
			{
				SetInAppPurchased(iapId, true);
				if (s_removeAdsByPurchaseAnything)
				{
					SetAdsRemoved(true);
				}
			}
			if (OnPurchaseResult != null)
			{
				OnPurchaseResult(iapId, tPaid);
			}
		});
	}

	/// <summary>Restores what the store keeps (the PlayerPrefs marks, left as they are); answers true through OnRestoreResult on a later frame.</summary>
	public static void RestoreInApp()
	{
		SdkStandIn.Record("RestoreInApp");
		SdkStandIn.Later(() =>
		{
			if (OnRestoreResult != null)
			{
				OnRestoreResult(true);
			}
		});
	}
	#endregion

	#region Banner ads
	public static void ShowAds(string name, char sizeType, int x, int y)
	{
		SdkStandIn.Record("ShowAds", name, sizeType, x, y);
		mBannerShown = true;
	}

	public static void HideAds()
	{
		SdkStandIn.Record("HideAds");
		mBannerShown = false;
	}

	public static bool IsAdsVisible()
	{
		return mBannerShown;
	}

	public static bool IsAdsReallyVisible()
	{
		return mBannerShown && !IsAdsRemoved();
	}

	public static Vector2 GetAdsRealSize(char sizeType)
	{
		return IsAdsReallyVisible() ? new Vector2(320f, 50f) : Vector2.zero;
	}

	public static void SetAdsRemoved(bool removed)
	{
		PlayerPrefs.SetInt(mAdsRemovedKey, removed ? 1 : 0);
		PlayerPrefs.Save();
		if (removed && mBannerShown)
		{
			HideAds();
		}
	}

	public static bool IsAdsRemoved()
	{
		return PlayerPrefs.GetInt(mAdsRemovedKey, 0) == 1;
	}
	#endregion

	#region Reward videos
	public static bool IsGetFreeUnlocked(string key)
	{
		return PlayerPrefs.GetInt(mGetFreeKeyPrefix + key, 0) == 1;
	}

	public static void SetGetFreeUnlocked(string key, bool unlocked)
	{
		PlayerPrefs.SetInt(mGetFreeKeyPrefix + key, unlocked ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool IsGetFreeRewardVideoReady()
	{
		return SdkStandIn.RewardVideoReady;
	}

	/// <summary>Plays a reward video for key; when it closes (a later frame) a watched video unlocks key and OnGetFreeRewardVideoClose reports rewardTag 1, otherwise 0.</summary>
	public static void PlayGetFreeRewardVideo(string key, bool unlockOnReward)
	{
		SdkStandIn.Record("PlayGetFreeRewardVideo", key);
		bool tWatched = SdkStandIn.RewardVideoReady;
		if (tWatched && OnGetFreeRewardVideoStart != null)
		{
			OnGetFreeRewardVideoStart(key, 0);
		}
		SdkStandIn.Later(() =>
		{
			if (tWatched && unlockOnReward)
			{
				SetGetFreeUnlocked(key, true);
			}
			if (OnGetFreeRewardVideoClose != null)
			{
				OnGetFreeRewardVideoClose(key, tWatched ? 1 : 0);
			}
		});
	}
	#endregion
}
