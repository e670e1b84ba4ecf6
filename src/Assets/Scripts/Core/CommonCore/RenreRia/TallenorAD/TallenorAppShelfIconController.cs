/*
 * Singleton MonoBehaviour that cycles app-shelf icons: it downloads the index JSON, picks an app
 * entry, downloads that entry's Icon image, hands it to the caller-set display coroutine, then
 * waits LoopDelay seconds before the next. It follows the same cycle as TallenorAdController but
 * keeps its own static state and PlayerPrefs keys. Nothing happens until InitAd starts the index
 * download; Update acts only in the LoopDelay state, while downloads and display advance through
 * coroutine callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAppShelfIconController : MonoBehaviour
	{
		public delegate IEnumerator ImageDisplayCoroutneFunc(Texture2D pNewImage);
		/// <summary>
		/// StartDownloadIndexData begins only from Non; an index download that fails or lists no
		/// apps puts the status back to Non.
		/// </summary>
		private enum ProcessStatus
		{
			Non,
			DataDownload,
			ImageDownload,
			ImageDisplay,
			LoopDelay,
		}
		
		private TallenorAdDownloadManager mDownloadManager;
		private ProcessStatus mStatus;
		
		/// <summary>
		/// Tracks whether a display function was set at the last Update; when one appears the delay
		/// is zeroed, so an icon is requested right away.
		/// </summary>
		private bool mShouldDisplay;
		
		private TallenorAdIndexData mIndexData;
		private TallenorAdIndexAppData mMainAppData;
		private int mCurrAppDataIndex;
		private double mCurrLoopDelay;
		
		private TallenorAdIndexAppData mCurrAppData;
		private Texture2D mCurrImage;
		
		private const string mRecordUpdateTimeKey = "tallenor_appshelf_update_time";
		private const string mRecordUpdateVersionKey = "tallenor_appshelf_update_version";
		/// <summary>
		/// Persisted counter passed to DownloadImage as part of the cache file name; it rises when
		/// SetUpdateVersion sees a newer index time, so icons are then fetched under new names.
		/// </summary>
		private int mUpdateVersion;
		
		#region Unity MonoBehaviour functions.
		
		void Awake() 
		{
			// A second instance logs a warning and destroys only its own component; the first is
			// kept across scene loads.
			if (TallenorAppShelfIconController.SharedController != null && TallenorAppShelfIconController.SharedController != this)
			{  
				Debug.LogWarning("sss");
				Destroy(this);
				return;
			}
			
			DontDestroyOnLoad(this);
			TallenorAppShelfIconController.SharedController = this;
		}
		
		void Update ()
		{
			switch (mStatus)
			{
			case ProcessStatus.LoopDelay:
				if (!TallenorAppShelfIconController.AdPaused)
				{
					if (mShouldDisplay != this.NeedDisplay)
					{
						mShouldDisplay = !mShouldDisplay;
						if (mShouldDisplay)
						{
							mCurrLoopDelay = 0;
						}
					}
					
					if (mShouldDisplay)
					{
						if (mCurrLoopDelay > 0)
						{
							mCurrLoopDelay -= Time.deltaTime;
						}
						else
						{
							// Once the main app's icon is shown this call returns immediately, so
							// it repeats every frame with no effect until new index data arrives.
							this.StartDownloadNextImage();
						}
					}
				}
				break;
			}
			
		}
		#endregion
		
		/// <summary>
		/// Gets the singlelon controller.
		/// </summary>
		public static TallenorAppShelfIconController SharedController
		{
			get;
			private set;
		}
		
		public static void InitAd(string pUrl)
		{
			if (TallenorAppShelfIconController.SharedController == null)
			{
				// AddComponent triggers Awake at once while SharedController is still null, so
				// Awake already stores this instance.
				TallenorAppShelfIconController.SharedController = TallenorGlobalDefs.SharedHelperObject.AddComponent<TallenorAppShelfIconController>();
				TallenorAppShelfIconController.SharedController.Init();
			}
			TallenorAppShelfIconController.SharedController.StartDownloadIndexData(pUrl);
		}
		
		/// <summary>
		/// Gets or sets the functions to do with display a new ad image.
		/// </summary>
		/// <value>The display image functions.</value>
		public static ImageDisplayCoroutneFunc DisplayAdCoroutneFunc
		{
			get;
			set;
		}
		
		public static bool AdPaused
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets a value indicating whether ad image is displaying.
		/// </summary>
		/// <value><c>true</c> if ad is displaying; otherwise, <c>false</c>.</value>
		public static bool AdIsDisplaying
		{
			get
			{
				return TallenorAppShelfIconController.SharedController != null && TallenorAppShelfIconController.SharedController.mCurrImage != null;
			}
		}
		
		private void Init()
		{
			TallenorAppShelfIconController.SharedController.mDownloadManager = new TallenorAdDownloadManager ();
			mStatus = ProcessStatus.Non;
			mIndexData = null;
			mShouldDisplay = false;
			TallenorAppShelfIconController.AdPaused = false;
		}
		
		private void StartDownloadIndexData(string pUrl)
		{
			if (mStatus != ProcessStatus.Non)
			{
				Debug.LogWarning(this.GetType() + "->StartDownloadIndexData: ad process ALREADY started.");
				return;
			}
			
			mStatus = ProcessStatus.DataDownload;
			this.StartCoroutine (mDownloadManager.DownloadIndexData(pUrl, this.IndexDataDownloadFinished));
		}
		
		private void IndexDataDownloadFinished(TallenorAdIndexData pIndexData)
		{
			if (pIndexData == null)
			{
				Debug.LogWarning(this.GetType() + "->IndexDataDownloadFinished: index data download failed.");
				mStatus = ProcessStatus.Non;
				return;
			}
			
			if (pIndexData.AppDatas == null || pIndexData.AppDatas.Count <= 0)
			{
				Debug.LogWarning(this.GetType() + "->IndexDataDownloadFinished: can NOT get app datas.");
				mStatus = ProcessStatus.Non;
				return;
			}
			
			mIndexData = pIndexData;
			mMainAppData = null;
			foreach (var item in mIndexData.AppDatas) 
			{
				// The first entry whose Id equals MainAppId becomes main and is shown alone; with
				// no match, every entry rotates in list order.
				if (item.Id == mIndexData.MainAppId)
				{
					mMainAppData = item;
					break;
				}
			}
			this.SetUpdateVersion ();
			
			mCurrAppDataIndex = -1;
			mCurrAppData = null;
			mCurrImage = null;
			mCurrLoopDelay = 0;
			
			this.StartLoopDelay ();
		}
		
		/// <summary>
		/// Example: stored time T1 and version 5; a parsed newer time gives 6, saved along with the
		/// new time; an equal or older time keeps 5; if either time fails to parse, differing
		/// strings count as a change; a first run stores 0.
		/// </summary>
		private void SetUpdateVersion()
		{
			bool tNeedSave = false;
			if (PlayerPrefs.HasKey (mRecordUpdateTimeKey))
			{
				var tRecordTime = PlayerPrefs.GetString(mRecordUpdateTimeKey);
				mUpdateVersion = PlayerPrefs.GetInt(mRecordUpdateVersionKey);
				
				DateTime tUtcNewTime;
				DateTime tUtcRecordTime;
				if (DateTime.TryParse(tRecordTime, out tUtcRecordTime) && DateTime.TryParse(mIndexData.UpdateTime, out tUtcNewTime))
				{
					if (tUtcNewTime > tUtcRecordTime)
					{
						mUpdateVersion++;
						tNeedSave = true;
					}
				}
				else if (mIndexData.UpdateTime != tRecordTime)
				{
					mUpdateVersion++;
					tNeedSave = true;
				}
			}
			else
			{
				mUpdateVersion = 0;
				tNeedSave = true;
			}
			
			if (tNeedSave)
			{
				PlayerPrefs.SetString (mRecordUpdateTimeKey, mIndexData.UpdateTime);
				PlayerPrefs.SetInt (mRecordUpdateVersionKey, mUpdateVersion);
			}
		}
		
		private void StartDownloadNextImage()
		{
			//Just main, no need to change image.
			if (mMainAppData != null && mMainAppData == mCurrAppData && mCurrImage != null)
			{
				return;
			}
			
			// With 4 entries the index runs -1, 0, 1, 2, 3, 0; it keeps advancing even when the
			// main entry overrides the choice.
			mCurrAppDataIndex = (mCurrAppDataIndex + 1) % mIndexData.AppDatas.Count;
			mCurrAppData = mMainAppData ?? mIndexData.AppDatas[mCurrAppDataIndex] ;
			if (mCurrAppData == null)
			{
				return;
			}
			
			mStatus = ProcessStatus.ImageDownload;
			// The shelf requests the entry's Icon URL, not ContentImage.
			this.StartCoroutine (mDownloadManager.DownloadImage (mCurrAppData.Icon, mUpdateVersion, this.ImageDonwloadFinished));
		}
		
		private void ImageDonwloadFinished(Texture2D pTexture)
		{
			if (pTexture == null)
			{
				Debug.LogWarning (this.GetType () + "->IndexDataDownloadFinished: image download failed.");
				// A failed icon waits a full LoopDelay before the next attempt.
				this.StartLoopDelay();
				return;
			}
			
			this.StartCoroutine(this.DisplayImage(pTexture));
		}
		
		private bool NeedDisplay
		{
			get {return TallenorAppShelfIconController.DisplayAdCoroutneFunc != null;}
		}
		
		private IEnumerator DisplayImage(Texture2D pTexture)
		{
			mStatus = ProcessStatus.ImageDisplay;
			while (TallenorAppShelfIconController.AdPaused)
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (TallenorAppShelfIconController.DisplayAdCoroutneFunc != null)
			{
				yield return this.StartCoroutine(TallenorAppShelfIconController.DisplayAdCoroutneFunc(pTexture));
			}
			
			// The old texture is destroyed only once the display coroutine has completed.
			if (mCurrImage != null)
			{
				Destroy (mCurrImage);
			}
			mCurrImage = pTexture;
			
			this.StartLoopDelay ();
		}
		
		private void StartLoopDelay()
		{
			mStatus = ProcessStatus.LoopDelay;
			// mIndexData must be set; a missing loop_delay gives 0, so the next icon starts on the
			// next Update.
			mCurrLoopDelay = mIndexData.LoopDelay;
		}
	}
}
