/*
 * Base for logic modules: LogicModuleSet injects the kernel with SetKernel before calling the
 * internal entry points, and each entry point forwards to a protected hook that does nothing
 * unless overridden. TLogicModule<T> adds a static S instance.
 */
namespace FireEngine {
    public abstract class ILogicModule {
        protected IKernel m_Kernel;
        internal void SetKernel(IKernel kernel) { m_Kernel = kernel; }
        internal void Init() {
            OnInit();
        }
        internal void Close() {
            OnClose();
        }
        internal void Reset() {
            OnReset();
        }
        internal void Update() {
            OnUpdate();
        }
        internal void LateUpdate() {
            OnLateUpdate();
        }
        internal void Background() {
            OnBackground();
        }
        internal void Foreground() {
            OnForeground();
        }
        internal void LuaInit() {
            OnLuaInit();
        }
        internal void LuaClose() {
            OnLuaClose();
        }

        protected virtual void OnInit() { }
        protected virtual void OnClose() { }
        protected virtual void OnReset() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnLateUpdate() { }
        protected virtual void OnBackground() { }
        protected virtual void OnForeground() { }
        protected virtual void OnLuaInit() { }
        protected virtual void OnLuaClose() { }
    }

    public abstract class TLogicModule<T> : ILogicModule where T : new() {
        protected TLogicModule() { }
        /// <summary>
        /// Created by new T() when the type initializes; it is a separate object from any other T
        /// instance, such as one given to LogicModuleSet.
        /// </summary>
        public static T S = new T();
    }
}
