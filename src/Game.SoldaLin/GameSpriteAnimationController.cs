/*
 * Cycles a UISprite through a range of its atlas's sprite list, one step every mChangeDuration
 * seconds, in a coroutine started from Start. The range includes both ends and wraps around: with
 * start 2 and end 4 the sprite shows indices 2, 3, 4, 2 and so on.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Sprite动画脚本
/// </summary>
public class GameSpriteAnimationController : MonoBehaviour
{
    public int targetStartSpriteIndex;
    public int targetEndSpriteIndex;

    //内部变量
    private UIAtlas targetAtals;
    private UISprite selfUISprite;
    private float mChangeTime;
    private int selfSpriteIndex;

    public bool playOnStart = true;
    public float mChangeDuration = 0.2f;//动画时长
    public bool makePerfect = true;

    /// <summary>
    /// Checked only at the top of each loop pass; once it is true the coroutine ends and nothing
    /// here restarts it.
    /// </summary>
    public bool playStop = false;

    // Use this for initialization
    void Start()
    {
        selfUISprite = transform.GetComponent<UISprite>();
        targetAtals = selfUISprite.atlas;
        selfSpriteIndex = targetStartSpriteIndex;

        StartCoroutine(AnimationPlay());
    }

    IEnumerator AnimationPlay()
    {
        while (!playStop)
        {
            // While this is false the loop idles one frame at a time without advancing, so setting
            // it true later resumes from the current index.
            if (playOnStart)
            {
                yield return new WaitForSeconds(mChangeDuration);
                // The index refers to positions in the atlas spriteList and must stay within its
                // bounds.
                selfUISprite.spriteName = targetAtals.spriteList[selfSpriteIndex].name;
                if (makePerfect)
                {
                    selfUISprite.MakePixelPerfect();
                }
                selfSpriteIndex++;
                if (selfSpriteIndex > targetEndSpriteIndex)
                {
                    selfSpriteIndex = targetStartSpriteIndex;
                }
            }
            else
            {
                yield return null;
            }
        }
    }
}
