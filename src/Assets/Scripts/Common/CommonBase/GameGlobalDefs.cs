/*
 * Holds static helpers for sound playback, the scene character's animations and a store
 * product-info check. The static constructor caches the character root, the character transform
 * and its idle animation player from GameMainController the first time a static member declared
 * here is used. The character methods then reuse those cached references. They stop the idle
 * player, play a named clip with its optional sound, and either wait out the clip and hand control
 * back to the idle player, or leave the clip looping. The audio overloads taking a GameObject find
 * or add an AudioSource and pass it on to the overloads taking an AudioSource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;

public class GameGlobalDefs : TallenorGlobalDefs
{
    #region member variable

    /// <summary>
    /// Filled once by the static constructor. The character methods dereference mCharacterTrans and
    /// mCharacterAnimationPlayer without checking for null, so both must have been set there.
    /// </summary>
    private static Transform mCharacterRootTrans = null;
    private static Transform mCharacterTrans = null;
    private static TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer = null;

    #endregion

    #region public static method

    /// <summary>
    /// Runs once, before the first use of a static member declared in this class. It reads the
    /// controller only at that moment, so the scene character must already be assigned by then.
    /// Otherwise the fields stay null for the rest of the run, because this constructor never runs
    /// again.
    /// </summary>
    static GameGlobalDefs()
    {
        if (mCharacterRootTrans == null)
        {
            mCharacterRootTrans = GameMainController.SharedController.SceneCharacterRootTrans;
        }
        if (mCharacterTrans == null)
        {
            mCharacterTrans = GameMainController.SharedController.SceneCharacterTrans;
        }
        // The idle player is added when it is missing, so the character methods always find one as
        // long as the character transform exists.
        if ((mCharacterAnimationPlayer == null) && (mCharacterTrans != null))
        {
            mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            if (mCharacterAnimationPlayer == null)
            {
                mCharacterAnimationPlayer = mCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    #region base audio method

    // Play pObject's default audio
    public static void PlayAudioSource(GameObject pObject)
    {
        // When music is off, this returns without touching the AudioSource, so nothing starts.
        if (!TallenorGlobalDefs.Settings_MusicIsOn)
        {
            return;
        }

        if (pObject.GetComponent<AudioSource>() != null)
        {
            pObject.GetComponent<AudioSource>().Play();
        }
    }

    // Play pObject's audio
    public static void PlayAudioSource(GameObject pObject, string pAudioName, bool pLoop)
    {
        AudioSource tempAudioSource = pObject.GetComponent<AudioSource>();
        if (tempAudioSource == null)
        {
            // A newly added source has playOnAwake turned off, so it plays only through the
            // overload called below.
            tempAudioSource = pObject.AddComponent<AudioSource>();
            tempAudioSource.playOnAwake = false;
        }
        PlayAudioSource(tempAudioSource, pAudioName, pLoop);
    }

    public static void PlayAudioSource(AudioSource pAudioSource, string pAudioName, bool pLoop)
    {
        if (!TallenorGlobalDefs.Settings_MusicIsOn)
        {
            return;
        }
        if (string.IsNullOrEmpty(pAudioName))
        {
            return;
        }
        if ((pAudioSource == null) || (!pAudioSource.enabled))
        {
            return;
        }

        // The clip with this name is already on the source. If both the source and the request
        // loop, it keeps playing untouched. Otherwise the loop flag is brought in line with pLoop,
        // and execution carries on to the load below.
        if ((pAudioSource.clip != null) && (pAudioSource.clip.name == pAudioName))
        {
            if (pAudioSource.loop && pLoop)
            {
                return;
            }
            else if (pAudioSource.loop)
            {
                pAudioSource.loop = false;
            }
            else if (pLoop)
            {
                pAudioSource.loop = true;
                if (!pAudioSource.isPlaying)
                {
                    pAudioSource.Play();
                }
            }
        }

        // Loads the clip by its path under a Resources folder. A missing asset is logged, and the
        // method returns without playing.
        AudioClip tempAudioClip = (Resources.Load(pAudioName, typeof(AudioClip))) as AudioClip;
        if (tempAudioClip == null)
        {
            Debug.LogError(pAudioName + " is missed.");
            return;
        }

        // A looping sound replaces the source's clip, which lets StopAudioSource find it by name
        // later. A one-shot sound plays over whatever is there and leaves the clip unchanged.
        if (pLoop)
        {
            pAudioSource.clip = tempAudioClip;
            pAudioSource.loop = pLoop;
            pAudioSource.Play();
        }
        else
        {
            pAudioSource.PlayOneShot(tempAudioClip);
        }
    }

    // Stop pObject's default audio
    public static void StopAudioSource(GameObject pObject)
    {
        if (!TallenorGlobalDefs.Settings_MusicIsOn)
        {
            return;
        }
        if (pObject.GetComponent<AudioSource>() != null)
        {
            pObject.GetComponent<AudioSource>().Stop();
        }
    }

    // Stop pObject's audio
    public static void StopAudioSource(GameObject pObject, string pAudioName)
    {
        AudioSource tempAudioSource = pObject.GetComponent<AudioSource>();
        if (tempAudioSource == null)
        {
            return;
        }
        if (!tempAudioSource.isPlaying)
        {
            return;
        }
        StopAudioSource(tempAudioSource, pAudioName);
    }

    public static void StopAudioSource(AudioSource pAudioSource, string pAudioName)
    {
        if (pAudioSource == null)
        {
            return;
        }
        if (!pAudioSource.isPlaying)
        {
            return;
        }
        if (string.IsNullOrEmpty(pAudioName))
        {
            return;
        }

        // Stops only when the current clip carries the requested name. The asset is then unloaded
        // and the clip cleared, so the next play of that name reloads it from Resources.
        if (pAudioSource.clip.name == pAudioName)
        {
            pAudioSource.Stop();
            Resources.UnloadAsset(pAudioSource.clip);
            pAudioSource.clip = null;
        }
    }

    #endregion

    #region character method

    /// <summary>
    /// Must be started as a coroutine. If the clip is already playing, it exits at once and neither
    /// re-enables the idle player nor calls pAction. Otherwise it plays the clip, waits out its
    /// scaled length, optionally resumes the idle player, then calls pAction.
    /// </summary>
    public static IEnumerator PlayCharacterAnimationOnce(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f, bool pSwitchAnim = true, System.Action pAction = null)
    {
        // 如果当前正在播放则return
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            yield break;
        }

        // 停止挥手动画
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;

        // 设置头部动画音效
        if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

        // 播放该动作
        mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
        mCharacterTrans.gameObject.GetComponent<Animation>().Play(pAnimData.AnimName);

        // For example, a 2-second clip at pAnimSpeed 0.5 gives a wait of 4 seconds.
        float tempWaitTime = CalcAnimationClipLength(pAnimData, pAnimSpeed);
        yield return new WaitForSeconds(tempWaitTime);

        if (pSwitchAnim)
        {
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.SwitchAnimation(true);
        }

        // pAction runs whether or not the idle animation was resumed.
        if (pAction != null)
        {
            pAction();
        }
    }

    /// <summary>
    /// Loops the named clip with a crossfade. It leaves the idle player disabled, and nothing here
    /// turns it back on, so the caller has to restore it.
    /// </summary>
    public static void PlayCharacterAnimationLoop(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f)
    {
        // 如果当前正在播放则return
        if (mCharacterTrans.gameObject.GetComponent<Animation>().IsPlaying(pAnimData.AnimName))
        {
            return;
        }

        // 停止挥手动画
        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;

        // 设置头部动画音效
        if (pAnimData.AnimAudioData != null)
        {
            PlayAudioSource(mCharacterTrans.gameObject, pAnimData.AnimAudioData.AudioResourceName, pAnimData.AnimAudioData.AudioIsLoop);
        }

        // 播放该动作
        mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName).wrapMode = WrapMode.Loop;
        mCharacterTrans.GetComponent<Animation>()[pAnimData.AnimName].speed = pAnimSpeed;
        mCharacterTrans.GetComponent<Animation>().CrossFade(pAnimData.AnimName);
    }

    /// <summary>
    /// Returns the clip's playback time in seconds at the given speed, or 0 when the data is null
    /// or the character has no clip with that name. A speed of 0 gives positive infinity through
    /// float division.
    /// </summary>
    public static float CalcAnimationClipLength(TallenorRoleIdleAnimData pAnimData, float pAnimSpeed = 1.0f)
    {
        if (pAnimData == null)
        {
            return 0.0f;
        }

        AnimationClip tempAnimationClip = mCharacterTrans.GetComponent<Animation>().GetClip(pAnimData.AnimName);
        if (tempAnimationClip == null)
        {
            return 0.0f;
        }

        return tempAnimationClip.length / pAnimSpeed;
    }

    #endregion

    #region store in-app purchase method

    /// <summary>
    /// Requests product info only when it has not been updated yet, waiting on that coroutine. The
    /// callback then always receives true.
    /// </summary>
    public static IEnumerator CheckStoreLimit(System.Action<bool> pAction)
    {
        bool result = false;
        GamePluginManager tON = GamePluginManager.ShareManager;
        if (!tON.StoreProductInfoIsUpdated)
        {
            yield return ShareGlobalHelper.StartCoroutine(tON.StoreKitUpdateProductInfos());
        }
        result = true;
        if (pAction != null)
        {
            pAction(result);
        }
    }

    #endregion

    #endregion
}
