/*
 * Tracks an icon pack bundle and, on request, registers the UI atlas bundles it names in the asset
 * manager's shared atlas table, keyed by atlas name. IsUiAtlasLoaded creates the entry for a name.
 * UseUiAtlas and UnuseUiAtlas only act on entries that already exist; otherwise they return null
 * or do nothing.
 */
using RenreRia.GlobalCommon;
using UnityEngine;
using System.IO;

namespace RenreRia.DressOrganization{

	public class TallenorDressIconPackBundleRefData : TallenorDressPackInfoBaseBundleRefData
	{
		/// <summary>
		/// Pack id passed to the constructor and exposed through PackId.
		/// </summary>
		private int mId;

		public TallenorDressIconPackBundleRefData(TallenorDressAssetManager pAssetManager, string pUrl, int pVersion, int pPackId) : base(pAssetManager, pUrl, pVersion)
		{
			mId = pPackId;
		}
		
		protected override bool HasUsingDatas
		{
			get{
				// Gives the same result as the base class.
				if (base.HasUsingDatas) {
					return true;
				}
				
				return false;
			}
		}

		public int PackId
		{
			get { return mId; }
		}

		public TallenorDressIconPackInfo IconPackInfo
		{
			get { return (TallenorDressIconPackInfo) PackInfo; }
		}

		public bool IsUiAtlasLoaded(string pName) {
			if (!IsDownloaded) {
				return false;
			}

			if (IconPackInfo.iconAtlases == null) {
				return false;
			}

			TallenorAssetBundleAssetRefData<UIAtlas> data = null;

			if (!mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName)) {
				// For example, mUrl "a/b/pack" and pName "icons" give "a/b/icons", then the
				// low-end suffix if it applies, then the atlas extension.
				string url = Path.GetDirectoryName(mUrl) + "/" + pName;
				if(TallenorPlatformSpecialSettings.IsLowEndDevice)
				{
					url += TallenorPlatformSpecialSettings.LowEndDeviceAssetSuffix;
				}
				url += TallenorDressAssetHelper.DressBundleUiAtlasExtension;
				data = new TallenorAssetBundleUiAtlasAssetRefData(url, mVersion);
				mAssetManager.LoadedUiAtlasBundleDatas.Add(pName, (TallenorAssetBundleAssetRefData<UIAtlas>)data);
			} else {
				data = mAssetManager.LoadedUiAtlasBundleDatas[pName];
			}

			// A newly registered entry reports its own download state, which may still be false.
			return data.IsDownloaded;
		}

		public UIAtlas UseUiAtlas(string pName) {
			if (!mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName)) {
				return null;
			}

			return mAssetManager.LoadedUiAtlasBundleDatas[pName].UseAsset();
		}

		public void UnuseUiAtlas(string pName) {
			if (!mAssetManager.LoadedUiAtlasBundleDatas.ContainsKey(pName)) {
				return;
			}
			mAssetManager.LoadedUiAtlasBundleDatas[pName].UnuseAsset();
		}

	}

}
