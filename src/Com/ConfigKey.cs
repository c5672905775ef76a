namespace Com
{
    /// <summary>
    /// Values are explicit ids that name saved settings, so they must never be renumbered. Ids of
    /// 2001 and above hold lists or larger records, and AutoSkillSetting to AutoSkillSettingMax
    /// reserves the range 2006..2025.
    /// </summary>
    public enum ConfigKey
    {
        None = 0,
        QuickPotion = 1,    //  快捷栏设置
        LastCompletedSerialGuide = 2,    // 记录玩家最后完成过的一项连续引导
        FuncNoticePushFlag = 7,       // 功能预告开关
        FuncNoticeTipsFlag = 8,       // 新功能开启提示开关
        IsOpenedFloatNationalDayPanel = 9,       // 对应ConfigKey.Value为2017925格式，表示玩家在某个时间已经打开过了某个礼包（国庆 端午等礼包，有打开过的浮动界面，防止下次进来时再次弹出）
        IsFuncEntranceChangeTipsOpen = 10,       // 系统开启文案提示开关
        SoulForceStateRedPoint = 11,  // 魂力/魂芯是否开启红点受击 （Point Int 1:激活 2:禁用）
        SoulRingTodayShow = 13, // 武魂打折今日是否展示
        AutoRecoverHPPutOn = 14,  // 是否自动回复浆
        AutoRecoverSPPutOn = 15, // 是否自动回蓝 
        ShopMenuShowToggleOneLeve = 16, // 商城上架物品展示开关
        FirstRechargeFirstOpen = 18, // 首充红点
        CollectItemTodayShow = 19,  // 收集品是否打折
        CollectItemUperTodayShow = 20,  // 收集品加成
        SingleQualifyCircleTime = 21,// 个人天梯配置刷新时间
        SingleQualifyCircleState = 22,// 个人天梯处于赛季还是匹配状态
        FighterSoulArenaTime = 23,//战魂竞技场配置刷新时间
        FighterSoulArenaState = 24,//战魂竞技场处于赛季还是匹配状态
        FighterSoulCircleScale = 100,//战魂竞技场赛季状态角色显示比例存储配置刷新时间
        SoulCardPageanimeOpen = 25,//设置魂卡整理动画是否打开
        HasClickDormFuncOpen = 26,//宿舍 新开功能引导小红点存储
        HasClickDormJoin = 27,//宿舍 换宿舍
        HasClickDormKick = 28,//宿舍 被移除宿舍
        DormNewPlayerJoin = 29,//宿舍 是否有新人加入
        DormNewMsg = 30,//宿舍是否有新消息
        SevenDayGoalTab = 31,//7日目标页签
        DouLuoSchoolTab = 32,//斗罗课堂页签
        GuildCallMemberRefuseAutoGo = 33,//公会成员集合点 自动参加
        GuildDrawRandomTime = 34,//公会成员集合点 协同抽奖
        IsFirstDrawCard = 35,// 玩家是否第一次抽卡
        DouLuoSchoolSubTab = 36,//斗罗课堂子页签
        CombineExchangeType = 37,//碎片兑换类型
        FishAutoSetBait = 38,//自动垂钓补充饵料
        SoulRingResonanceLv = 39,//武魂共鸣总等级几次提醒玩家有领取奖励
        NewPlayerUnlockSoulBone = 40,//解锁二象共鸣提示
        OfflineFishingSwitch = 41, //离线垂钓开关
        DollForceSubscribe = 42, //订阅战力公式吗的值
        AdvertisePopedList = 43, //魂灵唤醒公告
        TeamDungeonTimes = 44, //不只内循环记录
        TeamDungeonPower = 45, //不只内循环记录
        ContinuousRechargeRedPoint = 46,//连充继续充值红点
        AutoOrderCache = 47,//跨服锁定缓存
        WorldHuntingIsPopSoulRing = 50,// 化身狩猎是否弹出购买魂环提示
        GuildQuestionRankOpen = 51,// 工会答题排行榜面板打开
        GodExamDungeonTimes = 52,// 论剑记录关卡
        GodExamDungeonPower = 53,// 论剑记录战力
        HuntingActivityShopOpenTime = 54,// 狩猎活动商店打开时间
        InfiniteTowerShowLowScoreTipsTime = 55,// 无限塔低分时间
        InfiniteTowerShowLowRecommendScoreTipsTime = 56,// 无限塔副本战力低于推荐战力
        AdvertiseFivePopedList = 57,
        WorldHuntingPowerCheck = 58,// 狩猎活动战力检查

        TeamFullAutoTravel = 59,// 切号后自动放置战力检查
        SoulRingLookedMaxYearRecord = 60,  //升满一个年份的提醒
        InfiniteTowerFirstFailSign = 61,//无尽塔第一次失败标记
        HotKey_CurHotKeyInfo = 62,//hot key save Tag
        SingleQualifyAttackPlanHaveEmptyPos = 63,
        TeamTrialLegendOpen = 64,// 十二极光“福利”Tag打开状态
        SingleQualifyCircleScale = 65, //个人天梯赛季状态角色显示比例存储配置刷新时间
        HotKey_IsShowKey = 66, //快捷键显示
        PCMode_UIStyle = 67,// PC模式样式调整
        IdentityLabel_RedPointInfo = 68,// 身份标签类型小红点状态
        PlayerRelation_CreateCPSuccess = 69,// 结交师徒、说媒成功后 点击师徒、CP 页签红点状态
        HasClickRelationFuncOpen = 70,// 师徒、CP 功能开放后 师徒、CP 按钮小红点状态
        PlayerReturnOrNewIsAlreadyOpend = 71,// 同屏玩家身份标签类型红点是否展示过
        PlayerRelation_ChangeType = 72,// 师徒关系类型修改时 师徒标识-可切换状态的修改按钮7天的小红点次数状态
        HasClickRelationShopFuncOpen = 73,// 师徒、CP 功能开放后 师徒、CP 关系页签-商店页签小红点状态

        CompletedTriggerGuide = 2001,     // 已完成的一次性触发引导ID列表，以“;”做分割符
        OpenFlyFunList = 2002,            // 打开的雷达飞书功能id列表，以“;”做分割符
        ShopShowGoodsOneList = 2003,      // 折扣商店当日全商品上架商品id，以“;”做分割符
        SimpleCompletedTriggerGuide = 2004,    // 已完成的一次性触发引导ID列表，简化版，以“;”做分割符
        SimpleWaitForTriggerGuide = 2005,    // 记录上报的待引导ID列表，简化版，以“;”做分割符
        AutoSkillSetting = 2006,// 自动技能设置
        AutoSkillSettingMax = 2025,// 自动技能设置上限
        MonsterBossNoTimes = 2030,// 记录选中的boss阵容未领取奖励的次数
        PartnerDrawCardRedPoint = 2031,//伙伴每日抽奖点击状态
        GodTreasureDirectBuyCheckTime = 2032,//战令期间判断直购点击更新时间有无超过1天，超过则刷新Get标识
        PartnerShelterPlacePropId = 2033, //伙伴停靠 建造保存道具ID位置
        EntrustMonsterID = 2034,//委托界面选中的怪物记录
        EntrustFogPos = 2035,//委托界面视点给予的实验点记录
        SoulBoneStrengthDownLvPopBox = 2036,//魂芯二象回收弹窗显示
        GuildPositionUp = 2037,//工会中提醒的工位
        GuildLastPosition = 2038, //工会排序功能最新设置的状态
        GuildLastUID = 2039,      //最新设置的对象
        CommentShowedAccounts = 2040,//玩家评价曾经显示过账号
        AllServerDivideMoneyRP = 2041,//运营-个人金额分榜
        EquipTayingNew = 2042, //装备搭配新外显
        StarDigTreasureEnterNext = 2043, //星际挖宝应用调度器启动
        StarDigTreasureAutoDig = 2044, //星际挖宝自动挖宝
        SoulCardProficieny = 2045, //武魂印记技艺
        /// <summary>
        /// Its own id after the last one, so it no longer shares SoulCardProficieny's stored key.
        /// </summary>
        EquipRecoinCheck = 2050,        //装备随机洗练选中存储
        EquipRecoinReplaceCheck = 2046, //装备随机洗练替换选中存储
        AllServerKoiyRP = 2047,   // 人鱼之缘报名红点
        MyAuctionItems = 2048,          // 我的寄售
        MookjongChange = 2049,//木桩保存

        /// <summary>
        /// One past the highest id, EquipRecoinCheck's 2050.
        /// </summary>
        Max = 2051,
    }

    /// <summary>
    /// Roles for controlling a joystick together with another player; Max marks the count.
    /// </summary>
    public enum ControllJoystickWithOtherPlayerType
    {
        Viewer = 0,

        Max,
    }
}
