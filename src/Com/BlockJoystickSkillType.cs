namespace Com
{
    /// <summary>
    /// Values are explicit and contiguous from 0 up to Max, so Max equals the number of reasons.
    /// </summary>
    public enum BlockJoystickSkillType
    {
        CarryItem = 0,      // 携带道具
        Jump = 1,           // 跳跃
        GuildHunter = 2,    // 公会捕兽
        FighterSoulArena = 3,   // 武魂竞技场放技能
        SingleQualify = 4,  // 个人天梯放技能
        TaskGuide = 5,      //任务引导遮罩
        InfiniteTower = 6,      //无限塔
        AutoRide = 7,       //自动上下马
        DormInteract = 8,   //宿舍交互不能打断
        CameraClipState = 9, // 镜头贴墙状态
        Max,
    }
}
