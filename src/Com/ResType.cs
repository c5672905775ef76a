/*
 * Resource categories; Invalid is 0, so an unset value is invalid, and Max, 22, follows UIPrepare
 * at 21.
 */
using UnityEngine;

namespace Com
{
    public enum ResType
    {
        Invalid = 0,
        Character,
        CharacterAnim,
        CharBack,
        Config,
        Map,
        Particle,
        Scene,
        SceneAssist,
        Struct,
        Texture,
        TextureSpine,
        Depend,
        AI,
        UI,
        UIExtend,
        UIAtlas,
        Story,
        Audio,//音频
        Font,             // 字体
        LightMap,         // 光照贴图
        UIPrepare,
        Max,
    }
}
