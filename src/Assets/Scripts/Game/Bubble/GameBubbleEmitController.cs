/*
 * Spawns bubble prefabs at random points inside a rectangle under this object, on a random timer
 * while creatOnAwake is set and on each W key press. Each bubble gets a random rise speed written
 * into its GameObjectLookAtMainCamera, a random uniform scale and a random lifetime after which it
 * is destroyed.
 */
using UnityEngine;

public class GameBubbleEmitController : MonoBehaviour
{
    //泡泡
    public GameObject targetBubblePrefab;
    //是否直接在开始的时候播放
    public bool creatOnAwake = true;

    //随机间隔时间
    public float minDuration = 1f;
    public float maxDuration = 2f;
    /// <summary>
    /// Time at which the next timed emission is due; it starts at 0, so the first bubble appears on
    /// the first Update.
    /// </summary>
    private float mEmitDuration;

    //小泡泡的随机生命周期
    public float minLifeTime = 5f;
    public float maxLifeTime = 8f;
    private float mLifeTime;

    //泡泡随机大小
    public float minTargetScale = 0.1f;
    public float maxTargetScale = 0.3f;
    private float targetScale;

    //泡泡随机速度
    public float minTargetMoveSpeed = 0.3f;
    public float maxTargetMoveSpeed = 0.8f;

    //目标区域
    public Vector4 targetCreatArea;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (creatOnAwake && mEmitDuration < Time.time)
        {
            // Schedules the next emission: at Time.time 10 with a 1 to 2 range, the next bubble
            // comes between 11 and 12 seconds.
            mEmitDuration = Random.Range(minDuration, maxDuration) + Time.time;
            EmitBubble();
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            EmitBubble();
        }
    }

    private void EmitBubble()
    {
        //获取随机发射区域
        float targetPosX = Random.Range(targetCreatArea.x, targetCreatArea.y);
        // x..y bounds world X and z..w bounds world Z; Y is fixed at 0, and setting the parent
        // below keeps this world position.
        float targetPosZ = Random.Range(targetCreatArea.z, targetCreatArea.w);
        //创建位置
        Vector3 targetGenarePoint = new Vector3(targetPosX, 0, targetPosZ);
        //创建泡泡
        GameObject tempBubbles = Instantiate(targetBubblePrefab, targetGenarePoint, Quaternion.identity) as GameObject;
        tempBubbles.transform.parent = this.transform;
        //设置一个随机的泡泡移动速度，让泡泡漂浮速度不一致
        tempBubbles.GetComponent<GameObjectLookAtMainCamera>().mMoveSpeed = Random.Range(minTargetMoveSpeed, maxTargetMoveSpeed);
        //设置泡泡大小随机
        targetScale = Random.Range(minTargetScale, maxTargetScale);
        tempBubbles.transform.localScale = Vector3.one * targetScale;
        //设置泡泡的消失时间
        mLifeTime = Random.Range(minLifeTime,maxLifeTime);
        Destroy(tempBubbles,mLifeTime);
    }

}
