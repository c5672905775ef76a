/*
 * Shared constant tables for the game client: numeric IDs for static effects, guide ID thresholds,
 * value type tags for table variables, UI arrangement and panel IDs, sort depths for UI layers, UI
 * view event codes and world UI spaces. Every type here is a flat list of named integers with no
 * methods, so callers can only compare, switch on or cast these values. TableVarType and
 * UIArrangeID end in a Max member one past their last real entry. StaticEffectID gives two of its
 * values a second name.
 */
using System;

namespace Com
{
    /// <summary>
    /// Each value is written out explicitly, in no numeric order, from 10007 up to 40000064.
    /// Nothing in the enum stops a new member from reusing a value already taken, and the compiler
    /// accepts repeated enum values without a warning.
    /// </summary>
    public enum StaticEffectID
    {
        /// <summary>
        /// Zero is the default of any StaticEffectID field or array element, so an unset effect
        /// reads as None rather than as a real ID.
        /// </summary>
        None = 0,
        Effect_Harted = 110048, // 红心标志
        TaskClearStamp = 10009, // 任务点结算特效
        TaskCollect = 200272,       // 任务收集获得效果
        EquipGetEff01 = 1000001, // 获得徽章效果1
        EquipGetEff02 = 1000002, // 获得徽章效果2
        MagicBoxPurpleMagicExistEffectID = 10007,   // 魔力宝盖亮效果
        MagicBoxGoldMagicExistEffectID = 10008,     // 魔力宝盖亮效果
        MagicBoxOtherMagicOpenEffectID = 10018,     // 魔力锁盖打开效果
        MagicBoxPurpleMagicOpenEffectID = 10019,     // 魔力锁盖打开效果
        MagicBoxGoldMagicOpenEffectID = 10020,     // 魔力锁盖打开效果
        ChatMicPressEffect = 10021,                // 聊天按住说话效果
        /// <summary>
        /// SkillslotsUnLock and SkillSlotOpenEffect both equal 10061, so at run time they cannot be
        /// told apart, and ToString on 10061 may print either name.
        /// </summary>
        SkillslotsUnLock = 10061,                  // 技能槽解锁效果
        SkillUpLevel = 10062,                      // 技能升级效果
        TalentUpLevel = 10063,                     // 天赋升级效果
        TalentOpen = 10135,                        // 天赋激活效果
        FishingPerfectEffectID = 40000064,          // 钓鱼术 完美动画
        FishingGoodEffectID = 40000063,             // 钓鱼术 很棒动画
        ArenaGiftBoxEffectID = 10048,               // 竞技场礼盒亮效果
        WishActivityBtnEffect = 10073,              // 许愿活动按钮特效
        SuccExplodeEffect = 10074,                  // 狩猎成功爆炸特效
        BALL_EFFECT_ID = 300039,                    // 从左菜单点击获取加工回梦溪球 包含光效 （另一种, 蓝色）
        BALL_EFFECT_ID2 = 300065,                   // 从左菜单点击获取加工回梦溪球 包含光效  (一种)
        TaskPurpleEffect = 110002,                  // （操作迷你圆盘上的任务）到达对应的任务点 后 对应的紫色点（在迷你圆盘上）播放的特效（类似呼吸一样循环播放）
        /// <summary>
        /// Same value as SkillslotsUnLock. A switch can list only one of the two as a case label,
        /// because both labels are the constant 10061.
        /// </summary>
        SkillSlotOpenEffect = 10061,                // 技能槽解锁的特效
        FlyWingEffect = 17300,                      // 飞行系统飞行翅膀特效
        FlyShowEffect = 17302,                      // 飞行降落冻结特效
        HoolClawRopeMEffect = 17305,                // 男性主角使用龙吟钩双手抛出的红色绳子
        HoolClawRopeFEffect = 17306,                // 女性主角使用龙吟钩双手抛出的红色绳子
        CDClearEffect = 200006,                     // CD特效
        PartnerCDClearEffect = 200082,              // 伙伴闪闪发亮特效
        FoundClueEffect = 34000001,                 // 扫描探明线索特效技能
        FashionDrawShowJumpEffect = 10114,          // 时装设计图跳出特效
        FashionDrawFlyEffect = 10115,               // 时装设计图飞入特效
        FashionMakeFashionEffect = 10116,           // 时装制作成品特效
        FashionMakeMatEffect = 10117,               // 时装制作材料模型特效
        FashionMakeBoomEffect = 10118,              // 时装制作爆炸特效
        FashionMakeGatherEffect = 10123,            // 时装制作后的聚集特效
        SkillTriggerEffect = 10125,                 // 技能触发特效
        SignInBoxEffect = 10130,                    // 签到宝箱预览特效
        SignInBoxOpenEffect = 10131,                // 签到宝箱开启特效
        SignInGetRewardEffect2 = 10075,             // 签到宝箱开启后道具获取
        UIClickEffect = 201023,                     // 通用UI点击特效
        UIClickEffectInCreateRole = 201022,         // 角色创建界面UI点击特效
        NewFuncOpen = 200283,
        InteractionBtnNormalEffect = 10091,         // 互动按钮可点击特效
        SwitchSceneEffect = 110022,                 // 场景切换特效
        FlyLandEffect = 40000047,                   // 飞行系统技能落地效果
        JumpStartEffect = 40000048,                 // 飞行系统技能起跳效果
        SleepEffect = 40009,                        // 睡的效果
        CollectCorpseFlyEffect = 30000052,          // 采集ATB漂浮的药草与蘑菇在药草图鉴中与这两种特效配合使用
        CollectCorpseStayEffect = 30000053,         // 采集ATB漂浮的药草与蘑菇在药草图鉴中与这两种特效配合使用
        CollectCorpseHitEffect = 30000054,          // 采集ATB飘浮物碰撞到挡板后特效
        GetSpecialRewardEffect = 10205,               //  获得特殊道具特效
        PlayerLvUpEff=110001,                      //升级特效
        SelectTargetEffectFriend = 17033,          //选中目标光圈特效友方
        SelectTargetEffectEnemy = 17034,           //选中目标光圈特效敌方
        CatchMonsterThrowEffect = 102001,      //通灵扔出的武魂特效
        CatchMonsterDisappearEffect = 102002,  //请神武魂消失特效
        CatchMonsterTrackEffect = 102003,       //请神追踪效果

