/*
 * Downloads a URL into a temporary file with UnityWebRequest and a DownloadHandlerFile, checks it,
 * and then moves it over the target path. The base Start runs StartDownload, which prepares the
 * temp file and sends the request. Each read of isDone while loading runs Update, where the base
 * timeouts are checked first and then the request's byte count and result are read. A successful
 * result is checked against the size and optional MD5 given to Create. Flush, called directly or
 * through text or data, replaces the target only if no error was recorded.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

namespace Com
{
    public class LRFileUnityWebRequestClient : LRFileWebRequest
    {
        private UnityWebRequest m_WebRequest;
        private UnityWebRequestAsyncOperation m_WebRequestAsyncAct;

        /// <summary>
        /// Both limits are seconds of Time.time checked by the base Update: the download ends with
        /// an error ten seconds after it starts, or after ten seconds with no change in the
        /// received byte count. retryTimes and checkMD5 keep their defaults of 0 and false here.
        /// </summary>
        public static LRFileWebRequest Create(string url, string filePath, int size, string md5)
        {
            LRFileWebRequest webClient = new LRFileUnityWebRequestClient(url, filePath, size, md5);
            webClient.noResponseTimeout = 10f;
            webClient.timeout = 10f;
            return webClient;
        }

        public override void Flush()
        {
            // Runs only after the request has ended, and only once. A failed download is never
            // moved into place, so the target keeps its old content.
            if (!isDone || m_IsFlushed) return;
            try {
                // File.Move does not overwrite, so the old target is deleted first, but only when
                // a temp file exists to replace it; if this delete fails, the move below fails too
                // and records the error.
                if (string.IsNullOrEmpty(m_Error) && File.Exists(m_FilePath) && File.Exists(m_TempFilePath)){
                    File.Delete(m_FilePath);
                }
            } catch (Exception ex) {
                Debugger.LogWarningF("LRFileUnityWebRequestClient Flush delete error {0} {1}\n{2}", m_FilePath, m_TempFilePath, ex.Message);
            }

            try {
                if (string.IsNullOrEmpty(m_Error) && File.Exists(m_TempFilePath)) {
                    File.Move(m_TempFilePath, m_FilePath);
                }
            } catch (Exception ex) {
                m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient Flush move error {0} {1} {2}", m_FilePath, m_TempFilePath, ex.Message);
                Debugger.LogWarningF("LRFileUnityWebRequestClient Flush move error {0} {1}\n{2}", m_FilePath, m_TempFilePath, ex.Message);
            }
            // The base Flush disposes the request through Clear and marks it flushed, so later
            // reads of text or data skip this step.
            base.Flush();
        }

        protected LRFileUnityWebRequestClient(string url, string filePath, int size, string md5):base(url, filePath, size, md5)
        {
        }

        /// <summary>
        /// Timeouts are checked before the request is read, so a timeout that triggers a retry has
        /// already replaced m_WebRequest by the time DownloadFileProgressUpdate runs.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            DownloadFileProgressUpdate();
        }

        protected override void Clear()
        {
            if (m_WebRequest != null)
            {
                m_WebRequest.Dispose();
                m_WebRequest = null;
                m_WebRequestAsyncAct = null;
            }
            base.Clear();
        }

        /// <summary>
        /// Reads the request's own progress, through either type. A negative value from the request
        /// is reported as 0.
        /// </summary>
        public override float progress
        {
            get {
                if (m_WebRequest != null)
                {
                    if (m_WebRequest.downloadProgress < 0)
                    {
                        return 0f;
                    }
                    return m_WebRequest.downloadProgress;
                }
                return 0f;
            }
        }

        protected override void StartDownload()
        {
            base.StartDownload();
            

            // A temp file that cannot be prepared ends the download at once with m_Error set, and
            // no retry follows.
            if(!CreateTempFile())
            {
                m_State = State.End;
                return;
            }

            try {
                m_WebRequest = UnityWebRequest.Get(m_Url);
                // The body streams straight into the temp file; the target file stays untouched
                // until Flush.
                m_WebRequest.downloadHandler = new DownloadHandlerFile(m_TempFilePath);
                m_WebRequest.timeout = 999;

                m_WebRequestAsyncAct = m_WebRequest.SendWebRequest();
            } catch(Exception ex) {
                m_State = State.End;
                m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient start download failed, errorMsg:{0}, url:{1}", ex.Message, m_Url);
                Debugger.LogWarningF("LRFileUnityWebRequestClient start download exception, url:{0}, message:{1}", m_Url, ex.Message);
            }
        }

        private bool CreateTempFile()
        {
            string parentDirPath = Helper.GetDirFromPath(m_TempFilePath);
            if(!Directory.Exists(parentDirPath))
            {
                try {
                    Directory.CreateDirectory(parentDirPath);
                } catch(Exception ex) {
                    m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient step up temp dir error, parentDirPath:{0}, exMsg:{1}, url:{2}", parentDirPath, ex.Message, m_Url);
                    return false;
                }
            }

            try {
                //delete exist file
                if(File.Exists(m_TempFilePath)) {
                    try {
                        File.Delete(m_TempFilePath);
                    } catch {
                        // If the old temp file cannot be deleted, a tick-count suffix gives a
                        // fresh name, and Flush later moves from that name.
                        m_TempFilePath = HelperExtend.SafeFormat("{0}-{1}", m_TempFilePath, DateTime.Now.Ticks);
                        if(File.Exists(m_TempFilePath))
                        {
                            File.Delete(m_TempFilePath);
                        }
                    }
                }
            } catch(Exception ex) {
                m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient step up temp file error, tempFilePath:{0}, exMsg:{1}, url:{2}",
                    m_TempFilePath, ex.Message, m_Url);
                return false;
            }

            return true;
        }

        private void DownloadFileProgressUpdate()
        {
            if (m_WebRequest == null || m_WebRequestAsyncAct == null) return;

            // isDone is true 说明请求已经结束,但请求的内容不一定是结束的
            // 请求内容是否结束需要判断 m_WebRequest.isDone 
            if (!m_WebRequestAsyncAct.isDone || !m_WebRequest.isDone)
            {
                // Only a change in downloadedBytes resets the no-response clock read by the base
                // Update.
                if((long)m_WebRequest.downloadedBytes != m_BytesReceived)
                {
                    m_BytesReceived = (long)m_WebRequest.downloadedBytes;
                    m_LastProgressTime = Time.time;
                }
                return;
            }
            
            // A failed result ends the download without calling CheckRestart, so only the two
            // timeouts lead to retries.
            m_State = State.End;

            if(m_WebRequest.result == UnityWebRequest.Result.Success)
            {
                m_BytesReceived = (long)m_WebRequest.downloadedBytes;
                Debugger.LogWarningF("LRFileUnityWebRequestClient download finish, url:{0}", m_Url);
                CheckIsValid();
                if (logInfo)
                {
                    Debugger.LogWarningF("LRFileUnityWebRequestClient OnDownloadCompleted, url:{0} time:{1}", m_Url, Time.time);
                }
            }
            else
            {
                m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient download is error, url:{0} error:{1} isNetworkError:{2} isHttpError:{3}",
                    m_Url, m_WebRequest.error, m_WebRequest.isNetworkError, m_WebRequest.isHttpError);
            }
        }

        /// <summary>
        /// downloadedSize returns m_BytesReceived, just set from the request, and a size of 0 from
        /// Create skips this check. Example: size 2048 with 2000 bytes received sets the error and
        /// returns before the MD5 check.
        /// </summary>
        private void CheckIsValid()
        {
            //check size
            if (m_FileSize != 0 && downloadedSize != m_FileSize) {
                m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient error when check size downloadSize:{0} fileSize:{1} {2}",
                    downloadedSize, m_FileSize, m_Url);
                return;
            }

            if(checkMD5) {
                try {
                    // The hash covers the whole temp file and is compared as a string to the value
                    // given to Create; a mismatch or read failure only sets m_Error, which keeps
                    // Flush from moving the file.
                    using (var fs = File.OpenRead(m_TempFilePath)) {
                        using (var md5 = new MD5CryptoServiceProvider()) {
                            md5.Initialize();
                            var hash = md5.ComputeHash(fs);
                            var hashStr = Helper.MD5BytesToString(hash);
                            if (hashStr != m_MD5) {
                                m_Error = Helper.SafeFormat("LRFileUnityWebRequestClient wrong md5 {0} {1}-{2} {3}",
                                    m_BytesReceived, hashStr, m_MD5, m_Url);
                            }
                        }
                    }
                } catch (Exception ex) {
                    m_Error = HelperExtend.SafeFormat("LRFileUnityWebRequestClient error when get md5 {0} {1}", ex.Message, m_Url);
                }
            }
        }
    }
}
