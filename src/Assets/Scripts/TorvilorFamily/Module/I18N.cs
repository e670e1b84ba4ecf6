using System.Collections.Generic;
using UnityEngine;

namespace TORVILOR.MODULE
{
	/// <summary>
	/// Texts and fonts of the module's panels, in the channel's language (Chinese or English).
	/// </summary>
	public static class I18N
	{
		// key -> { English, Chinese }
		private static readonly Dictionary<string, string[]> mTexts = new Dictionary<string, string[]>
		{
			{ "WANT_MORE_COINS",	new string[] { "Want more coins?", "想要更多金币吗？" } },
			{ "CONNECTING",			new string[] { "Connecting...", "连接中..." } },
			{ "GET_FREE1",			new string[] { "Watch a video", "观看视频" } },
			{ "GET_FREE2",			new string[] { "to get them free", "免费获得" } },
			{ "NO_THANKS",			new string[] { "No, thanks", "不用了，谢谢" } },
			{ "CHECK_NETWORK",		new string[] { "Please check your network connection.", "请检查网络连接。" } },
		};

		private static readonly Dictionary<string, UnityEngine.Font> mFonts = new Dictionary<string, UnityEngine.Font>();

		/// <summary>
		/// The channel's language is Chinese.
		/// </summary>
		public static bool isChinese
		{
			get
			{
				return WJChannelUtils.GetLanguageByChannel() == SystemLanguage.Chinese;
			}
		}

		/// <summary>
		/// The text of pKey in the channel's language (the key itself when there is none).
		/// </summary>
		public static string Get(string pKey)
		{
			string[] tTexts;
			if (!mTexts.TryGetValue(pKey, out tTexts))
			{
				Debug.LogWarning("I18N: no text for " + pKey);
				return pKey;
			}
			return tTexts[isChinese ? 1 : 0];
		}

		/// <summary>
		/// The font for the channel's language (Resources "I18N/font[_cn][_bold]").
		/// </summary>
		public static UnityEngine.Font Font(bool pBold)
		{
			string tName = "I18N/font" + (isChinese ? "_cn" : "") + (pBold ? "_bold" : "");
			UnityEngine.Font tFont;
			if (!mFonts.TryGetValue(tName, out tFont) || tFont == null)
			{
				tFont = Resources.Load<UnityEngine.Font>(tName);
				mFonts[tName] = tFont;
			}
			return tFont;
		}
	}
}
