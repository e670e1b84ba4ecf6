// Stand-in for NGUI (UIRect, UIWidget, UISprite, UILabel, UITexture, UIAtlas, UISpriteData, UIPanel, UIRoot): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected Material mMat;
	public bool autoResizeBoxCollider = false;
	public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public virtual Texture mainTexture
	{
		get { Material tMat = material; return tMat != null ? tMat.mainTexture : null; }
		set { Material tMat = material; if (tMat != null) tMat.mainTexture = value; }
	}

	/// <summary> Panel depth first, then widget depth, as NGUI orders its raycast hits. </summary>
	public int raycastDepth
	{
		get
		{
			UIPanel tPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return (tPanel != null ? tPanel.depth * 1000 : 0) + mDepth;
		}
	}

	/// <summary> Bottom-left, top-left, top-right, bottom-right, in the widget's own space. </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 tOffset = pivotOffset;
			float x0 = -tOffset.x * mWidth, y0 = -tOffset.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] tCorners = localCorners;
			for (int i = 0; i < 4; ++i) tCorners[i] = transform.TransformPoint(tCorners[i]);
			return tCorners;
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(w, 2);
		mHeight = Mathf.Max(h, 2);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	public void ResizeCollider()
	{
		BoxCollider tBox = GetComponent<BoxCollider>();
		if (tBox == null) return;
		Vector3[] tCorners = localCorners;
		tBox.center = (tCorners[0] + tCorners[2]) * 0.5f;
		tBox.size = new Vector3(mWidth, mHeight, 0f);
	}

	/// <summary>
	/// Does nothing in this stub, while NGUI's widget rounds its local position to whole pixels and
	/// resets its scale to unit size.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	protected virtual void Start()
	{
		if (autoResizeBoxCollider) ResizeCollider();
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

	protected UIAtlas mAtlas;
	protected string mSpriteName;
	protected Type mType = Type.Simple;
	protected FillDirection mFillDirection = FillDirection.Radial360;
	protected float mFillAmount = 1f;
	protected bool mInvert = false;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public Type type { get { return mType; } set { mType = value; } }
	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }
	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { if (mAtlas != null) mAtlas.spriteMaterial = value; }
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	/// <summary> Takes the sprite's own size; a blank sprite (no size) leaves the widget as it is. </summary>
	public override void MakePixelPerfect()
	{
		UISpriteData tSprite = GetAtlasSprite();
		// Only Simple and Filled sprites are resized here, and the atlas pixelSize is not applied;
		// NGUI also resizes sliced sprites that have no border, and it scales the size by
		// pixelSize.
		if (tSprite == null || (mType != Type.Simple && mType != Type.Filled)) return;
		int w = tSprite.width + tSprite.paddingLeft + tSprite.paddingRight;
		int h = tSprite.height + tSprite.paddingTop + tSprite.paddingBottom;
		if (w <= 0 || h <= 0) return;
		SetDimensions(w, h);
	}
}

public class UILabel : UIWidget
{
	protected string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UITexture : UIWidget
{
	protected Texture mTexture;
	protected Shader mShader;
	protected Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set
		{
			mShader = value;
			if (mMat != null) mMat.shader = value;
		}
	}

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	public override void MakePixelPerfect()
	{
		Texture tTex = mainTexture;
		if (tTex == null) return;
		SetDimensions(Mathf.RoundToInt(tTex.width * mRect.width), Mathf.RoundToInt(tTex.height * mRect.height));
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	protected Material mMaterial;
	protected List<UISpriteData> mSprites = new List<UISpriteData>();
	protected float mPixelSize = 1f;

	/// <summary> The atlas material; a blank one (with a blank texture) when none was given. </summary>
	public Material spriteMaterial
	{
		get
		{
			if (mMaterial == null)
			{
				// NGUI gives null when no material was set, but this stub builds one on the first
				// read and keeps it.
				mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
				mMaterial.mainTexture = new Texture2D(2, 2);
			}
			return mMaterial;
		}
		set { mMaterial = value; }
	}

	public Texture texture { get { return spriteMaterial.mainTexture; } }
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }
	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }

	/// <summary> The named sprite; a blank sprite of that name when the atlas does not hold it. </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData tSprite in mSprites)
		{
			if (tSprite != null && tSprite.name == name) return tSprite;
		}
		// NGUI returns null for a name that the atlas lacks; this stub returns a new blank entry
		// on each call and does not add it to the list.
		return new UISpriteData { name = name };
	}
}

public class UIPanel : UIRect
{
	protected float mAlpha = 1f;
	protected int mDepth = 0;
	protected Vector2 mClipOffset = Vector2.zero;
	protected Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>
	/// This is always manualHeight here; NGUI's root works it out from its scaling style, the
	/// screen height and its size limits.
	/// </summary>
	public int activeHeight { get { return manualHeight; } }
	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

	/// <summary> Scales the root so one unit is one virtual pixel under a camera of orthographic size 1. </summary>
	protected virtual void Update()
	{
		float tSize = 2f / activeHeight;
		Vector3 tScale = transform.localScale;
		if (tScale.x != tSize || tScale.y != tSize || tScale.z != tSize) transform.localScale = new Vector3(tSize, tSize, tSize);
	}
}
