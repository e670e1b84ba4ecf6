using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale.Plugins.PSDK;

/// <summary>
/// The game's ads and analytics: reward videos (WJUtils), interstitials and the "more apps" shelf (PSDK locations),
/// counted events and timed events (PSDK analytics).
/// </summary>
[AddComponentMenu("Game/Global/Ad Reward Controller")]
public class TallenorAdRewardController : MonoBehaviour
{
	#region Member Variables

	// reward key of the game's reward videos (nothing stays unlocked by it: the callers grant the reward)
	private const string mRewardVideoKey = "TallenorAdRewardVideo";

	// analytics targets of the events (every target the PSDK reports to)
	private const long mAnalyticsTargets = 1L;

	private static TallenorAdRewardController mSharedController = null;

	/// <summary>
	/// False while an interstitial shown by InterstitialShow is on screen.
	/// </summary>
	public bool mInterstitialEnd = true;

	private string mInterstitialLocation = null;

	private bool mRewardVideoIsPlaying = false;
	private bool mRewardVideoIsClosed = false;
	private bool mRewardVideoIsRewarded = false;

	// start times of the timed events
	private Dictionary<string, float> mActivitiesStartTimes = new Dictionary<string, float>();

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		if (mSharedController == null)
		{
			mSharedController = this;
		}
	}

	void OnDestroy()
	{
		WJUtils.OnGetFreeRewardVideoClose -= OnRewardVideoClosed;
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent -= OnLocationClosed;
		if (mSharedController == this)
		{
			mSharedController = null;
		}
	}

	#endregion

	#region Interfaces

	/// <summary>
	/// The single instance (created, kept across scenes, on first use).
	/// </summary>
	public static TallenorAdRewardController SharedController
	{
		get
		{
			if (mSharedController == null)
			{
				GameObject tObject = new GameObject("_TallenorAdRewardController");
				DontDestroyOnLoad(tObject);
				mSharedController = tObject.AddComponent<TallenorAdRewardController>();
			}
			return mSharedController;
		}
	}

	/// <summary>
	/// Listens to the SDKs: reward videos closing, PSDK locations (interstitials, app shelf) closing.
	/// </summary>
	public void InitAdReward()
	{
		InitAdRewardListener();
		InitLocationListener();

		mInterstitialEnd = true;
		mInterstitialLocation = null;
		mRewardVideoIsPlaying = false;
	}

	#region Reward Video

	/// <summary>
	/// A reward video can be played now.
	/// </summary>
	public bool IsAdReady()
	{
		return !mRewardVideoIsPlaying && WJUtils.IsGetFreeRewardVideoReady();
	}

	/// <summary>
	/// Plays a reward video; pOnFinished gets true when it was watched to the end, false when there was none or it was skipped.
	/// </summary>
	public IEnumerator PlayRewardVideo(Action<bool> pOnFinished)
	{
		if (!IsAdReady())
		{
			if (pOnFinished != null)
			{
				pOnFinished(false);
			}
			yield break;
		}

		InitAdRewardListener();
		mRewardVideoIsPlaying = true;
		mRewardVideoIsClosed = false;
		mRewardVideoIsRewarded = false;

		WJUtils.PlayGetFreeRewardVideo(mRewardVideoKey, false);
		while (!mRewardVideoIsClosed)
		{
			yield return null;
		}

		mRewardVideoIsPlaying = false;
		if (pOnFinished != null)
		{
			pOnFinished(mRewardVideoIsRewarded);
		}
	}

	#endregion

	#region Interstitial And App Shelf

	/// <summary>
	/// Shows the interstitial of pLocation when it is ready (and ads are not removed); mInterstitialEnd turns true when it closes.
	/// </summary>
	/// <returns>The interstitial is shown.</returns>
	public bool InterstitialShow(string pLocation)
	{
		if (TorvilorCommon.IsAdsRemoved())
		{
			return false;
		}
		IPsdkLocationManagerService tLocations = PSDKMgr.Instance.GetLocationManagerService();
		if (!tLocations.IsLocationReady(pLocation))
		{
			return false;
		}

		InitLocationListener();
		mInterstitialLocation = pLocation;
		mInterstitialEnd = false;
		tLocations.ReportLocation(pLocation);
		tLocations.Show(pLocation);
		return true;
	}

	/// <summary>
	/// The app shelf ("more apps") of pLocation is loaded and can be shown.
	/// </summary>
	public bool AppShelfLocationIsReady(string pLocation)
	{
		return PSDKMgr.Instance.GetLocationManagerService().IsLocationReady(pLocation);
	}

	/// <summary>
	/// Shows the app shelf of pLocation when it is ready.
	/// </summary>
	public void AppShelfShow(string pLocation)
	{
		IPsdkLocationManagerService tLocations = PSDKMgr.Instance.GetLocationManagerService();
		if (!tLocations.IsLocationReady(pLocation))
		{
			return;
		}
		tLocations.ReportLocation(pLocation);
		tLocations.Show(pLocation);
	}

	#endregion

	#region Analytics

	/// <summary>
	/// Counts one pEventName event with its parameters.
	/// </summary>
	public void ActivitiesNumberCount(string pEventName, Dictionary<string, object> pParams)
	{
		PSDKMgr.Instance.GetAnalyticsService().LogEvent(mAnalyticsTargets, pEventName, pParams, false);
	}

	/// <summary>
	/// Starts timing pEventName.
	/// </summary>
	public void ActivitiesTimeCountNotWithPara(string pEventName)
	{
		mActivitiesStartTimes[pEventName] = Time.realtimeSinceStartup;
		PSDKMgr.Instance.GetAnalyticsService().LogEvent(mAnalyticsTargets, pEventName, null, true);
	}

	/// <summary>
	/// Ends timing pEventName and reports how long it lasted (in seconds, parameter "duration").
	/// </summary>
	public void EndActivitiesTimeCountNotWithPara(string pEventName)
	{
		float tStartTime;
		if (!mActivitiesStartTimes.TryGetValue(pEventName, out tStartTime))
		{
			Debug.LogWarning("TallenorAdRewardController: timed event " + pEventName + " was not started.");
			return;
		}
		mActivitiesStartTimes.Remove(pEventName);

		Dictionary<string, object> tParams = new Dictionary<string, object>();
		tParams.Add("duration", Mathf.RoundToInt(Time.realtimeSinceStartup - tStartTime));
		PSDKMgr.Instance.GetAnalyticsService().LogEvent(mAnalyticsTargets, pEventName, tParams, false);
	}

	#endregion

	#endregion

	#region Private Methods

	private void InitAdRewardListener()
	{
		WJUtils.OnGetFreeRewardVideoClose -= OnRewardVideoClosed;
		WJUtils.OnGetFreeRewardVideoClose += OnRewardVideoClosed;
	}

	private void InitLocationListener()
	{
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent -= OnLocationClosed;
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnLocationClosed;
	}

	private void OnRewardVideoClosed(string pRewardKey, int pRewardTag)
	{
		if (pRewardKey != mRewardVideoKey || !mRewardVideoIsPlaying)
		{
			return;
		}
		mRewardVideoIsRewarded = pRewardTag != 0;
		mRewardVideoIsClosed = true;
	}

	private void OnLocationClosed(string pLocation, long pAttributes)
	{
		if (pLocation == mInterstitialLocation)
		{
			mInterstitialLocation = null;
			mInterstitialEnd = true;
		}
	}

	#endregion
}
