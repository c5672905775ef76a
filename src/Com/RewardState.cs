/*
 * Reward claim states: Unreceived 0, CanReceive 1, Received 2.
 */
using UnityEngine;

namespace Com
{
    public enum RewardState
    {
        Unreceived = 0, //未领取已经完成
        CanReceive = 1, //可选择领取
        Received = 2, //已领取
    }
}
