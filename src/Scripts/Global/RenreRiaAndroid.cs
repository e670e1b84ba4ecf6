using System.Globalization;

namespace RenreRia.GlobalCommon
{
	/// <summary>
	/// Device settings as the Android side reports them.
	/// </summary>
	public static class RenreRiaAndroid
	{
		/// <summary>
		/// The device's current language as an Android locale, "language_COUNTRY" (e.g. "zh_CN", "zh_TW", "ja_JP", "en").
		/// </summary>
		public static string GetCurrentLanguage()
		{
			CultureInfo tCulture = CultureInfo.CurrentUICulture;
			string tName = tCulture.Name;
			if (string.IsNullOrEmpty(tName))
			{
				return "en";
			}

			// "zh-Hans-CN" -> "zh_CN", "en-US" -> "en_US"
			string[] tParts = tName.Split('-');
			string tLanguage = tParts[0];
			string tCountry = tParts.Length > 1 ? tParts[tParts.Length - 1] : string.Empty;
			if (tLanguage == "zh" && tCountry.Length != 2)
			{
				tCountry = (tName.Contains("Hant")) ? "TW" : "CN";
			}
			return tCountry.Length == 2 ? tLanguage + "_" + tCountry.ToUpperInvariant() : tLanguage;
		}
	}
}
