/*
 * Downloads updated resources through two UpdateDownloader instances that both save to the
 * persistent resource directory. One serves files callers ask for through Download and reports
 * back through a callback. The other fetches the delayed-download list in the background after
 * StartSilentDownload. Each file sits in at most one of the two maps, and a background file that
 * gets requested moves to the request side. OnUpdate polls the downloaders each tick, which is
 * what advances them, and lets request downloads run alone while any are active. Finished files
 * are registered with FileListModule and noted in the update log, and failed ones are retried.
 */
using UnityEngine;
using Debugger = LRLib.LRDebugger;
using System.Collections.Generic;
using FireEngine;
using LRLib;


namespace Com
{
    public class SilentUpdateModule : ILogicModule
    {

        /// <summary>
        /// Files requested through Download, with the caller's callback; an entry is removed when
        /// its file succeeds.
        /// </summary>
        Dictionary<LRFileInfo, ResInfo> m_RequestResInfoMap = new Dictionary<LRFileInfo, ResInfo>();
        /// <summary>
        /// Files queued by StartSilentDownload, all with a null callback; OnUpdate destroys the
        /// silent downloader only once this map is empty.
        /// </summary>
        Dictionary<LRFileInfo, ResInfo> m_SilentResInfoMap = new Dictionary<LRFileInfo, ResInfo>();

        UpdateDownloader m_RequestDownloader;
        UpdateDownloader m_SilentDownloader;
        FileListModule m_FileListModule;
        UpdateLogModule m_UpdateLogModule;

        float m_StartTime;
        /// <summary>
        /// Time of the last tick on which the request downloader was still busy; it drives the
        /// five-minute idle teardown in OnUpdate.
        /// </summary>
        float m_RequestDownloaderLastActiveTime = 0;
        int m_DownloadedCount = 0;
        bool m_IsSilentUpdateWorking = false;
        bool m_IsPause = false;

        //静默下载暂停状态
        public bool isPause
        {
            get => m_IsPause;
            set
            {
                // The value is also kept here because a silent downloader created later gets it
                // from StartSilentDownload.
                m_IsPause = value;
                SetSilentDownloaderIsPause(m_IsPause);
            }
        }

        //是否静默下载完成
        public bool isDone
        {
            get
            {
                // True both before StartSilentDownload is first called and after OnUpdate has torn
                // the silent downloader down.
                return !m_IsSilentUpdateWorking;
            }
        }

        //下载耗时
        public float downloadTime
        {
            // Counts from the latest StartSilentDownload call; before any call m_StartTime is
            // zero, so this is the time since startup.
            get { return Time.time - m_StartTime; }
        }


        //请求下载更新资源（这里的资源一定是需要更新的资源，也就是说已经和服务器上的文件md5校验过了）
        public void Download(LRFileInfo fileInfo, Run<bool> callBack)
        {
            bool isNewDownloader = false;
            if (m_RequestDownloader == null)
            {
                // Created lazily and destroyed again by OnUpdate once idle; a count of 10 gives
                // UpdateDownloader an initial parallel limit of 5.
                m_RequestDownloader = CreateDownloader(GetRequestDownloaderCount());
                isNewDownloader = true;
            }

            if (m_RequestDownloader == null)
                return;

            Debugger.LogErrorF("[SilentUpdateModule:Download] {0}", fileInfo.name);
            // A second request for a pending file is ignored along with its callback, so only the
            // first caller is notified.
            if (m_RequestResInfoMap.ContainsKey(fileInfo))
            {
                //重复请求下载，忽略
            }
            else if (m_SilentResInfoMap.ContainsKey(fileInfo))
            {
                //静默下载中 升级到请求
                ResInfo resInfo = m_SilentResInfoMap[fileInfo];
                m_SilentResInfoMap.Remove(fileInfo);

                // Pulls the file from the silent queue or cancels its running transfer so it is
                // not fetched twice; the ResInfo is reused with the new callback.
                m_SilentDownloader.RemoveRes(fileInfo);

                resInfo.callBack = callBack;
                m_RequestResInfoMap[fileInfo] = resInfo;

                m_RequestDownloader.AddRes(fileInfo);
            }
            else
            {
                //直接加入请求容器
                m_RequestResInfoMap[fileInfo] = new ResInfo(fileInfo, callBack);
                m_RequestDownloader.AddRes(fileInfo);
            }

            // Start refuses while a downloader is working, so it is only called for a new or idle
            // one; a running downloader takes appended files from its queue by itself.
            if (isNewDownloader || m_RequestDownloader.isDone)
            {
                m_RequestDownloader.Start();
            }

        }

