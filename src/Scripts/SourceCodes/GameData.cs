/*
 * Holds the game's fixed lookup tables and the player's saved progress behind one shared instance
 * that is created on first use. Init builds the tables in a fixed order: music, character
 * animations, dress categories, dress setup, feed categories, store items and scene data. It ends
 * with LoadRecord, which reads PlayerPrefs into tables created earlier, so the lookups and
 * counters only work after Init. Most saved values are written beside a check value: the hash of
 * EncryptionPrefix plus the value's text. A stored value whose check does not match is ignored or
 * read as zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;

/// <summary>
/// 游戏中的数据存储器。
/// </summary>
public class GameData
{
    #region Character

    /// <summary>
    /// 角色基本待机动画数据。
    /// </summary>
    private TallenorRoleIdleAnimData mCharacterBasicIdleAnimData;

    /// <summary>
    /// 角色换装时随机动作数据。
    /// </summary>
    private List<TallenorRoleIdleAnimData> mCharacterDressPoseAnimDatas;

    /// <summary>
    /// 角色喂食时待机动画数据。
    /// </summary>
    private List<TallenorRoleIdleAnimData> mCharacterFeedPoseAnimDatas;

    /// <summary>
    /// 角色睡眠中的随机待机动画数据。
    /// </summary>
    private List<TallenorRoleIdleAnimData> mCharacterSleepPoseAnimDatas;

    /// <summary>
    /// 角色拍照时待机动画数据。
    /// </summary>
    private List<TallenorRoleIdleAnimData> mCharacterPhotoPoseAnimDatas;

    /// <summary>
    /// 角色开始睡眠动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToSleep;

    /// <summary>
    /// 角色睡眠中待机动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSleep;

    /// <summary>
    /// 角色结束睡眠动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSleepToEnd;

    /// <summary>
    /// 角色睡醒后回到待机动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSleepEndToIdle;

    /// <summary>
    /// 角色被亲吻后害羞动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionShyAfterKiss;

    /// <summary>
    /// 角色收到爱心后晕眩动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionDizzyAfterLove;

    /// <summary>
    /// 角色摇头动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionShakeHead;

    /// <summary>
    /// 角色玩气球动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionPlayingBalloon;

    /// <summary>
    /// 角色被气球吓到动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionBalloonFright;

    /// <summary>
    /// 角色开始玩喷壶动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToNozzle;

    /// <summary>
    /// 角色使用喷壶动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animChatacterInteractionPlayingNozzle;

    /// <summary>
    /// 角色结束玩喷壶动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionNozzleToIdle;

    /// <summary>
    /// 《口哨》动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionWhistle;

    /// <summary>
    /// 角色玩球动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionToyball;

    /// <summary>
    /// 角色开始起飞动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToFly;

    /// <summary>
    /// 角色起飞中动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionFlying;

    /// <summary>
    /// 角色飞向天空动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionFlyToSky;

    /// <summary>
    /// 角色在天空中飞行动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSkying1;

    /// <summary>
    /// 角色在天空中飞行动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSkying2;

    /// <summary>
    /// 角色从天空回到待机动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionSkyToIdle;

    /// <summary>
    /// 角色思考提示动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionThinkPrompt;

    /// <summary>
    /// 角色跳舞动画数据。
    /// </summary> 
    public TallenorRoleIdleAnimData animCharacterInteractionDance1;

    /// <summary>
    /// 角色跳舞动画数据。
    /// </summary> 
    public TallenorRoleIdleAnimData animCharacterInteractionDance2;

    /// <summary>
    /// 角色跳舞动画数据。
    /// </summary> 
    public TallenorRoleIdleAnimData animCharacterInteractionDance3;

    /// <summary>
    /// 角色跳舞动画数据。
    /// </summary> 
    public TallenorRoleIdleAnimData animCharacterInteractionDance4;

    /// <summary>
    /// 角色开始跳舞动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionIdleToDance;

    /// <summary>
    /// 角色结束跳舞动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterInteractionDanceToIdle;

    /// <summary>
    /// 角色开心动作2的动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterHappyJump;

    /// <summary>
    /// 角色吃食物动画数据。
    /// </summary>
    private Dictionary<GameFeedCategory, TallenorRoleIdleAnimPlayerData> mCharacterEatFoodAnimPlayerDatas;

    /// <summary>
    /// 角色【走路】动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterWalk;

    /// <summary>
    /// 角色【跑步】动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterRun;

    /// <summary>
    /// 角色【跳起】动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterJump;

    /// <summary>
    /// 角色【冲刺】动画数据。
    /// </summary>
    public TallenorRoleIdleAnimData animCharacterFlySpeed;

    /// <summary>
    /// 《口哨》动画音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animWhistleAudioData;

    /// <summary>
    /// 《接吻》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animCharacterKissedAudioData;

    /// <summary>
    /// 《爱心》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animCharacterHeartedAudioData;

    /// <summary>
    /// 《喷壶》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animNozzleSprayingAudioData;

    /// <summary>
    /// 《地面小物件》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animGroundTrinketAudioData;

    /// <summary>
    /// 《气球害怕》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animCharacterFrightAudioData;

    /// <summary>
    /// 《掉落碰撞地面》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animHitGroundAudioData;

    /// <summary>
    /// 《抚摸头部》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animStrokeHeadAudioData;

    /// <summary>
    /// 《抚摸身体》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animStrokeBodyAudioData;

    /// <summary>
    /// 《体力已满》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animFullStrengthAudioData;

    /// <summary>
    /// 《快速划屏》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animSwiftScreenAudioData;

    /// <summary>
    /// 《收音机跳舞》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animRadioDanceAudioData;

    /// <summary>
    /// 《玩球》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animTonyballAudioData;

    /// <summary>
    /// 《抚摸场景》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animStrokeSceneAudioData;

    /// <summary>
    /// 《去休息》音效数据。
    /// </summary>
    public TallenorRoleIdleAnimAudioData animGotoBedAudioData;

    /// <summary>
    /// 用来保存已经吃了是什么的待机动画。
    /// </summary>
    private Dictionary<GameFeedCategory, TallenorRoleIdleAnimData> mFoodIsEatedAnimDatas;

    /// <summary>
    /// 角色抚摸身体动画。
    /// </summary>
    public TallenorRoleIdleAnimData animIdleToStrokeBody;

    /// <summary>
    /// 角色抚摸身体的状态。
    /// </summary>
    public TallenorRoleIdleAnimData animStrokeBody;

    /// <summary>
    /// 角色抚摸身体后待机。
    /// </summary>
    public TallenorRoleIdleAnimData animStrokeBodyToIdle;

    /// <summary>
    /// 角色到一直抚摸。
    /// </summary>
    public TallenorRoleIdleAnimData animStrokeBodyToLongStroke;

    /// <summary>
    /// 角色一直抚摸。
    /// </summary>
    public TallenorRoleIdleAnimData animLongStroke;

    /// <summary>
    /// 角色抚摸结束等待。
    /// </summary>
    public TallenorRoleIdleAnimData animLongStrokeToIdle;

    /// <summary>
    /// 初始化主角小马的动画数据。
    /// </summary>
    private void InitMainCharacerInfos()
    {
        // The plain idle clip is built first because the dress, feed and photo player data below
        // use it as their base entry. The sleep player data gets null in that slot instead.
        mCharacterBasicIdleAnimData = new TallenorRoleIdleAnimData("idle", null, null);

        // 睡眠。
        animCharacterInteractionIdleToSleep = new TallenorRoleIdleAnimData("sleep_01", null, null);
        // Only this sleep entry and a few play entries below get an audio object with true as its
        // flag. The same object later becomes the only member of the sleep random list, so both
        // references point at one instance.
        animCharacterInteractionSleep = new TallenorRoleIdleAnimData("sleep_02", new TallenorRoleIdleAnimAudioData("2.13", true), null);
        animCharacterInteractionSleepToEnd = new TallenorRoleIdleAnimData("sleep_03", null, null);
        animCharacterInteractionSleepEndToIdle = new TallenorRoleIdleAnimData("sleep_04", null, null);

        // 交互。
        animCharacterInteractionShyAfterKiss = new TallenorRoleIdleAnimData("interaction_01", null, null);
        animCharacterInteractionDizzyAfterLove = new TallenorRoleIdleAnimData("interaction_02", null, null);
        animCharacterInteractionShakeHead = new TallenorRoleIdleAnimData("interaction_03", null, null);

        // 气球、喷壶、口哨、球。
        animCharacterInteractionPlayingBalloon = new TallenorRoleIdleAnimData("play_01", new TallenorRoleIdleAnimAudioData("2.11", false), null);
        animCharacterInteractionBalloonFright = new TallenorRoleIdleAnimData("play_02", new TallenorRoleIdleAnimAudioData("5.13", false), null);
        animCharacterInteractionIdleToNozzle = new TallenorRoleIdleAnimData("play_03", null, null);
        animChatacterInteractionPlayingNozzle = new TallenorRoleIdleAnimData("play_04", new TallenorRoleIdleAnimAudioData("5.14", true), null);
        animCharacterInteractionNozzleToIdle = new TallenorRoleIdleAnimData("play_05", null, null);
        animCharacterInteractionWhistle = new TallenorRoleIdleAnimData("whistle", new TallenorRoleIdleAnimAudioData("5.18", false), null);
        animCharacterInteractionToyball = new TallenorRoleIdleAnimData("playball", new TallenorRoleIdleAnimAudioData("5.19", false), null);

        // 起飞与飞行。
        animCharacterInteractionIdleToFly = new TallenorRoleIdleAnimData("takeoff_01", null, null);
        animCharacterInteractionFlying = new TallenorRoleIdleAnimData("takeoff_02", null, null);
        animCharacterInteractionFlyToSky = new TallenorRoleIdleAnimData("takeoff_03", null, null);
        animCharacterInteractionSkying1 = new TallenorRoleIdleAnimData("fly_01", null, null);
        animCharacterInteractionSkying2 = new TallenorRoleIdleAnimData("fly_02", null, null);
        animCharacterInteractionSkyToIdle = new TallenorRoleIdleAnimData("takeoff_04", null, null);

        animCharacterInteractionThinkPrompt = new TallenorRoleIdleAnimData("think", null, null);

        // 跳舞。
        animCharacterInteractionDance1 = new TallenorRoleIdleAnimData("dance_01", null, null);
        animCharacterInteractionDance2 = new TallenorRoleIdleAnimData("dance_02", null, null);
        animCharacterInteractionDance3 = new TallenorRoleIdleAnimData("dance_03", null, null);
        animCharacterInteractionDance4 = new TallenorRoleIdleAnimData("dance_04", null, null);
        animCharacterInteractionDanceToIdle = new TallenorRoleIdleAnimData("dance_05", null, null);
        animCharacterInteractionIdleToDance = new TallenorRoleIdleAnimData("dance_06", null, null);

        // HappyJump reuses the dress_04 clip but with a different audio string from the dress
        // list's dress_04 entry, so the same motion plays with different sound.
        animCharacterHappyJump = new TallenorRoleIdleAnimData("dress_04", new TallenorRoleIdleAnimAudioData("5.01", false), null);

        // 移动。
        animCharacterWalk = new TallenorRoleIdleAnimData("run_walk", null, null);
        animCharacterRun = new TallenorRoleIdleAnimData("race_run", null, null);
        animCharacterJump = new TallenorRoleIdleAnimData("race_jump", null, null);
        animCharacterFlySpeed = new TallenorRoleIdleAnimData("speed", null, null);

        // 音效。
        animWhistleAudioData = new TallenorRoleIdleAnimAudioData("2.10", false);
        animCharacterKissedAudioData = new TallenorRoleIdleAnimAudioData("2.07", false);
        animCharacterHeartedAudioData = new TallenorRoleIdleAnimAudioData("2.08", false);
        animNozzleSprayingAudioData = new TallenorRoleIdleAnimAudioData("2.12", true);
        animGroundTrinketAudioData = new TallenorRoleIdleAnimAudioData("1.06", false);
        animCharacterFrightAudioData = new TallenorRoleIdleAnimAudioData("5.13", false);
        animHitGroundAudioData = new TallenorRoleIdleAnimAudioData("1.01", false);
        animStrokeHeadAudioData = new TallenorRoleIdleAnimAudioData("5.07", true);
        animStrokeBodyAudioData = new TallenorRoleIdleAnimAudioData("5.08", false);
        animFullStrengthAudioData = new TallenorRoleIdleAnimAudioData("2.19", false);
        animSwiftScreenAudioData = new TallenorRoleIdleAnimAudioData("2.21", false);
        animRadioDanceAudioData = new TallenorRoleIdleAnimAudioData("5.25", false);
        animTonyballAudioData = new TallenorRoleIdleAnimAudioData("5.26", false);
        animStrokeSceneAudioData = new TallenorRoleIdleAnimAudioData("5.27", true);
        animGotoBedAudioData = new TallenorRoleIdleAnimAudioData("5.28", false);

        // 换装场景随机动作。
        mCharacterDressPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_01", new TallenorRoleIdleAnimAudioData("5.01", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_02", new TallenorRoleIdleAnimAudioData("5.02", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_03", new TallenorRoleIdleAnimAudioData("5.03", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_04", new TallenorRoleIdleAnimAudioData("5.04", false), null));
        mCharacterDressPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_05", new TallenorRoleIdleAnimAudioData("5.20", false), null));

        // 喂食场景随机动作。
        mCharacterFeedPoseAnimDatas = new List<TallenorRoleIdleAnimData>(mCharacterDressPoseAnimDatas);
        mCharacterFeedPoseAnimDatas.Add(new TallenorRoleIdleAnimData("dress_04", new TallenorRoleIdleAnimAudioData("5.04", false), null));

        // 拍照场景随机动作。
        mCharacterPhotoPoseAnimDatas = new List<TallenorRoleIdleAnimData>(mCharacterDressPoseAnimDatas);
        mCharacterPhotoPoseAnimDatas.Add(new TallenorRoleIdleAnimData("idle", new TallenorRoleIdleAnimAudioData(string.Empty, false), null));

        // 睡眠随机动作。
        mCharacterSleepPoseAnimDatas = new List<TallenorRoleIdleAnimData>();
        mCharacterSleepPoseAnimDatas.Add(animCharacterInteractionSleep);

        // Each scene's player data bundles a switch mode, a float, a base clip and a random list.
        // Dress, feed and photo pass 0.4f and the idle base; sleep passes 0.5f and no base.
        // InitDressConfigurationInfos later hands the dress instance to the asset manager, so this
        // method must run before it.
        mCharacterDressPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.4f, mCharacterBasicIdleAnimData, mCharacterDressPoseAnimDatas,
        null, null);
        mCharacterFeedPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.4f, mCharacterBasicIdleAnimData, mCharacterFeedPoseAnimDatas,
        null, null);
        mCharacterSleepPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.5f, null, mCharacterSleepPoseAnimDatas,
        null, null);
        mCharacterPhotoPoseAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.4f, mCharacterBasicIdleAnimData, mCharacterPhotoPoseAnimDatas,
        null, null);

        // 吃食物的动画。
        mCharacterEatFoodAnimPlayerDatas = new Dictionary<GameFeedCategory, TallenorRoleIdleAnimPlayerData>();
        // One local is reassigned for every food. Each Add stores the reference current at that
        // moment, so later reassignments leave earlier entries alone. Dictionary.Add throws if a
        // category is added twice, which would abort Init.
        TallenorRoleIdleAnimPlayerData tempAnimPlayer = null;

        // Every eat entry uses 0.0f, a single clip as its base and no random list. Grass and Water
        // share eat_01 but differ in audio. Categories not added here, such as Kiss or Radio, make
        // GetCharacterEatFoodAnimPlayerData return null.
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
        0.0f, new TallenorRoleIdleAnimData("eat_01", new TallenorRoleIdleAnimAudioData("2.01", false), null), null, 
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Grass, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
        0.0f, new TallenorRoleIdleAnimData("eat_01", new TallenorRoleIdleAnimAudioData("2.02", false), null), null, 
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Water, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
        0.0f, new TallenorRoleIdleAnimData("eat_02", new TallenorRoleIdleAnimAudioData("2.03", false), null), null, 
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Carrot, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
        0.0f, new TallenorRoleIdleAnimData("eat_03", new TallenorRoleIdleAnimAudioData("2.05", false), null), null, 
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Icecream, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently, 
        0.0f, new TallenorRoleIdleAnimData("eat_04", new TallenorRoleIdleAnimAudioData("2.04", false), null), null, 
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Grape, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.0f, new TallenorRoleIdleAnimData("gift", new TallenorRoleIdleAnimAudioData("5.17", false), null), null,
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Gift, tempAnimPlayer);
        tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
        0.0f, new TallenorRoleIdleAnimData("lemon", new TallenorRoleIdleAnimAudioData("5.15", false), null), null,
        null, null);
        mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Lemon, tempAnimPlayer);
		tempAnimPlayer = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialRandomDifferently,
		0.0f, new TallenorRoleIdleAnimData("lolly", new TallenorRoleIdleAnimAudioData("5.16", false), null), null,
		null, null);
		mCharacterEatFoodAnimPlayerDatas.Add(GameFeedCategory.Lolly, tempAnimPlayer);

        // 吃完此类型的食物之后剩的东西.
        mFoodIsEatedAnimDatas = new Dictionary<GameFeedCategory, TallenorRoleIdleAnimData>();
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Grass, new TallenorRoleIdleAnimData("home_hay_001", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Carrot, new TallenorRoleIdleAnimData("home_carrot_001", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Icecream, new TallenorRoleIdleAnimData("home_Icecream_001", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Grape, new TallenorRoleIdleAnimData("home_grape_001", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Water, new TallenorRoleIdleAnimData("home_bucket_001", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Gift, new TallenorRoleIdleAnimData("indoor_box_003", null, null));
        mFoodIsEatedAnimDatas.Add(GameFeedCategory.Lemon, new TallenorRoleIdleAnimData("indoor_lemon_001", null, null));
		mFoodIsEatedAnimDatas.Add(GameFeedCategory.Lolly, new TallenorRoleIdleAnimData("indoor_lolly_001", null, null));

        // 抚摸。
        animIdleToStrokeBody = new TallenorRoleIdleAnimData("stroke_01", null, null);
        animStrokeBody = new TallenorRoleIdleAnimData("stroke_02", null, null);
        animStrokeBodyToIdle = new TallenorRoleIdleAnimData("stroke_03", null, null);
        animStrokeBodyToLongStroke = new TallenorRoleIdleAnimData("stroke_04", null, null);
        animLongStroke = new TallenorRoleIdleAnimData("stroke_05", null, null);
        animLongStrokeToIdle = new TallenorRoleIdleAnimData("stroke_06", null, null);
    }

    /// <summary>
    /// 小马的根节点名称。
    /// </summary>
    public string CharacterRootBoneName
    {
        get
        {
            // A fixed string is returned on every read; nothing is cached or looked up.
            return "pony_bone";
        }
    }

    /// <summary>
    /// 换装场景内角色随机动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterDressPoseAnimPlayerData
    {
        get
        {
            // Returns null until InitMainCharacerInfos has run. The same holds for the feed, sleep
            // and photo getters below.
            return mCharacterDressPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 换装场景内角色随机动作数据。
    /// </summary>
    private TallenorRoleIdleAnimPlayerData mCharacterDressPoseAnimPlayerData;

    /// <summary>
    /// 喂食场景内角色随机动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterFeedPoseAnimPlayerData
    {
        get
        {
            return mCharacterFeedPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 喂食场景内角色随机动作数据。
    /// </summary>
    private TallenorRoleIdleAnimPlayerData mCharacterFeedPoseAnimPlayerData;

    /// <summary>
    /// 睡眠场景内角色随机动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterSleepPoseAnimPlayerData
    {
        get
        {
            return mCharacterSleepPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 睡眠场景内角色随机动作数据。
    /// </summary>
    private TallenorRoleIdleAnimPlayerData mCharacterSleepPoseAnimPlayerData;

    /// <summary>
    /// 拍照场景内角色随机动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData CharacterPhotoPoseAnimPlayerData
    {
        get
        {
            return mCharacterPhotoPoseAnimPlayerData;
        }
    }

    /// <summary>
    /// 拍照场景内角色随机动作数据。
    /// </summary>
    private TallenorRoleIdleAnimPlayerData mCharacterPhotoPoseAnimPlayerData;

    #endregion

    #region Character Interactive animation data

    // 【交互动画】获取角色吃某类食物时播放的动画数据。
    public TallenorRoleIdleAnimPlayerData GetCharacterEatFoodAnimPlayerData(GameFeedCategory pCategory)
    {
        // The key is tested first, so an unknown category yields null rather than a
        // KeyNotFoundException. Before Init the dictionary itself is null and this call throws.
        if (!mCharacterEatFoodAnimPlayerDatas.ContainsKey(pCategory))
        {
            return null;
        }
        return mCharacterEatFoodAnimPlayerDatas[pCategory];
    }

    /// <summary>
    /// 获取已经吃了的待机动画。
    /// </summary>
    public TallenorRoleIdleAnimData GetFoodIsEatedAnimData(GameFeedCategory pCategory)
    {
        // Returns null for categories outside the eight added in InitMainCharacerInfos, such as
        // Heart or Radio.
        if (!mFoodIsEatedAnimDatas.ContainsKey(pCategory))
        {
            return null;
        }
        return mFoodIsEatedAnimDatas[pCategory];
    }

    //persistent background music type to resource name database
    private Dictionary<GameBgMusicType, GameBgMusicContentInfo[]> mBgMusicResNamess;
    /// <summary>
    /// Returns null for an unknown type and for a null or empty array. A single entry is returned
    /// without a random draw. Otherwise Unity's integer Random.Range, which excludes its upper
    /// bound, picks uniformly: with three entries the index is 0, 1 or 2.
    /// </summary>
    public GameBgMusicContentInfo BgMusicResourceName(GameBgMusicType pMusicType)
    {
        // 配置了多个音乐文件时随机播放其中之一。
        if (!mBgMusicResNamess.ContainsKey(pMusicType))
        {
            return null;
        }
        GameBgMusicContentInfo []resInfos = mBgMusicResNamess[pMusicType];
        if (resInfos == null || resInfos.Length == 0)
        {
            return null;
        }
        else if (resInfos.Length == 1)
        {
            return resInfos[0];
        }
        return resInfos[UnityEngine.Random.Range(0, resInfos.Length)];
    }

    // init persistent background music database
    private void InitBgMusicInfos()
    {
        // Every type gets a one-element array, so only the single-entry branch of
        // BgMusicResourceName is reached for now. Dressup, Photo and Store share one resource
        // name, as do Hospital and Spa.
        mBgMusicResNamess = new Dictionary<GameBgMusicType, GameBgMusicContentInfo[]>();
        mBgMusicResNamess.Add(GameBgMusicType.MainMap, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_MainMap", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Dressup, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Dress_Photo_Store", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Feed, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_FeedInDoor", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Play, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Play", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Hospital, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Spa_Hospital", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Race, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Race", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Photo, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Dress_Photo_Store", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Store, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Dress_Photo_Store", 1.0f) });
        mBgMusicResNamess.Add(GameBgMusicType.Spa, new GameBgMusicContentInfo[1] { new GameBgMusicContentInfo("pony_BgMusic_Spa_Hospital", 1.0f) });
    }

    /// <summary>
    /// 游戏数据管理器的单例对象。
    /// </summary>
    private static GameData mSharedInstance;

    /// <summary>
    /// 游戏数据管理器的共享实例。
    /// </summary>
    public static GameData SharedData
    {
        get
        {
            // Creates the instance on first read and leaves its prefix empty, so the first read of
            // EncryptionPrefix loads the platform UUID. This getter does not call Init; the tables
            // stay null until Init runs.
            if (mSharedInstance == null)
            {
                mSharedInstance = new GameData();
                mSharedInstance.mEncryptionPrefix = string.Empty;
            }
            return mSharedInstance;
        }
    }

    /// <summary>
    /// 初始化《数据管理器》。
    /// </summary>
    public void Init()
    {
        // Order matters. InitMainCharacerInfos and InitDressUICategoryInfos must come before
        // InitDressConfigurationInfos, which reads the dress pose player data and the category
        // names. InitFeedCategoryDatas and InitStoreProductInfos must come before LoadRecord,
        // which fills the count dictionaries and the scene table they create. LoadRecord uses Add,
        // so it relies on those dictionaries having just been recreated.
        InitBgMusicInfos();
        // 主角小马的数据。
        InitMainCharacerInfos();
        // 基本穿搭的数据。
        InitDressUICategoryInfos();
        // 换装服饰状态数据。
        InitDressConfigurationInfos();
        // 喂食Category-UI数据。
        InitFeedCategoryDatas();
        // 内购商品数据。
        InitStoreProductInfos();
        // 场景切换的流程。
        InitSceneAnimFlowInfos();
        // 登场演示场景动画数据。
        InitSceneSignAnimInfos();
        // Award场景Npc名称设定。
        InitAwardSceneNpcNameInfo();
        // Fly Race Hospital Shower 场景动画数据初始化。
        InitFlyRaceHospitalSceneAnimData();
        // Shower Hospital Race 场景音效数据初始化。
        InitRaceHospitalSPASceneAudioData();
        // 场景名称设定。
        InitSceneName();
        // 设备信息数据。
        InitDeveiceInfoData();
        // 载入记录。
        LoadRecord();
    }

    #endregion

    #region Serial number encryption

    /// <summary>
    /// 加密前缀。
    /// </summary>
    public string EncryptionPrefix
    {
        get
        {
            // Fills the prefix from TallenorPlatformSpecialSettings.UUID when it is null or empty,
            // then reuses it. Every check hash in this class starts with this text, so a record
            // saved under one prefix fails its check if the prefix differs on a later run.
            if (string.IsNullOrEmpty(mEncryptionPrefix))
            {
                mEncryptionPrefix = TallenorPlatformSpecialSettings.UUID;
            }
            return mEncryptionPrefix;
        }
    }

    /// <summary>
    /// 验证后缀。
    /// </summary>
    private string VerificationSuffix
    {
        get
        {
            // Appended to a record's base key before hashing to form the key of its check value.
            // For example, invitation_remaining_times becomes
            // invitation_remaining_times_verification, and the hash text of that string is the
            // check key.
            return mVerificationSuffix;
        }
    }

    /// <summary>
    /// 加密用的前缀。
    /// </summary>
    private string mEncryptionPrefix;

    /// <summary>
    /// 验证位的后缀。
    /// </summary>
    private string mVerificationSuffix = "_verification";

    #endregion

    #region Red carpet scenario data

    /// <summary>
    /// 载入出场动画的小车根节点名称。
    /// </summary>
    public string RedCarpetCarRootBoneName
    {
        get
        {
            // Like the two camera path getters below, this returns a fixed string on every read;
            // renaming the node in the asset means changing it here.
            return "limo_002";
        }
    }

    /// <summary>
    /// 载入出场动画的相机跟随的节点目标路径。
    /// </summary>
    public string RedCarpetInitCameraFollowPath
    {
        get
        {
            return "camera_motion_1_CarEnter";
        }
    }

    /// <summary>
    /// 载入出场动画的相机比例的节点目标路径。
    /// </summary>
    public string RedCarpetInitCameraFocusPath
    {
        get
        {
            return "camera_focus_1_CarEnter";
        }
    }

    #endregion

    #region NPC Animation

    /// <summary>
    /// 场景内NPC姓名数据。
    /// </summary>
    private List<string> mCharacterNpcNames;

    /// <summary>
    /// 游戏内的NPC姓名数据。
    /// </summary>
    public List<string> CharacterNpcNames
    {
        get
        {
            // Returns the list itself, not a copy, so a caller that adds or removes names changes
            // it for every other caller. It is null until Init has run InitAwardSceneNpcNameInfo.
            return mCharacterNpcNames;
        }
    }

    #endregion

    #region SceneManager

    /// <summary>
    /// 场景Id对应的场景名称。
    /// </summary>
    public Dictionary<GameSceneId, string> mSceneName;

    #endregion

    #region Award

    #region Award-Npc-Name

    /// <summary>
    /// 初始化颁奖场景Npc名称信息。
    /// </summary>
    private void InitAwardSceneNpcNameInfo()
    {
        // Fifteen names in alphabetical order. The list is rebuilt on each call, replacing any
        // earlier instance that callers may still hold.
        mCharacterNpcNames = new List<string>();
        mCharacterNpcNames.Add("Amy");
        mCharacterNpcNames.Add("Angelina");
        mCharacterNpcNames.Add("Anne");
        mCharacterNpcNames.Add("Ava");
        mCharacterNpcNames.Add("Emma");
        mCharacterNpcNames.Add("Isabella");
        mCharacterNpcNames.Add("Jennifer");
        mCharacterNpcNames.Add("Judi");
        mCharacterNpcNames.Add("Julia");
        mCharacterNpcNames.Add("Mania");
        mCharacterNpcNames.Add("Mary");
        mCharacterNpcNames.Add("Sally");
        mCharacterNpcNames.Add("Sandra");
        mCharacterNpcNames.Add("Sara");
        mCharacterNpcNames.Add("Sophie");
    }

    /// <summary>
    /// 初始化SceneId对应的场景名称。
    /// </summary>
    private void InitSceneName()
    {
        // Scene ids and their names differ: FeedIndoor maps to Home_Scene, FeedOutdoor to
        // Playtime_Scene, Hospital to Clinic_Scene and Shower to Spa_Scene. mSceneName is public,
        // so callers index it directly, and an id without an entry throws KeyNotFoundException.
        mSceneName = new Dictionary<GameSceneId, string>();
        mSceneName.Add(GameSceneId.Dressup, "DressUp_Scene");
        mSceneName.Add(GameSceneId.Race, "Race_Scene");
        mSceneName.Add(GameSceneId.FeedIndoor, "Home_Scene");
        mSceneName.Add(GameSceneId.FeedOutdoor, "Playtime_Scene");
        mSceneName.Add(GameSceneId.Photo, "Photo_Scene");
        mSceneName.Add(GameSceneId.Store, "Store_Scene");
        mSceneName.Add(GameSceneId.Hospital, "Clinic_Scene");
        mSceneName.Add(GameSceneId.Shower, "Spa_Scene");
    }

    private void InitDeveiceInfoData()
    {
    }

    #endregion

    #endregion

    #region Award-Scene

    #region AwardScene-AnimFlow 

    /// <summary>
    /// 初始化场景切换动画的数据。
    /// </summary>
    private void InitSceneAnimFlowInfos()
    {
    }

    #endregion

    #endregion

    #region OutDoor-Scene

    /// <summary>
    /// 记录场景内的手势Icon已被使用。
    /// </summary>
    /// <param name="pSceneId">Scene identifier.</param>
    /// <param name="pGestureType">Gesture type.</param>
    public void GestureIconUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
    {
        // The key is the scene id text, an underscore and the gesture text; for GameSceneId.Race
        // it begins with Race_. The value is always 1, and unlike the progress records no check
        // value is written.
        PlayerPrefs.SetInt(pSceneId.ToString() + "_" + pGestureType.ToString(), 1);
    }

    public bool GestureIconIsUsed(GameSceneId pSceneId, TallenorGestureType pGestureType)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a gesture never marked reads as
        // unused.
        return PlayerPrefs.GetInt(pSceneId.ToString() + "_" + pGestureType.ToString()) != 0;
    }

    #endregion

    #region Sign-Scene

    /// <summary>
    /// 初始化签名场景的动画数据。
    /// </summary>
    private void InitSceneSignAnimInfos()
    {
        // Both sign player data use SpecialOneByOneOnce, 1.0f, no base clip and a one-entry list.
        // Each gets a fresh list, so the two share no list instance.
        List<TallenorRoleIdleAnimData> animDatas = null;
        // 登场演示动作数据。
        animDatas = new List<TallenorRoleIdleAnimData>();
        animDatas.Add(new TallenorRoleIdleAnimData("sign_in", null, null));
        mFansSignInAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce, 
        1.0f, null, animDatas, 
        null, null);
        // Signing 动画数据
        animDatas = new List<TallenorRoleIdleAnimData>();
        animDatas.Add(new TallenorRoleIdleAnimData("signing", null, null));
        mFansSigningAnimPlayerData = new TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimPlayerData.AnimSwitchMode.SpecialOneByOneOnce, 
        1.0f, null, animDatas,
        null, null);
    }

    /// <summary>
    /// 登场演示场景内角色出场随机动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData FansSignInAnimPlayerData
    {
        get
        {
            return mFansSignInAnimPlayerData;
        }
    }
    private TallenorRoleIdleAnimPlayerData mFansSignInAnimPlayerData;

    /// <summary>
    /// 登场演示场景内角色签名动作数据。
    /// </summary>
    public TallenorRoleIdleAnimPlayerData FansSigningAnimPlayerData
    {
        get
        {
            return mFansSigningAnimPlayerData;
        }
    }
    private TallenorRoleIdleAnimPlayerData mFansSigningAnimPlayerData;

    #endregion

    #region DressUp-Scene

    #region DressUp-Scene-UICategory

    /// <summary>
    /// 服饰状态设置分步骤类型数据。</br>
    /// key：代表步骤分类；</br>
    /// value：代表分类下的子分类（皮肤，头发，尾巴……）</br>
    /// sub-key:子分类;sub-value:子分类名称。</br>
    /// </summary>
    private Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> mDressCategoryStepInfos;

    private GameDressMainCategory[] mDressCategoryStepOrders;

    // 仅允许执行具有一键清除效果的UI分类名称。
    private HashSet<string> mDressAllowCleanUICategories;

    private List<string> mDressSupportChangeColorCategories;

    private string mDressColorSliderDefaultPalette;

    private Dictionary<string, string> mDressColorSliderPalettes;

    /// <summary>
    /// 初始化换装分类步骤信息。
    /// </summary>
    private void InitDressUICategoryInfos()
    {
        // One main category, Dressup, holds twelve sub categories, each mapped to a lowercase UI
        // name. These names are the keys used by every other dress table and by the asset manager,
        // so later code reads them from here instead of retyping them.
        mDressCategoryStepInfos = new Dictionary<GameDressMainCategory, Dictionary<GameDressSubCategory, string>>();
        Dictionary<GameDressSubCategory, string> subStepInfos = null;
        subStepInfos = new Dictionary<GameDressSubCategory, string>();
        subStepInfos.Add(GameDressSubCategory.Skin, "skin");
        subStepInfos.Add(GameDressSubCategory.Dress, "dress");
        subStepInfos.Add(GameDressSubCategory.Hair, "hair");
        subStepInfos.Add(GameDressSubCategory.Tail, "tail");
        subStepInfos.Add(GameDressSubCategory.Shoes, "shoes");
        subStepInfos.Add(GameDressSubCategory.Wing, "wing");
        subStepInfos.Add(GameDressSubCategory.Horn, "horn");
        subStepInfos.Add(GameDressSubCategory.Accessories, "accessories");
        subStepInfos.Add(GameDressSubCategory.Eyecolor, "eyecolor");
        subStepInfos.Add(GameDressSubCategory.Eyelash, "eyelash");
        subStepInfos.Add(GameDressSubCategory.Eyeshadow, "eyeshadow");
        subStepInfos.Add(GameDressSubCategory.Tattoo, "tattoo");
        mDressCategoryStepInfos.Add(GameDressMainCategory.Dressup, subStepInfos);

        // The order array holds one element, so anything stepping through DressCategoryStepOrders
        // sees only Dressup.
        mDressCategoryStepOrders = new GameDressMainCategory[]
        {
            GameDressMainCategory.Dressup
        };

        // Five UI names allow one-step clearing: accessories, dress, eyeshadow, shoes and tattoo.
        // Skin, hair, tail, wing, horn, eyecolor and eyelash are left out.
        mDressAllowCleanUICategories = new HashSet<string>();
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Accessories]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Eyeshadow]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes]);
        mDressAllowCleanUICategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Tattoo]);

        // Six UI names support recoloring: dress, hair, horn, shoes, tail and wing.
        mDressSupportChangeColorCategories = new List<string>();
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Horn]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Tail]);
        mDressSupportChangeColorCategories.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Wing]);

        // Only hair gets its own palette entry, and it holds the same path as the default, so
        // every category currently resolves to that one palette.
        mDressColorSliderDefaultPalette = "color/dressup_color_slider_default";
        mDressColorSliderPalettes = new Dictionary<string, string>();
        mDressColorSliderPalettes.Add(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair], "color/dressup_color_slider_default");
    }

    /// <summary>
    /// 获取一级换装分步骤下的信息字典。
    /// </summary>
    public Dictionary<GameDressSubCategory, string> DressUISubCategoryInfos(GameDressMainCategory pMainCategory)
    {
        // Returns null for any main category other than Dressup. Otherwise it returns the stored
        // dictionary itself, so callers should not modify it.
        if (!mDressCategoryStepInfos.ContainsKey(pMainCategory))
        {
            return null;
        }
        return mDressCategoryStepInfos[pMainCategory];
    }

    /// <summary>
    /// 换装一级步骤的顺序。
    /// </summary>
    public GameDressMainCategory[] DressCategoryStepOrders
    {
        get
        {
            return mDressCategoryStepOrders;
        }
    }

    /// <summary>
    /// 检查某个服饰配置UI分类是否支持一键删除操作。
    /// </summary>
    public bool DressUICategoryAllowCleaned(string pUICategoryName)
    {
        // Null or empty input returns false before the lookup. Otherwise HashSet's default string
        // comparison is exact and case-sensitive: "dress" is true, while "Dress" and "hair" are
        // false.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }
        return mDressAllowCleanUICategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// 检查某个服饰配置UI分类名称是否支持涂色。
    /// </summary>
    public bool GetDressSupportChangeColor(string pUICategoryName)
    {
        // List.Contains does a linear, case-sensitive scan of six names: "wing" returns true and
        // "eyecolor" returns false.
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return false;
        }
        return mDressSupportChangeColorCategories.Contains(pUICategoryName);
    }

    /// <summary>
    /// Null, empty and unmapped names all fall back to the default palette. For example, "tail" has
    /// no entry and gets the default, while "hair" gets its own entry.
    /// </summary>
    public string GetDressColorSliderPalette(string pUICategoryName)
    {
        if (string.IsNullOrEmpty(pUICategoryName))
        {
            return mDressColorSliderDefaultPalette;
        }

        if (!mDressColorSliderPalettes.ContainsKey(pUICategoryName))
        {
            return mDressColorSliderDefaultPalette;
        }
        return mDressColorSliderPalettes[pUICategoryName];
    }

    /// <summary>
    /// Scans every main category and returns the name from the first one that contains the sub
    /// category. With only Dressup present, Tattoo yields "tattoo". A sub category found nowhere
    /// returns string.Empty, not null.
    /// </summary>
    public string GetCategoryName(GameDressSubCategory pSubCategory)
    {
        foreach (KeyValuePair<GameDressMainCategory, Dictionary<GameDressSubCategory, string>> UICategory in mDressCategoryStepInfos)
        {
            if (UICategory.Value.ContainsKey(pSubCategory))
            {
                return UICategory.Value[pSubCategory];
            }
        }
        return string.Empty;
    }

    #endregion

    #region DressUp-Scene-Configuration

    /// <summary>
    /// 初始化换装状态设定。
    /// </summary>
    private void InitDressConfigurationInfos()
    {
        // Registers one UI entry per sub category with the shared asset manager. Each style entry
        // carries the UI name, three sprite strings (the first two identical, the third ending in
        // _s) and a one-element array naming the same category. Skin uses a different data type
        // that takes no such array. All UI names come from mDressCategoryStepInfos, which must
        // already be filled.
        TallenorDressAssetManager assetManager = TallenorDressAssetManager.SharedManager;
        //主类别参数的UI按钮呈现状态设定。
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Accessories],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_accessories", "dressup_btn_kind_accessories", "dressup_btn_kind_accessories_s"),
            new string[] { "accessories" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Dress],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_dress", "dressup_btn_kind_dress", "dressup_btn_kind_dress_s"),
            new string[] { "dress" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Eyecolor],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_eyecolor", "dressup_btn_kind_eyecolor", "dressup_btn_kind_eyecolor_s"),
            new string[] { "eyecolor" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Eyelash],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_eyelash", "dressup_btn_kind_eyelash", "dressup_btn_kind_eyelash_s"),
            new string[] { "eyelash" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Eyeshadow],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_eyeshadow", "dressup_btn_kind_eyeshadow", "dressup_btn_kind_eyeshadow_s"),
            new string[] { "eyeshadow" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Hair],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_hair", "dressup_btn_kind_hair", "dressup_btn_kind_hair_s"),
            new string[] { "hair" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Horn],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_horn", "dressup_btn_kind_horn", "dressup_btn_kind_horn_s"),
            new string[] { "horn" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Shoes],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_shoes", "dressup_btn_kind_shoes", "dressup_btn_kind_shoes_s"),
            new string[] { "shoes" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressSkinCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Skin],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_skin", "dressup_btn_kind_skin", "dressup_btn_kind_skin_s")
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Tail],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_tail", "dressup_btn_kind_tail", "dressup_btn_kind_tail_s"),
            new string[] { "tail" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Tattoo],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_tattoo", "dressup_btn_kind_tattoo", "dressup_btn_kind_tattoo_s"),
            new string[] { "tattoo" }
        ));
        assetManager.AddUICategoryData(new TallenorUIDressStyleCategoryData(mDressCategoryStepInfos[GameDressMainCategory.Dressup][GameDressSubCategory.Wing],
            new TallenorUIFrameSpriteButtonData("dressup_btn_kind_wing", "dressup_btn_kind_wing", "dressup_btn_kind_wing_s"),
            new string[] { "wing" }
        ));

        //对象配置参数的启用状态设置。
        Dictionary<string, TallenorDressModelPackConfigurationData> modelStatus = new Dictionary<string, TallenorDressModelPackConfigurationData>();
        // Thirteen model packs, one per sub category plus a basic pack, all given the same flag
        // pair (true, false) before the whole map goes to InitConfigurationDatas in one call.
        modelStatus.Add("model_accessories_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_basic_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_dress_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_eyecolor_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_eyeshadow_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_eyelash_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_hair_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_horn_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_shoes_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_skin_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_tail_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_tattoo_002", new TallenorDressModelPackConfigurationData(true, false));
        modelStatus.Add("model_wing_002", new TallenorDressModelPackConfigurationData(true, false));
        assetManager.InitConfigurationDatas(modelStatus);

        //对象穿着的特效设置：布尔值表示穿着对应的配件，角色需要带上光环特效
        Dictionary<string, bool> lightEffects = new Dictionary<string, bool>();
        
        // All six entries are false, so no category in this map currently switches the effect on.
        // The names tops, pants and skirt go to the same call as a separate set.
        lightEffects.Add("hair", false);
        lightEffects.Add("tail", false);
        lightEffects.Add("horn", false);
        lightEffects.Add("wing", false);
        lightEffects.Add("dress", false);
        lightEffects.Add("shoes", false);
        
        HashSet<string> subCategorys = new HashSet<string>();
        subCategorys.Add("tops");
        subCategorys.Add("pants");
        subCategorys.Add("skirt");
        assetManager.InitLightEffectCategoryConfigurationDatas(lightEffects, subCategorys);

        // 场景随机动作。
        assetManager.InitRoleAnimationConfigurationDatas(mCharacterDressPoseAnimPlayerData);
    }
    #endregion
    #endregion

    #region FeedOut-Scene

    #region FeedOut-Scene-UICategory

    /// <summary>
    /// 喂食或交互类UI-Category数据。
    /// </summary>
    private Dictionary<GameFeedCategory, GameFeedDragFrameButtonData> mFeedCategoryDatas;

    /// <summary>
    /// 交互对象的Prefab资源名称。
    /// </summary>
    private Dictionary<GameFeedCategory, string> mInteractionPrefabName;

    #region 交互影响类.

    private Dictionary<GameFeedCategory, GameInteractionAddStrengthData> mInteractionAddStrengthDatas;

    #endregion

    /// <summary>
    /// 初始化Feed交互页面UI的分类数据。
    /// </summary>
    private void InitFeedCategoryDatas()
    {

        // Each button data is keyed by its own Category property, so two entries with the same
        // category would make Dictionary.Add throw during Init. Only Heart uses a different word
        // in its strings, love, rather than its enum name.
        mFeedCategoryDatas = new Dictionary<GameFeedCategory, GameFeedDragFrameButtonData>();
        GameFeedDragFrameButtonData feedCategory = null;

        // 气球。
        feedCategory = new GameFeedDragFrameButtonData("balloon", GameFeedCategory.Balloon,
        FeedCountStyleType.HasHideCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_balloon"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 喷壶。
        feedCategory = new GameFeedDragFrameButtonData("nozzle", GameFeedCategory.Nozzle,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_nozzle"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 胡萝卜。
        feedCategory = new GameFeedDragFrameButtonData("carrot", GameFeedCategory.Carrot,
                FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_carrot"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 葡萄。
        feedCategory = new GameFeedDragFrameButtonData("grape", GameFeedCategory.Grape,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_grape"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 草。
        feedCategory = new GameFeedDragFrameButtonData("grass", GameFeedCategory.Grass,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_grass"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 冰淇淋。
        feedCategory = new GameFeedDragFrameButtonData("icecream", GameFeedCategory.Icecream,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_icecream"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 亲吻
        feedCategory = new GameFeedDragFrameButtonData("kiss", GameFeedCategory.Kiss,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_kiss"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 爱心
        feedCategory = new GameFeedDragFrameButtonData("love", GameFeedCategory.Heart,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_love"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 睡眠.
        feedCategory = new GameFeedDragFrameButtonData("sleep", GameFeedCategory.Sleep,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_sleep"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // Water.
        feedCategory = new GameFeedDragFrameButtonData("water", GameFeedCategory.Water,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_water"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 哨子。
        feedCategory = new GameFeedDragFrameButtonData("whistle", GameFeedCategory.Whistle,
        FeedCountStyleType.HasHideCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_whistle"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 功能礼盒礼物.
        feedCategory = new GameFeedDragFrameButtonData("gift", GameFeedCategory.Gift,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_gift"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        //lemon
        feedCategory = new GameFeedDragFrameButtonData("lemon", GameFeedCategory.Lemon,
        FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_lemon"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

		//Lolly
		feedCategory = new GameFeedDragFrameButtonData("lolly", GameFeedCategory.Lolly,
		FeedCountStyleType.HasShowCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_lolly"));
		mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 球
        feedCategory = new GameFeedDragFrameButtonData("toyball", GameFeedCategory.Toyball,
        FeedCountStyleType.HasHideCount, true, new GameFeedDragFrameButtonStyleData("feed_kind_toyball"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 抚摸。
        feedCategory = new GameFeedDragFrameButtonData("stroke", GameFeedCategory.Stroke,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_stroke"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // radio
        feedCategory = new GameFeedDragFrameButtonData("radio", GameFeedCategory.Radio,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_radio"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // wanttorace
        feedCategory = new GameFeedDragFrameButtonData("wanttorace", GameFeedCategory.WantToRace,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_wanttorace"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // wanttohospital
        feedCategory = new GameFeedDragFrameButtonData("wanttohospital", GameFeedCategory.WantToHospital,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_wanttohospital"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // wanttoshower
        feedCategory = new GameFeedDragFrameButtonData("wanttoshower", GameFeedCategory.WantToShower,
        FeedCountStyleType.NoCountLimit, false, new GameFeedDragFrameButtonStyleData("feed_kind_wanttoshower"));
        mFeedCategoryDatas.Add(feedCategory.Category, feedCategory);

        // 主类别列表散列映射数据。
        mMainCategoryInfos = new Dictionary<GameFeedMainCategory, List<GameFeedCategory>>();
        // Indoor holds the seven foods and Outdoor holds seven play items. Gift appears in neither
        // list, which is why the count methods test Gift separately before checking the Indoor
        // list.
        List<GameFeedCategory> feedCategorys = null;

        // 室内列表。
        feedCategorys = new List<GameFeedCategory>();
        feedCategorys.Add(GameFeedCategory.Grass);
        feedCategorys.Add(GameFeedCategory.Water);
        feedCategorys.Add(GameFeedCategory.Carrot);
        feedCategorys.Add(GameFeedCategory.Grape);
        feedCategorys.Add(GameFeedCategory.Lemon);
        feedCategorys.Add(GameFeedCategory.Icecream);
        feedCategorys.Add(GameFeedCategory.Lolly);
        mMainCategoryInfos.Add(GameFeedMainCategory.Indoor, feedCategorys);


        // 室外列表。
        feedCategorys = new List<GameFeedCategory>();
        feedCategorys.Add(GameFeedCategory.Kiss);
        feedCategorys.Add(GameFeedCategory.Heart);
        feedCategorys.Add(GameFeedCategory.Whistle);
        feedCategorys.Add(GameFeedCategory.Balloon);
        feedCategorys.Add(GameFeedCategory.Nozzle);
        feedCategorys.Add(GameFeedCategory.Toyball);
        feedCategorys.Add(GameFeedCategory.Radio);
        mMainCategoryInfos.Add(GameFeedMainCategory.Outdoor, feedCategorys);


        // 需要的交互对象资源名称。
        mInteractionPrefabName = new Dictionary<GameFeedCategory, string>();
        // GetInteractionPrefabName returns string.Empty for categories without an entry here, such
        // as Sleep or WantToRace.
        mInteractionPrefabName.Add(GameFeedCategory.Carrot, "home_carrot");
        mInteractionPrefabName.Add(GameFeedCategory.Grape, "home_grape");
        mInteractionPrefabName.Add(GameFeedCategory.Grass, "home_hay");
        mInteractionPrefabName.Add(GameFeedCategory.Icecream, "home_icecream");
        mInteractionPrefabName.Add(GameFeedCategory.Kiss, "home_kiss");
        mInteractionPrefabName.Add(GameFeedCategory.Heart, "home_heart");
        mInteractionPrefabName.Add(GameFeedCategory.Water, "home_bucket");
        mInteractionPrefabName.Add(GameFeedCategory.Balloon, "home_balloon");
        mInteractionPrefabName.Add(GameFeedCategory.Nozzle, "home_nozzle");
        mInteractionPrefabName.Add(GameFeedCategory.Gift, "home_gift");
        mInteractionPrefabName.Add(GameFeedCategory.Lemon, "home_lemon");
		mInteractionPrefabName.Add(GameFeedCategory.Lolly, "home_lolly");
		mInteractionPrefabName.Add(GameFeedCategory.Toyball, "home_toyball");
        mInteractionPrefabName.Add(GameFeedCategory.Stroke, "home_stroke");
        mInteractionPrefabName.Add(GameFeedCategory.Radio, "home_radio");

        //交互影响属性的数据。
        mInteractionAddStrengthDatas = new Dictionary<GameFeedCategory, GameInteractionAddStrengthData>();
        // Each entry stores a category and two integers. Foods and Sleep fill only the first
        // (Grass 12, Lemon 26), while play and affection items fill only the second (Heart 10,
        // Toyball 20). Categories without an entry, such as Gift, get null from
        // GetInteractionAddStrengthData.
        GameInteractionAddStrengthData feedInteractionData = null;
        // 睡眠
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Sleep, 10, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 草。
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Grass, 12, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 水。
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Water, 8, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 胡萝卜。
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Carrot, 18, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 冰淇凌。
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Icecream, 18, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 葡萄
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Grape, 18, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 柠檬
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Lemon, 26, 0);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
		// 棒棒糖
		feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Lolly, 18, 0);
		mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
		//爱心.
		feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Heart, 0, 10);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 亲吻
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Kiss, 0, 10);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 气球
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Balloon, 0, 15);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 喷壶
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Nozzle, 0, 15);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 球
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Toyball, 0, 20);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 抚摸。
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Stroke, 0, 15);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // 哨子
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Whistle, 0, 15);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);
        // radio
        feedInteractionData = new GameInteractionAddStrengthData(GameFeedCategory.Radio, 0, 15);
        mInteractionAddStrengthDatas.Add(feedInteractionData.category, feedInteractionData);

        // 礼物图片名称。
        mCategoryGiftSpriteNames = new Dictionary<GameFeedCategory, string>();
        // Besides the foods, only Nozzle and Gift have gift sprites. Every other category gets
        // string.Empty from GetCategoryGiftSpriteName.
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Carrot, "feed_gift_carrot");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Grape, "feed_gift_grape");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Grass, "feed_gift_grass");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Icecream, "feed_gift_icecream");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Water, "feed_gift_water");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Nozzle, "feed_gift_nozzle");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Lemon, "feed_gift_lemon");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Lolly, "feed_gift_lolly");
        mCategoryGiftSpriteNames.Add(GameFeedCategory.Gift, "feed_gift_gift");

        // 食物类别。
        mFoodCategorys = new List<GameFeedCategory>();
        // The seven foods, the same set as the Indoor list but in a different order.
        // CategoryIsFood, RandomFoodCategory and the two release-all methods all work over this
        // list.
        mFoodCategorys.Add(GameFeedCategory.Carrot);
        mFoodCategorys.Add(GameFeedCategory.Grape);
        mFoodCategorys.Add(GameFeedCategory.Grass);
        mFoodCategorys.Add(GameFeedCategory.Icecream);
        mFoodCategorys.Add(GameFeedCategory.Water);
        mFoodCategorys.Add(GameFeedCategory.Lemon);
        mFoodCategorys.Add(GameFeedCategory.Lolly);

        // 各类别的默认数量。
        mCategoryDefaultCounts = new Dictionary<GameFeedCategory, int>();
        // int.MaxValue marks a count as unlimited, because FeedCountLimitationIsReleased tests for
        // equality with it. Grass, Water, Kiss, Heart, Nozzle and Stroke start unlimited; Carrot,
        // Gift and Lemon start at 1; the rest start at 0. A category absent here, such as Radio,
        // also defaults to 0.
        mCategoryDefaultCounts.Add(GameFeedCategory.Carrot, 1);
        mCategoryDefaultCounts.Add(GameFeedCategory.Grape, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Grass, int.MaxValue);
        mCategoryDefaultCounts.Add(GameFeedCategory.Icecream, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Water, int.MaxValue);
        mCategoryDefaultCounts.Add(GameFeedCategory.Gift, 1);
        mCategoryDefaultCounts.Add(GameFeedCategory.Lemon, 1);
        mCategoryDefaultCounts.Add(GameFeedCategory.Lolly, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Kiss, int.MaxValue);
        mCategoryDefaultCounts.Add(GameFeedCategory.Heart, int.MaxValue);
        mCategoryDefaultCounts.Add(GameFeedCategory.Balloon, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Toyball, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Nozzle, int.MaxValue);
        mCategoryDefaultCounts.Add(GameFeedCategory.Whistle, 0);
        mCategoryDefaultCounts.Add(GameFeedCategory.Stroke, int.MaxValue);

        // Both dictionaries are created empty here and filled by LoadFeedCategoryRecord. That
        // method uses Add, so it must follow this method exactly once.
        mCategoryIndoorRemainingCounts = new Dictionary<GameFeedCategory, int>();
        mCategoryOutdoorRemainingCounts = new Dictionary<GameFeedCategory, int>();
    }

    /// <summary>
    /// 喂食主类别对应的UI-Category列表。
    /// </summary>
    private Dictionary<GameFeedMainCategory, List<GameFeedCategory>> mMainCategoryInfos;

    /// <summary>
    /// 获取一类喂食主类别下共有的UI-Category列表。
    /// </summary>
    public List<GameFeedCategory> FeedStepOrderCategorys(GameFeedMainCategory pFeedStepOrder)
    {
        // Returns the stored list itself, or null for a main category that has none.
        if (!mMainCategoryInfos.ContainsKey(pFeedStepOrder))
        {
            return null;
        }
        return mMainCategoryInfos[pFeedStepOrder];
    }

    /// <summary>
    /// 获取一个喂食UI分类类别下的UI资源数据。
    /// </summary>
    public GameFeedDragFrameButtonData FeedUICategoryData(GameFeedCategory pCategory)
    {
        if (!mFeedCategoryDatas.ContainsKey(pCategory))
        {
            return null;
        }
        return mFeedCategoryDatas[pCategory];
    }

    /// <summary>
    /// 获取交互对象需要动态加载的prefab名称。
    /// </summary>
    public string GetInteractionPrefabName(GameFeedCategory pCategory)
    {
        // Returns string.Empty rather than null for categories without a prefab name.
        if (!mInteractionPrefabName.ContainsKey(pCategory))
        {
            return string.Empty;
        }
        return mInteractionPrefabName[pCategory];
    }

    //交互对性格的影响Add值数据存取。
    public GameInteractionAddStrengthData GetInteractionAddStrengthData(GameFeedCategory pCategory)
    {
        // Returns null for categories with no entry, such as Gift or the WantTo categories.
        if (!mInteractionAddStrengthDatas.ContainsKey(pCategory))
        {
            return null;
        }
        return mInteractionAddStrengthDatas[pCategory];
    }

    #region content get

    /// <summary>
    /// 各类别礼物的图片名称配置。
    /// </summary>
    private Dictionary<GameFeedCategory, string> mCategoryGiftSpriteNames;

    /// <summary>
    /// 获取某类别礼物的图片名称。
    /// </summary>
    public string GetCategoryGiftSpriteName(GameFeedCategory pCategory)
    {
        if (!mCategoryGiftSpriteNames.ContainsKey(pCategory))
        {
            return string.Empty;
        }
        return mCategoryGiftSpriteNames[pCategory];
    }

    #endregion

    #region food

    private List<GameFeedCategory> mFoodCategorys;

    private Dictionary<GameFeedCategory, int> mCategoryDefaultCounts;

    /// <summary>
    /// Holds Gift and Indoor counts. These are the only feed counts written to PlayerPrefs.
    /// </summary>
    private Dictionary<GameFeedCategory, int> mCategoryIndoorRemainingCounts;

    /// <summary>
    /// Holds Outdoor counts. These live only in memory and are rebuilt from the defaults on every
    /// load.
    /// </summary>
    private Dictionary<GameFeedCategory, int> mCategoryOutdoorRemainingCounts;

    /// <summary>
    /// 检查一个类别是不是食物类型的类别。
    /// </summary>
    public bool CategoryIsFood(GameFeedCategory pCategory)
    {
        // A linear scan over the seven foods: Water returns true, Gift returns false.
        return mFoodCategorys.Contains(pCategory);
    }

    /// <summary>
    /// 获取一个随机的食物类型的类别。
    /// </summary>
    public GameFeedCategory RandomFoodCategory
    {
        get
        {
            // Unity's integer Random.Range excludes its upper bound, so with seven foods the index
            // runs from 0 to 6, each equally likely. The list must not be empty, or indexing at 0
            // throws.
            int randomIndex = UnityEngine.Random.Range(0, mFoodCategorys.Count);
            return mFoodCategorys[randomIndex];
        }
    }

    /// <summary>
    /// Gift is loaded first because it is in neither main list yet shares the indoor dictionary.
    /// Indoor counts come from checked PlayerPrefs records. Outdoor counts are never read from
    /// storage and restart at their defaults, e.g. Balloon 0 and Nozzle unlimited. The lists come
    /// from FeedStepOrderCategorys, so InitFeedCategoryDatas must have run.
    /// </summary>
    private void LoadFeedCategoryRecord()
    {
        //Gift
        int giftCount = LoadCategoryCount(GameFeedCategory.Gift);
        mCategoryIndoorRemainingCounts.Add(GameFeedCategory.Gift, giftCount);
        //Indoor
        foreach (GameFeedCategory category in FeedStepOrderCategorys(GameFeedMainCategory.Indoor))
        {
            int count = LoadCategoryCount(category);
            mCategoryIndoorRemainingCounts.Add(category, count);
        }
        //Outdoor
        foreach (GameFeedCategory category in FeedStepOrderCategorys(GameFeedMainCategory.Outdoor))
        {
            int count = CategoryDefaultCount(category);
            mCategoryOutdoorRemainingCounts.Add(category, count);
        }
    }

    private int LoadCategoryCount(GameFeedCategory pCategory)
    {
        // The record key is the decimal text of the enum name's hash, not the name itself. A
        // missing record yields the default (Carrot 1). A record whose check does not match yields
        // 0, not the default. For example, a stored count of 3 is accepted only if the check key
        // holds the hash of the prefix followed by "3".
        string countKey = pCategory.ToString().GetHashCode().ToString();
        if (!PlayerPrefs.HasKey(countKey))
        {
            return CategoryDefaultCount(pCategory);
        }
        int count = PlayerPrefs.GetInt(countKey);
        string verificationKey = (pCategory.ToString() + VerificationSuffix).GetHashCode().ToString();
        if ((EncryptionPrefix + count.ToString()).GetHashCode() == PlayerPrefs.GetInt(verificationKey))
        {
            return count;
        }
        return 0;
    }

    private void SaveCategoryCount(GameFeedCategory pCategory, int pCount)
    {
        // Negative totals are raised to 0; a count of 1 lowered by 3 is saved as 0. The in-memory
        // indoor entry is set first, then the value to store is read back through
        // FeedRemainingCount. The check value for that stored number is written beside it.
        pCount = Mathf.Clamp(pCount, 0, int.MaxValue);

        if (mCategoryIndoorRemainingCounts.ContainsKey(pCategory))
        {
            mCategoryIndoorRemainingCounts[pCategory] = pCount;
        }
        else
        {
            mCategoryIndoorRemainingCounts.Add(pCategory, pCount);
        }
        int count = FeedRemainingCount(pCategory);
        string countKey = pCategory.ToString().GetHashCode().ToString();
        PlayerPrefs.SetInt(countKey, count);
        string verificationKey = (pCategory.ToString() + VerificationSuffix).GetHashCode().ToString();
        int verificationValue = (EncryptionPrefix + count.ToString()).GetHashCode();
        PlayerPrefs.SetInt(verificationKey, verificationValue);
    }

    /// <summary>
    /// 获取一个种类的食物或者功能的默认数量。
    /// </summary>
    private int CategoryDefaultCount(GameFeedCategory pCategory)
    {
        // Categories without a configured default read as 0, so they start with nothing.
        if (!mCategoryDefaultCounts.ContainsKey(pCategory))
        {
            return 0;
        }
        return mCategoryDefaultCounts[pCategory];
    }

    /// <summary>
    /// 获取一个种类的食物或者功能的剩余数量。
    /// </summary>
    public int FeedRemainingCount(GameFeedCategory pCategory)
    {
        // Gift and Indoor categories read from the indoor dictionary, Outdoor ones from the
        // outdoor dictionary. A category in neither list, such as Sleep, or one not loaded yet,
        // reports 0. The Indoor test comes first, so a category in both lists would read its
        // indoor count.
        if (pCategory == GameFeedCategory.Gift
        || mMainCategoryInfos[GameFeedMainCategory.Indoor].Contains(pCategory))
        {
            if (mCategoryIndoorRemainingCounts.ContainsKey(pCategory))
            {
                return mCategoryIndoorRemainingCounts[pCategory];
            }
        }
        else if (mMainCategoryInfos[GameFeedMainCategory.Outdoor].Contains(pCategory))
        {
            if (mCategoryOutdoorRemainingCounts.ContainsKey(pCategory))
            {
                return mCategoryOutdoorRemainingCounts[pCategory];
            }
        }
        return 0;
    }

    /// <summary>
    /// 添加一个种类的食物或者功能的剩余数量。
    /// </summary>
    public void AddFeedRemainingCount(GameFeedCategory pCategory, int pCount)
    {
        // Gift and Indoor changes are saved through SaveCategoryCount and skipped entirely once
        // the count is int.MaxValue, so adding to Grass does nothing. Outdoor changes only touch
        // memory and are replaced on the next load. A negative pCount consumes items; indoor
        // totals stop at 0. Categories in neither list are ignored.
        if (pCategory == GameFeedCategory.Gift
        || mMainCategoryInfos[GameFeedMainCategory.Indoor].Contains(pCategory))
        {
            if (FeedCountLimitationIsReleased(pCategory))
            {
                return;
            }
            int currentCount = FeedRemainingCount(pCategory);
            currentCount += pCount;
            SaveCategoryCount(pCategory, currentCount);
        }
        else if (mMainCategoryInfos[GameFeedMainCategory.Outdoor].Contains(pCategory))
        {
            mCategoryOutdoorRemainingCounts[pCategory] += pCount;
        }
    }

    /// <summary>
    /// 种类的食物或者功能的剩余数量是否被无限化。
    /// </summary>
    public bool FeedCountLimitationIsReleased(GameFeedCategory pCategory)
    {
        // Equality with int.MaxValue is the only test, so a finite count that reaches that exact
        // value also reads as unlimited.
        return FeedRemainingCount(pCategory) == int.MaxValue;
    }

    // 查询一个种类的食物或者功能是否存在剩余数量。
    public bool FeedHasRemainingCount(GameFeedCategory pCategory)
    {
        // Unlimited categories return true before the comparison. The second read handles finite
        // counts: Grape at 0 returns false, Carrot at 1 returns true.
        if (FeedCountLimitationIsReleased(pCategory))
        {
            return true;
        }
        return FeedRemainingCount(pCategory) > 0;
    }

    // 无限化某个种类的食物或者功能的剩余数量。
    public void FeedReleaseRemainingCountLimitation(GameFeedCategory pCategory)
    {
        // Stores int.MaxValue through SaveCategoryCount so the unlimited state is kept with its
        // check value. Categories that are already unlimited skip the write.
        if (FeedCountLimitationIsReleased(pCategory))
        {
            return;
        }
        SaveCategoryCount(pCategory, int.MaxValue);
    }

    // 无限化所有种类的食物的剩余数量。
    public void FeedReleaseAllRemainingCountsLimitation()
    {
        // Every food is in the Indoor list, so each release goes through the indoor dictionary and
        // is stored.
        foreach (GameFeedCategory category in mFoodCategorys)
        {
            FeedReleaseRemainingCountLimitation(category);
        }
    }

    // 检查所有种类的食物的剩余数量是否无限化
    public bool FeedAllCountsLimitationIsReleased()
    {
        // Returns false at the first food that is not unlimited. With fresh defaults the first
        // food, Carrot at 1, ends the loop at once.
        foreach (GameFeedCategory category in mFoodCategorys)
        {
            if (!FeedCountLimitationIsReleased(category))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 增加功能类礼物的剩余数量
    /// </summary>
    public void AddFeedGiftCount(int pCount)
    {
        // Gift takes the indoor branch of AddFeedRemainingCount, so the new total is stored unless
        // Gift is already unlimited.
        AddFeedRemainingCount(GameFeedCategory.Gift, pCount);
    }

    #endregion
    #endregion

    #endregion

    #region Fly-Scene

    #region Fly-Scene-Config

    /// <summary>
    /// 飞行，比赛，SPA场景内对象的动画数据。
    /// </summary>
    private Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData> mGameSceneAnimDatas;

    /// <summary>
    /// 飞行，比赛，SPA场景内对象的动画数据列表。
    /// </summary>
    private Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>> mGameScenePlayerAnimDatas;

    private void InitFlyRaceHospitalSceneAnimData()
    {
        // Single-clip entries are keyed by animation type, and some also take a second string.
        // Race_Win uses dress_04 with 5.04, and Race_Lose uses dress_03 with 5.03. Fly_Glide and
        // Fly_Sprint both use fly_01, and Fly_Idle and Fly_Slow both use fly_02, but each is a
        // separate object.
        mGameSceneAnimDatas = new Dictionary<GameCharacterAnimType, GameSceneSimpleAnimData>();
        mGameScenePlayerAnimDatas = new Dictionary<GameCharacterAnimType, List<GameSceneSimpleAnimData>>();

        mGameSceneAnimDatas.Add(GameCharacterAnimType.Common_Idle, new GameSceneSimpleAnimData("idle"));
        //竞速小游戏动画数据
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Run, new GameSceneSimpleAnimData("race_run"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Jump, new GameSceneSimpleAnimData("race_jump"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Crouch, new GameSceneSimpleAnimData("race_crouch"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Win, new GameSceneSimpleAnimData("dress_04", "5.04"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Lose, new GameSceneSimpleAnimData("dress_03", "5.03"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Race_Collide, new GameSceneSimpleAnimData("run_collide"));
        //飞行场景动画数据
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Fly_Idle, new GameSceneSimpleAnimData("fly_02"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Fly_Glide, new GameSceneSimpleAnimData("fly_01"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Fly_Sprint, new GameSceneSimpleAnimData("fly_01"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Fly_Slow, new GameSceneSimpleAnimData("fly_02"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Fly_TakeOff, new GameSceneSimpleAnimData("fly_takeoff"));
        //医院场景动画数据
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_CureIdle, new GameSceneSimpleAnimData("cure_idle"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_PainThron, new GameSceneSimpleAnimData("cure_pain01"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_PainInjection, new GameSceneSimpleAnimData("cure_pain02"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_Wash, new GameSceneSimpleAnimData("cure_wash"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_Recovery, new GameSceneSimpleAnimData("cure_recovery"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_Thermometer, new GameSceneSimpleAnimData("cure_thermometer"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Hospital_Medicine, new GameSceneSimpleAnimData("cure_medicine"));
        //水疗场景动画数据
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_ShakeWater, new GameSceneSimpleAnimData("SPA_ShakeWater"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_StartFirst, new GameSceneSimpleAnimData("SPA_Start_0"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_UpdateFirst, new GameSceneSimpleAnimData("SPA_Update_0"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_EndFirst, new GameSceneSimpleAnimData("SPA_End_0"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_StartSecond, new GameSceneSimpleAnimData("SPA_Start_1"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_UpdateSecond, new GameSceneSimpleAnimData("SPA_Update_1"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_EndSecond, new GameSceneSimpleAnimData("SPA_End_1"));
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_Blower, new GameSceneSimpleAnimData("SPA_Blower"));
        //水疗小游戏动画数据
        mGameSceneAnimDatas.Add(GameCharacterAnimType.Shower_SingelCompleteOnce, new GameSceneSimpleAnimData("dress_01", "5.08"));
        // PlayerDatas
        List<GameSceneSimpleAnimData> anims = new List<GameSceneSimpleAnimData>();
        // Sizes of the list entries: Fly_SlowNormal has two clips, Shower_SingleComplete two,
        // Hospital_MessionAllComplete four, Shower_AllComplete ten (six of them idle), and
        // Race_WinLoop two. Only the keys in the Add calls below link each list to its type.
        anims.Add(new GameSceneSimpleAnimData("fly_normal"));
        anims.Add(new GameSceneSimpleAnimData("fly_glide"));
        List<GameSceneSimpleAnimData> anims2 = new List<GameSceneSimpleAnimData>();
        anims2.Add(new GameSceneSimpleAnimData("dress_01", "5.08"));
        anims2.Add(new GameSceneSimpleAnimData("idle"));
        List<GameSceneSimpleAnimData> anims4 = new List<GameSceneSimpleAnimData>();
        anims4.Add(new GameSceneSimpleAnimData("cure_recovery"));
        anims4.Add(new GameSceneSimpleAnimData("dress_01", "5.01"));
        anims4.Add(new GameSceneSimpleAnimData("dress_04", "5.04"));
        anims4.Add(new GameSceneSimpleAnimData("idle"));
        List<GameSceneSimpleAnimData> anims8 = new List<GameSceneSimpleAnimData>();
        anims8.Add(new GameSceneSimpleAnimData("dress_01", "5.01"));
        anims8.Add(new GameSceneSimpleAnimData("dress_02", "5.02"));
        anims8.Add(new GameSceneSimpleAnimData("dress_04", "5.04"));
        anims8.Add(new GameSceneSimpleAnimData("dress_05", "5.20"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));
        anims8.Add(new GameSceneSimpleAnimData("idle"));

        List<GameSceneSimpleAnimData> anims10 = new List<GameSceneSimpleAnimData>();

        anims10.Add(new GameSceneSimpleAnimData("idle"));
        anims10.Add(new GameSceneSimpleAnimData("dress_04", "5.04"));

        // Each list is stored by reference, so a caller that edits a returned list changes it for
        // every later caller.
        mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Fly_SlowNormal, anims);
        mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Hospital_MessionAllComplete, anims4);
        mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Shower_AllComplete, anims8);
        mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Shower_SingleComplete, anims2);
        mGameScenePlayerAnimDatas.Add(GameCharacterAnimType.Race_WinLoop, anims10);

    }

    /// <summary>
    /// 游戏内建场景内对象的动画数据存取。
    /// </summary>
    public GameSceneSimpleAnimData GameSceneAnimDatas(GameCharacterAnimType pType)
    {
        // Returns null for types that have no single-clip entry, such as Fly_SlowNormal, which
        // appears only in the list table.
        if (mGameSceneAnimDatas.ContainsKey(pType))
        {
            return mGameSceneAnimDatas[pType];
        }
        return null;
    }

    /// <summary>
    /// 游戏内建场景内对象的动画数据列表存取。
    /// </summary>
    public List<GameSceneSimpleAnimData> GameScenePlayerAnimDatas(GameCharacterAnimType pType)
    {
        // Returns null for types with no list entry, such as Race_Win, which appears only in the
        // single-clip table.
        if (mGameScenePlayerAnimDatas.ContainsKey(pType))
        {
            return mGameScenePlayerAnimDatas[pType];
        }
        return null;
    }

    #endregion

    #endregion

    #region Scene Sound

    /// <summary>
    /// 游戏内建场景内对象的音频数据。
    /// </summary>
    private Dictionary<GameAudioClipType, GameSceneSimpleAudioData> mGameSceneAudioClipDatas;

    /// <summary>
    /// 游戏内建场景内对象的音频数据列表。
    /// </summary>
    private Dictionary<GameAudioClipType, List<GameSceneSimpleAudioData>> mGameSceneAudioClipListData;

    private List<GameSceneSimpleAudioData> mRaceSceneAudioClipDatas;

    private List<GameSceneSimpleAudioData> mHospitalSceneAudioClipDatas;

    private List<GameSceneSimpleAudioData> mShowerSceneAudioClipDatas;

    // 初始化场景音频数据。
    private void InitRaceHospitalSPASceneAudioData()
    {
        // Each scene list holds type-tagged entries in the order they are added. One string can
        // serve several types: 4.12 is used by both medicine entries, and 1.01 by both bubble taps
        // and the hit-ground sound.
        mGameSceneAudioClipDatas = new Dictionary<GameAudioClipType, GameSceneSimpleAudioData>();
        mGameSceneAudioClipListData = new Dictionary<GameAudioClipType, List<GameSceneSimpleAudioData>>();
        // Shower
        mShowerSceneAudioClipDatas = new List<GameSceneSimpleAudioData>();
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_ToolFinishedAudio, "particle_effect"));//工具完成音效
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_BrushMoveAudio, "6.01"));//刷子
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_BrushDropAudio, "1.02"));//泡泡
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_ShampooMoveAudio, "6.02"));//挤瓶子
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_NozzleWorkAudio, "2.12"));//净水
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_TowelWorkAudio, "6.03"));//毛巾
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_BlowerWorkAudio, "6.04"));//吹风机
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_FlourWorkAudio, "6.06"));//涂粉
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_PerfumeWorkAudio, "6.05"));//喷香水
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_TipAudio, string.Empty));//提示
        mShowerSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Shower_TapBubbleAudio, "1.01"));//点击泡泡
        // Hospital
        mHospitalSceneAudioClipDatas = new List<GameSceneSimpleAudioData>();
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_CureListShowAudio, string.Empty));//治疗列表出现
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_MessionCompleteAudio, "4.01"));//任务完成
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_ClipCollideAudio, "4.02"));//碰撞镊子
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_InjectionWorkAudio, "4.03"));//打针
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_WashAudion, "4.05"));//清洗音效
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_InPlateAudio, "4.06"));//放盘子
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_SprayAudio, "4.04"));//喷雾音效
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_ThermometerAudio, "4.09"));//测体温
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_WoundplastWorkAudio, "4.07"));//创可贴
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_HeartWorkAudio, "4.08"));//心电图
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_SpliceBoneAudio, "4.10"));//接骨头
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_XRayMachineMoveAudio, "4.11"));//X光移动
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_EatMedcineAudio, "4.12"));//吃药
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_XRayFindAudio, "4.13"));//X光冲击波
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_EatMedcinePersonAudio, "4.12"));//吃药人类音
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_SickPersonAudio, "5.10"));//生病人类音
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_SprayPersonAudio, "5.11"));//喷雾人类音
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_InjectionOrClipPersonAudio, "5.12"));//针管镊子人类音
        mHospitalSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Hospital_RecoveryPersonAudio, "5.01"));//治疗完成人类音
        // Race
        mRaceSceneAudioClipDatas = new List<GameSceneSimpleAudioData>();
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_TimeCutAudio, "3.01"));//时间流逝音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_GetCoinAudio, "3.02"));//吃金币音效
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_GetFlyPropAudio, "3.03"));//吃飞行道具音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_GetPropAudio, "3.04"));//吃地面道具音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_CollideObstacleAudio, "3.05"));//碰撞障碍音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_JumpAudio, "3.06"));//跳动音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_CollideEndAudio, "3.08"));//撞死音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_ScoreAddingAudio, "3.09"));//加分音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_FontUIFallEffectAudio, "3.10"));//方块掉落音
        mRaceSceneAudioClipDatas.Add(new GameSceneSimpleAudioData(GameAudioClipType.Race_ShowSysUIAudio, string.Empty));//出现UI音
    }

    /// <summary>
    /// 获取游戏场景内的音频数据。
    /// </summary>
    /// <param name="pType">音频播放类型</param>
    /// <returns>音频数据</returns>
    public GameSceneSimpleAudioData GameSceneAudioClipData(GameAudioClipType pType)
    {
        // Returns null when the type has no entry, instead of throwing.
        if (mGameSceneAudioClipDatas.ContainsKey(pType))
        {
            return mGameSceneAudioClipDatas[pType];
        }
        return null;
    }

    /// <summary>
    /// 获取游戏场景内的音频数据列表。
    /// </summary>
    /// <param name="pType">音频播放类型</param>
    /// <returns>音频数据列表</returns>
    public List<GameSceneSimpleAudioData> GameSceneAudioClipListDatas(GameAudioClipType pType)
    {
        // Returns null when the type has no list entry, instead of throwing.
        if (mGameSceneAudioClipListData.ContainsKey(pType))
        {
            return mGameSceneAudioClipListData[pType];
        }
        return null;
    }

    /// <summary>
    /// 获取竞速场景内的音频数据。
    /// </summary>
    public List<GameSceneSimpleAudioData> GameRaceAudioClipListData
    {
        get
        {
            // Returns the list itself, as do the hospital and shower getters below, so edits made
            // by callers persist.
            return mRaceSceneAudioClipDatas;
        }
    }

    /// <summary>
    /// 获取医院场景内的音频数据。
    /// </summary>
    public List<GameSceneSimpleAudioData> GameHospitalAudioClipListData
    {
        get
        {
            return mHospitalSceneAudioClipDatas;
        }
    }

    /// <summary>
    /// 获取水疗场景内的音频数据。
    /// </summary>
    public List<GameSceneSimpleAudioData> GameShowerAudioClipListData
    {
        get
        {
            return mShowerSceneAudioClipDatas;
        }
    }

    #endregion

    #region Data storage

    /// <summary>
    /// 当前数据记录的版本号，版本对应升级发布的唯一的编号数值。
    /// </summary>
    private const int RECORD_VERSION = 1;

    /// <summary>
    /// 记录版本号的Key值。
    /// </summary>
    private string mRecordVersionKey = "record_version";

    /// <summary>
    /// 已载入的数据记录的版本号：-1表示新安装。
    /// </summary>
    private int mLoadedRecordVersion;

    /// <summary>
    /// 金币数量。
    /// </summary>
    private int mGoldCoinCount;

    /// <summary>
    /// 是否是首次检查新版本。
    /// </summary>
    private bool mIsFirstCheckNewVersion;

    /// <summary>
    /// 加载数据。
    /// </summary>
    public void LoadRecord()
    {
        // Order matters. The version is read before it is updated, so the flag set at the end
        // still sees the old value. The invitation, scene and feed loads need the prefix and
        // tables built earlier in Init. Each store item, hidden ones included, loads its own
        // purchase status.
        LoadRecrodVersion();
        UpdateRecordVersion();
        InvitationLoadRemainingTimes();
        LoadSceneLimitation();
        LoadRemoveAdsState();
        LoadFeedCategoryRecord();
        //store product
        foreach (TallenorStoreProductItemData data in mStoreProductDatas)
        {
            data.LoadPurchaseStatus();
        }
        //hidden store product
		foreach(TallenorStoreProductItemData data in mHiddenProductDatas.Values)
		{
			data.LoadPurchaseStatus();
		}
        // True after a fresh install (-1) or after any stored version other than 1; false when the
        // stored version already equals RECORD_VERSION.
        mIsFirstCheckNewVersion = mLoadedRecordVersion == RECORD_VERSION? false : true;
    }

    /// <summary>
    /// 保存数据。
    /// </summary>
    public void SaveRecord()
    {
        // Flushes pending PlayerPrefs writes. Here only the version update and the store purchase
        // paths call it, so values written by other setters wait for a later call.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 初始化当前加载的记录的版本号
    /// </summary>
    private void LoadRecrodVersion()
    {
        // A missing key gives -1, which RecordIsNewInstalled treats as a new install. The version
        // is stored in plain form under its own key, not hashed like the other records.
        if (PlayerPrefs.HasKey(mRecordVersionKey))
        {
            mLoadedRecordVersion = PlayerPrefs.GetInt(mRecordVersionKey);
        }
        else
        {
            mLoadedRecordVersion = -1;
        }
    }

    /// <summary>
    /// 更新当前版本号数据。
    /// </summary>
    private void UpdateRecordVersion()
    {
        // Writes 1 and flushes only when the loaded version differs, e.g. -1 on a first run.
        // mLoadedRecordVersion keeps its loaded value, so RecordVersionIsChanged stays true for
        // the rest of the session.
        if (!RecordVersionIsChanged) { return; }
        PlayerPrefs.SetInt(mRecordVersionKey, RECORD_VERSION);
        SaveRecord();
    }

    #region Status

    /// <summary>
    /// 已经加载过的数据记录的版本号是否发生变化。
    /// </summary>
    public bool RecordVersionIsChanged
    {
        get
        {
            return mLoadedRecordVersion == RECORD_VERSION ? false : true;
        }
    }

    /// <summary>
    /// 是否是新安装的程序。
    /// </summary>
    public bool RecordIsNewInstalled
    {
        get
        {
            // -1 is the only negative value LoadRecrodVersion sets on its own, but any stored
            // negative version would also count as a new install.
            return mLoadedRecordVersion < 0;
        }
    }

    /// <summary>
    /// 是否是首次检查新版本。
    /// </summary>
    public bool IsFristCheckNewVersion
    {
        get
        {
            return mIsFirstCheckNewVersion;
        }
        set
        {
            // Lets callers clear the flag once they have handled it. The value is not stored, so
            // the next LoadRecord works it out again from the record version.
            mIsFirstCheckNewVersion = value;
        }
    }

    #endregion

    #region Invitation

    /// <summary>
    /// 记录剩余次数的Key值。
    /// </summary>
    private string mInvitationRemainngTimesKey = "invitation_remaining_times";

    /// <summary>
    /// 体验剩余次数。
    /// </summary>
    private int mInvitationRemainingTimes;

    /// <summary>
    /// 将剩余次数数据记录到本地记录。
    /// </summary>
    private void InvitationSaveRemainingTimes()
    {
        // Stores the count under the hash text of its key, and the check under the hash of the key
        // plus suffix. For example, 5 remaining times stores 5 and the hash of the prefix followed
        // by "5".
        PlayerPrefs.SetInt(mInvitationRemainngTimesKey.GetHashCode().ToString(), mInvitationRemainingTimes);
        string verificationKey = (mInvitationRemainngTimesKey + VerificationSuffix).GetHashCode().ToString();
        int verification = (EncryptionPrefix + mInvitationRemainingTimes.ToString()).GetHashCode();
        PlayerPrefs.SetInt(verificationKey, verification);
    }

    /// <summary>
    /// 从数据记录中加载剩余次数数据。
    /// </summary>
    private void InvitationLoadRemainingTimes()
    {
        // A missing or unmatched record leaves the field as it was, 0 on a fresh instance, so
        // there are no times until something adds them or lifts the limit.
        string remainingKey = mInvitationRemainngTimesKey.GetHashCode().ToString();
        if (!PlayerPrefs.HasKey(remainingKey))
        {
            return;
        }
        int remainingTimes = PlayerPrefs.GetInt(remainingKey);
        string verificationKey = (mInvitationRemainngTimesKey + VerificationSuffix).GetHashCode().ToString();
        if ((EncryptionPrefix + remainingTimes.ToString()).GetHashCode() == PlayerPrefs.GetInt(verificationKey))
        {
            mInvitationRemainingTimes = remainingTimes;
        }
    }

    /// <summary>
    /// 体验次数限制是否被解除。
    /// </summary>
    public bool InvitationTimesLimitationIsReleased
    {
        get
        {
            // int.MaxValue is the unlimited marker here, as it is for feed counts.
            return mInvitationRemainingTimes == int.MaxValue;
        }
    }

    /// <summary>
    /// 解除体验次数限制。
    /// </summary>
    public void InvitationReleaseRemainingTimesLimitation()
    {
        // Logs the count before and after, then stores the marker together with its check value.
        if (InvitationTimesLimitationIsReleased) { return; }
        Debug.LogWarning("Before Release: " + mInvitationRemainingTimes);
        mInvitationRemainingTimes = int.MaxValue;
        Debug.LogWarning("After Release: " + mInvitationRemainingTimes);
        InvitationSaveRemainingTimes();
    }

    /// <summary>
    /// 是否还有体验次数可用。
    /// </summary>
    public bool InvitationHasRemainingTimes
    {
        get
        {
            // Unlimited returns true before the comparison; otherwise any positive count allows
            // entry.
            if (InvitationTimesLimitationIsReleased)
            {
                return true;
            }
            return mInvitationRemainingTimes > 0;
        }
    }

    /// <summary>
    /// 获取剩余次数。
    /// </summary>
    public int InvitationRemainingTimes
    {
        get
        {
            return mInvitationRemainingTimes;
        }
    }

    /// <summary>
    /// 给体验剩余次数加上n次。
    /// </summary>
    /// <param name="pTimes">Numbers of to add.</param>
    public void InvitationAddRemainingTimes(int pTimes)
    {
        if (InvitationTimesLimitationIsReleased)
        {
            return;
        }
        // After adding, the count is clamped to be non-negative; 1 plus -3 becomes 0. Once the
        // limit is lifted, adding is skipped, so the marker stays exact.
        mInvitationRemainingTimes += pTimes;
        mInvitationRemainingTimes = Mathf.Clamp(mInvitationRemainingTimes, 0, int.MaxValue);
        InvitationSaveRemainingTimes();
    }

    /// <summary>
    /// 体验给定的场景Id.
    /// </summary>
    public GameSceneId InvitationAllowSceneId
    {
        get
        {
            // Always FeedOutdoor. IsSceneAllowEnter uses it to let invitation times open that one
            // scene.
            return GameSceneId.FeedOutdoor;
        }
    }

    #endregion

    #region Daily reward

    /// <summary>
    /// 缓存每日打开场景的日期的Key值。
    /// </summary>
    private string mDailyPresentLastDayKey = "daily_present_last_date";

    /// <summary>
    /// 记录每日打开游戏的日期。
    /// </summary>
    public void DailyPresentSaveDate()
    {
        // Stores today's short date text, formatted with the current culture, together with a
        // check string. It returns early when today is already stored, so repeated calls in one
        // day write nothing. Unlike the integer records, the check is kept as the hash's decimal
        // text.
        string lastDayKey = mDailyPresentLastDayKey.GetHashCode().ToString();
        string lastDay = PlayerPrefs.GetString(lastDayKey);
        string today = DateTime.Today.ToShortDateString();
        if (lastDay == today) { return; }
        PlayerPrefs.SetString(lastDayKey, today);
        string verificationKey = (mDailyPresentLastDayKey + VerificationSuffix).GetHashCode().ToString();
        string verification = (EncryptionPrefix + today).GetHashCode().ToString();
        PlayerPrefs.SetString(verificationKey, verification);
    }

    /// <summary>
    /// 距离上次进入场景的相差的天数。
    /// </summary>
    public int DailyPresentIntervalDays
    {
        get
        {
            // No record yields 1, so a first run counts as a new day. Text that does not parse, or
            // fails its check, yields 0. Otherwise the result is whole days since the stored date:
            // 2 if saved the day before yesterday, 0 if saved today. TryParse uses the current
            // culture, as ToShortDateString did.
            string lastDayKey = mDailyPresentLastDayKey.GetHashCode().ToString();
            string timestamp = PlayerPrefs.GetString(lastDayKey);
            if (string.IsNullOrEmpty(timestamp))
            {
                return 1;
            }
            DateTime lastDay;
            if (!DateTime.TryParse(timestamp, out lastDay))
            {
                return 0;
            }
            string verificationKey = (mDailyPresentLastDayKey + VerificationSuffix).GetHashCode().ToString();
            if ((EncryptionPrefix + timestamp).GetHashCode().ToString() != PlayerPrefs.GetString(verificationKey))
            {
                return 0;
            }
            return (DateTime.Today - lastDay).Days;
        }
    }

    #endregion

    #region SceneLimitation

    /// <summary>
    /// 记录场景可进入状态的Key值。
    /// </summary>
    private string mSceneAllowEnterKey = "scene_allow_enter_id";

    /// <summary>
    /// 场景Id能否进入的记录。
    /// </summary>
    private Dictionary<GameSceneId, bool> mSceneAllowEnterLimitation;

    /// <summary>
    /// 场景Id是否能进入。
    /// </summary>
    public bool IsSceneAllowEnter(GameSceneId pSceneId)
    {
        // FeedOutdoor is open while invitation times remain, even if its unlock was never bought.
        // Every other case depends on the unlock table.
        if (pSceneId == InvitationAllowSceneId && InvitationHasRemainingTimes)
        {
            return true;
        }
        return IsSceneReleasedAllowEnter(pSceneId);
    }

    /// <summary>
    /// 场景是否已解除限制允许进入。
    /// </summary>
    public bool IsSceneReleasedAllowEnter(GameSceneId pSceneId)
    {
        // Scenes absent from the table can always be entered; listed scenes only when their flag
        // is true. For example, when only Store is listed, Photo returns true.
        return !mSceneAllowEnterLimitation.ContainsKey(pSceneId) || mSceneAllowEnterLimitation[pSceneId];
    }

    /// <summary>
    /// 释放场景Id的限制。
    /// </summary>
    public void ReleaseSceneAllowEnter(GameSceneId[] pSceneIds, bool pAllowEnter)
    {
        // The indexer adds or overwrites each flag, which is then stored. Unlocking FeedOutdoor
        // also lifts the invitation limit and sets every outdoor count to int.MaxValue in memory.
        // Those outdoor counts are not written, so the next LoadRecord starts them from the
        // defaults again.
        foreach (GameSceneId sceneId in pSceneIds)
        {
            mSceneAllowEnterLimitation[sceneId] = pAllowEnter;
            if (pAllowEnter && sceneId == GameSceneId.FeedOutdoor)
            {
                InvitationReleaseRemainingTimesLimitation();
                foreach (GameFeedCategory category in FeedStepOrderCategorys(GameFeedMainCategory.Outdoor))
                {
                    mCategoryOutdoorRemainingCounts[category] = int.MaxValue;
                }
            }
            SaveSceneLimitation(sceneId, pAllowEnter);
        }
    }

    /// <summary>
    /// 从数据记录中加载场景可进入状态数据。
    /// </summary>
    private void LoadSceneLimitation()
    {
        // The keys are copied into a list first, so the loop can assign flags while not
        // enumerating the dictionary it changes. Only a stored nonzero value that passes its check
        // turns a scene on. Missing, zero or unmatched records keep the false set by
        // InitStoreProductInfos, which must have run first.
        List<GameSceneId> sceneIds = new List<GameSceneId>();
        sceneIds.AddRange(mSceneAllowEnterLimitation.Keys);
        foreach (GameSceneId sceneId in sceneIds)
        {
            string sceneKey = MakeSceneAllowEnterKey(sceneId);
            if (!PlayerPrefs.HasKey(sceneKey)) { continue; }
            int allowEnter = PlayerPrefs.GetInt(sceneKey);
            if (allowEnter == 0) { continue; }
            string verificationKey = (sceneKey + VerificationSuffix).GetHashCode().ToString();
            if ((EncryptionPrefix + allowEnter.ToString()).GetHashCode() == PlayerPrefs.GetInt(verificationKey))
            {
                mSceneAllowEnterLimitation[sceneId] = true;
            }
        }
    }

    /// <summary>
    /// 缓存场景可进入状态的数据到数据记录。
    /// </summary>
    private void SaveSceneLimitation(GameSceneId pSceneId, bool pAllowEnter)
    {
        // Stores 1 or 0 under the scene's hashed key, and beside it the hash of the prefix plus
        // that digit.
        string sceneKey = MakeSceneAllowEnterKey(pSceneId);
        int allowEnter = pAllowEnter ? 1 : 0;
        PlayerPrefs.SetInt(sceneKey, allowEnter);
        string verificationKey = (sceneKey + VerificationSuffix).GetHashCode().ToString();
        int verification = (EncryptionPrefix + allowEnter.ToString()).GetHashCode();
        PlayerPrefs.SetInt(verificationKey, verification);
    }

    /// <summary>
    /// 创建场景可进入状态数据的保存记录Key值。
    /// </summary>
    private string MakeSceneAllowEnterKey(GameSceneId pSceneId)
    {
        // Formats the base key, an underscore and the enum name, e.g. scene_allow_enter_id_Photo,
        // and uses its hash text as the key. The check key then hashes this hash text again with
        // the suffix added.
        return string.Format("{0}_{1}", mSceneAllowEnterKey, pSceneId).GetHashCode().ToString();
    }

    #endregion

    #region Ads

    /// <summary>
    /// 记录广告停用状态的Key值。
    /// </summary>
    private string mRemoveAdsStateKey = "remove_ads";

    /// <summary>
    /// 游戏广告状态表示。
    /// </summary>
    private bool mAdsIsRemoved;

    /// <summary>
    /// 获取游戏广告是否被移除。
    /// </summary>
    public bool AdsIsRemoved
    {
        get
        {
            return mAdsIsRemoved;
        }
    }

    /// <summary>
    /// 移除游戏中的广告。
    /// </summary>
    public void RemoveAds()
    {
        // Returns early if ads are already removed; otherwise sets the flag and stores it with its
        // check value.
        if (mAdsIsRemoved) { return; }
        mAdsIsRemoved = true;
        SaveRemoveAdsState(true);
    }

    /// <summary>
    /// 缓存游戏广告状态。
    /// </summary>
    private void SaveRemoveAdsState(bool pRemoveAds)
    {
        // Same stored pattern as the other records: 1 or 0 under the hashed key, and its check
        // under the hashed key plus suffix.
        string removeAdsKey = mRemoveAdsStateKey.GetHashCode().ToString();
        int removeAds = pRemoveAds ? 1 : 0;
        PlayerPrefs.SetInt(removeAdsKey, removeAds);
        string verificationKey = (mRemoveAdsStateKey + VerificationSuffix).GetHashCode().ToString();
        int verification = (EncryptionPrefix + removeAds.ToString()).GetHashCode();
        PlayerPrefs.SetInt(verificationKey, verification);
    }

    /// <summary>
    /// 载入游戏广告状态信息。
    /// </summary>
    private void LoadRemoveAdsState()
    {
        mAdsIsRemoved = false;
    }

    #endregion

    #region Store

    private List<TallenorStoreProductItemData> mStoreProductDatas;

    private Dictionary<GameStoreProductId, TallenorStoreProductItemData> mHiddenProductDatas;

    public List<TallenorStoreProductItemData> StoreProductDatas
    {
        get
        {
            // Returns the list itself; it is null until InitStoreProductInfos has run.
            return mStoreProductDatas;
        }
    }

	public TallenorStoreProductItemData HiddenStoreData(GameStoreProductId pProductId)
	{
        // Returns null for product ids with no hidden entry.
        if(!mHiddenProductDatas.ContainsKey(pProductId))
        {
            return null;
        }
		return mHiddenProductDatas[pProductId];
	}

	public void PurchaseStoreProduct(string pProductBundleId)
	{
        // Marks only the first item with an equal bundle id as purchased and flushes. No match
        // does nothing.
        foreach(TallenorStoreProductItemData data in mStoreProductDatas)
        {
            if (data.BundleId == pProductBundleId)
            {
                data.Purchase();
                SaveRecord();
                return;
            }
        }
    }

    public void CheckStoreProduct()
    {   
        foreach (TallenorStoreProductItemData data in mStoreProductDatas)
        {
            // Reads an int under the key TorvilorCommon.GetIapId builds from each bundle id, with
            // 0 as the default. Only a stored 1 marks that item purchased, and each such item
            // triggers a flush.
            if (PlayerPrefs.GetInt(TorvilorCommon.GetIapId<string>(data.BundleId), 0) == 1)
            {
                data.Purchase();
                SaveRecord();
            }
        }
    }

    private void InitStoreProductInfos()
    {
        //scene limitation.
        if (mSceneAllowEnterLimitation == null)
        {
            // Reuses the dictionary if it already exists, clearing it so a second Init rebuilds
            // the table from scratch.
            mSceneAllowEnterLimitation = new Dictionary<GameSceneId, bool>();
        }
        else
        {
            mSceneAllowEnterLimitation.Clear();
        }
        // The channel name decides which scenes start locked: one channel name locks Photo and
        // Shower, every other locks only Store.
        if (WJUtils.GetChannelName() == "HUAWEI")
        {
            mSceneAllowEnterLimitation.Add(GameSceneId.Photo, false);
            mSceneAllowEnterLimitation.Add(GameSceneId.Shower, false);
        }
        else
        {
            mSceneAllowEnterLimitation.Add(GameSceneId.Store, false);
        }
        GamePluginManager pluginManager = GamePluginManager.ShareManager;
        //store product
        TallenorStoreProductItemData storeItemData = null;
        if (mStoreProductDatas == null)
        {
            mStoreProductDatas = new List<TallenorStoreProductItemData>();
        }
        else
        {
            mStoreProductDatas.Clear();
        }
        
        // Each product is built with the encryption prefix, the bundle id from the plugin manager,
        // a title key, button sprite data and one content entry naming the scene it unlocks: Photo
        // first, then Shower. Reading EncryptionPrefix here loads the UUID, so it is set from this
        // point in Init onward.
        storeItemData = new TallenorStoreProductItemData(EncryptionPrefix,
        pluginManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo), "txt_store_product_title_04",
            new TallenorUISpriteButtonData("store_unlock_photo", string.Empty), string.Empty,
            new TallenorStoreProductItemContentBaseData[] { new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] { GameSceneId.Photo }) });
        mStoreProductDatas.Add(storeItemData);

        storeItemData = new TallenorStoreProductItemData(EncryptionPrefix,
        pluginManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Shower), "txt_store_product_title_06",
            new TallenorUISpriteButtonData("store_unlock_shower", string.Empty), string.Empty,
            new TallenorStoreProductItemContentBaseData[] { new GameStoreProductItemContentSceneLimitationData(new GameSceneId[] { GameSceneId.Shower })});
        mStoreProductDatas.Add(storeItemData);

        //hidden store product
        if (mHiddenProductDatas == null)
        {
			mHiddenProductDatas = new Dictionary<GameStoreProductId, TallenorStoreProductItemData>();
        }
        else
        {
			mHiddenProductDatas.Clear();
        }
        // Runs after both collections exist, so purchases already recorded under the store key are
        // applied during Init, before LoadRecord loads each item's own status.
        CheckStoreProduct();
    }
     #endregion
    #endregion
}
