/*
 * Panel settings: how a panel hides, how it animates closed, which sort layer it takes, and a
 * story-playing kind; the hide mask and sort layer are byte-sized.
 */
namespace Com
{
    // 面板的隐藏方式
    public enum PanelHideMask : byte
    {
        None             = 0x0,
        UnInteractive    = 0x1,
        Hide             = 0x2,
        /// <summary>
        /// Both bits set, 0x3.
        /// </summary>
        HideAndUninteractive = Hide | UnInteractive,
    }

    // 面板的关闭动画方式
    public enum PanelCloseTween
    {
        None = 0,
        FadeOut,
        Shrink,
        FadeAndShrink
    }

    public enum PanelSortLayer : byte
    {
        Bottom = 0,     //最底层面板   强制置最底层(首页面板)
        Auto = 1,      //自动分配
        Top = 2,        //根面板
    }

    public enum PLAYING_STORY_TYPE
    {
        PLAYING_STORY_TYPE_NONE = 0,
        PLAYING_STORY_TYPE_TASK,    // 任务期间剧情
    }
}
