// Stand-in for iTween (iTween, iTweenPath): not the maker's code, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One tween: a component on the tweened object, run by its Update.</summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these eleven ease types are defined, a part of iTween's list, which also has in-out,
	/// bounce, spring and punch curves.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInCubic,
		easeOutCubic,
		easeOutQuart,
		easeInSine,
		easeOutExpo,
		linear,
		easeInBack,
		easeOutBack,
		easeOutElastic
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	string mType;	// move, scale, rotate, value, color
	string mMethod;	// to, add
	Hashtable mArgs;
	float mTime = 1f;
	float mDelay;
	float mElapsed;
	float mLastRealTime;
	float mValue;
	string mEase = "OutExpo";
	LoopType mLoop = LoopType.none;
	bool mIgnoreTimeScale;
	bool mStarted;
	bool mReverse;
	bool mStopped;
	Action<float> mApply;

	#region Static API
	public static Hashtable Hash(params object[] args)
	{
		Hashtable tmpHash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			tmpHash[args[i]] = args[i + 1];
		}
		return tmpHash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "move", "to");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "scale", "to");
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Transform tmpTrans = target.transform;
		Vector3 tmpOriginal = tmpTrans.localScale;
		tmpTrans.localScale = Vec(args, "scale", tmpOriginal);
		args["scale"] = tmpOriginal;
		Launch(target, args, "scale", "to");
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "rotate", "to");
	}

	public static void RotateFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Transform tmpTrans = target.transform;
		bool tmpLocal = IsLocal(args);
		Vector3 tmpOriginal = tmpLocal ? tmpTrans.localEulerAngles : tmpTrans.eulerAngles;
		Vector3 tmpFrom = Vec(args, "rotation", tmpOriginal);
		if (tmpLocal)
		{
			tmpTrans.localEulerAngles = tmpFrom;
		}
		else
		{
			tmpTrans.eulerAngles = tmpFrom;
		}
		args["rotation"] = tmpOriginal;
		Launch(target, args, "rotate", "to");
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "rotate", "add");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, CleanArgs(args), "value", "to");
	}

	public static void ColorTo(GameObject target, Color color, float time)
	{
		Launch(target, CleanArgs(Hash("color", color, "time", time)), "color", "to");
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Launch(target, CleanArgs(Hash("alpha", alpha, "time", time)), "color", "to");
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tmpTween in target.GetComponents<iTween>())
		{
			tmpTween.Dispose();
		}
	}

	// Gizmo drawing for the editor's scene view: nothing is drawn by the stand-in host.
	public static void DrawPath(Vector3[] path, Color color)
	{
	}

	public static void DrawPath(Transform[] path, Color color)
	{
	}

	public static void DrawLine(Vector3[] line, Color color)
	{
	}
	#endregion

	#region Arguments
	/// <summary>Keys lower-cased, ints and doubles turned into floats, as iTween does.</summary>
	static Hashtable CleanArgs(Hashtable pArgs)
	{
		Hashtable tmpClean = new Hashtable(pArgs.Count);
		foreach (DictionaryEntry tmpEntry in pArgs)
		{
			object tmpValue = tmpEntry.Value;
			if (tmpValue is int || tmpValue is double)
			{
				tmpValue = Convert.ToSingle(tmpValue);
			}
			tmpClean[tmpEntry.Key.ToString().ToLower()] = tmpValue;
		}
		return tmpClean;
	}

	static bool IsLocal(Hashtable pArgs)
	{
		return pArgs.Contains("islocal") && (bool)pArgs["islocal"];
	}

	/// <summary>The vector under pKey, else pCurrent with any of "x", "y", "z" put in.</summary>
	static Vector3 Vec(Hashtable pArgs, string pKey, Vector3 pCurrent)
	{
		if (pArgs.Contains(pKey))
		{
			return (Vector3)pArgs[pKey];
		}
		if (pArgs.Contains("x"))
		{
			pCurrent.x = (float)pArgs["x"];
		}
		if (pArgs.Contains("y"))
		{
			pCurrent.y = (float)pArgs["y"];
		}
		if (pArgs.Contains("z"))
		{
			pCurrent.z = (float)pArgs["z"];
		}
		return pCurrent;
	}

	static void Launch(GameObject pTarget, Hashtable pArgs, string pType, string pMethod)
	{
		iTween tmpTween = pTarget.AddComponent<iTween>();
		tmpTween.mType = pType;
		tmpTween.mMethod = pMethod;
		tmpTween.mArgs = pArgs;
		if (pArgs.Contains("time"))
		{
			tmpTween.mTime = (float)pArgs["time"];
		}
		if (pArgs.Contains("delay"))
		{
			tmpTween.mDelay = (float)pArgs["delay"];
		}
		if (pArgs.Contains("easetype"))
		{
			string tmpName = pArgs["easetype"].ToString();
			tmpTween.mEase = tmpName.StartsWith("ease") ? tmpName.Substring(4) : tmpName;
		}
		if (pArgs.Contains("looptype"))
		{
			// The loop type must be the enum value itself. iTween also takes its name as a string,
			// but this cast throws on a string.
			tmpTween.mLoop = (LoopType)pArgs["looptype"];
		}
		tmpTween.mIgnoreTimeScale = pArgs.Contains("ignoretimescale") && (bool)pArgs["ignoretimescale"];
		tmpTween.mLastRealTime = Time.realtimeSinceStartup;
	}
	#endregion

	#region Running
	void Update()
	{
		if (mStopped)
		{
			return;
		}
		float tmpDelta = mIgnoreTimeScale ? Time.realtimeSinceStartup - mLastRealTime : Time.deltaTime;
		mLastRealTime = Time.realtimeSinceStartup;
		if (!mStarted)
		{
			mDelay -= tmpDelta;
			if (mDelay > 0f)
			{
				return;
			}
			// No onstart callback is sent here, unlike iTween, which sends it when a tween begins.
			Begin();
			mStarted = true;
			tmpDelta = 0f;
		}
		mElapsed += tmpDelta;
		if (mTime > 0f && mElapsed < mTime)
		{
			float tmpPercent = mElapsed / mTime;
			mApply(StandInEasing.Eval(mEase, mReverse ? 1f - tmpPercent : tmpPercent));
			CallBack("onupdate", mType == "value" ? (object)mValue : null);
			return;
		}
		mApply(mReverse ? 0f : 1f);
		if (mType == "value")
		{
			CallBack("onupdate", mValue);
		}
		if (mLoop == LoopType.none)
		{
			Dispose();
		}
		else
		{
			mElapsed = 0f;
			mReverse = mLoop == LoopType.pingPong && !mReverse;
		}
		CallBack("oncomplete", null);
	}

	/// <summary>Takes the start values and builds the apply step; a running tween of the same kind on the object stops.</summary>
	void Begin()
	{
		foreach (iTween tmpOther in GetComponents<iTween>())
		{
			if (tmpOther != this && tmpOther.mStarted && !tmpOther.mStopped && mType != "value" && tmpOther.mType == mType && tmpOther.mMethod == mMethod)
			{
				tmpOther.Dispose();
			}
		}
		Transform tmpTrans = transform;
		bool tmpLocal = IsLocal(mArgs);
		switch (mType)
		{
		// Only position, x, y, z, path, movetopath, islocal and speed shape the move; iTween's
		// orienttopath, looktarget and axis arguments are ignored.
		case "move":
		{
			Vector3 tmpFrom = tmpLocal ? tmpTrans.localPosition : tmpTrans.position;
			Action<Vector3> tmpSet = v =>
			{
				if (tmpLocal)
				{
					tmpTrans.localPosition = v;
				}
				else
				{
					tmpTrans.position = v;
				}
			};
			if (mArgs.Contains("path"))
			{
				List<Vector3> tmpPoints = new List<Vector3>();
				Vector3[] tmpPath = (Vector3[])mArgs["path"];
				if (tmpFrom != tmpPath[0] && (!mArgs.Contains("movetopath") || (bool)mArgs["movetopath"]))
				{
					tmpPoints.Add(tmpFrom);
				}
				tmpPoints.AddRange(tmpPath);
				float tmpLength = 0f;
				for (int i = 1; i < tmpPoints.Count; i++)
				{
					tmpLength += Vector3.Distance(tmpPoints[i - 1], tmpPoints[i]);
				}
				SpeedTime(tmpLength);
				mApply = t => tmpSet(PathPoint(tmpPoints, t));
			}
			else
			{
				Vector3 tmpTo = Vec(mArgs, "position", tmpFrom);
				SpeedTime(Vector3.Distance(tmpFrom, tmpTo));
				mApply = t => tmpSet(tmpFrom + (tmpTo - tmpFrom) * t);
			}
			break;
		}
		case "scale":
		{
			Vector3 tmpFrom = tmpTrans.localScale;
			Vector3 tmpTo = Vec(mArgs, "scale", tmpFrom);
			SpeedTime(Vector3.Distance(tmpFrom, tmpTo));
			mApply = t => tmpTrans.localScale = tmpFrom + (tmpTo - tmpFrom) * t;
			break;
		}
		case "rotate":
			if (mMethod == "add")
			{
				Vector3 tmpAmount = Vec(mArgs, "amount", Vector3.zero);
				Vector3 tmpDone = Vector3.zero;
				SpeedTime(tmpAmount.magnitude);
				mApply = t =>
				{
					tmpTrans.Rotate(tmpAmount * t - tmpDone, Space.Self);
					tmpDone = tmpAmount * t;
				};
			}
			else
			{
				Vector3 tmpFrom = tmpLocal ? tmpTrans.localEulerAngles : tmpTrans.eulerAngles;
				Vector3 tmpTo = Vec(mArgs, "rotation", tmpFrom);
				tmpTo = tmpFrom + new Vector3(Mathf.DeltaAngle(tmpFrom.x, tmpTo.x), Mathf.DeltaAngle(tmpFrom.y, tmpTo.y), Mathf.DeltaAngle(tmpFrom.z, tmpTo.z));
				SpeedTime(Vector3.Distance(tmpFrom, tmpTo));
				mApply = t =>
				{
					Vector3 tmpAngles = tmpFrom + (tmpTo - tmpFrom) * t;
					if (tmpLocal)
					{
						tmpTrans.localEulerAngles = tmpAngles;
					}
					else
					{
						tmpTrans.eulerAngles = tmpAngles;
					}
				};
			}
			break;
		case "value":
		{
			float tmpFrom = (float)mArgs["from"];
			float tmpTo = (float)mArgs["to"];
			SpeedTime(Mathf.Abs(tmpTo - tmpFrom));
			mApply = t => mValue = tmpFrom + (tmpTo - tmpFrom) * t;
			break;
		}
		case "color":
		{
			// Only the material colours of renderers under the object are tweened; iTween's colour
			// tweens also reach lights.
			Renderer[] tmpRenderers = GetComponentsInChildren<Renderer>();
			Color[] tmpFrom = new Color[tmpRenderers.Length];
			Color[] tmpTo = new Color[tmpRenderers.Length];
			for (int i = 0; i < tmpRenderers.Length; i++)
			{
				tmpFrom[i] = tmpRenderers[i].material.color;
				tmpTo[i] = mArgs.Contains("color") ? (Color)mArgs["color"] : tmpFrom[i];
				if (mArgs.Contains("alpha"))
				{
					tmpTo[i].a = (float)mArgs["alpha"];
				}
			}
			mApply = t =>
			{
				for (int i = 0; i < tmpRenderers.Length; i++)
				{
					if (tmpRenderers[i] != null)
					{
						tmpRenderers[i].material.color = tmpFrom[i] + (tmpTo[i] - tmpFrom[i]) * t;
					}
				}
			};
			break;
		}
		}
	}

	/// <summary>With "speed" given, the time is the distance over the speed.</summary>
	void SpeedTime(float pDistance)
	{
		if (mArgs.Contains("speed"))
		{
			mTime = pDistance / (float)mArgs["speed"];
		}
	}

	/// <summary>A point on the Catmull-Rom curve through the points, t from 0 to 1.</summary>
	static Vector3 PathPoint(List<Vector3> pPoints, float t)
	{
		int tmpCount = pPoints.Count - 1;
		if (tmpCount < 1)
		{
			return pPoints[0];
		}
		float tmpAt = Mathf.Clamp01(t) * tmpCount;
		int i = Mathf.Min((int)tmpAt, tmpCount - 1);
		float u = tmpAt - i;
		Vector3 a = pPoints[Mathf.Max(i - 1, 0)];
		Vector3 b = pPoints[i];
		Vector3 c = pPoints[i + 1];
		Vector3 d = pPoints[Mathf.Min(i + 2, tmpCount)];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
	}

	/// <summary>Sends the callback named under pKey to its target ("...target", else this object) with pValue or "...params".</summary>
	void CallBack(string pKey, object pValue)
	{
		if (!mArgs.Contains(pKey))
		{
			return;
		}
		GameObject tmpTarget = mArgs.Contains(pKey + "target") ? (GameObject)mArgs[pKey + "target"] : gameObject;
		object tmpParam = pValue ?? mArgs[pKey + "params"];
		if (tmpTarget == null)
		{
			return;
		}
		if (tmpParam != null)
		{
			tmpTarget.SendMessage((string)mArgs[pKey], tmpParam, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			tmpTarget.SendMessage((string)mArgs[pKey], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Dispose()
	{
		mStopped = true;
		Destroy(this);
	}
	#endregion
}

/// <summary>A named path of nodes set in the editor.</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly Dictionary<string, iTweenPath> sPaths = new Dictionary<string, iTweenPath>();

	void OnEnable()
	{
		sPaths[pathName.ToLower()] = this;
	}

	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath tmpPath;
		return sPaths.TryGetValue(requestedName.ToLower(), out tmpPath) && tmpPath != null ? tmpPath.nodes.ToArray() : null;
	}
}
