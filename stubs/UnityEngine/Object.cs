// Stand-in for the Unity engine (UnityEngine.Object and its object model): not Unity's code, a plain host for the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Object
	{
		static int sNextInstanceId;
		internal int mInstanceId;
		internal string mName;
		internal bool mDestroyed;

		public Object()
		{
			mInstanceId = NewInstanceId();
		}

		internal static int NewInstanceId()
		{
			return ++sNextInstanceId;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return mName ?? "";
		}

		internal virtual void SetName(string pValue)
		{
			mName = pValue;
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return mInstanceId;
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o.mDestroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		// Unity's rule: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool tmpANull = (object)a == null, tmpBNull = (object)b == null;
			if (tmpANull && tmpBNull) return true;
			if (tmpBNull) return !IsAlive(a);
			if (tmpANull) return !IsAlive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (other == null) return !IsAlive(this);
			Object tmpOther = other as Object;
			return (object)tmpOther != null && this == tmpOther;
		}

		public override int GetHashCode()
		{
			return mInstanceId;
		}

		public override string ToString()
		{
			return mDestroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		#region statics

		public static void Destroy(Object obj)
		{
			Host.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Host.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Host.DestroyNow(obj);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so any object is destroyed at once,
		/// unlike Unity, which refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			Host.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject tmpGo = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// This stub marks the root of the object's hierarchy, unlike Unity, which only warns
			// when the object is not itself a root and leaves it to be unloaded with its scene.
			if (IsAlive(tmpGo)) tmpGo.transform.root.gameObject.mDontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, false, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Instantiate(original, parent, true, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Instantiate(original, parent, false, false, default(Vector3), default(Quaternion));
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] tmpAll = FindObjectsOfType(type);
			return tmpAll.Length > 0 ? tmpAll[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> tmpResult = new List<Object>();
			foreach (GameObject tmpGo in Host.SceneObjects())
			{
				if (!tmpGo.activeInHierarchy) continue;
				if (type.IsInstanceOfType(tmpGo)) tmpResult.Add(tmpGo);
				foreach (Component tmpComp in tmpGo.mComponents)
				{
					if (type.IsInstanceOfType(tmpComp)) tmpResult.Add(tmpComp);
				}
			}
			return tmpResult.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] tmpAll = FindObjectsOfType(typeof(T));
			T[] tmpResult = new T[tmpAll.Length];
			for (int i = 0; i < tmpAll.Length; i++) tmpResult[i] = (T)tmpAll[i];
			return tmpResult;
		}

		#endregion
	}

	public partial class Component : Object { }
	public partial class Behaviour : Component { }
	public partial class MonoBehaviour : Behaviour { }
	public sealed partial class GameObject : Object { }
	public partial class Transform : Component { }
}
