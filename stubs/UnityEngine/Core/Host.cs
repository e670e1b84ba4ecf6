// Stand-in-only host of the Unity engine (no such class in Unity): the frame loop, the live objects, prefabs and levels, and the host side of input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static List<GameObject> sObjects = new List<GameObject>();
		static List<Component> sPendingStart = new List<Component>();
		static List<Object> sPendingDestroy = new List<Object>();
		static List<KeyValuePair<Object, float>> sTimedDestroy = new List<KeyValuePair<Object, float>>();
		static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> sMethodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		internal static Dictionary<string, Object> sAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static Dictionary<string, Object> sPlaceholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static List<LevelEntry> sLevels = new List<LevelEntry>();
		internal static LevelEntry sPendingLevel;
		internal static bool sInFrame;
		/// <summary>Frame phase now running: 0 none, 1 FixedUpdate, 2 Update, 3 coroutines, 4 LateUpdate, 5 end of frame.</summary>
		internal static int sPhase;

		/// <summary>Every error logged (Debug.LogError, LogException, failed Assert), in order.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitCalled;
		/// <summary>When true, Debug.Log and LogWarning stay off the console (errors are still written).</summary>
		public static bool Quiet;
		/// <summary>While true, every new GameObject is a prefab template (never awake, never found); see RegisterPrefab.</summary>
		public static bool BuildingPrefabs;

		internal sealed class LevelEntry
		{
			public string Name;
			public int Index;
			public Action Build;
		}

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Rate;
			public bool Dead;
		}

		#region settings

		public static RuntimePlatform Platform = RuntimePlatform.LinuxEditor;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static NetworkReachability InternetReachability = NetworkReachability.NotReachable;

		public static void SetScreenSize(int width, int height)
		{
			Screen.sWidth = width;
			Screen.sHeight = height;
		}

		#endregion

		#region frame loop

		public static void RunFrame(float deltaTime = 1f / 30f)
		{
			sInFrame = true;
			try
			{
				Time.Advance(deltaTime);
				RunPendingStarts();
				sPhase = 1;
				RunPass("FixedUpdate");
				PhysicsHost.Step();
				Coroutines.Resume(1);
				PhysicsHost.SendMouseEvents();
				RunPendingStarts();
				sPhase = 2;
				RunPass("Update");
				RunInvokes();
				sPhase = 3;
				Coroutines.Resume(3);
				// as in Unity, a behaviour made during Update or a coroutine starts before LateUpdate and the end of the frame
				RunPendingStarts();
				sPhase = 4;
				RunPass("LateUpdate");
				RunPass("OnGUI");
				sPhase = 5;
				Coroutines.Resume(5);
				ProcessDestroys();
				if (sPendingLevel != null) LoadLevelNow();
			}
			finally
			{
				sPhase = 0;
				sInFrame = false;
				Input.EndFrame();
			}
		}

		public static void RunFrames(int count, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < count; i++) RunFrame(deltaTime);
		}

		public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
		{
			float tmpEnd = Time.sUnscaledTime + seconds - deltaTime * 0.001f;
			while (Time.sUnscaledTime < tmpEnd) RunFrame(deltaTime);
		}

		/// <summary>Drops every object, prefab, level, coroutine, log and input, and restarts time, for a fresh test.</summary>
		public static void Reset()
		{
			foreach (GameObject tmpGo in sObjects)
			{
				tmpGo.mDestroyed = true;
				foreach (Component tmpComp in tmpGo.mComponents) tmpComp.mDestroyed = true;
			}
			foreach (Object tmpAsset in sAssets.Values)
			{
				if (tmpAsset is GameObject)
				{
					foreach (GameObject tmpGo in Subtree((GameObject)tmpAsset))
					{
						tmpGo.mDestroyed = true;
						foreach (Component tmpComp in tmpGo.mComponents) tmpComp.mDestroyed = true;
					}
				}
			}
			sObjects.Clear();
			sPendingStart.Clear();
			sPendingDestroy.Clear();
			sTimedDestroy.Clear();
			sInvokes.Clear();
			sAssets.Clear();
			sPlaceholders.Clear();
			sLevels.Clear();
			sPendingLevel = null;
			PhysicsHost.Reset();
			sBuildDepth = 0;
			Coroutines.Clear();
			Errors.Clear();
			OpenedUrls.Clear();
			QuitCalled = false;
			BuildingPrefabs = false;
			Platform = RuntimePlatform.LinuxEditor;
			SystemLanguage = SystemLanguage.English;
			InternetReachability = NetworkReachability.NotReachable;
			Application.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			WebCamTexture.hostDevices = null;
			PlayerPrefs.Reload();
		}

		/// <summary>Sends OnApplicationPause(paused) to every behaviour, as the device does when the app goes to the background and back.</summary>
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		/// <summary>Sends OnApplicationFocus(focused) to every behaviour.</summary>
		public static void Focus(bool focused)
		{
			SendToAll("OnApplicationFocus", focused);
		}

		/// <summary>Sends OnApplicationQuit to every behaviour, as the engine does when the program ends.</summary>
		public static void ApplicationQuit()
		{
			SendToAll("OnApplicationQuit", null);
		}

		static void RunPass(string pMessage)
		{
			foreach (GameObject tmpGo in sObjects.ToArray())
			{
				if (!tmpGo.activeInHierarchy) continue;
				foreach (Component tmpComp in tmpGo.mComponents.ToArray())
				{
					if (tmpComp.mDestroyed || !tmpComp.mStarted || !tmpComp.IsEnabledForMessages) continue;
					if (!tmpGo.activeInHierarchy) break;
					MethodInfo m = FindMethod(tmpComp.GetType(), pMessage, false);
					if (m != null) Call(tmpComp, m, null, false);
				}
			}
		}

		static void RunPendingStarts()
		{
			int i = 0;
			while (i < sPendingStart.Count)
			{
				Component tmpComp = sPendingStart[i];
				if (tmpComp.mDestroyed)
				{
					sPendingStart.RemoveAt(i);
				}
				else if (tmpComp.mGameObject.activeInHierarchy && tmpComp.IsEnabledForMessages)
				{
					sPendingStart.RemoveAt(i);
					tmpComp.mStarted = true;
					CallMessage(tmpComp, "Start");
				}
				else
				{
					i++;
				}
			}
		}

		#endregion

		#region registry

		internal static void Register(GameObject pGo)
		{
			sObjects.Add(pGo);
		}

		internal static GameObject[] SceneObjects()
		{
			return sObjects.ToArray();
		}

		internal static int RootIndex(Transform pTrans)
		{
			int i = 0;
			foreach (GameObject tmpGo in sObjects)
			{
				if ((object)tmpGo.mTransform.mParent != null) continue;
				if ((object)tmpGo.mTransform == pTrans) return i;
				i++;
			}
			return 0;
		}

		/// <summary>The object and all below it, depth first.</summary>
		internal static List<GameObject> Subtree(GameObject pRoot)
		{
			List<GameObject> tmpResult = new List<GameObject>();
			AddSubtree(pRoot.mTransform, tmpResult);
			return tmpResult;
		}

		static void AddSubtree(Transform t, List<GameObject> pResult)
		{
			pResult.Add(t.mGameObject);
			foreach (Transform tmpChild in t.mChildren) AddSubtree(tmpChild, pResult);
		}

		internal static T[] Cast<T>(Component[] pComps)
		{
			T[] tmpResult = new T[pComps.Length];
			for (int i = 0; i < pComps.Length; i++) tmpResult[i] = (T)(object)pComps[i];
			return tmpResult;
		}

		#endregion

		#region prefabs, assets and levels

		/// <summary>Makes an object (and all below it) a prefab template Resources.Load gives back under this path.
		/// Build templates while BuildingPrefabs is true, so that no Awake runs on them (objects made live before keep what their Awake did).</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakeTemplate(prefab);
			sAssets[path] = prefab;
		}

		/// <summary>Registers any asset (ScriptableObject, texture, clip...) for Resources.Load under this path.</summary>
		public static void RegisterAsset(string path, Object asset)
		{
			sAssets[path] = asset;
		}

		public static void RegisterLevel(string name, int index, Action build)
		{
			sLevels.RemoveAll(l => l.Index == index);
			sLevels.Add(new LevelEntry { Name = name, Index = index, Build = build });
		}

		internal static void MakeTemplate(GameObject pRoot)
		{
			foreach (GameObject tmpGo in Subtree(pRoot))
			{
				tmpGo.mIsTemplate = true;
				sObjects.Remove(tmpGo);
				sPendingStart.RemoveAll(c => (object)c.mGameObject == tmpGo);
				foreach (Component tmpComp in tmpGo.mComponents)
				{
					if (tmpComp is MonoBehaviour) Coroutines.Stop((MonoBehaviour)tmpComp, c => true);
				}
			}
		}

		internal static void LoadLevelNow()
		{
			LevelEntry tmpLevel = sPendingLevel;
			sPendingLevel = null;
			foreach (GameObject tmpGo in sObjects.ToArray())
			{
				if (!tmpGo.mDestroyed && (object)tmpGo.mTransform.mParent == null && !tmpGo.mDontDestroy) DestroyNow(tmpGo);
			}
			Application.sLoadedLevel = tmpLevel.Index;
			Application.sLoadedLevelName = tmpLevel.Name;
			Time.sLevelLoadTime = Time.sTime;
			if (tmpLevel.Build != null)
			{
				try
				{
					BuildScene(tmpLevel.Build);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			SendToAll("OnLevelWasLoaded", tmpLevel.Index);
		}

		#endregion

		#region life cycle

		static int sBuildDepth;

		/// <summary>Builds a scene as Unity loads one: objects made and inspector values set inside the builder,
		/// then Awake/OnEnable on every new active object, in creation order, once the builder returns (level builders run this way).</summary>
		public static void BuildScene(Action build)
		{
			sBuildDepth++;
			try
			{
				build();
			}
			finally
			{
				if (--sBuildDepth == 0)
				{
					foreach (GameObject tmpGo in sObjects.ToArray())
					{
						foreach (Component tmpComp in tmpGo.mComponents.ToArray())
						{
							if (!tmpComp.mAwoken && tmpGo.activeInHierarchy) AwakeAndEnable(tmpComp);
						}
					}
				}
			}
		}

		internal static void AwakeAndEnable(Component pComp)
		{
			if (pComp.mDestroyed) return;
			if (!pComp.mAwoken)
			{
				if (sBuildDepth > 0) return;
				pComp.mAwoken = true;
				sPendingStart.Add(pComp);
				CallMessage(pComp, "Awake");
			}
			if (!pComp.mDestroyed && pComp.IsEnabledForMessages && pComp.mGameObject.activeInHierarchy) CallMessage(pComp, "OnEnable");
		}

		/// <summary>The object's activeInHierarchy changed: wakes/enables or disables the part of the tree that follows it.</summary>
		internal static void ActiveChanged(GameObject pGo, bool pActive)
		{
			List<GameObject> tmpList = new List<GameObject>();
			CollectFollowing(pGo.mTransform, tmpList, true);
			foreach (GameObject tmpGo in tmpList)
			{
				if (tmpGo.mDestroyed) continue;
				foreach (Component tmpComp in tmpGo.mComponents.ToArray())
				{
					if (tmpComp.mDestroyed) continue;
					if (pActive)
					{
						if (tmpGo.activeInHierarchy) AwakeAndEnable(tmpComp);
					}
					else
					{
						if (tmpComp.mAwoken && tmpComp.IsEnabledForMessages) CallMessage(tmpComp, "OnDisable");
						if (tmpComp is MonoBehaviour) Coroutines.Stop((MonoBehaviour)tmpComp, c => true);
					}
				}
			}
		}

		static void CollectFollowing(Transform t, List<GameObject> pResult, bool pIsRoot)
		{
			if (!pIsRoot && !t.mGameObject.mActiveSelf) return;
			pResult.Add(t.mGameObject);
			foreach (Transform tmpChild in t.mChildren) CollectFollowing(tmpChild, pResult, false);
		}

		internal static void Destroy(Object pObj, float pDelay)
		{
			if (!Object.IsAlive(pObj)) return;
			if (pDelay > 0f) sTimedDestroy.Add(new KeyValuePair<Object, float>(pObj, Time.sTime + pDelay));
			else if (!sPendingDestroy.Contains(pObj)) sPendingDestroy.Add(pObj);
		}

		static void ProcessDestroys()
		{
			for (int i = 0; i < sTimedDestroy.Count; i++)
			{
				if (sTimedDestroy[i].Value <= Time.sTime)
				{
					sPendingDestroy.Add(sTimedDestroy[i].Key);
					sTimedDestroy.RemoveAt(i--);
				}
			}
			while (sPendingDestroy.Count > 0)
			{
				Object tmpObj = sPendingDestroy[0];
				sPendingDestroy.RemoveAt(0);
				DestroyNow(tmpObj);
			}
		}

		internal static void DestroyNow(Object pObj)
		{
			if (!Object.IsAlive(pObj)) return;
			GameObject tmpGo = pObj as GameObject;
			if ((object)tmpGo != null)
			{
				List<GameObject> tmpAll = Subtree(tmpGo);
				List<bool> tmpActive = tmpAll.ConvertAll(g => g.activeInHierarchy);
				for (int i = 0; i < tmpAll.Count; i++)
				{
					foreach (Component tmpComp in tmpAll[i].mComponents.ToArray())
					{
						if (tmpActive[i] && tmpComp.mAwoken && !tmpComp.mDestroyed && tmpComp.IsEnabledForMessages) CallMessage(tmpComp, "OnDisable");
					}
				}
				foreach (GameObject g in tmpAll)
				{
					foreach (Component tmpComp in g.mComponents.ToArray()) TearDown(tmpComp);
				}
				foreach (GameObject g in tmpAll)
				{
					g.mDestroyed = true;
					sObjects.Remove(g);
				}
				Transform tmpParent = tmpGo.mTransform.mParent;
				if ((object)tmpParent != null) tmpParent.mChildren.Remove(tmpGo.mTransform);
				return;
			}
			Component tmpOne = pObj as Component;
			if ((object)tmpOne != null)
			{
				if (tmpOne is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (tmpOne.mAwoken && tmpOne.IsEnabledForMessages && tmpOne.mGameObject.activeInHierarchy) CallMessage(tmpOne, "OnDisable");
				TearDown(tmpOne);
				tmpOne.mGameObject.mComponents.Remove(tmpOne);
				return;
			}
			pObj.mDestroyed = true;
		}

		static void TearDown(Component pComp)
		{
			if (pComp.mDestroyed) return;
			if (pComp.mAwoken) CallMessage(pComp, "OnDestroy");
			MonoBehaviour tmpMb = pComp as MonoBehaviour;
			if ((object)tmpMb != null)
			{
				Coroutines.Stop(tmpMb, c => true);
				CancelInvoke(tmpMb, null);
			}
			pComp.mDestroyed = true;
		}

		#endregion

		#region invoke

		internal static void AddInvoke(MonoBehaviour pOwner, string pMethod, float pTime, float pRate)
		{
			sInvokes.Add(new InvokeEntry { Owner = pOwner, Method = pMethod, Due = Time.sTime + Math.Max(0f, pTime), Rate = pRate });
		}

		internal static void CancelInvoke(MonoBehaviour pOwner, string pMethod)
		{
			foreach (InvokeEntry e in sInvokes)
			{
				if ((object)e.Owner == pOwner && (pMethod == null || e.Method == pMethod)) e.Dead = true;
			}
			sInvokes.RemoveAll(e => e.Dead);
		}

		internal static bool IsInvoking(MonoBehaviour pOwner, string pMethod)
		{
			return sInvokes.Exists(e => !e.Dead && (object)e.Owner == pOwner && (pMethod == null || e.Method == pMethod));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (e.Dead) continue;
				if (e.Owner.mDestroyed)
				{
					e.Dead = true;
					continue;
				}
				if (Time.sTime < e.Due) continue;
				if (e.Rate < 0f) e.Dead = true;
				else e.Due += Math.Max(e.Rate, 0.0001f);
				object tmpResult;
				if (!TryCall(e.Owner, e.Method, null, false, out tmpResult))
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
				}
			}
			sInvokes.RemoveAll(e => e.Dead);
		}

		#endregion

		#region messages

		/// <summary>Finds a message method by name on the type or its bases, whatever its visibility (cached).</summary>
		internal static MethodInfo FindMethod(Type pType, string pName, bool pHasArg)
		{
			Dictionary<string, MethodInfo[]> tmpByName;
			if (!sMethodCache.TryGetValue(pType, out tmpByName)) sMethodCache[pType] = tmpByName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] tmpFound;
			if (!tmpByName.TryGetValue(pName, out tmpFound))
			{
				List<MethodInfo> tmpList = new List<MethodInfo>();
				for (Type t = pType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == pName && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) tmpList.Add(m);
					}
				}
				tmpByName[pName] = tmpFound = tmpList.ToArray();
			}
			if (tmpFound.Length == 0) return null;
			foreach (MethodInfo m in tmpFound)
			{
				if (m.GetParameters().Length == (pHasArg ? 1 : 0)) return m;
			}
			return tmpFound[0];
		}

		/// <summary>Calls a method found by name; false when there is none. An exception inside is logged as an error.</summary>
		internal static bool TryCall(object pTarget, string pName, object pArg, bool pHasArg, out object pResult)
		{
			pResult = null;
			MethodInfo m = FindMethod(pTarget.GetType(), pName, pHasArg);
			if (m == null) return false;
			pResult = Call(pTarget, m, pArg, pHasArg);
			return true;
		}

		internal static object Call(object pTarget, MethodInfo m, object pArg, bool pHasArg)
		{
			ParameterInfo[] tmpParams = m.GetParameters();
			object[] tmpArgs = null;
			if (tmpParams.Length == 1)
			{
				Type tmpType = tmpParams[0].ParameterType;
				object tmpArg = pArg;
				if (tmpArg == null || !tmpType.IsInstanceOfType(tmpArg))
				{
					if (tmpArg != null && tmpArg is IConvertible && typeof(IConvertible).IsAssignableFrom(tmpType) && !tmpType.IsEnum)
					{
						try { tmpArg = Convert.ChangeType(tmpArg, tmpType); }
						catch (Exception) { tmpArg = null; }
					}
					else tmpArg = null;
					if (tmpArg == null && tmpType.IsValueType) tmpArg = Activator.CreateInstance(tmpType);
				}
				tmpArgs = new object[] { tmpArg };
			}
			try
			{
				return m.Invoke(pTarget, tmpArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>Calls a life-cycle or other message on one component; an IEnumerator answer runs as a coroutine (IEnumerator Start...).</summary>
		internal static bool CallMessage(object pTarget, string pName, object pArg = null, bool pHasArg = false)
		{
			object tmpResult;
			if (!TryCall(pTarget, pName, pArg, pHasArg, out tmpResult)) return false;
			MonoBehaviour tmpMb = pTarget as MonoBehaviour;
			if (tmpResult is IEnumerator && (object)tmpMb != null && !tmpMb.mDestroyed) tmpMb.StartCoroutine((IEnumerator)tmpResult);
			return true;
		}

		/// <summary>SendMessage to every component of one object; true when one had the method.</summary>
		internal static bool SendTo(GameObject pGo, string pName, object pArg)
		{
			bool tmpFound = false;
			foreach (Component tmpComp in pGo.mComponents.ToArray())
			{
				if (!tmpComp.mDestroyed && CallMessage(tmpComp, pName, pArg, pArg != null)) tmpFound = true;
			}
			return tmpFound;
		}

		static void SendToAll(string pName, object pArg)
		{
			foreach (GameObject tmpGo in sObjects.ToArray())
			{
				if (tmpGo.activeInHierarchy) SendTo(tmpGo, pName, pArg);
			}
		}

		#endregion

		#region input

		/// <summary>Touches seen by Input from now until the end of the next frame.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.sTouches = touches ?? new Touch[0];
			// as Unity simulates the mouse with touches: the mouse position follows the first finger
			if (Input.sTouches.Length > 0) Input.sMousePosition = Input.sTouches[0].position;
		}

		/// <summary>The key is down for the next frame only (GetKeyDown then, GetKeyUp the frame after).</summary>
		public static void PressKey(KeyCode key)
		{
			Input.sKeyTaps.Add(key);
		}

		/// <summary>Holds or releases a key from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) Input.sKeysHeld.Add(key);
			else Input.sKeysHeld.Remove(key);
		}

		public static Vector3 MousePosition
		{
			get { return Input.sMousePosition; }
			set { Input.sMousePosition = value; }
		}

		/// <summary>Holds or releases a mouse button (0 left, 1 right, 2 middle).</summary>
		public static void SetMouseButton(int button, bool held)
		{
			Input.sMouseHeld[button] = held;
		}

		/// <summary>The button is down for the next frame only (a click).</summary>
		public static void ClickMouse(int button, Vector3 position)
		{
			Input.sMousePosition = position;
			Input.sMouseTaps[button] = true;
		}

		public static Vector3 Acceleration
		{
			get { return Input.sAcceleration; }
			set { Input.sAcceleration = value; }
		}

		public static DeviceOrientation DeviceOrientation
		{
			get { return Input.sDeviceOrientation; }
			set { Input.sDeviceOrientation = value; }
		}

		#endregion
	}
}
