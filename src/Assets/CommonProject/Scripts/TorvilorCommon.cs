/*
 * Decides purchases, ad display and channel locks on top of WJUtils and the StoreTemplate table. A
 * lazily built list of IapPurchased entries caches each store entry's key, alternate key, IAP id
 * and purchase state. SetInAppPurchased and OneIapPurchased refresh that cache after state
 * changes, and the unlock queries read from it. Banner and interstitial calls return early once a
 * redeem code was used or ads were removed. Channel rules decide whether items unlock
 * automatically, by ad or by purchase, and _Init does the channel-specific setup at startup.
 */
using TabTale.Plugins.PSDK;
using System.Collections.Generic;
using UnityEngine;
using TORVILOR;

public class TorvilorCommon
{
    // 应用游戏做控制，清除密钥dock操作
    public const int RESTORE_TAG                = 9001;       
    // 应用游戏做控制，是否购买过dock操作
    public const int PURCHASED_TAG              = 9002;   

    /// <summary>
    /// PlayerPrefs key that holds 1 once a redeem code has unlocked the game; a missing key reads
    /// as 0, meaning not redeemed.
    /// </summary>
    static private string _PurchasedRedeemKey = "__Torvilor_PurchasedRedeem__";

    /// <summary>
    /// 是否通过兑换码解锁
    /// </summary>
    static public bool IsPurchasedRedeem
    {
        get
        {
            return 1 == PlayerPrefs.GetInt(_PurchasedRedeemKey, 0);
        }

        // Only true is written; assigning false leaves a stored 1 untouched, so this property can
        // never clear the flag.
        set
        {
            if(value)
                PlayerPrefs.SetInt(_PurchasedRedeemKey, 1);
        }
    }
    
    
    
    // -------------- 不留一条命 -------------------------
    const bool _DebugNoLock = false;

    // -------------- 虚拟模块. 成品_FullVersion -------------------------
    const string _FullVersion = "FullVersion";
    const string _NoAds = "NoAds";
 
    // -------------- 脱离coco -------------------------
    const string _AllItems = "AllItems";
    const string _TallenorIapIDStart = "com.zenmenia.";
    const bool _UseIapArray = true;
    /// <summary>
    /// One cached store entry. IsMyIap matches a lookup string against the template key, the
    /// alternate key or the IAP id, so callers may pass any of the three.
    /// </summary>
    protected class IapPurchased
    {
        public bool IsMyIap(string keyOrIap)
        {
            return key == keyOrIap || comKey == keyOrIap || iapId == keyOrIap;
        }
        public string key = "";
        public string comKey = "";
        public string iapId = "";
         
        public bool purchased;
    }

    // _TallenorIapIDStart为前缀 用IAP做判断,
    // 根据商店模板不管是coco(zenmenia.)还是自有前缀开头的iap概念key来判断.
    static protected List<IapPurchased> _IapPurchasedArray;

    /// <summary>
    /// Built on first access, and rebuilt whenever the list is empty, from StoreTemplate.Dic().
    /// Each purchased flag comes from the one-argument WJUtils.IsInAppPurchased. An empty store
    /// table leaves the list empty, so it is rebuilt on every access.
    /// </summary>
    static protected List<IapPurchased> IapPurchasedArray
    {
        get
        {           
            if (_IapPurchasedArray == null || _IapPurchasedArray.Count <= 0)
            {
                _IapPurchasedArray = new List<IapPurchased>();
                foreach (var items in StoreTemplate.Dic())
                {
                    var temp = new IapPurchased();
                    temp.key = items.Key;
                    temp.comKey = items.Value.ComKey;
                    temp.iapId = items.Value.IapId;
                    temp.purchased = WJUtils.IsInAppPurchased(
                        temp.iapId);

                   _IapPurchasedArray.Add(temp);
                }
            }
            return _IapPurchasedArray;
        }
    }

    // 得到实际的iap
    protected static void RefreshIapPurchasedArray()
    {
        // Updates the existing entries in place without rebuilding the list. It passes the
        // FullVersion IAP id as a second argument to the purchase check.
        foreach (IapPurchased temp in IapPurchasedArray)
        {
            temp.purchased = WJUtils.IsInAppPurchased(
                     temp.iapId, StoreTemplate.Tem(_FullVersion).IapId);
        }
    }

