/*
 * Makes an object breathe by scaling it back and forth between two multiples of its own starting
 * scale with DOTween. Awake records that scale, Start chooses the effect from m_effectType, and
 * PlayRespiratory01 builds a grow-then-shrink sequence that starts itself again when it ends.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 控制特效 反复的放大缩小
/// </summary>
namespace TORVILOR
{
    public class TorvilorEffectRespiratory : MonoBehaviour
    {
        // 当前特效类型
        public enum EffectType
        {
            Respiratory01 = 1, //呼吸效果
        }

        // 当前特效类型
        public EffectType m_effectType = EffectType.Respiratory01;

        //最小放大倍率
        public float m_minScale = 0.95f;

        //最大放大倍率
        public float m_maxScale = 1.05f;

        //开始的Scale
        protected Vector3 m_startScale = Vector3.one;

        void Awake()
        {
            // Read in Awake so the pulse is relative to the authored size: a start scale of 2 with
            // the defaults swings between 1.9 and 2.1.
            m_startScale = transform.localScale;
        }

        // Use this for initialization
        void Start()
        {
            switch (m_effectType)
            {
                case EffectType.Respiratory01:
                    PlayRespiratory01();
                    break;
            }
        }

        //播放第一种呼吸特效
        public void PlayRespiratory01()
        {
            DOTween.Kill(gameObject);

            Vector3 tMinSc = m_startScale * m_minScale;
            Vector3 tMaxSc = m_startScale * m_maxScale;
            transform.localScale = tMinSc;

            // Each half lasts 1.5 seconds, so one full breath takes 3 seconds.
            float tTotalTweenDur = 1.5f;
            var tm1 = transform.DOScale(tMaxSc, tTotalTweenDur).SetEase(Ease.InOutSine);
            var tm2 = transform.DOScale(tMinSc, tTotalTweenDur).SetEase(Ease.InOutSine);
            Sequence tSeq = DOTween.Sequence();
            tSeq.Append(tm1);
            tSeq.Append(tm2);
            tSeq.OnComplete(() =>
            {
                PlayRespiratory01();
            });
        }
    }
}
