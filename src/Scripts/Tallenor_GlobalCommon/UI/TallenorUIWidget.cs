/*
 * Abstract base for NGUI widgets with typed content data. Start calls Init and OnDestroy calls
 * Clean, while OnClick and OnPress pass input on to the delegates.
 */
using System;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
    [ExecuteInEditMode]
	public abstract class TallenorUIWidget<T> : MonoBehaviour where T : TallenorUIWidgetData {
		
        public Action<TallenorUIWidget<T>> onWidgetClicked;
        public Action<TallenorUIWidget<T>, bool> onWidgetPressed;
        
		public T contentData;
		public bool pixelSnap = true;
		
		public abstract bool Pressed { get; set; }
		
		public abstract int Depth { get; set; }

        void Start()
        {
            Init();
        }
        
        void OnDestroy()
        {
            Clean();
        }

		protected virtual void OnClick()
		{
            if (onWidgetClicked != null) onWidgetClicked(this);
        }

		/// <summary>
		/// A press delegate takes over press handling. Without one, Pressed follows isDown only
		/// when no click delegate is set either, so a click-only widget shows no press state.
		/// </summary>
		protected virtual void OnPress(bool isDown)
		{
		    if (onWidgetPressed != null)
		    {
		        onWidgetPressed(this, isDown);
		    }
            else if (onWidgetClicked == null)
			{
				Pressed = isDown;
			}
		}

        protected virtual void Init()
        {
            
        }

		protected virtual void Clean()
		{

		}
	}
	
	[System.Serializable]
	public abstract class TallenorUIWidgetData
	{
		public abstract bool HasContent { get; }
	}
	
}
