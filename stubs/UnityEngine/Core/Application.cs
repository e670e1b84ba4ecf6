// Stand-in for the Unity engine (Application, Resources, PlayerPrefs, SystemInfo, JsonUtility): not Unity's code, a plain host for the game's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Application
	{
		internal static int sLoadedLevel;
		internal static string sLoadedLevelName = "";

		public static RuntimePlatform platform { get { return Host.Platform; } }

		public static bool isEditor
		{
			get { return Host.Platform == RuntimePlatform.LinuxEditor || Host.Platform == RuntimePlatform.WindowsEditor || Host.Platform == RuntimePlatform.OSXEditor; }
		}

		public static bool isMobilePlatform
		{
			get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer || Host.Platform == RuntimePlatform.WP8Player; }
		}

		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return Host.InternetReachability; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// This is a fixed value here; Unity returns the version that is set in the player
		/// settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		/// <summary>
		/// This is always true here, whereas Unity reports false in edit mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		#region paths

		/// <summary>The folder holding src/Assets, found by walking up from this assembly's folder.</summary>
		internal static string RepoSrcAssets()
		{
			// CodeBase: where the assembly was built, also when a test runner shadow-copies it elsewhere
			string tmpDir = Path.GetDirectoryName(new Uri(typeof(Application).Assembly.CodeBase).LocalPath);
			// Mono's shadow copy moves CodeBase too: the app base and the working folder are tried next
			foreach (string tmpStart in new[] { tmpDir, AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(tmpStart); d != null; d = d.Parent)
				{
					string tmpCandidate = Path.Combine(Path.Combine(d.FullName, "src"), "Assets");
					if (Directory.Exists(tmpCandidate)) return tmpCandidate;
				}
			}
			return Path.Combine(tmpDir, "Assets");
		}

		static string Folder(string pEnv, string pDefault)
		{
			string tmpPath = Environment.GetEnvironmentVariable(pEnv);
			if (string.IsNullOrEmpty(tmpPath)) tmpPath = pDefault;
			Directory.CreateDirectory(tmpPath);
			return tmpPath;
		}

		public static string dataPath { get { return RepoSrcAssets(); } }

		/// <summary>PONY_PERSISTENT_DATA_PATH, else a folder under the temp dir.</summary>
		public static string persistentDataPath
		{
			get { return Folder("PONY_PERSISTENT_DATA_PATH", Path.Combine(Path.Combine(Path.GetTempPath(), "PonyCare"), "persistent")); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("PONY_TEMPORARY_CACHE_PATH", Path.Combine(Path.Combine(Path.GetTempPath(), "PonyCare"), "cache")); }
		}

		/// <summary>PONY_STREAMING_ASSETS_PATH, else src/Assets/StreamingAssets of this repository.</summary>
		public static string streamingAssetsPath
		{
			get
			{
				string tmpPath = Environment.GetEnvironmentVariable("PONY_STREAMING_ASSETS_PATH");
				return string.IsNullOrEmpty(tmpPath) ? Path.Combine(RepoSrcAssets(), "StreamingAssets") : tmpPath;
			}
		}

		#endregion

		#region levels

		public static int loadedLevel { get { return sLoadedLevel; } }
		public static string loadedLevelName { get { return sLoadedLevelName; } }
		public static bool isLoadingLevel { get { return Host.sPendingLevel != null; } }

		public static int levelCount
		{
			get { return Host.sLevels.Count == 0 ? 0 : Host.sLevels.Max(l => l.Index) + 1; }
		}

		public static void LoadLevel(int index)
		{
			RequestLevel(Host.sLevels.Find(l => l.Index == index), index.ToString());
		}

		public static void LoadLevel(string name)
		{
			RequestLevel(Host.sLevels.Find(l => l.Name == name), "'" + name + "'");
		}

		/// <summary>The level loads at the end of the frame (at once when no frame runs).</summary>
		static void RequestLevel(Host.LevelEntry pLevel, string pName)
		{
			if (pLevel == null)
			{
				Debug.LogError("Level " + pName + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.sPendingLevel = pLevel;
			if (!Host.sInFrame) Host.LoadLevelNow();
		}

		#endregion

		public static void OpenURL(string url)
		{
			// The URL is only recorded for the host; Unity opens it with the platform's default
			// handler.
			Host.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			// This only sets a flag for the host to read; Unity stops the player, and it ignores
			// the call in the editor.
			Host.QuitCalled = true;
		}

		internal static void Reset()
		{
			sLoadedLevel = 0;
			sLoadedLevelName = "";
			targetFrameRate = -1;
			runInBackground = false;
		}
	}

	public static class Resources
	{
		/// <summary>Registered prefab or asset under the path, else null.</summary>
		public static Object Load(string path)
		{
			Object tmpFound;
			if (Host.sAssets.TryGetValue(path, out tmpFound) && Object.IsAlive(tmpFound)) return tmpFound;
			return LoadTextFile(path);
		}

		/// <summary>A text file shipped in a Resources folder of the game (src/Assets/**/Resources/path.txt|.json|.bytes), as a TextAsset.</summary>
		static Object LoadTextFile(string path)
		{
			string tmpRoot = Application.RepoSrcAssets();
			if (!Directory.Exists(tmpRoot)) return null;
			foreach (string tmpDir in Directory.GetDirectories(tmpRoot, "Resources", SearchOption.AllDirectories))
			{
				foreach (string tmpExt in new[] { ".txt", ".json", ".bytes" })
				{
					string tmpFile = Path.Combine(tmpDir, path + tmpExt);
					if (File.Exists(tmpFile)) return new TextAsset(File.ReadAllText(tmpFile)) { name = Path.GetFileName(path) };
				}
			}
			return null;
		}

		/// <summary>Registered object of that type; a GameObject path nothing registered gives null;
		/// any other type gives a blank placeholder named after the path's last part (a component comes on a blank template object).</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Unity returns null when nothing is stored under the path; here a missing asset gives
			// null only for GameObject requests, abstract component types and abstract types with
			// no concrete subtype, and other types get a cached placeholder.
			if (systemTypeInstance == null || systemTypeInstance == typeof(Object)) return Load(path);
			Object tmpFound = Load(path);
			if (systemTypeInstance.IsInstanceOfType(tmpFound)) return tmpFound;
			if (tmpFound is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) return ((GameObject)tmpFound).GetComponent(systemTypeInstance);
			if (systemTypeInstance == typeof(GameObject)) return null;
			if (systemTypeInstance == typeof(TextAsset)) return tmpFound;
			string tmpKey = systemTypeInstance.FullName + "|" + path;
			string tmpName = path.Substring(path.LastIndexOf('/') + 1);
			if (Host.sPlaceholders.TryGetValue(tmpKey, out tmpFound) && Object.IsAlive(tmpFound)) return tmpFound;
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				// an asset kept as a component (an atlas...): a blank template object carrying it
				if (systemTypeInstance.IsAbstract) return null;
				bool tmpWasBuilding = Host.BuildingPrefabs;
				Host.BuildingPrefabs = true;
				tmpFound = new GameObject(tmpName).AddComponent(systemTypeInstance);
				Host.BuildingPrefabs = tmpWasBuilding;
				Host.sPlaceholders[tmpKey] = tmpFound;
				return tmpFound;
			}
			Type tmpType = systemTypeInstance;
			if (tmpType.IsAbstract)
			{
				tmpType = tmpType.Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && systemTypeInstance.IsAssignableFrom(t));
				if (tmpType == null) return null;
			}
			try
			{
				tmpFound = (Object)Activator.CreateInstance(tmpType, true);
			}
			catch (MissingMethodException)
			{
				tmpFound = (Object)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(tmpType);
				tmpFound.mInstanceId = Object.NewInstanceId();
			}
			tmpFound.name = tmpName;
			Host.sPlaceholders[tmpKey] = tmpFound;
			return tmpFound;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			// The object is only dropped from the placeholder cache, so the next Load of that path
			// and type builds a new one; Unity frees the asset's memory instead.
			foreach (KeyValuePair<string, Object> e in Host.sPlaceholders.ToArray())
			{
				if ((object)e.Value == (object)assetToUnload) Host.sPlaceholders.Remove(e.Key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded here; Unity frees assets that are no longer referenced.
			return new AsyncOperation();
		}
	}

	/// <summary>A real store: a JSON file under Application.persistentDataPath, read at first use and written on each change.</summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		static Store sStore;
		static string sPath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				string tmpPath = FilePath;
				if (sStore == null || tmpPath != sPath)
				{
					sPath = tmpPath;
					sStore = File.Exists(tmpPath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(tmpPath)) ?? new Store() : new Store();
				}
				return sStore;
			}
		}

		internal static void Reload()
		{
			sStore = null;
		}

		static void Remove(string key)
		{
			Store s = Data;
			s.Ints.Remove(key);
			s.Floats.Remove(key);
			s.Strings.Remove(key);
		}

		public static bool HasKey(string key)
		{
			Store s = Data;
			return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Data.Ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return Data.Floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Data.Strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.Ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.Floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.Strings[key] = value ?? "";
			Save();
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			sStore = new Store();
			sPath = FilePath;
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}
	}

	public static class SystemInfo
	{
		/// <summary>A stable id made from the machine name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
				{
					byte[] tmpHash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
					return BitConverter.ToString(tmpHash).Replace("-", "").ToLowerInvariant();
				}
			}
		}

		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		/// <summary>
		/// This always begins with Linux, whatever the host system is; Unity names the actual
		/// operating system.
		/// </summary>
		public static string operatingSystem { get { return "Linux " + Environment.OSVersion.Version; } }
		/// <summary>
		/// This is a fixed value here; Unity reports the device's memory in megabytes.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
	}
}

namespace UnityEngine
{
	/// <summary>JSON of an object's fields (Json.NET does the work).</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// Json.NET also writes public properties and handles dictionaries and top-level arrays,
		/// which Unity's JsonUtility skips or rejects, and it leaves out private [SerializeField]
		/// fields that Unity includes.
		/// </summary>
		static readonly JsonSerializerSettings sSettings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, sSettings);
		}

		public static object FromJson(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type, sSettings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, sSettings);
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, sSettings);
		}
	}
}
