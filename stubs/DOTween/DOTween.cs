// Stand-in for DOTween (DG.Tweening: DOTween, Tween, Tweener, Sequence, settings and shortcuts): not the maker's code, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>The hidden object that steps every tween each frame.</summary>
	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Step(Time.deltaTime);
		}
	}
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only six easing types exist in this stub, while DOTween offers many more.
	/// </summary>
	public enum Ease
	{
		Linear,
		InSine,
		InOutSine,
		OutQuad,
		InCubic,
		OutBack
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum RotateMode
	{
		Fast,
		LocalAxisAdd
	}

	public class DOTween
	{
		static readonly List<Tween> sTweens = new List<Tween>();
		static DOTweenComponent sDriver;

		internal static DOTweenComponent Driver
		{
			get
			{
				if (sDriver == null)
				{
					// a fresh world: tweens of the old one are gone with it
					sTweens.Clear();
					GameObject tmpObject = new GameObject("[DOTween]");
					UnityEngine.Object.DontDestroyOnLoad(tmpObject);
					sDriver = tmpObject.AddComponent<DOTweenComponent>();
				}
				return sDriver;
			}
		}

		internal static void Add(Tween pTween)
		{
			if (Driver != null)
			{
				sTweens.Add(pTween);
			}
		}

		internal static void Remove(Tween pTween)
		{
			sTweens.Remove(pTween);
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				float tmpFrom = getter().a;
				return e =>
				{
					Color tmpColor = getter();
					tmpColor.a = tmpFrom + (endValue - tmpFrom) * e;
					setter(tmpColor);
				};
			});
		}

		/// <summary>Kills the running tweens whose id or target is targetOrId, completing them first if asked.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			int tmpCount = 0;
			foreach (Tween tmpTween in sTweens.ToArray())
			{
				if (tmpTween.mActive && (Equals(tmpTween.mId, targetOrId) || Equals(tmpTween.mTarget, targetOrId)))
				{
					tmpTween.Kill(complete);
					tmpCount++;
				}
			}
			return tmpCount;
		}

		internal static void Step(float pDeltaTime)
		{
			foreach (Tween tmpTween in sTweens.ToArray())
			{
				UnityEngine.Object tmpTarget = tmpTween.mTarget as UnityEngine.Object;
				if (!tmpTween.mActive || !tmpTween.mPlaying)
				{
					continue;
				}
				if (!ReferenceEquals(tmpTarget, null) && tmpTarget == null)
				{
					tmpTween.Kill(false);
					continue;
				}
				float tmpDelta = pDeltaTime;
				if (tmpTween.mDelayDone < tmpTween.mDelay)
				{
					tmpTween.mDelayDone += tmpDelta;
					if (tmpTween.mDelayDone < tmpTween.mDelay)
					{
						continue;
					}
					tmpDelta = tmpTween.mDelayDone - tmpTween.mDelay;
				}
				try
				{
					tmpTween.Goto(tmpTween.mPosition + tmpDelta);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
					tmpTween.Kill(false);
					continue;
				}
				if (tmpTween.mComplete)
				{
					tmpTween.mPlaying = false;
					if (tmpTween.mAutoKill)
					{
						tmpTween.Kill(false);
					}
				}
			}
		}
	}

	public abstract class Tween
	{
		internal object mId;
		internal object mTarget;
		internal float mDelay;
		internal float mDelayDone;
		internal float mPosition;
		internal int mLoops = 1;
		internal int mLoopIndex;
		internal LoopType mLoopType;
		internal Ease mEase = Ease.OutQuad;
		internal bool mAutoKill = true;
		internal bool mPlaying = true;
		internal bool mActive = true;
		internal bool mComplete;
		internal TweenCallback mOnComplete;

		/// <summary>Length of one loop.</summary>
		internal abstract float Duration { get; }

		internal float FullDuration
		{
			get { return mLoops < 0 ? float.PositiveInfinity : Duration * mLoops; }
		}

		/// <summary>Sets the values for a time inside one loop.</summary>
		internal abstract void Apply(float pTime);

		internal virtual void OnNewLoop()
		{
		}

		float LoopTime(int pLoop, float pTime)
		{
			return mLoopType == LoopType.Yoyo && pLoop % 2 == 1 ? Duration - pTime : pTime;
		}

		/// <summary>Moves the tween to a time counted from its start over all loops; completes it at the end.</summary>
		internal void Goto(float pPosition)
		{
			float tmpDuration = Duration;
			mPosition = Mathf.Min(pPosition, FullDuration);
			bool tmpEnd = mPosition >= FullDuration;
			int tmpLoop = tmpDuration <= 0f ? 0 : tmpEnd ? mLoops - 1 : (int)(mPosition / tmpDuration);
			float tmpTime = tmpEnd ? tmpDuration : mPosition - tmpLoop * tmpDuration;
			while (mLoopIndex < tmpLoop)
			{
				Apply(LoopTime(mLoopIndex, tmpDuration));
				mLoopIndex++;
				OnNewLoop();
			}
			Apply(LoopTime(tmpLoop, tmpTime));
			if (tmpEnd && !mComplete)
			{
				mComplete = true;
				if (mOnComplete != null)
				{
					mOnComplete();
				}
			}
		}

		/// <summary>Back to the start, as before it ran.</summary>
		internal void Rewind()
		{
			mPosition = 0f;
			mLoopIndex = 0;
			mComplete = false;
			OnNewLoop();
		}

		internal void Kill(bool pComplete)
		{
			if (pComplete && mActive && !mComplete && mLoops >= 0)
			{
				Goto(FullDuration);
			}
			mActive = false;
			DOTween.Remove(this);
		}
	}

	public sealed class Tweener : Tween
	{
		readonly float mDuration;
		readonly Func<Action<float>> mSetup;
		Action<float> mSet;

		/// <summary>pSetup runs when the tween first plays: it reads the start values and gives the step taking the eased 0..1.</summary>
		internal Tweener(object pTarget, float pDuration, Func<Action<float>> pSetup)
		{
			mTarget = pTarget;
			mDuration = pDuration;
			mSetup = pSetup;
			DOTween.Add(this);
		}

		internal override float Duration
		{
			get { return mDuration; }
		}

		internal override void Apply(float pTime)
		{
			UnityEngine.Object tmpTarget = mTarget as UnityEngine.Object;
			if (!ReferenceEquals(tmpTarget, null) && tmpTarget == null)
			{
				return;
			}
			if (mSet == null)
			{
				mSet = mSetup();
			}
			mSet(StandInEasing.Eval(mEase.ToString(), mDuration > 0f ? pTime / mDuration : 1f));
		}
	}

	public sealed class Sequence : Tween
	{
		class Item
		{
			public float At;
			public Tween Tween;
			public TweenCallback Callback;
			public bool Fired;
		}

		readonly List<Item> mItems = new List<Item>();
		float mDuration;
		internal float mLastAt;

		internal Sequence()
		{
			DOTween.Add(this);
		}

		internal override float Duration
		{
			get { return mDuration; }
		}

		internal void Insert(float pAt, Tween pTween)
		{
			DOTween.Remove(pTween);
			if (pTween.mLoops < 0)
			{
				pTween.mLoops = 1;
			}
			mItems.Add(new Item { At = pAt, Tween = pTween });
			mDuration = Mathf.Max(mDuration, pAt + pTween.FullDuration);
		}

		internal void InsertCallback(float pAt, TweenCallback pCallback)
		{
			mItems.Add(new Item { At = pAt, Callback = pCallback });
		}

		internal void Grow(float pInterval)
		{
			mDuration += pInterval;
		}

		/// <summary>
		/// A Sequence's own ease is never used here, because its children get plain time. DOTween
		/// instead applies an ease set on a Sequence to the whole timeline.
		/// </summary>
		internal override void Apply(float pTime)
		{
			foreach (Item tmpItem in mItems)
			{
				if (tmpItem.Tween != null)
				{
					float tmpTime = pTime - tmpItem.At;
					if (tmpTime >= 0f && !(tmpItem.Tween.mComplete && tmpTime >= tmpItem.Tween.FullDuration))
					{
						tmpItem.Tween.Goto(tmpTime);
					}
				}
				else if (pTime >= tmpItem.At && !tmpItem.Fired)
				{
					tmpItem.Fired = true;
					tmpItem.Callback();
				}
			}
		}

		internal override void OnNewLoop()
		{
			for (int i = mItems.Count - 1; i >= 0; i--)
			{
				mItems[i].Fired = false;
				if (mItems[i].Tween != null)
				{
					bool tmpStarted = mItems[i].Tween.mPosition > 0f || mItems[i].Tween.mComplete;
					mItems[i].Tween.Rewind();
					if (tmpStarted && mLoopType == LoopType.Restart)
					{
						mItems[i].Tween.Apply(0f);
					}
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.mEase = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.mDelay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.mLoops = loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.mLoops = loops;
			t.mLoopType = loopType;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.mAutoKill = autoKillOnCompletion;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.mId = id;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.mOnComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.mLastAt = s.Duration;
			s.Insert(s.mLastAt, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s.mLastAt, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.Grow(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.InsertCallback(s.Duration, callback);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.mPlaying = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.mPlaying = false;
			return t;
		}

		public static YieldInstruction WaitForCompletion(this Tween t)
		{
			return DOTween.Driver.StartCoroutine(WaitRoutine(t));
		}

		static IEnumerator WaitRoutine(Tween pTween)
		{
			while (pTween.mActive && !pTween.mComplete)
			{
				yield return null;
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 tmpFrom = target.position;
				return e => target.position = tmpFrom + (endValue - tmpFrom) * e;
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 tmpFrom = target.localPosition;
				return e => target.localPosition = tmpFrom + (endValue - tmpFrom) * e;
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float tmpFrom = target.localPosition.y;
				return e =>
				{
					Vector3 tmpPosition = target.localPosition;
					tmpPosition.y = tmpFrom + (endValue - tmpFrom) * e;
					target.localPosition = tmpPosition;
				};
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 tmpFrom = target.localScale;
				return e => target.localScale = tmpFrom + (endValue - tmpFrom) * e;
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(target, duration, () =>
			{
				Quaternion tmpFrom = target.localRotation;
				if (mode == RotateMode.LocalAxisAdd)
				{
					return e => target.localRotation = tmpFrom * Quaternion.Euler(endValue * e);
				}
				Vector3 tmpAngles = target.localEulerAngles;
				Vector3 tmpBy = new Vector3(Mathf.DeltaAngle(tmpAngles.x, endValue.x), Mathf.DeltaAngle(tmpAngles.y, endValue.y), Mathf.DeltaAngle(tmpAngles.z, endValue.z));
				return e => target.localEulerAngles = tmpAngles + tmpBy * e;
			});
		}

		/// <summary>Shakes the scale around its start, vibrato times, fading to the start.</summary>
		public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			// The randomness argument is ignored in this stub, and the shake is one sine wave
			// applied equally on all three axes. DOTween shakes the scale in random directions.
			return new Tweener(target, duration, () =>
			{
				Vector3 tmpFrom = target.localScale;
				return e => target.localScale = tmpFrom + Vector3.one * (strength * Mathf.Sin(e * vibrato * Mathf.PI) * (fadeOut ? 1f - e : 1f));
			});
		}
	}
}
