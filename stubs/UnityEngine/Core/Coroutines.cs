// Stand-in for the Unity engine's coroutines and yield instructions: not Unity's code, a plain host for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A yielded object the host waits on until IsDone (WWW, AsyncOperation and other stand-ins implement it).</summary>
	internal interface IHostWaitable
	{
		bool IsDone { get; }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction, IHostWaitable
	{
		internal Func<bool> mIsDone;

		public bool isDone { get { return mIsDone == null || mIsDone(); } }
		/// <summary>
		/// Progress here is only ever 0 or 1, taken from the completion check, while Unity reports
		/// fractional progress as an operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// Only stored: setting it false holds nothing back in this stub, while in Unity a scene
		/// load set so stops short of activation until it is set true again.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// Only stored; Unity uses it to order pending asynchronous operations, which this stub
		/// does not.
		/// </summary>
		public int priority { get; set; }
		bool IHostWaitable.IsDone { get { return isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal bool mDone;
		internal int mWaitKind;
		internal float mWaitUntil;
		internal int mYieldFrame;
		internal int mYieldPhase;
		internal Func<bool> mCondition;
		internal Coroutine mNested;
		internal List<Coroutine> mWaiters = new List<Coroutine>();
	}

	/// <summary>The coroutine scheduler the frame loop drives.</summary>
	internal static class Coroutines
	{
		const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitFixed = 3, WaitChild = 4, WaitCondition = 5;
		static List<Coroutine> sRunning = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			if (pRoutine == null) return null;
			if (pOwner.mDestroyed || !pOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { mOwner = pOwner, mRoutine = pRoutine, mMethodName = pMethodName };
			sRunning.Add(c);
			Step(c);
			return c;
		}

		internal static void Clear()
		{
			sRunning.Clear();
		}

		internal static void Stop(MonoBehaviour pOwner, Predicate<Coroutine> pMatch)
		{
			foreach (Coroutine c in sRunning.ToArray())
			{
				if ((object)c.mOwner == pOwner && !c.mDone && pMatch(c)) Kill(c);
			}
		}

		static void Kill(Coroutine c)
		{
			c.mDone = true;
			sRunning.Remove(c);
			if (c.mNested != null) Kill(c.mNested);
		}

		/// <summary>Runs the coroutine until its next yield (or its end).</summary>
		static void Step(Coroutine c)
		{
			while (!c.mDone)
			{
				bool tmpMore;
				try
				{
					tmpMore = c.mRoutine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					tmpMore = false;
				}
				if (c.mDone) return;
				if (!tmpMore)
				{
					Finish(c);
					return;
				}
				if (SetWait(c, c.mRoutine.Current)) return;
			}
		}

		/// <summary>Sets what the coroutine waits on; false when it goes on at once.</summary>
		static bool SetWait(Coroutine c, object pYield)
		{
			c.mYieldFrame = Time.sFrameCount;
			c.mYieldPhase = Host.sPhase;
			c.mWaitKind = WaitFrame;
			c.mNested = null;
			if (pYield == null) return true;
			if (pYield is WaitForSeconds)
			{
				c.mWaitKind = WaitSeconds;
				c.mWaitUntil = Time.sTime + ((WaitForSeconds)pYield).mSeconds;
				return true;
			}
			if (pYield is WaitForEndOfFrame)
			{
				c.mWaitKind = WaitEndOfFrame;
				return true;
			}
			if (pYield is WaitForFixedUpdate)
			{
				c.mWaitKind = WaitFixed;
				return true;
			}
			Coroutine tmpOther = pYield as Coroutine;
			if (tmpOther != null)
			{
				if (tmpOther.mDone) return true;
				c.mWaitKind = WaitChild;
				tmpOther.mWaiters.Add(c);
				return true;
			}
			CustomYieldInstruction tmpCustom = pYield as CustomYieldInstruction;
			if (tmpCustom != null)
			{
				if (!tmpCustom.keepWaiting) return false;
				c.mWaitKind = WaitCondition;
				c.mCondition = () => !tmpCustom.keepWaiting;
				return true;
			}
			IHostWaitable tmpWaitable = pYield as IHostWaitable;
			if (tmpWaitable != null)
			{
				c.mWaitKind = WaitCondition;
				c.mCondition = () => tmpWaitable.IsDone;
				return true;
			}
			IEnumerator tmpNested = pYield as IEnumerator;
			if (tmpNested != null)
			{
				Coroutine tmpChild = new Coroutine { mOwner = c.mOwner, mRoutine = tmpNested };
				sRunning.Add(tmpChild);
				Step(tmpChild);
				if (tmpChild.mDone) return false;
				c.mWaitKind = WaitChild;
				c.mNested = tmpChild;
				tmpChild.mWaiters.Add(c);
				return true;
			}
			// Unity waits one frame for any other yielded object, but this stub uses reflection to
			// look for a bool isDone or IsDone property, a bool keepWaiting property or a bool
			// isDone field, and then waits until that reports done; an object with none of these
			// still waits one frame, as in Unity.
			Func<bool> tmpCondition = ReflectedCondition(pYield);
			if (tmpCondition != null)
			{
				c.mWaitKind = WaitCondition;
				c.mCondition = tmpCondition;
			}
			return true;
		}

		/// <summary>A yielded object with a bool isDone (or keepWaiting) member is waited on until done.</summary>
		static Func<bool> ReflectedCondition(object pYield)
		{
			const BindingFlags tmpFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo tmpDone = pYield.GetType().GetProperty("isDone", tmpFlags) ?? pYield.GetType().GetProperty("IsDone", tmpFlags);
			if (tmpDone != null && tmpDone.PropertyType == typeof(bool)) return () => (bool)tmpDone.GetValue(pYield, null);
			PropertyInfo tmpKeep = pYield.GetType().GetProperty("keepWaiting", tmpFlags);
			if (tmpKeep != null && tmpKeep.PropertyType == typeof(bool)) return () => !(bool)tmpKeep.GetValue(pYield, null);
			FieldInfo tmpField = pYield.GetType().GetField("isDone", tmpFlags);
			if (tmpField != null && tmpField.FieldType == typeof(bool)) return () => (bool)tmpField.GetValue(pYield);
			return null;
		}

		static void Finish(Coroutine c)
		{
			c.mDone = true;
			sRunning.Remove(c);
			foreach (Coroutine tmpWaiter in c.mWaiters.ToArray())
			{
				if (!tmpWaiter.mDone && tmpWaiter.mWaitKind == WaitChild) Step(tmpWaiter);
			}
			c.mWaiters.Clear();
		}

		/// <summary>Resumes the coroutines due in this phase: 1 after FixedUpdate, 3 after Update, 5 at the end of the frame.</summary>
		internal static void Resume(int pPhase)
		{
			foreach (Coroutine c in sRunning.ToArray())
			{
				if (c.mDone) continue;
				if (c.mOwner.mDestroyed)
				{
					Kill(c);
					continue;
				}
				bool tmpLater = c.mYieldFrame < Time.sFrameCount;
				bool tmpReady = false;
				try
				{
					switch (c.mWaitKind)
					{
						case WaitFrame: tmpReady = pPhase == 3 && tmpLater; break;
						case WaitSeconds: tmpReady = pPhase == 3 && tmpLater && Time.sTime >= c.mWaitUntil; break;
						case WaitCondition: tmpReady = pPhase == 3 && tmpLater && c.mCondition(); break;
						case WaitEndOfFrame: tmpReady = pPhase == 5 && (tmpLater || c.mYieldPhase < 5); break;
						case WaitFixed: tmpReady = pPhase == 1 && (tmpLater || c.mYieldPhase < 1); break;
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Kill(c);
					continue;
				}
				if (tmpReady) Step(c);
			}
		}
	}
}
