// Stand-in for the Unity engine's RectTransform and Canvas/CanvasGroup: not Unity's code; the layout numbers are kept and worked out from the anchors as Unity does, nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		Vector2 ParentSize
		{
			get
			{
				RectTransform tParent = parent as RectTransform;
				return tParent != null ? tParent.rect.size : Vector2.zero;
			}
		}

		// Where anchoredPosition (0,0) lies in the parent's local space.
		Vector2 AnchorReference
		{
			get
			{
				RectTransform tParent = parent as RectTransform;
				if (tParent == null)
				{
					return Vector2.zero;
				}
				Rect tRect = tParent.rect;
				Vector2 tAnchor = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
				return new Vector2(tRect.x + tRect.width * tAnchor.x, tRect.y + tRect.height * tAnchor.y);
			}
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector3 tLocal = localPosition;
				Vector2 tRef = AnchorReference;
				return new Vector2(tLocal.x - tRef.x, tLocal.y - tRef.y);
			}
			set
			{
				Vector2 tRef = AnchorReference;
				localPosition = new Vector3(value.x + tRef.x, value.y + tRef.y, localPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 tParent = ParentSize;
				float w = sizeDelta.x + tParent.x * (anchorMax.x - anchorMin.x);
				float h = sizeDelta.y + tParent.y * (anchorMax.y - anchorMin.y);
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}
	}

	/// <summary>
	/// The raycast in EventSystem reads only enabled and worldCamera, and ignores renderMode and
	/// sortingOrder, which in Unity decide how an overlay canvas is hit and which canvas lies on
	/// top.
	/// </summary>
	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float scaleFactor = 1f;
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
