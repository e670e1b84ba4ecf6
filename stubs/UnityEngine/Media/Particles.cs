// Stand-in for the Unity engine's ParticleSystem: not Unity's code; particles are emitted, aged and ended over Time.time, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float remainingLifetime;
			public float startLifetime;
			public float size;
			public Color32 color;
		}

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public int maxParticles = 1000;
		List<Particle> mParticles = new List<Particle>();
		CopyGuard mGuard;
		bool mPlaying, mPaused, mEmitting;
		float mTime, mLastTime, mEmitDebt;

		void OnEnable()
		{
			if (playOnAwake)
			{
				Play(false);
			}
		}

		List<Particle> Particles
		{
			get
			{
				if (mGuard == null || !mGuard.IsFor(this))
				{
					mParticles = new List<Particle>(mParticles);
					mGuard = new CopyGuard(this);
				}
				return mParticles;
			}
		}

		// Brings the system up to Time.time: emits while within its duration (or looping), ages and ends particles.
		void Advance()
		{
			float tNow = Time.time;
			float tDelta = tNow - mLastTime;
			mLastTime = tNow;
			List<Particle> tParticles = Particles;
			if (mPaused || tDelta <= 0f)
			{
				return;
			}
			for (int i = tParticles.Count - 1; i >= 0; i--)
			{
				Particle p = tParticles[i];
				p.remainingLifetime -= tDelta;
				p.position += p.velocity * tDelta;
				if (p.remainingLifetime <= 0f)
				{
					tParticles.RemoveAt(i);
				}
				else
				{
					tParticles[i] = p;
				}
			}
			if (!mPlaying)
			{
				return;
			}
			float tBefore = mTime;
			mTime += tDelta;
			if (mEmitting)
			{
				float tFrom = Mathf.Max(tBefore, startDelay);
				float tTo = loop ? mTime : Mathf.Min(mTime, startDelay + duration);
				if (tTo > tFrom)
				{
					mEmitDebt += (tTo - tFrom) * emissionRate;
					int tCount = (int)mEmitDebt;
					mEmitDebt -= tCount;
					int tFirst = tParticles.Count;
					Emit(tCount);
					// what the window emitted has lived since the window closed (a non-looping system queried late), as in Unity
					for (int i = tParticles.Count - 1; i >= tFirst && mTime > tTo; i--)
					{
						Particle p = tParticles[i];
						p.remainingLifetime -= mTime - tTo;
						if (p.remainingLifetime <= 0f) tParticles.RemoveAt(i);
						else tParticles[i] = p;
					}
				}
				if (!loop && mTime >= startDelay + duration)
				{
					mEmitting = false;
				}
			}
			if (!mEmitting && tParticles.Count == 0)
			{
				mPlaying = false;
			}
		}

		public void Emit(int pCount)
		{
			List<Particle> tParticles = Particles;
			// Every particle starts at the transform's position and moves straight along its up
			// axis with exactly the start values, unlike Unity, whose shape module spreads the
			// start positions and directions.
			for (int i = 0; i < pCount && tParticles.Count < maxParticles; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.velocity = transform.up * startSpeed;
				p.startLifetime = p.remainingLifetime = startLifetime;
				p.size = startSize;
				p.color = startColor;
				tParticles.Add(p);
			}
		}

		public bool isPlaying { get { Advance(); return mPlaying && !mPaused; } }
		public bool isStopped { get { Advance(); return !mPlaying && mParticles.Count == 0; } }
		public float time { get { Advance(); return mTime; } }
		public int particleCount { get { Advance(); return mParticles.Count; } }

		ParticleSystem[] Systems(bool pWithChildren)
		{
			return pWithChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool pWithChildren)
		{
			foreach (ParticleSystem tSystem in Systems(pWithChildren))
			{
				tSystem.Advance();
				if (!tSystem.mPlaying || !tSystem.mEmitting)
				{
					tSystem.mTime = 0f;
					tSystem.mEmitDebt = 0f;
				}
				tSystem.mPlaying = tSystem.mEmitting = true;
				tSystem.mPaused = false;
			}
		}

		public void Stop() { Stop(true); }

		// Emission stops; the living particles go on until their lifetime ends.
		public void Stop(bool pWithChildren)
		{
			foreach (ParticleSystem tSystem in Systems(pWithChildren))
			{
				tSystem.Advance();
				tSystem.mPlaying = tSystem.mEmitting = false;
				tSystem.mPaused = false;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool pWithChildren)
		{
			foreach (ParticleSystem tSystem in Systems(pWithChildren))
			{
				tSystem.Advance();
				tSystem.mPaused = true;
			}
		}

		public void Clear() { Clear(true); }

		public void Clear(bool pWithChildren)
		{
			foreach (ParticleSystem tSystem in Systems(pWithChildren))
			{
				tSystem.Particles.Clear();
			}
		}

		public int GetParticles(Particle[] pParticles)
		{
			Advance();
			int tCount = Mathf.Min(pParticles.Length, mParticles.Count);
			mParticles.CopyTo(0, pParticles, 0, tCount);
			return tCount;
		}

		public void SetParticles(Particle[] pParticles, int pSize)
		{
			Advance();
			List<Particle> tParticles = Particles;
			tParticles.Clear();
			for (int i = 0; i < pSize && i < pParticles.Length; i++)
			{
				tParticles.Add(pParticles[i]);
			}
		}
	}
}
