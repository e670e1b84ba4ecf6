/// <summary>
/// Keeps the player's stamina, gold and three item counts in memory and mirrors them to
/// UnityEngine.PlayerPrefs under fixed keys. InitUserData must run first: it loads each saved
/// value, or saves a default (10 stamina, 100 gold, then 3, 1 and 1 items) when the key is absent,
/// and then sets the stamina-decay settings, which are never persisted. SetStatusValue and
/// SetUserData change a field and its stored key together, while the plain property setters change
/// memory only. GetUserDataValue copies one count into mGoodsNum for callers to read afterwards.
/// </summary>
public class GameGlobelUserData {
    private float m_StatusValue;
    public float mStatusValue {
        get { return m_StatusValue ; }
        set { m_StatusValue = value; }
    }
    private int m_GoldValue;
    public int mGoldValue {
        get { return m_GoldValue; }
        set { m_GoldValue = value; }
    }
    private int m_CarrotNumValue;
    public int mCarrotNumValue {
        get { return m_CarrotNumValue; }
        set { m_CarrotNumValue = value; }
    }
    private int m_StrawberryNumValue;
    public int mStrawberryNumValue {
        get { return m_StrawberryNumValue; }
        set { m_StrawberryNumValue = value; }
    }
    private int m_IceCreamNumValue;
    public int mIceCreamNumValue {
        get { return m_IceCreamNumValue; }
        set { m_IceCreamNumValue = value; }
    }

    private int m_GoodsNum;
    public int mGoodsNum {
        get { return m_GoodsNum; }
        set { m_GoodsNum = value; }
    }

    //体力衰减   
    private float m_StatusReduceValue;
    public float StatusReduceValue {
        get { return m_StatusReduceValue; }
        set { m_StatusReduceValue = value; }
    }
    //暂停体力衰减  
    private bool m_StopStatusReduce;
    public bool StopStatusReduce {
        get { return m_StopStatusReduce; }
        set { m_StopStatusReduce = value; }
    }
    //衰减时间
    private float m_StatusReduceDuration;
    public float StatusReduceDuration {
        get { return m_StatusReduceDuration; }
        set { m_StatusReduceDuration = value; }
    }
    //飞镖页下一个关卡场景
    private string m_FlySceneModelName;
    public string FlySceneModelName {
        get { return m_FlySceneModelName; }
        set { m_FlySceneModelName = value; }
    }

    /// <summary>
    /// A value of 0, the default, does not set stamina to zero; it re-saves whatever m_StatusValue
    /// already holds. Any other value, negative included, replaces the field and is saved.
    /// </summary>
    public void SetStatusValue(float pValue = 0f) {
        if (pValue == 0f) {
            UnityEngine.PlayerPrefs.SetFloat("mStatusValue", m_StatusValue);
        } else  {
            m_StatusValue = pValue;
            UnityEngine.PlayerPrefs.SetFloat("mStatusValue", pValue);

        }
    }

    public void InitUserData() {
        if (UnityEngine.PlayerPrefs.HasKey("mStatusValue")) {
            //如果之前存过了数据
           m_StatusValue  = UnityEngine.PlayerPrefs.GetFloat("mStatusValue");
        } else {
            //一个也没存
            m_StatusValue = 10;
            // Called with no argument, so the 10 just assigned is what gets saved.
            SetStatusValue();
        }
        //===============金币===================


        if (UnityEngine.PlayerPrefs.HasKey("mGoldValue")) {
            //如果之前存过了数据
            m_GoldValue = UnityEngine.PlayerPrefs.GetInt("mGoldValue");
        } else {
            //一个也没存
            m_GoldValue = 100;
            // SetUserData assigns the field and saves the key in one step, so the assignment above
            // is repeated there; the key string must match one of its cases or nothing is stored.
            SetUserData("mGoldValue", 100);
        }

        //===============道具1：========
        if (UnityEngine.PlayerPrefs.HasKey("mCarrotValue")) {
            //如果之前存过了数据
            m_CarrotNumValue = UnityEngine.PlayerPrefs.GetInt("mCarrotValue");
        } else {
            //一个也没存
            m_CarrotNumValue = 3;
            SetUserData("mCarrotValue", 3);
        }
        //===============道具2=========

        if (UnityEngine.PlayerPrefs.HasKey("mStrawberryValue")) {
            //如果之前存过了数据
            m_StrawberryNumValue = UnityEngine.PlayerPrefs.GetInt("mStrawberryValue");
        } else {
            //一个也没存
            m_StrawberryNumValue = 1;
            SetUserData("mStrawberryValue", 1);
        }

        //===============道具3=========
        if (UnityEngine.PlayerPrefs.HasKey("mIceCreamValue")) {
            //如果之前存过了数据
            m_IceCreamNumValue = UnityEngine.PlayerPrefs.GetInt("mIceCreamValue");
        } else {
            //一个也没存
            m_IceCreamNumValue = 1;
            SetUserData("mIceCreamValue", 1);
        }



        // These decay values are reset on every call and are never read from or written to
        // PlayerPrefs, so decay always starts paused with these numbers after init.
        m_StatusReduceValue = 0.4f;
        m_StopStatusReduce = true;
        m_StatusReduceDuration = 1.0f;

    }

    /// <summary>
    /// Only the four listed keys do anything; any other string changes no field and saves nothing.
    /// The item keys are "mCarrotValue", "mStrawberryValue" and "mIceCreamValue", not the property
    /// names.
    /// </summary>
    public void SetUserData(string pNeedSetValueName, int pValue) {

        switch (pNeedSetValueName)
        {
            case "mGoldValue":
                m_GoldValue = pValue;
                UnityEngine.PlayerPrefs.SetInt("mGoldValue", pValue);
                break;
            case "mCarrotValue":
                m_CarrotNumValue = pValue;
                UnityEngine.PlayerPrefs.SetInt("mCarrotValue", pValue);
                break;
            case "mStrawberryValue":
                m_StrawberryNumValue = pValue;
                UnityEngine.PlayerPrefs.SetInt("mStrawberryValue", pValue);
                break;
            case "mIceCreamValue":
                m_IceCreamNumValue = pValue;
                UnityEngine.PlayerPrefs.SetInt("mIceCreamValue", pValue);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns nothing: the chosen count lands in mGoodsNum, so read that property right after
    /// calling. An unknown key sets it to 0, e.g. "mCarrotNumValue" yields 0 because the stored key
    /// is "mCarrotValue".
    /// </summary>
    public void GetUserDataValue(string pNeedGetValueName)
    {
        switch (pNeedGetValueName)
        {
            case "mGoldValue":
                m_GoodsNum = m_GoldValue;
                break;
            case "mCarrotValue":
                m_GoodsNum = m_CarrotNumValue;
                break;
            case "mStrawberryValue":
                m_GoodsNum = m_StrawberryNumValue;
                break;
            case "mIceCreamValue":
                m_GoodsNum = m_IceCreamNumValue;
                break;
            default:
                m_GoodsNum = 0;
                break;
        }

    }
}
