/*
 * Two drop kinds; Normal, 0, is what an unset field holds.
 */
namespace Com
{
    // 限制物品逻辑，掉落类型。0是正常。1是幸运金币掉落
    public enum ItemDropType
    {
        Normal = 0,
        LuckyPillDrop = 1,
    }
}
