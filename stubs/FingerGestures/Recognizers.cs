// Stand-in for FingerGestures (gesture recognizers and finger event detectors): not the maker's code, written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using Finger = FingerGestures.Finger;

public abstract class GestureRecognizer : MonoBehaviour
{
	public bool UseSendMessage = true;
	public bool IsExclusive;
	public int RequiredFingerCount = 1;

	protected const float MoveTolerance = 10f;	// pixels

	/// <summary>The first RequiredFingerCount fingers down, or null when the finger count does not fit.</summary>
	private protected List<Finger> Touches()
	{
		List<Finger> tmpDown = FingerGestures.DownFingers;
		bool tmpFits = IsExclusive ? tmpDown.Count == RequiredFingerCount : tmpDown.Count >= RequiredFingerCount;
		return tmpFits ? tmpDown.GetRange(0, RequiredFingerCount) : null;
	}

	private protected static Vector2 Average(List<Finger> pFingers, bool pStart)
	{
		Vector2 tmpSum = Vector2.zero;
		foreach (Finger tmpFinger in pFingers)
		{
			tmpSum += pStart ? tmpFinger.StartPosition : tmpFinger.Position;
		}
		return tmpSum / pFingers.Count;
	}

	private protected static bool Moved(List<Finger> pFingers)
	{
		foreach (Finger tmpFinger in pFingers)
		{
			if ((tmpFinger.Position - tmpFinger.StartPosition).magnitude > MoveTolerance)
			{
				return true;
			}
		}
		return false;
	}
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture
{
	public delegate void GestureEventHandler(T gesture);
	public event GestureEventHandler OnGesture;

	protected abstract string MessageName { get; }

	/// <summary>
	/// Each raised gesture here is raycast from Camera.main against all colliders, and the message
	/// goes only to this recognizer's own object. In FingerGestures, the hit comes from the
	/// recognizer's ScreenRaycaster, and the message can go to a chosen target object.
	/// </summary>
	protected void Raise(T pGesture)
	{
		Camera tmpCamera = Camera.main;
		pGesture.Raycast = new ScreenRaycastData();
		if (tmpCamera != null)
		{
			Physics.Raycast(tmpCamera.ScreenPointToRay(pGesture.Position), out pGesture.Raycast.Hit3D);
		}
		if (OnGesture != null)
		{
			OnGesture(pGesture);
		}
		if (UseSendMessage)
		{
			SendMessage(MessageName, pGesture, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Discrete gestures: tracking starts when fingers touch, fails on too many fingers or on a move.</summary>
public abstract class DiscreteRecognizer<T> : GestureRecognizerTS<T> where T : Gesture
{
	protected enum State { Idle, Tracking, Failed }
	protected State mState;
	protected Vector2 mStart;
	protected Vector2 mLast;
	protected float mStartTime;

	protected virtual bool FailOnMove
	{
		get { return true; }
	}

	void Update()
	{
		List<Finger> tmpDown = FingerGestures.DownFingers;
		if (tmpDown.Count == 0)
		{
			if (mState == State.Tracking)
			{
				OnRelease();
			}
			mState = State.Idle;
			return;
		}
		List<Finger> tmpTouches = Touches();
		if (mState == State.Idle)
		{
			if (tmpTouches == null)
			{
				return;
			}
			mState = State.Tracking;
			mStart = Average(tmpTouches, true);
			mStartTime = Time.time;
		}
		if (mState != State.Tracking)
		{
			return;
		}
		if ((IsExclusive && tmpDown.Count > RequiredFingerCount) || (FailOnMove && Moved(tmpDown)))
		{
			mState = State.Failed;
			return;
		}
		if (tmpTouches != null)
		{
			mLast = Average(tmpTouches, false);
			OnHeld();
		}
	}

	protected virtual void OnHeld()
	{
	}

	protected virtual void OnRelease()
	{
	}
}

/// <summary>
/// This stub recognizes only single taps. FingerGestures' TapRecognizer can also require several
/// taps in a row through its RequiredTaps setting.
/// </summary>
public class TapRecognizer : DiscreteRecognizer<TapGesture>
{
	float mMaxDuration = 0.5f;

	protected override string MessageName
	{
		get { return "OnTap"; }
	}

	protected override void OnRelease()
	{
		if (Time.time - mStartTime > mMaxDuration)
		{
			return;
		}
		Raise(new TapGesture { Position = mLast, StartPosition = mStart });
	}
}

public class LongPressRecognizer : DiscreteRecognizer<LongPressGesture>
{
	/// <summary>
	/// The hold time is fixed at 1 second in this stub. FingerGestures' LongPressRecognizer exposes
	/// it as a settable Duration with that default.
	/// </summary>
	float mDuration = 1f;

	protected override string MessageName
	{
		get { return "OnLongPress"; }
	}

	protected override void OnHeld()
	{
		if (Time.time - mStartTime >= mDuration)
		{
			mState = State.Failed;
			Raise(new LongPressGesture { Position = mLast, StartPosition = mStart });
		}
	}
}

public class SwipeRecognizer : DiscreteRecognizer<SwipeGesture>
{
	float mMinDistance = 50f;	// pixels
	float mMinVelocity = 400f;	// pixels per second

	protected override string MessageName
	{
		get { return "OnSwipe"; }
	}

	protected override bool FailOnMove
	{
		get { return false; }
	}

	protected override void OnRelease()
	{
		Vector2 tmpMove = mLast - mStart;
		float tmpTime = Mathf.Max(Time.time - mStartTime, 0.0001f);
		if (tmpMove.magnitude < mMinDistance || tmpMove.magnitude / tmpTime < mMinVelocity)
		{
			return;
		}
		FingerGestures.SwipeDirection tmpDirection;
		// The larger axis wins, and there is no limit on how far the stroke strays from it. A
		// 45-degree stroke of (60, 60) pixels counts as Right. FingerGestures' SwipeRecognizer
		// rejects strokes that stray more than its MaxDeviation angle from a direction.
		if (Mathf.Abs(tmpMove.x) >= Mathf.Abs(tmpMove.y))
		{
			tmpDirection = tmpMove.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		}
		else
		{
			tmpDirection = tmpMove.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		}
		Raise(new SwipeGesture { Position = mLast, StartPosition = mStart, Direction = tmpDirection });
	}
}

/// <summary>Continuous gestures: Started once a measure passes its threshold, Updated every frame, Ended when the fingers no longer fit.</summary>
public abstract class ContinuousRecognizer<T> : GestureRecognizerTS<T> where T : ContinuousGesture, new()
{
	T mGesture;
	bool mTracking;

	void Update()
	{
		List<Finger> tmpTouches = Touches();
		if (mGesture != null)
		{
			mGesture.Phase = tmpTouches == null ? ContinuousGesturePhase.Ended : ContinuousGesturePhase.Updated;
			Measure(mGesture, tmpTouches);
			T tmpGesture = mGesture;
			if (tmpTouches == null)
			{
				mGesture = null;
				mTracking = false;
			}
			Raise(tmpGesture);
			return;
		}
		if (tmpTouches == null)
		{
			mTracking = false;
			return;
		}
		if (!mTracking)
		{
			mTracking = true;
			Track(tmpTouches);
			return;
		}
		if (ShouldStart(tmpTouches))
		{
			mGesture = new T { Phase = ContinuousGesturePhase.Started };
			Begin(mGesture, tmpTouches);
			Raise(mGesture);
		}
	}

	private protected abstract void Track(List<Finger> pTouches);
	private protected abstract bool ShouldStart(List<Finger> pTouches);
	private protected abstract void Begin(T pGesture, List<Finger> pTouches);
	/// <summary>Updates the gesture; pTouches is null when the gesture ends.</summary>
	private protected abstract void Measure(T pGesture, List<Finger> pTouches);
}

public class DragRecognizer : ContinuousRecognizer<DragGesture>
{
	Vector2 mStart;

	protected override string MessageName
	{
		get { return "OnDrag"; }
	}

	private protected override void Track(List<Finger> pTouches)
	{
		mStart = Average(pTouches, false);
	}

	private protected override bool ShouldStart(List<Finger> pTouches)
	{
		return (Average(pTouches, false) - mStart).magnitude > MoveTolerance;
	}

	private protected override void Begin(DragGesture pGesture, List<Finger> pTouches)
	{
		pGesture.StartPosition = mStart;
		pGesture.Position = Average(pTouches, false);
		pGesture.DeltaMove = pGesture.Position - mStart;
	}

	private protected override void Measure(DragGesture pGesture, List<Finger> pTouches)
	{
		Vector2 tmpPosition = pTouches == null ? pGesture.Position : Average(pTouches, false);
		pGesture.DeltaMove = tmpPosition - pGesture.Position;
		pGesture.Position = tmpPosition;
	}
}

public class PinchRecognizer : ContinuousRecognizer<PinchGesture>
{
	float mStartGap;
	float mGap;

	public PinchRecognizer()
	{
		RequiredFingerCount = 2;
	}

	protected override string MessageName
	{
		get { return "OnPinch"; }
	}

	static float Gap(List<Finger> pTouches)
	{
		return (pTouches[0].Position - pTouches[1].Position).magnitude;
	}

	private protected override void Track(List<Finger> pTouches)
	{
		mStartGap = Gap(pTouches);
	}

	private protected override bool ShouldStart(List<Finger> pTouches)
	{
		return Mathf.Abs(Gap(pTouches) - mStartGap) > MoveTolerance;
	}

	private protected override void Begin(PinchGesture pGesture, List<Finger> pTouches)
	{
		mGap = Gap(pTouches);
		pGesture.StartPosition = Average(pTouches, true);
		pGesture.Position = Average(pTouches, false);
		pGesture.Delta = mGap - mStartGap;
	}

	private protected override void Measure(PinchGesture pGesture, List<Finger> pTouches)
	{
		if (pTouches == null)
		{
			pGesture.Delta = 0f;
			return;
		}
		float tmpGap = Gap(pTouches);
		pGesture.Delta = tmpGap - mGap;
		pGesture.Position = Average(pTouches, false);
		mGap = tmpGap;
	}
}

#region Finger event detectors
public abstract class FingerEventDetector<T> : MonoBehaviour where T : FingerEvent
{
	public delegate void FingerEventHandler(T eventData);

	public bool UseSendMessage = true;

	protected void Raise(FingerEventHandler pHandler, string pMessage, T pEvent)
	{
		if (pHandler != null)
		{
			pHandler(pEvent);
		}
		if (UseSendMessage)
		{
			SendMessage(pMessage, pEvent, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class FingerDownDetector : FingerEventDetector<FingerDownEvent>
{
	public event FingerEventHandler OnFingerDown;

	void Update()
	{
		foreach (Finger tmpFinger in FingerGestures.AllFingers)
		{
			if (tmpFinger.IsDown && !tmpFinger.WasDown)
			{
				Raise(OnFingerDown, "OnFingerDown", new FingerDownEvent { Position = tmpFinger.Position });
			}
		}
	}
}

public class FingerUpDetector : FingerEventDetector<FingerUpEvent>
{
	public event FingerEventHandler OnFingerUp;

	void Update()
	{
		foreach (Finger tmpFinger in FingerGestures.AllFingers)
		{
			if (!tmpFinger.IsDown && tmpFinger.WasDown)
			{
				Raise(OnFingerUp, "OnFingerUp", new FingerUpEvent { Position = tmpFinger.Position });
			}
		}
	}
}

public class FingerMotionDetector : FingerEventDetector<FingerMotionEvent>
{
	public event FingerEventHandler OnFingerMove;
	public event FingerEventHandler OnFingerStationary;

	// per finger: 0 none, 1 moving, 2 stationary
	readonly int[] mStates = new int[10];

	void Update()
	{
		Finger[] tmpFingers = FingerGestures.AllFingers;
		for (int i = 0; i < tmpFingers.Length && i < mStates.Length; i++)
		{
			Finger tmpFinger = tmpFingers[i];
			int tmpState = !tmpFinger.IsDown ? 0 : (tmpFinger.WasDown && tmpFinger.Position != tmpFinger.PreviousPosition) ? 1 : 2;
			if (mStates[i] != 0 && mStates[i] != tmpState)
			{
				Send(mStates[i], FingerMotionPhase.Ended, tmpFinger);
			}
			if (tmpState != 0 && mStates[i] != tmpState)
			{
				Send(tmpState, FingerMotionPhase.Started, tmpFinger);
			}
			if (tmpState != 0)
			{
				Send(tmpState, FingerMotionPhase.Updated, tmpFinger);
			}
			mStates[i] = tmpState;
		}
	}

	void Send(int pState, FingerMotionPhase pPhase, Finger pFinger)
	{
		FingerMotionEvent tmpEvent = new FingerMotionEvent { Position = pFinger.Position, Phase = pPhase };
		if (pState == 1)
		{
			Raise(OnFingerMove, "OnFingerMove", tmpEvent);
		}
		else
		{
			Raise(OnFingerStationary, "OnFingerStationary", tmpEvent);
		}
	}
}
#endregion
