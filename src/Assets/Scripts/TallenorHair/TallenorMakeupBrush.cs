using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// A makeup brush: its stamp shape (the mask's alpha), its size in canvas pixels and its colour.
	/// </summary>
	public class TallenorMakeupBrush
	{
		private Texture2D mMask;
		private Color32[] mMaskPixels;

		public TallenorMakeupBrush(Texture2D pMask)
		{
			Mask = pMask;
			Size = MaskWidth > 0 ? MaskWidth : 16;
			MixColor = new Color32(255, 255, 255, 255);
		}

		public Texture2D Mask
		{
			get { return mMask; }
			set
			{
				mMask = value;
				mMaskPixels = (mMask != null && mMask.width > 0 && mMask.height > 0) ? mMask.GetPixels32() : null;
			}
		}

		/// <summary>
		/// Stamp width in canvas pixels.
		/// </summary>
		public int Size { get; set; }

		public int MaskWidth
		{
			get { return mMask != null ? mMask.width : 0; }
		}

		public Color32 MixColor { get; set; }

		/// <summary>
		/// How much the brush paints at (pU, pV) of its stamp, both 0..1; a round soft stamp without mask.
		/// </summary>
		public float Weight(float pU, float pV)
		{
			if (mMaskPixels == null)
			{
				float dx = pU * 2f - 1f;
				float dy = pV * 2f - 1f;
				return Mathf.Clamp01(1f - Mathf.Sqrt(dx * dx + dy * dy));
			}
			int x = Mathf.Clamp((int)(pU * mMask.width), 0, mMask.width - 1);
			int y = Mathf.Clamp((int)(pV * mMask.height), 0, mMask.height - 1);
			return mMaskPixels[y * mMask.width + x].a / 255f;
		}
	}
}
