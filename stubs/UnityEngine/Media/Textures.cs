// Stand-in for the Unity engine's textures and art assets (Texture, Texture2D, RenderTexture, WebCamTexture, Sprite, Font, TextAsset): not Unity's code; pixels are really kept, PNG really written and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	// Abstract, so a placeholder asked as a Texture comes out as the Texture2D Unity would give.
	public abstract class Texture : Object
	{
		protected int mWidth, mHeight;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public FilterMode filterMode = FilterMode.Bilinear;

		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public bool mipmap;
		Color32[] mPixels;
		CopyGuard mGuard;

		// the blank placeholder Resources gives for art nothing registered
		Texture2D() : this(64, 64) { }

		public Texture2D(int pWidth, int pHeight) : this(pWidth, pHeight, TextureFormat.RGBA32, true) { }

		public Texture2D(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
		{
			format = pFormat;
			mipmap = pMipmap;
			Allocate(pWidth, pHeight);
		}

		void Allocate(int pWidth, int pHeight)
		{
			mWidth = Math.Max(pWidth, 0);
			mHeight = Math.Max(pHeight, 0);
			mPixels = new Color32[mWidth * mHeight];
			Color32 tBlank = new Color32(0, 0, 0, (byte)(HasAlpha ? 0 : 255));
			for (int i = 0; i < mPixels.Length; i++)
			{
				mPixels[i] = tBlank;
			}
			mGuard = new CopyGuard(this);
		}

		bool HasAlpha
		{
			get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1; }
		}

		Color32[] Pixels
		{
			get
			{
				if (mGuard == null || !mGuard.IsFor(this))
				{
					mPixels = (Color32[])mPixels.Clone();
					mGuard = new CopyGuard(this);
				}
				return mPixels;
			}
		}

		public override int width { get { return mWidth; } set { } }
		public override int height { get { return mHeight; } set { } }

		int Index(int pX, int pY)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				pX = ((pX % mWidth) + mWidth) % mWidth;
				pY = ((pY % mHeight) + mHeight) % mHeight;
			}
			else
			{
				pX = Mathf.Clamp(pX, 0, mWidth - 1);
				pY = Mathf.Clamp(pY, 0, mHeight - 1);
			}
			return pY * mWidth + pX;
		}

		Color32 Store(Color pColor)
		{
			Color32 t = pColor;
			if (!HasAlpha)
			{
				t.a = 255;
			}
			return t;
		}

		public Color GetPixel(int pX, int pY)
		{
			return mPixels.Length == 0 ? Color.clear : (Color)Pixels[Index(pX, pY)];
		}

		public void SetPixel(int pX, int pY, Color pColor)
		{
			if (pX >= 0 && pY >= 0 && pX < mWidth && pY < mHeight)
			{
				Pixels[pY * mWidth + pX] = Store(pColor);
			}
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, mWidth, mHeight);
		}

		public Color[] GetPixels(int pX, int pY, int pWidth, int pHeight)
		{
			// A region reaching past the edges is filled by GetPixel's wrap or clamp, where Unity
			// reports the rectangle as out of bounds.
			Color[] tResult = new Color[pWidth * pHeight];
			for (int y = 0; y < pHeight; y++)
			{
				for (int x = 0; x < pWidth; x++)
				{
					tResult[y * pWidth + x] = GetPixel(pX + x, pY + y);
				}
			}
			return tResult;
		}

		public void SetPixels(Color[] pColors)
		{
			SetPixels(0, 0, mWidth, mHeight, pColors);
		}

		public void SetPixels(int pX, int pY, int pWidth, int pHeight, Color[] pColors)
		{
			for (int y = 0; y < pHeight; y++)
			{
				for (int x = 0; x < pWidth; x++)
				{
					SetPixel(pX + x, pY + y, pColors[y * pWidth + x]);
				}
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixels32(Color32[] pColors)
		{
			// A short array sets only as many pixels as it holds, where Unity rejects an array
			// smaller than the texture.
			for (int i = 0; i < mPixels.Length && i < pColors.Length; i++)
			{
				Pixels[i] = Store(pColors[i]);
			}
		}

		// Pixels live on the CPU side only: nothing to upload.
		public void Apply() { }
		public void Apply(bool pUpdateMipmaps) { }
		public void Apply(bool pUpdateMipmaps, bool pMakeNoLongerReadable) { }

		// The screen (or the active render texture) is never drawn on: it reads as cleared to black.
		public void ReadPixels(Rect pSource, int pDestX, int pDestY)
		{
			int tSourceWidth = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
			int tSourceHeight = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
			for (int y = 0; y < (int)pSource.height; y++)
			{
				for (int x = 0; x < (int)pSource.width; x++)
				{
					int tSx = (int)pSource.x + x, tSy = (int)pSource.y + y;
					if (tSx >= 0 && tSy >= 0 && tSx < tSourceWidth && tSy < tSourceHeight)
					{
						SetPixel(pDestX + x, pDestY + y, Color.black);
					}
				}
			}
		}

		public void ReadPixels(Rect pSource, int pDestX, int pDestY, bool pRecalculateMipMaps)
		{
			ReadPixels(pSource, pDestX, pDestY);
		}

		public bool Resize(int pWidth, int pHeight)
		{
			Allocate(pWidth, pHeight);
			return true;
		}

		public bool Resize(int pWidth, int pHeight, TextureFormat pFormat, bool pMipmap)
		{
			format = pFormat;
			mipmap = pMipmap;
			return Resize(pWidth, pHeight);
		}

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(Pixels, mWidth, mHeight, HasAlpha);
		}

		// PNG is decoded (8-bit, not interlaced); for other PNG and for JPEG only the size is read, the pixels stay blank.
		public bool LoadImage(byte[] pData)
		{
			int tWidth, tHeight;
			Color32[] tPixels;
			bool tIsPng;
			if (!PngCodec.Decode(pData, out tWidth, out tHeight, out tPixels, out tIsPng))
			{
				return false;
			}
			format = tIsPng ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			Allocate(tWidth, tHeight);
			if (tPixels != null)
			{
				mPixels = tPixels;
			}
			return true;
		}

		public bool LoadImage(byte[] pData, bool pMarkNonReadable)
		{
			return LoadImage(pData);
		}
	}

	internal static class PngCodec
	{
		static uint[] sCrcTable;

		static uint Crc(byte[] pData, int pStart, int pCount)
		{
			if (sCrcTable == null)
			{
				sCrcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					sCrcTable[n] = c;
				}
			}
			uint tCrc = 0xFFFFFFFFu;
			for (int i = pStart; i < pStart + pCount; i++)
			{
				tCrc = sCrcTable[(tCrc ^ pData[i]) & 0xFF] ^ (tCrc >> 8);
			}
			return tCrc ^ 0xFFFFFFFFu;
		}

		static void WriteUInt(Stream pStream, uint pValue)
		{
			pStream.WriteByte((byte)(pValue >> 24));
			pStream.WriteByte((byte)(pValue >> 16));
			pStream.WriteByte((byte)(pValue >> 8));
			pStream.WriteByte((byte)pValue);
		}

		static void WriteChunk(Stream pStream, string pType, byte[] pData)
		{
			WriteUInt(pStream, (uint)pData.Length);
			byte[] tBody = new byte[pData.Length + 4];
			Encoding.ASCII.GetBytes(pType, 0, 4, tBody, 0);
			Buffer.BlockCopy(pData, 0, tBody, 4, pData.Length);
			pStream.Write(tBody, 0, tBody.Length);
			WriteUInt(pStream, Crc(tBody, 0, tBody.Length));
		}

		public static byte[] Encode(Color32[] pPixels, int pWidth, int pHeight, bool pAlpha)
		{
			int tChannels = pAlpha ? 4 : 3;
			byte[] tRaw = new byte[pHeight * (1 + pWidth * tChannels)];
			int o = 0;
			for (int y = pHeight - 1; y >= 0; y--) // PNG rows run top down, Unity's from the bottom up
			{
				tRaw[o++] = 0;
				for (int x = 0; x < pWidth; x++)
				{
					Color32 c = pPixels[y * pWidth + x];
					tRaw[o++] = c.r;
					tRaw[o++] = c.g;
					tRaw[o++] = c.b;
					if (pAlpha)
					{
						tRaw[o++] = c.a;
					}
				}
			}
			MemoryStream tZlib = new MemoryStream();
			tZlib.WriteByte(0x78);
			tZlib.WriteByte(0x9C);
			using (DeflateStream tDeflate = new DeflateStream(tZlib, CompressionMode.Compress, true))
			{
				tDeflate.Write(tRaw, 0, tRaw.Length);
			}
			uint a = 1, b = 0;
			foreach (byte t in tRaw)
			{
				a = (a + t) % 65521;
				b = (b + a) % 65521;
			}
			WriteUInt(tZlib, (b << 16) | a);

			MemoryStream tPng = new MemoryStream();
			tPng.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream tHeader = new MemoryStream();
			WriteUInt(tHeader, (uint)pWidth);
			WriteUInt(tHeader, (uint)pHeight);
			tHeader.Write(new byte[] { 8, (byte)(pAlpha ? 6 : 2), 0, 0, 0 }, 0, 5);
			WriteChunk(tPng, "IHDR", tHeader.ToArray());
			WriteChunk(tPng, "IDAT", tZlib.ToArray());
			WriteChunk(tPng, "IEND", new byte[0]);
			return tPng.ToArray();
		}

		static int ReadInt(byte[] pData, int pAt)
		{
			return (pData[pAt] << 24) | (pData[pAt + 1] << 16) | (pData[pAt + 2] << 8) | pData[pAt + 3];
		}

		public static bool Decode(byte[] pData, out int pWidth, out int pHeight, out Color32[] pPixels, out bool pIsPng)
		{
			pWidth = pHeight = 0;
			pPixels = null;
			pIsPng = pData != null && pData.Length > 24 && pData[0] == 137 && pData[1] == 80 && pData[2] == 78 && pData[3] == 71;
			if (pIsPng)
			{
				return DecodePng(pData, out pWidth, out pHeight, out pPixels);
			}
			return pData != null && JpegSize(pData, out pWidth, out pHeight);
		}

		static bool JpegSize(byte[] pData, out int pWidth, out int pHeight)
		{
			pWidth = pHeight = 0;
			if (pData.Length < 4 || pData[0] != 0xFF || pData[1] != 0xD8)
			{
				return false;
			}
			int i = 2;
			while (i + 9 < pData.Length && pData[i] == 0xFF)
			{
				byte tMarker = pData[i + 1];
				int tLength = (pData[i + 2] << 8) | pData[i + 3];
				if (tMarker >= 0xC0 && tMarker <= 0xCF && tMarker != 0xC4 && tMarker != 0xC8 && tMarker != 0xCC)
				{
					pHeight = (pData[i + 5] << 8) | pData[i + 6];
					pWidth = (pData[i + 7] << 8) | pData[i + 8];
					return true;
				}
				i += 2 + tLength;
			}
			return false;
		}

		static bool DecodePng(byte[] pData, out int pWidth, out int pHeight, out Color32[] pPixels)
		{
			pPixels = null;
			pWidth = ReadInt(pData, 16);
			pHeight = ReadInt(pData, 20);
			int tDepth = pData[24], tType = pData[25], tInterlace = pData[28];
			byte[] tPalette = null, tPaletteAlpha = null;
			MemoryStream tIdat = new MemoryStream();
			int tAt = 8;
			while (tAt + 8 <= pData.Length)
			{
				int tLength = ReadInt(pData, tAt);
				string tChunk = Encoding.ASCII.GetString(pData, tAt + 4, 4);
				if (tAt + 12 + tLength > pData.Length)
				{
					break;
				}
				byte[] tBody = new byte[tLength];
				Buffer.BlockCopy(pData, tAt + 8, tBody, 0, tLength);
				if (tChunk == "IDAT") tIdat.Write(tBody, 0, tLength);
				else if (tChunk == "PLTE") tPalette = tBody;
				else if (tChunk == "tRNS") tPaletteAlpha = tBody;
				else if (tChunk == "IEND") break;
				tAt += 12 + tLength;
			}
			if (tDepth != 8 || tInterlace != 0 || tIdat.Length < 2)
			{
				return true; // size only
			}
			int tChannels = tType == 0 ? 1 : tType == 2 ? 3 : tType == 3 ? 1 : tType == 4 ? 2 : 4;
			int tStride = pWidth * tChannels;
			byte[] tRaw = new byte[pHeight * (tStride + 1)];
			tIdat.Position = 2;
			using (DeflateStream tInflate = new DeflateStream(tIdat, CompressionMode.Decompress))
			{
				int tRead = 0, n;
				while (tRead < tRaw.Length && (n = tInflate.Read(tRaw, tRead, tRaw.Length - tRead)) > 0)
				{
					tRead += n;
				}
			}
			byte[] tPrev = new byte[tStride], tCur = new byte[tStride];
			pPixels = new Color32[pWidth * pHeight];
			for (int y = 0; y < pHeight; y++)
			{
				int tRow = y * (tStride + 1);
				int tFilter = tRaw[tRow];
				for (int i = 0; i < tStride; i++)
				{
					int tLeft = i >= tChannels ? tCur[i - tChannels] : 0;
					int tUp = tPrev[i];
					int tUpLeft = i >= tChannels ? tPrev[i - tChannels] : 0;
					int tPredict = 0;
					switch (tFilter)
					{
						case 1: tPredict = tLeft; break;
						case 2: tPredict = tUp; break;
						case 3: tPredict = (tLeft + tUp) / 2; break;
						case 4:
							int p = tLeft + tUp - tUpLeft, pa = Math.Abs(p - tLeft), pb = Math.Abs(p - tUp), pc = Math.Abs(p - tUpLeft);
							tPredict = pa <= pb && pa <= pc ? tLeft : pb <= pc ? tUp : tUpLeft;
							break;
					}
					tCur[i] = (byte)(tRaw[tRow + 1 + i] + tPredict);
				}
				int tDest = (pHeight - 1 - y) * pWidth;
				for (int x = 0; x < pWidth; x++)
				{
					int s = x * tChannels;
					Color32 c;
					switch (tType)
					{
						case 0: c = new Color32(tCur[s], tCur[s], tCur[s], 255); break;
						case 2: c = new Color32(tCur[s], tCur[s + 1], tCur[s + 2], 255); break;
						case 3:
							int k = tCur[s];
							c = tPalette != null && k * 3 + 2 < tPalette.Length
								? new Color32(tPalette[k * 3], tPalette[k * 3 + 1], tPalette[k * 3 + 2], tPaletteAlpha != null && k < tPaletteAlpha.Length ? tPaletteAlpha[k] : (byte)255)
								: new Color32(0, 0, 0, 255);
							break;
						case 4: c = new Color32(tCur[s], tCur[s], tCur[s], tCur[s + 1]); break;
						default: c = new Color32(tCur[s], tCur[s + 1], tCur[s + 2], tCur[s + 3]); break;
					}
					pPixels[tDest + x] = c;
				}
				byte[] tSwap = tPrev;
				tPrev = tCur;
				tCur = tSwap;
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		bool mCreated;

		public RenderTexture(int pWidth, int pHeight, int pDepth)
		{
			mWidth = pWidth;
			mHeight = pHeight;
			depth = pDepth;
		}

		/// <summary>
		/// Nothing is allocated: Create only marks the texture and always returns true.
		/// </summary>
		public bool Create() { mCreated = true; return true; }
		public void Release() { mCreated = false; }
	}

	public struct WebCamDevice
	{
		string mName;
		bool mIsFrontFacing;

		public WebCamDevice(string pName, bool pIsFrontFacing)
		{
			mName = pName;
			mIsFrontFacing = pIsFrontFacing;
		}

		public string name { get { return mName; } }
		public bool isFrontFacing { get { return mIsFrontFacing; } }
	}

	// The cameras come from the setting PONY_WEBCAMS ("Back Camera,Front Camera:front"; none by default) or from hostDevices set by a test.
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] hostDevices;
		public string deviceName;
		public int requestedWidth, requestedHeight;
		public float requestedFPS;
		public int videoRotationAngle;
		public bool videoVerticallyMirrored;
		bool mPlaying;

		public static WebCamDevice[] devices
		{
			get
			{
				if (hostDevices == null)
				{
					List<WebCamDevice> tList = new List<WebCamDevice>();
					string tSetting = Environment.GetEnvironmentVariable("PONY_WEBCAMS");
					if (!string.IsNullOrEmpty(tSetting))
					{
						foreach (string tEntry in tSetting.Split(','))
						{
							bool tFront = tEntry.EndsWith(":front");
							tList.Add(new WebCamDevice(tFront ? tEntry.Substring(0, tEntry.Length - 6) : tEntry, tFront));
						}
					}
					hostDevices = tList.ToArray();
				}
				return (WebCamDevice[])hostDevices.Clone();
			}
		}

		public WebCamTexture() : this("", 0, 0, 0) { }
		public WebCamTexture(string pDeviceName) : this(pDeviceName, 0, 0, 0) { }
		public WebCamTexture(string pDeviceName, int pWidth, int pHeight) : this(pDeviceName, pWidth, pHeight, 0) { }

		public WebCamTexture(string pDeviceName, int pWidth, int pHeight, int pFps)
		{
			deviceName = pDeviceName;
			requestedWidth = pWidth;
			requestedHeight = pHeight;
			requestedFPS = pFps;
			mWidth = mHeight = 16; // as Unity: 16x16 until the camera delivers frames
		}

		public bool isPlaying { get { return mPlaying; } }

		public void Play()
		{
			foreach (WebCamDevice tDevice in devices)
			{
				if (string.IsNullOrEmpty(deviceName) || tDevice.name == deviceName)
				{
					deviceName = tDevice.name;
					mPlaying = true;
					mWidth = requestedWidth > 0 ? requestedWidth : 640;
					mHeight = requestedHeight > 0 ? requestedHeight : 480;
					return;
				}
			}
			Debug.LogError("Couldn't find a webcam device named \"" + deviceName + "\"");
		}

		public void Pause() { mPlaying = false; }
		public void Stop() { mPlaying = false; }

		public Color[] GetPixels()
		{
			// The frame is always all zero colors, since no camera is read, where Unity returns
			// the camera's latest frame.
			return new Color[mWidth * mHeight];
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D mTexture;
		Rect mRect;
		Vector2 mPivot;

		Sprite() { }

		public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot)
		{
			Sprite tSprite = new Sprite();
			tSprite.mTexture = pTexture;
			tSprite.mRect = pRect;
			tSprite.mPivot = pPivot;
			return tSprite;
		}

		// A placeholder sprite gets a blank texture of its own on first use.
		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(64, 64);
					mTexture.name = name;
					mRect = new Rect(0f, 0f, 64f, 64f);
				}
				return mTexture;
			}
		}

		public Rect rect
		{
			get
			{
				Texture2D tTexture = texture; // a placeholder gets its size here
				return mRect;
			}
		}

		/// <summary>
		/// The pivot comes back as given to Create, where Unity's Sprite.pivot is in pixels from
		/// the rect's corner.
		/// </summary>
		public Vector2 pivot { get { return mPivot; } }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string pName) { name = pName; }
	}

	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset() : this("") { }

		public TextAsset(string pText)
		{
			mBytes = Encoding.UTF8.GetBytes(pText ?? "");
		}

		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public byte[] bytes { get { return (byte[])mBytes.Clone(); } }
		public override string ToString() { return text; }
	}
}
