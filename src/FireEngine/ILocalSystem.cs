/*
 * Interface for reading clock values: three float times and one long local timestamp, all taken
 * without parameters.
 */
using UnityEngine;


namespace FireEngine
{
    public interface ILocalSystem
    {
        #region Score

        // 游戏时间
        float GetTime();
        // 上一帧与当前帧的时间差
        float GetDeltaTime();
        // 游戏启动到现在的时间
        float GetRealTimeFromStartUp();


        // 获取本地时间戳
        long GetLocalTimeStamp();

        #endregion
    }
}
