namespace Com
{
    /// <summary>
    /// Subpack ids: 0 is the install package and later load passes use 1 upward.
    /// </summary>
    public enum ESubpackID
    {
        Install = 0,    // 0是安装包, 玩家安装游戏后，默认会获得所有安装包分包
        Base = 1,       // 1是基础包, 第几次加载分包，Subpack的ID就是几
    }
}
