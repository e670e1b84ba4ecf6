// Stand-in for the Unity engine (Time, Debug, Input, Screen, ScriptableObject, core enums and attributes): not Unity's code, a plain host for the game's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime, sDeltaTime, sUnscaledTime, sUnscaledDeltaTime, sRealtime, sLevelLoadTime;
		internal static int sFrameCount;
		internal static float sTimeScale = 1f;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return sRealtime; } }
		public static float timeSinceLevelLoad { get { return sTime - sLevelLoadTime; } }
		public static int frameCount { get { return sFrameCount; } }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = Math.Max(0f, value); }
		}

		internal static void Advance(float pDelta)
		{
			sFrameCount++;
			sUnscaledDeltaTime = pDelta;
			sUnscaledTime += pDelta;
			sRealtime += pDelta;
			sDeltaTime = pDelta * sTimeScale;
			sTime += sDeltaTime;
		}

		internal static void Reset()
		{
			sTime = sDeltaTime = sUnscaledTime = sUnscaledDeltaTime = sRealtime = sLevelLoadTime = 0f;
			sFrameCount = 0;
			sTimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Always true in this stub; Unity gives true only in the editor and in development builds,
		/// so code that runs only when this is false never runs here.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(string pKind, object pMessage)
		{
			string tmpText = pMessage == null ? "Null" : pMessage.ToString();
			if (pKind == "Error")
			{
				Host.Errors.Add(tmpText);
				Console.Error.WriteLine("[Error] " + tmpText);
			}
			else if (!Host.Quiet)
			{
				Console.WriteLine(pKind.Length == 0 ? tmpText : "[" + pKind + "] " + tmpText);
			}
		}

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context argument is ignored by every overload that takes one; in Unity it picks the
		/// object the editor highlights when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Error", exception); }
		public static void LogException(Exception exception, Object context) { Write("Error", exception); }

		public static void Assert(bool condition)
		{
			if (!condition) Write("Error", "Assertion failed");
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) Write("Error", message);
		}

		/// <summary>
		/// Every DrawLine and DrawRay overload has an empty body and draws nothing here, while
		/// Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The device as the host sets it before a frame (see Host.SetTouches, PressKey, SetKey, MousePosition, SetMouseButton).</summary>
	public static class Input
	{
		internal static Touch[] sTouches = new Touch[0];
		internal static HashSet<KeyCode> sKeysHeld = new HashSet<KeyCode>(), sKeyTaps = new HashSet<KeyCode>(), sKeysPrev = new HashSet<KeyCode>();
		internal static bool[] sMouseHeld = new bool[3], sMouseTaps = new bool[3], sMousePrev = new bool[3];
		internal static Vector3 sMousePosition, sAcceleration;
		internal static DeviceOrientation sDeviceOrientation;

		public static int touchCount { get { return sTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Fixed at true here; Unity reports whether the device actually supports touch input.
		/// </summary>
		public static bool touchSupported { get { return true; } }
		/// <summary>The mouse; while a finger touches, the first touch (Unity simulates the mouse with touches).</summary>
		public static Vector3 mousePosition { get { return sTouches.Length > 0 ? (Vector3)sTouches[0].position : sMousePosition; } }
		public static Vector3 acceleration { get { return sAcceleration; } }
		public static DeviceOrientation deviceOrientation { get { return sDeviceOrientation; } }

		static bool Mouse(int b) { return sMouseHeld[b] || sMouseTaps[b]; }
		public static bool GetMouseButton(int button) { return Mouse(button); }
		public static bool GetMouseButtonDown(int button) { return Mouse(button) && !sMousePrev[button]; }
		public static bool GetMouseButtonUp(int button) { return !Mouse(button) && sMousePrev[button]; }

		static bool Key(KeyCode k) { return sKeysHeld.Contains(k) || sKeyTaps.Contains(k); }
		public static bool GetKey(KeyCode key) { return Key(key); }
		public static bool GetKeyDown(KeyCode key) { return Key(key) && !sKeysPrev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !Key(key) && sKeysPrev.Contains(key); }
		public static bool anyKey { get { return sKeysHeld.Count > 0 || sKeyTaps.Count > 0 || Mouse(0) || Mouse(1) || Mouse(2); } }

		internal static void EndFrame()
		{
			sKeysPrev = new HashSet<KeyCode>(sKeysHeld);
			sKeysPrev.UnionWith(sKeyTaps);
			sKeyTaps.Clear();
			for (int i = 0; i < 3; i++)
			{
				sMousePrev[i] = Mouse(i);
				sMouseTaps[i] = false;
			}
			sTouches = new Touch[0];
		}

		internal static void Reset()
		{
			sTouches = new Touch[0];
			sKeysHeld.Clear();
			sKeyTaps.Clear();
			sKeysPrev.Clear();
			sMouseHeld = new bool[3];
			sMouseTaps = new bool[3];
			sMousePrev = new bool[3];
			sMousePosition = sAcceleration = default(Vector3);
			sDeviceOrientation = DeviceOrientation.Unknown;
			multiTouchEnabled = true;
		}
	}

	public static class Screen
	{
		internal static int sWidth, sHeight;

		static Screen()
		{
			Reset();
		}

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		/// <summary>
		/// Settable in this stub, and Reset sets it to 96; in Unity dpi is read-only, comes from
		/// the device and is 0 when it cannot be determined.
		/// </summary>
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			fullScreen = fullscreen;
		}

		/// <summary>Size from PONY_SCREEN_WIDTH / PONY_SCREEN_HEIGHT, else 1024x768; tests change it with Host.SetScreenSize.</summary>
		internal static void Reset()
		{
			int w, h;
			sWidth = int.TryParse(Environment.GetEnvironmentVariable("PONY_SCREEN_WIDTH"), out w) ? w : 1024;
			sHeight = int.TryParse(Environment.GetEnvironmentVariable("PONY_SCREEN_HEIGHT"), out h) ? h : 768;
			dpi = 96f;
			orientation = sWidth >= sHeight ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			sleepTimeout = SleepTimeout.SystemSetting;
			fullScreen = true;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject tmpResult = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.CallMessage(tmpResult, "Awake");
			Host.CallMessage(tmpResult, "OnEnable");
			return tmpResult;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	#region enums

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		WP8Player = 21
	}

	public enum SystemLanguage
	{
		Arabic = 1,
		Chinese = 6,
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	/// <summary>
	/// Holds only some of Unity's key codes, with Unity's numbers; a key name that is not listed
	/// here does not compile against this stub.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Home = 278,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	#endregion

	#region attributes

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// Both constructors discard their arguments, so no menu path or order is kept; in Unity
		/// the attribute places the component in the editor's Add Component menu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	#endregion
}
