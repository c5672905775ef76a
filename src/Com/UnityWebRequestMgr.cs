/*
 * Queues, throttles and dispatches UnityWebRequest downloads keyed by URL, merging repeated
 * requests for one URL into a single entry whose callbacks all receive the same request. Download
 * files the URL into a per-priority wait list. Update, run each frame by Unity, walks the
 * in-flight list, invokes every callback with the live request and a completion action, retries or
 * releases finished entries, and then takes URLs from the wait lists in ascending priority value
 * to start new requests. Asset-bundle priorities are fetched with UnityWebRequestAssetBundle, the
 * rest with a plain GET.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Com
{
    public class UnityWebRequestMgr : TMonoSingleton<UnityWebRequestMgr>
    {
        /// <summary>
        /// Lower values are served first when Update fills free slots, because it walks
        /// Enum.GetValues in ascending order; Table is also drained completely each frame, and the
        /// names ending in ABRes are fetched as asset bundles.
        /// </summary>
        public enum DownloadRequestPriority
        {   
            Table = 1,
            Import = 2,
            Normal = 3,
            ImportRes = 4,
            ImportABRes = 5,
            Res = 6,
            ABRes = 7,
            CharacterRes = 8,
            CharacterABRes = 9,
            ParticleRes = 10,
            ParticleABRes = 11
        }
        /// <summary>
        /// Called on every Update while the entry is in flight and once more when it is done;
        /// calling the bool action with true unregisters the callback, except after an HTTP or
        /// network error on an entry marked for retry.
        /// </summary>
        public delegate void DownloadEventCallBack(UnityWebRequest Request, UnityWebRequestAsyncOperation WebRequestAsyncOperation, System.Action<bool> isDone);
 
        /// <summary>
        /// One entry per URL, shared by every caller that asked for it; Request stays null while
        /// the URL only waits and is set once the request is sent.
        /// </summary>
        class DownloadRequestCreator
        {
            public string Url = "";
            public DownloadRequestPriority Priority;
            /// <summary>
            /// Stored as object so GetCreator accepts any callback, but Update only invokes entries
            /// that are DownloadEventCallBack.
            /// </summary>
            public List<object> CallBacks = new List<object>();
            public UnityWebRequest Request;
            public UnityWebRequestAsyncOperation WebRequestAsyncOperation;
            /// <summary>
            /// Overwritten by each Download call for the URL, so the most recent caller decides
            /// whether failures are retried.
            /// </summary>
            public bool IsRetry = false;
            public void AddCallBack(object func)
            {
                CallBacks.Add(func);
            }
        }
        private Dictionary<UnityWebRequestMgr.DownloadRequestPriority, Int32> m_PriorityMaxCount = new Dictionary<DownloadRequestPriority, int>()
        {
            { DownloadRequestPriority.Table, 52 },
            { DownloadRequestPriority.Import, 10 },
            { DownloadRequestPriority.Normal, 10 },
            { DownloadRequestPriority.ImportRes, 20 },
            { DownloadRequestPriority.ImportABRes, 20 },
            { DownloadRequestPriority.Res, 1 },
            { DownloadRequestPriority.ABRes, 1 },
            { DownloadRequestPriority.CharacterRes, 1 },
            { DownloadRequestPriority.CharacterABRes, 1 },
            { DownloadRequestPriority.ParticleRes, 1 },
            { DownloadRequestPriority.ParticleABRes, 1 },
        };
        /// <summary>
        /// URLs whose request has been sent; StartDownloadByPriority inserts at the front, and
        /// Update walks the list from the back so removals do not shift entries it has yet to
        /// visit.
        /// </summary>
        private List<string> m_CurDownloadingList = new List<string>();
        //优先级下载顺序 先table 然后其他 目前修改成只能选择有无 所以小优化无用
        private Dictionary<UnityWebRequestMgr.DownloadRequestPriority, List<string>> m_WaitDownloadDict = new Dictionary<DownloadRequestPriority, List<string>>();
        //记录目前在下载的各种优先级的个数
        private List<UnityWebRequestMgr.DownloadRequestPriority> m_CurDownPriorityInfo = new List<DownloadRequestPriority>();
        /// <summary>
        /// Checked when Update fills free slots; the per-priority starts at the end of Update can
        /// push the in-flight count above it.
        /// </summary>
        private int maxConcurrentRequests = 20;

        /// <summary>
        /// Maps each URL to its entry; an entry leaves this map only through the private
        /// RemoveDownload, which also disposes its request.
        /// </summary>
        private Dictionary<string, DownloadRequestCreator> m_UrlIndeies = new Dictionary<string, DownloadRequestCreator>();

        void Awake()
        {
            m_UrlIndeies.Clear();
            m_WaitDownloadDict.Clear();
            // Every defined priority gets an empty wait list, so code that indexes
            // m_WaitDownloadDict[Priority] directly finds a list.
            foreach (DownloadRequestPriority value in Enum.GetValues(typeof(DownloadRequestPriority)))
            {
                m_WaitDownloadDict[value] = new List<string>();
            }
        }

        public void Download(string url,DownloadEventCallBack cb, DownloadRequestPriority Priority = DownloadRequestPriority.Normal,bool isRetry = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (Debug.unityLogger.logEnabled)
                {
                    Debugger.LogError("UnityWebRequestMgr:Download Url is Empty");
                }
                // The completion action is null here, so a callback must not call it when it
                // receives a null request.
                cb?.Invoke(null, null,null);
                return;
            }
            // Repeated calls for the same URL add another callback to the same entry, so one
            // request serves them all.
            DownloadRequestCreator downloadRequestCreator = GetCreator(url, Priority, cb, isRetry);
            if (downloadRequestCreator == null)
            {
                if (Debug.unityLogger.logEnabled)
                {
                    Debugger.LogErrorF("UnityWebRequestMgr Download downloadRequestCreator is null, url:{0}", new object[] { url });
                }
                cb?.Invoke(null, null, null);
            }
        }
        
        //删除一个下载用的事件
        public void RemoveDownload(string url, DownloadEventCallBack cb)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (Debug.unityLogger.logEnabled)
                {
                    Debugger.LogError("UnityWebRequestMgr:RemoveDownload Url is Empty");
                }
                return;
            }
            DownloadRequestCreator downloadRequestCreator = GetDownloadRequestCreator(url);
            if (downloadRequestCreator == null)
            {
                return;
            }
            // Removes one matching registration; if cb was added twice, one copy stays and the
            // download continues.
            downloadRequestCreator.CallBacks.Remove(cb);
            if (downloadRequestCreator.CallBacks.Count == 0)
            {
                // With no callbacks left the entry is dropped, its request disposed if already
                // sent, and the URL removed from its wait list and the in-flight list.
                RemoveDownload(url);
            }
        }

        public void ChangeDownPriority(string url,DownloadRequestPriority Priority)
        {
            if (string.IsNullOrEmpty(url))
            {
                if (Debug.unityLogger.logEnabled)
                {
                    Debugger.LogError("UnityWebRequestMgr:ChangeDownPriority Url is Empty");
                }
                return;
            }
            DownloadRequestCreator downloadRequestCreator = GetDownloadRequestCreator(url);
            if (downloadRequestCreator == null)
            {
                if (Debug.unityLogger.logEnabled)
                {
                    Debugger.LogError("UnityWebRequestMgr:ChangeDownPriority downloadRequestCreator is null");
                }
                return;
            }
            List<string> waitList;
            if (!m_WaitDownloadDict.TryGetValue(downloadRequestCreator.Priority, out waitList))
            {
                waitList = new List<string>();
            }
            // The URL moves to the tail of the new priority's wait list; an entry already in
            // flight is appended too, and StartDownloadByPriority later discards that copy because
            // the URL is in m_CurDownloadingList.
            waitList.Remove(url);
            downloadRequestCreator.Priority = Priority;
            m_WaitDownloadDict[Priority].Add(url);
        }
        private DownloadRequestCreator GetCreator(string url, DownloadRequestPriority Priority, object func, bool isRetry = false)
        {
            DownloadRequestCreator downloadRequestCreator;
            if(!m_UrlIndeies.TryGetValue(url, out downloadRequestCreator))
            {
                downloadRequestCreator = new DownloadRequestCreator() { Url = url };
                m_UrlIndeies[url] = downloadRequestCreator;
            }
            List<string> waitList;
            if(!m_WaitDownloadDict.TryGetValue(downloadRequestCreator.Priority, out waitList))
            {
                waitList = new List<string>();
                m_WaitDownloadDict[downloadRequestCreator.Priority] = waitList;
            }
            // When the priority changes, the URL leaves its old wait list so it is queued only
            // under the new priority.
            if (downloadRequestCreator.Priority != Priority)
            {
                //更新升级优先级
                waitList.Remove(url);
            }
            downloadRequestCreator.Priority = Priority;
            downloadRequestCreator.AddCallBack(func);
            downloadRequestCreator.IsRetry = isRetry;
            if (!m_WaitDownloadDict.TryGetValue(Priority, out waitList))
            {
                waitList = new List<string>();
                m_WaitDownloadDict[downloadRequestCreator.Priority] = waitList;
            }
            // Keeps repeated Download calls from queuing the same URL twice under one priority; a
            // URL already in flight is still queued and is discarded later by
            // StartDownloadByPriority.
            if (!waitList.Contains(url))
            {
                //为下载中的下载优先级不用变 暂不处理
                m_WaitDownloadDict[Priority].Add(url);
            }
            return downloadRequestCreator;
        }

        private DownloadRequestCreator GetDownloadRequestCreator(string url)
        {
            DownloadRequestCreator downloadRequestCreator;
            if (m_UrlIndeies.TryGetValue(url, out downloadRequestCreator))
            {

            }
            // Null when the URL has no entry.
            return downloadRequestCreator;
        }

        private void RemoveDownload(string url)
        {
            DownloadRequestCreator downloadRequestCreator;
            if (m_UrlIndeies.TryGetValue(url, out downloadRequestCreator))
            {
                List<string> waitList;
                if (m_WaitDownloadDict.TryGetValue(downloadRequestCreator.Priority, out waitList))
                {
                    waitList.Remove(url);
                }
                if (downloadRequestCreator.Request != null)
                {
                    downloadRequestCreator.Request.Dispose();
                    downloadRequestCreator.Request = null;
                }
                downloadRequestCreator = null;
            }
            // Cleared from the in-flight list and the map even when there was no entry, so a stale
            // URL cannot linger.
            m_CurDownloadingList.Remove(url);
            m_UrlIndeies.Remove(url);
        }
        //判断哪些node下载结束 可以销毁
        //判断哪些动作可以执行
        void Update()
        {
            // Start time for the per-frame budget: once more than 0.03 s of real time has passed
            // in this Update, finished entries other than Table and Import are left for a later
            // frame.
            float beginTime = Time.realtimeSinceStartup;
            // Rebuilt each frame with the priorities that still hold an in-flight slot; the last
            // step of Update starts one request for each priority missing from it.
            m_CurDownPriorityInfo.Clear();
            // Set when an ImportRes or ImportABRes entry is in flight; it keeps priorities above
            // ImportABRes from taking freed slots.
            bool hasImport = false;
            // Asset-bundle entries finished this frame; once two have finished, further finished
            // asset-bundle entries are deferred.
            int abCount = 0;
            for (int index = m_CurDownloadingList.Count - 1; index >= 0; index--)
            {
                var curDown = GetDownloadRequestCreator(m_CurDownloadingList[index]);
                // Entries whose request is gone or that no caller still wants are released without
                // calling anything.
                if (null == curDown || null == curDown.Request || 0 == curDown.CallBacks.Count)
                {
                    RemoveDownload(m_CurDownloadingList[index]);
                    continue;
                }
                bool isDone = curDown.Request.isDone;
                if (isDone )
                {
                    // When this becomes true the finished entry is deferred: it keeps its slot,
                    // counts as active for its priority, and its callbacks are not called this
                    // frame.
                    bool isRightNow = false;
                    //动态调整 1 本帧处理耗时超过0.03f 推迟到下一帧处理
                    if (Time.realtimeSinceStartup - beginTime > 0.03f)
                    {
                        isRightNow = true;
                    }
                    //动态调整 2 本帧已完成的ab资源达到2个 其余ab资源推迟处理
                    if (abCount >= 2)
                    {
                        // For example, after two ABRes completions a finished CharacterABRes waits
                        // for the next frame, while a finished ImportRes still runs.
                        if (curDown.Priority == DownloadRequestPriority.ImportABRes ||
                            curDown.Priority == DownloadRequestPriority.ABRes ||
                            curDown.Priority == DownloadRequestPriority.CharacterABRes ||
                            curDown.Priority == DownloadRequestPriority.ParticleABRes
                            )
                        {
                            isRightNow = true;
                        }
                    }
                    //动态调整 3 表格一直都能执行(表格比较小 一两次阻塞表格下载不会带来补偿损失 只要执行效率 且因为条数多且小资源多)
                    if (curDown.Priority == DownloadRequestPriority.Table || curDown.Priority == DownloadRequestPriority.Import)
                    {
                        // Table and Import override both earlier rules, so they are never
                        // deferred.
                        isRightNow = false;
                    }
                    //满足动态调整 推迟处理
                    if (isRightNow)
                    {
                        m_CurDownPriorityInfo.Add(curDown.Priority);
                        if (curDown.Priority == DownloadRequestPriority.ImportABRes ||
                            curDown.Priority == DownloadRequestPriority.ImportRes)
                        {
                            hasImport = true;
                        }
                        continue;
                    }
                }
                //call callback func
                for (int i = 0; i < curDown.CallBacks.Count; i++)
                {
                    // Runs for requests still in progress as well, so callbacks can watch progress
                    // every frame.
                    object cb = curDown.CallBacks[i];
                    if (cb is UnityWebRequestMgr.DownloadEventCallBack callBack)
                    {
                        try
                        {
                            callBack.Invoke(curDown.Request, curDown.WebRequestAsyncOperation, (bool isFinish) =>
                            {
                                if (isFinish)
                                {
                                    // A failed request on a retry entry keeps the callback
                                    // registered, so it receives the replacement request.
                                    if ((curDown.Request.isHttpError || curDown.Request.isNetworkError) && curDown.IsRetry)
                                    {
                                        return;
                                    }
                                    // When the action is called during Invoke, removing at i and
                                    // stepping i back lets the callback that shifts into slot i
                                    // run in this same pass.
                                    curDown.CallBacks.RemoveAt(i);
                                    i--;
                                }
                            });

                        }
                        catch (Exception ex)
                        {
                            // An exception from one callback is logged and the remaining callbacks
                            // still run.
                            Debugger.LogErrorF("UnityWebRequestMgr:down callback is error and url is {0} and error is {1}", new object[] { curDown.Url, ex.Message });
                        }
                    }
                }
                // A callback that unregistered the last one through RemoveDownload has already
                // released the entry.
                if (curDown.Request == null)
                    continue;
                // Also reached when every callback unregistered before the request finished; the
                // entry is then released.
                if (isDone|| curDown.CallBacks.Count == 0)
                {
                    // A retry replaces the request in place: the entry keeps its in-flight slot
                    // and its callbacks, and the new request uses the same asset-bundle or plain
                    // GET choice as the first.
                    if ((curDown.Request.isHttpError || curDown.Request.isNetworkError) && curDown.IsRetry)
                    {
                        curDown.Request.Dispose();
                        curDown.Request = null;
                        UnityWebRequest webRequest;
                        if (curDown.Priority == DownloadRequestPriority.ABRes ||
                            curDown.Priority == DownloadRequestPriority.CharacterABRes ||
                            curDown.Priority == DownloadRequestPriority.ImportABRes ||
                            curDown.Priority == DownloadRequestPriority.ParticleABRes
                            )
                        {
                            webRequest = UnityWebRequestAssetBundle.GetAssetBundle(curDown.Url);
                        }
                        else
                        {
                            webRequest = UnityWebRequest.Get(curDown.Url);
                        }
                        curDown.Request = webRequest;
                        curDown.WebRequestAsyncOperation = webRequest.SendWebRequest();
                    }
                    else
                    {
                        if (curDown.Priority == DownloadRequestPriority.ImportABRes ||
                            curDown.Priority == DownloadRequestPriority.ABRes ||
                            curDown.Priority == DownloadRequestPriority.CharacterABRes ||
                            curDown.Priority == DownloadRequestPriority.ParticleABRes)
                        {
                            // Feeds the deferral rule that holds back asset-bundle completions
                            // once two have finished this frame.
                            abCount++;
                        }
                        RemoveDownload(m_CurDownloadingList[index]);
                    }                    
                }
                else
                {
                    // Still downloading: the priority counts as active, and an import priority
                    // blocks higher values from free slots.
                    m_CurDownPriorityInfo.Add(curDown.Priority);
                    if (curDown.Priority == DownloadRequestPriority.ImportABRes ||
                                curDown.Priority == DownloadRequestPriority.ImportRes)
                    {
                        hasImport = true;
                    }
                }
            }
            // Fill phase: takes waiting URLs in ascending priority value until the in-flight count
            // reaches maxConcurrentRequests.
            bool hasFreeSlot = m_CurDownloadingList.Count < maxConcurrentRequests;
            while (hasFreeSlot)
            {
                hasFreeSlot = false;
                foreach (UnityWebRequestMgr.DownloadRequestPriority value in Enum.GetValues(typeof(UnityWebRequestMgr.DownloadRequestPriority)))
                {
                   // While an import is in flight only Table, Import, Normal, ImportRes and
                   // ImportABRes may start; Res (6) and above are skipped.
                   if (hasImport && value > DownloadRequestPriority.ImportABRes)     continue;

                    while (true)
                    {
                        // Keeps taking from this priority until nothing more starts or the cap is
                        // reached; hasFreeSlot asks for another outer pass only while space
                        // remains.
                        if (StartDownloadByPriority(value))
                        {
                            m_CurDownPriorityInfo.Add(value);
                            if (value == DownloadRequestPriority.ImportABRes ||
                            value == DownloadRequestPriority.ImportRes)
                            {
                                hasImport = true;
                            }
                            if (m_CurDownloadingList.Count < maxConcurrentRequests) {
                                hasFreeSlot = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            // With an import in flight and at least maxConcurrentRequests / 2 requests running (10
            // with the default 20), the extra starts below are skipped.
            if (hasImport && m_CurDownloadingList.Count >= maxConcurrentRequests / 2)
            {
                return;
            }
            foreach (UnityWebRequestMgr.DownloadRequestPriority value in Enum.GetValues(typeof(UnityWebRequestMgr.DownloadRequestPriority)))
            {
                if (value == DownloadRequestPriority.Table)
                {
                    // Table is drained completely, ignoring the cap: each call removes the head of
                    // a non-empty list whether or not it starts a request, so the loop ends once
                    // the list is empty.
                    bool isLoop = true;
                    while (isLoop) {
                        isLoop = false;
                        List<string> waitList;
                        if (m_WaitDownloadDict.TryGetValue(value, out waitList))
                        {
                            if (waitList.Count > 0) { 
                                isLoop = true;
                            } 
                        }
                        StartDownloadByPriority(value);
                    }
                }
                // Any priority with nothing in flight or deferred gets one start even past the
                // cap, e.g. with 20 in flight and Res idle a 21st request begins.
                if (!m_CurDownPriorityInfo.Contains(value))
                {
                    StartDownloadByPriority(value);
                }
            }
        }
        //通过优先级开始下载
        private bool StartDownloadByPriority(DownloadRequestPriority Priority)
        {

            List<string> waitList;
            m_WaitDownloadDict.TryGetValue(Priority, out waitList);
            if (null == waitList || waitList.Count == 0)
            {
                return false;
            }
            // Wait lists are first-in, first-out: the head is taken.
            var url = waitList[0];
            // A copy of a URL already in flight, such as one re-queued by GetCreator or
            // ChangeDownPriority, is dropped without starting a second request.
            if (m_CurDownloadingList.Contains(url))
            {
                waitList.Remove(url);
                return false;
            }
            var curDown = GetDownloadRequestCreator(url);
            // Entries whose callbacks are all gone are discarded instead of downloaded.
            if(curDown == null || curDown.CallBacks.Count == 0)
            {
                RemoveDownload(url);
                waitList.Remove(url);
                return false;
            }
            // A sent request on an entry that is not in flight is logged, released and skipped.
            if (curDown.Request != null)
            {
                Debugger.LogErrorF("StartDownloadByPriority:Error: Request is download but not in CurDownloadingList and url is:{0}", new object[] { curDown.Url });
                RemoveDownload(url);
                waitList.Remove(url);
                return false;
            }
            UnityWebRequest webRequest;
            if (curDown.Priority == DownloadRequestPriority.ABRes ||
                curDown.Priority == DownloadRequestPriority.CharacterABRes ||
                curDown.Priority == DownloadRequestPriority.ImportABRes ||
                curDown.Priority == DownloadRequestPriority.ParticleABRes
                )
            {
                webRequest = UnityWebRequestAssetBundle.GetAssetBundle(url);
            }
            else
            {
                webRequest = UnityWebRequest.Get(url);
            }
            curDown.Request = webRequest;
            curDown.WebRequestAsyncOperation = webRequest.SendWebRequest();
            // Inserting at the front means Update's backward walk visits older requests first.
            m_CurDownloadingList.Insert(0, url);
            waitList.Remove(url);
            return true;
        }
    }
}
