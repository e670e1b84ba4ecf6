/*
 * Base for dress pack bundles. It holds the asset manager that subclasses use for their shared
 * tables. Once the download completes, it stores the bundle's main asset as the pack info.
 */
using RenreRia.GlobalCommon;
using UnityEngine;

namespace RenreRia.DressOrganization{

	public class TallenorDressPackInfoBaseBundleRefData : TallenorAssetBundleRefData {

		protected TallenorDressAssetManager mAssetManager;

		private TallenorDressPackInfoBase mPackInfo;
		
		public TallenorDressPackInfoBaseBundleRefData(TallenorDressAssetManager pAssetManager,  string pUrl, int pVersion) : base(pUrl, pVersion) {
			mAssetManager = pAssetManager;
			mPackInfo = null;
		}
		
		protected override void ObtainDatasFromWWW (WWW pWWW)
		{
			base.ObtainDatasFromWWW (pWWW);
			// The cast throws InvalidCastException if the main asset is not a
			// TallenorDressPackInfoBase.
			mPackInfo = (TallenorDressPackInfoBase)mAssetBundle.mainAsset;
		}

		protected override bool HasUsingDatas {
			get {
				// Once pack info has been stored, the bundle counts as in use whatever the base
				// reports.
				if (mPackInfo != null) {
					return true;
				}
				return base.HasUsingDatas;
			}
		}

		public TallenorDressPackInfoBase PackInfo
		{
			get { return mPackInfo; }
		}

	}

}
