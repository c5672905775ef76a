/*
 * Implements IKernel by forwarding module lookups to the owning GameWorld's module set and dynamic
 * command add, run and remove calls to its CLogicCreator, logging an error instead of throwing
 * when either is missing.
 */
using System.Text;
using UnityEngine;

namespace FireEngine {
    internal class Kernel : IKernel {
        static StringBuilder s_StringBuilder = new StringBuilder();

        GameWorld m_GameWorld;
        public Kernel(GameWorld gameWorld) {
            m_GameWorld = gameWorld;
        }

        public T GetModule<T>() where T : ILogicModule {
            return m_GameWorld.logicModuleSet.GetModule<T>();
        }
        public ILogicModule GetModule(string name) {
            return m_GameWorld.logicModuleSet.GetModule(name);
        }
        public ILogicModule GetModule(System.Type type) {
            return m_GameWorld.logicModuleSet.GetModule(type);
        }
        public ILogicModule[] GetAllModule() {
            return m_GameWorld.logicModuleSet.GetAllModule();
        }
        /// <summary>
        /// Returns the local system's clock in milliseconds, not a value obtained from a server.
        /// </summary>
        public long GetServerTimeStamp() {
            return m_GameWorld.localSystem.GetLocalTimeStamp();
        }

        public void CommandDynamic(int commandID, IVarList args = null) {
            if (m_GameWorld == null || m_GameWorld.cLogicCreator == null) {
                Debugger.LogError("[Kernel:CommandDynamic<T>]can only excute dynamic command after world created.");
            }
            else {
                // Hooks always get a list, never null.
                if (args == null) {
                    args = VarList.empty;
                }
                m_GameWorld.cLogicCreator.RunCommandHook(commandID, args);
            }
        }
        /// <summary>
        /// AddCommandHook's result is dropped, so an out-of-range ID fails silently; isForLua is
        /// false, so RemoveForLua never drops these.
        /// </summary>
        public void AddDynamicCommand(int commandID, LogicEventCallBack cb, int prior = 0) {
            if (m_GameWorld == null || m_GameWorld.cLogicCreator == null) {
                Debugger.LogError("[Kernel:AddDynamicCommand]can't find the world logic class.");
            }
            else m_GameWorld.cLogicCreator.AddCommandHook(commandID, cb, prior, false);
        }
        /// <summary>
        /// The result of the removal is dropped, so a missing handler goes unreported.
        /// </summary>
        public void RemoveDynamicCommand(int commandID, LogicEventCallBack cb) {
            if (m_GameWorld == null || m_GameWorld.cLogicCreator == null) {
                Debugger.LogError("[Kernel:RemoveDynamicCommand]can't find the world logic class.");
            }
            else m_GameWorld.cLogicCreator.RemoveCommandHook(commandID, cb);
        }
    }
}
