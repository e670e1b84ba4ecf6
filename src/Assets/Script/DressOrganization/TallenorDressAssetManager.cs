/*
 * Keeps one shared registry of dress assets: loaded asset bundle records, the download state of a
 * global pack description and of the style, skin, slot and model packs it lists, and the item
 * graph built from those packs. A caller first reads GlobalDataProgress until it reaches 1, which
 * creates the global record; the per-kind progress getters then read the global info and create
 * one record per listed pack. Once every pack is ready, CreatePackDataRelationships joins them
 * into category, slot, model, suit and basic-item lookups, which the query methods read
 * afterwards. Four separate Init/Add calls each set one bit in an init mask, and
 * AllAssetDataInited reports when all four have run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RenreRia.GlobalCommon;


namespace RenreRia.DressOrganization
{
	/// <summary>
	/// Process-wide holder of dress asset state; reach it through SharedManager, since the
	/// constructor is private.
	/// </summary>
	public class TallenorDressAssetManager
	{
		/// <summary>
		/// Bit mask recording which of the four external configuration inputs have been supplied;
		/// each Init/Add method below ORs in its own bit.
		/// </summary>
		[Flags]
		private enum AssetDataInitFlag : int {
			NoneInited = 0,

			UICategoryDataInited = 1 << 0,
			ConfigurationDataInited = 1 << 1,
			LightEffectDataInited = 1 << 2,
			AnimationDataInited = 1 << 3,

			/// <summary>
			/// Equals 15 (binary 1111), the OR of the four bits above, so it only matches once
			/// every one of them is set.
			/// </summary>
			AllDataInited = (1 << 4) - 1
		}

		/// <summary>
		/// Backing field for the singleton; stays null until SharedManager is first read.
		/// </summary>
		private static TallenorDressAssetManager mSharedManager = null;
		private TallenorDressAssetManager()
		{
			mAssetDataInited = AssetDataInitFlag.NoneInited;
		}
		/// <summary>
		/// Creates the single instance on first access and returns that same instance on every
		/// later call.
		/// </summary>
		public static TallenorDressAssetManager SharedManager {
			get {
				if (mSharedManager == null) {
					mSharedManager = new TallenorDressAssetManager ();
				}
				return mSharedManager;
			}
		}

		/// <summary>
		/// Starts at NoneInited and only ever gains bits through |=; nothing in this class clears
		/// them.
		/// </summary>
		private AssetDataInitFlag mAssetDataInited;
		/// <summary>
		/// True only after all four init calls have run. For example, after AddUICategoryData and
		/// InitConfigurationDatas the mask is 1|2 = 3, not 15, so this stays false.
		/// </summary>
		public bool AllAssetDataInited {
			get {
				return mAssetDataInited == AssetDataInitFlag.AllDataInited;
			}
		}

		#region handling popup ui atl loading states
		/// <summary>
		/// Atlas bundle records keyed by string; the getter below creates the dictionary on first
		/// use so callers never see null.
		/// </summary>
		private Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>> mLoadedUiAtlasBundleDatas = null;
		public Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>> LoadedUiAtlasBundleDatas {
			get {
				if (mLoadedUiAtlasBundleDatas == null) {
					mLoadedUiAtlasBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<UIAtlas>> ();
				}
				return mLoadedUiAtlasBundleDatas;
			}
		}

		// clean states every after each 2D scene
		public void CleanAllUnusedUiAtlasDatas() { 
			// Returns without doing anything when no atlas record was ever requested.
			if (mLoadedUiAtlasBundleDatas != null) {
				// Keys are gathered first and removed after the loop, because removing from a
				// Dictionary while enumerating it throws InvalidOperationException.
				var tDeletedRecords = new List<string> (mLoadedUiAtlasBundleDatas.Count);
				foreach (var tItem in mLoadedUiAtlasBundleDatas) {
					// A record is dropped from the map only when its own CleanAllUnusedDatas
					// returns true.
					if ( tItem.Value.CleanAllUnusedDatas() ) {
						tDeletedRecords.Add(tItem.Key);
					}
				}
				foreach (var tItem in tDeletedRecords) {
					mLoadedUiAtlasBundleDatas.Remove(tItem);
				}
			}
		}
		#endregion

		#region handling model loading states
		/// <summary>
		/// The model, material and texture maps below use the same lazy-create pattern as the atlas
		/// map.
		/// </summary>
		private Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> mLoadedModelBundleDatas = null;
		public Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> LoadedModelBundleDatas {
			get {
				if (mLoadedModelBundleDatas == null) {
					mLoadedModelBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<TallenorDressModelHolder>> ();
				}
				return mLoadedModelBundleDatas;
			}
		}

		private Dictionary<string, TallenorAssetBundleAssetRefData<Material>> mLoadedMaterialBundleDatas = null;
		public Dictionary<string, TallenorAssetBundleAssetRefData<Material>> LoadedMaterialBundleDatas {
			get {
				if (mLoadedMaterialBundleDatas == null) {
					mLoadedMaterialBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Material>> ();
				}
				return mLoadedMaterialBundleDatas;
			}
		}

		private Dictionary<string, TallenorAssetBundleAssetRefData<Texture>> mLoadedTextureBundleDatas = null;
		public Dictionary<string, TallenorAssetBundleAssetRefData<Texture>> LoadedTextureBundleDatas {
			get {
				if (mLoadedTextureBundleDatas == null) {
					mLoadedTextureBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Texture>> ();
				}
				return mLoadedTextureBundleDatas;
			}
		}

		// NOTE: since avatar data depend on these data, the dependency relationship 
		//       must be handled while cleaning these data
		public void CleanAllUnusedModelDatas() {
			// Textures are cleaned first, then materials, then models; each non-null map has
			// CleanAllUnusedDatas called on every record it holds.
			if (mLoadedTextureBundleDatas != null) {
				var tDeletedRecords = new List<string> (mLoadedTextureBundleDatas.Count);
				foreach (var tItem in mLoadedTextureBundleDatas.Values) {
					tItem.CleanAllUnusedDatas();
				}
				foreach (var tItem in tDeletedRecords) {
					mLoadedTextureBundleDatas.Remove(tItem);
				}
			}
			if (mLoadedMaterialBundleDatas != null) {
				var tDeletedRecords = new List<string> (mLoadedMaterialBundleDatas.Count);
				foreach (var tItem in mLoadedMaterialBundleDatas.Values) {
					tItem.CleanAllUnusedDatas();
				}
				foreach (var tItem in tDeletedRecords) {
					mLoadedMaterialBundleDatas.Remove(tItem);
				}
			}
			if (mLoadedModelBundleDatas != null) {
				var tDeletedRecords = new List<string> (mLoadedModelBundleDatas.Count);
				foreach (var tItem in mLoadedModelBundleDatas.Values) {
					tItem.CleanAllUnusedDatas();
				}
				foreach (var tItem in tDeletedRecords) {
					mLoadedModelBundleDatas.Remove(tItem);
				}
			}
		}
		#endregion

		#region handling pack info downloading & creation & mangagement

		/// <summary>
		/// Version passed when the global info record is created; it is always -1 here, the same
		/// value used for embedded items.
		/// </summary>
		public int GlobalInfoVersion {
			get {
				return -1;
			}
		}
		/// <summary>
		/// URL of the global pack description under the embedded asset root: directory, name and
		/// extension concatenated.
		/// </summary>
		public string GlobalInfoUrl {
			get {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName + TallenorDressAssetHelper.DressBundleInfoExtension;
			}
		}
		/// <summary>
		/// Embedded items always report -1; downloadable items report their own version number.
		/// </summary>
		public int GlobalItemInfoVersion(TallenorDressGlobalItemInfo pInfo) {
			if ( pInfo.embedded ) {
				return -1;
			}
			return pInfo.version;
		}

		// parameters -- path & version 
		private TallenorDressGlobalInfo GlobalPackInfo {
			get {
				return (TallenorDressGlobalInfo)mGlobalPackBundleData.PackInfo;
			}
		}
		/// <summary>
		/// Embedded packs resolve under the local asset root plus the style directory; other packs
		/// resolve under the base URL read from the global info, so that info must already be
		/// loaded.
		/// </summary>
		public string StylePackUrl(TallenorDressGlobalItemInfo pInfo) {
			if ( pInfo.embedded ) {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleStylePackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
			}
			return GlobalPackInfo.stylePackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
		}
		/// <summary>
		/// Same pattern as the style URL, but it uses the model directory or base URL and the model
		/// bundle extension instead of the info extension.
		/// </summary>
		public string ModelPackUrl(TallenorDressGlobalItemInfo pInfo) {
			if ( pInfo.embedded ) {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleModelPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleModelExtension;
			}
			return GlobalPackInfo.modelPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleModelExtension;
		}
		public string SkinPackUrl(TallenorDressGlobalItemInfo pInfo) {
			if ( pInfo.embedded ) {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleSkinPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
			}
			return GlobalPackInfo.skinPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
		}
		public string SlotPackUrl(TallenorDressGlobalItemInfo pInfo) {
			if ( pInfo.embedded ) {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleSlotPackDirectory + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
			}
			return GlobalPackInfo.slotPackBaseUrl + pInfo.path + TallenorDressAssetHelper.DressBundleInfoExtension;
		}
		/// <summary>
		/// On a low-end device the suffix goes between the path and the texture extension, so a
		/// path "x" becomes "x" + suffix + extension in both branches.
		/// </summary>
		public string BackgroundUrl(TallenorDressGlobalItemInfo pInfo) {
			var tPath = pInfo.path + (TallenorPlatformSpecialSettings.IsLowEndDevice ? TallenorPlatformSpecialSettings.LowEndDeviceAssetSuffix : string.Empty) + TallenorDressAssetHelper.DressBundleTextureExtension;
			if ( pInfo.embedded ) {
				return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleBackgroundDirectory + tPath;
			}
			return GlobalPackInfo.bgBaseUrl + tPath;
		}

		// download progress 
		public bool HasDatasIsDownloading {
			get {
				// Returns true as soon as any record that exists is downloading; kinds whose
				// dictionaries were never created are skipped rather than counted.
				if ( mGlobalPackBundleData != null && mGlobalPackBundleData.IsDownloading ) {
					return true;
				}

				if (mStylePackBundleDatas != null) {
					foreach (var tPackBundleData in mStylePackBundleDatas.Values) {
						if (tPackBundleData.IsDownloading) {
							return true;
						}
					}
				}
				if (mModelPackBundleDatas != null) {
					foreach (var tPackBundleData in mModelPackBundleDatas.Values) {
						if (tPackBundleData.IsDownloading) {
							return true;
						}
					}
				}
				if (mSkinPackBundleDatas != null) {
					foreach (var tPackBundleData in mSkinPackBundleDatas.Values) {
						if (tPackBundleData.IsDownloading) {
							return true;
						}
					}
				}
				if (mSlotPackBundleDatas != null) {
					foreach (var tPackBundleData in mSlotPackBundleDatas.Values) {
						if (tPackBundleData.IsDownloading) {
							return true;
						}
					}
				}
				return false;
			}
		}
		public bool GlobalDataIsReady {
			get {
				return GlobalDataProgress >= 1.0f;
			}
		}
		/// <summary>
		/// Reading this getter is what creates the global record, so it must be read before any of
		/// the per-kind progress getters.
		/// </summary>
		public float GlobalDataProgress {
			get {
				if ( mGlobalPackBundleData == null ) {
					mGlobalPackBundleData = new TallenorDressPackInfoBaseBundleRefData(this, GlobalInfoUrl, GlobalInfoVersion);
				}
				// While the download is in progress the record's own progress is returned; once it
				// is downloaded the result is fixed at 1.
				if ( ! mGlobalPackBundleData.IsDownloaded ) {
					return mGlobalPackBundleData.DownloadProgress;
				}
				return 1.0f;
			}
		}
		public bool StylePackDatasIsReady {
			get {
				return StylePackDatasProgress >= 1.0f;
			}
		}
		public float StylePackDatasProgress {
			get {
				// On first read, one record is created per style entry in the global info, keyed
				// by entry name; Dictionary.Add throws if two entries share a name.
				if ( mStylePackBundleDatas == null ) {
					TallenorDressGlobalItemInfo[] tItemInfos = GlobalPackInfo.stylePackInfos;
					mStylePackBundleDatas = new Dictionary<string, TallenorDressIconPackBundleRefData>(tItemInfos.Length);
					foreach (TallenorDressGlobalItemInfo tInfo in tItemInfos) {
						TallenorDressIconPackBundleRefData tStylePackBundleData = new TallenorDressIconPackBundleRefData(this, StylePackUrl(tInfo), GlobalItemInfoVersion(tInfo), tInfo.id);
						mStylePackBundleDatas.Add(tInfo.name, tStylePackBundleData);
					}
				}

				// Averages per-pack progress. For example, three packs at 1.0, 0.5 and 0 sum to
				// 1.5, which is less than 3, so 0.5 is returned.
				var tTotalProgress = 0.0f;
				foreach (var tStylePackBundleData in mStylePackBundleDatas.Values) {
					tTotalProgress += tStylePackBundleData.DownloadProgress;
				}
				// Once the sum reaches the pack count the result is exactly 1. An empty list also
				// returns 1, because a sum of 0 is not below a count of 0.
				if (tTotalProgress < mStylePackBundleDatas.Count) {
					return tTotalProgress/mStylePackBundleDatas.Count;
				}
				return 1.0f;
			}
		}
		public bool SkinPackDatasIsReady {
			get {
				return SkinPackDatasProgress >= 1.0f;
			}
		}
		public float SkinPackDatasProgress {
			get {
				// Skin records are built the same way as style records and also receive the entry
				// id.
				if ( mSkinPackBundleDatas == null ) {
					TallenorDressGlobalItemInfo[] tItemInfos = GlobalPackInfo.skinPackInfos;
					mSkinPackBundleDatas = new Dictionary<string, TallenorDressIconPackBundleRefData>(tItemInfos.Length);
					foreach (TallenorDressGlobalItemInfo tInfo in tItemInfos) {
						TallenorDressIconPackBundleRefData tSkinPackBundleData = new TallenorDressIconPackBundleRefData(this, SkinPackUrl(tInfo), GlobalItemInfoVersion(tInfo), tInfo.id);
						mSkinPackBundleDatas.Add(tInfo.name, tSkinPackBundleData);
					}
				}

				var tTotalProgress = 0.0f;
				foreach (var tSkinPackBundleData in mSkinPackBundleDatas.Values) {
					tTotalProgress += tSkinPackBundleData.DownloadProgress;
				}
				if (tTotalProgress < mSkinPackBundleDatas.Count) {
					return tTotalProgress/mSkinPackBundleDatas.Count;
				}
				return 1.0f;
			}
		}
		public bool SlotPackDatasIsReady {
			get {
				return SlotPackDatasProgress >= 1.0f;
			}
		}
		public float SlotPackDatasProgress {
			get {
				// Slot records use the base pack-info type and receive no entry id.
				if ( mSlotPackBundleDatas == null ) {
					TallenorDressGlobalItemInfo[] tItemInfos = GlobalPackInfo.slotPackInfos;
					mSlotPackBundleDatas = new Dictionary<string, TallenorDressPackInfoBaseBundleRefData>(tItemInfos.Length);
					foreach (TallenorDressGlobalItemInfo tInfo in tItemInfos) {
						TallenorDressPackInfoBaseBundleRefData tSlotPackBundleData = new TallenorDressPackInfoBaseBundleRefData(this, SlotPackUrl(tInfo), GlobalItemInfoVersion(tInfo));
						mSlotPackBundleDatas.Add(tInfo.name, tSlotPackBundleData);
					}
				}

				var tTotalProgress = 0.0f;
				foreach (var tSlotPackBundleData in mSlotPackBundleDatas.Values) {
					tTotalProgress += tSlotPackBundleData.DownloadProgress;
				}
				if (tTotalProgress < mSlotPackBundleDatas.Count) {
					return tTotalProgress/mSlotPackBundleDatas.Count;
				}

				return 1.0f;
			}
		}
		public bool ModelPackDatasIsReady {
			get {
				return ModelPackDatasProgress >= 1.0f;
			}
		}
		public float ModelPackDatasProgress {
			get {
				// Model records use the model-pack record type, which later exposes ModelPackInfo
				// and the texture, material and model load checks.
				if ( mModelPackBundleDatas == null ) {
					TallenorDressGlobalItemInfo[] tItemInfos = GlobalPackInfo.modelPackInfos;
					mModelPackBundleDatas = new Dictionary<string, TallenorDressModelPackBundleRefData>(tItemInfos.Length);
					foreach (TallenorDressGlobalItemInfo tInfo in tItemInfos) {
						TallenorDressModelPackBundleRefData tModelPackBundleData = new TallenorDressModelPackBundleRefData(this, ModelPackUrl(tInfo), GlobalItemInfoVersion(tInfo));
						mModelPackBundleDatas.Add(tInfo.name, tModelPackBundleData);
					}
				}

				var tTotalProgress = 0.0f;
				foreach (var tModelPackBundleData in mModelPackBundleDatas.Values) {
					tTotalProgress += tModelPackBundleData.DownloadProgress;
				}
				if (tTotalProgress < mModelPackBundleDatas.Count) {
					return tTotalProgress/mModelPackBundleDatas.Count;
				}

				return 1.0f;
			}
		}

		/// <summary>
		/// The five records below are null until their progress getter first runs;
		/// CreatePackDataRelationships reads all of them directly.
		/// </summary>
		private TallenorDressPackInfoBaseBundleRefData mGlobalPackBundleData;
		private Dictionary<string, TallenorDressIconPackBundleRefData> mStylePackBundleDatas;
		private Dictionary<string, TallenorDressIconPackBundleRefData> mSkinPackBundleDatas;
		private Dictionary<string, TallenorDressPackInfoBaseBundleRefData> mSlotPackBundleDatas;
		private Dictionary<string, TallenorDressModelPackBundleRefData> mModelPackBundleDatas;

		#endregion

		#region create relationship among modelpacks, stylepacks and datas
		/// <summary>
		/// Builds the item graph from the downloaded packs, so it requires every pack progress
		/// getter to have reached 1. Any earlier graph is replaced, because each lookup below is
		/// newly allocated.
		/// </summary>
		public void CreatePackDataRelationships() {
			// 处理一下 dict
			var tSlotInfos = new Dictionary<string, TallenorDressSlotItemInfo>();
			// 处理一下 category
			foreach (var tSlotBundleData in mSlotPackBundleDatas.Values) {
				// Merges the slot items of every slot pack into one name map; when two items share
				// a name, the first one kept wins and later ones are only logged.
				foreach (var tInfo in ((TallenorDressSlotPackInfo)tSlotBundleData.PackInfo).items) {
					if (! tSlotInfos.ContainsKey(tInfo.name)) {
						tSlotInfos.Add(tInfo.name, tInfo);
					} else {
						Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: slot info [" + tInfo.name + "] already EXISTS in slotInfos!");
					}
				}
			}
			// category first, categoryitemdata second to avoid duplication
			mStyleCategoryDatas = new Dictionary<string, TallenorDressStyleCategoryItemPackData>();
			mSkinCategoryData = new TallenorDressSkinCategoryItemPackData();
			// Each category gets one item pack data object; a duplicate name keeps the first and
			// logs. A category's linked slot is resolved through the merged slot map.
			foreach (var tCategoryInfo in GlobalPackInfo.categoryInfos) {
				if ( ! mStyleCategoryDatas.ContainsKey(tCategoryInfo.name) ) {
					var tStyleCategoryData = new TallenorDressStyleCategoryItemPackData(tCategoryInfo);
					mStyleCategoryDatas.Add(tCategoryInfo.name, tStyleCategoryData);
					if ( ! string.IsNullOrEmpty(tCategoryInfo.linkedSlot) ) {
						if ( tSlotInfos.ContainsKey(tCategoryInfo.linkedSlot) ) {
							tStyleCategoryData.LinkedSlotItemInfo = tSlotInfos[tCategoryInfo.linkedSlot];
						} else {
							Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: category data [" + tCategoryInfo.name + "] can NOT link to slot [" + tCategoryInfo.linkedSlot + "]!");
						}
					}
				} else {
					Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: category info [" + tCategoryInfo.name + "] already EXISTS in mStyleCategoryDatas!");
				}
			}
			// process model pack
			// modelpack -> modelitem
			// modelpack -> assetitem, in fact, asset item is mostly the same as material item
			var tModelItemInfos = new Dictionary<string, Dictionary<string, TallenorDressModelItemInfo>>();
			var tModelAssetInfos = new Dictionary<string, Dictionary<string, TallenorDressModelAssetInfo>>();
			foreach (var tModelPackBundleItem in mModelPackBundleDatas) {
				var tModelPackInfo = tModelPackBundleItem.Value.ModelPackInfo;
				var tModelItemPackInfo = new Dictionary<string, TallenorDressModelItemInfo>();
				foreach (var tModelItemInfo in tModelPackInfo.items) {
					if (! tModelItemPackInfo.ContainsKey(tModelItemInfo.name)) {
						tModelItemPackInfo.Add(tModelItemInfo.name, tModelItemInfo);
					} else {
						Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: model item info [" + tModelItemInfo.name + "] already EXISTS in model pack [" + tModelPackInfo.name + "]!");
					}
				}
				// Keyed by the model pack dictionary key, which is the pack entry name, so a style
				// item's modelPack value must match that name.
				tModelItemInfos.Add(tModelPackBundleItem.Key, tModelItemPackInfo);
				var tModelAssetItemPackInfo = new Dictionary<string, TallenorDressModelAssetInfo>();
				foreach (var tModelAssetInfo in tModelPackInfo.assets) {
					if (! tModelAssetItemPackInfo.ContainsKey(tModelAssetInfo.name)) {
						tModelAssetItemPackInfo.Add(tModelAssetInfo.name, tModelAssetInfo);
					} else {
						Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: model asset item info [" + tModelAssetInfo.name + "] already EXISTS in model pack [" + tModelPackInfo.name + "]!");
					}
				}
				tModelAssetInfos.Add(tModelPackBundleItem.Key, tModelAssetItemPackInfo);
			}
			mBasicCategoryStyleItemDatas = new Dictionary<string, Dictionary<string, TallenorDressStyleCategoryItemData>>();
			mSuitDatas = new Dictionary<TallenorDressStylePackInfo, Dictionary<string, TallenorDressSuitData>>();
			// 处理一下 pack items
			foreach (var tStyleBundleData in mStylePackBundleDatas.Values) {
				var tStylePackInfo = (TallenorDressStylePackInfo)tStyleBundleData.IconPackInfo;
				// Restores the persisted new-unlock bit array for this style pack before its items
				// are linked.
				DressStylePackLoadItemNewUnlockFlags(tStylePackInfo);
				var tStyleSuitData = new Dictionary<string, TallenorDressSuitData>();
				// Suits are grouped per style pack info object, so suits with the same name in
				// different style packs stay separate.
				mSuitDatas.Add(tStylePackInfo, tStyleSuitData);
				foreach (var tItemInfo in tStylePackInfo.items) {
					// Items whose category is unknown are logged and skipped entirely: they get no
					// model links, basic entry or suit membership.
					if ( mStyleCategoryDatas.ContainsKey(tItemInfo.category) ) {
						// link category data to style item data
						var tStyleCategoryData = mStyleCategoryDatas[tItemInfo.category];
						// The category creates and stores the item data; the rest of this block
						// only attaches references to it.
						var tStyleItemData = tStyleCategoryData.AddItemData<TallenorDressStyleCategoryItemData>(tItemInfo, tStyleBundleData);
						// link bundle data to style item data
						if ( mModelPackBundleDatas.ContainsKey(tItemInfo.modelPack) ) {
							tStyleItemData.linkedModelPackBundleData = mModelPackBundleDatas[tItemInfo.modelPack];
							var tModelItemPackDatas = tModelItemInfos[tItemInfo.modelPack];
							if ( tModelItemPackDatas.ContainsKey(tItemInfo.modelItem) ) {
								// link info data to style item data
								tStyleItemData.linkedModelItemInfo = tModelItemPackDatas[tItemInfo.modelItem];
								var tModelAssetItemPackDatas = tModelAssetInfos[tItemInfo.modelPack];
								if ( tModelAssetItemPackDatas.ContainsKey(tStyleItemData.linkedModelItemInfo.assetName) ) {
									// link asset info data to style item data
									tStyleItemData.linkedAssetItemInfo = tModelAssetItemPackDatas[tStyleItemData.linkedModelItemInfo.assetName];
									// link slot info data to style item/category item data
									var tModelAssetInfo = tStyleItemData.linkedAssetItemInfo;
									// Slot choice: the asset's own linked slot when it is named
									// and found; otherwise, in the check below, the category's
									// linked slot, which may itself be null.
									if ( ! string.IsNullOrEmpty(tModelAssetInfo.linkedSlot) ) {
										if ( tSlotInfos.ContainsKey(tModelAssetInfo.linkedSlot) ) {
											tStyleItemData.linkedSlotItemInfo = tSlotInfos[tModelAssetInfo.linkedSlot];
										} else {
											Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + tStyleBundleData.PackId + "-" + tItemInfo.id + "] can NOT link to slot [" + tModelAssetInfo.linkedSlot + "]!");
										}
									}
									if ( tStyleItemData.linkedSlotItemInfo == null ) {
										tStyleItemData.linkedSlotItemInfo = tStyleCategoryData.LinkedSlotItemInfo;
									}
								} else {
									Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + tStyleBundleData.PackId + "-" + tItemInfo.id + "]  can NOT link to model asset item [" + tItemInfo.modelPack + ", " + tStyleItemData.linkedModelItemInfo.assetName + "]!");
								}
							} else {
								Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + tStyleBundleData.PackId + "-" + tItemInfo.id + "]  can NOT link to model item [" + tItemInfo.modelPack + ", " + tItemInfo.modelItem + "]!");
							}
						} else {
							Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + tStyleBundleData.PackId + "-" + tItemInfo.id + "]  can NOT link to model pack [" + tItemInfo.modelPack + "]!");
						}
						// category style item data
						// include into basic style item data if necessary
						if ( tItemInfo.isBasic ) {
							Dictionary<string, TallenorDressStyleCategoryItemData> tBasicStyleItems = null;
							if ( mBasicCategoryStyleItemDatas.ContainsKey(tItemInfo.category) ) {
								tBasicStyleItems = mBasicCategoryStyleItemDatas[tItemInfo.category];
								if ( ! tBasicStyleItems.ContainsKey(tStyleItemData.itemInfo.name) ) {
									tBasicStyleItems.Add(tStyleItemData.itemInfo.name, tStyleItemData);
								}
							} else {
								tBasicStyleItems = new Dictionary<string, TallenorDressStyleCategoryItemData>();
								tBasicStyleItems.Add(tStyleItemData.itemInfo.name, tStyleItemData);
								mBasicCategoryStyleItemDatas.Add(tItemInfo.category, tBasicStyleItems);
							}
						}
						// suit style item data
						// include into suit item data if necessary
						if ( tItemInfo.inSuits != null ) {
							foreach (var tSuitName in tItemInfo.inSuits) {
								TallenorDressSuitData tSuitData = null;
								if ( ! tStyleSuitData.ContainsKey(tSuitName) ) {
									tSuitData = new TallenorDressSuitData(tSuitName);
									tStyleSuitData.Add(tSuitName, tSuitData);
								} else {
									tSuitData = tStyleSuitData[tSuitName];
								}
								tSuitData.AddItem(tStyleItemData);
							}
						}
					} else {
						Debug.LogWarning(this.GetType() + "->CreatePackDataRelationships: style item data for [" + tStyleBundleData.PackId + "-" + tItemInfo.id + "]  can NOT add to category data [" + tItemInfo.category + "]!");
					}
				}
			}
			// skin category item data
			// 由于皮肤没有任何依赖关系，无需特别处理
			// 但是，basic skin需要被特别加入里面
			mBasicSkinItemDatas = new List<TallenorDressSkinCategoryItemData>();
			foreach (var tSkinBundleData in mSkinPackBundleDatas.Values) {
				foreach (var tItemInfo in ((TallenorDressSkinPackInfo)tSkinBundleData.IconPackInfo).items) {
					var tSkinItemData = mSkinCategoryData.AddItemData<TallenorDressSkinCategoryItemData>(tItemInfo, tSkinBundleData);
					if ( tItemInfo.isBasic ) {
						mBasicSkinItemDatas.Add(tSkinItemData);
					}
				}
			}
		}

		/// <summary>
		/// Ready only when the progress below returns exactly 1, i.e. every required piece is
		/// loaded.
		/// </summary>
		public bool StyleItemIsReady(TallenorDressStyleCategoryItemData pItemData, string pSkinName) {
			return StyleItemProgress(pItemData, pSkinName) >= 1.0f;
		}
		/// <summary>
		/// Weights the pieces: textures give up to 0.6 and the material adds 0.1, so the result is
		/// 1 only when everything required is present. For example, 3 of 5 textures loaded returns
		/// 0.6*3/5 = 0.36; all textures loaded with the material present but the model missing
		/// returns 0.7.
		/// </summary>
		public float StyleItemProgress(TallenorDressStyleCategoryItemData pItemData, string pSkinName) {
			// material pack
			float tMaterialLoadedProgress = 0.0f;
			int tTextureLoadedCount = 0;
			var tTextureNames = StyleItemMaterialTextureNames(pItemData.linkedModelItemInfo.materialInfo, pSkinName); 
			foreach (var tTextureName in tTextureNames) {
				if ( pItemData.linkedModelPackBundleData.IsTextureLoaded(tTextureName) ) {
					tTextureLoadedCount++;
				}
			}
			tMaterialLoadedProgress += 0.6f * tTextureLoadedCount/tTextureNames.Count;
			// Stops at the texture stage until every texture is in, so the material and model
			// checks never run before that.
			if ( tTextureLoadedCount < tTextureNames.Count ) {
				return tMaterialLoadedProgress;
			}
			// Items whose asset is marked additional need only their textures; they reach 1
			// without the material or model check.
			if (! pItemData.linkedAssetItemInfo.isAdditional) {
				// The material is looked up by the shader name of the item's material info.
				if ( ! pItemData.linkedModelPackBundleData.IsMaterialLoaded(pItemData.linkedModelItemInfo.materialInfo.shaderName) ) {
					return tMaterialLoadedProgress;
				}
				tMaterialLoadedProgress += 0.1f;
				// model pack
				if ( ! pItemData.linkedModelPackBundleData.IsModelLoaded(pItemData.linkedAssetItemInfo.name) ) {
					return tMaterialLoadedProgress;
				}
			}
			return 1.0f;
		}

		/// <summary>
		/// Collects the common textures first, then the textures of the first skin entry whose name
		/// equals pSkinName. If no skin name matches, only the common textures are returned.
		/// </summary>
		public List<string> StyleItemMaterialTextureNames(TallenorDressMaterialInfo pMateralInfo, string pSkinName) {
			var tTextureNames = new List<string>();
			if ( pMateralInfo.commonPropertyInfo != null ) {
				tTextureNames.AddRange(pMateralInfo.commonPropertyInfo.textures);
			}
			if ( pMateralInfo.skinPropertyInfos != null ) {
				// skinNames and skinPropertyInfos are read as parallel arrays, so index i of one
				// must describe index i of the other.
				for (int tSkinIndex = 0; tSkinIndex < pMateralInfo.skinNames.Length; tSkinIndex++) {
					if (pMateralInfo.skinNames [tSkinIndex] == pSkinName) {
						tTextureNames.AddRange(pMateralInfo.skinPropertyInfos [tSkinIndex].textures);
						break;
					}
				}
			}
			return tTextureNames;
		}

		#endregion

		#region background
		/// <summary>
		/// Background records are created on first access, one per background entry in the global
		/// info, so the global info must already be loaded.
		/// </summary>
		private Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> mBackgroundBundleDatas;
		public Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> BackgroundBundleDatas {
			get {
				if ( mBackgroundBundleDatas == null ) {
					TallenorDressGlobalItemInfo[] tItemInfos = GlobalPackInfo.bgInfos;
					mBackgroundBundleDatas = new Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>>(tItemInfos.Length);
					foreach (TallenorDressGlobalItemInfo tInfo in tItemInfos) {
						TallenorAssetBundleAssetRefData<Texture2D> tBundleData = new TallenorAssetBundleAssetRefData<Texture2D>(BackgroundUrl(tInfo), GlobalItemInfoVersion(tInfo));
						mBackgroundBundleDatas.Add(tInfo.name, tBundleData);
					}
				} 
				return mBackgroundBundleDatas;
			}
		}
		/// <summary>
		/// Returns null for an unknown background name instead of throwing.
		/// </summary>
		public TallenorAssetBundleAssetRefData<Texture2D> BackgroundbundleData(string pBackgroundName) {
			if (! BackgroundBundleDatas.ContainsKey(pBackgroundName) ) {
				return null;
			}
			return BackgroundBundleDatas[pBackgroundName];
		}
		#endregion

		#region UI Dress Category Data
		/// <summary>
		/// Reads the category map filled by CreatePackDataRelationships, so it must run after that;
		/// an unknown name returns null.
		/// </summary>
		public TallenorDressGlobalCatetoryInfo GetDressCategoryInfo(string pCategoryName) {
			if (mStyleCategoryDatas.ContainsKey (pCategoryName)) {
				return mStyleCategoryDatas [pCategoryName].Info;
			}
			return null;
		}

		private Dictionary<string, TallenorUIDressCategoryData> mUICategoryDatas;
		public void AddUICategoryData(TallenorUIDressCategoryData pUICategoryData) {
			if (mUICategoryDatas == null) {
				mUICategoryDatas = new Dictionary<string, TallenorUIDressCategoryData>();
			}
			// Indexer assignment, so a later call with the same Name replaces the earlier entry
			// instead of throwing.
			mUICategoryDatas[pUICategoryData.Name] = pUICategoryData;
			mAssetDataInited |= AssetDataInitFlag.UICategoryDataInited;
		}
		/// <summary>
		/// Stays null until AddUICategoryData has been called at least once.
		/// </summary>
		public Dictionary<string, TallenorUIDressCategoryData> DressUICategoryDatas {
			get {
				return mUICategoryDatas;
			}
		}
		/// <summary>
		/// Requires at least one prior AddUICategoryData call; an unknown name returns null.
		/// </summary>
		public TallenorUIDressCategoryData DressUICategoryData(string pUICategory) {
			if (! mUICategoryDatas.ContainsKey(pUICategory)) {
				return null;
			}
			return mUICategoryDatas[pUICategory];
		}
		#endregion

		#region style/skin category item datas
		private Dictionary<string, TallenorDressStyleCategoryItemPackData> mStyleCategoryDatas;
		private TallenorDressSkinCategoryItemPackData mSkinCategoryData;
		/// <summary>
		/// Returns null for an unknown category; it can only be used after
		/// CreatePackDataRelationships has filled the map.
		/// </summary>
		public TallenorDressStyleCategoryItemPackData StyleCategoryData(string pCategory) {
			if (! mStyleCategoryDatas.ContainsKey(pCategory)) {
				return null;
			}
			return mStyleCategoryDatas[pCategory];
		}
		public TallenorDressSkinCategoryItemPackData SkinCategoryData {
			get {
				return mSkinCategoryData;
			}
		}
		#endregion

		#region style/suit datas
		private Dictionary<TallenorDressStylePackInfo, Dictionary<string, TallenorDressSuitData>> mSuitDatas;
		#endregion

		#region style/skin basic item datas
		private Dictionary<string, Dictionary<string, TallenorDressStyleCategoryItemData>> mBasicCategoryStyleItemDatas;
		/// <summary>
		/// Marks every item of the style pack that comes from the given model pack as newly
		/// unlocked, then persists the bits. Bits are indexed by item id: id 13 sets bit 13%8 = 5
		/// (value 32) of byte 13/8 = 1.
		/// </summary>
		private void DressStylePackSetItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo, string pModelPackName) {
			// Rounds up to whole bytes: 10 items need (10+7)/8 = 2 bytes.
			int tMaxBytes = (pStylePackInfo.items.Length + 7)/8;
			if ( pStylePackInfo.itemNewFlags == null ) {
				pStylePackInfo.itemNewFlags = new byte[tMaxBytes];
			} else if ( pStylePackInfo.itemNewFlags.Length < tMaxBytes ) {
				pStylePackInfo.itemNewFlags = new byte[tMaxBytes];
			}
			foreach (var tItemInfo in pStylePackInfo.items) {
				if ( tItemInfo.modelPack == pModelPackName ) {
					pStylePackInfo.itemNewFlags[tItemInfo.id/8] |= (byte)(1 << (tItemInfo.id%8));
				}
			}
			DressStylePackSaveItemNewUnlockFlags(pStylePackInfo);
		}
		/// <summary>
		/// Persists the bit array as Base64 in PlayerPrefs under a key made from the style pack
		/// name, so pack names must stay stable for saved flags to be found again.
		/// </summary>
		private void DressStylePackSaveItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo) {
			string tBase64String = Convert.ToBase64String(pStylePackInfo.itemNewFlags);
			PlayerPrefs.SetString("new_unlock_flag_" + pStylePackInfo.name, tBase64String);
		}
		private void DressStylePackLoadItemNewUnlockFlags(TallenorDressStylePackInfo pStylePackInfo) {
			// PlayerPrefs.GetString returns an empty string when the key is absent.
			var tBase64String = PlayerPrefs.GetString("new_unlock_flag_" + pStylePackInfo.name);
			if (string.IsNullOrEmpty(tBase64String)) {
				pStylePackInfo.itemNewFlags = null;
			}
			// This decode runs even after the null assignment above, so the decoded result is what
			// itemNewFlags holds afterwards.
			pStylePackInfo.itemNewFlags = Convert.FromBase64String(tBase64String);
		}
		/// <summary>
		/// Returns false when no array exists or when the item's byte lies past its end; otherwise
		/// it tests bit id%8 of byte id/8.
		/// </summary>
		public bool DressStylePackIsItemNewUnlocked(TallenorDressStylePackInfo pStylePackInfo, int pItemId) {
			if (pStylePackInfo.itemNewFlags == null) {
				return false;
			}
			if (pStylePackInfo.itemNewFlags.Length <= pItemId/8) {
				return false;
			}
			return (pStylePackInfo.itemNewFlags[pItemId/8] & (byte)(1 << (pItemId%8))) != 0;
		}
		public void DressStylePackCancelNewUnlockFlag(TallenorDressStylePackInfo pStylePackInfo, int pItemId) {
			if (pStylePackInfo.itemNewFlags == null) {
				return ;
			}
			if (pStylePackInfo.itemNewFlags.Length <= pItemId/8) {
				return ;
			}
			// For id 13 the mask is 1<<5 = 0x20, and 0xFF ^ 0x20 = 0xDF clears only that bit
			// below.
			byte tFlagByte = (byte)(1 << (pItemId%8));
			// Returns early when the bit is already clear, so PlayerPrefs is written only when
			// something actually changes.
			if ((pStylePackInfo.itemNewFlags[pItemId/8] & tFlagByte) == 0) {
				return ;
			}
			pStylePackInfo.itemNewFlags[pItemId/8] &= (byte)(0xFF ^ tFlagByte);
			DressStylePackSaveItemNewUnlockFlags(pStylePackInfo);
		}

		private List<TallenorDressSkinCategoryItemData> mBasicSkinItemDatas;
		/// <summary>
		/// Builds a new dictionary on each read, picking one random basic item per category and
		/// keying it by item name. Because the pick happens per category, every category that has
		/// basic items is covered.
		/// </summary>
		public Dictionary<string, TallenorDressStyleCategoryItemData> DressRandomInitStyleItemDatas {
			get {
				var tItemDatas = new Dictionary<string, TallenorDressStyleCategoryItemData>();
				// NOTE: since no every style pack has their basic style items, we cannot simplely random one of all sytle pack, 
				//       instead we have to choose one category item data in each style category
				foreach (var tBasicCategoryItems in mBasicCategoryStyleItemDatas.Values) {
					if (tBasicCategoryItems.Count > 0) {
						// UnityEngine.Random.Range with int bounds excludes the upper bound,
						// giving 0..Count-1. The walk below counts down to that position: an index
						// of 2 skips two entries and takes the third.
						int tRandomIndex = UnityEngine.Random.Range(0, tBasicCategoryItems.Count);
						foreach (var tBasicItemPair in tBasicCategoryItems) {
							if (tRandomIndex <= 0) {
								tItemDatas.Add(tBasicItemPair.Key, tBasicItemPair.Value);
								break ;
							}
							tRandomIndex -- ;
						}
					}
				}
				if (tItemDatas == null) {
					Debug.LogWarning("dress item datas is null:");
				}
				return tItemDatas;
			}
		}
		public TallenorDressSkinCategoryItemData DressRandomInitSkinItemData {
			get {
				// Picks uniformly among the basic skins. With an empty list the index is 0 and the
				// list indexer throws.
				return mBasicSkinItemDatas[UnityEngine.Random.Range(0, mBasicSkinItemDatas.Count)];
			}
		}
		#endregion

		#region model lock && visible
		private Dictionary<string, TallenorDressModelPackConfigurationData> mModelPackConfigurationDatas;
		/// <summary>
		/// Clears the previous dictionary in place before adopting the new one, so any other holder
		/// of the old reference sees it empty.
		/// </summary>
		public void InitConfigurationDatas(Dictionary<string, TallenorDressModelPackConfigurationData> pModelPackConfigurationDatas) {
			if (mModelPackConfigurationDatas != null) {
				mModelPackConfigurationDatas.Clear();
			}
			mModelPackConfigurationDatas = pModelPackConfigurationDatas;
			mAssetDataInited |= AssetDataInitFlag.ConfigurationDataInited;
		}
		/// <summary>
		/// Model packs that have no configuration entry count as unlocked; the hidden check below
		/// also treats a missing entry as visible.
		/// </summary>
		public bool DressModelPackIsLocked(string pName) {
			return mModelPackConfigurationDatas.ContainsKey(pName) ? mModelPackConfigurationDatas[pName].IsLocked : false;
		}
		public bool DressModelPackIsHidden(string pName) {
			return mModelPackConfigurationDatas.ContainsKey(pName) ? mModelPackConfigurationDatas[pName].IsHidden : false;
		}
		/// <summary>
		/// For each name, either adds an unlocked, visible config or clears the locked and hidden
		/// flags on the existing one. New-unlock bits are updated only when that changed something,
		/// so unlocking a pack twice marks its items new only once.
		/// </summary>
		public void UnlockDressModelPack(string[] pPackNames, bool pUpdateNewFlags = true) {
			if (pPackNames == null) {
				return;
			}
			foreach (var tPackName in pPackNames) {
				TallenorDressModelPackConfigurationData tConfigData = null;
				bool tFlagChanged = false;
				if (! mModelPackConfigurationDatas.ContainsKey(tPackName)) {
					tConfigData = new TallenorDressModelPackConfigurationData(false, false);
					mModelPackConfigurationDatas.Add(tPackName, tConfigData);
					tFlagChanged = true;
				} else {
					tConfigData = mModelPackConfigurationDatas[tPackName];
					if (tConfigData.IsLocked) {
						tConfigData.IsLocked = false;
						tFlagChanged = true;
					}
					if (tConfigData.IsHidden) {
						tConfigData.IsHidden = false;
						tFlagChanged = true;
					}
				}
				if (! tFlagChanged) {
					continue;
				}
				if (pUpdateNewFlags) {
					// Requires the style pack records to exist; each style pack that lists this
					// model pack has its matching items flagged and saved once.
					foreach(var tStylePackData in mStylePackBundleDatas.Values) {
						var tStylePackInfo = (TallenorDressStylePackInfo)tStylePackData.IconPackInfo;
						foreach (var tModelPackName in tStylePackInfo.modelPacks) {
							if (tModelPackName == tPackName) {
								DressStylePackSetItemNewUnlockFlags(tStylePackInfo, tPackName);
								break ;
							}
						}
					}
				}
			}
		}
		#endregion

		#region category light effects
		/// <summary>
		/// Maps a category to whether its dressed light effect loops; a missing key means no
		/// effect.
		/// </summary>
		private Dictionary<string, bool> mLightEffectCategoriesByDressed;
		private HashSet<string> mLightEffectCategoriesByPhoto;
		/// <summary>
		/// Both previous collections are cleared in place before the new ones are adopted, the same
		/// pattern used for the configuration data.
		/// </summary>
		public void InitLightEffectCategoryConfigurationDatas(Dictionary<string, bool> pLightEffectCategoriesByDressed, HashSet<string> pLightEffectCategoriesByPhoto) {
			if (mLightEffectCategoriesByDressed != null) {
				mLightEffectCategoriesByDressed.Clear();
			}
			mLightEffectCategoriesByDressed = pLightEffectCategoriesByDressed;
			if (mLightEffectCategoriesByPhoto != null) {
				mLightEffectCategoriesByPhoto.Clear();
			}
			mLightEffectCategoriesByPhoto = pLightEffectCategoriesByPhoto;
			mAssetDataInited |= AssetDataInitFlag.LightEffectDataInited;
		}
		/// <summary>
		/// pLooped is always assigned, and is false whenever the category has no entry.
		/// </summary>
		public bool ShouldShowDressedEffect(string pCategory, out bool pLooped) {
			if (! mLightEffectCategoriesByDressed.ContainsKey(pCategory)) {
				pLooped = false;
				return false;
			}
			pLooped = mLightEffectCategoriesByDressed[pCategory];
			return true;
		}

		public bool ShouldShowPhotoDressedEffect(string pCategory) {
			return mLightEffectCategoriesByPhoto.Contains(pCategory);
		}
		#endregion

		#region role idle animations
		private TallenorRoleIdleAnimPlayerData mRoleAvailableIdleAnimPlayerData;
		/// <summary>
		/// Stores the given idle-animation data as is and sets the last of the four init bits.
		/// </summary>
		public void InitRoleAnimationConfigurationDatas(TallenorRoleIdleAnimPlayerData pAnimPlayerData) {
			mRoleAvailableIdleAnimPlayerData = pAnimPlayerData;
			mAssetDataInited |= AssetDataInitFlag.AnimationDataInited;
		}
		public TallenorRoleIdleAnimPlayerData RoleAvailableIdleAnimPlayerData {
			get {
				return mRoleAvailableIdleAnimPlayerData;
			}
		}
		#endregion
	}
}
