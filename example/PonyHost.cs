// The Unity host's part for the example and the tests: registers the prefabs and levels, builds scene 1, steps frames and gives input.
using System;
using System.Reflection;
using RenreRia.SceneManagement;
using UnityEngine;

namespace PonyExample
{
	public static partial class PonyHost
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>The NGUI layer: seen by the UI camera only.</summary>
		public const int UiLayer = 5;

		/// <summary>Registers every prefab and level, builds scene 1 (as Unity loads it) and returns its GameMainController.</summary>
		public static GameMainController Start()
		{
			ResetStatics();
			RegisterAll();
			Host.BuildScene(MainScene.BuildSceneOne);
			return GameObject.FindObjectOfType<GameMainController>();
		}

		/// <summary>Gives the game's classes the static state of a fresh process (the singletons GameData, TallenorDressController...
		/// and every static field back to its initial value), as a new run of the program has: the tests run many "programs" in one process.
		/// A class constructor that needs the running game (GameGlobalDefs reads the controller) runs again once scene 1 has started.</summary>
		public static void ResetStatics()
		{
			foreach (Type tmpType in typeof(GameMainController).Assembly.GetTypes())
			{
				if (tmpType.ContainsGenericParameters || tmpType.Name.StartsWith("<") || Array.IndexOf(sDeferredTypes, tmpType) >= 0) continue;
				ResetType(tmpType);
			}
		}

		/// <summary>Classes whose class constructor reads the running game (touching them before scene 1 starts would break them for good).</summary>
		static readonly Type[] sDeferredTypes = { typeof(GameGlobalDefs) };

		static void ResetType(Type pType)
		{
			foreach (FieldInfo tmpField in pType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (tmpField.IsLiteral || tmpField.IsInitOnly) continue;
				tmpField.SetValue(null, tmpField.FieldType.IsValueType ? Activator.CreateInstance(tmpField.FieldType) : null);
			}
			if (pType.TypeInitializer != null) pType.TypeInitializer.Invoke(null, null);
		}

		/// <summary>Host-only: resets the deferred classes on scene 1's first frame, after GameMainController.Start (as their first use would find it).</summary>
		public class DeferredStatics : MonoBehaviour
		{
			void Start()
			{
				foreach (Type tmpType in sDeferredTypes)
				{
					ResetType(tmpType);
				}
				Destroy(gameObject);
			}
		}

		/// <summary>The program from Unity's first scene: scene 0 (the splash) is loaded on the next frame; it loads scene 1 itself.</summary>
		public static void StartAtSplash()
		{
			ResetStatics();
			RegisterAll();
			Application.LoadLevel(0);
		}

		/// <summary>Registers every area's prefabs and levels (Start does it).</summary>
		public static void RegisterAll()
		{
			MainScene.Register();
			DressScene.Register();
			FeedScene.Register();
			HospitalScene.Register();
			ShowerScene.Register();
			RaceScene.Register();
			StorePhotoScene.Register();
			CommonUi.Register();
		}

		/// <summary>A second run of the program: the engine and the SDK stand-in start fresh, the data folder (PlayerPrefs) stays.</summary>
		public static GameMainController Restart()
		{
			bool tmpQuiet = Host.Quiet;
			Host.Reset();
			Host.Quiet = tmpQuiet;
			SdkStandIn.Reset();
			return Start();
		}

		public static void Frames(int pCount)
		{
			Host.RunFrames(pCount, FrameTime);
		}

		public static void Seconds(float pSeconds)
		{
			Host.RunSeconds(pSeconds, FrameTime);
		}

		/// <summary>Steps frames until the condition holds (at most pSeconds); returns whether it held.</summary>
		public static bool Until(Func<bool> pCondition, float pSeconds = 20f)
		{
			for (float t = 0f; t < pSeconds; t += FrameTime)
			{
				if (pCondition()) return true;
				Host.RunFrame(FrameTime);
			}
			return pCondition();
		}

		/// <summary>The errors logged from exceptions (the game also logs plain debug lines as errors, e.g. "SetMusicIsOn:...").</summary>
		public static System.Collections.Generic.List<string> Exceptions()
		{
			return Host.Errors.FindAll(e => e.Contains("Exception"));
		}

		#region building

		/// <summary>A child object at the parent's origin, on the parent's layer (as Unity's editor makes one).</summary>
		public static GameObject NewChild(GameObject pParent, string pName)
		{
			GameObject tmpChild = new GameObject(pName);
			tmpChild.layer = pParent.layer;
			tmpChild.transform.SetParent(pParent.transform, false);
			return tmpChild;
		}

		/// <summary>Finds an object by name, inactive ones included, under every live scene root.</summary>
		public static GameObject Find(string pName)
		{
			foreach (Transform tmpTrans in GameObject.FindObjectsOfType<Transform>())
			{
				if (tmpTrans.parent != null) continue;
				foreach (Transform tmpChild in tmpTrans.GetComponentsInChildren<Transform>(true))
				{
					if (tmpChild.name == pName) return tmpChild.gameObject;
				}
			}
			return null;
		}

