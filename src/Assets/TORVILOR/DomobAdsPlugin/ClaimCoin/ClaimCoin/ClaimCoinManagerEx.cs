/*
 * Loads the ClaimCoinLEx prefab from Resources and parents it under the given canvas, or the first
 * Canvas found in the scene. It places the prefab at unit scale 20 units above the canvas origin,
 * then hands the texture, callback, count and transform to its ClaimCoinScriptEx.Show and returns
 * that component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ClaimCoinManagerEx
{
    /// <summary>
    /// 创建东西
    /// </summary>
    /// <param name="isLandscape">是否是横屏</param>
    /// <param name="coinTex">传入coin的texture</param>
    /// <param name="coinCount">数量</param>
    /// <param name="onVideoPlayed">当视频播放完毕后的回调</param>
    /// <param name="renderCanvas">父Canvas，如果为空会在场景中自动寻找</param>
    /// <param name="tran">传入Show的Transform</param>
    public static ClaimCoinScriptEx Show(bool isLandscape, Texture2D coinTex, int coinCount, Action<int> onVideoPlayed, Canvas renderCanvas = null, Transform tran=null)
    {
        if (renderCanvas == null)
        {
            renderCanvas = MonoBehaviour.FindObjectOfType<Canvas>();
        }
        GameObject obj;


        obj = MonoBehaviour.Instantiate(Resources.Load<GameObject>("ClaimCoinLEx"));

        ClaimCoinScriptEx claimGo = obj.GetComponent<ClaimCoinScriptEx>();

        // SetParent keeps the world position by default, so scale and local position are reset
        // right after.
        claimGo.transform.SetParent(renderCanvas.transform);
        claimGo.transform.localScale = Vector3.one;
        claimGo.transform.localPosition = Vector3.zero + Vector3.up * 20;

        claimGo.Show(coinTex, onVideoPlayed, coinCount,tran);
        return claimGo;
    }




}
