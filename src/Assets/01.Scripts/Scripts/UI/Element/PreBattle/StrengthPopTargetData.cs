/*
 * Groups an index, a position and a Transform into one record.
 */
using UnityEngine;

internal class StrengthPopTargetData {
    public int index;
    public Vector3 pos;
    public Transform trans;
    /// <summary>
    /// Fields are set exactly as passed, with no checks.
    /// </summary>
    public StrengthPopTargetData(int pIndex, Vector3 pPos, Transform pTrans) {
        index = pIndex;
        pos = pPos;
        trans = pTrans;
    }
}
