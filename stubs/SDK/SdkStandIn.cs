// Stand-in-only switches for the SDK stand-ins (WJUtils, TORVILOR SDK, TabTale PSDK): what a test may set, and what the SDKs were asked to do.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test-side switches of the SDK stand-ins. By default a purchase answers unpaid, a reward video is not ready
/// and grants nothing, no PSDK location is ready and PSDK does not take the Back key; only a test's own call changes that.
/// </summary>
public static class SdkStandIn
{
	/// <summary>A purchase is paid (otherwise it answers unpaid).</summary>
	public static bool PurchasesPay;
	/// <summary>A reward video is ready and, once played, grants its reward.</summary>
	public static bool RewardVideoReady;
	/// <summary>The user allows the camera when asked.</summary>
	public static bool CameraAllowed;
	/// <summary>PSDK takes the Back key (PSDKMgr.OnBackPressed answers true).</summary>
	public static bool PsdkTakesBack;
	/// <summary>The channel name: PONY_CHANNEL from the environment, GOOGLE_PLAY by default.</summary>
	public static string Channel;
	/// <summary>PSDK locations that are loaded and ready to show.</summary>
	public static readonly HashSet<string> ReadyLocations = new HashSet<string>();
	/// <summary>Store prices by IAP id, as the store would list them.</summary>
	public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
	/// <summary>Replies of WJUtils.CallAction_Retstr by action code.</summary>
	public static readonly Dictionary<int, string> ActionReplies = new Dictionary<int, string>();
	/// <summary>Every SDK call that shows something or leaves the app, as "Name(arg,arg)".</summary>
	public static readonly List<string> Calls = new List<string>();

	private static readonly List<KeyValuePair<int, Action>> mPending = new List<KeyValuePair<int, Action>>();
	private static SdkStandInRunner mRunner;

	static SdkStandIn()
	{
		SetDefaults();
	}

	private static void SetDefaults()
	{
		PurchasesPay = false;
		RewardVideoReady = false;
		CameraAllowed = true;
		PsdkTakesBack = false;
		string tChannel = Environment.GetEnvironmentVariable("PONY_CHANNEL");
		Channel = string.IsNullOrEmpty(tChannel) ? "GOOGLE_PLAY" : tChannel;
	}

	/// <summary>Back to the defaults for a fresh test: switches, lists, pending answers and the SDK events' listeners.</summary>
	public static void Reset()
	{
		SetDefaults();
		ReadyLocations.Clear();
		Prices.Clear();
		ActionReplies.Clear();
		Calls.Clear();
		mPending.Clear();
		WJUtils.ResetStandIn();
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.ResetStandIn();
	}

	/// <summary>A PSDK location finishes loading: it becomes ready and onLocationLoadedEvent is raised.</summary>
	public static void LoadLocation(string location)
	{
		ReadyLocations.Add(location);
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.RaiseLocationLoaded(location);
	}

	internal static void Record(string name, params object[] args)
	{
		Calls.Add(name + "(" + string.Join(",", args) + ")");
	}

	/// <summary>Delivers an SDK answer on a later frame, as the native side does.</summary>
	internal static void Later(Action action)
	{
		if (mRunner == null)
		{
			var tObj = new GameObject("SdkStandIn");
			UnityEngine.Object.DontDestroyOnLoad(tObj);
			mRunner = tObj.AddComponent<SdkStandInRunner>();
		}
		mPending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	internal static void RunPending()
	{
		int tIndex;
		while ((tIndex = mPending.FindIndex(p => p.Key < Time.frameCount)) >= 0)
		{
			var tAction = mPending[tIndex].Value;
			mPending.RemoveAt(tIndex);
			tAction();
		}
	}
}

internal class SdkStandInRunner : MonoBehaviour
{
	void Update()
	{
		SdkStandIn.RunPending();
	}
}
