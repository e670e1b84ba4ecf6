/*
 * Moves a bubble upward in world space each frame at mMoveSpeed while turning it smoothly toward
 * the camera. On GetTapMessage it spawns a one-second particle burst at its position and
 * deactivates itself.
 */
using UnityEngine;

public class GameObjectLookAtMainCamera : MonoBehaviour
{
    public float mMoveSpeed{ get; set;} //上升速度
    public float mLookAtSpeed = 20f; //控制泡泡上升角度的速度

    public Transform mCameraTrans;
    public GameObject selfExplosionPrefab;

    // Use this for initialization
    void Start()
    {
        if (mCameraTrans == null)
        {
            //记录下相机的位置信息
            mCameraTrans = Camera.main.transform;
        }        
    }

    // Update is called once per frame
    void Update()
    {

        //在世界坐标系中按上升速度向上移动泡泡
        transform.Translate(Vector3.up * mMoveSpeed * Time.deltaTime,Space.World);
        //计算两个向量之间的差值
        Vector3 relativePos = mCameraTrans.position - transform.position;
        //距离过近时不再调整旋转角度
        if (relativePos.sqrMagnitude > 0.01f)
        {
            //根据差异值创建一个四元数
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            // The Slerp factor is capped at 1: with mLookAtSpeed 20 and a 0.016 s frame the bubble
            // covers 32% of the remaining turn, and any frame of 0.05 s or longer snaps it fully.
            transform.rotation = Quaternion.Slerp(transform.rotation,rotation,Mathf.Clamp01(mLookAtSpeed * Time.deltaTime));
        }
    }

    //4.需要添加一个Collider碰撞
    public void GetTapMessage()
    {
        //3.添加一个粒子
        GameObject obj = Instantiate(selfExplosionPrefab, transform.position, Quaternion.identity) as GameObject;

        //4.让这个对象的粒子动起来
        ParticleSystem tempPlayAction = obj.GetComponent<ParticleSystem>();
        tempPlayAction.Play();

        //5.让这个粒子对象在1秒后消失
        Destroy(obj,1f);

        //6.泡泡隐藏 这里肯定先进行粒子特效播放，然后才隐藏泡泡
        gameObject.SetActive(false);
    }

}
