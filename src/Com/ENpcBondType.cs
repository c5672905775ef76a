namespace Com
{
    /// <summary>
    /// Bond effect types numbered from 1 and matching configured ids; reordering breaks that
    /// mapping.
    /// </summary>
    public enum ENpcBondType
    {
        eGiveItem = 1,//给予物品
        eGetProp = 2,//获得道具
        eGetOtherItem = 3,//拾获代币
        eGetPetSlot = 4,//增加精灵收藏进度
        eAddPetFeedingPropPercent = 5,//喂养属性加成
        eAddPetFightPropPercent = 6,//战斗属性加成
        eTradeCharge = 7,//商店交易比例
        eTradeFreeBooth = 8,//商店交易次数
        eSpecialFunc = 9,//解锁功能
        eTradeTaxReduce = 10,//交易所免手续费
        eGetAdditionalItem = 11,//获得道具时额外获得
        eLiveSkillGetAdditionalItem = 12,//采集技能获得道具时额外获得
        eMagicPropGetUp = 13,//魔力值获得上限
        eGetItemEveryDay = 14,//亲密度增加获得道具时额外获得天数
        eGetItemEveryWeek = 15,//亲密度增加获得道具时额外获得天数
    }
}