        // 新武魂系统特效
        SoulRingStoneAroundEffect = 200164,     //祭炼没有技能石头环绕效果
        SoulRingSkillPointEffect = 200166,      //祭炼有技能武魂加号
        SoulRingSkillLinkEffect = 200165,       //祭炼有技能石头环绕
        SoulRingSkillAroundEffect = 200167,     // 技能升阶有技能武魂旋转
        SoulRingSkillMaxTriangleEffect = 200168, //三角特效
        SoulRingSkillMaxRingEffect = 200169,    //圆圈特效
        SoulRingSkillMaxAroundEffect = 200170,      //技能到满级旋转
        SoulRingSkillLevelUpToCenter = 200181,      // 技能升级旋转到中间
        AvatarBgEffect = 90001,                 //头像背景特效
        DungeonSettlePanelShowEffect = 200039,  // 副本结算界面展示特效
        SoulHunterForestSettleFailPanelShowEffect = 200050, //猎魂森林失败结算界面特效

        SoulForceUpgradeShow = 200051,                       // 魂力升级界面展示
        SoulForceCulivateParticle = 200026,                  // 魂力修炼中粒子特效
        SoulForceRealmApproveHeadEffect = 200381,            // 魂力境界审批激活效果

        AdventureWeekActiveCanGetRewardEffect = 200065, // 冒险手册周活跃度奖励Item可领取特效
        AdventureWeekActiveGetRewardEffect = 200066, // 冒险手册周活跃度奖励Item已领取特效

