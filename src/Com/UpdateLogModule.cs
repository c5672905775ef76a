/*
 * Keeps an update log file under the persistent log directory. Its FileLogger opens lazily on the
 * first PushLog and is flushed and closed on Close, reset or module close. UploadLog closes the
 * logger before sending the file, and the next PushLog opens it again.
 */
using UnityEngine;
using UnityEngine.Networking;
using FireEngine;

namespace Com
{
    public class UpdateLogModule : TLogicModule<UpdateLogModule>
    {
        FileLogger m_FileLogger;

        public void UploadLog(string url, string prefix)
        {
            // Any exception from closing or uploading is swallowed, so callers get no result.
            try
            {
                Close();
                string filePath = FilePath.persistentDataPath4Log + "UpdateLog.txt";
                Helper.HttpUploadFile(url, filePath, prefix + "_UpdateLog.txt");
            }
            catch (System.Exception)
            {
            }
        }

        public void PushLog(string log)
        {
            if (m_FileLogger == null)
            {
                m_FileLogger = new FileLogger(FilePath.persistentDataPath4Log + "UpdateLog.txt", true);
            }

            if(m_FileLogger != null)
            {
                m_FileLogger.PushLog(log);
            }
        }

        public void Flush()
        {
            if(m_FileLogger != null)
            {
                m_FileLogger.Flush();
            }
        }

        public void Close()
        {
            if (m_FileLogger != null)
            {
                m_FileLogger.Flush();
                m_FileLogger.Close();
                // Nulling the field lets PushLog reopen the file later.
                m_FileLogger = null;
            }
        }

        protected override void OnReset()
        {
            Close();
        }

        protected override void OnClose()
        {
            Close();
        }
    }
}
