/*
 * Moves a UI element out of the way of a banner ad, and for panels also resizes it, in response to
 * pushes from the BannerAdsObjControl found in the scene. It registers in OnEnable and Start and
 * unregisters in OnDisable and OnDestroy. Start records the resting local position, plus the size
 * delta for panels, and every move is measured from that baseline with a DOTween keyed to this
 * GameObject.
 */
using DG.Tweening;
using UnityEngine;
using static TorvilorCommon;

public class BannerAdsObject : MonoBehaviour
{

    public enum ObjectType
    { SideObject, PanelObject };
    [System.Serializable]
    public class SelfDefLength {
        public bool useSelfDef = false;
        public float len = 110f;
    }

    public ObjectType m_objectType = ObjectType.SideObject;
    public bool m_openControl = true;
    public AdsPosition m_adsPosition = AdsPosition.Bottom;
    public Vector2 m_bannerSize = Vector2.zero;
    public bool m_visble = false;
    /// <summary>
    /// When useSelfDef is set, len replaces the banner height as the shift distance; the default is
    /// 110.
    /// </summary>
    public SelfDefLength m_selfDefLen;

    public Vector3 m_startPos = Vector3.zero;

    public Vector2 m_startSizeDelta = Vector2.zero;

    public Ease m_ease = Ease.Linear;
    public float m_tweenDuration = 0.25f;
    protected BannerAdsObjControl m_control;
    public BannerAdsObjControl BannerControl {
        get {
            if (!m_control)
            {
                // The scene search repeats on each access only while no controller has been found;
                // once one is found it is cached.
                m_control = FindObjectOfType<BannerAdsObjControl>();
            }
            return m_control;
        }
    }

    public void Awake()
    {
    }

    public void Start()
    {
        m_startPos = transform.localPosition;
        if (m_objectType == ObjectType.PanelObject)
        {
            m_startSizeDelta = GetComponent<RectTransform>().sizeDelta;
        }
        if (BannerControl)
        {
            BannerControl.AddObject(this);
        }
    }

    /// <summary>
    /// 根据控制器推送过来的广告信息进行系统的相应的更新处理。
    /// </summary>
    public void AdsStatusChange(bool visible, Vector2 bannerSize) {
        if (!m_openControl)
            return;

        // An object whose m_adsPosition differs from the ad's last position is treated as hidden;
        // otherwise it follows visible. For example, with the ad at Top and this object set to
        // Bottom, every push sends it back to its start position.
        bool tempVisable = visible;
        AdsPosition pos = GetAdsLastPos();
        if (m_visble != visible)
        {
            if (m_adsPosition != pos)
            {
                tempVisable = false;
            }
            else {
                tempVisable = visible;
            }
        }
        else
        {
            if (m_adsPosition != pos)
            {
                tempVisable = false;
            }
        }

        if (m_objectType == ObjectType.SideObject)
        {
            VisbleForSideObject(tempVisable, bannerSize);
        }
        else
        {
            VisbleForPanel(tempVisable, bannerSize);
        }
    }

    /// <summary>
    /// 针对sideobject的广告状态更新
    /// </summary>
    public void VisbleForSideObject(bool visible, Vector2 bannerSize)
    {
        // Side objects ignore pushes that do not change their state, so the periodic forced push
        // does not restart the tween.
        if (visible == m_visble)
        {
            return;
        }
        m_visble = visible;

        // Kills tweens whose id is this GameObject, matching SetId below, so a new move replaces
        // one already in progress.
        DOTween.Kill(gameObject);
        float changeY = bannerSize.y;
        if (m_selfDefLen != null && m_selfDefLen.useSelfDef)
        {
            changeY = m_selfDefLen.len;
        }
        // Example: a banner height of 100 at Bottom gives changeY -100 and a target 100 below the
        // start; at Top the target is 100 above.
        if (m_adsPosition == AdsPosition.Bottom)
        {
            changeY *= -1;
        }
        Vector3 NewTargetPos = m_startPos;
        NewTargetPos.y = NewTargetPos.y + changeY;

        if (visible)
        {
            transform.DOLocalMoveY(NewTargetPos.y, m_tweenDuration).SetEase(m_ease).SetId(gameObject);
        }
        else
        {
            transform.DOLocalMoveY(m_startPos.y, m_tweenDuration).SetEase(m_ease).SetId(gameObject);
        }
    }

    /// <summary>
    /// 针对panel的广告信息更新，需要考虑panel大小的变化
    /// </summary>
    public void VisbleForPanel(bool visible, Vector2 bannerSize)
    {
        // Panels have no early return, so every push, including the periodic one, restarts the
        // tween and resets the size.
        m_visble = visible;
        m_visble = visible;

        DOTween.Kill(gameObject);
        float changeY = bannerSize.y;
        if (m_selfDefLen.useSelfDef)
        {
            changeY = m_selfDefLen.len;
        }
        if (m_adsPosition == AdsPosition.Bottom)
        {
            changeY *= -1;
        }
        Vector3 NewTargetPos = m_startPos;
        NewTargetPos.y = NewTargetPos.y + changeY;

        if (visible)
        {
            transform.DOLocalMoveY(NewTargetPos.y, m_tweenDuration).SetEase(m_ease).SetId(gameObject);
            Vector2 newSizeDelta = m_startSizeDelta;
            newSizeDelta.y = newSizeDelta.y + changeY;

            // The size changes at once while the position tweens; with changeY -100 at Bottom, the
            // height shrinks by 100.
            GetComponent<RectTransform>().sizeDelta = newSizeDelta;
        }
        else {
            transform.DOLocalMoveY(m_startPos.y, m_tweenDuration).SetEase(m_ease).SetId(gameObject);
            GetComponent<RectTransform>().sizeDelta = m_startSizeDelta;
        }
    }

    /// <summary>
    /// Re-baselines the rest position after a layout change; the panel size delta is not re-read.
    /// </summary>
    public void SaveStarPosition() {
        m_startPos = transform.localPosition;
    }

    public void OnEnable()
    {
        if (BannerControl)
        {
            BannerControl.AddObject(this);
        }
    }

    public void OnDisable()
    {
        if (BannerControl)
        {
            BannerControl.RemoveObject(this);
        }
    }

    public void OnDestroy()
    {
        if (BannerControl) 
        {
            BannerControl.RemoveObject(this);
        }
    }
}
