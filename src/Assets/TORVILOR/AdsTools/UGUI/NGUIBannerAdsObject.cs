/*
 * Each frame, steps the object m_moveSpeed local units toward its rest position when no banner is
 * showing. When one is showing, it steps toward an offset of the banner height below the rest
 * position for Bottom, or above it for any other position. It reads the ad state itself rather
 * than through a controller.
 */
using UnityEngine;
using static TorvilorCommon;

public class NGUIBannerAdsObject : MonoBehaviour
{

    public AdsPosition m_adsPosition = AdsPosition.Bottom;
    public bool m_openControl = true;
    public Vector3 m_startPos = Vector3.zero;
    public float m_moveSpeed = 5f;
    public Vector2 m_bannerSize = Vector2.zero;
    private void Awake()
    {
        m_startPos = transform.localPosition;
    }

    private void Update()
    {
        m_bannerSize = GetAdsRealSize();
        Vector3 tempPos = transform.localPosition;

        if ((m_bannerSize.y == 0) || IsAdsRemoved() || !IsAdsRealVisible())
        {
            if (tempPos.y > m_startPos.y + 1.2f * m_moveSpeed)
            {
                tempPos.y -= m_moveSpeed;
            }
            if (tempPos.y < m_startPos.y - 1.2f * m_moveSpeed)
            {
                tempPos.y += m_moveSpeed;
            }
            // Within 1.2 steps of the rest position it snaps there, so at speed 5 it snaps within
            // 6 units instead of oscillating around the start.
            if (Mathf.Abs(tempPos.y - m_startPos.y) <= 1.2f * m_moveSpeed) tempPos.y = m_startPos.y;
        }
        else
        {
            if (m_adsPosition == AdsPosition.Bottom)
            {
                // There is no snap on this side, so the object can pass the target by up to one
                // step before it stops.
                if (tempPos.y > m_startPos.y - m_bannerSize.y)
                {
                    tempPos.y -= m_moveSpeed;
                }
            }
            else
            {
                if (tempPos.y < m_startPos.y + m_bannerSize.y)
                {
                    tempPos.y += m_moveSpeed;
                }
            }
        }
        transform.localPosition = tempPos;
    }

}
