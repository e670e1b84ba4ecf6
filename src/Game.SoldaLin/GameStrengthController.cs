/*
 * Tracks the character's power and feeling values for the whole game, as a singleton that survives
 * scene loads, and picks feeding prompts from them. Both values start at 0 with a maximum of 100.
 * Each frame, Update subtracts the per-second decay while AllowAutoReducePower is true, then
 * UpdateStrengthState clamps both values into range and runs the onPowerChanged and
 * onFeelingChanged listeners. AddStrengthValue goes through the same clamp-and-notify step.
 * GetFeedPromptCategory picks an indoor category from the current power band and the scene
 * history, or an outdoor one from fixed odds.
 */
using System.Collections.Generic;
using UnityEngine;

//继承于Mono
public class GameStrengthController : MonoBehaviour
{
    //静态变量
    private static GameStrengthController mSharedInstance;
    /// <summary>
    /// Holds the first instance that ran Awake; it is null until then.
    /// </summary>
    public static GameStrengthController SharedController
    {
        get { return mSharedInstance; }
    }

    #region - Fields（内部变量） -

    private float mMaxPowerValue;            // 行动力 
    private float mMaxFeelingValue;       // 心情力

    private float mCurrentPowerValue;        // 当前体力
    private float mCurrentFeelingValue;   // 当前心情

    private float mAutoReducePowerPerSecond;     // 每秒减少点数，体力
    private float mAutoReduceFeelingPerSecond; // 每秒减少点数，心情

    #endregion

    #region - Events（监听事件） -

    public List<EventDelegate> onPowerChanged = new List<EventDelegate>();
    public List<EventDelegate> onFeelingChanged = new List<EventDelegate>();

    #endregion

    private void Awake()
    {
        if (mSharedInstance != null)
        {
            // Only this component is destroyed, not its gameObject; the first instance stays the
            // shared one.
            Destroy(this);//销毁自身，确保单例
        }
        else
        {
            // Keeps its gameObject alive across scene loads.
            DontDestroyOnLoad(this);
            mSharedInstance = this;
        }
    }

    // Use this for initialization
    private void Start()
    {
        mMaxPowerValue = 100;
        mMaxFeelingValue = 100;
        mCurrentPowerValue = 0;
        mCurrentFeelingValue = 0;
        // At 0.05 per second, a full 100 power drains to 0 in 2000 seconds once auto-reduce is on;
        // feeling does not decay.
        mAutoReducePowerPerSecond = 0.05f;
        mAutoReduceFeelingPerSecond = 0;

        // Decay stays off until another component enables it.
        AllowAutoReducePower = false;
    }

    // Update is called once per frame
    //每帧执行
    private void Update()
    {
        if (AllowAutoReducePower)
        {
            // Multiplying by Time.deltaTime makes the decay per second rather than per frame; the
            // values may briefly go below 0 here and are clamped right after.
            mCurrentPowerValue -= mAutoReducePowerPerSecond * Time.deltaTime;
            mCurrentFeelingValue -= mAutoReduceFeelingPerSecond * Time.deltaTime;
        }

        // Runs every frame, so the listeners fire every frame whether or not the values changed.
        UpdateStrengthState();//健康更新状态
    }

    /// <summary>
    /// 更新体力与心情状态,严格控制范围，加监听循环处理
    /// </summary>
    private void UpdateStrengthState()
    {
        // The clamp keeps each value between 0 and its maximum, e.g. power 95 plus 10 becomes 100,
        // and 3 minus 5 becomes 0.
        mCurrentPowerValue = Mathf.Clamp(mCurrentPowerValue, 0, mMaxPowerValue);
        mCurrentFeelingValue = Mathf.Clamp(mCurrentFeelingValue, 0, mMaxFeelingValue);

        // IsValid checks that the list holds at least one usable delegate before Execute runs
        // them.
        if (EventDelegate.IsValid(onPowerChanged))
        {
            EventDelegate.Execute(onPowerChanged);
        }

        if (EventDelegate.IsValid(onFeelingChanged))
        {
            EventDelegate.Execute(onFeelingChanged);
        }
    }

