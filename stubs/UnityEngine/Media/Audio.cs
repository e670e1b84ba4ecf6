// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioListener): not Unity's code; nothing is heard, a played clip runs for its length over the frames' unscaled time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		int mSamples = 44100;
		int mFrequency = 44100;
		public int channels = 1;

		// placeholders (made by Resources) last one second, so waits on them end
		AudioClip() { }

		public static AudioClip Create(string pName, int pLengthSamples, int pChannels, int pFrequency, bool pStream)
		{
			AudioClip tClip = new AudioClip();
			tClip.name = pName;
			tClip.mSamples = pLengthSamples;
			tClip.channels = pChannels;
			tClip.mFrequency = pFrequency;
			return tClip;
		}

		public int samples { get { return mSamples; } }
		public int frequency { get { return mFrequency; } }

		// Settable here so the host side can give a clip its real length.
		public float length
		{
			get { return mFrequency > 0 ? (float)mSamples / mFrequency : 0f; }
			set { mSamples = (int)System.Math.Round(value * mFrequency); }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		bool mPlaying, mPaused;
		float mTime, mLastTime, mDelayLeft, mOneShotLeft;

		static float Now { get { return Time.realtimeSinceStartup; } }

		void OnEnable()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		void OnDisable()
		{
			Stop();
		}

		float ClipLength { get { return clip != null ? clip.length : 0f; } }

		// Brings the source up to now: a clip ends at its length unless it loops.
		void Advance()
		{
			float tNow = Now;
			float tDelta = tNow - mLastTime;
			mLastTime = tNow;
			if (mPaused || (AudioListener.pause && !ignoreListenerPause))
			{
				return;
			}
			tDelta *= Mathf.Abs(pitch);
			mOneShotLeft = Mathf.Max(0f, mOneShotLeft - tDelta);
			if (!mPlaying)
			{
				return;
			}
			if (mDelayLeft > 0f)
			{
				float tUsed = Mathf.Min(mDelayLeft, tDelta / Mathf.Max(Mathf.Abs(pitch), 0.0001f));
				mDelayLeft -= tUsed;
				tDelta -= tUsed * Mathf.Abs(pitch);
			}
			mTime += tDelta;
			float tLength = ClipLength;
			if (mTime >= tLength)
			{
				if (loop && tLength > 0f)
				{
					mTime %= tLength;
				}
				else
				{
					mPlaying = false;
					mTime = 0f;
				}
			}
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return (mPlaying && !mPaused) || (mOneShotLeft > 0f && !mPaused);
			}
		}

		public float time
		{
			get { Advance(); return mTime; }
			set { Advance(); mTime = Mathf.Clamp(value, 0f, ClipLength); }
		}

		public void Play()
		{
			Advance();
			if (mPaused && mPlaying)
			{
				mPaused = false;
				return;
			}
			mPaused = false;
			mPlaying = clip != null;
			mTime = 0f;
			mDelayLeft = 0f;
		}

		public void PlayDelayed(float pDelay)
		{
			Play();
			mDelayLeft = Mathf.Max(0f, pDelay);
		}

		public void PlayOneShot(AudioClip pClip)
		{
			PlayOneShot(pClip, 1f);
		}

		public void PlayOneShot(AudioClip pClip, float pVolumeScale)
		{
			if (pClip == null)
			{
				return;
			}
			Advance();
			mOneShotLeft = Mathf.Max(mOneShotLeft, pClip.length);
		}

		public void Stop()
		{
			Advance();
			mPlaying = false;
			mPaused = false;
			mTime = 0f;
			mDelayLeft = 0f;
			mOneShotLeft = 0f;
		}

		public void Pause()
		{
			Advance();
			mPaused = true;
		}

	}
}
