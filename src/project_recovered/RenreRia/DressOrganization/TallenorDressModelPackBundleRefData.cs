/*
 * Tracks a model pack bundle and, on request, registers model, material and texture bundles in
 * three shared tables owned by the asset manager, keyed by asset name. Each Is…Loaded method
 * returns false until the pack itself is downloaded. After that, it builds the child bundle URL
 * from the pack's directory, the name and a type extension, then registers it once. Later calls
 * reuse the entry, so packs that share a manager share it too. The Use and Unuse methods work only
 * on names already registered this way; otherwise they return null or do nothing.
 */
using RenreRia.GlobalCommon;
using UnityEngine;
using System.IO;

namespace RenreRia.DressOrganization{

	public class TallenorDressModelPackBundleRefData : TallenorDressPackInfoBaseBundleRefData
	{
		public TallenorDressModelPackBundleRefData(TallenorDressAssetManager pAssetManager, string pUrl, int pVersion) : base(pAssetManager, pUrl, pVersion)
		{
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

		public TallenorDressModelPackInfo ModelPackInfo
		{
			get { return (TallenorDressModelPackInfo) PackInfo; }
		}

		public bool IsModelLoaded(string pName) {
			if (!IsDownloaded) {
				return false;
			}

			TallenorAssetBundleAssetRefData<TallenorDressModelHolder> data = null;
			// For example, mUrl "a/b/pack" and pName "coat" give "a/b/coat" plus the model
			// extension.
			if (!mAssetManager.LoadedModelBundleDatas.ContainsKey(pName)) {
				data = new TallenorAssetBundleAssetRefData<TallenorDressModelHolder>(Path.GetDirectoryName(mUrl) + "/" + pName + TallenorDressAssetHelper.DressBundleModelExtension, mVersion);
				mAssetManager.LoadedModelBundleDatas.Add(pName, data);
			} else {
				data = mAssetManager.LoadedModelBundleDatas[pName];
			}
			return data.IsDownloaded;
		}

		/// <summary>
		/// Returns null until IsModelLoaded has registered this name.
		/// </summary>
		public TallenorDressModelHolder UseModel(string pName) {
			if (!mAssetManager.LoadedModelBundleDatas.ContainsKey(pName)) {
				return null;
			}
			return mAssetManager.LoadedModelBundleDatas[pName].UseAsset();
		}

		public void UnuseModel(string pName) {
			if (!mAssetManager.LoadedModelBundleDatas.ContainsKey(pName)) {
				return;
			}
			mAssetManager.LoadedModelBundleDatas[pName].UnuseAsset();
		}

		public bool IsMaterialLoaded(string pName) {
			if (!IsDownloaded) {
				return false;
			}
			
			TallenorAssetBundleAssetRefData<Material> data = null;
			if (!mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName)) {
				// Only the URL uses the rewritten name. For example, "hair/Red Bow" becomes
				// "hair_Red_Bow".
				string name = pName.Replace ('/', '_');
				name = name.Replace (' ', '_');
				data = new TallenorAssetBundleMaterialAssetRefData(Path.GetDirectoryName(mUrl) + "/" + name + TallenorDressAssetHelper.DressBundleMaterialExtension, mVersion);
				// The key is the unchanged pName, so UseMaterial and UnuseMaterial must be called
				// with that same original name.
				mAssetManager.LoadedMaterialBundleDatas.Add(pName, data);
			} else {
				data = mAssetManager.LoadedMaterialBundleDatas[pName];
			}
			return data.IsDownloaded;
		}
		
		public Material UseMaterial(string pName) {
			if (!mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName)) {
				return null;
			}
			return mAssetManager.LoadedMaterialBundleDatas[pName].UseAsset();
		}
		
		public void UnuseMaterial(string pName) {
			if (!mAssetManager.LoadedMaterialBundleDatas.ContainsKey(pName)) {
				return;
			}
			mAssetManager.LoadedMaterialBundleDatas[pName].UnuseAsset();
		}

		public bool IsTextureLoaded(string pName) {
			if (!IsDownloaded) {
				return false;
			}
			
			TallenorAssetBundleAssetRefData<Texture> data = null;
			if (!mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName)) {
				// Unlike materials, texture names go into the URL without any character
				// replacement.
				data = new TallenorAssetBundleAssetRefData<Texture>(Path.GetDirectoryName(mUrl) + "/" + pName + TallenorDressAssetHelper.DressBundleTextureExtension, mVersion);
				mAssetManager.LoadedTextureBundleDatas.Add(pName, data);
			} else {
				data = mAssetManager.LoadedTextureBundleDatas[pName];
			}
			return data.IsDownloaded;
		}
		
		public Texture UseTexture(string pName) {
			if (!mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName)) {
				return null;
			}
			return mAssetManager.LoadedTextureBundleDatas[pName].UseAsset();
		}
		
		public void UnuseTexture(string pName) {
			if (!mAssetManager.LoadedTextureBundleDatas.ContainsKey(pName)) {
				return;
			}
			mAssetManager.LoadedTextureBundleDatas[pName].UnuseAsset();
		}

	}

}
