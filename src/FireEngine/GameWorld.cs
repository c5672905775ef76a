/*
 * Builds the kernel, the module set and the command hook store, and publishes the kernel through
 * the static gameKernel, so the world constructed last wins. Start stores the local system,
 * initializes the modules and installs debug delegates. The per-frame and lifecycle calls forward
 * to the module set; Update also compacts one hook slot and LateUpdate ends with
 * VarList.AutoRelease.
 */
using Unity.Collections;

namespace FireEngine {
    public class GameWorld {
        internal IKernel kernel { get; private set; }
        internal LogicModuleSet logicModuleSet { get; private set; }
        internal CLogicCreator cLogicCreator { get; private set; }
        internal ILocalSystem localSystem { get; private set; }
        internal string currentInitModule { get; set; }
        internal InitStage initStage { get; set; }

        private static IKernel m_GameKernel;
        public static IKernel gameKernel { get { return m_GameKernel; } }

        /// <summary>
        /// kernel is assigned first because the LogicModuleSet constructor reads gameWorld.kernel.
        /// </summary>
        public GameWorld() {
            kernel = new Kernel(this);
            currentInitModule = string.Empty;
            logicModuleSet = new LogicModuleSet(this);
            cLogicCreator = new CLogicCreator();
            m_GameKernel = kernel;
        }
        public void Start(ILogicModule[] logicModules, ILocalSystem localSystem) {
            // Stored before module Init so that kernel calls such as GetServerTimeStamp can reach
            // it during initialization.
            this.localSystem = localSystem;
            logicModuleSet.Init(logicModules);
            // These handlers are installed only after every module's Init has run.
            Debugger.onFatalDelegate = OnDebugFatal;
            Debugger.onAssertFailDelegate = OnDebugAssert;
        }
        public void Update() {
            logicModuleSet.Update();
            cLogicCreator.Update();
        }
        public void LateUpdate() {
            logicModuleSet.LateUpdate();
            VarList.AutoRelease();
        }
        public void Background() {
            logicModuleSet.Background();
        }
        public void Foreground() {
            logicModuleSet.Foreground();
        }
        public void Close() {
            logicModuleSet.Close();
        }
        public void Reset() {
            logicModuleSet.Reset();
        }
        private void OnDebugFatal(string message) {
        }
        private void OnDebugAssert(string message) {
        }
    }
}