        SingleQualifySettleWin = 200080, // 单人资格赛胜利特效
        SingleQualifySettleLose = 200081, // 单人资格赛失败特效

        LightGameSucessEff = 10293,             //光游戏成功特效
        LightGameImgBgEff = 10294,              //光游戏背景图流动特效

        PartnerDrawCardLinkEffect = 200096,     // 伙伴抽卡羁绊激活特效
        /// <summary>
        /// 200228 is also SoulCardEffectFlyEnd, so a comparison against either name matches both.
        /// </summary>
        MysteriousAcupointSelectEffect = 200228, // 穴位popup中选择二级天赋时播放背景特效
        MysteriousAcupointUpperEffect = 200229,  // 穴位popup中二级天赋开启时播放 背景循环特效
        MysteriousAcupointLevelMaxEffect = 200230, // 穴位popup中二级天赋升至最大时播放外围循环特效
        /// <summary>
        /// The energy effects run consecutively from 200231 to 200235 in the hit order described
        /// beside them. The surround effect (200236) and the unlock effect (200237) follow straight
        /// on.
        /// </summary>
        MysteriousEnergyEffectLow = 200231, // 第一次击打成功特效
        MysteriousEnergyEffectPrimary = 200232, // 第二次击打成功特效
        MysteriousEnergyEffectMiddle = 200233, // 第三次击打成功特效
        MysteriousEnergyEffectHigh = 200234, // 第四次击打成功特效
        MysteriousEnergyEffectFull = 200235, // 击打满时触发特效
        MysteriousEnergyEffectSurround = 200236, // 灵力击打外围循环特效
        MysteriousAcupointUnLockEffect = 200237, // 二级天赋穴位开启时播放特效

        /// <summary>
        /// The four draw-card result effects take the consecutive values 90108 to 90111.
        /// </summary>
        PartnerDrawCardResultEffectBlue = 90108, // 伙伴抽卡结果抽到蓝卡特效
        PartnerDrawCardResultEffectPurple = 90109, // 伙伴抽卡结果抽到紫卡特效
        PartnerDrawCardResultEffectGold = 90110, // 伙伴抽卡结果抽到金卡特效
        PartnerDrawCardResultChangeEffect = 90111, // 伙伴抽卡结果抽到紫卡，变为金卡特效

        HiddenWeaponActiveEffect = 110100, // 解锁隐藏武器2.2星时特效

        /// <summary>
        /// The default and the four rare entries take the consecutive range 200130 to 200134, so
        /// RareN equals 200130 + N.
        /// </summary>
        SoulBoneEffectDefalut = 200130,               // 魂骨特效
        SoulBoneEffectRare1 = 200131,
        SoulBoneEffectRare2 = 200132,
        SoulBoneEffectRare3 = 200133,
        SoulBoneEffectRare4 = 200134,

        ClickBlockAreaEffectID = 90165,     // 2.5终面射击玩法 前往B区小队成员发射特效
        UnlockFancyEffect = 200284, // 好友装扮使用新装扮解锁特效
        AirWallHitEffectID = 90208,           // 10米空气墙碰撞特效
        PresentEffect = 200285,            //  赠礼礼盒特效
        MagicPupilSpreadEffID = 90220,    // 魔力瞳 魔法扩散特效

        SoulCardEffectGetCard = 200366,         // 昊天星宫-获得特效
        SoulCardEffectFlyEffect = 200367,       // 昊天星宫-飞行特效
        SoulCardSpecialDefault = 200328,        // 昊天星宫-元素特殊轮缘
        SoulCardFrontDefault = 200330,          // 昊天星宫-猎魂面板特效
        /// <summary>
        /// Shares 200228 with MysteriousAcupointSelectEffect, so Enum.GetName or ToString on that
        /// number can return either name.
        /// </summary>
        SoulCardEffectFlyEnd = 200228,          // 昊天星宫-飞行结束特效
        SoulCardDungeonHighRareEffect = 200356, // 昊天星宫-副本关卡出金卡
        SoulCardDungeonRefreshEffect = 200357,  // 昊天星宫-副本关卡刷新特效

