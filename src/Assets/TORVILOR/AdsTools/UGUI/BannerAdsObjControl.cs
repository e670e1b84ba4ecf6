/*
 * Polls the banner ad every 0.25 seconds and pushes its visibility and real size to each
 * registered BannerAdsObject. A push happens when visibility or position changes, when an
 * out-of-sync object has registered, or on every fourth poll regardless.
 */
using UnityEngine;
using System.Collections.Generic;
using static TorvilorCommon;

public class BannerAdsObjControl : MonoBehaviour {

    public bool m_adsVisible = false;
    public HashSet<BannerAdsObject> m_objectSet = new HashSet<BannerAdsObject>();
    /// <summary>
    /// Set by AddObject when a new object's visibility differs from the ad's, forcing the next poll
    /// to push even if the ad state is unchanged.
    /// </summary>
    protected bool m_addNewObject = false;

    protected AdsPosition m_adsPosition;

    protected int m_repeatCount = 0;

    public void Awake()
    {

    }

    protected void Start()
    {
        InvokeRepeating("UpdateAdsVisible", 0.25f, 0.25f);
    }

    protected void UpdateAdsVisible()
    {
        bool visible = IsAdsRealVisible();
        AdsPosition adsPos = GetAdsLastPos();

        m_repeatCount++;
        //检查推送条件
        if (visible != m_adsVisible 
            || m_addNewObject
            || adsPos != m_adsPosition
            || m_repeatCount >= 4)
        {
            m_repeatCount = 0;
            m_addNewObject = false;

            m_adsVisible = visible;
            m_adsPosition = adsPos;

            //开始推送
            if (m_objectSet != null && m_objectSet.Count > 0)
            {
                Vector2 realSize = GetAdsRealSize();
                foreach (BannerAdsObject item in m_objectSet)
                {
                    item.AdsStatusChange(m_adsVisible, realSize);
                }
            }
            //推送完毕
        }
    }

    public void AddObject(BannerAdsObject obj) {
        if (obj)
        {
            m_objectSet.Add(obj);
            // The set ignores duplicate adds, so repeated registration from both Start and
            // OnEnable is harmless.
            if (obj.m_visble != m_adsVisible)
            {
                m_addNewObject = true;
            }
        }
    }

    public void RemoveObject(BannerAdsObject obj) {
        if (obj)
        {
            m_objectSet.Remove(obj);
        }
    }

}
