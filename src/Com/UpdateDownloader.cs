/*
 * Downloads a queue of files with an adaptive number of parallel LRFileWebRequest transfers,
 * saving each under one base directory and unpacking files whose url ends in .zip into place. Work
 * happens only when the owner reads isDone: each read may start one queued request, collects
 * finished ones, and updates byte counts and speed. A failed file goes back to the end of the
 * queue and halts all progress until Retry or ReStart clears the error. Each failure also lowers
 * the parallel limit, and a short cooldown may delay new requests. Results are reported through
 * the callbacks set before Start.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Debugger = LRLib.LRDebugger;
using FireEngine;
using LRLib;


namespace Com
{
    public class UpdateDownloader
    {

        int m_MaxDownloaderCount;
        /// <summary>
        /// Current parallel limit; it starts at half the maximum clamped to 1..5, is re-evaluated
        /// every check interval by UpdateRuningDownloader and is lowered by OnFileDownloadFailed.
        /// </summary>
        int m_RunDownloaderCount;
        float m_LastRunDownloaderCheckTime;
        /// <summary>
        /// Seconds left before another request may start, counted down by frame delta.
        /// </summary>
        float m_StartCooldownTime;

        /// <summary>
        /// Files not yet started; failed files are appended again at the tail.
        /// </summary>
        LinkedList<LRFileInfo> m_WaittingList = new LinkedList<LRFileInfo>();
        List<Downloader> m_Downloaders = new List<Downloader>();

        List<string> m_FileListBaseUrlList;
        string m_FileListBaseUrl;
        string m_FileSaveBaseDir;

        /// <summary>
        /// Sum of the sizes of all added files; RemoveRes lowers it, and Start leaves it as it is.
        /// </summary>
        ulong m_TotalSize = 0;
        ulong m_DownloadSuccessSize = 0;
        /// <summary>
        /// Bytes received so far by requests still running, recomputed on each UpdateDownload.
        /// </summary>
        ulong m_CurFileDownloadSize = 0;

        /// <summary>
        /// Failures in a row that occurred with at most one request running; it lengthens the
        /// cooldown in advance mode and any success clears it.
        /// </summary>
        int m_DownloadFailedContinuousTimes = 0;
        /// <summary>
        /// While set, UpdateDownload collects nothing and the downloader cannot finish.
        /// </summary>
        bool m_IsDownloadError = false;
        bool m_IsPause = false;
        float m_RunDownloaderCheckInterval = 5f;
        /// <summary>
        /// True before the first Start and after everything is done; Start refuses to run while it
        /// is false.
        /// </summary>
        bool m_IsDownloadFinish = true;
        bool m_IsAdvanceStartCooldownTime = false;

        float m_LastStatSpeedTime;
        ulong m_LastDownloadSize;
        ulong m_SpeedSize;

        Run<LRFileInfo> m_DownloadSuccessBeforeWriteCallBack;
        Run<LRFileInfo> m_DownloadSuccessCallBack;
        Run<LRFileInfo, string> m_DownloadFailedCallBack;
        RFunc<LRFileInfo, bool> m_DownloadSkipCheck;
        bool m_ForceUseLRFileWebRequestWebClient;
        //添加上传下载错误日志
        bool m_IsCanUploadError = true;
        /// <summary>
        /// Failure counts per file name; a success removes that file's entry.
        /// </summary>
        Dictionary<string, int> m_DownloadFailedMap = new Dictionary<string, int>();

        StringBuilder m_SB = new StringBuilder();

        int m_NoResponseTime;
        long m_StartDownloadTime;
        long m_EndDownLoadTime;
        int m_RetryTimes;
        int m_TotalCount = 0;
        int m_DownloadSuccessCount = 0;


        // 是否所有下载器都完成工作
        public bool isDone
        {
            // Reading this does the work: unless finished or paused, it adjusts concurrency, may
            // start a request, collects finished requests and updates speed, yet still returns
            // false, so completion shows on the following read.
            get
            {
                if (m_IsDownloadFinish)
                {
                    return true;
                }
                if (m_IsPause)
                {
                    return false;
                }

                UpdateRuningDownloader();
                UpdateDownload();
                UpdateSpeed();
                return false;
            }
        }

        // 更新总大小
        public ulong totalSize
        {
            get { return m_TotalSize; }
        }

        // 已下载大小
        public ulong downloadSize
        {
            // Completed file sizes plus bytes of running requests; Start resets the completed part
            // but not totalSize.
            get { return m_DownloadSuccessSize + m_CurFileDownloadSize; }
        }

        // 下载速度
        public ulong speed 
        {
            get { return m_SpeedSize; }
        }




        public Run<LRFileInfo> downloadSuccessBeforeWriteCallBack
        {
            set { m_DownloadSuccessBeforeWriteCallBack = value; }
        }

        // 单个文件下载完成回调
        public Run<LRFileInfo> downloadSuccessCallBack
        {
            set { m_DownloadSuccessCallBack = value; }
        }

        // 单个文件下载失败回调
        public Run<LRFileInfo, string> downloadFailedCallBack
        {
            set { m_DownloadFailedCallBack = value; }
        }

        // 检查下载跳过回调
        public RFunc<LRFileInfo, bool> downloadSkipCheck
        {
            set { m_DownloadSkipCheck = value; }
        }

        // 是否暂停下载
        public bool pause
        {
            get { return m_IsPause; }
            set
            {
                m_IsPause = value;
            }
        }

        // 下载是否完成
        public bool isDownloadFinish
        {
            get { return m_IsDownloadFinish; }
        }

        // 并行下载上限
        public int maxDownloaderCount
        {
            get { return m_MaxDownloaderCount; }
        }

        // 日志打印
        public Run<string> logCallback
        {
            get;
            set;
        }

        public UpdateDownloader(int downloaderCount, List<string> fileListBaseUrlList, string fileSaveBaseDir)
        {
            m_MaxDownloaderCount = downloaderCount;
            m_FileListBaseUrlList = fileListBaseUrlList;
            // An empty list leaves the base URL empty, so each request URL is the file's url
            // alone.
            m_FileListBaseUrl = m_FileListBaseUrlList.Count > 0 ? m_FileListBaseUrlList[0] : string.Empty;
            m_FileSaveBaseDir = fileSaveBaseDir;

            // Example: a maximum of 10 starts at 5, 3 starts at 1, and 1 gives 0, raised to 1.
            m_RunDownloaderCount = UnityEngine.Mathf.Clamp(m_MaxDownloaderCount / 2, 1, 5);

            m_NoResponseTime = GetNoResponseTime();
        }

        public void AddRes(List<LRFileInfo> fileInfoList)
        {
            for (int i = 0; i < fileInfoList.Count; ++i)
            {
                AddRes(fileInfoList[i]);
            }
        }
        public void AddRes(LRFileInfo fileInfo)
        {
            // Adding the same file twice queues it twice and counts its size twice.
            m_TotalSize += (ulong)fileInfo.size;
            m_WaittingList.AddLast(fileInfo);
        }

        public void AddFirstRes(LRFileInfo fileInfo)
        {
            m_TotalSize += (ulong)fileInfo.size;
            m_WaittingList.AddFirst(fileInfo);
        }

        public void AdvanceRes(LRFileInfo fileInfo)
        {
            // With fewer than two queued files there is nothing to reorder.
            if (m_WaittingList.Count < 2)
                return;

            LinkedListNode<LRFileInfo> node = m_WaittingList.First;
            for (; node != null; node = node.Next)
            {
                if (node.Value == fileInfo)
                    break;
            }

            if (node == null || node == m_WaittingList.First)
            {
                //找不到 或 已经是第一位
                return;
            }

            m_WaittingList.Remove(node);
            // The size is taken off and added back, so the total is unchanged.
            m_TotalSize -= (ulong)node.Value.size;

            m_WaittingList.AddFirst(fileInfo);
            m_TotalSize += (ulong)fileInfo.size;
        }

        public void RemoveRes(LRFileInfo fileInfo)
        {
            bool isFind = false;

            for (LinkedListNode<LRFileInfo> node = m_WaittingList.First; node != null; node = node.Next)
            {
                if (node.Value == fileInfo)
                {
                    // Only the first matching queue entry is removed.
                    m_WaittingList.Remove(node);

                    isFind = true;
                    break;
                }
            }

            // A running request for the file is disposed and dropped, so no finish or failure
            // callback will come for it.
            for (int i = m_Downloaders.Count - 1; i >= 0; --i)
            {
                if (m_Downloaders[i].fileInfo == fileInfo)
                {
                    m_Downloaders[i].webRequest.Dispose();
                    m_Downloaders.RemoveAt(i);
                    isFind = true;
                }
            }

            // The size is subtracted once, even when the file was both queued and running.
            if (isFind)
            {
                m_TotalSize -= (ulong)fileInfo.size;
            }
        }


        public void SetHardWork(int newMaxDownloaderCount)
        {
            m_MaxDownloaderCount = newMaxDownloaderCount;
            // Zeroing the last check time makes the next poll re-evaluate the parallel limit at
            // once instead of after the five-second interval.
            m_LastRunDownloaderCheckTime = 0;
        }

        public void SetAdvanceStartCooldownTimeMode(bool advance)
        {
            m_IsAdvanceStartCooldownTime = advance;
        }

        /// <summary>
        /// Returns 0 while queued, the request's progress while running, and 1 otherwise, which
        /// also covers files this downloader never had.
        /// </summary>
        public float GetResProgress(LRFileInfo fileInfo)
        {
            for (LinkedListNode<LRFileInfo> node = m_WaittingList.First; node != null; node = node.Next)
            {
                if (node.Value == fileInfo)
                {
                    return 0;
                }
            }

            for (int i = 0; i < m_Downloaders.Count; ++i)
            {
                if (m_Downloaders[i].fileInfo == fileInfo)
                {
                    return m_Downloaders[i].webRequest.progress;
                }
            }

            return 1;
        }
        public void ReStart()
        {

            // Clears the error halt, cooldown, pause and failure counting, but leaves the queue,
            // finish flag and size counters as they are.
            m_RetryTimes = 0;
            m_IsDownloadError = false;

            m_StartCooldownTime = 0;
            m_DownloadFailedContinuousTimes = 0;
            m_IsPause = false;

            m_StartDownloadTime = GameWorld.gameKernel.GetServerTimeStamp();

            m_IsCanUploadError = true;
            m_DownloadFailedMap.Clear();
        }


        // 开始下载
        public void Start()
        {
            if (!m_IsDownloadFinish)
            {
                Debugger.LogError("UpdateDownloader is working, can not start!");
                return;
            }

            if (m_WaittingList.Count == 0)
            {
                // An empty queue finishes at once and records the end time.
                OnAllDownloadFinish();
                return;
            }

            m_DownloadSuccessSize = 0;
            m_CurFileDownloadSize = 0;
            m_IsDownloadFinish = false;
            m_IsDownloadError = false;
            m_IsPause = false;
            m_IsAdvanceStartCooldownTime = false;

            m_LastStatSpeedTime = UnityEngine.Time.time;
            m_LastDownloadSize = 0;
            m_SpeedSize = 0;

            m_StartDownloadTime = GameWorld.gameKernel.GetServerTimeStamp();
            // Taken from the queue now; files appended later are not counted in m_TotalCount.
            m_TotalCount = m_WaittingList.Count;
            m_DownloadSuccessCount = 0;

            m_StartCooldownTime = 0;
            m_DownloadFailedContinuousTimes = 0;

            m_RetryTimes = 0;

            m_IsCanUploadError = true;
            m_DownloadFailedMap.Clear();
        }

        // 准备重试，下次开始会重置报错状态
        public void Retry()
        {
            // The failed file stays where OnFileDownloadFailed put it, at the tail of the queue.
            m_RetryTimes++;
            m_IsDownloadError = false;
        }

        // 销毁下载器
        public void Destory()
        {
            // Only running requests are released; the queue and finish flag are untouched.
            for (int i = 0; i < m_Downloaders.Count; ++i)
            {
                if (m_Downloaders[i].webRequest != null)
                {
                    m_Downloaders[i].webRequest.Dispose();
                }
            }
            m_Downloaders.Clear();
            m_SB.Clear();

            m_IsCanUploadError = true;
            m_DownloadFailedMap.Clear();
        }

        // 导出下载性能
        public string DumpPerformance()
        {
            m_SB.Clear();
            m_SB.AppendFormat("\nDownload file to {0}\n", m_FileSaveBaseDir);
            m_SB.AppendFormat("CostTime:{0}s,\tStartTime:{1},\tEndTime={2}\n", (m_EndDownLoadTime - m_StartDownloadTime) / 1000f, m_StartDownloadTime, m_EndDownLoadTime);
            // Shifting by 20 turns bytes into whole mebibytes.
            m_SB.AppendFormat("DownloadSize:{0:f3}MB/{1:f2}MB\n", m_DownloadSuccessSize >> 20, m_TotalSize >> 20);
            // Files not counted as successful are reported as failed, including ones still
            // pending.
            m_SB.AppendFormat("DownloadCount:{0},\tSuccess={1},\tFaild={2}\n", m_TotalCount, m_DownloadSuccessCount, m_TotalCount - m_DownloadSuccessCount);
            m_SB.AppendFormat("RetryTimes:{0}", m_RetryTimes);
            return m_SB.ToString();
        }

        public float GetCostTime()
        {
            return (m_EndDownLoadTime - m_StartDownloadTime) / 1000f;
        }

        // 输出当前状态 Downloaders|RunCount|MaxCount
        public string DumpDownloadCount()
        {
            m_SB.Clear();
            m_SB.Append(m_Downloaders.Count);
            m_SB.Append("|");
            m_SB.Append(m_RunDownloaderCount);
            m_SB.Append("|");
            m_SB.Append(m_MaxDownloaderCount);
            return m_SB.ToString();
        }
        public string DumpDownloaderStatus()
        {
            m_SB.Clear();

            m_SB.AppendFormat("\nDownload file from {0} to {1}\n", m_FileListBaseUrl, m_FileSaveBaseDir);
            m_SB.AppendFormat("CostTime:{0}s,\tStartTime:{1},\tEndTime={2}\n", (m_EndDownLoadTime - m_StartDownloadTime) / 1000f, m_StartDownloadTime, m_EndDownLoadTime);
            m_SB.AppendFormat("DownloadSize:{0:f3}MB/{1:f2}MB, curFileSize:{2:f2}MB\n", m_DownloadSuccessSize >> 20, m_TotalSize >> 20, m_CurFileDownloadSize >> 20);
            m_SB.AppendFormat("DownloadCount:{0},\tSuccess={1},\tFaild={2}\n", m_TotalCount, m_DownloadSuccessCount, m_TotalCount - m_DownloadSuccessCount);
            m_SB.AppendFormat("m_IsDownloadError:{0} RetryTimes:{1}\n", m_IsDownloadError, m_RetryTimes);
            m_SB.AppendFormat("downloaderCount:{0}/{1}/{2}/{3}\n", m_Downloaders.Count, m_RunDownloaderCount, m_MaxDownloaderCount, m_WaittingList.Count);
            m_SB.AppendFormat("StartCD:{0}, AdvanceCD:{1}, times:{2}\n", m_StartCooldownTime, m_IsAdvanceStartCooldownTime, m_DownloadFailedContinuousTimes);
            m_SB.AppendFormat("isPause:{0}, finish:{1}\n", m_IsPause, m_IsDownloadFinish);

            return m_SB.ToString();
        }


        void UpdateDownload()
        {
            // A pending error freezes collection and completion until Retry or ReStart.
            if (m_IsDownloadError)
                return;

            m_CurFileDownloadSize = 0;

            for (int i = m_Downloaders.Count - 1; i >= 0; --i)
            {
                // Guards against the list having shrunk by more than one entry during callbacks
                // run from OnFileDownloadFinish.
                if (i >= m_Downloaders.Count || i < 0)
                    continue;

                Downloader downloader = m_Downloaders[i];
                if (downloader.webRequest.isDone)
                {
                    // Removed before OnFileDownloadFinish so the failure path sees only the
                    // remaining requests, whose count sets the cooldown; disposed only after the
                    // result has been handled.
                    m_Downloaders.RemoveAt(i);
                    OnFileDownloadFinish(downloader);
                    downloader.webRequest.Dispose();
                }
                else
                {
                    m_CurFileDownloadSize += (ulong)downloader.webRequest.downloadedSize;
                }
            }

            if (m_Downloaders.Count <= 0 && m_WaittingList.Count == 0)
            {
                OnAllDownloadFinish();
            }
        }


        // 尝试运行并发下载
        void UpdateRuningDownloader()
        {
            // 1. 自适应并发数度
            float realtime = UnityEngine.Time.time;
            // Every 5 seconds, each request that received no bytes for more than 5 seconds counts
            // as stalled.
            if (realtime - m_LastRunDownloaderCheckTime > m_RunDownloaderCheckInterval)
            {
                m_LastRunDownloaderCheckTime = realtime;

                int timeoutCount = 0;
                for (int i = 0; i < m_Downloaders.Count; ++i)
                {
                    Downloader item = m_Downloaders[i];
                    if (item.lastDownloadedSize != item.webRequest.downloadedSize)
                    {
                        item.lastChangeTime = UnityEngine.Time.time;
                        item.lastDownloadedSize = item.webRequest.downloadedSize;
                        // Downloader is a struct, so the updated copy has to be written back into
                        // the list.
                        m_Downloaders[i] = item;
                    }
                    else if ((realtime - item.lastChangeTime) > m_RunDownloaderCheckInterval)
                    {
                        item.lastChangeTime = realtime;
                        timeoutCount++;
                    }
                }

                int oldCount = m_RunDownloaderCount;
                if (timeoutCount > 0)
                {
                    // Example: with a stall and 6 running, the limit becomes 5; with 2 running, it
                    // becomes 3.
                    m_RunDownloaderCount = UnityEngine.Mathf.Max((m_Downloaders.Count - 1), 3);
                }
                else
                {
                    // Without stalls the limit rises to one above the running count, capped at the
                    // maximum: 5 running with a limit of 5 and a maximum of 10 gives 6.
                    m_RunDownloaderCount = UnityEngine.Mathf.Max(m_RunDownloaderCount, m_Downloaders.Count + 1);
                    m_RunDownloaderCount = UnityEngine.Mathf.Min(m_RunDownloaderCount, m_MaxDownloaderCount);
                }
                if (m_RunDownloaderCount != oldCount)
                {
                    Debugger.LogInfoF("UpdateDownloader count changed {0}->{1}", oldCount, m_RunDownloaderCount);
                }
            }


            // 2. 尝试新建下载器
            if (m_StartCooldownTime > 0)
            {
                m_StartCooldownTime -= UnityEngine.Time.deltaTime;
            }
            // 未达到上限
            // 有待下载文件
            // 启动冷却结束
            if (m_RunDownloaderCount > m_Downloaders.Count && m_WaittingList.Count > 0 && m_StartCooldownTime <= 0)
            {
                // At most one request starts per poll, so parallelism grows by one request per
                // poll.
                StartNewDownload();
            }
        }



        // 全部文件下载结束
        void OnAllDownloadFinish()
        {
            m_IsDownloadFinish = true;
            m_EndDownLoadTime = GameWorld.gameKernel.GetServerTimeStamp();
        }

        // 下载结束
        void OnFileDownloadFinish(Downloader downloader)
        {
            // A request that finished with an error text goes to the failure path.
            if (!string.IsNullOrEmpty(downloader.webRequest.error))
            {
                OnFileDownloadFailed(downloader.fileInfo, downloader.webRequest.url, downloader.webRequest.error);
                return;
            }

            //zip文件要走解压文件之路
            if (IsZipFile(downloader.fileInfo))
            {
                string error;
                if (!OnFileDownloadFinishZipFile(downloader.webRequest, downloader.fileInfo, out error))
                {
                    OnFileDownloadFailed(downloader.fileInfo, downloader.webRequest.url, error);
                }
                return;
            }

            //普通文件
            OnFileDownloadSuccessOtherFile(downloader.webRequest, downloader.fileInfo);
        }

        // 下载失败
        void OnFileDownloadFailed(LRFileInfo fileInfo, string fullUrl, string error)
        {
            // The failure is counted per file name before the file is re-queued at the tail and
            // collection is halted.
            CheckUploadError(fileInfo, fullUrl, error);

            //加回队列尾部
            m_WaittingList.AddLast(fileInfo);

            // 报错中断
            m_IsDownloadError = true;

            //切换默认域名
            if (m_FileListBaseUrlList.Count > 1)
            {
                // Only a URL built on the current base switches it, so requests started before an
                // earlier switch do not move it again; with three bases, index 2 moves to 0.
                if (fullUrl.StartsWith(m_FileListBaseUrl))
                {
                    int next = m_FileListBaseUrlList.IndexOf(m_FileListBaseUrl) + 1;
                    next = next % m_FileListBaseUrlList.Count;
                    m_FileListBaseUrl = m_FileListBaseUrlList[next];

                    if (logCallback != null)
                    {
                        logCallback(HelperExtend.SafeFormat("[UpdateDownloader:OnFileDownloadFailed]change default base url {0}", m_FileListBaseUrl));
                    }
                }
            }

            // 重置尝试下载并发
            m_LastRunDownloaderCheckTime = UnityEngine.Time.time;
            // The finished request is already out of the list, so the limit drops to one less than
            // those still running, but not below 1.
            m_RunDownloaderCount = UnityEngine.Mathf.Max((m_Downloaders.Count - 1), 1);

            // 设置冷却延时，等所有下载器走完
            if (m_Downloaders.Count <= 1)
            {
                // Example: in advance mode after 3 earlier consecutive failures, the cooldown is
                // 0.5 + 1.5 = 2 s; after 10, the extra part is clamped to 4.5, giving 5 s.
                m_StartCooldownTime = 0.5f;
                if (m_IsAdvanceStartCooldownTime && m_DownloadFailedContinuousTimes > 0)
                {
                    m_StartCooldownTime += UnityEngine.Mathf.Clamp(m_DownloadFailedContinuousTimes * 0.5f, 0.5f, 4.5f);
                }
                m_DownloadFailedContinuousTimes++;
            }


            // 通知失败
            if (m_DownloadFailedCallBack != null)
            {
                ERunner.Run(m_DownloadFailedCallBack, fileInfo, error);
            }
        }

        //返回下载的zip文件，解压获得正式文件，然后删除zip文件
        bool OnFileDownloadFinishZipFile(LRFileWebRequest webRequest, LRFileInfo fileInfo, out string error)
        {
            error = string.Empty;
            // Flushing first puts the archive on disk at its .zip save path before it is unpacked.
            webRequest.Flush();
            string zipFileSavePath = GetSavePath(fileInfo);
            string unzipFileSavePath = GetFullPath(fileInfo);

            //使用临时文件名
            string fileTempSavePath = unzipFileSavePath + ".bak";
            // Unpacks to a .bak file beside the target, passing the expected md5, so the existing
            // file stays in place until the move below.
            if (!LRZip.UnZipSingleFile(zipFileSavePath, fileTempSavePath, out error, fileInfo.md5, true))
            {
                // On failure only the archive is deleted; the caller then reports the error, which
                // re-queues the file.
                File.Delete(zipFileSavePath);
                return false;
            }


            //成功:失败计数重置
            if (m_DownloadFailedMap.ContainsKey(fileInfo.name))
            {
                m_DownloadFailedMap.Remove(fileInfo.name);
            }

            //移除缓存的zip文件
            File.Delete(zipFileSavePath);
            m_DownloadSuccessSize += (ulong)fileInfo.size;
            m_DownloadSuccessCount++;

            // 清除下载失败连续次数
            m_DownloadFailedContinuousTimes = 0;

            // 通知完成(写文件前通知原先的file，添加完成通知版本号的file)
            if (m_DownloadSuccessBeforeWriteCallBack != null)
            {
                ERunner.Run(m_DownloadSuccessBeforeWriteCallBack, fileInfo);//写文件前通知
            }

            //重置文件名
            if (File.Exists(unzipFileSavePath))
            {
                // File.Move throws if the destination exists, so the old file is deleted first.
                File.Delete(unzipFileSavePath);
            }
            File.Move(fileTempSavePath, unzipFileSavePath);

            if (m_DownloadSuccessCallBack != null)
            {
                ERunner.Run(m_DownloadSuccessCallBack, fileInfo);//写文件后通知
            }

            return true;
        }
        /// <summary>
        /// Unlike the zip path, the before-write callback here runs before Flush writes the data
        /// out.
        /// </summary>
        void OnFileDownloadSuccessOtherFile(LRFileWebRequest webRequest, LRFileInfo fileInfo)
        {
            //成功:失败计数重置
            if (m_DownloadFailedMap.ContainsKey(fileInfo.name))
            {
                m_DownloadFailedMap.Remove(fileInfo.name);
            }


            m_DownloadSuccessSize += (ulong)fileInfo.size;
            m_DownloadSuccessCount++;

            // 清除下载失败连续次数
            m_DownloadFailedContinuousTimes = 0;

            // 通知完成(写文件前通知原先的file，添加完成通知版本号的file)
            if (m_DownloadSuccessBeforeWriteCallBack != null)
            {
                ERunner.Run(m_DownloadSuccessBeforeWriteCallBack, fileInfo);//写文件前通知
            }


            // 直接刷新写数据
            webRequest.Flush();

            // 自身写完文件后通知
            if (m_DownloadSuccessCallBack != null)
            {
                ERunner.Run(m_DownloadSuccessCallBack, fileInfo);
            }
        }

        // 启动一个新的下载
        void StartNewDownload()
        {
            if (m_IsPause)
                return;

            //取出队列的第一个
            LRFileInfo fileInfo = m_WaittingList.First.Value;
            m_WaittingList.RemoveFirst();

            // 如果可以跳过
            if (m_DownloadSkipCheck != null && EFuncer.Run(m_DownloadSkipCheck, fileInfo))
            {
                // Skipped files count as downloaded without any request and without the success
                // callbacks.
                m_DownloadSuccessSize += (ulong)fileInfo.size;
                m_DownloadSuccessCount++;
                return;
            }

            //创建下载器
            Downloader downloader;
            downloader.fileInfo = fileInfo;
            downloader.lastDownloadedSize = 0;
            downloader.lastChangeTime = UnityEngine.Time.time;
            downloader.webRequest = CreateWebRequest(fileInfo);
            downloader.webRequest.Start();
            m_Downloaders.Add(downloader);
        }


        LRFileWebRequest CreateWebRequest(LRFileInfo fileInfo)
        {
            LRFileWebRequest webRequest = LRFileWebRequestHelper.Create(GetFullUrl(fileInfo), GetSavePath(fileInfo), fileInfo.size, !IsZipFile(fileInfo), fileInfo.md5, m_ForceUseLRFileWebRequestWebClient);
            // MD5 checking is off for archives because the saved .zip is not the file the md5
            // describes; for archives the md5 goes to the unzip step instead.
            webRequest.checkMD5 = !IsZipFile(fileInfo);
            webRequest.timeout = 0;

            webRequest.noResponseTimeout = m_NoResponseTime;

            return webRequest;
        }

        int GetNoResponseTime()
        {
            return 30;
        }

        // 运算速度
        void UpdateSpeed()
        {
            // Example: 10 MB before and 14 MB after a window of just over 2 s gives 2 MB per
            // second.
            if (UnityEngine.Time.time - m_LastStatSpeedTime > 2)
            {
                m_LastStatSpeedTime = UnityEngine.Time.time;
                // downloadSize drops when Start resets it or RemoveRes drops a running request;
                // the speed is then reported as 0.
                if (m_LastDownloadSize > downloadSize)
                {
                    //转场景时会清空下载器，需要判空
                    m_SpeedSize = 0;
                }
                else
                {
                    m_SpeedSize = (downloadSize - m_LastDownloadSize);
                    m_SpeedSize = m_SpeedSize / 2;
                }

                m_LastDownloadSize = downloadSize;
            }
        }


        string GetFullUrl(LRFileInfo fileInfo)
        {
            return string.Format("{0}{1}", m_FileListBaseUrl, fileInfo.url);
        }

        string GetSavePath(LRFileInfo fileInfo)
        {
            //zip文件如下载到本地，等效于下载了一份zip，MD5值会不同
            //因此进行一个区分，让下载的zip文件非真实路径名
            //最终目的为下载的为zip文件，通知用的是原来的真实文件
            if (IsZipFile(fileInfo))
            {
                return string.Format("{0}{1}.zip", m_FileSaveBaseDir, fileInfo.name);
            }
            return string.Format("{0}{1}", m_FileSaveBaseDir, fileInfo.name);
        }

        string GetFullPath(LRFileInfo fileInfo)
        {
            return string.Format("{0}{1}", m_FileSaveBaseDir, fileInfo.name);
        }

        bool IsZipFile(LRFileInfo fileInfo)
        {
            // Only the url decides archive handling; the saved name comes from fileInfo.name.
            return fileInfo.url.EndsWith(".zip");
        }

        /// <summary>
        /// Per-request state; lastDownloadedSize and lastChangeTime feed the stall detection.
        /// </summary>
        struct Downloader
        {
            public LRFileInfo fileInfo;
            public LRFileWebRequest webRequest;
            public long lastDownloadedSize;
            public float lastChangeTime;
        }

        private void CheckUploadError(LRFileInfo fileInfo, string fullUrl, string error)
        {
            if (fileInfo == null)
            {
                return;
            }

            if (!m_IsCanUploadError)
            {
                return;
            }
            int count;
            m_DownloadFailedMap.TryGetValue(fileInfo.name, out count);
            m_DownloadFailedMap[fileInfo.name] = ++count;
            // Once any single file has failed three times, counting stops for all files until
            // Start, ReStart or Destory.
            if (count >= 3)
            {
                m_IsCanUploadError = false;
            }
        }

    }
}
