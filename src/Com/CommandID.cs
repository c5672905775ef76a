namespace Com
{
    /// <summary>
    /// Max = 0x0800 is an upper bound for ids, leaving room below it for more commands.
    /// </summary>
    public enum CommandID
    {
        // panel
        OnPanelOpen         = 0x0000,
        OnPanelClose        = 0x0001,
        OnPanelUpdate       = 0x0002,
        OnPanelObjectChanged = 0x0003,
        OnPageOpen          = 0x0004,   // Page页签面板的打开回调消息ID， para1：page对象， para2：PageWindow对象
        OnPageClose         = 0x0005,   // Page页签面板的关闭回调消息ID， para1：page对象， para2：PageWindow对象
        OnPageScaleClose    = 0x0006,   // PageScale 滚动页签面板关闭

        Max = 0x0800
    }
}
