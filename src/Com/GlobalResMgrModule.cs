/*
 * Runs staged loading for every kernel module that implements IGlobalResModule. OnInit wraps each
 * module with per-stage started and finished flags and with the dependency arrays it reports for
 * stages 0–2. Load starts a global coroutine that, once per frame, starts each module that has not
 * started and whose dependencies report loaded. OnUpdate then polls IsLoaded until every module
 * has started and reports loaded, which clears the working flag and stops the coroutine. Clean
 * stops any work, resets the flags for the stage and calls OnClean on every module.
 */
using System.Collections;
using System.Collections.Generic;
using FireEngine;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// 全局加载实现
    /// </summary>
    public class GlobalResMgrModule : ILogicModule
    {
        /// <summary>
        /// 全局资源加载集合
        /// </summary>
        private List<GlobalResModuleItem> m_GlobalResModuleItems = new List<GlobalResModuleItem>();

        /// <summary>
        /// 当前阶段
        /// </summary>
        private GlobalResLoadStage m_Stage = GlobalResLoadStage.Max;

        /// <summary>
        /// 是否正在工作中
        /// </summary>
        private bool m_IsWorking = false;
        
        /// <summary>
        /// 添加对应的协程接口
        /// </summary>
        private IEnumerator m_StartLocalGlobalResInCoroutine;
        
        /// <summary>
        /// 全局加载资源
        /// </summary>
        /// <param name="stage">阶段</param>
        public void Load(GlobalResLoadStage stage)
        {
            // Only one stage loads at a time; a request made while working is dropped with a
            // warning, not queued.
            if (m_IsWorking)
            {
                Debugger.LogWarning(string.Format("[GlobalResMgrModule]Load is working, cur stage: {0}, request stage: {1}",
                    m_Stage.ToString(), stage.ToString()));
                return;
            }
            
            m_Stage = stage;
            m_IsWorking = true;

            m_StartLocalGlobalResInCoroutine = StartLoadGlobalResInCoroutine(stage);
            m_Kernel.StartCoroutineGlobal(m_StartLocalGlobalResInCoroutine);
        }
        
        /// <summary>
        /// Stops at the first module that has not started or is not loaded and puts its type name
        /// in loadingType. On success it also clears the working flag and stops the coroutine, so
        /// the call changes state rather than only reading it.
        /// </summary>
        public bool IsLoaded(GlobalResLoadStage stage, out string loadingType)
        {
            loadingType = string.Empty;
            for (int i = 0; i < m_GlobalResModuleItems.Count; i++)
            {
                var item = m_GlobalResModuleItems[i];
                // The stage is used as an index into three-element arrays, so it must be 0, 1 or
                // 2.
                if (!item.stageStarted[(int)stage])
                {
                    loadingType = item.name;
                    return false;
                }

                if (!item.module.IsLoaded(stage))
                {
                    loadingType = item.name;
                    return false;
                }
                    
                item.stageFinished[(int)stage] = true;
            }
            
            // With no registered modules the loop is empty and this returns true immediately.
            m_IsWorking = false;
            if (m_StartLocalGlobalResInCoroutine != null)
            {
                m_Kernel.StopCoroutineGlobal(m_StartLocalGlobalResInCoroutine);
                m_StartLocalGlobalResInCoroutine = null;
            }
            return true;
        }
        
        public void Clean(GlobalResLoadStage stage)
        {
            if (m_IsWorking)
            {
                // Stops the running coroutine before the stage's flags are reset and every module
                // is cleaned.
                m_Kernel.StopCoroutineGlobal(m_StartLocalGlobalResInCoroutine);
            }
            
            m_Stage = stage;
            m_IsWorking = false;
            CleanAllLoadedGobalRes(stage);
        }

        protected override void OnInit()
        {
            // Participants are found by type test over all kernel modules, so any module that
            // implements IGlobalResModule takes part automatically.
            ILogicModule[] allModule = m_Kernel.GetAllModule();
            var res = new List<IGlobalResModule>();
            for (int i = 0; i < allModule.Length; i++)
            {
                if (allModule[i] is IGlobalResModule globalResModule)
                {
                    res.Add(globalResModule);
                }
            }

            for (int i = 0; i < res.Count; i++)
            {
                var item = new GlobalResModuleItem();
                item.module = res[i];
                item.dependModules = new List<IGlobalResModule[]>();
                // One slot per stage value 0–2, matching the three dependency arrays collected
                // below.
                item.stageStarted = new bool[3];
                item.stageFinished = new bool[3];
                item.name = item.module.GetType().ToString();

                for (int j = 0; j < 3; j++)
                {
                    // Dependencies are collected once at init; a module that changes its answer
                    // later is not re-queried.
                    item.dependModules.Add(item.module.OnCollectDepends((GlobalResLoadStage) j));
                }

                m_GlobalResModuleItems.Add(item);
            }
        }

        protected override void OnUpdate()
        {
            if (m_IsWorking)
            {
                string loadingType;
                // This per-frame poll is what completes a load; the result and the loading type
                // are not used here.
                IsLoaded(m_Stage, out loadingType);
            }
        }

        protected override void OnReset()
        {
            // A reset cleans the BeforeSceneReady stage, which calls OnClean on every module for
            // that stage.
            Clean(GlobalResLoadStage.BeforeSceneReady);
        }

        #region private
        
        /// <summary>
        /// 当前模块的加载资源是否满足
        /// </summary>
        /// <returns>是否满足加载条件</returns>
        private bool IsDependModuleLoadFinish(GlobalResModuleItem item, GlobalResLoadStage stage)
        {
            var modules = item.dependModules[(int)stage];

            // A null dependency array means no dependencies, so the module may start at once.
            if (modules == null)
            {
                return true;
            }

            for (int i = 0; i < modules.Length; i++)
            {
                if (!modules[i].IsLoaded(stage))
                {
                    return false;
                }
            }

            return true;
        }

        IEnumerator StartLoadGlobalResInCoroutine(GlobalResLoadStage stage)
        {
            // Flags are reset first, so loading the same stage again restarts every module.
            CleanData(stage);
            var startCount = 0;
            // Each frame makes one pass over all items, and a module whose dependencies are not
            // loaded yet waits for a later pass. For example, with items [A, B] where A depends on
            // B, the first pass starts only B, and A starts on a later pass once B reports loaded.
            // If a dependency never loads, this loop never ends.
            while (startCount != m_GlobalResModuleItems.Count)
            {
                for (int i = 0; i < m_GlobalResModuleItems.Count; i++)
                {
                    GlobalResModuleItem item = m_GlobalResModuleItems[i];
                    if (item.stageStarted[(int) stage] == false && IsDependModuleLoadFinish(item, stage))
                    {
                        item.module.OnStartLoad(stage);
                        item.stageStarted[(int) stage] = true;
                        startCount++;
                    }
                }
                yield return null;
            }
        }

        private void CleanAllLoadedGobalRes(GlobalResLoadStage stage)
        {
            CleanData(stage);
            for (int i = 0; i < m_GlobalResModuleItems.Count; i++)
            {
                var item = m_GlobalResModuleItems[i];
                // OnClean is called on every module, whether or not it started this stage.
                item.module.OnClean(stage);
            }

            m_IsWorking = false;
        }

        private void CleanData(GlobalResLoadStage stage)
        {
            for (int i = 0; i < m_GlobalResModuleItems.Count; i++)
            {
                m_GlobalResModuleItems[i].stageStarted[(int) stage] = false;
                m_GlobalResModuleItems[i].stageFinished[(int) stage] = false;
            }
        }
        #endregion
    }
}