    // 说明全真卡点哪里都可以解
    protected static bool IsOnePurchasedFromIapPurchasedArray<T>(T key)
    {
        // Returns true as soon as a purchased entry matches FullVersion, so a full unlock
        // satisfies any key. Otherwise it is true only for a purchased entry matching
        // key.ToString(). Example: asking for AllItems with only FullVersion bought returns true.
        foreach (IapPurchased iap in IapPurchasedArray)
        {
            // 全解工具里内容, 单项道具开启的时候,防止先全解了过一会又走当项
            if (iap.IsMyIap(_FullVersion) && iap.purchased)
            {
                return true;
            }
            else if (iap.IsMyIap(key.ToString()) && iap.purchased)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 用作于code里看组关系是否内购
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="itemId"></param>
    /// <returns></returns>
    static public string GetIapId<T>(T itemId)
    {
        // Ids starting with _TallenorIapIDStart are treated as alternate keys and matched against
        // ComKey; other ids are looked up as template keys. Either path returns an empty string
        // when nothing matches.
        string id = itemId.ToString();
        if(id.StartsWith(_TallenorIapIDStart))
        {
            
            foreach (var items in StoreTemplate.Dic())
            {
                if(items.Value.ComKey == id)
                {
                    return items.Value.IapId;
                }
            }
            
        }
        else
        {
            StoreTemplate temp = StoreTemplate.Tem((id));
            if (temp != null)
            {
                return temp.IapId;
            }
        }
        return "";
    }

    // 此方法是用作于全解工具的判断用,全真金卡代表全解
    static public bool IsInAppPurchased()
    {

        // 所有段，未解
        bool iAll = true;
        // iAll starts true and is ANDed with each item's purchase state, skipping FullVersion and
        // NoAds. It stays true only if every remaining item is bought, and it is also true when no
        // such items exist.
        foreach (var items in StoreTemplate.Dic())
        {
            if (_FullVersion != items.Key 
                && items.Key != _NoAds)
            {
                iAll &= WJUtils.IsInAppPurchased(items.Value.IapId);
            }

        }

        // Example: with items A and B, buying only A gives false; buying A and B, or FullVersion
        // alone, gives true.
        return WJUtils.IsInAppPurchased(
            StoreTemplate.Tem(_FullVersion).IapId)
            || iAll;
    }
    
    // 用作于CanvasRedeem, 和渠道锁解, 判断组关系
    static public bool IsOneInAppPurchasedIapId<T>(T itemId)
    {
        return IsOnePurchasedFromIapPurchasedArray<T>(itemId);
    }

    /// <summary>
    /// Called after a purchase. It refreshes the cache and, in channels with a store, grants
    /// FullVersion once every item except FullVersion and NoAds has been bought on its own.
    /// </summary>
    static public void OneIapPurchased()
    {
        // The refresh runs before the store check, so the cache is current even in channels
        // without a store.
        RefreshIapPurchasedArray();

        if (!IsAllowStore())
        {
            return;
        }

        if (IsOneInAppPurchasedIapId(_FullVersion))
        {
            return;
        }

        // 所有段，未解
        bool iAll = true;
        foreach (var items in StoreTemplate.Dic())
        {
            if (_FullVersion != items.Key
                && items.Key != _NoAds)
            {
                iAll &= WJUtils.IsInAppPurchased(items.Value.IapId);
            }

        }

        // SetInAppPurchased also refreshes the cache, so later queries see the new full unlock at
        // once.
        if (iAll)
        {
            SetInAppPurchased(
                StoreTemplate.Tem(_FullVersion).IapId, true);
        }
    }

    /// <summary>
    /// Reads the AllItems entry, which also counts as owned after a FullVersion purchase.
    /// </summary>
    static public bool IsItemPurchased()
    {
        // 全部物品的物品代表是否解锁成片
        return IsOnePurchasedFromIapPurchasedArray(_AllItems);
    }

    /// <summary>
    /// 设置、道具、关卡是否解锁
    /// </summary>
    /// <param name="rewardStr"></param>
    /// <param name="iap"></param>
    /// <returns></returns>
    static public bool IsItemUnLock(string rewardStr, bool iap = true)
    {
        // A null or empty reward key counts as unlocked.
        if (string.IsNullOrEmpty(rewardStr))
        {
            return true;
        }

        bool isAdUnlock = WJUtils.IsGetFreeUnlocked(rewardStr);
        // The non-short-circuit | evaluates both sides. If iap is false or the key was unlocked by
        // an ad, the ad-unlock state is returned. Otherwise rewardStr is not consulted and the
        // AllItems or FullVersion purchase decides.
        if (!iap | isAdUnlock) // 原IsAllowStore 渠道已经不用了
        {
            return isAdUnlock;
        }

        return IsItemPurchased();
    }

    static public bool IsAdsPurchased()
    {
        return IsOnePurchasedFromIapPurchasedArray(_NoAds);
    }

    // 在编辑器是走这个,refresh了
    static public void SetInAppPurchased(string iapId, bool purchased)
    {
        // Writes through WJUtils, then re-reads every cached entry so the unlock queries see the
        // change immediately.
        WJUtils.SetInAppPurchased(iapId, purchased);
        RefreshIapPurchasedArray();
    }

    // ------------ 价格相关 ----------------
    static public string GetIapPrice<T>(T itemId)
    {
        // Maps the item to its IAP id with GetIapId, then finds the price in the product info
        // list. An id with no product entry, including the empty id, yields "unknown".
        return GetProductPriceByIapId(GetIapId(itemId));
    }

    static protected string GetProductPriceByIapId(
        List<object> productInfoList
        , string iapId)
    {
        // Every list element must be a Dictionary<string, object> with string productID and
        // productPrice values, or the casts and lookups throw.
        foreach (Dictionary<string, object> it in productInfoList)
        {
            if ((string)it["productID"] == iapId)
            {
                return (string)it["productPrice"];
            }
        }
        return "unknown";
    }
    static protected string GetProductPriceByIapId(string iapId)
    {
        return GetProductPriceByIapId((List<object>)WJUtils.GetProductInfoList(), iapId);
    }
    
    static protected string GetProductDescription(
        List<object> productInfoList
        , string iapId)
    {
        // Separates a matching product with no description, which gives an empty string, from no
        // matching product, which gives "unknown".
        foreach (Dictionary<string, object> it in productInfoList)
        {
            if ((string)it["productID"] == iapId)
            {
                if (it.ContainsKey("productDescription"))
                {
                    return (string)it["productDescription"];
                }
                return "";
            }
        }
        return "unknown";
    }
    static public string GetProductDescription(string iapId)
    {
        return GetProductDescription((List<object>)WJUtils.GetProductInfoList(), iapId);
    }

    // ---------- 广告相关 -------------
    public enum AdsPosition { Top, Bottom };
    public enum AdsControlMark { None, hide, show };

    /// <summary>
    /// Position of the last banner actually shown, so ShowAdsLastPos can restore it after a hide.
    /// </summary>
    static AdsPosition s_lastAdPos = AdsPosition.Bottom;
    static AdsControlMark s_adsMark = AdsControlMark.None;
    static int s_insterstitialMainBarClickCount = 0;

    static public void ShowAds(AdsPosition adPos)
    {
        if (IsAdsRemoved()) return;
        
        // Top and bottom differ only in the last argument passed to WJUtils.ShowAds.
        if (AdsPosition.Top == adPos)
        {
            WJUtils.ShowAds("", '5', -2, -1);
        }
        else
        {
            WJUtils.ShowAds("", '5', -2, -2);
        }
        // Stored only after the removed-ads check passes, so a skipped call keeps the previous
        // position.
        s_lastAdPos = adPos;
        Debug.LogError(adPos.ToString() + "======================================");
    }

    static public void ShowAdsLastPos()
    {
        ShowAds(s_lastAdPos);
    }

    static public void HideAds()
    {
        WJUtils.HideAds();
    }

    static public bool IsAdsVisible()
    {
        return WJUtils.IsAdsVisible();
    }

    /// <summary>
    /// 此方法是为了判断瀑布流广告完成状态
    /// Chartbost是否展示状态
    /// 因为关卡先出一次，瀑布流假象，卡住15秒消失等问题
    /// </summary>
    /// <returns></returns>
    static public bool IsAdsRealVisible()
    {
        return WJUtils.IsAdsReallyVisible();
    }

    static public AdsPosition GetAdsLastPos()
    {
        return s_lastAdPos;
    }

    static public Vector2 GetAdsRealSize()
    {
        if (IsAdsRemoved())
            return Vector2.zero;

        // Queries use '1' in the editor and the Windows player and '5' elsewhere. If ads are
        // removed, the size is zero.
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return WJUtils.GetAdsRealSize('1');
        }
        else
        {
            return WJUtils.GetAdsRealSize('5');
        }
    }

    /// <summary>
    /// Marks the NoAds IAP purchased when the store table has that entry, and sets the WJUtils
    /// removed flag in every case. So IsAdsRemoved turns true even without a NoAds template.
    /// </summary>
    static public void RemoveAds()
    {
        StoreTemplate temp = StoreTemplate.Tem(_NoAds);
        if (temp != null)
        {
            SetInAppPurchased(temp.IapId, true);
        }

        WJUtils.SetAdsRemoved(true);
    }

    static public bool IsAdsRemoved()
    {
        if (IsPurchasedRedeem || WJUtils.IsAdsRemoved() )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Readiness here means network availability only. The EvaluationPackage branch would report
    /// ready unconditionally, but TorvilorConfigData returns false there.
    /// </summary>
    static public bool IsGetFreeRewardVideoReady()
    {
        if (TorvilorConfigData.EvaluationPackage)
        {
            return true;
        }
        return WJUtils.IsNetworkAvailable();
    }

    static public void ShowInsterstitialInOutGame(bool isInGame)
    {
        if (IsPurchasedRedeem || WJUtils.IsAdsRemoved())
        {
            return;
        }

        Debug.LogError("<color=green>1------>Demo Debug Log ShowChartboost on scene change<------1</color>");

        // In-game calls use the start-of-level interstitial slot; out-of-game calls use the
        // end-of-level slot.
        if(isInGame)
        {
            TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.ON_START_PLAYING_LEVEL);
        }
        else
        {
            TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.ON_END_PLAYING_LEVEL);
        }
      
        // 每3次主界面Bar点击, 150
        s_insterstitialMainBarClickCount = 0;
    }

