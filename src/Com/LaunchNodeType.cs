using UnityEngine;
using UnityEngine.Events;

namespace Com
{
    /// <summary>
    /// Max = 3 counts None, SplashGlobalResLoad and End.
    /// </summary>
    public enum LaunchNodeType
    {
        /// <summary>
        /// 非法节点
        /// </summary>
        None = 0,

        /// <summary>
        /// splash界面载入资源节点
        /// </summary>
        SplashGlobalResLoad = 1,

        /// <summary>
        /// 启动流程结束
        /// </summary>
        End = 2,

        Max = 3,
    }
}
