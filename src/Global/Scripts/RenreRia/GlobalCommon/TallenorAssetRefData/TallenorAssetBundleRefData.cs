/*
 * Keeps the AssetBundle from a finished download and unloads it during cleanup; this class reports
 * no data in use, so every cleanup that reaches it unloads the bundle.
 */
using UnityEngine;


namespace RenreRia.GlobalCommon
{
    public class TallenorAssetBundleRefData : TallenorAssetRefData
    {
        protected AssetBundle mAssetBundle;

        public TallenorAssetBundleRefData(string pUrl, int pVersion)
            : base(pUrl, pVersion)
        {
            mAssetBundle = null;
        }

        protected override void ObtainDatasFromWWW(WWW pWWW)
        {
            base.ObtainDatasFromWWW(pWWW);

            mAssetBundle = pWWW.assetBundle;
        }

        protected override void CleanUnusedDatas()
        {
            if (!HasUsingDatas && mAssetBundle != null)
            {
                // Passing true also destroys objects already loaded from the bundle, so those
                // objects must no longer be needed.
                mAssetBundle.Unload(true);
                mAssetBundle = null;
            }
            base.CleanUnusedDatas();
        }
    }
}
