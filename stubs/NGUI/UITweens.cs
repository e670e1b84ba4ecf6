// Stand-in for NGUI (UITweener, TweenAlpha, TweenScale, TweenPosition, UIPlayTween, SpringPanel, AnimationOrTween): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse }
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected bool mStarted = false;
	protected float mStartTime = 0f;
	protected float mDuration = 0f;
	protected float mAmountPerDelta = 1000f;
	protected float mFactor = 0f;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public AnimationOrTween.Direction direction
	{
		get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	protected virtual void Update()
	{
		float tDelta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float tTime = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = tTime + delay;
		}
		if (tTime < mStartTime) return;

		mFactor += (duration == 0f) ? 1f : amountPerDelta * tDelta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			// While another tweener's onFinished is running, this one's is skipped; NGUI runs it
			// anyway and then restores current.
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onFinished);
				current = null;
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float tValue = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				tValue = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - tValue));
				break;
			case Method.EaseOut:
				tValue = Mathf.Sin(0.5f * Mathf.PI * tValue);
				break;
			case Method.EaseInOut:
				tValue = tValue - Mathf.Sin(tValue * 2f * Mathf.PI) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				tValue = BounceLogic(tValue);
				break;
			case Method.BounceOut:
				tValue = 1f - BounceLogic(1f - tValue);
				break;
		}
		// The eased value goes straight to OnUpdate; NGUI's UITweener also passes it through its
		// animationCurve, which this stub lacks.
		OnUpdate(tValue, isFinished);
	}

	float BounceLogic(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	public void PlayForward() { Play(true); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (amountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tComp = go.GetComponent<T>();
		if (tComp == null) tComp = go.AddComponent<T>();
		tComp.mStarted = false;
		tComp.duration = duration;
		tComp.mFactor = 0f;
		tComp.mAmountPerDelta = Mathf.Abs(tComp.amountPerDelta);
		tComp.style = Style.Once;
		tComp.enabled = true;
		return tComp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIRect tRect = GetComponent<UIRect>();
			return tRect != null ? tRect.alpha : 1f;
		}
		set
		{
			UIRect tRect = GetComponent<UIRect>();
			if (tRect != null) tRect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tComp = Begin<TweenScale>(go, duration);
		tComp.from = tComp.value;
		tComp.to = scale;
		if (duration <= 0f)
		{
			tComp.Sample(1f, true);
			tComp.enabled = false;
		}
		return tComp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
	public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected UITweener[] mTweens;
	protected int mActive = 0;

	protected virtual void OnClick()
	{
		if (enabled && trigger == AnimationOrTween.Trigger.OnClick) Play(true);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		if (trigger == AnimationOrTween.Trigger.OnHover || (trigger == AnimationOrTween.Trigger.OnHoverTrue && isOver) || (trigger == AnimationOrTween.Trigger.OnHoverFalse && !isOver))
		{
			Play(isOver);
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (trigger == AnimationOrTween.Trigger.OnPress || (trigger == AnimationOrTween.Trigger.OnPressTrue && isPressed) || (trigger == AnimationOrTween.Trigger.OnPressFalse && !isPressed))
		{
			Play(isPressed);
		}
	}

	protected virtual void Update()
	{
		if (disableWhenFinished == AnimationOrTween.DisableCondition.DoNotDisable || mTweens == null) return;
		bool tFinished = true, tProperDirection = true;
		foreach (UITweener tTween in mTweens)
		{
			if (tTween == null || tTween.tweenGroup != tweenGroup) continue;
			if (tTween.enabled)
			{
				tFinished = false;
				break;
			}
			if ((int)tTween.direction != (int)disableWhenFinished) tProperDirection = false;
		}
		if (tFinished)
		{
			if (tProperDirection) NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
			mTweens = null;
		}
	}

	public void Play(bool forward)
	{
		mActive = 0;
		GameObject tGo = (tweenTarget == null) ? gameObject : tweenTarget;
		if (!NGUITools.GetActive(tGo))
		{
			if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(tGo, true);
		}
		mTweens = includeChildren ? tGo.GetComponentsInChildren<UITweener>() : tGo.GetComponents<UITweener>();
		if (mTweens.Length == 0)
		{
			if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable) NGUITools.SetActive(tGo, false);
			return;
		}
		if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;
		foreach (UITweener tTween in mTweens)
		{
			if (tTween.tweenGroup != tweenGroup) continue;
			++mActive;
			EventDelegate.Add(tTween.onFinished, OnFinished, true);
			if (playDirection == AnimationOrTween.Direction.Toggle)
			{
				tTween.Toggle();
			}
			else
			{
				if (resetOnPlay || (resetIfDisabled && !tTween.enabled))
				{
					tTween.Play(forward);
					tTween.ResetToBeginning();
				}
				tTween.Play(forward);
			}
		}
	}

	void OnFinished()
	{
		if (--mActive == 0 && current == null)
		{
			current = this;
			EventDelegate.Execute(onFinished);
			current = null;
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		Transform tTrans = transform;
		UIPanel tPanel = GetComponent<UIPanel>();
		Vector3 tBefore = tTrans.localPosition;
		Vector3 tAfter = NGUIMath.SpringLerp(tBefore, target, strength, RealTime.deltaTime);
		bool tTrigger = false;
		if ((tAfter - target).sqrMagnitude < 0.01f)
		{
			tAfter = target;
			enabled = false;
			tTrigger = true;
		}
		tTrans.localPosition = tAfter;
		if (tPanel != null)
		{
			Vector3 tOffset = tAfter - tBefore;
			Vector2 tClip = tPanel.clipOffset;
			tClip.x -= tOffset.x;
			tClip.y -= tOffset.y;
			// NGUI's SpringPanel then also updates the UIScrollView's scrollbars; this stub does
			// not.
			tPanel.clipOffset = tClip;
		}
		if (tTrigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel tSpring = go.GetComponent<SpringPanel>();
		if (tSpring == null) tSpring = go.AddComponent<SpringPanel>();
		tSpring.target = pos;
		tSpring.strength = strength;
		tSpring.onFinished = null;
		tSpring.enabled = true;
		return tSpring;
	}
}
