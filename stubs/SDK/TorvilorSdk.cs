// Stand-in for the TORVILOR SDK side (WJChannelUtils, WJAdUtils, MTManager, RedeemCodeManager): not the maker's code, written from the game's calls.
using System;
using UnityEngine;

namespace TORVILOR
{
	/// <summary>Channel policy: the international stores sell in-app items and link out; the domestic channels do not.</summary>
	public static class WJChannelUtils
	{
		private static bool IsInternational()
		{
			switch (WJUtils.GetChannelName())
			{
				case "APP_STORE":
				case "GOOGLE_PLAY":
				case "AMAZON":
				case "SAMSUNG":
					return true;
				default:
					return false;
			}
		}

		public static bool IsAllowStore()
		{
			return IsInternational() || WJUtils.GetChannelName().StartsWith("HUAWEI");
		}

		public static bool IsForceGetFreeItem()
		{
			return !IsAllowStore();
		}

		public static SystemLanguage GetLanguageByChannel()
		{
			return IsInternational() ? SystemLanguage.English : SystemLanguage.Chinese;
		}

		public static bool IsAllowContactUs()
		{
			return true;
		}

		public static bool IsAllowLikeUs()
		{
			return IsInternational();
		}

		public static bool IsAllowRateUs()
		{
			return IsAllowStore();
		}
	}

	public static class WJAdUtils
	{
		public enum ChartboostLevel
		{
			ON_START_PLAYING_LEVEL,
			ON_END_PLAYING_LEVEL
		}

		/// <summary>Shows an interstitial (recorded as "ShowChartboost(level)").</summary>
		public static void ShowChartboost(ChartboostLevel level)
		{
			SdkStandIn.Record("ShowChartboost", level);
		}
	}

	public static class MTManager
	{
		public static void InitMT()
		{
			SdkStandIn.Record("InitMT");
		}
	}
}

/// <summary>Redeem-code screen: the stand-in's code service refuses every code (onRedeemUsed gets -1, never 0).</summary>
public static class RedeemCodeManager
{
	public static void Show(bool isLandscape, Action<int> onRedeemUsed, Canvas renderCanvas, Transform tran)
	{
		SdkStandIn.Record("RedeemCodeManager.Show", isLandscape);
		if (onRedeemUsed != null)
		{
			SdkStandIn.Later(() => onRedeemUsed(-1));
		}
	}
}
