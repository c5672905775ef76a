namespace Com
{
    /// <summary>
    /// Icon categories used for flow items; values 0..3 are explicit.
    /// </summary>
    public enum CommonFlowIconType
    {
        FixedIcon = 0,                     //物流图标
        ItemIcon = 1,                       //道具
        NpcSpecialIcon = 2,                 // npc 特殊图标
        SkillIcon = 3                       //武魂
    }
}
