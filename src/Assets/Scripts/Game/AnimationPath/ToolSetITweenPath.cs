/*
 * Draws an editor gizmo path through every active child (and this object) carrying a Collider,
 * rebuilding the point arrays on each gizmo pass unless mIsNeedStop is set. Each point gets a
 * small sphere, then iTween.DrawPath draws a green curve through the transforms in hierarchy
 * order.
 */
using UnityEngine;

public class ToolSetITweenPath : MonoBehaviour
{
    //我们的节点信息都存放在这个数组中
    public Vector3[] mPathPos;
    public Transform[] mChildTrans; //路径点
    //记录下我们自己的iTween
    private iTweenPath selfItweenPath;
    //是否停止绘制
    public bool mIsNeedStop = false;

    // Use this for initialization
    void Start()
    {

        
    }
    
    //1.通过这个方法可以在场景视图里边绘制一个特定形状的路径
    void OnDrawGizmos()
    {
        if (mIsNeedStop)
        {
            return;
        }
        
        //获取我们的组件
        Collider[] m_PathCollider = this.transform.GetComponentsInChildren<Collider>();//获取所有节点

        Debug.LogWarning("child num : " + m_PathCollider.Length);
        mChildTrans = new Transform[m_PathCollider.Length];
        mPathPos = new Vector3[m_PathCollider.Length];
        for (int i = 0; i < m_PathCollider.Length; i++)
        {
            mChildTrans[i] = m_PathCollider[i].transform;
            // Renames each point to p0, p1 and so on in collection order, so reordering the
            // hierarchy renumbers the names on the next redraw.
            mChildTrans[i].name = "p" + i;
            //获取位置坐标  如果需要编辑当前坐标，可以更新到mChildTrans[i].transform.position
            mPathPos[i] = m_PathCollider[i].transform.position;
            //绘制出来
            Gizmos.DrawSphere(mPathPos[i], 0.01f);
        }
        //2.ITween类里面大写的方法一般是在编辑器模式下调用
        //参数1： 各个节点的Transform组件
        //参数2： 显示的颜色
        iTween.DrawPath(mChildTrans, Color.green);
    }
}
