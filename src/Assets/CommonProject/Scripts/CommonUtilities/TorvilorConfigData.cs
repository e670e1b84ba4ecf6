/*
 * Holds app-wide reward coin amounts, the interstitial delay and an evaluation-package flag that
 * returns false. It also holds a count, stored in PlayerPrefs, of free unlocks earned by watching
 * reward videos.
 */
using UnityEngine;

public class TorvilorConfigData
{
    protected const bool DebugEvaluationPackage = false;

    // 体验包标记
    public static bool EvaluationPackage
    {
        get
        {
            return false;
        }
    }

    // 观看运奖励视频
    public const int RewardAddCoinNumber = 500;
    // 广告滔到评分机制
    public const int FiveStarAddCoinNumber = 500;
    // 广告滔兑换码已经兑换机制
    public const int RedeemAddCoinNumber = 500;
    // 延时弹出chartboost回测返回时
    public const float ShowInsterstitialWaitTime = 1f;

    public const string GetFreeUnLockGameUtilKey = "__TorvilorWatchRewardUnLockGame__";
    // 看广告解锁对应广告key
    public static int GetFreeUnLockCount
    {
        get
        {
            return PlayerPrefs.GetInt(GetFreeUnLockGameUtilKey, 0);
        }
        // Assigning adds value to the stored count rather than replacing it. With 2 stored,
        // GetFreeUnLockCount = -3 gives -1, which is clamped to 0 and logged.
        set
        {
            int orginal = GetFreeUnLockCount;
            orginal += value;
            if(orginal < 0)
            {
                orginal = 0;
                Debug.Log("<color=red>DemoError TorvilorConfigData.GetFreeUnLockCount set count < 0 </color>");
            }
            PlayerPrefs.SetInt(GetFreeUnLockGameUtilKey, orginal);
        }
    }

    public static void DebugCleanGetFreeUnLockCount()
    {
        PlayerPrefs.SetInt(GetFreeUnLockGameUtilKey, 0);
    }
}
