// Stand-in for the Unity engine's legacy animation (Animation, AnimationState, AnimationClip): not Unity's code; a played state runs for its clip's length over Time.time, nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		// placeholders last one second, so waits on them end
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;
		public bool legacy = true;

		public AnimationClip() { }
	}

	public sealed class AnimationState
	{
		internal Animation mOwner;
		AnimationClip mClip;
		string mName;
		float mTime, mSpeed = 1f, mLastTime;
		bool mEnabled, mWrapSet;
		WrapMode mWrapMode;
		public float weight = 1f;
		public int layer;

		internal AnimationState(Animation pOwner, AnimationClip pClip, string pName)
		{
			mOwner = pOwner;
			mClip = pClip;
			mName = pName;
		}

		internal AnimationState CopyFor(Animation pOwner)
		{
			AnimationState tCopy = new AnimationState(pOwner, mClip, mName);
			tCopy.mSpeed = mSpeed;
			tCopy.mWrapSet = mWrapSet;
			tCopy.mWrapMode = mWrapMode;
			tCopy.layer = layer;
			return tCopy;
		}

		public AnimationClip clip { get { return mClip; } }
		public string name { get { return mName; } }
		public float length { get { return mClip != null ? mClip.length : 0f; } }

		// The state's own mode if set, else the clip's, else the component's.
		public WrapMode wrapMode
		{
			get
			{
				if (mWrapSet) return mWrapMode;
				if (mClip != null && mClip.wrapMode != WrapMode.Default) return mClip.wrapMode;
				return mOwner != null ? mOwner.wrapMode : WrapMode.Default;
			}
			set { Advance(); mWrapMode = value; mWrapSet = true; }
		}

		public float speed
		{
			get { return mSpeed; }
			set { Advance(); mSpeed = value; }
		}

		public float time
		{
			get { Advance(); return mTime; }
			set { Advance(); mTime = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public bool enabled
		{
			get { Advance(); return mEnabled; }
			set { Advance(); mEnabled = value; mLastTime = Time.time; }
		}

		internal void Start()
		{
			Advance();
			if (!mEnabled)
			{
				mTime = mSpeed < 0f ? length : 0f;
			}
			else if (wrapMode == WrapMode.ClampForever && (mTime >= length || mTime <= 0f))
			{
				mTime = mSpeed < 0f ? length : 0f;
			}
			mEnabled = true;
			mLastTime = Time.time;
		}

		internal void StopAndRewind()
		{
			mEnabled = false;
			mTime = 0f;
		}

		// Brings the state up to Time.time: once/default states end at the clip's end, loops keep going.
		internal void Advance()
		{
			float tNow = Time.time;
			if (!mEnabled)
			{
				mLastTime = tNow;
				return;
			}
			bool tRunning = mOwner == null || (mOwner.enabled && mOwner.gameObject.activeInHierarchy);
			if (tRunning)
			{
				mTime += (tNow - mLastTime) * mSpeed;
			}
			mLastTime = tNow;
			WrapMode tMode = wrapMode;
			if (tMode == WrapMode.Loop || tMode == WrapMode.PingPong)
			{
				return;
			}
			if (tMode == WrapMode.ClampForever)
			{
				mTime = Mathf.Clamp(mTime, 0f, length);
				return;
			}
			if ((mSpeed >= 0f && mTime >= length) || (mSpeed < 0f && mTime <= 0f))
			{
				mEnabled = false;
				mTime = 0f;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		List<AnimationState> mStates = new List<AnimationState>();
		CopyGuard mGuard;

		// A field-by-field copy (Instantiate) gets its own stopped states.
		List<AnimationState> States
		{
			get
			{
				if (mGuard == null || !mGuard.IsFor(this))
				{
					if (mGuard != null)
					{
						List<AnimationState> tCopies = new List<AnimationState>();
						foreach (AnimationState tState in mStates)
						{
							tCopies.Add(tState.CopyFor(this));
						}
						mStates = tCopies;
					}
					mGuard = new CopyGuard(this);
				}
				if (clip != null && Find(clip.name) == null)
				{
					mStates.Add(new AnimationState(this, clip, clip.name));
				}
				return mStates;
			}
		}

		AnimationState Find(string pName)
		{
			foreach (AnimationState tState in mStates)
			{
				if (tState.name == pName)
				{
					return tState;
				}
			}
			return null;
		}

		void OnEnable()
		{
			if (playAutomatically && clip != null && !isPlaying)
			{
				Play();
			}
		}

		public AnimationState this[string pName]
		{
			get
			{
				List<AnimationState> tStates = States;
				return Find(pName);
			}
		}

		public void AddClip(AnimationClip pClip, string pNewName)
		{
			List<AnimationState> tStates = States;
			AnimationState tOld = Find(pNewName);
			if (tOld != null)
			{
				tStates.Remove(tOld);
			}
			tStates.Add(new AnimationState(this, pClip, pNewName));
			if (clip == null)
			{
				clip = pClip;
			}
		}

		public void AddClip(AnimationClip pClip, string pNewName, int pFirstFrame, int pLastFrame)
		{
			// The frame range is ignored, so the whole clip is added under the new name, where
			// Unity keeps only the frames from the first to the last given.
			AddClip(pClip, pNewName);
		}

		public AnimationClip GetClip(string pName)
		{
			AnimationState tState = this[pName];
			return tState != null ? tState.clip : null;
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState tState in States)
				{
					if (tState.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string pName)
		{
			AnimationState tState = this[pName];
			return tState != null && tState.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(PlayMode pMode)
		{
			return clip != null && Play(clip.name, pMode);
		}

		public bool Play(string pName)
		{
			return Play(pName, PlayMode.StopSameLayer);
		}

		public bool Play(string pName, PlayMode pMode)
		{
			AnimationState tTarget = this[pName];
			if (tTarget == null)
			{
				Debug.LogWarning("The animation state " + pName + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState tState in States)
			{
				if (tState != tTarget && (pMode == PlayMode.StopAll || tState.layer == tTarget.layer))
				{
					tState.StopAndRewind();
				}
			}
			tTarget.weight = 1f;
			tTarget.Start();
			return true;
		}

		/// <summary>
		/// Each CrossFade overload here is an instant Play that ignores the fade length, where
		/// Unity fades the other states out over that time (0.3 seconds by default).
		/// </summary>
		public void CrossFade(string pName)
		{
			Play(pName);
		}

		public void CrossFade(string pName, float pFadeLength)
		{
			Play(pName);
		}

		public void CrossFade(string pName, float pFadeLength, PlayMode pMode)
		{
			Play(pName, pMode);
		}

		public void Blend(string pName)
		{
			Blend(pName, 1f, 0.3f);
		}

		public void Blend(string pName, float pTargetWeight, float pFadeLength)
		{
			// The weight jumps to the target at once in this stub, where Unity moves it there over
			// the fade length.
			AnimationState tState = this[pName];
			if (tState != null)
			{
				tState.weight = pTargetWeight;
				if (!tState.enabled)
				{
					tState.Start();
				}
			}
		}

		public void Stop()
		{
			foreach (AnimationState tState in States)
			{
				tState.StopAndRewind();
			}
		}

		public void Stop(string pName)
		{
			AnimationState tState = this[pName];
			if (tState != null)
			{
				tState.StopAndRewind();
			}
		}

		public void Rewind()
		{
			foreach (AnimationState tState in States)
			{
				tState.time = 0f;
			}
		}

		public void Rewind(string pName)
		{
			AnimationState tState = this[pName];
			if (tState != null)
			{
				tState.time = 0f;
			}
		}

		// Nothing is posed in the stand-in: sampling has no effect to apply.
		public void Sample() { }
	}
}
