using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TORVILOR
{
	/// <summary>
	/// Click listener of a UGUI button: raises OnClick with the button's object.
	/// </summary>
	public class TorvilorClickListener : MonoBehaviour, IPointerClickHandler
	{
		public Action<GameObject> OnClick;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (OnClick != null)
			{
				OnClick(gameObject);
			}
		}
	}
}
