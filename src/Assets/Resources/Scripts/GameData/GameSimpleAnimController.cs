/*
 * On Start, sets the playback speed of the Animation component's default clip to targetAnimSpeed.
 */
using UnityEngine;

public class GameSimpleAnimController : MonoBehaviour
{
    public float targetAnimSpeed;

    private void Start()
    {
        string firstClipName = GetComponent<Animation>().clip.name;
        GetComponent<Animation>()[firstClipName].speed = targetAnimSpeed;   // 动画播放倍率
    }
}
