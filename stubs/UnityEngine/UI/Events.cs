// Stand-in for the Unity engine's UnityEngine.Events (UnityEvent, UnityAction): not Unity's code; listeners are really kept and called.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected List<System.Delegate> mListeners = new List<System.Delegate>();

		public void RemoveAllListeners()
		{
			mListeners.Clear();
		}

		// a copy, so a listener may add or remove listeners while the event runs
		// (Instantiate leaves no runtime listener on a copied event, as in Unity)
		protected System.Delegate[] Snapshot()
		{
			mListeners.RemoveAll(d => d == null);
			return mListeners.ToArray();
		}
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction pCall) { mListeners.Add(pCall); }
		public void RemoveListener(UnityAction pCall) { mListeners.Remove(pCall); }

		public void Invoke()
		{
			foreach (System.Delegate tCall in Snapshot())
			{
				((UnityAction)tCall)();
			}
		}
	}

	[System.Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> pCall) { mListeners.Add(pCall); }
		public void RemoveListener(UnityAction<T0> pCall) { mListeners.Remove(pCall); }

		public void Invoke(T0 pArg0)
		{
			foreach (System.Delegate tCall in Snapshot())
			{
				((UnityAction<T0>)tCall)(pArg0);
			}
		}
	}
}
