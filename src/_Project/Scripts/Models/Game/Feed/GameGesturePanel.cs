/*
 * Shows a chosen subset of gesture icons and slides the visible ones into a left-to-right row,
 * gestureIconSpacing apart. Icons are linked to gesture types by matching index in the two
 * inspector arrays, and only up to the shorter array's length. Each change of visibility lays the
 * row out again, in array order.
 */
using UnityEngine;
using System.Collections;
using RenreRia.SceneManagement;
using System.Collections.Generic;

public class GameGesturePanel : MonoBehaviour
{
    public TallenorGestureType[] gestureTypes;
    public Transform[] gestureIconTranses;

    public float gestureIconSpacing = 110;

    private Dictionary<TallenorGestureType, Transform> mGestureIconMaps;
    
    /// <summary>
    /// Hides every icon first; a null or empty list leaves them all hidden and skips the layout.
    /// </summary>
    public void ResetShowedGestureTypes(TallenorGestureType[] pGestureTypes)
    {
        foreach (Transform tGestureIconTrans in gestureIconTranses)
        {
            tGestureIconTrans.gameObject.SetActive(false);
        }

        if (pGestureTypes == null || pGestureTypes.Length == 0)
        {
            return;
        }

        foreach (TallenorGestureType tGestureIcon in pGestureTypes)
        {
            if (GestureIconMaps.ContainsKey(tGestureIcon))
            {
                GestureIconMaps[tGestureIcon].gameObject.SetActive(true);
            }
        }

        ResetGestureIconPositions();
    }

    /// <summary>
    /// Does nothing for an unmapped type or an icon that is already hidden, so no layout is started
    /// needlessly.
    /// </summary>
    public void HideGestureIcon(TallenorGestureType pGestureType)
    {
        if (!GestureIconMaps.ContainsKey(pGestureType))
        {
            return;
        }

        if (!GestureIconMaps[pGestureType].gameObject.activeInHierarchy)
        {
            return;
        }

        GestureIconMaps[pGestureType].gameObject.SetActive(false);
        ResetGestureIconPositions();
    }

    #region private function

    private Dictionary<TallenorGestureType, Transform> GestureIconMaps
    {
        get
        {
            if (mGestureIconMaps == null)
            {
                // Pairs entries up to the shorter array's length and ignores extra ones; each
                // gesture type may appear only once, or Dictionary.Add throws.
                int tCount = gestureTypes.Length <= gestureIconTranses.Length ? gestureTypes.Length : gestureIconTranses.Length;
                mGestureIconMaps = new Dictionary<TallenorGestureType, Transform>(tCount);
                for (int i = 0; i < tCount; ++i)
                {
                    mGestureIconMaps.Add(gestureTypes[i], gestureIconTranses[i]);
                }
            }

            return mGestureIconMaps;
        }
    }

    /// <summary>
    /// Visible icons go to x = 0, 110, 220 and so on with the default spacing, in array order, with
    /// hidden ones leaving no gap.
    /// </summary>
    private void ResetGestureIconPositions()
    {
        Vector3 tPos = Vector3.zero;
        foreach (Transform tGestureIconTrans in gestureIconTranses)
        {
            if (tGestureIconTrans.gameObject.activeInHierarchy)
            {
                StartCoroutine(MoveGestureIcon(tGestureIconTrans, tPos));
                tPos.x += gestureIconSpacing;
            }
        }
    }

    /// <summary>
    /// Each step lerps from the current position with a fraction that grows toward 1 over one
    /// second, so the motion eases in; the final line snaps exactly onto the target.
    /// </summary>
    private IEnumerator MoveGestureIcon(Transform pGestureIconTrans, Vector3 pPos)
    {
        float tDuration = 1.0f;
        float tTime = 0f;

        while (tTime < tDuration && pGestureIconTrans.localPosition != pPos)
        {
            yield return new WaitForEndOfFrame();

            tTime += Time.deltaTime;
            pGestureIconTrans.localPosition = Vector3.Lerp(pGestureIconTrans.localPosition, pPos, tTime / tDuration);
        }

        pGestureIconTrans.localPosition = pPos;
    }

    #endregion
}
