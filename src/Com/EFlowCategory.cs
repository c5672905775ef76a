using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Com
{
    /// <summary>
    /// Values are explicit ids with gaps, for example 9, 10 and 12 are unused; Max is 26, one more
    /// than GuildMasterFightTransfer = 25.
    /// </summary>
    public enum EFlowCategory
    {
        None = 0,
        Common = 1,//通用
        Transmit = 2,//传送
        Box = 3,//宝箱
        FollowTrans = 4,//接任务自动传送
        MiracleTans = 5,//无差别传送
        Task = 6,//任务传送
        AbsorbSuccesss = 7,//吸收魂环成功
        AbsorbFailed = 8,//吸收失败的提示
        Teleporter = 11,//自动传送1
        CollectionFlow = 13,//吸收魂环成功提示
        TreasureMapFlow = 16,    //宝藏地图物流
        TreasureMapPaidDigFlow = 22,    //使用大衣柜
        GuildHegemonyTransfer = 23,//公会争霸传送弹窗提示
        GuildMasterFightTransfer = 25, // 争霸战传送弹窗提示
        Max,
    }
}
