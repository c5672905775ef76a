namespace Com
{
    /// <summary>
    /// Values start at 1; Max is one past the last reason and should stay last so any per-reason
    /// table sized by it still covers every entry.
    /// </summary>
    public enum BlockAIType
    {
        NpcTalk = 1,    //npc对话锁定
        MonsterAppear = 2,  //禁用某类AI
        ForceMove = 3,  //强制移动
        CannonFly = 4,  //禁止技能使用
        Dungeon = 5,    //本关副本
        LoadingArena = 6,  //加载界面不往回roll
        Story = 7,  //正在播剧情
        StoryCameraTransition = 8,
        KillStarBar = 9,
        GetPetAnimation = 10,
        GM = 11,    //GM指令
        Jump = 12,
        NpcGift = 13,   //给npc送礼物
        PetBreak = 14,  //宠物进化
        KingTowerLoading = 15,  //加载界面不往回roll
        CountDownMaskPanel = 16,//倒计时蒙层打开（只禁止挖宝，自动任务）
        CountDownPanel = 17,//倒计时面板（禁用自动上马）
        DungeonSettlementPanel = 18,//副本结算
        ShowSol = 19,//显示魂灵
        JoyStick = 20,//摇杆（现在是邪气入侵在使用）
        /// <summary>
        /// Keep Max last so it remains one more than the highest reason.
        /// </summary>
        Max,
    }
}
