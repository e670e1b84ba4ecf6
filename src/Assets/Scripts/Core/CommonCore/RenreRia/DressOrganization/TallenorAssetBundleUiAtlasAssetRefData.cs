/*
 * Loads a UIAtlas through the asset-bundle ref-data base, then swaps its sprite material's shader
 * for the runtime shader of the same name; when Shader.Find returns null the bundled shader stays.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.DressOrganization
{
	public class TallenorAssetBundleUiAtlasAssetRefData : TallenorAssetBundleAssetRefData<UIAtlas>
	{
		public TallenorAssetBundleUiAtlasAssetRefData(string pUrl, int pVersion) : base(pUrl, pVersion){}

		protected override void ObtainDatasFromWWW(WWW pWWW)
		{
			base.ObtainDatasFromWWW(pWWW);
			
			Shader tS = Shader.Find(mRCAssetObject.ObjectEnerty.spriteMaterial.shader.name);
			if (tS != null)
			{
				mRCAssetObject.ObjectEnerty.spriteMaterial.shader = tS;
			}
		}
	}
}
