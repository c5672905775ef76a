namespace Com
{
    /// <summary>
    /// Values start at 1 and then follow declaration order, so inserting an entry in the middle
    /// renumbers every later reason.
    /// </summary>
    public enum BlockInputType
    {
        NpcInteractive = 1, //找别人玩，限制完成剧情
        Cannon,             //大炮不能进出
        BossDead,           //boss死了
        Story,              //剧情中禁用轻功
        BuffCantSelect,     //Buff中禁止选中
        Dead,               //死亡
        SwitchFly,          //轻功切换禁用其他操作
        ClientBlockToSafePos,   //安全点回退
        StoryCameraTransition,
        KillStarBar,
        Jump,
        FishingOpenQuickBagPanel,//打开极速背包
        FishingNpc,//跟钓鱼npc对话
        CountDownMaskPanel,//倒计时蒙层打开（只禁止挖宝播放语音和动作），同AI的countdownMaskPanel
        CountDownPanel,//倒计时面板（禁用会出现坐骑）
        InBigWorldGame,//正在玩幽魂之境
        AbsorbSoulRing, //正在吸收魂环
        OpenBox, //打开宝箱
        InTheMiniGame, //小游戏中，角色自动移动
        TaskTakePhoto, // 任务触发拍照时不可操作
        InCollectMiniGame, //采集界面，禁用点击UI
        FamousNpcTakePhoto, // 名人堂唯一npc拍照不可操作
        NewPlayerSeamlessJump, //新手跳跃剧情
        MainPanelFade, // 主界面Fade状态
        DormMeditationMove,//宿舍打坐replay
        InDungeonMaterial,//协助副本处于[继续采集 是否放弃采集]弹窗中
        ViewPoint,//魂导器云端视点表现过程中屏蔽
        GuildHegemonyTransfer,//公会争霸传送中
        CameraClipState,//镜头贴墙状态
        LinkFunc,//链接功能限制输入 如自动拾取之前强制跳转功能期间
        CoupleTakePhoto,//情侣同框拍照
        DoubleAction,//联现动作禁止操作摇杆
        /// <summary>
        /// Max must stay last; it is one past the highest reason.
        /// </summary>
        Max,
    }
}
