/*
 * Runs the splash stage. Starting the node asks GlobalResMgrModule to load InSplash, isDone polls
 * that load, and ending the node opens the login panel.
 */
using FireEngine;

namespace Com
{
    /// <summary>
    /// 加载Splash阶段需要加载的资源
    /// </summary>
    public class SplashGlobalResLoadNode : WorkNode
    {
        private GlobalResMgrModule m_GlobalResMgrModule;

        public override bool isDone
        {
            get
            {
                string loadingType;
                // Polling IsLoaded also completes the load: once it returns true, the manager
                // stops its coroutine and clears its working flag.
                return m_GlobalResMgrModule.IsLoaded(GlobalResLoadStage.InSplash, out loadingType);
            }
        }
        
        public SplashGlobalResLoadNode(IKernel kernel) : base(kernel, "SplashGlobalResLoadNode")
        {
            // The module is looked up once, so it must already be registered with the kernel when
            // this node is created.
            m_GlobalResMgrModule = m_Kernel.GetModule<GlobalResMgrModule>();
        }
        
        protected override void OnStart()
        {
            base.OnStart();
            m_GlobalResMgrModule.Load(GlobalResLoadStage.InSplash);
        }

        protected override void OnEnd()
        {
            //整个流程相当于这个执行完
            base.OnEnd();
            UIModule.S.OpenPanel(UIID.LoginPanel);
        }
    }
}