		#endregion

		#region input

		/// <summary>The camera that renders this object's layer (the deepest one): the UI camera for NGUI objects, the main camera for the 3D map.</summary>
		public static Camera CameraFor(GameObject pObj)
		{
			Camera tmpBest = null;
			foreach (Camera tmpCamera in GameObject.FindObjectsOfType<Camera>())
			{
				if (!tmpCamera.enabled || (tmpCamera.cullingMask & (1 << pObj.layer)) == 0) continue;
				if (tmpBest == null || tmpCamera.depth > tmpBest.depth) tmpBest = tmpCamera;
			}
			return tmpBest;
		}

		/// <summary>The object's position on the screen (its collider's centre when it has one), through its canvas's camera for a uGUI object.</summary>
		public static Vector2 ScreenPosition(GameObject pObj)
		{
			Collider tmpCollider = pObj.GetComponent<Collider>();
			Vector3 tmpWorld = tmpCollider != null ? tmpCollider.bounds.center : pObj.transform.position;
			Canvas tmpCanvas = pObj.GetComponentInParent<Canvas>();
			Vector3 tmpScreen = (tmpCanvas != null ? tmpCanvas.worldCamera : CameraFor(pObj)).WorldToScreenPoint(tmpWorld);
			return new Vector2(tmpScreen.x, tmpScreen.y);
		}

		/// <summary>A tap on the object through the camera that sees it: the touch begins one frame and ends the next.</summary>
		public static void Tap(GameObject pObj)
		{
			TapScreen(ScreenPosition(pObj));
		}

		/// <summary>A tap at a screen position: the touch begins one frame and ends the next.</summary>
		public static void TapScreen(Vector2 pPos)
		{
			Touches(Finger(0, pPos, TouchPhase.Began));
			Touches(Finger(0, pPos, TouchPhase.Ended));
		}

		/// <summary>One finger pressed at pFrom, moved to pTo over pFrames frames, released there.</summary>
		public static void Drag(Vector2 pFrom, Vector2 pTo, int pFrames)
		{
			Touches(Finger(0, pFrom, TouchPhase.Began));
			Vector2 tmpLast = pFrom;
			for (int i = 1; i <= pFrames; i++)
			{
				Vector2 tmpPos = Vector2.Lerp(pFrom, pTo, (float)i / pFrames);
				Touches(Finger(0, tmpPos, TouchPhase.Moved, tmpPos - tmpLast));
				tmpLast = tmpPos;
			}
			Touches(Finger(0, pTo, TouchPhase.Ended));
		}

		/// <summary>A quick flick from pFrom to pTo (three frames, fast enough for a swipe).</summary>
		public static void Swipe(Vector2 pFrom, Vector2 pTo)
		{
			Drag(pFrom, pTo, 3);
		}

		/// <summary>Two fingers on a horizontal line around pCenter moving from pStartGap apart to pEndGap apart over pFrames frames.</summary>
		public static void Pinch(Vector2 pCenter, float pStartGap, float pEndGap, int pFrames)
		{
			Vector2 tmpHalf = new Vector2(pStartGap / 2f, 0f);
			Touches(Finger(0, pCenter - tmpHalf, TouchPhase.Began), Finger(1, pCenter + tmpHalf, TouchPhase.Began));
			for (int i = 1; i <= pFrames; i++)
			{
				tmpHalf = new Vector2(Mathf.Lerp(pStartGap, pEndGap, (float)i / pFrames) / 2f, 0f);
				Touches(Finger(0, pCenter - tmpHalf, TouchPhase.Moved), Finger(1, pCenter + tmpHalf, TouchPhase.Moved));
			}
			Touches(Finger(0, pCenter - tmpHalf, TouchPhase.Ended), Finger(1, pCenter + tmpHalf, TouchPhase.Ended));
		}

		/// <summary>The device's back key (Escape) down for one frame.</summary>
		public static void Back()
		{
			Host.PressKey(KeyCode.Escape);
			Frames(1);
		}

		static Touch Finger(int pId, Vector2 pPos, TouchPhase pPhase, Vector2 pDelta = default(Vector2))
		{
			Touch tmpTouch = new Touch();
			tmpTouch.fingerId = pId;
			tmpTouch.position = pPos;
			tmpTouch.rawPosition = pPos;
			tmpTouch.deltaPosition = pDelta;
			tmpTouch.deltaTime = FrameTime;
			tmpTouch.tapCount = 1;
			tmpTouch.phase = pPhase;
			return tmpTouch;
		}

		/// <summary>These touches for one frame.</summary>
		static void Touches(params Touch[] pTouches)
		{
			Host.SetTouches(pTouches);
			Frames(1);
		}

		#endregion

		#region game steps

		/// <summary>The running controller.</summary>
		public static GameMainController Controller
		{
			get { return GameMainController.SharedController; }
		}

