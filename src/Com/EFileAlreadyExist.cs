using UnityEngine;
using UnityEngine.UI;

namespace Com
{

    /// <summary>
    /// 获取分包时，有的资源已经存在了，那么此枚举记录已经存在的原因
    /// </summary>
    public enum EFileAlreadyExist
    {
        /// <summary>
        /// 不存在
        /// </summary>
        None = 0,

        /// <summary>
        /// 在package中存在
        /// </summary>
        InPackage = 1,

        /// <summary>
        /// 在下载目录中存在（之前下载之后未删除）
        /// </summary>
        InDownload = 2,
    }
}