        TopTaskOnEnterPlane=900234, //时空飞机 主界面顶部任务显示特效
        TopTaskPlayStory=900235, //时空飞机 主界面顶部任务播放故事特效

        Dorm_TeaWaterEffectID = 95002,
        Dorm_LightEffectID = 95001,

        AvtivityRewardEffect = 200282, // 领取活动奖励特效

        DouluoBadgeUpgradeEffect = 200467,// 斗罗徽章升级特效

        AvatarShowBgEffect = 200572, //玩家头像背景特效

        CannonFireEffect = 10065, // 7星城打炮特效

        CannonMapTargetEffect = 10320, // 大炮地图聚焦特效

        SoulForceBigHerbEndEffectID = 220003,  // 野心草大结算特效

        SoulResonanceNpcActiveEffectID = 300120, // 魂灵跳跃续上最后一格
        SoulResonanceNpcNotActiveEffectID = 300117, // 在池子边点击魂灵激活预览框
        SoulResonanceShowNpcActiveEffectID = 300121, // 魂灵跳跃续上最后一格
        SoulResonanceShowActiveEffectID = 200382, // 页游角色形象激活属性出现光波特效

        RedPackBtnEffectID = 201202, // 红包主界面按钮特效
    }
    /// <summary>
    /// Three thresholds: 1000, then ten times that, then double again. No member is zero, so
    /// default(StaticGuideID) holds 0, which has no name.
    /// </summary>
    public enum StaticGuideID {
        SerialMax = 1000,
        TriggerMax = 10000,
        FreshGuild = 20000, // 新手指引
    };
    /// <summary>
    /// Stored as a byte, with members numbered implicitly from None = 0 to Vector3 = 11. The first
    /// ten match FireEngine.VarType (Bool = 1 through Binary = 9), so a cast between the two enums
    /// keeps those names. Vector2 (10) cast to VarType becomes VarType.Max, and Vector3 (11)
    /// becomes an unnamed value.
    /// </summary>
    public enum TableVarType : byte
    {
        None,                   // "无"

        Bool,                   // "bool"

        Int32,                  // "int32"

        Int64,                  // "int64"

        Float,                  // "float"

        Double,                 // "double"

        String,                 // "string"

        WideStr,                // "wide"

        UserData,               // "user"

        Binary,                 // "binary"

        Vector2,                // "vec2"

        Vector3,                // "vec3"

        /// <summary>
        /// Max is 12, one past Vector3, so an array of length (int)Max has exactly one slot for
        /// each member from None to Vector3.
        /// </summary>
        Max,
    }

    /// <summary>
    /// UI节点的排序枚举
    /// </summary>
    public enum UIArrangeID
    {
        None,

        MB_ChatMiniPage,            // "聊天栏迷你"

        /// <summary>
        /// MB_ChatMiniPage takes 1 implicitly. This member jumps to 14, leaving 2 to 13 without
        /// names, and the members after it count on from there: MB_FlowMenuContainer is 15, and so
        /// on up to MB_SpecialFuncContainer at 20.
        /// </summary>
        MB_BottomMenuContainer = 14, // "底部菜单容器"
        MB_FlowMenuContainer,       // "社交菜单容器"
        MB_ConchSound,              // "对话框"
        MB_TalkTips,                // "系统聊天消息"
        MB_GlobalMsg,               // "全局提示系统"
        MB_SkillBarContainer,       // "技能列表容器"
        MB_SpecialFuncContainer,    // "快捷按钮列表"


        /// <summary>
        /// Max is therefore 21, not the nine members declared before it. An array of length
        /// (int)Max covers every value but leaves slots 2 to 13 unused.
        /// </summary>
        Max,                        // "枚举最大值"
    }

