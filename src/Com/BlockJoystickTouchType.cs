namespace Com
{
    /// <summary>
    /// Explicit values 0..18 with Max = 19 as the count; add new reasons just before Max.
    /// </summary>
    public enum BlockJoystickTouchType
    {
        AutoRide = 0,       //自动上下马
        Jump = 1,           //跳跃
        ScreenLock = 2,
        Story = 3,   //剧情播放过程中，操作圆盘会退出剧情屏蔽
        NewPlayerHoolClaw = 4,//新手引导动作锁定
        NewPlayerFly = 5,//新手引导轻功
        GuildGame = 6,//公会小游戏操作会退出屏蔽
        MiraclePanel = 7,//副本主界面禁用操作
        ClientBlockToSafePos = 8, //安全点回退
        TaskGuide = 9,  //引导遮罩挡住摇杆操作
        SceneDrop = 10,  //天空掉落
        NewPlayerSeamlessJump = 11,     //新手引导跳跃后不可操作
        DormInteract = 12,  //宿舍交互不能打断
        GuildHegemonyEnd = 13,//公会争霸结束
        CameraClipState = 14, // 镜头贴墙状态
        ViceSoulResonance = 15, //附灵协鸣
        ClientPortalShow = 16,  //跨场景送过来不允许操作
        PaidDigTreasureAnim = 17, //付费挖宝动画表现
        CoupleTakePhoto = 18,      //情侣同框拍照
        Max,
    }
}
