using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// The picture a makeup layer is painted with: stretched over the canvas or tiled pixel for pixel (white without texture).
	/// </summary>
	public class TallenorMakeupPattern
	{
		public enum FillMode
		{
			Stretch = 0,
			Tile,
		}

		private Texture2D mTexture;
		private Color32[] mPixels;
		private FillMode mFillMode;

		public TallenorMakeupPattern(Texture2D pTexture, FillMode pFillMode)
		{
			mTexture = pTexture;
			mFillMode = pFillMode;
			mPixels = (mTexture != null && mTexture.width > 0 && mTexture.height > 0) ? mTexture.GetPixels32() : null;
		}

		/// <summary>
		/// Pattern colour at canvas pixel (pX, pY) of a pWidth x pHeight canvas.
		/// </summary>
		public Color32 ColorAt(int pX, int pY, int pWidth, int pHeight)
		{
			if (mPixels == null)
			{
				return new Color32(255, 255, 255, 255);
			}
			int x, y;
			if (mFillMode == FillMode.Tile)
			{
				x = pX % mTexture.width;
				y = pY % mTexture.height;
			}
			else
			{
				x = Mathf.Clamp(pX * mTexture.width / Mathf.Max(pWidth, 1), 0, mTexture.width - 1);
				y = Mathf.Clamp(pY * mTexture.height / Mathf.Max(pHeight, 1), 0, mTexture.height - 1);
			}
			return mPixels[y * mTexture.width + x];
		}
	}
}
