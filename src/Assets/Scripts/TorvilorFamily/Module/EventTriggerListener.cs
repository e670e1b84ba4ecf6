using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TORVILOR.MODULE
{
	/// <summary>
	/// Click listener of a UGUI object: raises OnUnityClick when the object is clicked.
	/// </summary>
	public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent OnUnityClick = new UnityEvent();

		/// <summary>
		/// The object's listener, added when it has none.
		/// </summary>
		public static EventTriggerListener Get(GameObject pObject)
		{
			EventTriggerListener tListener = pObject.GetComponent<EventTriggerListener>();
			if (tListener == null)
			{
				tListener = pObject.AddComponent<EventTriggerListener>();
			}
			return tListener;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnUnityClick.Invoke();
		}
	}
}