    /// <summary>
    /// Only four fixed points have names. CustomPanelBegin (2048) and InnerPageBegin (3072) sit
    /// 1024 apart. Casting any other int to UIID is legal in C# and gives an unnamed value.
    /// </summary>
    public enum UIID
    {
        NONE = 0,
        LoginPanel = 1,
        CustomPanelBegin = 2048,
        InnerPageBegin = 3072,
    }

    /// <summary>
    /// UI节点排序层级定义
    /// </summary>
    public static class UISortIndex
    {
        /// <summary>
        /// The only negative constant, so it is below every other value in this class.
        /// </summary>
        public const int LOWER_BOTTOM = -2;        //景深最底层(当前最低层级)
        /// <summary>
        /// After LOWER_BOTTOM the constants are listed from highest to lowest, except the last
        /// pair, where ACHIEVEMENT_PANEL (8000001) is one above GLORYMEDALREACH_PANEL (8000000).
        /// Some neighbours differ by just 1: GM_PANEL and WEB_PANEL, STORY_PANEL and
        /// STORY_QTE_PANEL, FLOAT_PANEL and 20000000. No free value is left between those pairs.
        /// </summary>
        public const int WEB_PANEL = 60000001;     //faceBook弹窗
        public const int GM_PANEL = 60000000;      //gm弹窗
        public const int LOADING_PANEL = 50000000; //切换场景常驻
        public const int SYSTEM_MSGBOX = 40000000; //提示
        public const int LOCK_SCREEN = 30000300;   //锁屏
        public const int STORY_QTE_PANEL = 30000201;//剧情QTE
        public const int STORY_PANEL = 30000200;    //剧情
        public const int TIPTOP_PANEL = 30000001;   //顶层对话框
        public const int FLOAT_PANEL = 20000001;    //大界面
        public const int TOP_PANEL = 10000000;      //主界面
        public const int DANMAKU_PANEL = 9000000;   //视频弹幕界面(仅次于主界面)
        public const int GLORYMEDALREACH_PANEL = 8000000;//段位成就
        public const int ACHIEVEMENT_PANEL = 8000001;//成就弹窗
    }

