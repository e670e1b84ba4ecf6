/*
 * One app entry of the ad index, created only by PhaseData from a JSON object. Identity and link
 * fields prefer a platform-suffixed key over the plain one; name and content_image are objects
 * keyed by language code, read with the current language first and en as fallback. Missing values
 * become empty strings or 0.
 */
using UnityEngine;

using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdIndexAppData
	{
		private const string mBundleIdKey = "bundle_id";
		private const string mUrlSchemeKey = "url_scheme";
		private const string mIdKey = "id";
		private const string mIconKey = "icon";
		private const string mPromotionUrlKey = "promotion_url";
		private const string mPromotionUrlDeepKey = "promotion_url_deep";
		private const string mNameKey = "name";
		private const string mDescriptionKey = "description";
		private const string mContentImageKey = "content_image";

		public string BundleId
		{
			get;
			private set;
		}
		public string UrlScheme
		{
			get;
			private set;
		}
		public long Id
		{
			get;
			private set;
		}
		public string Icon
		{
			get;
			private set;
		}
		public string PromotionUrl
		{
			get;
			private set;
		}
		public string PromotionUrlDeep
		{
			get;
			private set;
		}
		public string Name
		{
			get;
			private set;
		}
		public string Description
		{
			get;
			private set;
		}
		public string ContentImage
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Private so that instances come only from PhaseData.
		/// </summary>
		private TallenorAdIndexAppData(){}

		public static TallenorAdIndexAppData PhaseData(JSONObject pJo, string pPlatform, string pLanguage)
		{
			if (pJo == null)
			{
				Debug.LogWarning("TallenorAdIndexAppData->PhaseData: json object is NULL !");
				return null;
			}

			// Example: with platform ios, a bundle_id_ios key wins over bundle_id; Id is cast to
			// long, dropping any fraction, and is 0 when both keys are missing.
			TallenorAdIndexAppData tData = new TallenorAdIndexAppData ()
			{
				BundleId = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mBundleIdKey, mBundleIdKey + "_" + pPlatform),
				UrlScheme = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mUrlSchemeKey, mUrlSchemeKey + "_" + pPlatform),
				Id = (long)TallenorAdHelper.PhaseNumberFromJSONObject (pJo, mIdKey, mIdKey + "_" + pPlatform),
				Icon = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mIconKey, mIconKey + "_" + pPlatform),
				PromotionUrl = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mPromotionUrlKey, mPromotionUrlKey + "_" + pPlatform),
				PromotionUrlDeep = TallenorAdHelper.PhaseStringFromJSONObject (pJo, mPromotionUrlDeepKey, mPromotionUrlDeepKey + "_" + pPlatform)
			};
			var tNameData = TallenorAdHelper.PhaseObjectFromJSONObject (pJo, mNameKey);
			// Example: name {en: A, ja: B} gives B for ja and A for ko, which has no key of its
			// own; a missing or non-object name gives an empty string.
			tData.Name = tNameData != null ? TallenorAdHelper.PhaseStringFromJSONObject (tNameData, TallenorAdHelper.DataKey_Language_Default, pLanguage) : string.Empty;
			// tNameData is reused here to hold the content_image object.
			tNameData = TallenorAdHelper.PhaseObjectFromJSONObject (pJo, mContentImageKey);
			tData.ContentImage = tNameData != null ? TallenorAdHelper.PhaseStringFromJSONObject (tNameData, TallenorAdHelper.DataKey_Language_Default, pLanguage) : string.Empty;
			return tData;
		}
		
	}// END CLASS
}// END NAMESPACE
