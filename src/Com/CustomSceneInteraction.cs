namespace Com
{
    /// <summary>
    /// Values of TaskBegin and above are not members here; they come from task id + TaskBegin, so
    /// task id 25 gives 10000025.
    /// </summary>
    public enum CustomSceneInteraction
    {
        None = 0,
        CatchFairy = 1, //抓小灵精灵
        MapJump = 2,    //大地图传送点
        SeBuffAction = 3,   // 场景buff动作交互 1 面前 2 左 3 右
        ArriveUse = 4,//点击即可执行的交互行为 如搬运任务的物品交付
        TaskBegin = 10000000,
        //大于TaskBegin的值都是由任务表TaskPanelConfigure.evt_begin值转化而来
        //使用时SceneRemoteInteractionConfigure表里配置SceneInteraction = 任务ID + TaskBegin;
    }
}
