/*
 * Syncs the firework sound to its particles: with music on, audio starts after the particle start
 * delay; otherwise the AudioSource is removed.
 */
using UnityEngine;

public class GameFireWorkController : MonoBehaviour
{

    //初始化
    void Awake()
    {
        this.GetComponent<AudioSource>().playOnAwake = false;

        //如果音乐开
        if (GameMainController.SharedController.MusicIsOn)
        {
            GetComponent<AudioSource>().PlayDelayed(GetComponent<ParticleSystem>().startDelay);
        }
        else
        {
            Destroy(GetComponent<AudioSource>());
        }
    }
}