        //开始静默下载
        public void StartSilentDownload()
        {
            // The files the lists name for later download go to a silent downloader that saves
            // where the request downloader saves; files already pending are left where they are.
            if (m_SilentDownloader == null)
            {
                m_SilentDownloader = CreateDownloader(GetSilentDownloaderCount());
            }
            List<LRFileInfo> fileInfoList = m_FileListModule.GetDelayDownloadFileInfoList();
            for (int i = 0; i < fileInfoList.Count; i++)
            {
                LRFileInfo fileInfo = fileInfoList[i];
                // Files already pending on either side are skipped, so calling this again only
                // adds new files.
                if (m_RequestResInfoMap.ContainsKey(fileInfo) || m_SilentResInfoMap.ContainsKey(fileInfo))
                {
                    continue;
                }
                m_SilentResInfoMap[fileInfo] = new ResInfo(fileInfo, null);
                m_SilentDownloader.AddRes(fileInfo);
            }
            m_IsSilentUpdateWorking = true;
            m_StartTime = Time.time;
            if (m_SilentDownloader.isDone)
            {
                m_SilentDownloader.Start();
            }
            // Reapplied after Start, because UpdateDownloader.Start clears its own pause flag.
            SetSilentDownloaderIsPause(m_IsPause);
        }

        //获取更新资源总大小
        public ulong GetTotalDownloadSize()
        {
            ulong size = 0;
            if (m_RequestDownloader != null)
            {
                size += m_RequestDownloader.totalSize;
            }
            if(m_SilentDownloader != null)
            {
                size += m_SilentDownloader.totalSize;
            }

            return size;
        }

        //获取已经下载大小
        public ulong GetDownloadedSize()
        {
            ulong size = 0;
            if(m_RequestDownloader != null)
            {
                size += m_RequestDownloader.downloadSize;
            }
            if(m_SilentDownloader != null)
            {
                size += m_SilentDownloader.downloadSize;
            }

            return size;
        }

        protected override void OnInit()
        {
            // The download callbacks and OnReset both use these modules, so OnInit must run before
            // any download.
            m_FileListModule = m_Kernel.GetModule<FileListModule>();
            m_UpdateLogModule = m_Kernel.GetModule<UpdateLogModule>();

        }

        protected override void OnUpdate()
        {
            //如果有下载需求，延长下载器持续时间，防止频繁销毁创建
            if (m_RequestDownloader != null)
            {
                // Reading isDone is what drives a downloader: the getter starts queued requests,
                // collects finished ones and updates the speed.
                if (!m_RequestDownloader.isDone)
                {
                    m_RequestDownloaderLastActiveTime = Time.time;
                    // Returning here leaves the silent downloader unpolled this tick, so
                    // background downloads wait while a requested download runs.
                    return;
                }
                else
                {
                    //下载请求结束后 持续300秒后 销毁下载器
                    if (m_RequestResInfoMap.Count == 0 && (Time.time - m_RequestDownloaderLastActiveTime) > 60 * 5)
                    {
                        // Example: if the last busy tick was at 100 s, the downloader is destroyed
                        // on the first tick after 400 s with no pending requests; Download creates
                        // a new one when needed.
                        m_RequestDownloader.Destory();
                        m_RequestDownloader = null;
                    }
                }
            }

            if (m_SilentDownloader != null)
            {
                // A finished silent downloader is kept while its map still has entries.
                if (!m_SilentDownloader.isDone)
                    return;

                //静默下载任务已结束
                if (m_SilentResInfoMap.Count == 0)
                {
                    m_SilentDownloader.Destory();
                    m_SilentDownloader = null;
                    // Clearing the flag here is what makes isDone report true.
                    m_IsSilentUpdateWorking = false;
                }
            }
        }

