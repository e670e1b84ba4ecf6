/*
 * Coroutines that fetch the ad index JSON and ad images with WWW, store the raw bytes under
 * Application.temporaryCachePath, and pass the result to a callback, null on failure. The index
 * comes from the network first, when reachable, with the cached copy as fallback; an image is read
 * from its cached copy whenever one exists.
 */
using UnityEngine;
using RenreRia.GlobalCommon;
using System;
using System.IO;
using System.Collections;

using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	internal class TallenorAdDownloadManager
	{
		public IEnumerator DownloadIndexData(string pUrl, Action<TallenorAdIndexData> pEndAction)
		{
			string tUrlLocaltion = null;
			TallenorAdIndexData indexData = null;

			// Path.GetExtension keeps the dot, so a URL ending in index.json is cached as
			// index_.json.
			var cachePath = Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_" + Path.GetExtension(pUrl);
			if (File.Exists(cachePath))
			{
				// The fallback is fixed before downloading, so it is used only if a cache file
				// existed when this call began.
				tUrlLocaltion = TallenorPlatformSpecialSettings.LocalPathProtocalHeader + cachePath;
			}
			
			WWW www;
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				using (www = new WWW (pUrl))
				{
					yield return www;
					if (!string.IsNullOrEmpty (www.error))
					{
						Debug.LogWarning (this.GetType () + "->DownloadIndexData: www error [" + www.error + "]");
					}
					else
					{
						JSONObject tJo = JSONObject.Parse (www.text);
						if (tJo == null)
						{
							Debug.LogWarning(www.text);
							Debug.LogWarning(this.GetType () + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							indexData = TallenorAdIndexData.PhaseData (tJo);
							if (indexData == null)
							{
								Debug.LogWarning (this.GetType () + "->DownloadIndexData: index data parse failed.");
							}
							else
							{
								// Written only after the JSON and the index data both parse, so a
								// bad response leaves the earlier cache in place.
								File.WriteAllBytes(cachePath,www.bytes);
							}
						}
					}
				}
			}
			
			if (indexData == null && !string.IsNullOrEmpty(tUrlLocaltion))
			{
				using (www = new WWW(tUrlLocaltion))
				{
					yield return www;
					if (!string.IsNullOrEmpty (www.error))
					{
						Debug.LogWarning (this.GetType () + "->DownloadIndexData: www error [" + www.error + "]");
					}
					else
					{
						JSONObject tJo = JSONObject.Parse (www.text);
						if (tJo == null)
						{
							Debug.LogWarning(www.text);
							Debug.LogWarning(this.GetType () + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							indexData = TallenorAdIndexData.PhaseData (tJo);
							if (indexData == null)
							{
								Debug.LogWarning (this.GetType () + "->DownloadIndexData: index data parse failed.");
							}
						}
					}
				}
			}

			if (pEndAction != null)
			{
				pEndAction(indexData);
			}
		}

		public IEnumerator DownloadImage(string pUrl, int pVersion, Action<Texture2D> pEndAction)
		{
			Texture2D texture = null;
			// Example: banner.png with version 2 is cached as banner_2.png, so a new version skips
			// images cached under older versions.
			var cachePath = Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_" + pVersion + Path.GetExtension(pUrl);
			if (File.Exists(cachePath))
			{
				pUrl = TallenorPlatformSpecialSettings.LocalPathProtocalHeader + cachePath;
			}

			using (WWW www = new WWW (pUrl))
			{
				yield return www;
				if (!string.IsNullOrEmpty (www.error))
				{
					Debug.LogWarning (this.GetType () + "->DownloadIndexData: www error [" + www.error + "]");
				}
				else
				{
					texture = www.textureNonReadable;
					// The bytes are written back to cachePath even when they were just read from
					// it.
					File.WriteAllBytes(cachePath,www.bytes);
				}
			}

			if (pEndAction != null)
			{
				pEndAction(texture);
			}
		}
	}
}
