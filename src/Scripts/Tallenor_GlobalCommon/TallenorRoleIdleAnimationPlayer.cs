using System.Collections.Generic;
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	/// <summary>
	/// Plays a role's idle animations one after another on the role's Animation component:
	/// the basic idle, and now and then a special pose, picked by the data's switch mode.
	/// </summary>
	[AddComponentMenu("RenreRia/Global Common/Role Idle Animation Player")]
	public class TallenorRoleIdleAnimationPlayer : MonoBehaviour
	{
		#region Member Variables

		// cross fade between two idle animations
		private const float mCrossFadeLength = 0.2f;

		private Animation mAnimation;
		private AudioSource mAudioSource;
		private string mLoopAudioName;

		private TallenorRoleIdleAnimPlayerData mPlayerData;
		private TallenorRoleIdleAnimData mCurrAnimData;
		private float mCurrAnimEndTime;
		private bool mIsStopped = true;

		// SpecialRandomDifferently: the last special played; SpecialOneByOneOnce: the next special to play
		private int mLastSpecialIndex = -1;
		private int mNextSpecialIndex = 0;

		#endregion

		#region MonoBehaviour

		void Awake()
		{
			mAnimation = GetComponent<Animation>();
		}

		void Update()
		{
			if (mIsStopped || mPlayerData == null)
			{
				return;
			}
			if (Time.time < mCurrAnimEndTime)
			{
				return;
			}
			PlayNextAnimation();
		}

		#endregion

		#region Interfaces

		/// <summary>
		/// Sets the animations to play and starts playing them.
		/// </summary>
		/// <param name="pPlayerData">The idle animations.</param>
		/// <param name="bSwitchImmediately">Leave the current animation now, not at its end.</param>
		/// <param name="bResetPlayers">Start the special animations over (the order and the ones played once).</param>
		public void UpdateAnimationDatas(TallenorRoleIdleAnimPlayerData pPlayerData, bool bSwitchImmediately = false, bool bResetPlayers = false)
		{
			if (bResetPlayers || pPlayerData != mPlayerData)
			{
				mLastSpecialIndex = -1;
				mNextSpecialIndex = 0;
			}
			mPlayerData = pPlayerData;
			SwitchAnimation(bSwitchImmediately);
		}

		/// <summary>
		/// Goes on to the next idle animation: now when pImmediately (or when none is playing), else when the current one ends.
		/// </summary>
		public void SwitchAnimation(bool pImmediately = false)
		{
			mIsStopped = false;
			if (pImmediately || mCurrAnimData == null)
			{
				PlayNextAnimation();
			}
		}

		/// <summary>
		/// Stops the idle animation (and its looping sound) until the next SwitchAnimation or UpdateAnimationDatas.
		/// </summary>
		public void StopAnimation()
		{
			mIsStopped = true;
			if (mCurrAnimData != null && mAnimation != null)
			{
				mAnimation.Stop(mCurrAnimData.AnimName);
			}
			mCurrAnimData = null;

			if (mAudioSource != null && mAudioSource.clip != null && mAudioSource.clip.name == mLoopAudioName)
			{
				mAudioSource.Stop();
				mAudioSource.loop = false;
			}
			mLoopAudioName = null;
		}

		#endregion

		#region Private Methods

		private void PlayNextAnimation()
		{
			if (mCurrAnimData != null && mPlayerData.OnAnimFinished != null)
			{
				mPlayerData.OnAnimFinished(mCurrAnimData);
			}

			mCurrAnimData = PickNextAnimData();
			if (mCurrAnimData == null)
			{
				// nothing left to play (every special played once and no basic idle)
				mIsStopped = true;
				return;
			}

			if (mAnimation == null)
			{
				mAnimation = GetComponent<Animation>();
			}
			AnimationClip tClip = mAnimation != null ? mAnimation.GetClip(mCurrAnimData.AnimName) : null;
			if (tClip == null)
			{
				Debug.LogWarning("TallenorRoleIdleAnimationPlayer: " + name + " has no animation clip " + mCurrAnimData.AnimName + ".");
				mCurrAnimData = null;
				mIsStopped = true;
				return;
			}

			mAnimation[mCurrAnimData.AnimName].speed = 1f;
			mAnimation.CrossFade(mCurrAnimData.AnimName, mCrossFadeLength);
			mCurrAnimEndTime = Time.time + tClip.length;

			PlayAnimAudio(mCurrAnimData.AnimAudioData);

			if (mPlayerData.OnAnimStarted != null)
			{
				mPlayerData.OnAnimStarted(mCurrAnimData);
			}
		}

		private TallenorRoleIdleAnimData PickNextAnimData()
		{
			TallenorRoleIdleAnimData tBasic = mPlayerData.BasicAnimData;
			List<TallenorRoleIdleAnimData> tSpecials = mPlayerData.SpecialAnimDatas;

			bool tHasSpecial = tSpecials.Count > 0;
			if (mPlayerData.SwitchMode == TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce)
			{
				tHasSpecial = mNextSpecialIndex < tSpecials.Count;
			}

			bool tWantSpecial = tBasic == null || Random.value < mPlayerData.SpecialAnimRate;
			if (!tHasSpecial || !tWantSpecial)
			{
				return tBasic;
			}

			if (mPlayerData.SwitchMode == TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce)
			{
				return tSpecials[mNextSpecialIndex++];
			}

			// a special other than the last one
			int tIndex = 0;
			if (tSpecials.Count > 1)
			{
				if (mLastSpecialIndex >= 0 && mLastSpecialIndex < tSpecials.Count)
				{
					tIndex = Random.Range(0, tSpecials.Count - 1);
					if (tIndex >= mLastSpecialIndex)
					{
						tIndex++;
					}
				}
				else
				{
					tIndex = Random.Range(0, tSpecials.Count);
				}
			}
			mLastSpecialIndex = tIndex;
			return tSpecials[tIndex];
		}

		private void PlayAnimAudio(TallenorRoleIdleAnimAudioData pAudioData)
		{
			if (pAudioData == null || string.IsNullOrEmpty(pAudioData.AudioResourceName))
			{
				return;
			}
			if (!TallenorGlobalDefs.Settings_MusicIsOn)
			{
				return;
			}

			AudioClip tClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
			if (tClip == null)
			{
				Debug.LogWarning("TallenorRoleIdleAnimationPlayer: audio " + pAudioData.AudioResourceName + " is missed.");
				return;
			}

			if (mAudioSource == null)
			{
				mAudioSource = GetComponent<AudioSource>();
				if (mAudioSource == null)
				{
					mAudioSource = gameObject.AddComponent<AudioSource>();
					mAudioSource.playOnAwake = false;
				}
			}

			if (pAudioData.AudioIsLoop)
			{
				mAudioSource.clip = tClip;
				mAudioSource.loop = true;
				mAudioSource.Play();
				mLoopAudioName = tClip.name;
			}
			else
			{
				mAudioSource.PlayOneShot(tClip);
			}
		}

		#endregion
	}
}
