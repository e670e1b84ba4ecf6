/*
 * Top-level ad index parsed from JSON: it accepts only data whose version string is exactly 0.1,
 * then reads the update time, main app id and loop delay, and parses each more_apps element into
 * an app entry for the current platform and language. Null input or a version mismatch returns
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdIndexData
	{
		/// <summary>
		/// A numeric version value reads as an empty string and so fails this check.
		/// </summary>
		private const string TargetDataVersion = "0.1";
		private const string mDataVersionKey = "version";
		private const string mUpdateTimeKey = "time";
		private const string mMainAppIdKey = "main_app_id";
		private const string mLoopDelayKey = "loop_delay";
		private const string mAppDatasKey = "more_apps";

		public string UpdateTime
		{
			get;
			private set;
		}
		public long MainAppId
		{
			get;
			private set;
		}
		public double LoopDelay
		{
			get;
			private set;
		}
		public List<TallenorAdIndexAppData> AppDatas
		{
			get;
			private set;
		}
		
		private TallenorAdIndexData(){}

		public static TallenorAdIndexData PhaseData(JSONObject pJo)
		{
			if (pJo == null)
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: json object is NULL !");
				return null;
			}

			var tVersion = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mDataVersionKey);
			if (tVersion != TargetDataVersion)
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: data version [" + tVersion + "] NOT matched !");
				return null;
			}

			TallenorAdIndexData tData = new TallenorAdIndexData ();
			tData.UpdateTime = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mUpdateTimeKey);
			tData.MainAppId = (long)TallenorAdHelper.PhaseNumberFromJSONObject (pJo, mMainAppIdKey);
			tData.LoopDelay = TallenorAdHelper.PhaseNumberFromJSONObject (pJo, mLoopDelayKey);
			// Read once and shared by every entry.
			string tPlatform = TallenorAdHelper.DataKey_Platform;
			string tLanguage = TallenorAdHelper.DataKey_Language;
			var tAppDatas = TallenorAdHelper.PhaseArrayFromJSONObject (pJo, mAppDatasKey);
			// If more_apps is missing or not an array, AppDatas stays null rather than empty.
			if (tAppDatas != null)
			{
				tData.AppDatas = new List<TallenorAdIndexAppData>(tAppDatas.Length);
				foreach (var item in tAppDatas) 
				{
					// Non-object elements and entries that fail to parse are skipped, so AppDatas
					// can be shorter than the array.
					if (item != null && item.Type == JSONValueType.Object)
					{
						var tAppData = TallenorAdIndexAppData.PhaseData(item.Obj, tPlatform, tLanguage);
						if (tAppData != null)
						{
							tData.AppDatas.Add (tAppData);
						}
					}
				}
			}
			return tData;
		}

	}// END CLASS
}// END NAMESPACE
