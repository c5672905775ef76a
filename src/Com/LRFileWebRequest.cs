/*
 * Tracks one file download as a state machine from None through Loading to End, advanced by
 * polling. Reading isDone while loading runs the virtual Update, which ends the download on an
 * overall or a no-progress timeout and restarts it up to retryTimes times. Subclasses do the
 * transfer in StartDownload and Update and move the finished temporary file, the target path plus
 * ".bak", into place in Flush. text and data read the target only once the request has ended with
 * no error, flushing first if needed. Clear resets the byte counters and timestamps and runs
 * before every start and restart.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Com
{
    public class LRFileWebRequest : IDisposable
    {
        protected enum State
        {
            None,
            Loading,
            End
        }

        protected string m_Url;
        protected string m_FilePath;
        protected string m_TempFilePath;
        protected string m_MD5;
        protected int m_FileSize;
        //retry downlaod count
        protected int m_DownloadTimes;
        protected State m_State = State.None;
        protected string m_Error;
        protected long m_BytesReceived;
        protected long m_TotalBytesToReceive;
        protected float m_StartTime;
        //last time progress
        protected float m_LastProgressTime;
        protected bool m_IsFlushed;


        public string url { get { return m_Url; } }

        /// <summary>
        /// add timeout,you can set
        /// </summary>
        public float timeout { get; set; }
        public float noResponseTimeout { get; set; }

        public string error { get { return m_Error; } }
        public int retryTimes { get; set; }
        public long downloadedSize { get { return m_BytesReceived; } }
        public bool checkMD5 { get; set; }
        public bool logInfo { get; set; }

        /// <summary>
        /// check end
        /// end:done or error
        /// </summary>
        public bool isDone
        {
            // Reading this property is what advances the download: while Loading it runs Update,
            // so timeouts and, in the subclass, progress checks happen as it is read.
            get
            {
                if(m_State == State.None)
                {
                    return false;
                }
                else
                {
                    //End do not check
                    if(m_State != State.End)
                    {
                        Update();
                    }

                    return m_State == State.End;
                }
            }
        }

        public virtual float progress
        {
            get
            {
                // Example: 300 of 1200 bytes gives 0.25; a total of 0 or less gives 0, and
                // received bytes at or past the total give 1.
                if(m_TotalBytesToReceive <= 0)
                {
                    return 0.0f;
                }
                else if(m_BytesReceived >= m_TotalBytesToReceive)
                {
                    return 1.0f;
                }
                else
                {
                    return m_BytesReceived / (float)m_TotalBytesToReceive;
                }
            }
        }

        /// <summary>
        /// donwload text file,return or error return string.Empty
        /// </summary>
        public string text
        {
            get
            {
                // A failed download is never moved into place.
                if (!this.isDone || !string.IsNullOrEmpty(m_Error)) return string.Empty;
                if (!m_IsFlushed) Flush();
                if (File.Exists(m_FilePath))
                {
                    return File.ReadAllText(m_FilePath,Encoding.UTF8);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// download auto bytes file,return or error return null
        /// </summary>
        public byte[] data
        {
            get
            {
                if (!this.isDone || !string.IsNullOrEmpty(m_Error)) return null;
                if (!m_IsFlushed) Flush();
                if (File.Exists(m_FilePath))
                {
                    return File.ReadAllBytes(m_FilePath);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// start web request client
        /// </summary>
        public virtual void Start()
        {
            // Start resets the retry count while a restart from CheckRestart keeps it, so
            // retryTimes bounds the restarts that follow one Start.
            m_DownloadTimes = 0;
            Clear();
            StartDownload();
        }
        /// <summary>
        /// when end can flush the cache file
        /// </summary>
        public virtual void Flush()
        {
            Clear();
            m_State = State.End;
            m_IsFlushed = true;
        }

        /// <summary>
        /// Unlike Flush, this never moves the downloaded file into place and leaves m_IsFlushed as
        /// it was.
        /// </summary>
        public virtual void Dispose()
        {
            Clear();
            m_State = State.End;
        }

        protected LRFileWebRequest(string url, string filePath, int size, string md5)
        {
            m_Url = url;
            m_FilePath = filePath;
            // The download is written beside the target, e.g. "data/a.txt.bak" for "data/a.txt",
            // and replaces it only on Flush.
            m_TempFilePath = m_FilePath + ".bak";
            m_MD5 = md5;
            m_FileSize = size;
        }

        protected virtual void CheckRestart()
        {
            // Example: with retryTimes 2 the first two timeouts restart the download and the third
            // leaves it ended with the timeout error; with the default 0 there is no restart.
            if (m_DownloadTimes < retryTimes)
            {
                m_DownloadTimes++;
            }
            else
            {
                return;
            }

            // StartDownload clears the m_Error set by the timeout, so a successful retry reports
            // no error.
            Clear();
            StartDownload();   
        }

        protected virtual void Update()
        {
            if(m_State != State.Loading)
            {
                return;
            }
            
            // The overall limit is checked first, so when both have passed the error names the
            // absolute timeout; a value of 0 or less turns a check off.
            if(timeout > 0 && Time.time - m_StartTime > timeout)
            {
                m_State = State.End;
                m_Error = HelperExtend.SafeFormat("download abs timeout {0:.#} {1} {2}", Time.time - m_StartTime, m_DownloadTimes, m_Url);
                CheckRestart();
            }
            else if(noResponseTimeout > 0 && Time.time - m_LastProgressTime > noResponseTimeout)
            {
                m_State = State.End;
                m_Error = HelperExtend.SafeFormat("download progress timeout {0:.#} {1} {2}", Time.time - m_LastProgressTime, m_DownloadTimes, m_Url);
                CheckRestart();
            }
        }

        protected virtual void Clear()
        {
            // Zeroing m_LastProgressTime does not trip the no-response check, because Start and
            // CheckRestart call StartDownload right after Clear, which sets it to the current
            // time.
            m_BytesReceived = 0;
            m_TotalBytesToReceive = 0;
            m_StartTime = 0;
            m_LastProgressTime = 0;
        }

        protected virtual void StartDownload()
        {
            m_State = State.Loading;
            m_Error = string.Empty;
            m_StartTime = Time.time;
            m_LastProgressTime = Time.time;
            m_IsFlushed = false;
            if (logInfo)
            {
                Debugger.LogInfoF("[LRFileWebRequest:StartDownload]{0} {1}", m_Url, Time.time);
            }
        }
    }
}
