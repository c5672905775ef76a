using UnityEngine;

namespace Com
{
    /// <summary>
    /// 当前UI特效层级关系计算 3D -1 ui -> 0 -> 1 -> unuse
    /// </summary>
    public enum EffectLayer
    {
        /// <summary>
        /// Layers in render order; Max is the count of layers.
        /// </summary>
        Default = 0,    // 默认层有3D 粒子和UI，3D粒子份额较少
        UI,             // 独占Canvas
        Npc,            // 独占npc层级，
        Astrolabe,      // 独占星盘特效层
        StarTrace,      // 星迹先用独占
        EffectBG,       // 后景特效层级
        Story,          // 剧情层级
        Max,
    }
}
