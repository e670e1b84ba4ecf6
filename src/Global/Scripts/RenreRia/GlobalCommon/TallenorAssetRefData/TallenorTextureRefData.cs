/*
 * Holds the downloaded texture in a reference-counted wrapper: UseTexture adds a reference and
 * returns the texture, and UnuseTexture removes one. While any reference remains, HasUsingDatas is
 * true, so cleanup keeps the texture. Before the download finishes, or after cleanup drops the
 * wrapper, UseTexture returns null and UnuseTexture does nothing.
 */
using UnityEngine;


namespace RenreRia.GlobalCommon
{
    public class TallenorTextureRefData : TallenorAssetRefData
    {
        protected TallenorRCObject<Texture2D> mRCTexture;

        public TallenorTextureRefData(string pUrl, int pVersion) : base(pUrl, pVersion)
        {
            mRCTexture = null;
        }

        protected override void ObtainDatasFromWWW(WWW pWWW)
        {
            base.ObtainDatasFromWWW(pWWW);
            mRCTexture = new TallenorRCObject<Texture2D>(pWWW.texture);
        }

        protected override bool HasUsingDatas
        {
            get
            {
                if (mRCTexture != null && mRCTexture.hasReferences)
                {
                    return true;
                }
                return base.HasUsingDatas;
            }
        }

        protected override void CleanUnusedDatas()
        {
            // The wrapper is dropped only once its count shows no references, so textures still in
            // use survive cleanup.
            if (mRCTexture != null && !mRCTexture.hasReferences)
            {
                mRCTexture = null;
            }
            base.CleanUnusedDatas();
        }

        public Texture2D UseTexture()
        {
            if (mRCTexture == null)
            {
                return null;
            }
            mRCTexture.Reference();
            return mRCTexture.ObjectEnerty;
        }

        public void UnuseTexture()
        {
            if (mRCTexture == null)
            {
                return;
            }
            mRCTexture.Unreference();
        }
    }
}
