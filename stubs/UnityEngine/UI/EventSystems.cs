// Stand-in for the Unity engine's UnityEngine.EventSystems (EventSystem, pointer events, handlers, EventTrigger, ExecuteEvents): not Unity's code; the current event system turns touches into pointer down, up and click on the topmost raycast-target graphic (its input module's and graphic raycaster's part), and ExecuteEvents delivers them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;

		// the press of each finger down, by finger id
		Dictionary<int, PointerEventData> mPresses = new Dictionary<int, PointerEventData>();

		void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		// The input module's part: a touch that begins presses the handler above the graphic under it; as it ends, that handler
		// gets the pointer up, and the click when the touch ends over it.
		void Update()
		{
			if (current != this)
			{
				return;
			}
			// Only touches are read, and only their Began, Ended and Canceled phases. Unity's
			// standalone input module also sends mouse, move, enter, exit and drag events, and
			// fills in the position, pointer id and press position, which here keep their
			// defaults.
			foreach (Touch tTouch in Input.touches)
			{
				PointerEventData tData;
				if (tTouch.phase == TouchPhase.Began)
				{
					GameObject tOver = RaycastTop(tTouch.position);
					tData = new PointerEventData(this);
					tData.pointerPress = ExecuteEvents.ExecuteHierarchy(tOver, tData, ExecuteEvents.pointerDownHandler);
					if (tData.pointerPress == null)
					{
						tData.pointerPress = ExecuteEvents.GetEventHandler<IPointerClickHandler>(tOver);
					}
					mPresses[tTouch.fingerId] = tData;
				}
				else if ((tTouch.phase == TouchPhase.Ended || tTouch.phase == TouchPhase.Canceled) && mPresses.TryGetValue(tTouch.fingerId, out tData))
				{
					mPresses.Remove(tTouch.fingerId);
					ExecuteEvents.Execute(tData.pointerPress, tData, ExecuteEvents.pointerUpHandler);
					if (tData.pointerPress != null && tData.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(RaycastTop(tTouch.position)))
					{
						ExecuteEvents.Execute(tData.pointerPress, tData, ExecuteEvents.pointerClickHandler);
					}
				}
			}
		}

		// The graphic raycaster's part: the last drawn (last in the hierarchy) active raycast-target graphic whose rect holds the
		// screen point, on the canvas of the deepest camera.
		static GameObject RaycastTop(Vector2 pPos)
		{
			GameObject tTop = null;
			float tTopDepth = float.MinValue;
			foreach (Canvas tCanvas in FindObjectsOfType<Canvas>())
			{
				Camera tCam = tCanvas.worldCamera;
				// A canvas with no world camera is skipped, so a screen-space overlay canvas is
				// never hit here; Unity's graphic raycaster hits such a canvas without any camera.
				if (!tCanvas.enabled || tCam == null || tCam.depth < tTopDepth)
				{
					continue;
				}
				foreach (UI.Graphic tGraphic in tCanvas.GetComponentsInChildren<UI.Graphic>())
				{
					// No CanvasGroup is checked here; in Unity, a group with blocksRaycasts off
					// keeps its graphics from being hit.
					if (tGraphic.raycastTarget && tGraphic.IsActive() && Contains(tGraphic.rectTransform, pPos, tCam))
					{
						tTop = tGraphic.gameObject;
						tTopDepth = tCam.depth;
					}
				}
			}
			return tTop;
		}

		// As RectTransformUtility tests a rect: the camera's ray through the point meets the rect's plane inside the rect.
		static bool Contains(RectTransform pRect, Vector2 pPos, Camera pCam)
		{
			Ray tRay = pCam.ScreenPointToRay(pPos);
			Vector3 tNormal = pRect.rotation * Vector3.forward;
			float tDot = Vector3.Dot(tRay.direction, tNormal);
			if (Mathf.Approximately(tDot, 0f))
			{
				return false;
			}
			Vector3 tHit = tRay.GetPoint(Vector3.Dot(pRect.position - tRay.origin, tNormal) / tDot);
			return pRect.rect.Contains(pRect.InverseTransformPoint(tHit));
		}
	}

	public class BaseEventData
	{
		EventSystem mEventSystem;
		bool mUsed;

		public BaseEventData(EventSystem pEventSystem)
		{
			mEventSystem = pEventSystem;
		}

		public bool used { get { return mUsed; } }
		public void Use() { mUsed = true; }
		public void Reset() { mUsed = false; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public int pointerId;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public InputButton button;
		public int clickCount;
		public float clickTime;
		public bool dragging;
		public bool eligibleForClick;
		public GameObject pointerEnter;
		public GameObject pointerPress;
		public GameObject rawPointerPress;
		public GameObject pointerDrag;

		public PointerEventData(EventSystem pEventSystem) : base(pEventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

	/// <summary>
	/// Unity's EventTrigger also answers drop, scroll, select, deselect, move, submit and cancel
	/// events; this one answers only the eight pointer and drag events listed.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		List<Entry> mTriggers;

		public List<Entry> triggers
		{
			get { return mTriggers ?? (mTriggers = new List<Entry>()); }
			set { mTriggers = value; }
		}

		void Execute(EventTriggerType pId, BaseEventData pData)
		{
			foreach (Entry tEntry in triggers.ToArray())
			{
				if (tEntry.eventID == pId && tEntry.callback != null)
				{
					tEntry.callback.Invoke(pData);
				}
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
	}

	// How a pointer event reaches a UI object's handlers, as the event system's input module sends it.
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

		static List<T> Handlers<T>(GameObject pTarget) where T : IEventSystemHandler
		{
			List<T> tResult = new List<T>();
			if (pTarget == null || !pTarget.activeInHierarchy)
			{
				return tResult;
			}
			foreach (Component tComponent in pTarget.GetComponents<Component>())
			{
				Behaviour tBehaviour = tComponent as Behaviour;
				if (tComponent is T && (tBehaviour == null || tBehaviour.enabled))
				{
					tResult.Add((T)(object)tComponent);
				}
			}
			return tResult;
		}

		public static bool Execute<T>(GameObject pTarget, BaseEventData pEventData, EventFunction<T> pFunctor) where T : IEventSystemHandler
		{
			List<T> tHandlers = Handlers<T>(pTarget);
			foreach (T tHandler in tHandlers)
			{
				try
				{
					pFunctor(tHandler, pEventData);
				}
				catch (System.Exception e)
				{
					// Unity reports a handler's exception through Debug.LogException; here its
					// text goes to Debug.LogError instead.
					Debug.LogError(e.ToString());
				}
			}
			return tHandlers.Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject pRoot) where T : IEventSystemHandler
		{
			for (Transform t = pRoot != null ? pRoot.transform : null; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject pRoot, BaseEventData pEventData, EventFunction<T> pFunctor) where T : IEventSystemHandler
		{
			GameObject tHandler = GetEventHandler<T>(pRoot);
			if (tHandler != null)
			{
				Execute(tHandler, pEventData, pFunctor);
			}
			return tHandler;
		}
	}
}
