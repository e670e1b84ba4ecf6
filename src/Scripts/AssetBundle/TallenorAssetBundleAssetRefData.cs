/*
 * Wraps a downloaded asset bundle's main asset as a typed, reference-counted object.
 * ObtainDatasFromWWW extracts the main asset as T, either directly or as a component on a
 * GameObject main asset, and stores it only when every step succeeds. UseAsset and UnuseAsset add
 * and release references on that wrapper. That reference state feeds HasUsingDatas and lets
 * CleanUnusedDatas drop the wrapper when it has no references.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	// 资源包资源引用数据
	public class TallenorAssetBundleAssetRefData<T> : TallenorAssetBundleRefData
	where T : Object
	{
		// 资源, 因为没法从assetBundle中取出资源index, 所以只能这麻烦一点
		protected TallenorRCObject<T> mRCAssetObject;
		
		
		public TallenorAssetBundleAssetRefData(string pUrl, int pVersion)
		    : base(pUrl, pVersion)
		{
			mRCAssetObject = null;
		}
		
		// 传入www对象获得相关数据
		protected override void ObtainDatasFromWWW(WWW pWWW)
		{
			// 获取AssetBundle
			base.ObtainDatasFromWWW(pWWW);
			mAssetBundle = pWWW.assetBundle;
			if(mAssetBundle == null)
			{
				Debug.LogWarning("AssetBundleAssetRefData<" + typeof(T) + ">->ObtainDatasFromWWW"
				                 + ": can NOT got assetbundle.");
				return;
			}
			
			// 获取主资源对象
			if(mAssetBundle.mainAsset == null)
			{
				Debug.LogWarning("AssetBundleAssetRefData<" + typeof(T) + ">->ObtainDatasFromWWW"
				                 + ": can NOT got main asset in assetbundle (" + mAssetBundle.name + ").");
				return;
			}
			
			// 获取主资源对象组件
			T tmpMainAssetObj = null;
			// A main asset that is already a T is used as is. Otherwise, when the main asset is a
			// GameObject and T derives from Component, the T component on that GameObject is used.
			if(mAssetBundle.mainAsset is T)
			{
				tmpMainAssetObj = mAssetBundle.mainAsset as T;
			}
			else if(mAssetBundle.mainAsset is GameObject
			        && typeof(T).IsSubclassOf(typeof(Component)))
			{
				tmpMainAssetObj = (mAssetBundle.mainAsset as GameObject).GetComponent(typeof(T)) as T;
			}
			if(tmpMainAssetObj == null)
			{
				Debug.LogWarning("AssetBundleAssetRefData<T>->ObtainDatasFromWWW"
				                 + ": can NOT got object enerty<" + typeof(T)
				                 + "> in assetbundle (" + mAssetBundle.name + ").");
				return;
			}
			
			// 全部成功，保存主资源对象
			mRCAssetObject = new TallenorRCObject<T>(tmpMainAssetObj);
		}
		
		protected override bool HasUsingDatas
		{
			get
			{
				if(mRCAssetObject != null
				   && mRCAssetObject.hasReferences)
				{
					return true;
				}
				// A referenced main asset is enough to report data in use; otherwise the base
				// class decides.
				return base.HasUsingDatas;
			}
		}
		
		// 清除不用数据
		protected override void CleanUnusedDatas()
		{
			// 清除不用主资源
			if(mRCAssetObject != null
			   && !mRCAssetObject.hasReferences)
			{
				// Only an unreferenced wrapper is dropped, and this happens before the base clean
				// runs.
				mRCAssetObject = null;
			}
			
			base.CleanUnusedDatas();
		}
		
		// 使用主资源
		public T UseAsset()
		{
			// 没对应的对象.
			if(mRCAssetObject == null)
				return default(T);
			
			// 保留.
			mRCAssetObject.Reference();
			// Pair every UseAsset that returned an object with one UnuseAsset. The wrapper's
			// reference state is what HasUsingDatas and CleanUnusedDatas check.
			return mRCAssetObject.ObjectEnerty;
		}
		
		// 放弃使用主资源
		public void UnuseAsset()
		{
			// 没对应的对象.
			if(mRCAssetObject == null)
				return;
			
			// 释放.
			mRCAssetObject.Unreference();
		}
	}
}
