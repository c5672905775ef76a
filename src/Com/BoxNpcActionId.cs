namespace Com
{
    /// <summary>
    /// Box action ids are not contiguous; the gap between 1 and 100 is intended, so these are ids,
    /// not indexes.
    /// </summary>
    public enum BoxNpcActionId
    {
        Idle = 1,//待机
        Open = 100,//打开
        OpenEnd = 102,//打开end
    }
}
