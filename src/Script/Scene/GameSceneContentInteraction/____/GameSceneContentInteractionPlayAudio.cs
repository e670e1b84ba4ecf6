/*
 * Plays a configured track through the main controller's background music channel without looping
 * when the interaction fires. A separate coroutine waits for that track to end and then brings
 * back the looping main-map music. Leaving the trigger area stops the track early if it is still
 * playing.
 */
using UnityEngine;
using System.Collections;

using TallenorPlay.AudioSystem;

/// <summary>
/// 互动：播放音频。该标签放到某个背景对象的碰撞体上。
/// 当前场景中，有人物驻留在该背景之上时，触发播放音频。
/// </summary>
public class GameSceneContentInteractionPlayAudio : GameSceneContentInteraction
{
    public string audioClipResourceName;
    public GameBgMusicContentInfo gameAudioClipResourceName;

    protected override IEnumerator ProcessInteraction ()
    {
        // An empty music name ends the interaction without touching the music that is already
        // playing.
        if (string.IsNullOrEmpty (gameAudioClipResourceName.BgMusicName)) {
            yield break;
        }

        GameMainController.SharedController.PlayBgMusic (gameAudioClipResourceName, false);

        // This runs as its own coroutine, so ProcessInteraction returns at once while the track is
        // watched.
        StartCoroutine (this.ResumeBgMusic ());

        yield break;
    }

    public override void OnTriggerAreaExit()
    {
        if (GameMainController.SharedController.BgMusicIsPlaying (gameAudioClipResourceName)) {
            GameMainController.SharedController.StopBgMusic ();
        }

        base.OnTriggerAreaExit ();
    }

    private IEnumerator ResumeBgMusic()
    {
        while (GameMainController.SharedController.BgMusicIsPlaying (gameAudioClipResourceName)) {
            yield return new WaitForEndOfFrame ();
        }

        // The main-map music is restored only when this track is still the controller's current
        // music, so music that replaced it is left alone.
        if (GameMainController.SharedController.BgMusicName == gameAudioClipResourceName) {
            GameMainController.SharedController.PlayBgMusic (GameData.SharedData.BgMusicResourceName (GameBgMusicType.MainMap), true);
        }
    }
}
