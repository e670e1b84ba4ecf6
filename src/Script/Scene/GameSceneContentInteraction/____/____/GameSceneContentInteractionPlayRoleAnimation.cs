/*
 * Plays a named clip on a role's Animation, with an optional paired clip on the main character.
 * While the clips run, it pauses the character's NavMeshAgent and both idle-animation players. It
 * moves and turns the character toward this trigger and may play a one-shot sound. It then polls
 * every frame until the clips end or an interrupt request arrives, and finally re-enables
 * everything it paused.
 */
using UnityEngine;
using System.Collections;

using RenreRia.GlobalCommon;

/// <summary>
/// 互动：播放动画。该标签放到某个背景对象的碰撞体上。
/// 当前场景中，有人物驻留在该背景之上时，触发播放动画。
/// </summary>
public class GameSceneContentInteractionPlayRoleAnimation : GameSceneContentInteraction
{
    public Animation roleAnim;
    public string roleAnimName;

    public bool playWithMainCharacter;
    public Animation mainCharacterAnim;
    public string mainCharacterAnimName;

    public AudioClip animAudioClip;

    protected override IEnumerator ProcessInteraction ()
    {
        // A missing Animation or clip ends the interaction before anything is paused, so there is
        // nothing to restore.
        if(roleAnim == null){
            yield break;
        }
        if (roleAnim.GetClip (roleAnimName) == null) {
            yield break;
        }

        // 关闭寻路
        UnityEngine.AI.NavMeshAgent mainCharacterAgent
        = playWithMainCharacter == true ? TallenorGlobalDefs.FindInParents<UnityEngine.AI.NavMeshAgent>(mainCharacterAnim.gameObject) : null;
        // The agent is looked up in mainCharacterAnim's parents; disabling it keeps navigation
        // from moving the character during the animation.
        if (mainCharacterAgent != null) {
            mainCharacterAgent.enabled = false;
        }
        // 暂停闲置动画播放
        TallenorRoleIdleAnimationPlayer mainCharacterAnimPlayer =
            playWithMainCharacter == true ? mainCharacterAnim.GetComponent<TallenorRoleIdleAnimationPlayer> () : null;
        if (mainCharacterAnimPlayer != null) {
            mainCharacterAnimPlayer.StopAnimation ();
            mainCharacterAnimPlayer.enabled = false;
        }
        TallenorRoleIdleAnimationPlayer animPlayer = roleAnim.GetComponent<TallenorRoleIdleAnimationPlayer> ();
        if (animPlayer != null) {
            animPlayer.StopAnimation ();
            animPlayer.enabled = false;
        }

        // 让碰撞体深度和人物处于同一个高度
        if (playWithMainCharacter) {
            // The character moves to the trigger's x and z, and its current y is added to the
            // trigger's y; with a trigger y of 0 and a character at y 2, the result is y 2.
            Vector3 pos = this.TargetTriggerPosition;
            pos.y += this.targetTrans.position.y;
            this.targetTrans.position = pos;

            // 让人物面朝碰撞体
            Vector3 eulerAngles = this.transform.eulerAngles;
            // The character's yaw is set to the trigger's yaw plus 180, passed through WrapAngle;
            // a trigger at yaw 30 gives a character yaw of 210.
            eulerAngles.y = TallenorGlobalDefs.WrapAngle (eulerAngles.y + 180);
            this.targetTrans.eulerAngles = eulerAngles;
            mainCharacterAnim.Play (mainCharacterAnimName);
        }
        roleAnim.Play (roleAnimName);
        // The sound plays only when the music setting is on and this object has an AudioSource,
        // and it plays once without looping.
        if (TallenorGlobalDefs.Settings_MusicIsOn && this.GetComponent<AudioSource> () != null) {
            this.GetComponent<AudioSource> ().clip = animAudioClip;
            this.GetComponent<AudioSource> ().loop = false;
            this.GetComponent<AudioSource> ().Play ();
        }
        // The loop keeps going while either clip is playing; the main character's clip counts only
        // when playWithMainCharacter is set.
        while (roleAnim.IsPlaying (roleAnimName)
        || (playWithMainCharacter == true && mainCharacterAnim.IsPlaying (mainCharacterAnimName))) {
            yield return new WaitForEndOfFrame ();
            // The request flag is cleared so the stop runs only once. Stopping both clips makes
            // the loop condition fail on its next check, and mIsInterrupted records that the
            // interaction was cut short.
            if (mWantInterrputed) {
                mWantInterrputed = false;
                if (playWithMainCharacter) {
                    mainCharacterAnim.Stop (mainCharacterAnimName);
                }
                roleAnim.Stop (roleAnimName);
                if (this.GetComponent<AudioSource> () != null && this.GetComponent<AudioSource> ().isPlaying) {
                    this.GetComponent<AudioSource> ().Stop ();
                }
                mIsInterrupted = true;
            }
        }

        // 恢复寻路
        if (mainCharacterAgent != null) {
            // Each paused component is re-enabled only if it was found, and each idle player is
            // then told to SwitchAnimation(true).
            mainCharacterAgent.enabled = true;
        }
        if (mainCharacterAnimPlayer != null) {
            mainCharacterAnimPlayer.enabled = true;
            mainCharacterAnimPlayer.SwitchAnimation (true);
        }
        if (animPlayer != null) {
            animPlayer.enabled = true;
            animPlayer.SwitchAnimation (true);
        }
    }
}
