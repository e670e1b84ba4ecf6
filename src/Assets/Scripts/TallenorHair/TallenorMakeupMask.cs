using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// Where a makeup layer may be painted: the mask's alpha over the whole canvas (everywhere without texture).
	/// </summary>
	public class TallenorMakeupMask
	{
		private Texture2D mTexture;
		private Color32[] mPixels;

		public TallenorMakeupMask(Texture2D pTexture)
		{
			mTexture = pTexture;
			mPixels = (mTexture != null && mTexture.width > 0 && mTexture.height > 0) ? mTexture.GetPixels32() : null;
		}

		/// <summary>
		/// Paint allowed at canvas uv (0..1).
		/// </summary>
		public float Alpha(float pU, float pV)
		{
			if (mPixels == null)
			{
				return 1f;
			}
			int x = Mathf.Clamp((int)(pU * mTexture.width), 0, mTexture.width - 1);
			int y = Mathf.Clamp((int)(pV * mTexture.height), 0, mTexture.height - 1);
			return mPixels[y * mTexture.width + x].a / 255f;
		}
	}
}
