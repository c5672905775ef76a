namespace Com
{
    // Desc:引导条件类型，条件类型仅增不减
    public enum GuideConditionType
    {
        /// <summary>
        /// Condition ids only grow; never remove or reuse a value, because configured guides refer
        /// to these numbers.
        /// </summary>
        PlayerLevel = 1,    // 等级
        TaskCompleted,      // 完成任务
        ClickTask,          // 查看任务详情
        ExecuteTask,        // 任务执行
        FuncOpen,           // 功能开启
        PlayerEqualsLevel,  // 等级(不含低于此等级的玩家)
        LinkGuideID,        // 引导链G id
    }

    public enum GuideEvent
    {
        /// <summary>
        /// Null is 0 implicitly; TriggerEnd is 1.
        /// </summary>
        Null,
        TriggerEnd = 1,
    }
}
