// Stand-in for the Unity engine's uGUI widgets (UnityEngine.UI: Graphic, Image, RawImage, Text, Selectable, Button): not Unity's code; widgets hold what the game sets, a Button calls its onClick when clicked.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		/// <summary>
		/// Null in this stub, where Unity's Graphic returns its white default texture.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }

		// The size the content has at one pixel per unit.
		protected virtual Vector2 NativeSize { get { return Vector2.zero; } }

		public virtual void SetNativeSize()
		{
			RectTransform tRect = rectTransform;
			Vector2 tSize = NativeSize;
			if (tRect != null && tSize != Vector2.zero)
			{
				tRect.anchorMax = tRect.anchorMin;
				tRect.sizeDelta = tSize;
			}
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public Sprite sprite;
		public Type type = Type.Simple;
		float mFillAmount = 1f;

		public float fillAmount
		{
			get { return mFillAmount; }
			set { mFillAmount = Mathf.Clamp01(value); }
		}

		public override Texture mainTexture
		{
			// No sprite gives null here, where Unity's Image falls back to the material's texture
			// or a white one.
			get { return sprite != null ? sprite.texture : null; }
		}

		protected override Vector2 NativeSize
		{
			get
			{
				// Takes the sprite's pixel rect as is; Unity's Image divides it by a
				// pixels-per-unit ratio of the sprite and canvas.
				return sprite != null ? new Vector2(sprite.rect.width, sprite.rect.height) : Vector2.zero;
			}
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

		public override Texture mainTexture { get { return texture; } }

		protected override Vector2 NativeSize
		{
			get { return texture != null ? new Vector2(texture.width * uvRect.width, texture.height * uvRect.height) : Vector2.zero; }
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		// Off when the component is, or when a CanvasGroup above it says so.
		public virtual bool IsInteractable()
		{
			if (!interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup tGroup = t.GetComponent<CanvasGroup>();
				if (tGroup != null && tGroup.enabled)
				{
					if (!tGroup.interactable)
					{
						return false;
					}
					if (tGroup.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}
}
