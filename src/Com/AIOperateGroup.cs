namespace Com
{
    /// <summary>
    /// Groups that AI operations are sorted into; values are explicit so stored or sent numbers
    /// keep their meaning.
    /// </summary>
    public enum AIOperateGroup
    {
        Default  = 0,// 默认行为组
        AutoTreasureMap = 1,//挖宝组
        AIFollow = 2,//AI寻路
        AutoTask = 3,//自动任务
        AutoFollow = 4,//跟随
    }
}
