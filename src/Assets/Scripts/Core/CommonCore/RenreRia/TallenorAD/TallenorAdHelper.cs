/*
 * Maps the platform and language settings to the key suffixes used in the ad JSON, and reads typed
 * values from a JSONObject, trying an optional priority key before the plain key. The typed
 * readers return an empty string, 0 or null when neither key exists or the value has another type.
 */
using System;
using UnityEngine;
using RenreRia.GlobalCommon;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdHelper
	{
		#region Js data phaser help functions.

		public static string DataKey_Platform
		{
			get 
			{
				switch (TallenorPlatformSpecialSettings.Platform)
				{
				case TallenorPlatform.iOS:
					return "ios";
				case TallenorPlatform.Amazon:
					return "amazon";
				case TallenorPlatform.GooglePlay:
					return "googleplay";
				default:
					// An unlisted platform yields an empty suffix, so callers build priority keys
					// ending in a bare underscore, such as icon_.
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Languages without a case fall back to en.
		/// </summary>
		public static string DataKey_Language
		{
			get 
			{
				switch (TallenorPlatformSpecialSettings.Language)
				{
				case TallenorLanguage.ChineseSimplified:
					return "zh-Hans";
				case TallenorLanguage.Japanese:
					return "ja";
				case TallenorLanguage.Korean:
					return "ko";
				case TallenorLanguage.ChineseTraditional:
					return "zh-Hant";
				default:
					return DataKey_Language_Default;
				}
			}
		}

		public static string DataKey_Language_Default
		{
			get {return "en";}
		}

		/// <summary>
		/// Only key presence decides: if the priority key exists its value is returned whatever its
		/// type, so a non-string icon_ios makes PhaseStringFromJSONObject return empty without
		/// trying icon.
		/// </summary>
		private static JSONValue PhaseValueFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			if (!string.IsNullOrEmpty (pPriorityKey) && pJo.ContainsKey (pPriorityKey))
			{
				return pJo[pPriorityKey];
			}
			
			if (!string.IsNullOrEmpty (pKey) && pJo.ContainsKey (pKey))
			{
				return pJo[pKey];
			}
			
			return null;
		}

		public static string PhaseStringFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			var tValue = PhaseValueFromJSONObject (pJo, pKey, pPriorityKey);
			if (tValue != null && tValue.Type == JSONValueType.String)
			{
				return tValue.Str;
			}
			
			return string.Empty;
		}

		public static double PhaseNumberFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			var tValue = PhaseValueFromJSONObject (pJo, pKey, pPriorityKey);
			// A missing or non-number value reads as 0, which cannot be told apart from a stored
			// 0.
			if (tValue != null && tValue.Type == JSONValueType.Number)
			{
				return tValue.Number;
			}

			return 0;
		}

		public static JSONObject PhaseObjectFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			var tValue = PhaseValueFromJSONObject (pJo, pKey, pPriorityKey);
			if (tValue != null && tValue.Type == JSONValueType.Object)
			{
				return tValue.Obj;
			}
			
			return null;
		}

		public static JSONArray PhaseArrayFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
		{
			var tValue = PhaseValueFromJSONObject (pJo, pKey, pPriorityKey);
			if (tValue != null && tValue.Type == JSONValueType.Array)
			{
				return tValue.Array;
			}
			
			return null;
		}
		#endregion

	}// END CLASS
}// END NAMESPACE
