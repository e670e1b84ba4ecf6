/*
 * Shows a more-games button only when showMoreGame is set and WJUtils reports more games enabled,
 * preparing the promotion list first. Once started, the button wobbles in repeated bursts with
 * DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MoreGameButtonShake : MonoBehaviour
{
    public bool showMoreGame = true;
    void Awake()
    {
        if(showMoreGame && WJUtils.IsMoreGameEnabled())
        {
            WJUtils.InitPromote();//初始用户更多推荐游戏列表
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }

    void Start()
    {
        ShakeButton();
    }

    void ShakeButton()
    {
        int type = 1;
        float shakeAngle = 1;
        float timeAngle = 1;
        int shakeCount = 4;
        float shakeInterval = 5;
        
        // Kills any tween already using the inner sequence's id before building a new one, so
        // tweens do not pile up on this object.
        DOTween.Kill(gameObject.GetHashCode() + "PlayTipEx", false);

        var ss = DOTween.Sequence();
        ss.SetId(gameObject.GetHashCode() + "PlayTipEx");
        // Each cycle tilts +8 degrees, swings -16 and +16 degrees four times at 0.11 s per step,
        // tilts -8 degrees, then pauses 5 s. With LocalAxisAdd and angleZ 0, the steps cancel and
        // the button ends where it began.
        float angleZ = transform.localRotation.z;
        ss.Append(transform.DOLocalRotate(new Vector3(0, 0, angleZ - 16 * shakeAngle), 0.11f * timeAngle, RotateMode.LocalAxisAdd));
        ss.Append(transform.DOLocalRotate(new Vector3(0, 0, angleZ + 16 * shakeAngle), 0.11f * timeAngle, RotateMode.LocalAxisAdd));
        ss.SetLoops(shakeCount);

        var ss2 = DOTween.Sequence();
        ss2.Append(transform.DOLocalRotate(new Vector3(0, 0, angleZ + 8 * shakeAngle), 0.06f * timeAngle, RotateMode.LocalAxisAdd));
        ss2.Append(ss);
        ss2.Append(transform.DOLocalRotate(new Vector3(0, 0, angleZ - 8 * shakeAngle), 0.06f * timeAngle, RotateMode.LocalAxisAdd));
        ss2.AppendInterval(shakeInterval);
        ss2.SetId(gameObject);
        // type is fixed at 1, so the outer sequence always repeats without end (-1 loops).
        if (type == 1)
        {
            ss2.SetLoops(-1);
        }
    }
}