        protected override void OnReset()
        {
            if (m_RequestDownloader != null)
            {
                m_RequestDownloader.Destory();
                m_RequestDownloader = null;
            }

            if (m_SilentDownloader != null)
            {
                m_SilentDownloader.Destory();
                m_SilentDownloader = null;
            }

            m_UpdateLogModule.Close();
            m_FileListModule.Close();

            m_RequestResInfoMap.Clear();
            m_SilentResInfoMap.Clear();

            m_RequestDownloaderLastActiveTime = 0;
            m_DownloadedCount = 0;
            m_IsSilentUpdateWorking = false;
            m_IsPause = false;
        }

        private UpdateDownloader CreateDownloader(int count)
        {
            // The empty base-URL list makes each request URL just the file's own url and leaves
            // the downloader's base-URL switching unused.
            UpdateDownloader downloader = new UpdateDownloader(count, new List<string>(), FilePath.persistentDataPath4Res);
            downloader.downloadSuccessBeforeWriteCallBack = OnDownloadFileSuccessBeforeWrite;
            downloader.downloadSuccessCallBack = OnDownloadFileSuccess;
            downloader.downloadFailedCallBack = OnDownloadFileFailed;

            return downloader;
        }

        private void OnDownloadFileSuccessBeforeWrite(LRFileInfo fileInfo)
        {
            // UpdateDownloader calls this before the downloaded data is moved or flushed to its
            // final path.
            m_FileListModule.BeforeAddExternalFile(fileInfo);
        }

        private void OnDownloadFileSuccess(LRFileInfo fileInfo)
        {
            // Called after the file has been written to its final path.
            m_FileListModule.AddExternalFile(fileInfo);
            m_DownloadedCount++;
            Debugger.LogDebugF("[SilentUpdateModule:OnDownloadFileSuccess] {0}", fileInfo.name);

            if (m_SilentResInfoMap.ContainsKey(fileInfo))
            {
                //静默下载的资源
                m_UpdateLogModule.PushLog("SilentUpdate");
                m_SilentResInfoMap.Remove(fileInfo);
                if (m_SilentResInfoMap.Count == 0)
                {
                    m_UpdateLogModule.PushLog("SlientUpdate End\n\n");
                }
            }
            else if (m_RequestResInfoMap.ContainsKey(fileInfo))
            {
                //请求下载的资源
                m_UpdateLogModule.PushLog("RequestUpdate");
                // The entry is removed before the callback runs, so a callback that requests the
                // same file again is not ignored as a duplicate.
                Run<bool> callBack = m_RequestResInfoMap[fileInfo].callBack;
                m_RequestResInfoMap.Remove(fileInfo);
                OnFinishCallBack(callBack, true);
            }
        }

        private void OnDownloadFileFailed(LRFileInfo fileInfo, string error)
        {
            // The downloader has already re-queued the file at its tail and halted on the error;
            // Retry lifts the halt. Failures are thus retried without limit, and requesters are
            // only ever called back with true.
            if (m_SilentResInfoMap.ContainsKey(fileInfo))
            {
                m_SilentDownloader.Retry();
            }
            else
            {
                m_RequestDownloader.Retry();
            }
        }

        private void OnFinishCallBack(Run<bool> callBack, bool isSuccess)
        {
            if (callBack != null)
            {
                ERunner.Run(callBack, isSuccess);
            }
        }

        private void ShowRequestDownloadErrorMsgBox(LRFileInfo fileInfo)
        {
        }
        /// <summary>
        /// Does nothing while no silent downloader exists; StartSilentDownload applies the stored
        /// value later.
        /// </summary>
        private void SetSilentDownloaderIsPause(bool isPause)
        {
            if (m_SilentDownloader != null)
            {
                m_SilentDownloader.pause = isPause;
            }
        }

        private int GetRequestDownloaderCount()
        {
            return 10;
        }

        private int GetSilentDownloaderCount()
        {
            return 10;
        }
    }
}
