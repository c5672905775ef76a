/*
 * Collects a batch of resource names, requests them all from ResLoadMgr in StartLoad, and reports
 * when every requested name has finished. Names wait in one list until StartLoad moves them to the
 * load list. Per-name callbacks live in a dictionary, and a single completion callback fires from
 * CheckDone once the manager reports every loaded name finished. The manager notifies OnResLoaded
 * through one cached delegate, and that same delegate is passed back when Remove, ReplaceResList
 * or ReleaseAll drop this loader's references.
 */
using System;
using System.Collections.Generic;
using FireEngine;
using Unity.Collections;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// 资源加载器.
    /// </summary>
    public class ResLoader
    {
        /// <summary>
        /// 当前资源总量（未加载总量+已加载总量）.
        /// </summary>
        public int resCount { get { return m_LoadList.Count + m_WaitingList.Count; } }
        
        /// <summary>
        /// 当前资源加载进度（已加载总数/总量）.
        /// </summary>
        public float progress
        {
            // An empty load list reads as complete (1.0); waiting names do not count until
            // StartLoad moves them, and m_LoadedCount changes only in CheckDone and the reset
            // paths.
            get
            {
                if (m_LoadList.Count == 0)
                {
                    return 1.0f;
                }
                return m_LoadedCount / (float)m_LoadList.Count;
            }
        }
        
        /// <summary>
        /// 当前资源是否已经加载完毕.
        /// </summary>
        public bool isFinish { get { return m_LoadedCount == m_LoadList.Count; } }
        
        /// <summary>
        /// When set, StartLoad also asks the manager to start each new name synchronously, which
        /// only affects names still in the manager's waiting list.
        /// </summary>
        public bool tryLoadSync { get; set; }
        
        public string tag { get; set; }

        private int m_LoadedCount = 0;
        private Run m_CallBack = null;
        private List<string> m_WaitingList = new List<string>(); 
        private List<string> m_LoadList = new List<string>();
        /// <summary>
        /// Created on first use and holds one callback per name; a later AddRes with a callback for
        /// the same name replaces the earlier one.
        /// </summary>
        private Dictionary<string, Run<string>> m_ResCallBacks;
        // 因为GC问题，不能每次通过AddCallbackAction创建闭包参数，否则贼爆炸，改成预先创建这个函数
        Run<string> m_OnResLoadedRun;
        public ResLoader()
        {
            // This one instance is also what ReleaseResList removes as a listener, so the same
            // object must be passed on every call.
            m_OnResLoadedRun = this.OnResLoaded;
        }

        /// <summary>
        /// 添加一个资源到加载列表,以相对于Res文件夹的路径名.
        /// 如果要加载的是Assetbudle资源里的一个asset.则写为 abname assetname.
        /// </summary>
        public void AddRes(string fullName)
        { 
            // Names already requested or already waiting are ignored, so adding a name twice still
            // yields one request; both checks are linear searches.
            if (string.IsNullOrEmpty(fullName))
            {
                Debugger.LogWarning("[ResLoader:AddRes]can't add res with name empty.");
                return;
            }
            //查找一下传入的数据是否已经存在,如果存在则不添加
            if (FindInList(m_LoadList, fullName) >= 0)
            {
                return;
            }
            if (FindInList(m_WaitingList, fullName) < 0)
            {
                m_WaitingList.Add(fullName);
            }
        }

        public void AddRes(string fullName, Run<string> callBack)
        {
            if (callBack != null)
            {
                // If the manager already reports the name finished, the callback runs now and is
                // not stored; an exception from it is logged, and the name is still added below.
                if (TLogicModule<ResLoadMgr>.S.IsResLoadFinished(fullName))
                {
                    try
                    {
                        callBack.Invoke(fullName);
                    }
                    catch (Exception ex)
                    {
                        Debugger.LogException(ex);
                    }
                }
                else
                {
                    if (m_ResCallBacks == null)
                    {
                        m_ResCallBacks = new Dictionary<string, Run<string>>();
                    }
                    m_ResCallBacks[fullName] = callBack;
                }
            }
            AddRes(fullName);
        }
        
        public void Remove(string fullName)
        {
            m_WaitingList.Remove(fullName);
            int index = FindInList(m_LoadList, fullName);
            if (index != -1)
            {
                m_LoadList.RemoveAtSwapBack(index);
                // The scratch list is static and shared by every loader, so it is refilled right
                // before each use.
                s_TempRemoveList.Clear();
                s_TempRemoveList.Add(fullName);
                TLogicModule<ResLoadMgr>.S.ReleaseResList(s_TempRemoveList, m_OnResLoadedRun);
            }
            if (m_ResCallBacks != null && m_ResCallBacks.ContainsKey(fullName))
            {
                m_ResCallBacks.Remove(fullName);
            }
            // Removing the last pending name can complete the batch and fire the completion
            // callback.
            CheckDone();
        }

        /// <summary>
        /// 添加一组资源到加载列表.
        /// </summary>
        public void AddResList(List<string> fullNameList)
        {
            if (fullNameList == null)
            {
                return;
            }
            for (int i = 0; i < fullNameList.Count; ++i)
            {
                AddRes(fullNameList[i]);
            }
        }
        static List<string> s_TempRemoveList = new List<string>();

        /// <summary>
        /// Names already loaded and still listed keep their references, new names wait for the next
        /// StartLoad, and loaded names missing from the new list are released. The pending
        /// completion callback and all per-name callbacks are dropped, so the CheckDone at the end
        /// only recounts.
        /// </summary>
        public void ReplaceResList(List<string> fullNameList)
        {
            if (fullNameList == null)
            {
                return;
            }
            m_WaitingList.Clear();
            m_CallBack = null;
            if (m_ResCallBacks != null)
            {
                m_ResCallBacks.Clear();
            }
            for (int i = 0; i < fullNameList.Count; ++i)
            {
                if (!m_LoadList.Contains(fullNameList[i]))
                {
                    m_WaitingList.Add(fullNameList[i]);
                }
            }
            s_TempRemoveList.Clear();
            for (int i = m_LoadList.Count - 1; i >= 0; i--)
            {
                if (!fullNameList.Contains(m_LoadList[i]))
                {
                    s_TempRemoveList.Add(m_LoadList[i]);
                    m_LoadList.RemoveAt(i);
                }
            }
            if (s_TempRemoveList.Count > 0)
            {
                TLogicModule<ResLoadMgr>.S.ReleaseResList(s_TempRemoveList, m_OnResLoadedRun);
            }
            CheckDone();
        }
        /// <summary>
        /// 开始加载.
        /// </summary>
        /// <param name="callBack">所有资源都加载完毕时的回调.</param>
        public void StartLoad(Run callBack = null)
        {
            // Each waiting name takes one reference in the manager. Names kept in the load list
            // from an earlier start also count toward completion, and if all of them are already
            // finished, the callback runs before StartLoad returns.
            m_LoadedCount = 0;
            m_CallBack = callBack;
            for (int i = 0; i < m_WaitingList.Count; ++i)
            {
                TLogicModule<ResLoadMgr>.S.LoadRes(m_WaitingList[i], m_OnResLoadedRun, tag);
                m_LoadList.Add(m_WaitingList[i]);
            }
            if (tryLoadSync)
            {
                // The synchronous pass runs after every name is registered, so dependencies shared
                // between names already exist in the manager.
                for (int i = 0; i < m_WaitingList.Count; ++i)
                {
                    TLogicModule<ResLoadMgr>.S.TryLoadSync(m_WaitingList[i]);
                }
            }
            m_WaitingList.Clear();
            CheckDone();
        }

        /// <summary>
        /// 资源加载完毕时的回调.
        /// </summary>
        public void OnResLoaded(string fullName)
        {
            // A name's own callback runs at most once per registration; its slot is then set to
            // null rather than removed.
            if (m_ResCallBacks != null && m_ResCallBacks.ContainsKey(fullName))
            {
                try
                {
                    m_ResCallBacks[fullName].Invoke(fullName);
                }
                catch (Exception ex)
                {
                    Debugger.LogException(ex);
                }
                
                m_ResCallBacks[fullName] = null;
            }
            // The count is rebuilt from the manager on every notice, so finish order and repeated
            // notices cannot skew it. It runs after the name's own callback, so the completion
            // callback comes last.
            CheckDone();
        }
        
        /// <summary>
        /// 释放当前加载的所有资源.
        /// </summary>
        public void ReleaseAll()
        {
            // Drops every reference this loader took, passing the same listener delegate, then
            // forgets all names and callbacks; the loader can be filled and started again.
            m_LoadedCount = 0;
            m_CallBack = null;
            m_WaitingList.Clear();
            TLogicModule<ResLoadMgr>.S.ReleaseResList(m_LoadList, m_OnResLoadedRun);
            m_LoadList.Clear();
            if (m_ResCallBacks != null)
            {
                m_ResCallBacks.Clear();
            }
        }

        /// <summary>
        /// The copy gets every name as waiting, without callbacks, tag or tryLoadSync, and holds no
        /// references until its own StartLoad.
        /// </summary>
        public ResLoader Clone()
        {
            ResLoader loader = new ResLoader();
            loader.AddResList(m_WaitingList);
            loader.AddResList(m_LoadList);
            return loader;
        }
        int FindInList(List<string> fullNameList, string fullName)
        {
            for (int i = 0; i < fullNameList.Count; ++i)
            {
                if (fullNameList[i] == fullName)
                {
                    return i;
                }
            }
            return -1;
        }

        private void CheckDone()
        {
            // Finished state is asked from the manager for each name, so a name the manager no
            // longer knows counts as unfinished and holds the batch open.
            m_LoadedCount = 0;
            for (int i = 0; i < m_LoadList.Count; ++i)
            {
                if (TLogicModule<ResLoadMgr>.S.IsResLoadFinished(m_LoadList[i]))
                {
                    ++m_LoadedCount;
                }
            }
            
            if (m_LoadedCount == m_LoadList.Count)
            {
                // The completion callback is cleared before it runs, so it fires at most once per
                // StartLoad, even when it calls Remove itself.
                if (m_CallBack != null)
                {
                    Run callBack = m_CallBack;
                    m_CallBack = null;
                    try
                    {
                        callBack.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Debugger.LogException(ex);
                    }
                }
            }
        }

        private Run<string> GetResCallBack(string fullName)
        {
            if (m_ResCallBacks != null && m_ResCallBacks.ContainsKey(fullName))
            {
                return m_ResCallBacks[fullName];
            }
            return null;
        }
    }
}
