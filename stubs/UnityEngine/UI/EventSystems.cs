// Stand-in for the Unity engine's UnityEngine.EventSystems (EventSystem, pointer events, handlers, EventTrigger, ExecuteEvents): not Unity's code; events reach handlers when sent with ExecuteEvents.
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

	// How the host side (or a test) delivers a pointer event to a UI object, as the event system's input module does in Unity.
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
