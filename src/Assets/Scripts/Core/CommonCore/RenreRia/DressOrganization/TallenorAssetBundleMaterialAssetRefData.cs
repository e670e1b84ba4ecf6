/*
 * Loads a Material through the asset-bundle ref-data base, then swaps its shader for the runtime
 * shader of the same name, keeping the bundled shader when Shader.Find returns null.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
	public class TallenorAssetBundleMaterialAssetRefData : TallenorAssetBundleAssetRefData<Material>
	{
		public TallenorAssetBundleMaterialAssetRefData(string pUrl, int pVersion) : base(pUrl, pVersion){}

		protected override void ObtainDatasFromWWW(WWW pWWW)
		{
			base.ObtainDatasFromWWW(pWWW);

			Shader tS = Shader.Find(mRCAssetObject.ObjectEnerty.shader.name);
			if (tS != null)
			{
				mRCAssetObject.ObjectEnerty.shader = tS;
			}
		}
	}
}
