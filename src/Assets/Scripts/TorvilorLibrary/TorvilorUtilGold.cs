/*
 * Plays a coin-collect animation: AddGoldTween spawns m_coimNumber coin images from the
 * "Gold_Prefab" resource at m_fromTran's local position, then flies them one after another to
 * m_goldAddTran's on-screen spot while shrinking them, and finally destroys them all. Every coin's
 * delay and the cleanup delay come from m_coimNumber and m_tweenDur, so the cleanup must stay
 * later than the last coin's arrival.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 金币从这里移动向某一位置
/// </summary>
namespace TORVILOR
{
    public class TorvilorUtilGold : MonoBehaviour
    {
        /// <summary>
        /// 用来定位的目标
        /// </summary>
        [Header("用来定位的目标")]
        public RectTransform m_goldAddTran;

        /// <summary>
        /// 金币移动到目标的时间
        /// </summary>
        [Header("金币移动到目标的时间")]
        public float m_tweenDur = 0.5f;

        /// <summary>
        /// 生成金币数量
        /// </summary>
        [Header("生成金币数量")]
        public int m_coimNumber = 10;

        /// <summary>
        /// 金币移动到目标的Ease
        /// </summary>
        [Header("金币移动到目标的Ease")]
        public Ease m_tweenEase;

        /// <summary>
        /// coco控制金币显示的组件,每个项目可能不同
        /// </summary>
        [Header("coco控制金币显示的组件,每个项目可能不同")]
        public RectTransform m_fromTran;

        /// <summary>
        /// number : 加金币的数量
        /// </summary>
        /// <param name="number"></param>
        public void AddGoldTween(int number)
        {
            // Without a target, no coins are spawned.
            if (!m_goldAddTran)
            {
                return;
            }

            GameObject[] tGold = new GameObject[(int)m_coimNumber];

            for (int i = 0; i < (int)m_coimNumber; i++)
            {
                tGold[i] = LoadGameObject("Gold_Prefab", gameObject.transform, true);
                tGold[i].GetComponent<Image>().SetNativeSize();
                tGold[i].transform.localScale = Vector3.one * 0.8f;
                tGold[i].transform.localPosition = m_fromTran.localPosition;
            }

            var tTopGo = m_goldAddTran;
            // The target's world position goes to screen space through its own canvas camera and
            // back to world space through the coins' canvas camera, so both canvases need a
            // worldCamera.
            var tScreenPos = tTopGo.GetComponentInParent<Canvas>().worldCamera.WorldToScreenPoint(tTopGo.transform.position);
            Vector3 tWorldPos = tGold[0].GetComponentInParent<Canvas>().worldCamera.ScreenToWorldPoint(tScreenPos);

            for (int i = (int)m_coimNumber - 1; i >= 0; i--)
            {
                Sequence tSeq = DOTween.Sequence();
                // The last index starts first; with 10 coins, index 0 waits 0.25 + 9 × 0.05 = 0.7
                // s and lands at 1.2 s with the default 0.5 s flight.
                tSeq.AppendInterval(0.25f + (((int)m_coimNumber - 1) - i) * 0.05f);
                tSeq.Append(
                    tGold[i].transform.DOMove(tWorldPos, m_tweenDur).SetEase(Ease.InCubic)
                );

                tSeq.Join(
                    tGold[i].transform.DOScale(Vector3.one * 0.3f, m_tweenDur).SetEase(Ease.InCubic)
                );

                tSeq.AppendCallback(() =>
                {
                });
            }

            Sequence tSeq2 = DOTween.Sequence();
            // With 10 coins and 0.5 s this is 1.3 s, 0.1 s after the last coin lands.
            tSeq2.AppendInterval(0.3f + (int)m_coimNumber * 0.05f + m_tweenDur);
            tSeq2.AppendCallback(() =>
            {
                foreach (var item in tGold)
                {
                    Destroy(item.gameObject);
                }
            });
        }

        /// <summary>
        /// Returns null when no GameObject prefab exists under that name in Resources.
        /// </summary>
        public static GameObject LoadGameObject(string pObjName, Transform pParent, bool defaultTrans = true)
        {
            GameObject obj = Resources.Load(pObjName, typeof(GameObject)) as GameObject;
            if (obj == null)
                return null;
            GameObject go = Instantiate(obj) as GameObject;
            go.transform.SetParent(pParent);
            return go;
        }
    }
}
