
/*
 * Item group kinds; None is 0, the others run 1 to 3.
 */
namespace Com
{
    public enum ItemGroupType
    {
        None = 0,
        FirstPass = 1,//初次通关
        MonsterBossScore = 2,//怪物boss积分
        MonsterBossRankReward = 3,//怪物boss排名奖励
    }
}
