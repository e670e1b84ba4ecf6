// Stand-in for the Unity engine's Object.Instantiate: not Unity's code, a deep copy of a hierarchy by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	internal static class Cloner
	{
		sealed class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		static Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object pOriginal, Transform pParent, bool pWorldStays, bool pHasPose, Vector3 pPos, Quaternion pRot)
		{
			if (!Object.IsAlive(pOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject tmpSrcGo = pOriginal as GameObject ?? (pOriginal is Component ? ((Component)pOriginal).mGameObject : null);
			Dictionary<object, object> tmpMap = new Dictionary<object, object>(new RefComparer());
			if ((object)tmpSrcGo == null)
			{
				Object tmpCopy = (Object)CopyObject(pOriginal, tmpMap);
				tmpCopy.mName = pOriginal.name + "(Clone)";
				return tmpCopy;
			}
			Transform tmpSrcTrans = tmpSrcGo.mTransform;
			Vector3 tmpWorldPos = tmpSrcTrans.position;
			Quaternion tmpWorldRot = tmpSrcTrans.rotation;
			List<GameObject> tmpSrcAll = Host.Subtree(tmpSrcGo);
			foreach (GameObject tmpGo in tmpSrcAll)
			{
				tmpMap[tmpGo] = NewBlank(typeof(GameObject));
				foreach (Component tmpComp in tmpGo.mComponents) tmpMap[tmpComp] = NewBlank(tmpComp.GetType());
			}
			List<GameObject> tmpNewAll = new List<GameObject>();
			foreach (GameObject tmpGo in tmpSrcAll)
			{
				GameObject tmpNew = (GameObject)tmpMap[tmpGo];
				CopyFields(tmpGo, tmpNew, tmpMap);
				tmpNew.mIsTemplate = false;
				tmpNew.mDontDestroy = false;
				foreach (Component tmpComp in tmpGo.mComponents)
				{
					Component tmpNewComp = (Component)tmpMap[tmpComp];
					CopyFields(tmpComp, tmpNewComp, tmpMap);
					tmpNewComp.mAwoken = false;
					tmpNewComp.mStarted = false;
				}
				tmpNewAll.Add(tmpNew);
			}
			GameObject tmpRoot = tmpNewAll[0];
			Transform tmpRootTrans = tmpRoot.mTransform;
			tmpRoot.mName = tmpSrcGo.mName + "(Clone)";
			tmpRootTrans.mParent = null;
			tmpRootTrans.mLocalPosition = tmpWorldPos;
			tmpRootTrans.mLocalRotation = tmpWorldRot;
			foreach (GameObject tmpGo in tmpNewAll) Host.Register(tmpGo);
			if ((object)pParent != null)
			{
				bool tmpWasActive = tmpRoot.mActiveSelf;
				tmpRoot.mActiveSelf = false;
				if (pWorldStays || pHasPose)
				{
					tmpRootTrans.SetParent(pParent, true);
				}
				else
				{
					tmpRootTrans.SetParent(pParent, false);
					tmpRootTrans.mLocalPosition = tmpSrcTrans.mLocalPosition;
					tmpRootTrans.mLocalRotation = tmpSrcTrans.mLocalRotation;
				}
				tmpRoot.mActiveSelf = tmpWasActive;
				if (tmpRoot.mIsTemplate) return pOriginal is Component ? (Object)tmpMap[pOriginal] : tmpRoot;
			}
			if (pHasPose)
			{
				tmpRootTrans.position = pPos;
				tmpRootTrans.rotation = pRot;
			}
			if (tmpRoot.activeInHierarchy) Host.ActiveChanged(tmpRoot, true);
			return pOriginal is Component ? (Object)tmpMap[pOriginal] : tmpRoot;
		}

		/// <summary>An object with no constructor run and a fresh instance id (set before any copy, as ids are hash codes).</summary>
		static object NewBlank(Type pType)
		{
			object tmpResult = FormatterServices.GetUninitializedObject(pType);
			Object tmpObj = tmpResult as Object;
			if ((object)tmpObj != null) tmpObj.mInstanceId = Object.NewInstanceId();
			return tmpResult;
		}

		static FieldInfo[] Fields(Type pType)
		{
			FieldInfo[] tmpResult;
			if (!sFields.TryGetValue(pType, out tmpResult))
			{
				List<FieldInfo> tmpList = new List<FieldInfo>();
				for (Type t = pType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Every instance field is collected, private and non-serialized ones
						// included, so a copy keeps state that Unity's Instantiate leaves at its
						// initial values.
						if (!(t == typeof(Object) && f.Name == "mInstanceId")) tmpList.Add(f);
					}
				}
				sFields[pType] = tmpResult = tmpList.ToArray();
			}
			return tmpResult;
		}

		static void CopyFields(object pSrc, object pDst, Dictionary<object, object> pMap)
		{
			foreach (FieldInfo f in Fields(pSrc.GetType()))
			{
				f.SetValue(pDst, CopyValue(f.GetValue(pSrc), pMap));
			}
		}

		/// <summary>Copies a plain object (asset or [Serializable] data) field by field.</summary>
		static object CopyObject(object pSrc, Dictionary<object, object> pMap)
		{
			object tmpDst = NewBlank(pSrc.GetType());
			pMap[pSrc] = tmpDst;
			CopyFields(pSrc, tmpDst, pMap);
			return tmpDst;
		}

		/// <summary>Engine objects inside the copied hierarchy point to their copies; arrays, lists and serializable data are copied; delegates are not carried over.</summary>
		static object CopyValue(object pValue, Dictionary<object, object> pMap)
		{
			if (pValue == null) return null;
			Type t = pValue.GetType();
			if (t.IsPrimitive || t.IsEnum || pValue is string) return pValue;
			object tmpMapped;
			if (pMap.TryGetValue(pValue, out tmpMapped)) return tmpMapped;
			if (pValue is Object) return pValue;
			if (pValue is Delegate) return null;
			if (t.IsValueType) return pValue;
			Array tmpArray = pValue as Array;
			if (tmpArray != null)
			{
				Array tmpNewArray = (Array)tmpArray.Clone();
				pMap[pValue] = tmpNewArray;
				if (!t.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < tmpArray.Length; i++) tmpNewArray.SetValue(CopyValue(tmpArray.GetValue(i), pMap), i);
				}
				return tmpNewArray;
			}
			if (t.IsGenericType && t.Namespace == "System.Collections.Generic" && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary tmpDict = pValue as IDictionary;
				if (tmpDict != null)
				{
					// Dictionaries are copied entry by entry here; Unity does not serialize
					// dictionaries, so its copies hold only what the new object's field
					// initializers set.
					IDictionary tmpNewDict = (IDictionary)Activator.CreateInstance(t);
					pMap[pValue] = tmpNewDict;
					foreach (DictionaryEntry e in tmpDict) tmpNewDict[CopyValue(e.Key, pMap)] = CopyValue(e.Value, pMap);
					return tmpNewDict;
				}
				IList tmpList = pValue as IList;
				if (tmpList != null)
				{
					IList tmpNewList = (IList)Activator.CreateInstance(t);
					pMap[pValue] = tmpNewList;
					foreach (object o in tmpList) tmpNewList.Add(CopyValue(o, pMap));
					return tmpNewList;
				}
				return pValue;
			}
			if (t.IsSerializable && t.Namespace != null && t.Namespace.StartsWith("System")) return pValue;
			if (t.IsSerializable || t.IsDefined(typeof(SerializableAttribute), true)) return CopyObject(pValue, pMap);
			return pValue;
		}
	}
}
