// Stand-in for TabTale PSDK (PSDKMgr, locations, analytics, event system, billing results): not the maker's code, written from the game's calls.
using System;
using System.Collections.Generic;

namespace TabTale
{
	public enum PurchaseIAPResultCode
	{
		Success,
		Cancelled,
		Failed
	}

	public enum BillerErrors
	{
		NO_ERROR,
		PURCHASE_FAILED
	}

	public class InAppPurchasableItem
	{
		public string id;
	}

	public class PurchaseIAPResult
	{
		public InAppPurchasableItem purchasedItem;
		public PurchaseIAPResultCode result;
		public BillerErrors error;

		public PurchaseIAPResult(InAppPurchasableItem item, PurchaseIAPResultCode resultCode, BillerErrors billerError)
		{
			purchasedItem = item;
			result = resultCode;
			error = billerError;
		}
	}
}

namespace TabTale.Plugins.PSDK
{
	public interface IPsdkLocationManagerService
	{
		bool IsLocationReady(string location);
		void ReportLocation(string location);
		void Show(string location);
	}

	public interface IPsdkAnalytics
	{
		void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed);
	}

	public class PsdkSingleton<T> where T : class, new()
	{
		private static T mInstance;

		public static T Instance
		{
			get { return mInstance ?? (mInstance = new T()); }
		}

		internal static void ResetStandIn()
		{
			mInstance = null;
		}
	}

	public class PsdkEventSystem
	{
		public event Action<string, long> onLocationLoadedEvent;
		public event Action<string, long> onClosedEvent;

		public void NotifyOnBillingPurchased(TabTale.PurchaseIAPResult purchaseResult)
		{
			SdkStandIn.Record("NotifyOnBillingPurchased", purchaseResult.purchasedItem.id, purchaseResult.result);
		}

		public void NotifyOnBillingPurchaseRestored(bool success)
		{
			SdkStandIn.Record("NotifyOnBillingPurchaseRestored", success);
		}

		internal void RaiseLocationLoaded(string location)
		{
			if (onLocationLoadedEvent != null)
			{
				onLocationLoadedEvent(location, 0L);
			}
		}

		internal void RaiseClosed(string location)
		{
			if (onClosedEvent != null)
			{
				onClosedEvent(location, 0L);
			}
		}
	}

	/// <summary>Locations (cross-promo and ad places) are ready only when a test lists them in SdkStandIn.ReadyLocations.</summary>
	internal class PsdkLocationManagerService : IPsdkLocationManagerService
	{
		public bool IsLocationReady(string location)
		{
			return SdkStandIn.ReadyLocations.Contains(location);
		}

		public void ReportLocation(string location)
		{
			SdkStandIn.Record("ReportLocation", location);
		}

		/// <summary>Shows a ready location; the user closes it on a later frame (onClosedEvent).</summary>
		public void Show(string location)
		{
			if (!IsLocationReady(location))
			{
				return;
			}
			SdkStandIn.Record("ShowLocation", location);
			SdkStandIn.Later(() => PsdkSingleton<PsdkEventSystem>.Instance.RaiseClosed(location));
		}
	}

	internal class PsdkAnalytics : IPsdkAnalytics
	{
		public void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed)
		{
			SdkStandIn.Record("LogEvent", eventName);
		}
	}

	public class PSDKMgr
	{
		public static readonly PSDKMgr Instance = new PSDKMgr();
		private readonly PsdkLocationManagerService mLocations = new PsdkLocationManagerService();
		private readonly PsdkAnalytics mAnalytics = new PsdkAnalytics();

		/// <summary>True when PSDK itself handled the Back key (only when a test sets SdkStandIn.PsdkTakesBack).</summary>
		public bool OnBackPressed()
		{
			return SdkStandIn.PsdkTakesBack;
		}

		public IPsdkLocationManagerService GetLocationManagerService()
		{
			return mLocations;
		}

		public IPsdkAnalytics GetAnalyticsService()
		{
			return mAnalytics;
		}
	}
}