    static public void ShowInsterstitialOnOtherClick()
    {
        if (IsPurchasedRedeem || WJUtils.IsAdsRemoved())
        {
            return;
        }

        TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.ON_START_PLAYING_LEVEL);
    }

    static public void ShowInsterstitialOnMainBarItemClick()
    {
    }

    /// <summary>
    /// 返回前台退出广告
    /// </summary>
    static public void ShowInsterstitialOnEnterForeground()
    {
        // Besides the redeem and removed-ads checks, this path also skips the ad after a full
        // unlock (FullVersion or every item) or a NoAds purchase.
        if (IsPurchasedRedeem || WJUtils.IsAdsRemoved()
            || IsInAppPurchased()
            || IsAdsPurchased()) 
        {
            return;
        }

        // OPPO 没内购进去就会广告
        if (WJUtils.GetChannelName()== "OPPO" || WJUtils.GetChannelName() == "OPPO_APP")
        {
            // The two channel names listed above never get the foreground interstitial.
            return;
        }

        TORVILOR.WJAdUtils.ShowChartboost(TORVILOR.WJAdUtils.ChartboostLevel.ON_START_PLAYING_LEVEL);
    }
    
    // ----------- 渠道锁解物品相关 ---------------
    
    /// <summary>
    /// 美国卡马，需要通过广告锁的物品
    /// </summary>
    static public bool IsForceGetFreeItem()
    {
        return WJChannelUtils.IsForceGetFreeItem();
    }

    /// <summary>
    /// Only a redeem code removes get-free locks here; removing ads by purchase does not.
    /// </summary>
    static public bool IsRemoveGetFreeByAdsRemoved()
    {
        if (IsPurchasedRedeem)
        {
            return true;
        }
        return false;
    }
    
    // ----------- 国内没有内购gangstar做体验包相关 -----------
    static bool _TorvilorIsAllowStore = false;
    /// <summary>
    /// WJChannelUtils.IsAllowStore() is cached on the first call, so later changes in its answer
    /// are not seen for the rest of the session.
    /// </summary>
    static bool _InitIsAllowStore = false;

    static public bool IsAllowStore()
    {
        if (!_InitIsAllowStore)
        {
            _InitIsAllowStore = true;
            _TorvilorIsAllowStore = WJChannelUtils.IsAllowStore();
        }

        return _TorvilorIsAllowStore;
    }

    /// <summary>
    /// Items switch from IAP locks to get-free locks exactly when the channel has no store.
    /// </summary>
    static public bool AutoSetIapLock2GetFree()
    {
        return !IsAllowStore();
    }

    /// <summary>
    /// 美国用gangstar IOConnect，由内购改成广告锁。
    /// </summary>
    static public bool IsAllowGetFreeUnLockGame()
    {
        // 华为商店，又不让解游戏了
        if (IsHuaWeiStore())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// An item can be unlocked by ad only if the channel allows it, its template exists and its
    /// GetFreeUnLock is positive. Example: GetFreeUnLock 0 returns false.
    /// </summary>
    static public bool IsAllowGetFreeUnLockGame<T>(T gameItemId)
    {
        if (!IsAllowGetFreeUnLockGame())
        {
            return false;
        }

        StoreTemplate temp = StoreTemplate.Tem(gameItemId.ToString());
        if (temp == null || temp.GetFreeUnLock <= 0)
        {
            return false;
        }

        return true;
    }

   

    static public bool GetMiniGameUnLocK()
    {
        // 小游戏不用解 -- 美国69 psdk广告，没有内购渠道方式2018.5.9
        return true;
    }

    /// <summary>
    /// 该渠道没有内购支付，自动解锁。这里得到IAP的概念，实际影响到关系解锁
    /// </summary>
    /// <param name="dispatchOnce"></param>
    static public void AutoSetGameIapDisableInDomesticChannels(bool dispatchOnce = true)
    {
        // Only runs in channels without a store. FullVersion, AllItems and NoAds are never changed
        // by the loop.
        if (IsAllowStore())
        {
            return;
        }

        // Network state is read once, so every item in the loop sees the same value.
        bool isNetAva = WJUtils.IsNetworkAvailable();

        foreach (var items in StoreTemplate.Dic())
        {
            // 全解 All   remove Ad
            if (items.Key == _FullVersion
                || items.Key == _AllItems
                || items.Key == _NoAds)
            {
                continue;
            }

            // 受关卡个数控制？设置SetMiniGameUnLocK方法更改
            if (GetMiniGameUnLocK())
            {
                // GetMiniGameUnLocK returns true, so each remaining item is marked purchased here
                // whatever the network state.
                SetInAppPurchased(items.Value.IapId, true);
                continue;
            }

            // Items without a positive GetFreeUnLock and flagged NetWorkUnLock follow network
            // availability unless a redeem code was used; otherwise every non-redeemed item does.
            if (IsAllowGetFreeUnLockGame())
            {
                // 对应游戏
                if (items.Value.GetFreeUnLock <= 0 
                    && items.Value.NetWorkUnLock
                    && !IsPurchasedRedeem)
                {
                    //解单个游戏(通过clearData)，大关卡
                    SetInAppPurchased(items.Value.IapId, isNetAva);
                }
            }
            else 
            {
                // 整个渠道是否是广告锁
                if (!IsPurchasedRedeem)
                {
                    //解除整个渠道
                    SetInAppPurchased(items.Value.IapId, isNetAva);
                }
            }
        }

        // Raises the PSDK billing-restored notification only when online and dispatchOnce is true.
        if (isNetAva && dispatchOnce)
        {
            PsdkSingleton<PsdkEventSystem>.Instance.NotifyOnBillingPurchaseRestored(true);
        }
    }

    static public string GetItemId<T>(T tallenorStoreId)
    {
        return tallenorStoreId.ToString();
    }
    
    static public bool IsHuaWeiStore()
    {
        return WJUtils.GetChannelName().StartsWith("HUAWEI");
    }


    // ------------------- 初始化 ---------------------
    public static void _Init()
    {
        WJUtils.InitPromote();
        MTManager.InitMT();

        // ChannelID华为对应的mg，不能跳转
        if(IsHuaWeiStore())
        {
            // In channels whose name starts with HUAWEI, purchasing another item no longer removes
            // ads as well.
            WJUtils.s_removeAdsByPurchaseAnything = false;
            WJUtils.CallAction_Void(137, "");
        }
    }
}
