// Stand-in for NGUI (NGUITools, NGUIMath, NGUIDebug, Localization, RealTime): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;
	static GameObject mSoundHost;

	public static float soundVolume { get { return mGlobalVolume; } set { mGlobalVolume = value; } }

	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

	/// <summary> Plays the clip once through an AudioSource on the UI camera (else the main or any camera). </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f) return null;
		if (mSoundHost == null || !mSoundHost.activeInHierarchy)
		{
			UICamera tHandler = UICamera.eventHandler;
			Camera tCam = tHandler != null ? tHandler.cachedCamera : Camera.main;
			if (tCam == null) tCam = Object.FindObjectOfType<Camera>();
			mSoundHost = tCam != null ? tCam.gameObject : null;
		}
		if (mSoundHost == null) return null;
		AudioSource tSource = mSoundHost.GetComponent<AudioSource>();
		if (tSource == null) tSource = mSoundHost.AddComponent<AudioSource>();
		tSource.PlayOneShot(clip, volume);
		return tSource;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int tMask = 1 << layer;
		foreach (UICamera tUICam in UICamera.list)
		{
			if (tUICam == null) continue;
			Camera tCam = tUICam.cachedCamera;
			if (tCam != null && (tCam.cullingMask & tMask) != 0) return tCam;
		}
		Camera tMain = Camera.main;
		if (tMain != null && (tMain.cullingMask & tMask) != 0) return tMain;
		foreach (Camera tCam in Object.FindObjectsOfType<Camera>())
		{
			if ((tCam.cullingMask & tMask) != 0) return tCam;
		}
		return null;
	}

	public static bool IsChild(Transform parent, Transform child)
	{
		if (parent == null || child == null) return false;
		for (; child != null; child = child.parent)
		{
			if (child == parent) return true;
		}
		return false;
	}

	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(this Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T tComp = trans.GetComponent<T>();
			if (tComp != null) return tComp;
		}
		return null;
	}

	public static GameObject AddChild(this GameObject parent) { return AddChild(parent, null); }

	/// <summary> A copy of the prefab (or a new object) under the parent, at its origin, on its layer. </summary>
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject tGo = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("New Game Object");
		if (tGo != null && parent != null)
		{
			Transform t = tGo.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			tGo.layer = parent.layer;
		}
		return tGo;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary> Frame-rate independent approach: strength per millisecond, as a spring. </summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float tStep = Mathf.Clamp01(0.001f * strength);
		float tFactor = 1f - Mathf.Pow(1f - tStep, ms);
		return Vector3.Lerp(from, to, tFactor);
	}

	/// <summary> A world point seen by one camera, put where the UI camera shows it, in relativeTo's parent space. </summary>
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		worldPos = worldCam.WorldToViewportPoint(worldPos);
		worldPos = uiCam.ViewportToWorldPoint(worldPos);
		if (relativeTo == null || relativeTo.parent == null) return worldPos;
		return relativeTo.parent.InverseTransformPoint(worldPos);
	}
}

public class NGUIDebug : MonoBehaviour
{
	static List<string> mLines = new List<string>();

	public static void Log(params object[] objs)
	{
		string tText = string.Join(", ", System.Array.ConvertAll(objs, o => o == null ? "null" : o.ToString()));
		mLines.Add(tText);
		Debug.Log(tText);
	}

	public static void Clear()
	{
		mLines.Clear();
	}
}

/// <summary> Text by key from the "Localization" text resource: one "key = value" per line, "//" comments, "\n" for new lines. </summary>
public static class Localization
{
	public delegate byte[] LoadFunction(string path);

	public static LoadFunction loadFunction;

	static Dictionary<string, string> mDictionary;
	static Dictionary<string, string> mEmpty = new Dictionary<string, string>();

	public static void Set(string languageName, Dictionary<string, string> dictionary)
	{
		mDictionary = dictionary ?? new Dictionary<string, string>();
	}

	static Dictionary<string, string> table { get { Load(); return mDictionary ?? mEmpty; } }

	public static bool Exists(string key)
	{
		return key != null && table.ContainsKey(key);
	}

	/// <summary> The text for the key; the key itself when there is none. </summary>
	public static string Get(string key)
	{
		string tValue;
		return key != null && table.TryGetValue(key, out tValue) ? tValue : key;
	}

	/// <summary> Reads the table once it can be found (a missing table is looked for again on the next call). </summary>
	static void Load()
	{
		if (mDictionary != null) return;
		string tText = null;
		byte[] tBytes = loadFunction != null ? loadFunction("Localization") : null;
		if (tBytes != null)
		{
			tText = System.Text.Encoding.UTF8.GetString(tBytes);
		}
		else
		{
			TextAsset tAsset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
			if (tAsset != null) tText = tAsset.text;
		}
		if (string.IsNullOrEmpty(tText)) return;
		mDictionary = new Dictionary<string, string>();
		foreach (string tRaw in tText.TrimStart('\uFEFF').Split('\n'))
		{
			string tLine = tRaw.Trim();
			if (tLine.Length == 0 || tLine.StartsWith("//")) continue;
			int tSplit = tLine.IndexOf('=');
			if (tSplit <= 0) continue;
			string tKey = tLine.Substring(0, tSplit).Trim();
			mDictionary[tKey] = tLine.Substring(tSplit + 1).Trim().Replace("\\n", "\n");
		}
	}
}

public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