    /// <summary>
    /// Codes are assigned by hand as one unbroken run from Invalid = 0 to
    /// OnAppearanceEnterLocationChange = 72, each used once. Invalid is also what an unassigned
    /// field of this type holds.
    /// </summary>
    public enum UIViewEvent
    {
        Invalid = 0,
        ChatEmojiInput = 1,
        ChatHistoryInput = 2,
        ChatItemInput = 3,
        ChatFunnySaying = 4,
        ChatExchangeSell = 5,
        ChatTaskHelp = 6,
        ChatInputClose = 7,
        ChatInputSwitch = 8,
        ChatGlory = 9,
        MailContentRefresh = 10,
        SocialSelectContacts = 11,
        SocialInputExpress = 12,
        HideContactChatList = 13,
        CreateStoryBubble = 14,
        SocialActionPageOpened = 15,
        SocialActionPageClosed = 16,
        OnTeamDungeonSelect = 17,
        OnCreateRolePageChanged = 18,
        OnCreateRoleSettingChanged = 19,
        OnCreateRoleSceneChange = 20,
        OnCreateRoleRandomAvatar = 21,
        OnCreateRoleChangePre = 22,
        SoulRingShowDetailInfo = 23,
        SoulRingSkillUpgradeMidShowComplete = 24,
        SoulRingSkillUpgradeRightShowComplete = 25,
        SoulRingStrengthRightInfo = 26,
        SoulRingRefreshOverviewData = 27, // 刷新武魂普通总览界面数据
        SoulRingRefreshSlotInfo = 28, // 刷新武魂槽位
        SoulRingChooseNitaiRing = 29, // 托匿达性格武魂头像查看
        SoulRingShowDetailInfoWithConfig = 30, //通过walleve显示武魂信息
        OnSelectSoulBoneChange = 31, // 魂骨切换当前选择魂骨
        OnSoulBoneCrystalShowInfo = 32, // 魂骨潜能池切换显示信息
        OnSoulBoneSelectTabChange = 33, // 魂骨界面切换选中标签
        OnSoulBoneOpenMaterialPage = 34, // 魂骨打开选择材料界面
        OnSelectMaterialChange = 35, // 魂骨选择材料发生改变
        OnBagItemPageClickOpenAccess = 36, // 背包道具通用界面点击打开途径
        OnRebrushBagItemPage = 37, // 刷新背包道具通用界面
        OnSelectMaterialMax = 38, // 选择材料数量超过最大值
        OnRefillBagItemPage = 39, // ReInit背包道具通用界面
        OnSelectMaterialByConfigChange = 40, // 选中材料根据配置刷新
        OnRefillBagItemToSelectPos = 41, // 滑动背包界面到指定位置
        OnPartnerSoulCrystalShowInfo = 42, // 伙伴魂骨魂骨潜能池切换显示信息
        OnPartnerSoulCrystalPlayAnim = 43, // 伙伴魂骨播放潜能池节点飞入动画
        OnPartnerSoulCrystalRefreshScore = 44, // 伙伴魂骨潜能池刷新评分
        OnAppearencePanelChangeTab = 45, // 幻化界面切换标签
        OnAppearencePanelChangeFashion = 46, // 幻化时装配置发生变化
        OnAppearencePanelChangeSubTab = 47, // 幻化界面切换子标签
        OnAppearencePanelEnterShow = 48, // 幻化界面播放进场动画
        OnAppearencePanelResetShow = 49, // 幻化界面重置装备展示
        OnAppearencePanelClickEquipSlot = 50, // 幻化界面切换当前选中部位
        OnAppearencePanelSuitPartShow = 51, // 推荐套装界面展示穿戴部位
        OnCollocationRecommendTypeChange = 52, // 穿搭推荐界面切换标签
        OnExsoulBoneFoldStateChange = 53, // 外魂骨界面原魂骨详情折叠状态切换
        OnExsoulBoneCloseFoldState = 54, // 外魂骨界面切换原魂骨详情折叠状态为关闭
        OnExsoulBoneBGMask = 55, // 切换外魂骨遮罩
        OnRolePanelNoticeAvatarShow = 56, // 角色界面通知头像具体展示状态
        OnRolePanelChangeAvatarShowState = 57, // 角色界面修改头像具体展示状态
        OnRolePanelChangeAvatarShowAction = 58, // 角色界面修改头像规定动作
        OnRolePanelChangeAvatarPos = 59, // 角色界面修改头像具体坐标
        OnRolePanelChangeTab = 60, // 角色界面切换Tab
        OnSoulAwakenRefreshRightInfo = 61, // 魂兽觉醒界面刷新右侧属性和属性说明
        OnStainTabChange = 62, // 染色界面切换标签
        OnStainSaveData = 63, // 染色数据保存回调
        OnStainAreaColorChange = 64, // 染色Area颜色变化
        OnResetStainData = 65, // 染色重置染色数据
        OnStainBgEffectSuccess = 66, // 成功创建染色背景特效
        OnSelectHomePageTheme = 67, // 员工界面状态主题被选中
        OnResetHomePageTheme = 68, // 员工界面重置主题
        OnSeasonSecretTreasurySelectReward = 69, // 赏金寻宝选中奖励
        OnSeasonSecretTreasuryCancelSelect = 70, // 赏金寻宝取消选中奖励
        OnAdventureActivityWorldPanelClose = 71, // 冒险手册界面关闭
        OnAppearanceEnterLocationChange = 72, // 幻化界面进行入场动画二段式处理
    }

    /// <summary>
    /// Default is 0, so a field of this type that is left unassigned selects Default rather than
    /// Story.
    /// </summary>
    public enum WorldUISpace
    {
        Default = 0,
        Story = 1,
    }
}
