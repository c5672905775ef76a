/*
 * Reasons for blocking a behaviour; None is 0 and Max is 4.
 */
namespace Com
{
    public enum BlockBehaviourReason
    {
        None = 0,
        Photo,              // 拍照
        AutoRide,           // 自动上下坐骑
        GuildGame,          // 公会小游戏
        Max,
    }
}
