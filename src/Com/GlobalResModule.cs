namespace Com
{
    /// <summary>
    /// 全局资源加载阶段，注意顺序
    /// </summary>
    public enum GlobalResLoadStage
    {
        /// <summary>
        /// Stages are loaded in this order, so new stages must go where they belong in the
        /// sequence; Max is the count.
        /// </summary>
        InSplash,                   // splash图之前
        BeforeLogin,                // 登录界面
        BeforeSceneReady,           // 进游戏场景之前
        Max,
    }

    /// <summary>
    /// 可管理的加载模块单元
    /// </summary>
    public interface IGlobalResModule
    {
        /// <summary>
        /// 执行某个阶段的加载
        /// </summary>
        void OnStartLoad(GlobalResLoadStage stage);

        /// <summary>
        /// 是否已经完成某个阶段的加载
        /// </summary>
        bool IsLoaded(GlobalResLoadStage stage);

        /// <summary>
        /// 卸载某个阶段的加载
        /// </summary>
        void OnClean(GlobalResLoadStage stage);

        /// <summary>
        /// Returns the modules that must be loaded for this stage before this one.
        /// </summary>
        IGlobalResModule[] OnCollectDepends(GlobalResLoadStage stage);
    }
}