		/// <summary>The scene manager now running (under the controller).</summary>
		public static GameSceneManagerBase CurrentManager
		{
			get
			{
				GameMainController tmpController = Controller;
				return tmpController == null ? null : tmpController.GetComponentInChildren<GameSceneManagerBase>();
			}
		}

		/// <summary>True once the scene manager of this scene plays and the transition has finished.</summary>
		public static bool ScenePlaying(GameSceneId pSceneId)
		{
			GameSceneManagerBase tmpManager = CurrentManager;
			return Controller != null && Controller.CurrentSceneId == pSceneId && Controller.SceneSwitchTransitionFinished
				&& tmpManager != null && tmpManager.SceneId == pSceneId && StatusOf(tmpManager, "mSceneStatus") == "ScenePlay";
		}

		/// <summary>The UI button with this id under the live scene (active ones only).</summary>
		public static GameObject Button(GameButtonId pId)
		{
			foreach (GameUISpriteIDButton tmpButton in GameObject.FindObjectsOfType<GameUISpriteIDButton>())
			{
				if (tmpButton.buttonId == pId && tmpButton.gameObject.activeInHierarchy) return tmpButton.gameObject;
			}
			foreach (GameUISwitchSpriteIDButton tmpButton in GameObject.FindObjectsOfType<GameUISwitchSpriteIDButton>())
			{
				if (tmpButton.buttonId == pId && tmpButton.gameObject.activeInHierarchy) return tmpButton.gameObject;
			}
			return null;
		}

		/// <summary>The map building that leads to this scene.</summary>
		public static GameObject Building(GameSceneId pSceneId)
		{
			foreach (GameMainMapBuildingData tmpData in GameObject.FindObjectsOfType<GameMainMapBuildingData>())
			{
				if (tmpData.targetSceneId == pSceneId) return tmpData.gameObject;
			}
			return null;
		}

		/// <summary>Boot to the cover page: the main scene plays and its Start button has appeared.</summary>
		public static bool ToCover()
		{
			return Until(() => ScenePlaying(GameSceneId.Main) && MainPlayStatus == "CoverFlow", 10f);
		}

		/// <summary>From the cover page (taps Start) or back from a scene (the map comes by itself): waits until the map takes taps,
		/// closing (Later) the power-less tip or the invitation on the way.</summary>
		public static bool ToMap()
		{
			if (!Until(() => MainPlayStatus == "CoverFlow" || MainPlayStatus == "Play", 10f)) return false;
			if (MainPlayStatus == "CoverFlow" && !Controller.HaveEnteredMainScene) Tap(Button(GameButtonId.Main_Start));
			for (float t = 0f; t < 20f; t += FrameTime)
			{
				if (MainPlayStatus == "Play" && !Controller.IsPowerLessTipShow) break;
				GamePowerLessTipController tmpTip = GameObject.FindObjectOfType<GamePowerLessTipController>();
				GameObject tmpInvitation = GameObject.Find("TextureInvitation");
				if (tmpTip != null && MainPlayStatus == "None" && !iTweenRunning(tmpTip.gameObject))
				{
					Tap(ButtonUnder(tmpTip.gameObject, GameButtonId.Race_Back));
					Seconds(0.7f);
				}
				else if (tmpInvitation != null && MainPlayStatus == "None")
				{
					Tap(ButtonUnder(tmpInvitation, GameButtonId.Race_Back));
					Seconds(0.5f);
				}
				else Frames(1);
			}
			return MainPlayStatus == "Play";
		}

		/// <summary>From the cover page (or the map): Start, wait for the map, tap the scene's building, wait until that scene plays.</summary>
		public static bool EnterFromMap(GameSceneId pSceneId)
		{
			if (!ToMap()) return false;
			Tap(Building(pSceneId));
			return Until(() => ScenePlaying(pSceneId), 20f);
		}

		/// <summary>The main scene's play state (None, Play, PrepareFlow, SwitchFlow, CoverFlow), or null when another scene runs.</summary>
		public static string MainPlayStatus
		{
			get
			{
				GameMainSceneManager tmpMain = CurrentManager as GameMainSceneManager;
				return tmpMain == null ? null : StatusOf(tmpMain, "mPlayStatus");
			}
		}

		static GameObject ButtonUnder(GameObject pRoot, GameButtonId pId)
		{
			foreach (GameUISpriteIDButton tmpButton in pRoot.GetComponentsInChildren<GameUISpriteIDButton>())
			{
				if (tmpButton.buttonId == pId) return tmpButton.gameObject;
			}
			return null;
		}

		static bool iTweenRunning(GameObject pObj)
		{
			return pObj.GetComponent<iTween>() != null;
		}

		static string StatusOf(object pObj, string pField)
		{
			for (Type t = pObj.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo tmpField = t.GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (tmpField != null) return tmpField.GetValue(pObj).ToString();
			}
			return null;
		}

		#endregion
	}
}
