using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// Paints makeup on a target's texture by uv: layers of paint (brush stamp x canvas mask x pattern x brush colour)
	/// laid over the base texture, in layer order, into a canvas texture that the target's material shows.
	/// </summary>
	public class TallenorMakeupPaintKit
	{
		private const int DefaultCanvasSize = 256;

		private Material mMaterial;
		private Texture2D mCanvasTexture;
		private int mWidth;
		private int mHeight;
		private Color32[] mBasePixels;
		private Color32[] mCanvasPixels;
		private SortedDictionary<int, Color32[]> mLayers = new SortedDictionary<int, Color32[]>();
		private int mCurrentLayer;

		private bool mIsStroking;
		private Vector2 mLastPaintPoint;

		/// <summary>
		/// Kit for the target's renderer; the base is pBaseTexture or, when null, the material's main texture.
		/// </summary>
		public TallenorMakeupPaintKit(GameObject pTarget, Texture2D pBaseTexture)
		{
			Target = pTarget;
			Renderer targetRenderer = pTarget != null ? pTarget.GetComponent<Renderer>() : null;
			mMaterial = targetRenderer != null ? targetRenderer.material : null;
			Texture2D baseTexture = pBaseTexture;
			if (baseTexture == null && mMaterial != null)
			{
				baseTexture = mMaterial.mainTexture as Texture2D;
			}

			if (baseTexture != null && baseTexture.width > 0 && baseTexture.height > 0)
			{
				mWidth = baseTexture.width;
				mHeight = baseTexture.height;
				mBasePixels = baseTexture.GetPixels32();
			}
			else
			{
				mWidth = DefaultCanvasSize;
				mHeight = DefaultCanvasSize;
				mBasePixels = new Color32[mWidth * mHeight];
				for (int i = 0; i < mBasePixels.Length; i++)
				{
					mBasePixels[i] = new Color32(255, 255, 255, 255);
				}
			}
			mCanvasPixels = new Color32[mBasePixels.Length];
			mCanvasTexture = new Texture2D(mWidth, mHeight);
			if (mMaterial != null)
			{
				mMaterial.mainTexture = mCanvasTexture;
			}
			SetCurrentCanvasLayer(0);
			Compose();
		}

		public GameObject Target { get; private set; }

		public TallenorMakeupBrush CurrentBrush { get; set; }

		public TallenorMakeupMask CurrentPaintMask { get; set; }

		public TallenorMakeupPattern CurrentPattern { get; set; }

		/// <summary>
		/// Painting takes the current layer's paint off instead of adding it.
		/// </summary>
		public bool IsEraseMode { get; set; }

		/// <summary>
		/// Layer painted from now on; layers with a higher id lie on top.
		/// </summary>
		public void SetCurrentCanvasLayer(int pLayerId)
		{
			mCurrentLayer = pLayerId;
			if (!mLayers.ContainsKey(pLayerId))
			{
				mLayers.Add(pLayerId, new Color32[mWidth * mHeight]);
			}
			mIsStroking = false;
		}

		/// <summary>
		/// Paints (or erases) at the target's uv; a stroke goes on from the last point until PaintEnd.
		/// </summary>
		public void Paint(Vector2 pUV)
		{
			if (CurrentBrush == null)
			{
				return;
			}
			Vector2 point = new Vector2(pUV.x * mWidth, pUV.y * mHeight);
			if (mIsStroking)
			{
				float step = Mathf.Max(CurrentBrush.Size / 4f, 1f);
				float distance = Vector2.Distance(mLastPaintPoint, point);
				for (float d = step; d < distance; d += step)
				{
					Stamp(Vector2.Lerp(mLastPaintPoint, point, d / distance));
				}
			}
			Stamp(point);
			mLastPaintPoint = point;
			mIsStroking = true;
			Compose();
		}

		/// <summary>
		/// Ends the stroke.
		/// </summary>
		public void PaintEnd()
		{
			mIsStroking = false;
			Compose();
		}

		/// <summary>
		/// Wipes the current layer.
		/// </summary>
		public void ResetCurrentLayer()
		{
			mLayers[mCurrentLayer] = new Color32[mWidth * mHeight];
			mIsStroking = false;
			Compose();
		}

		private void Stamp(Vector2 pCenter)
		{
			Color32[] layer = mLayers[mCurrentLayer];
			int size = Mathf.Max(CurrentBrush.Size, 1);
			int left = Mathf.RoundToInt(pCenter.x - size / 2f);
			int bottom = Mathf.RoundToInt(pCenter.y - size / 2f);
			Color32 mixColor = CurrentBrush.MixColor;

			for (int by = 0; by < size; by++)
			{
				int y = bottom + by;
				if (y < 0 || y >= mHeight)
				{
					continue;
				}
				for (int bx = 0; bx < size; bx++)
				{
					int x = left + bx;
					if (x < 0 || x >= mWidth)
					{
						continue;
					}
					float weight = CurrentBrush.Weight((bx + 0.5f) / size, (by + 0.5f) / size);
					if (CurrentPaintMask != null)
					{
						weight *= CurrentPaintMask.Alpha((x + 0.5f) / mWidth, (y + 0.5f) / mHeight);
					}
					weight *= mixColor.a / 255f;
					if (weight <= 0f)
					{
						continue;
					}

					int index = y * mWidth + x;
					Color32 pixel = layer[index];
					if (IsEraseMode)
					{
						pixel.a = (byte)Mathf.RoundToInt(pixel.a * (1f - weight));
					}
					else
					{
						Color32 color = CurrentPattern != null ? CurrentPattern.ColorAt(x, y, mWidth, mHeight) : new Color32(255, 255, 255, 255);
						Color32 paint = new Color32((byte)(color.r * mixColor.r / 255), (byte)(color.g * mixColor.g / 255), (byte)(color.b * mixColor.b / 255), 255);
						if (pixel.a == 0)
						{
							pixel.r = paint.r;
							pixel.g = paint.g;
							pixel.b = paint.b;
						}
						else
						{
							pixel.r = (byte)Mathf.RoundToInt(Mathf.Lerp(pixel.r, paint.r, weight));
							pixel.g = (byte)Mathf.RoundToInt(Mathf.Lerp(pixel.g, paint.g, weight));
							pixel.b = (byte)Mathf.RoundToInt(Mathf.Lerp(pixel.b, paint.b, weight));
						}
						pixel.a = (byte)Mathf.RoundToInt(pixel.a + (255 - pixel.a) * weight * color.a / 255f);
					}
					layer[index] = pixel;
				}
			}
		}

		// base texture, then every layer over it by its alpha
		private void Compose()
		{
			System.Array.Copy(mBasePixels, mCanvasPixels, mBasePixels.Length);
			foreach (Color32[] layer in mLayers.Values)
			{
				for (int i = 0; i < layer.Length; i++)
				{
					Color32 paint = layer[i];
					if (paint.a == 0)
					{
						continue;
					}
					float a = paint.a / 255f;
					Color32 canvas = mCanvasPixels[i];
					canvas.r = (byte)Mathf.RoundToInt(Mathf.Lerp(canvas.r, paint.r, a));
					canvas.g = (byte)Mathf.RoundToInt(Mathf.Lerp(canvas.g, paint.g, a));
					canvas.b = (byte)Mathf.RoundToInt(Mathf.Lerp(canvas.b, paint.b, a));
					mCanvasPixels[i] = canvas;
				}
			}
			mCanvasTexture.SetPixels32(mCanvasPixels);
			mCanvasTexture.Apply();
		}
	}
}
