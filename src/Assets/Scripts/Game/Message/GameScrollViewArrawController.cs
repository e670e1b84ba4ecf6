/*
 * Tweens targetMoveTrans to a local position over 0.8 s with an overshooting ease, either to
 * targetPos when this object is clicked or to a position passed to MoveToolMenu.
 */
using UnityEngine;

public class GameScrollViewArrawController : MonoBehaviour
{

    //可移动的方向
    public Vector3 targetPos;

    //被移动的目标
    public Transform targetMoveTrans;

    // Use this for initialization
    void Start()
    {
        // Assigning onClick replaces any handler already registered on this object's listener.
        UIEventListener.Get(this.gameObject).onClick = OnItemClicked;
    }

    /// <summary>
    ///  点击后将目标移动到指定位置
    /// </summary>
    /// <param name="pObj"></param>
    void OnItemClicked(GameObject pObj)
    {

        iTween.MoveTo(targetMoveTrans.gameObject, iTween.Hash(
            "position", targetPos,
            "time", 0.8f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutBack
        ));
    }

    //控制整体工具菜单的移动
    public void MoveToolMenu(Vector3 pTargetPos)
    {
        iTween.MoveTo(targetMoveTrans.gameObject, iTween.Hash(
            "position", pTargetPos,
            "time", 0.8f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutBack
        ));
    }

}
