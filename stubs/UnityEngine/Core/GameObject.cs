// Stand-in for the Unity engine (GameObject): not Unity's code, a plain host for the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject
	{
		internal List<Component> mComponents;
		internal Transform mTransform;
		internal bool mActiveSelf;
		internal string mTag;
		internal int mLayer;
		internal bool mIsTemplate;
		internal bool mDontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			mName = name;
			mActiveSelf = true;
			mTag = "Untagged";
			mComponents = new List<Component>();
			mIsTemplate = Host.BuildingPrefabs;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!mIsTemplate) Host.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type tmpType in components) AddComponent(tmpType);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mActiveSelf; } }

		/// <summary>Active chain ignoring the prefab-template mark (used by component look-ups).</summary>
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = mTransform; (object)t != null; t = t.mParent)
				{
					if (!t.mGameObject.mActiveSelf) return false;
				}
				return true;
			}
		}

		public bool activeInHierarchy { get { return !mDestroyed && !mIsTemplate && ActiveChain; } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool tmpWas = activeInHierarchy;
			mActiveSelf = value;
			bool tmpNow = activeInHierarchy;
			if (tmpWas != tmpNow) Host.ActiveChanged(this, tmpNow);
		}

		public string tag
		{
			get { return mTag; }
			// Any string is stored here, while Unity rejects a tag that is not defined in its tag
			// manager.
			set { mTag = value; }
		}

		public bool CompareTag(string tag)
		{
			// A plain string comparison, so an undefined tag just gives false here, while Unity
			// logs an error for it.
			return mTag == tag;
		}

		public int layer
		{
			get { return mLayer; }
			// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
			// for others.
			set { mLayer = value; }
		}

		#region components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent tmpReq in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type tmpType in new Type[] { tmpReq.m_Type0, tmpReq.m_Type1, tmpReq.m_Type2 })
				{
					if (tmpType != null && GetComponent(tmpType) == null) AddComponent(tmpType);
				}
			}
			Component tmpComp = (Component)Activator.CreateInstance(componentType, true);
			tmpComp.mGameObject = this;
			if (tmpComp is Transform)
			{
				// a RectTransform (or other Transform kind) takes the place of the plain one
				Transform tmpNew = (Transform)tmpComp, tmpOld = mTransform;
				tmpNew.mLocalPosition = tmpOld.mLocalPosition;
				tmpNew.mLocalRotation = tmpOld.mLocalRotation;
				tmpNew.mLocalScale = tmpOld.mLocalScale;
				tmpNew.mParent = tmpOld.mParent;
				tmpNew.mChildren = tmpOld.mChildren;
				foreach (Transform tmpChild in tmpNew.mChildren) tmpChild.mParent = tmpNew;
				if ((object)tmpOld.mParent != null) tmpOld.mParent.mChildren[tmpOld.mParent.mChildren.IndexOf(tmpOld)] = tmpNew;
				mComponents[mComponents.IndexOf(tmpOld)] = tmpNew;
				mTransform = tmpNew;
				tmpOld.mDestroyed = true;
				return tmpNew;
			}
			mComponents.Add(tmpComp);
			if (activeInHierarchy) Host.AwakeAndEnable(tmpComp);
			return tmpComp;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component tmpComp in mComponents)
			{
				if (type.IsInstanceOfType(tmpComp)) return tmpComp;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component tmpComp in mComponents)
			{
				Type t = tmpComp.GetType();
				if (t.Name == type || t.FullName == type) return tmpComp;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Host.Cast<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> tmpResult = new List<Component>();
			foreach (Component tmpComp in mComponents)
			{
				if (type.IsInstanceOfType(tmpComp)) tmpResult.Add(tmpComp);
			}
			return tmpResult.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> tmpResult = new List<Component>();
			Collect(mTransform, type, includeInactive, tmpResult, true);
			return tmpResult.Count > 0 ? tmpResult[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Host.Cast<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Host.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> tmpResult = new List<Component>();
			Collect(mTransform, type, includeInactive, tmpResult, false);
			return tmpResult.ToArray();
		}

		static bool Collect(Transform pTrans, Type pType, bool pIncludeInactive, List<Component> pResult, bool pFirstOnly)
		{
			GameObject tmpGo = pTrans.mGameObject;
			if (!pIncludeInactive && !tmpGo.ActiveChain) return false;
			foreach (Component tmpComp in tmpGo.mComponents)
			{
				if (pType.IsInstanceOfType(tmpComp))
				{
					pResult.Add(tmpComp);
					if (pFirstOnly) return true;
				}
			}
			foreach (Transform tmpChild in pTrans.mChildren)
			{
				if (Collect(tmpChild, pType, pIncludeInactive, pResult, pFirstOnly)) return true;
			}
			return false;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			Component[] tmpAll = GetComponentsInParent(type, false);
			return tmpAll.Length > 0 ? tmpAll[0] : null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return Host.Cast<T>(GetComponentsInParent(typeof(T), false));
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return Host.Cast<T>(GetComponentsInParent(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> tmpResult = new List<Component>();
			for (Transform t = mTransform; (object)t != null; t = t.mParent)
			{
				if (!includeInactive && !t.mGameObject.ActiveChain) continue;
				foreach (Component tmpComp in t.mGameObject.mComponents)
				{
					if (type.IsInstanceOfType(tmpComp)) tmpResult.Add(tmpComp);
				}
			}
			return tmpResult.ToArray();
		}

		#endregion

		#region finding

		public static GameObject Find(string name)
		{
			string[] tmpParts = name.Trim('/').Split('/');
			bool tmpFromRoot = name.StartsWith("/");
			foreach (GameObject tmpGo in Host.SceneObjects())
			{
				if (!tmpGo.activeInHierarchy || tmpGo.mName != tmpParts[tmpParts.Length - 1]) continue;
				Transform t = tmpGo.mTransform;
				int i = tmpParts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.mParent;
					if ((object)t == null || t.mGameObject.mName != tmpParts[i]) break;
				}
				if (i >= 0) continue;
				if (tmpFromRoot && (object)t.mParent != null) continue;
				return tmpGo;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject tmpGo in Host.SceneObjects())
			{
				// A tag that is not defined matches nothing here and gives null, while Unity
				// throws for an undefined tag.
				if (tmpGo.activeInHierarchy && tmpGo.mTag == tag) return tmpGo;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> tmpResult = new List<GameObject>();
			foreach (GameObject tmpGo in Host.SceneObjects())
			{
				// An undefined tag gives an empty array here, while Unity throws for it.
				if (tmpGo.activeInHierarchy && tmpGo.mTag == tag) tmpResult.Add(tmpGo);
			}
			return tmpResult.ToArray();
		}

		#endregion

		#region messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool tmpReceived = activeInHierarchy && Host.SendTo(this, methodName, value);
			if (!tmpReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool tmpReceived = false;
			foreach (GameObject tmpGo in Host.Subtree(this))
			{
				if (tmpGo.activeInHierarchy && Host.SendTo(tmpGo, methodName, parameter)) tmpReceived = true;
			}
			if (!tmpReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool tmpReceived = false;
			for (Transform t = mTransform; (object)t != null; t = t.mParent)
			{
				if (t.mGameObject.activeInHierarchy && Host.SendTo(t.mGameObject, methodName, value)) tmpReceived = true;
			}
			if (!tmpReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
			}
		}

		#endregion
	}
}
