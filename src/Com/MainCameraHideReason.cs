/*
 * Reasons run from Story at 0 to EffectBG at 7, so a lower value ranks higher; Max, 8, counts
 * them.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Com
{
    /// <summary>
    /// 需要隐藏main camera的开关原因及其优先级，越靠前优先级越大
    /// </summary>
    public enum MainCameraHideReason
    {
        Story,
        FullUI,
        Video,
        Astrolabe,
        SceneIsletBattle,
        RoleUnLock,
        Loading,
        EffectBG,    // 后景特效需要将MainCameraClearFlags关闭

        Max,
    }
}
