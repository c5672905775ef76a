namespace Com
{
    /// <summary>
    /// Base offsets added to userId and the zone id to form a camp id; for example userId 5 in zone
    /// 2 gives 5 + 10000 + 2 = 10007 on the dragon-island server.
    /// </summary>
    public enum CampMagicNum
    {
        DRAGON_ISLAND_BASE_CAMP = 10000,  //龙岛服基础阵营id，真实阵营id为玩家userId + 基础阵营 + GAMESERVER_ZONEID
        FREE_BATTLE_BASE_CAMP = 100000,    //自由战斗基础阵营id，真实阵营id为玩家userId + 基础阵营 + GAMESERVER_ZONEID
    }
}
