/*
 * Three effect enums: how an effect ends, why it is hidden, and how it scales.
 */
namespace Com
{
    public enum EffectEndMode
    {
        Normal,             // 普通淡出
        EndInScene,         // 渲染范围内淡出
        Force,              // 强制消失
    }

    public enum EffectInvisibleType
    {
        Story,          // 副本剧情
        PowerSave,      // 省电模式
        /// <summary>
        /// Max, 2, counts the hide reasons.
        /// </summary>
        Max
    }

    public enum EffectScalingMode
    {
        None = 0,
        World,
        Const,
    }
}
