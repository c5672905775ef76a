// 动作分层，每层内只能播放一个动作，播放新的动作，会打断原来的。
// 越顶层，优先级越高（只要处于播放状态）
namespace Com
{
    /// <summary>
    /// Values run from Base upward, so a higher number is a higher-priority layer; Max is the layer
    /// count, not a layer.
    /// </summary>
    public enum ActionLayer
    {
        /// <summary>
        /// Marks "no layer"; -1 keeps it out of the 0..Max-1 range used for layer indexing.
        /// </summary>
        Invalid = -1,

        Base = 0,       // 基础层，比如播放idle, run, die这些动作。
        Normal,         // 一般的单动作
        Upper,          // 顶层动作表演，表演期间禁用移动
        Expression,     // 表情动作(罗小黑黑化后要切表情动作)
        Max,
    }
}
