// Stand-in for the Unity engine's WWW download: not Unity's code. Paths and file:// URLs are read from disk; http(s) URLs go only to the host named by the setting PONY_WWW_HOST (none by default: "no network").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable, IHostWaitable
	{
		static Dictionary<string, byte[]> sCache = new Dictionary<string, byte[]>();
		string mUrl;
		byte[] mBytes;
		string mError;
		AssetBundle mAssetBundle;

		// Read at once: the stand-in has no transfer to wait for, the coroutine goes on next frame.
		public WWW(string pUrl)
		{
			mUrl = pUrl;
			try
			{
				mBytes = Fetch(pUrl);
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
		}

		WWW(string pUrl, byte[] pBytes)
		{
			mUrl = pUrl;
			mBytes = pBytes;
		}

		static byte[] Fetch(string pUrl)
		{
			if (pUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || pUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				string tHost = Environment.GetEnvironmentVariable("PONY_WWW_HOST");
				if (string.IsNullOrEmpty(tHost))
				{
					throw new Exception("no network");
				}
				Uri tUri = new Uri(pUrl);
				string tTarget = (tHost.Contains("://") ? tHost.TrimEnd('/') : "http://" + tHost.TrimEnd('/')) + tUri.PathAndQuery;
				HttpWebRequest tRequest = (HttpWebRequest)WebRequest.Create(tTarget);
				tRequest.Timeout = 10000;
				try
				{
					using (HttpWebResponse tResponse = (HttpWebResponse)tRequest.GetResponse())
					using (Stream tStream = tResponse.GetResponseStream())
					{
						MemoryStream tBuffer = new MemoryStream();
						tStream.CopyTo(tBuffer);
						return tBuffer.ToArray();
					}
				}
				catch (WebException e)
				{
					HttpWebResponse tResponse = e.Response as HttpWebResponse;
					throw new Exception(tResponse != null ? (int)tResponse.StatusCode + " " + tResponse.StatusDescription : e.Message);
				}
			}
			string tPath = pUrl;
			if (tPath.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				tPath = Uri.UnescapeDataString(tPath.Substring(7));
			}
			if (!File.Exists(tPath))
			{
				throw new Exception("Couldn't open file " + tPath);
			}
			return File.ReadAllBytes(tPath);
		}

		// A bundle asked with a version is kept by URL and version, as Unity's cache does.
		public static WWW LoadFromCacheOrDownload(string pUrl, int pVersion)
		{
			byte[] tBytes;
			string tKey = pUrl + "#" + pVersion;
			if (sCache.TryGetValue(tKey, out tBytes))
			{
				return new WWW(pUrl, tBytes);
			}
			WWW tWWW = new WWW(pUrl);
			if (tWWW.mError == null)
			{
				sCache[tKey] = tWWW.mBytes;
			}
			return tWWW;
		}

		public static WWW LoadFromCacheOrDownload(string pUrl, int pVersion, uint pCrc)
		{
			return LoadFromCacheOrDownload(pUrl, pVersion);
		}

		public string url { get { return mUrl; } }
		public bool isDone { get { return true; } }
		bool IHostWaitable.IsDone { get { return isDone; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return mError; } }
		public byte[] bytes { get { return mBytes ?? new byte[0]; } }

		public string text
		{
			get
			{
				if (mBytes == null)
				{
					return "";
				}
				string tText = Encoding.UTF8.GetString(mBytes);
				return tText.Length > 0 && tText[0] == '\uFEFF' ? tText.Substring(1) : tText;
			}
		}

		// Each read gives a new texture, as in Unity.
		public Texture2D texture
		{
			get
			{
				Texture2D tTexture = new Texture2D(2, 2);
				if (mBytes != null)
				{
					tTexture.LoadImage(mBytes);
				}
				return tTexture;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (mAssetBundle == null && mBytes != null)
				{
					mAssetBundle = AssetBundle.Parse(mBytes, mUrl);
				}
				return mAssetBundle;
			}
		}

		public void Dispose()
		{
			mBytes = null;
		}
	}
}
