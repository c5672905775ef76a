/*
 * Tracks every requested resource by its full name in one dictionary and moves each one through
 * three lists: waiting, loading and loaded. LoadRes finds or creates the entry. It picks the
 * entry's kind from a name prefix or a space that splits bundle from asset, creates bundle and
 * asset dependencies recursively, and inserts the entry into the waiting list at the slot the
 * strategy module picks. Each frame OnUpdate ticks the release timers, moves finished loads to the
 * loaded list, and starts waiting entries whose dependencies are loaded, as far as the loading
 * limits and the time slice allow. Releasing only lowers reference counts; unused entries are
 * destroyed later by the waiting-list pass, a timed sweep over the loaded list in segments, or the
 * low-memory handler. OnInit must run before any load, because it fetches the strategy module that
 * AddNewRes and IsNeedStartLoad call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FireEngine;

namespace Com
{
    /// <summary>
    /// 资源管理类.
    /// </summary>
    public class ResLoadMgr : TLogicModule<ResLoadMgr>
    {
        /// <summary>
        /// AssetBundle重定向统计.(主要用于替换程序的分包).
        /// 如果需要的AssetBundle不在本地,则去检测这个重定向列表,如果存在当前需要加载的AssetBundle,则加载储存的重定向AssetBundle名字.
        /// </summary>
        private Dictionary<string, string> m_AssetBundleRedirectedDict = new Dictionary<string, string>();
        
        // 等待加载列表
        private RapidList<BaseRes> m_WaitingResList = new RapidList<BaseRes>();
        
        // 正在加载列表
        private RapidList<BaseRes> m_LoadingResList = new RapidList<BaseRes>();
        
        // 已加载完成列表
        private RapidList<BaseRes> m_LoadedResList = new RapidList<BaseRes>();

        /// <summary>
        /// Every entry created through AddNewRes, keyed by full name; Dictionary.Add throws on a
        /// repeated key, so a name has at most one entry, and each destroy path removes it here
        /// too.
        /// </summary>
        private Dictionary<string, BaseRes> m_ResDict = new Dictionary<string, BaseRes>(1024);

        /// <summary>
        /// 最大AB加载个数
        /// </summary>
        private int m_ABMaxLoadingCount = 20;

        /// <summary>
        /// 最大Res加载个数(包括AB)
        /// </summary>
        private int m_ResMaxLoadingCount = 20;
        
        /// <summary>
        /// 最大网络资源预算
        /// </summary>
        private int m_MaxNetResLoadingCount = 6;

        /// <summary>
        /// Starts at -10 so the first OnLowMemory call already passes the ten-second gate (0 minus
        /// -10 is 10, not below 10).
        /// </summary>
        private float m_LastLowMemoryTime = -10.0f;
        
        /// <summary>
        /// Rebuilt from the loading list at the start of each update, then raised in OnUpdate as
        /// waiting entries start, so IsNeedStartLoad also sees starts made earlier in the same
        /// frame.
        /// </summary>
        private int m_NetLoadingCount;
        private int m_NormalLoadingCount;
        private int m_ABLoadingCount;

        /// <summary>
        /// One-based index of the segment of m_AutoReleaseTraverseCount loaded entries that
        /// AutoRelease scans next; zero or less makes AutoRelease recompute it from the list
        /// length.
        /// </summary>
        private int m_AutoReleaseIndex;
        private int m_AutoReleaseTraverseCount = 600;

        /// <summary>
        /// Runs the two release callbacks registered in OnInit; it is only ticked from
        /// UpdateDestory, so paused or over-budget frames delay releases.
        /// </summary>
        private Timer m_Timer = new Timer();  
        private ResStrategyModule m_ResStrategyModule;

        public bool isLoading { get { return m_LoadingResList.count > 0; } }

        public int abMaxLoadingCount
        {
            set { m_ABMaxLoadingCount = value; }
            get { return m_ABMaxLoadingCount; }
        }
        
        public int resMaxLoadingCount
        {
            set { m_ResMaxLoadingCount = value; }
            get { return m_ResMaxLoadingCount; }
        }

        /// <summary>
        /// While paused the release timers stop; if stopNetResWhenPause is also set, all loading
        /// halts, otherwise only network resources keep loading and starting.
        /// </summary>
        public bool isPause { get; set; }

        public bool stopNetResWhenPause { get; set; }

        public int waittingCount { get { return m_WaitingResList.count; } }

        public int loadingCount { get { return m_LoadingResList.count; } }

        public int loadedCount { get { return m_LoadedResList.count; } }

        public int abLoadingCount { get { return m_ABLoadingCount; } }

        /// <summary>
        /// 根据给定的资源名,加载资源.
        /// 资源名可以是ab包的名字,也可以是ab包里面资源的名字.如果是ab包里面的资源的名字,则资源名需要是ab名+" "+资源名,例如abName+" "+assetaName
        /// </summary>
        /// <param name="fullName">资源名.</param>
        /// <param name="callBack">资源载入完毕的回调.</param>
        /// <param name="tag">标记,方便管理/查错.</param>
        public void LoadRes(string fullName, Run<string> callBack, string tag)
        {
            // A known name reuses its entry; every call adds one reference and one listener, which
            // ReleaseResList takes away again.
            BaseRes res = FindRes(fullName);
            if (res == null)
            {
                res = CreateNewRes(fullName, tag);
            }
            if (res != null)
            {
                res.IncreaseRef();
                res.AddResLoadFinishListener(callBack);
            }
        }

        /// <summary>
        /// 释放一组资源.
        /// </summary>
        public void ReleaseResList(List<string> fullNames, Run<string> callBack)
        {
            // Names that are not registered are skipped. Nothing is destroyed here: an entry left
            // unused is removed later by the waiting-list pass in OnUpdate or by the release
            // sweeps.
            for (int i = 0; i < fullNames.Count; ++i)
            {
                BaseRes res = FindRes(fullNames[i]);
                if (res == null)
                {
                    continue;
                }
                res.DecreaseRef();
                res.RemoveResLoadFinishListener(callBack);
            }
        }

        /// <summary>
        /// 资源是否已加载完毕.
        /// </summary>
        public bool IsResLoadFinished(string fullName)
        {
            // An unknown name reads as not finished, so ResLoader counts it as still pending.
            BaseRes res = FindRes(fullName);
            if (res != null)
            {
                return res.isFinish;
            }
            return false;
        }

        /// <summary>
        /// 让资源立即加载(同步方式).
        /// 为了可以再一帧做多个资源的加载,并且不阻塞Unity的逻辑线程.
        /// </summary>
        public void TryLoadSync(string fullName)
        {
            // Only an entry still in the waiting list is started; one that is already loading or
            // loaded is left alone. The lookup is a linear search over the waiting list.
            BaseRes res = FindWaitRes(fullName);
            if (res == null)
            {
                return;
            }
            // 依赖资源递归加载
            List<BaseRes> dependResList = res.dependResList;
            if (dependResList != null)
            {
                for (int i = 0; i < dependResList.Count; ++i)
                {
                    BaseRes dependRes = dependResList[i];
                    // Dependencies are tried first, depth first; if any of them is still
                    // unfinished after its own attempt, this entry stays waiting and OnUpdate
                    // starts it later.
                    TryLoadSync(dependRes.fullName);
                    BaseRes dependLoadRes = FindRes(dependRes.fullName);
                    if (dependLoadRes == null || !dependLoadRes.isFinish)
                    {
                        return;
                    }
                }
            }
            // Start(true) asks for a synchronous load; an entry that still reports unfinished goes
            // to the loading list, where OnUpdate polls it.
            res.Start(true);
            m_WaitingResList.Remove(res);
            if (res.isFinish)
            {
                m_LoadedResList.Add(res);
            }
            else
            {
                m_LoadingResList.Add(res);
            }
        }

        /// <summary>
        /// Walks backward so that RemoveAt does not shift entries still to be visited. Unlike the
        /// timed sweep, it ignores the time slice and the autoRelease flag and frees every unused
        /// loaded entry in one call.
        /// </summary>
        public void ReleaseAllUnused()
        {
            int libCount = m_LoadedResList.count;
            var buffer = m_LoadedResList.buffer;
            for (var i = libCount - 1; i >= 0; --i)
            {
                var res = buffer[i];
                if (res.isUnused)
                {
                    m_ResDict.Remove(res.fullName);
                    res.DestorySelf();
                    m_LoadedResList.RemoveAt(i);
                    // The entry goes back to ResUtils only after it has left both the dictionary
                    // and the list.
                    ResUtils.ReleaseBaseRes(res);
                }
            }
        }

        /// <summary>
        /// 释放所有资源.
        /// </summary>
        public void ReleaseAll()
        {
            // Bails out while the loading list is non-empty, because the loop below only destroys
            // loaded entries.
            if (m_LoadingResList.count != 0)
            {
                Debugger.LogError("Res is loading, can not release all");
                return;
            }
            int libCount = m_LoadedResList.count;
            var buffer = m_LoadedResList.buffer;    
            for (int i = 0; i < libCount; ++i)
            {
                buffer[i].DestorySelf();
            }
            m_WaitingResList.Clear();
            m_LoadedResList.Clear();
            m_ResDict.Clear();
        }
        
        /// <summary>
        /// A null or empty target removes the mapping. It is applied only when a bundle entry is
        /// created, so a bundle already in the dictionary keeps the path it was created with.
        /// </summary>
        public void SetRedirectedAssetBundle(string abName, string redirectedABName) {
            if (string.IsNullOrEmpty(redirectedABName)) {
                m_AssetBundleRedirectedDict.Remove(abName);
            } else {
                m_AssetBundleRedirectedDict[abName] = redirectedABName;
            }
        }

        /// <summary>
        /// RefreshMaxLoadingCount runs in OnInit and at every unpaused OnUpdate and writes both
        /// limits again.
        /// </summary>
        public void SetLoadCount(int abLoadCount, int resLoadCount)
        {
            m_ABMaxLoadingCount = abLoadCount;
            m_ResMaxLoadingCount = resLoadCount;
        }

        /// <summary>
        /// A zero traverse count leaves the segment size as it is, which also keeps the divisions
        /// in AutoRelease away from zero.
        /// </summary>
        public void SetReleaseCount(int traverseCount, int frameReleaseCost)
        {
            if (traverseCount != 0)
            {
                m_AutoReleaseTraverseCount = traverseCount;
            }
        }

        /// <summary>
        /// 更新资源，释放无用资源.
        /// </summary>
        public void UpdateDestory()
        {
            // Skipped when paused or when the ResDestroy time slice has no budget this frame.
            if (isPause ||
                TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResDestroy) == false)
            {
                return;
            }
            m_Timer.Update(Time.time);
        }

        #region override
        protected override void OnInit()
        {
            // The slow timer flags unused loaded entries through the strategy module, and the fast
            // one acts on those flags, so flagging and destroying are spread over frames.
            m_Timer.Add("ResLoadMgr:OnTimerGetReleaseList", OnTimerGetReleaseList, 1);
            m_Timer.Add("ResLoadMgr:OnTimerAutoRelease", OnTimerAutoRelease, 0.01f);
            Application.lowMemory += OnLowMemory;
            RefreshMaxLoadingCount();
            // Must be set before any LoadRes, since AddNewRes and IsNeedStartLoad call into it.
            m_ResStrategyModule = m_Kernel.GetModule<ResStrategyModule>();
            m_WaitingResList.capacity = 512;
            m_LoadedResList.capacity = 2048;
        }

        protected override void OnReset()
        {
        }

        /// <summary>
        /// 切换到后台.
        /// </summary>
        protected override void OnBackground()
        {
            // Resetting the timestamp bypasses the ten-second gate, so going to the background
            // always frees unused loaded entries.
            m_LastLowMemoryTime = -10.0f;
            OnLowMemory();
        }

        /// <summary>
        /// 每一帧更新.
        /// </summary>
        protected override void OnUpdate()
        {
            // The release timers tick first; UpdateDestory skips them while paused.
            UpdateDestory();
            // With both flags set nothing loads or starts this frame; with only isPause set, the
            // loops below skip every entry that is not a network resource.
            if (isPause && stopNetResWhenPause)
            {
                return;
            }
            RefreshMaxLoadingCount();
            UpdateLoadingClassCount();

            // 正在加载中的资源
            for (int i = 0; i < m_LoadingResList.count; )
            {
                // i advances only when nothing was removed, because RemoveAt shifts the next entry
                // into slot i; an entry that finishes inside Update moves to the loaded list on
                // the next frame.
                BaseRes res = m_LoadingResList[i];
                if (isPause && !stopNetResWhenPause && !res.isNetRes)
                {
                    i++;
                    continue;
                }                             
                if (res.isFinish)
                {
                    m_LoadedResList.Add(res);
                    m_LoadingResList.RemoveAt(i);
                }
                else
                {
                    res.Update();
                    ++i;
                }
            }

            // 等待加载列表
            int idx = 0;
            // AddNewRes keeps this list ordered by the strategy's priority number, lowest first,
            // so those entries are considered first; once the time slice runs out, the rest wait
            // for a later frame.
            while (idx < m_WaitingResList.count)
            {
                BaseRes res = m_WaitingResList[idx];
                if (isPause && !stopNetResWhenPause && !res.isNetRes)
                {
                    ++idx;
                    continue;
                }                
                // The budget is checked before each entry and ends the whole update, not just this
                // loop.
                if (TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResUpdate) == false)
                {
                    return;
                }
                TimeSliceUtils.Begin(TimeSliceUtils.Type.ResUpdate,"ResLoadMgr.OnUpdate");
                // An entry released before it ever started is destroyed without loading; idx stays
                // put because RemoveAt moved the next entry into its place.
                if (res.isUnused)
                {
                    res.DestorySelf();
                    m_ResDict.Remove(res.fullName);
                    m_WaitingResList.RemoveAt(idx);
                    ResUtils.ReleaseBaseRes(res);
                }
                else if (IsNeedStartLoad(res))
                {
                    m_LoadingResList.Add(res);
                    m_WaitingResList.RemoveAt(idx);
                    if (res.isNetRes)
                    {
                        // Counting right away keeps the later IsNeedStartLoad checks in this same
                        // pass within the network and normal limits.
                        ++m_NetLoadingCount;
                    }
                    else
                    {
                        ++m_NormalLoadingCount;
                    }
                    res.Start(false);
                }
                else
                {
                    ++idx;
                }
                TimeSliceUtils.End(TimeSliceUtils.Type.ResUpdate);
            }
        }
        #endregion
        
        /// <summary>
        /// Unmet dependencies always block. The general cap counts every loading entry; once it is
        /// reached, only bundle entries can start, either through the strategy's ignore flag or
        /// under their own cap. Example with default limits and 125 loading (90 normal, 35
        /// network): an asset waits, a normal bundle starts because 90 is below 100, and a network
        /// bundle waits because 35 is not below 6.
        /// </summary>
        private bool IsNeedStartLoad(BaseRes res)
        {
            if (m_LoadingResList.count < m_ResMaxLoadingCount && res.isAllDependResLoaded)
            {
                return true;
            }
            // AB包需要考虑这两个条件
            if (res is AssetBundleRes && res.isAllDependResLoaded)
            {
                if (m_ResStrategyModule.IsIgnoreLoadingMaxCount(res))
                {
                    return true;
                }
                if (res.isNetRes)
                {
                    return m_NetLoadingCount < m_MaxNetResLoadingCount;
                }
                return m_NormalLoadingCount < m_ABMaxLoadingCount;
            }

            return false;
        }

        /// <summary>
        /// Sets autoRelease on unused loaded entries; AutoReleaseSegment uses up those flags.
        /// </summary>
        private void OnTimerGetReleaseList(float dt)
        {
            m_ResStrategyModule.GetFrameReleaseList(m_LoadedResList);
        }

        private void OnTimerAutoRelease(float dt)
        {
            AutoRelease();
        }

        /// <summary>
        /// 查找一个资源是否已经创建.
        /// </summary>
        /// <returns>如果没有找到,返回null,否则返回一个BaseRes.</returns>
        private BaseRes FindRes(string fullName)
        {
            BaseRes res;
            if (m_ResDict.TryGetValue(fullName, out res))
            {
                return res;
            }
            return null;
        }
        /// <summary>
        /// 查找等待加载的资源.
        /// </summary>
        /// <returns>如果没有找到,返回null.</returns>
        private BaseRes FindWaitRes(string fullName)
        {
            for (int i = 0; i < m_WaitingResList.count; ++i)
            {
                if (m_WaitingResList[i].fullName == fullName)
                {
                    return m_WaitingResList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 创建一个新资源.
        /// </summary>
        private BaseRes CreateNewRes(string fullName, string tag)
        {
            // The prefix decides the kind: names starting with "Resources/" or "NetImage:" get
            // their own types, and anything else is a bundle name, optionally followed by a space
            // and an asset name. Example: "ui/main btn" yields bundle "ui/main" and asset "btn",
            // while "ui/main" alone yields a bundle entry.
            BaseRes res = null;
            if (fullName.StartsWith("Resources/"))
            {
                res = CreateResourcesRes(fullName, tag);
            }
            else if (fullName.StartsWith("NetImage:"))
            {
                res = CreateNetImageRes(fullName, tag);
            }
            else
            {
                string abPath, assetName;
                GetABNameAndAssetName(fullName, out abPath, out assetName);
                if (string.IsNullOrEmpty(assetName))
                {
                    res = CreateNewAssetBundleRes(fullName, abPath, tag);
                }
                else
                {
                    res = CreateNewABAssetRes(fullName, abPath, assetName, tag);
                }
            }
            return res;
        }

        /// <summary>
        /// 创建新的AssetBundle资源.
        /// </summary>
        private AssetBundleRes CreateNewAssetBundleRes(string fullName, string abPath, string tag)
        {
            // The entry keeps the requested name as its key but loads, and looks up dependencies,
            // from the redirected path.
            string redirectedABName;
            if (m_AssetBundleRedirectedDict.TryGetValue(abPath,out redirectedABName))
            {
                Debugger.LogDebugF("ResLoadMgr:CreateNewAssetBundleRes {0} {1}", abPath, redirectedABName);
                abPath = redirectedABName;
            }
            
            AssetBundleRes assetBundleRes = ResUtils.GetAssetBundleRes();
            // Dependency bundles are created and queued first, recursively, before this entry is
            // added.
            assetBundleRes.Init(m_Kernel, fullName, abPath, GetDependABResList(fullName, abPath, tag));
            assetBundleRes.tag = tag;
            AddNewRes(assetBundleRes);
            return assetBundleRes;
        }

        /// <summary>
        /// 创建新的AB资源.
        /// </summary>
        private ABAssetRes CreateNewABAssetRes(string fullName, string abPath, string assetName, string tag)
        {
            // The bundle is looked up under its own path, with no redirect applied to the key, and
            // is created with that path as both name and load path.
            AssetBundleRes assetBundleRes = FindRes(abPath) as AssetBundleRes;
            if (assetBundleRes == null)
            {
                assetBundleRes = CreateNewAssetBundleRes(abPath,abPath, tag);
            }
            ABAssetRes abAssetRes = null;
            // When the asset has dependencies, its bundle is appended to that list and the asset
            // is initialised with the whole list; otherwise it is given the bundle alone.
            List<BaseRes> dependAssetResList = GetDependAssetResList(fullName, tag);
            if (dependAssetResList == null)
            {
                abAssetRes = ResUtils.GetABAssetRes();
                abAssetRes.Init(m_Kernel, fullName, assetName, assetBundleRes);
            }
            else
            {
                dependAssetResList.Add(assetBundleRes);
                abAssetRes = ResUtils.GetABAssetRes();
                abAssetRes.Init(m_Kernel, fullName, assetName, dependAssetResList);
            }
            
            abAssetRes.tag = tag;
            AddNewRes(abAssetRes);
            return abAssetRes;
        }

        /// <summary>
        /// 创建一个新的Resource资源(Resources文件夹下的资源).
        /// </summary>
        private ResourceRes CreateResourcesRes(string fullName, string tag)
        {
            ResourceRes resourceRes = ResUtils.GetResourceRes();
            resourceRes.Init(m_Kernel, fullName);
            resourceRes.tag = tag;
            AddNewRes(resourceRes);
            return resourceRes;
        }

        private NetImageRes CreateNetImageRes(string fullName, string tag)
        {
            NetImageRes res = ResUtils.GetNetImageRes();
            res.Init(m_Kernel, fullName);
            res.tag = tag;
            AddNewRes(res);
            return res;
        }

        /// <summary>
        /// The strategy module picks the insert slot; any slot outside the list, including one
        /// equal to the count, appends. Callers check FindRes first, since the Add below throws on
        /// a name already registered.
        /// </summary>
        private void AddNewRes(BaseRes res)
        {
            int waitLoadPos = m_ResStrategyModule.GetWaitLoadPos(m_WaitingResList, res);
            if (waitLoadPos >= 0 && waitLoadPos < m_WaitingResList.count)
            {
                m_WaitingResList.Insert(waitLoadPos, res);
            }
            else
            {
                m_WaitingResList.Add(res);
            }
            m_ResDict.Add(res.fullName, res);
        }

        /// <summary>
        /// 获得一个资源的依赖AB资源列表.它的依赖只能是AB,因为只有AB能带依赖..
        /// </summary>
        /// <param name="fullName">客户端请求资源时使用的名字.</param>
        /// <param name="abPath">AB的路径.</param>
        /// <returns>无依赖,返回null.有依赖,返回列表.</returns>
        private List<BaseRes> GetDependABResList(string fullName, string abPath, string tag)
        {
            // No dependency data gives null rather than an empty list; missing dependency bundles
            // are created on the spot, so they join the waiting list ahead of this entry.
            string[] depends = GetDependABPathList(abPath);
            if (depends == null)
            {
                return null;
            }
            List<BaseRes> listRes = ResUtils.GetListBaseRes();
            for (int i = 0; i < depends.Length; ++i)
            {
                AssetBundleRes res = FindRes(depends[i]) as AssetBundleRes;
                if (res == null)
                {
                    res = CreateNewAssetBundleRes(depends[i],depends[i], tag);
                }
                listRes.Add(res);
            }
            return listRes;
        }

        /// <summary>
        /// Dependency names come from the asset database; a null or empty result gives null, which
        /// CreateNewABAssetRes reads as no asset dependencies.
        /// </summary>
        private List<BaseRes> GetDependAssetResList(string fullName, string tag)
        {
            List<string> dependNameList = TLogicModule<AssetDBMgr>.S.GetAssetDepends(fullName);
            if (dependNameList == null || dependNameList.Count == 0)
            {
                return null;
            }
            List<BaseRes> listRes = ResUtils.GetListBaseRes();
            for (int i = 0; i < dependNameList.Count; ++i)
            {
                BaseRes depRes = FindRes(dependNameList[i]);
                if (depRes == null)
                {
                    string abPath, assetName;
                    GetABNameAndAssetName(dependNameList[i], out abPath, out assetName);
                    // A dependency without an asset part gets no resource and is left out of the
                    // list.
                    if (!string.IsNullOrEmpty(assetName))
                    {
                        depRes = CreateNewABAssetRes(dependNameList[i], abPath, assetName, tag);
                    }
                }
                if (depRes != null)
                    listRes.Add(depRes);
            }
            return listRes;
        }

        private string[] GetDependABPathList(string abPath)
        {
            return TLogicModule<AssetBundleDBMgr>.S.GetAssetBundleDepends(abPath);
        }

        private List<string> GetDependAssetFullNameList(string fullName)
        {
            return null;
        }

        /// <summary>
        /// 通过全资源名（不带后缀，带全路径，以相对于Res文件夹的相对路径）获得它的AB包名，以及文件名.
        /// </summary>
        private void GetABNameAndAssetName(string fullName, out string abPath, out string assetName)
        {
            // Splits at the first space only when it is neither the first nor the last character:
            // "a b c" gives "a" and "b c", while " x", "x " or a name without a space give the
            // whole name as the bundle and an empty asset name. Both parts are interned so that
            // repeated names share one string instance.
            int idx = fullName.IndexOf(" ");
            if (idx > 0 && idx < fullName.Length - 1)
            {
                abPath = fullName.Substring(0, idx);
                abPath = string.Intern(abPath);
                assetName = fullName.Substring(idx + 1, fullName.Length - idx - 1);
                assetName = string.Intern(assetName);
            }
            else
            {
                abPath = fullName;
                assetName = string.Empty;
            }
        }

        private void OnLowMemory()
        {
            // 10s内只处理一次
            if (Time.realtimeSinceStartup - m_LastLowMemoryTime < 10)
            {
                // The gate uses realtimeSinceStartup, so it keeps counting while Time.time is
                // scaled or paused.
                return;
            }
            m_LastLowMemoryTime = Time.realtimeSinceStartup;
            ReleaseAllUnused();
        }

        /// <summary>
        /// Normally 100 bundle and 125 total loads; five times that (500 and 625) while
        /// TimeSliceUtils.isHardWork is set.
        /// </summary>
        private void RefreshMaxLoadingCount()
        {
            int factorial = (TimeSliceUtils.isHardWork ? 5 : 1);
            m_ABMaxLoadingCount = 100 * factorial;
            m_ResMaxLoadingCount = 125 * factorial;
        }

        /// <summary>
        /// Scans the loaded list one segment per tick, from the tail toward the front. Example with
        /// 1500 entries and 600 per segment: the index becomes 1500/600+1 = 3, covering 1200 to
        /// 1499; after each full segment it drops to 2 (600 to 1199), then 1 (0 to 599), then 0,
        /// which forces a recompute and starts again at the tail. If the list has shrunk below the
        /// end of the current segment, the index is recomputed from the count.
        /// </summary>
        private void AutoRelease()
        {
            if (m_AutoReleaseIndex <= 0 ||
                m_LoadedResList.count < m_AutoReleaseIndex * m_AutoReleaseTraverseCount)
            {
                m_AutoReleaseIndex = (m_LoadedResList.count / m_AutoReleaseTraverseCount) + 1;
            }
            int start = (m_AutoReleaseIndex - 1) * m_AutoReleaseTraverseCount;
            int end = Mathf.Min(m_LoadedResList.count, m_AutoReleaseIndex * m_AutoReleaseTraverseCount);
            // The index moves on only after the whole segment was checked; a segment cut short by
            // the time slice is scanned again on the next tick.
            if (AutoReleaseSegment(start, end))
            {
                --m_AutoReleaseIndex;
            }
        }

        /// <summary>
        /// Walks backward so that RemoveAt never shifts unvisited entries. Each entry, flagged or
        /// not, counts as checked, and a flagged entry has its flag cleared. The result is true
        /// when the count equals the range size, which lets AutoRelease move to the next segment.
        /// </summary>
        private bool AutoReleaseSegment(int startIndex, int endIndex)
        {
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            if (endIndex > m_LoadedResList.count)
            {
                endIndex = m_LoadedResList.count;
            }
            int skipedCount = 0;
            BaseRes[] arrayLoadedRes = m_LoadedResList.buffer;
            for (var i = endIndex - 1; i >= startIndex; i--)
            {
                BaseRes res = arrayLoadedRes[i];
                if (!res.autoRelease)
                {
                    skipedCount++;
                    continue;
                }
                // The flag is cleared even for entries that are still in use, so they wait for the
                // next GetFrameReleaseList pass to be flagged again.
                res.autoRelease = false;
                ++skipedCount;
                if (!res.isUnused)
                {
                    continue;
                }
                // 释放物体的时候，先通知物体的依赖被解除，这样可以先释放一部分当前正在加载的物体
                List<BaseRes> dependList = res.dependResList;
                // An entry starts only after its dependencies have loaded, so they usually sit at
                // lower indexes and may be reached later in this same backward pass; flagging them
                // lets that pass consider them.
                if (dependList != null)
                {
                    for (var j = 0; j < dependList.Count; j++)
                    {
                        dependList[j].autoRelease = true;
                    }
                }
                // The budget is checked only after the dependency flags are set, so a break still
                // leaves them marked for the next tick.
                if (TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResDestroy) == false)
                {
                    break;
                }
                TimeSliceUtils.Begin(TimeSliceUtils.Type.ResDestroy,"ResLoadMgr.AutoReleaseSegment");
                res.DestorySelf();
                m_LoadedResList.RemoveAt(i);
                m_ResDict.Remove(res.fullName);
                ResUtils.ReleaseBaseRes(res);

                TimeSliceUtils.End(TimeSliceUtils.Type.ResDestroy);
            }
            return skipedCount == (endIndex - startIndex);
        }

        /// <summary>
        /// Net and normal counts split the loading list between them; the bundle count is kept
        /// apart and is only read through abLoadingCount.
        /// </summary>
        private void UpdateLoadingClassCount()
        {
            m_NetLoadingCount = 0;
            m_NormalLoadingCount = 0;
            m_ABLoadingCount = 0;
            BaseRes[] arrayLoadingRes = m_LoadingResList.buffer;
            int count = m_LoadingResList.count;
            for (var i = 0; i < count; ++i)
            {
                BaseRes res = arrayLoadingRes[i];
                if (res.isNetRes)
                {
                    ++m_NetLoadingCount;
                }
                else
                {
                    ++m_NormalLoadingCount;
                }
                if (res.isABLoading)
                {
                    ++m_ABLoadingCount;
                }
            }
        }
    }
}
