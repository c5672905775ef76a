namespace Com
{
    /// <summary>
    /// Starts at 1, so a zero value does not name any show type.
    /// </summary>
    public enum AvatarShowType
    {
        Icon = 1,//头像
        Hero = 2,//主角
        Monster = 3,//怪物
        Pet = 4,//宠物
    }
}
