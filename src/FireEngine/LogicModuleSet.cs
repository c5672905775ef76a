/*
 * Registers modules, indexes them by ToString name and by exact runtime type, and uses reflection
 * to choose which of them join the Update and LateUpdate lists. Init registers every module and
 * then calls Init on each in order, recording the stage and the current module name on GameWorld;
 * LuaInit does the same, and LuaClose is refused during either stage. The frame and background
 * loops log each module's exception so that the others still run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FireEngine {
    internal class LogicModuleSet : IDumpAble {
        GameWorld m_GameWorld;
        IKernel m_Kernel;
        /// <summary>
        /// Registration order; loops read buffer and count directly.
        /// </summary>
        RapidList<ILogicModule> m_Modules = new RapidList<ILogicModule>();
        RapidList<ILogicModule> m_UpdateModules = new RapidList<ILogicModule>();
        RapidList<ILogicModule> m_LateUpdateModules = new RapidList<ILogicModule>();
        /// <summary>
        /// Parallel to m_Modules by index, which the init loops and Dump rely on.
        /// </summary>
        List<string> m_ModuleNames = new List<string>();
        Dictionary<string, ILogicModule> m_NameDict = new Dictionary<string, ILogicModule>();
        Dictionary<Type, ILogicModule> m_TypeDict = new Dictionary<Type, ILogicModule>();

        public LogicModuleSet(GameWorld gameWorld) {
            m_GameWorld = gameWorld;
            m_Kernel = m_GameWorld.kernel;
        }

        public void AddModule(ILogicModule module) {
            Debugger.Assert(module != null, "module != null");
            // The same instance is neither registered nor initialized twice.
            if (m_Modules.Contains(module)) {
                return;
            }
            module.SetKernel(m_Kernel);
            m_Modules.Add(module);
            // Two modules with the same ToString name or the same type leave the later one in the
            // dictionary.
            var moduleName = module.ToString();
            m_ModuleNames.Add(moduleName);
            m_NameDict[moduleName] = module;
            var moduleType = module.GetType();
            m_TypeDict[moduleType] = module;
            // DeclaredOnly limits the search to the concrete type itself: a class A that overrides
            // OnUpdate is listed, but a B derived from A without its own override is not, even
            // though A's OnUpdate would run.
            var updateMethod = moduleType.GetMethod("OnUpdate",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
            if (updateMethod != null) {
                m_UpdateModules.Add(module);
            }
            var lateUpdateMethod = moduleType.GetMethod("OnLateUpdate",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
            if (lateUpdateMethod != null) {
                m_LateUpdateModules.Add(module);
            }
        }
        public T GetModule<T>() where T : ILogicModule {
            ILogicModule module;
            if (m_TypeDict.TryGetValue(typeof(T), out module)) {
                // The key is typeof(T) and only exact runtime types are stored, so GetModule<Base>
                // does not find a derived module.
                return (module as T);
            }
            return default(T);
        }
        public ILogicModule GetModule(string name) {
            ILogicModule module;
            if (m_NameDict.TryGetValue(name, out module)) {
                return module;
            }
            return null;
        }
        public ILogicModule GetModule(Type type) {
            ILogicModule module;
            if (m_TypeDict.TryGetValue(type, out module)) {
                return module;
            }
            return null;
        }

        public ILogicModule[] GetAllModule() {
            // Returns a copy, so changing the array leaves the set unchanged.
            return m_Modules.ToArray();
        }

        public void Init(ILogicModule[] logicModules) {
            Debugger.Assert(logicModules != null, "logicModules != null");
            for (int i = 0; i < logicModules.Length; i++) {
                AddModule(logicModules[i]);
            }
            // The stage and currentInitModule let other code tell which module is initializing;
            // both are reset afterward.
            m_GameWorld.initStage = InitStage.LogicInit;
            for (int i = 0; i < m_Modules.count; i++) {
                m_GameWorld.currentInitModule = m_ModuleNames[i];
                CExceptionRunner.Run(m_Modules[i].Init);
                m_GameWorld.currentInitModule = string.Empty;
            }
            m_GameWorld.initStage = InitStage.None;
        }
        public void Close() {
            for (int i = 0; i < m_Modules.count; i++) {
                CExceptionRunner.Run(m_Modules[i].Close);
            }
        }
        public void Reset() {
            for (int i = 0; i < m_Modules.count; i++) {
                CExceptionRunner.Run(m_Modules[i].Reset);
            }
        }

        public void Update() {
            // Buffer and count are captured once, so modules added during the loop are not updated
            // until the next call.
            var modules = m_UpdateModules.buffer;
            var moduleCount = m_UpdateModules.count;
            for (int i = 0; i < moduleCount; ++i) {
                try {
                    modules[i].Update();
                }
                catch (System.Exception e) {
                    Debugger.LogException(e);
                }
            }
        }
        public void LateUpdate() {
            var modules = m_LateUpdateModules.buffer;
            var moduleCount = m_LateUpdateModules.count;
            for (int i = 0; i < moduleCount; ++i) {
                try {
                    modules[i].LateUpdate();
                }
                catch (System.Exception e) {
                    Debugger.LogException(e);
                }
            }
        }
        public void Background() {
            var modules = m_Modules.buffer;
            var moduleCount = m_Modules.count;
            for (int i = 0; i < moduleCount; ++i) {
                try {
                    modules[i].Background();
                }
                catch (System.Exception e) {
                    Debugger.LogException(e);
                }
            }
        }
        public void Foreground() {
            var modules = m_Modules.buffer;
            var moduleCount = m_Modules.count;
            for (int i = 0; i < moduleCount; ++i) {
                try {
                    modules[i].Foreground();
                }
                catch (System.Exception e) {
                    Debugger.LogException(e);
                }
            }
        }

        public void LuaInit() {
            m_GameWorld.initStage = InitStage.LuaInit;
            for (int i = 0; i < m_Modules.count; i++) {
                m_GameWorld.currentInitModule = m_ModuleNames[i];
                CExceptionRunner.Run(m_Modules[i].LuaInit);
                m_GameWorld.currentInitModule = string.Empty;
            }
            m_GameWorld.initStage = InitStage.None;
        }

        public void LuaClose() {
            // This catches calls made from inside a module's Init or LuaInit.
            if (m_GameWorld.initStage != InitStage.None) {
                Debugger.LogErrorF("[LogicModuleSet:LuaClose]Can't close lua in init stage {0}", m_GameWorld.initStage);
                return;
            }

            for (int i = 0; i < m_Modules.count; i++) {
                CExceptionRunner.Run(m_Modules[i].LuaClose);
            }
        }

        void IDumpAble.Dump(VarList result) {
            ILogicModule[] modules = m_Modules.buffer;
            for (int i = 0, count = m_Modules.count; i < count; i++) {
                // Modules that are not IDumpAble are skipped; each dumpable one is preceded by a
                // "[Module]" marker and its name.
                if (modules[i] is IDumpAble dumpAble) {
                    result = result < "[Module]" < m_ModuleNames[i];
                    dumpAble.Dump(result);
                }
            }
        }
    }
}
