namespace Com
{
    /// <summary>
    /// Max is one past the last language and serves as a count; keep new languages before it.
    /// </summary>
    public enum AudioType
    {
        Default = 0,     // 默认（中文）
        MandarinCN = 1,  // 中文普通话
        MandarinTW = 2,  // 中文台湾
        Cantonese = 3,   // 中文（广东话）
        English = 4,     // 英文

        Max,
    }
}