    //增加体力，心情
    public void AddStrengthValue(float pPowerValue, float pFeelingValue)
    {
        // Negative arguments lower the values; the clamp in UpdateStrengthState keeps them in
        // range.
        mCurrentPowerValue += pPowerValue;
        mCurrentFeelingValue += pFeelingValue;

        UpdateStrengthState();
    }

    //设置自动减少权限
    public bool AllowAutoReducePower { get; set; }

    public float CurrentPowerValue { get { return mCurrentPowerValue; } }//体力值
    public float CurrentFeelingValue { get { return mCurrentFeelingValue; } }//心情值

    /// <summary>
    /// A fraction from 0 to 1, e.g. power 50 of 100 gives 0.5.
    /// </summary>
    public float CurrentPowerPercent { get { return mCurrentPowerValue / mMaxPowerValue; } }//当前体力占比
    public float CurrentFeelingPercent { get { return mCurrentFeelingValue / mMaxFeelingValue; } }//当前心情占比

    //角色状态---》是否应该唤醒
    public bool CharacterShouldWakeup { get { return mCurrentPowerValue > 10; } }//体力值大于10
    /// <summary>
    /// Full is tested at 99 and 99.5 rather than 100, so values just under the cap count as full.
    /// </summary>
    public bool IsCharacterPowerFull { get { return mCurrentPowerValue >= 99; } } //当前身体值是否满
    public bool IsCharacterFeelingFull { get { return mCurrentFeelingValue >= 99.5f; } } //当前心情值是否满

    //睡觉状态--->使用睡觉后会增加心情和体力
    public bool SleepShouldAddPower { get { return mCurrentPowerValue < 20; } }//体力值低于20
    /// <summary>
    /// Starts true, so the indoor prompt is Sleep until something sets it false through the
    /// write-only InteractSleepFirstTime.
    /// </summary>
    private bool mInteractSleepFirstTime = true;
    public bool InteractSleepFirstTime { set { mInteractSleepFirstTime = value; } }//设置第一次交互

    //--------------------最重要的获取功能逻辑--->生成动作。下面分步计算。--------------------------一级大类

    public GameFeedCategory GetFeedPromptCategory(GameFeedMainCategory pMainCategory)
    {
        // Main categories other than Indoor and Outdoor return Non.
        GameFeedCategory retValue = GameFeedCategory.Non;

        switch (pMainCategory)
        {
            case GameFeedMainCategory.Indoor:
                retValue = GenerateRandomIndoorCategory();
                break;
            case GameFeedMainCategory.Outdoor:
                retValue = GenerateRandomOutdoorCategory();
                break;
            default:
                break;
        }
        return retValue;
    }

