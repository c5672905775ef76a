namespace Com
{
    /// <summary>
    /// Values are action ids, not indexes, and leave gaps; Max is one greater than the last
    /// declared member (FlyStartAnim = 835), not the largest id. Later members declared out of
    /// order, such as ExpressionIdle = 710 and OpenBox = 604, stay below it.
    /// </summary>
    public enum CommonAction
    {
        //////////空动作//////////
        Null = 0,

        //////////通用动作//////////                     
        Idle = 1,                   //站立待命
        FightIdle = 2,              //战斗待命
        Walk = 3,                   //行走
        Run = 4,                    //跑步
        FightRun = 5,               //战斗跑步
        Jump = 6,                   //跳
        Fly = 7,                    //飞

        Die = 9,                    //死亡
        Death = 10,                 //尸体-动作
        Injury = 11,                //受伤

        ShowSoul = 12,              //魂灵-放出
        ShowSoulIdle = 13,          //魂灵-放出待机
        CultivateBreak = 14,        //修炼-修为打破
        CultivateIdle = 15,         //修炼-待机
        EquipSoulRing = 16,         //快捷-武魂切换启动
        CallSoulRing = 17,          //召唤魂环

        //-- storybegin
        Show = 18,                  //故事时间轴-表演
        Teleport = 19,              //传送消失
        Birth = 20,                 //传送出现
        StoryRoleIdle = 21,         //忙碌待机
        //-- storyend

        ClickUIShow = 22,           //选中
        ConfirmSelectShow = 23,     //点击确认

        //跳跃下落
        LeftRunJumpUp = 24,//左右跑跳起
        JumpDown = 25,//起跳下落
        LeftRunJumpDowm = 26,//左右跑下落
        SlowLand = 27,//适速落地
        QuickLand = 28,//高速落地
        LeftRunLand = 29,//左右跑落地
        RightRunJumpUp = 41,//左右跑跳起
        RightRunJumpDowm = 42,//左右跑下落
        RightRunLand = 43,//左右跑落地
        MultiJump = 44,//连续跳跃
        FishingPrepare = 888,//钓鱼-（抛竿）准备动作
        FishingThrowRod = 889,//钓鱼-（抛竿）抛竿动作
        FishingWait = 890,//钓鱼-（抛竿）等待动作
        FishingHarvest = 891,//钓鱼-（收竿）起竿动作
        FishingStandoff = 892,//钓鱼对峙
        CatchMonster = 640,//（挖宝）抓捕怪物动作
        //教导蹲下、蹲起动作
        SquatStart = 712,//教导蹲下动作
        SquatIdle = 713,//教导蹲下静止保持动作
        SquatEnd = 714,//教导组起动作
        //其他
        NewPlayerStoryRun = 716,//新手剧情跑步
        HoolClawThrow = 821,//勾爪投（地面勾爪）
        HoolClawPullBack = 822,//勾爪拉（地面勾爪）
        HoolClawBound = 823, //勾爪荡（地面勾爪）
        HoolClawLand = 824,//勾爪落（地面勾爪）

        HoolClawUpThrow = 826,//勾爪投（高空勾爪）
        HoolClawUpPullBack = 827,//勾爪拉（高空勾爪）
        HoolClawUpBound = 828, //勾爪荡（高空勾爪）
        HoolClawUpLand = 829,//勾爪落（高空勾爪）

        FlyStart = 831,//轻功准备动作
        FlyShow = 832, //轻功开始动作
        Flying = 833,//轻功中动作
        FlyEnd = 834, //轻功结束动作
        FlyStartAnim = 835,//跳出轻功开始的动作

        ExpressionIdle = 710,//表情动作(待机)
        OpenBox = 604,//开箱子动作

        Max
    }
}