    //室内类别--->生成动作具体部分
    private GameFeedCategory GenerateRandomIndoorCategory()
    {
        //第一次，规定为休息
        if (mInteractSleepFirstTime)
        {
            return GameFeedCategory.Sleep;
        }

        // Checked after the first-time rule; if the scene history shows the outdoor feed scene,
        // one of WantToHospital or WantToShower is returned.
        if (IsLastEnteredFeedOutdoorScene)//判断是否进去过户外，要么是洗澡，要么是医院
        {
            return RenreRia.GlobalCommon.TallenorGlobalDefs.RandomValue<GameFeedCategory>(GameFeedCategory.WantToHospital, GameFeedCategory.WantToShower);
        }

        // Power bands below 20, 40, 70 and 99 each draw from their own categories, comparing one
        // Random.value against cumulative thresholds. For example, power 50 with a draw of 0.85
        // passes 0.4 and 0.8 and returns Icecream. Power 99 or above returns WantToRace.
        float randomValue = Random.value;
        if (mCurrentPowerValue < 20)
        {
            if (randomValue < 1f)
            {
                return GameFeedCategory.Sleep;
            }
            else if (randomValue < 0.9f)
            {
                return GameFeedCategory.Grass;
            }
            else
            {
                return GameFeedCategory.Water;
            }
        }
        else if (mCurrentPowerValue < 40)
        {
            if (randomValue < 0.4f)
            {
                return GameFeedCategory.Grass;
            }
            else if (randomValue < 0.8f)
            {
                return GameFeedCategory.Water;
            }
            else if (randomValue < 0.9f)
            {
                return GameFeedCategory.Carrot;
            }
            else
            {
                return GameFeedCategory.Grape;
            }
        }
        else if (mCurrentPowerValue < 70)
        {
            if (randomValue < 0.4f)
            {
                return GameFeedCategory.Carrot;
            }
            else if (randomValue < 0.8f)
            {
                return GameFeedCategory.Grape;
            }
            else if (randomValue < 0.9f)
            {
                return GameFeedCategory.Icecream;
            }
            else
            {
                return GameFeedCategory.Lemon;
            }
        }
        else if (mCurrentPowerValue < 99f)
        {
            if (randomValue < 0.4f)
            {
                return GameFeedCategory.Icecream;
            }
            else if (randomValue < 0.6f)
            {
                return GameFeedCategory.Lemon;
            }
            else
            {
                return GameFeedCategory.Lolly;
            }
        }
        return GameFeedCategory.WantToRace;
    }

    //室外类别
    private GameFeedCategory GenerateRandomOutdoorCategory()
    {
        // Cumulative odds: Heart 10%, Kiss 10%, then Balloon, Nozzle, Toyball and Stroke 16% each,
        // and Whistle the remaining 16%.
        float randomValue = Random.value;
        if (randomValue < 0.1f)
        {
            return GameFeedCategory.Heart;
        }
        else if (randomValue < 0.2f)
        {
            return GameFeedCategory.Kiss;
        }

        else if (randomValue < 0.36f)
        {
            return GameFeedCategory.Balloon;
        }

        else if (randomValue < 0.52f)
        {
            return GameFeedCategory.Nozzle;
        }
        else if (randomValue < 0.68f)
        {
            return GameFeedCategory.Toyball;
        }
        else if (randomValue < 0.84f)
        {
            return GameFeedCategory.Stroke;
        }
        else
        {
            return GameFeedCategory.Whistle;
        }
    }

    //是否最终是户外场景
    public bool IsLastEnteredFeedOutdoorScene
    {
        get
        {
            var sceneNameList = GameMainController.SharedController.EnteredSceneIds;
            if (sceneNameList.Count == 0)
            {
                return false;
            }
            else
            {
                // Removes the newest entry from the list returned by EnteredSceneIds, then checks
                // whether the entry before it is FeedOutdoor, e.g. [FeedOutdoor, X] returns true
                // and leaves [FeedOutdoor].
                sceneNameList.RemoveAt(sceneNameList.Count - 1);
                if (sceneNameList.Count > 0 && sceneNameList[sceneNameList.Count - 1] == GameSceneId.FeedOutdoor)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //随机产生动作------》静设置
    public GameFeedCategory GenerateRandomCategory(params GameFeedCategory[] pCategorys)
    {
        // Null or empty input returns Non instead of throwing.
        if (pCategorys == null || pCategorys.Length == 0)
        {
            return GameFeedCategory.Non;
        }

        // The integer Random.Range excludes its upper bound, so rand is always a valid index.
        int rand = Random.Range(0, pCategorys.Length);
        return pCategorys[rand];
    }

    //随机产生动作------》动态设置
    public GameFeedCategory GenerateRandomCategory(List<GameFeedCategory> pCategorys)
    {
        if (pCategorys == null || pCategorys.Count == 0)
        {
            return GameFeedCategory.Non;
        }

        // Same rule as the params overload, for lists built at runtime.
        int rand = Random.Range(0, pCategorys.Count);
        return pCategorys[rand];
    }
}
