/*
 * Tracks three lists of resource files: those bundled with the app (internal), those already
 * downloaded into the persistent resource folder (external), and those the server offers. It
 * answers download, cleanup, subpack and completeness queries by comparing names and md5 values
 * across the three lists. On disk the external list is an append-only log of tab-separated lines.
 * FileListUtil.Parse replays that log: a later line for a name replaces an earlier one, and a line
 * with version 0 removes the name. SaveExtendFileList rewrites the log in compact form. Each add
 * or delete of an external file is bracketed by FileWriteState, which stores the name being
 * written so that the next Load can delete and unregister a file left half-written.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// Keeps each list as a dictionary keyed by path relative to persistentDataPath4Res. The
    /// internal list is read through ReadSyncInternal, and the external and server lists through
    /// ReadSyncExtenal; OnInit fills all three by calling Load.
    /// </summary>
    public class FileListModule : FireEngine.TLogicModule<FileListModule>
    {
        private const string m_ExternalFileName = "external_file_list.txt";
        private const string m_InternalFileName = "internal_file_list.txt";
        private const string m_ServerFileName = "server_file_list.txt";
        /// <summary>
        /// Both append methods reuse this builder and set Length to 0 before building each line.
        /// </summary>
        StringBuilder m_StringBuilder = new StringBuilder();
        private Dictionary<string, LRFileInfo> m_ServerFileList;
        private Dictionary<string, LRFileInfo> m_InternalFileList;
        private Dictionary<string, LRFileInfo> m_ExternalFileList;
        /// <summary>
        /// Append-mode stream on the external list file. Load opens it, or the first append does.
        /// SaveExtendFileList and UploadFileList close it before they touch the file.
        /// </summary>
        private FileStream m_ExternalFS;
        private UpdateLogModule m_UpdateLogModule;
        /// <summary>
        /// Scratch list used by LoadInternalFileList and CheckExternalFileExist to gather keys so
        /// they can be removed after enumeration; each clears it first.
        /// </summary>
        List<string> m_TempStrList = new List<string>();
        /// <summary>
        /// Created on the first read of hasLastFailedFile, which Load reaches through
        /// FixExternalFileListLastFailed. DeleteExternalFile, BeforeAddExternalFile and
        /// AddExternalFile use it directly, so they rely on Load having run since the last Close.
        /// </summary>
        FileWriteState m_FileWriteState;
        bool m_IsNeedForceDownloadAll;
        public bool hasLastFailedFile
        {
            get
            {
                // The FileWriteState constructor reads the state file's current content, so a name
                // found here right after startup is one whose write the previous run began but
                // never ended.
                if (m_FileWriteState == null)
                {
                    m_FileWriteState = new FileWriteState(FilePath.persistentDataPath4Res + "WritingBin.txt");
                }
                string file = m_FileWriteState.writingFileName;
                // Read yields null when the state file could not be opened, and IsNullOrEmpty
                // treats that the same as a clean state.
                return !string.IsNullOrEmpty(file);
            }
        }

        /// <summary>
        /// Only stored here and cleared by OnReset; nothing in this class reads it.
        /// </summary>
        public bool isNeedForceDownloadAll
        {
            get
            {
                return m_IsNeedForceDownloadAll;
            }
            set
            {
                m_IsNeedForceDownloadAll = value;
            }
        }

        /// <summary>
        ///
        /// load all file list
        /// </summary>
        public  void Load()
        {
            // Order matters: both local lists must exist before FixExternalFileListLastFailed
            // removes an entry from the external one. The server list is independent of the
            // recovery step.
            LoadInternalFileList();
            LoadExternalFileList();
            LoadServerFileList();
            FixExternalFileListLastFailed();

            // The recovery step may already have opened the stream by appending a deletion line. A
            // failure here is only logged, because each append method retries the open.
            if (m_ExternalFS == null)
            {
                try {
                    m_ExternalFS = File.Open(FilePath.persistentDataPath4Res + m_ExternalFileName, FileMode.Append);
                } catch(System.Exception e) {
                    Debugger.LogException(e);
                }
            }
        }

        public  void Close()
        {
            if (m_ExternalFS != null)
            {
                m_ExternalFS.Close();
                m_ExternalFS = null;
            }
            if(m_FileWriteState!=null)
            {
                m_FileWriteState.Close();
                // The next Load opens the state file anew through hasLastFailedFile.
                m_FileWriteState = null;
            }
        }
        /// <summary>
        /// file list ready
        /// </summary>
        /// <returns></returns>
        public  bool IsDataReady()
        {
            // The server list is not required. A missing external list file still yields an empty
            // dictionary, so this is true on a first run.
            if(m_ExternalFileList==null||m_InternalFileList==null)
            {
                return false;
            }
            return true;
        }

        public  bool ExistInExternal(string relativePath)
        {
            if(m_ExternalFileList==null)
            {
                return false;
            }
            try
            {
                // Dictionary.ContainsKey throws ArgumentNullException for a null key, so the catch
                // turns a null path into false here, whereas ExistInInternal has no such guard.
                return m_ExternalFileList.ContainsKey(relativePath);
            }
            catch(System.Exception )
            {
                return false;
            }
            
        }
        public bool ExistInInternal(string relativePath)
        {
            if (m_InternalFileList == null)
            {
                return false;
            }
            return m_InternalFileList.ContainsKey(relativePath);
        }
        public  void UploadFileList(string url, string prefix)
        {
            try
            {
                string extfilelist = FilePath.persistentDataPath4Res + m_ExternalFileName;
                // The append stream holds the list without sharing; it is freed first and
                // reopened by the next append.
                if (m_ExternalFS != null)
                {
                    m_ExternalFS.Close();
                    m_ExternalFS = null;
                }

                // Any exception from closing or uploading is swallowed, so the caller gets no sign
                // of failure; the remote name is the prefix followed by "_ExtFileList.txt".
                Helper.HttpUploadFile(url, extfilelist, prefix + "_ExtFileList" + ".txt");
            }
            catch (System.Exception )
            {

            }
        }
        /// <summary>
        /// Name-only check: md5 values are ignored, so a stale local copy counts as present.
        /// </summary>
        public  bool IsNeedDownloadFile(string fileName)
        {
            if(m_ExternalFileList==null||m_InternalFileList==null||m_ServerFileList==null)
            {
                return false;
            }
            // Presence in either local list is enough to answer false, even if that copy differs
            // from the server's.
            if(m_InternalFileList.ContainsKey(fileName) || m_ExternalFileList.ContainsKey(fileName))
            {
                return false;
            }
            if(m_ServerFileList.ContainsKey(fileName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// md5-aware check. A local copy counts only when its md5 equals the given entry's md5, and
        /// the result is true only if the server also lists the name.
        /// </summary>
        public  bool IsNeedDownloadFile(LRFileInfo fileInfo)
        {
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return false;
            }

            string filename = fileInfo.name;
            //外部
            if (m_ExternalFileList.ContainsKey(filename) && m_ExternalFileList[filename].md5 == fileInfo.md5)
            {
                return false;
            }
            //内部
            if (m_InternalFileList.ContainsKey(filename) && m_InternalFileList[filename].md5 == fileInfo.md5)
            {
                return false;
            }
            // A name unknown to the server is never reported as needed, even when no local copy
            // matches.
            if (m_ServerFileList.ContainsKey(filename))
            {
                return true;
            }
            return false;
        }

        public  LRFileInfo GetServerFileInfo(string fileName)
        {
            if(m_ServerFileList==null)
            {
                return null;
            }
            if(m_ServerFileList.ContainsKey(fileName))
            {
                return m_ServerFileList[fileName];
            }
            return null;
        }
        /// <summary>
        /// Compacts the external log: the file is rewritten with one line per live entry and no
        /// deletion lines. The append stream is closed first so the rewrite can open the file, and
        /// the next append reopens it.
        /// </summary>
        public  void SaveExtendFileList()
        {
            if (m_ExternalFS != null)
            {
                m_ExternalFS.Close();
                m_ExternalFS = null;
            }
            string extfilelist = FilePath.persistentDataPath4Res + m_ExternalFileName;
            string tempFile = FilePath.persistentDataPath4Res + m_ExternalFileName + ".temp";
            // Writing to a temporary file and copying it over the list means the list file is
            // replaced only after the whole dictionary has been written.
            FileListUtil.Write(m_ExternalFileList, tempFile);
            File.Copy(tempFile, extfilelist, true);
            File.Delete(tempFile);
        }

        /// <summary>
        /// Collects external entries to remove. The result lists names only; the caller does the
        /// deleting. Any null list yields an empty list.
        /// </summary>
        public  List<string> GetNeedCleanFileNameList()
        {
            List<string> cleanFileNameList = new List<string>();
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return cleanFileNameList;
            }
            foreach (KeyValuePair<string, LRFileInfo> fileInfo in m_ExternalFileList)
            {
                string fileName = fileInfo.Key;
                LRFileInfo order = fileInfo.Value;
                string filePath = FilePath.persistentDataPath4Res + fileName;
                // An entry whose file is gone from disk is always cleaned, whatever the server
                // says.
                if (!File.Exists(filePath))
                {
                    cleanFileNameList.Add(fileName);
                }
                else if (!m_ServerFileList.ContainsKey(fileName))
                {
                    //增量更新的情况，服务器不需要了外部这个文件，删掉
                    cleanFileNameList.Add(fileName);
                }
                else if (m_InternalFileList.ContainsKey(fileName))
                {
                    //删掉分发版本以下的版本
                    LRFileInfo internalFileInfo = m_InternalFileList[fileName];
                    LRFileInfo serverFileInfo = m_ServerFileList[fileName];
                    // Example: internal version 5, external version 3 and an external md5 that
                    // differs from the server's mean the external copy is older than the bundled
                    // one and is cleaned. With external version 6 it would be kept.
                    if (internalFileInfo.version > order.version && order.md5 != serverFileInfo.md5)
                    {
                        cleanFileNameList.Add(fileName);
                    }
                }
            }
            return cleanFileNameList;
        }
        /// <summary>
        /// 返回增量差异文件
        /// </summary>
        /// <returns></returns>
        public  List<LRFileInfo> GetForceDownloadFileInfoList()
        {
            List<LRFileInfo> result = new List<LRFileInfo>();
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return result;
            }
            // Both branches return the same list, which the helper has filled in place.
            if(GetSubpackForceDownloadFileInfoList(result))
            {
                return result;
            }
            return result;
        }

        /// <summary>
        /// 返回增量下载的文件
        /// </summary>
        /// <returns></returns>
        public  List<LRFileInfo> GetDelayDownloadFileInfoList()
        {
            List<LRFileInfo> result = new List<LRFileInfo>();
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return result;
            }
            // Lists only server files with no local entry at all; names already present locally
            // are skipped even when their md5 differs.
            foreach (KeyValuePair<string, LRFileInfo> serverFileInfo in m_ServerFileList)
            {
                string fileName = serverFileInfo.Key;
                if (!m_ExternalFileList.ContainsKey(fileName) && !m_InternalFileList.ContainsKey(fileName))
                {
                    result.Add(serverFileInfo.Value);
                }
            }
            return result;
        }
        /// <summary>
        /// 返回分包需要下载的文件
        /// </summary>
        /// <param name="subpackId">1,2,3</param>
        /// <returns></returns>
        public  List<LRFileInfo> GetSubpackDownloadFileInfoList(int subpackId)
        {
            List<LRFileInfo> result = new List<LRFileInfo>();
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return result;
            }
            if(subpackId<1)
            {
                return result;
            }            
            foreach (KeyValuePair<string, LRFileInfo> serverFileInfo in m_ServerFileList)
            {
                string fileName = serverFileInfo.Key;
                LRFileInfo fileOrderInfo = serverFileInfo.Value;
                string md5 = fileOrderInfo.md5;
                int subpackFlag = fileOrderInfo.subpackFlag;

                // Subpack n maps to bit n-1. For example, subpack 3 gives bitFlag 4 (binary 100),
                // so an entry with subpackFlag 5 (binary 101) belongs to subpacks 1 and 3.
                int bitFlag = 1 << (subpackId - 1);

                //判断bitFlag是否为1， 为1的话则需要下载
                if ((subpackFlag & bitFlag) <= 0)
                {
                    // An entry without a positive flag is treated as belonging to subpack 1 and is
                    // still filtered by md5 below. For any other subpack a missing bit skips the
                    // entry.
                    if(subpackFlag<=0 && subpackId == 1)
                    {
                        //资源包1每次下载内容为空的文件

                    }
                    else
                    {
                        continue;
                    }
                }

                //外部
                if (m_ExternalFileList.ContainsKey(fileName) && m_ExternalFileList[fileName].md5 == md5)
                {
                    continue;
                }
                //内部
                if (m_InternalFileList.ContainsKey(fileName) && m_InternalFileList[fileName].md5 == md5)
                {
                    continue;
                }
                result.Add(serverFileInfo.Value);
            }
            return result;
        }

        //返回该分包的总大小
        public  ulong GetSubpackFileTotalSize(int subpackId)
        {
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                return 0;
            }
            if(subpackId<1)
            {
                return 0;
            }            

            // The sum covers every matching server entry, whether or not it is already downloaded,
            // so it is the subpack's full size rather than what remains to download.
            ulong totalSize = 0;
            foreach (KeyValuePair<string, LRFileInfo> serverFileInfo in m_ServerFileList)
            {
                string fileName = serverFileInfo.Key;
                LRFileInfo fileOrderInfo = serverFileInfo.Value;
                string md5 = fileOrderInfo.md5;
                int subpackFlag = fileOrderInfo.subpackFlag;

                // Entries with flag 0 add nothing to any subpack's size, although
                // GetSubpackDownloadFileInfoList downloads them with subpack 1.
                if (subpackFlag == 0)
                {
                    continue;
                }
                int bitFlag = 1 << (subpackId - 1);
                // Subpack 1 counts every entry that has bit 0 set, so an entry with flag 3
                // (subpacks 1 and 2) counts toward subpack 1.
                if (subpackId==1 && (subpackFlag & bitFlag) > 0)
                {
                    //第一包
                    totalSize += (ulong)(fileOrderInfo.size);
                }
                else if((subpackFlag & bitFlag) == subpackFlag)
                {
                    //非第一包
                    totalSize += (ulong)(fileOrderInfo.size);
                }
                else
                {
                    continue;
                }
            }
            return totalSize;
        }

        public  bool IsDownloadedAll()
        {
            if (m_ExternalFileList == null || m_InternalFileList == null || m_ServerFileList == null)
            {
                // With any list missing there is nothing to compare against, and the answer is
                // true.
                return true;
            }
            foreach (KeyValuePair<string, LRFileInfo> serverFileInfo in m_ServerFileList)
            {
                string fileName = serverFileInfo.Key;
                LRFileInfo fileOrderInfo = serverFileInfo.Value;

                LRFileInfo internalFileInfo = null;
                LRFileInfo extendFileInfo = null;

                m_InternalFileList.TryGetValue(fileName, out internalFileInfo);
                m_ExternalFileList.TryGetValue(fileName, out extendFileInfo);

                // The external entry wins when both exist. An external md5 that differs from the
                // server's makes the answer false even if the internal copy matches.
                if (extendFileInfo != null)
                {
                    if (extendFileInfo.md5 != fileOrderInfo.md5)
                    {
                        return false;
                    }
                }
                else if (internalFileInfo != null)
                {
                    if (internalFileInfo.md5 != fileOrderInfo.md5)
                    {
                        return false;
                    }
                }
                else
                {
                    // A server file with no local entry at all means the download is not complete.
                    return false;
                }
            }
            return true;
        }

        public  void DeleteExternalFile(string fileName)
        {
            if (m_ExternalFileList == null)
            {
                return;
            }
            // The versions are read before the entry is removed, so the log shows the external
            // version that was in place before the delete.
            int internalVersion = GetInternalVersion(fileName);
            int externalVersion = GetExternalVersion(fileName);
            int serverVersion = GetServerVersion(fileName);

            // Bracketing the delete means a crash before EndWrite leaves this name in the state
            // file. The next Load then repeats the cleanup.
            m_FileWriteState.BeginWrite(fileName);
            if (m_ExternalFileList.ContainsKey(fileName))
            {
                m_ExternalFileList.Remove(fileName);
            }
            // A deletion line is appended so that replaying the log drops the name, even though an
            // earlier add line for it is still in the file.
            AppendDeletedExtrnalFileInfo(fileName);
            Helper.SafeDelete(FilePath.persistentDataPath4Res + fileName);
            m_UpdateLogModule.PushLog(string.Format("Clean Res {0} in:{1} ex:{2} s:{3}",  fileName, internalVersion, externalVersion, serverVersion));

            m_FileWriteState.EndWrite(fileName);
        }
        /// <summary>
        /// Call this before writing the file's bytes and call AddExternalFile afterwards. A crash
        /// in between leaves the name recorded, so the next Load deletes the partial file.
        /// </summary>
        public  void BeforeAddExternalFile(LRFileInfo fileInfo)
        {
            m_FileWriteState.BeginWrite(fileInfo.name);
        }

        public  void AddExternalFile(LRFileInfo fileInfo)
        {
            if (m_ExternalFileList == null)
            {
                return;
            }
            // The versions are read before the entry is replaced, so "ex:" in the log is the
            // previous external version, or 0 when there was none.
            int internalVersion = GetInternalVersion(fileInfo.name);
            int externalVersion = GetExternalVersion(fileInfo.name);
            // This replaces any existing entry for the name; the new line appended below overrides
            // the older line when the log is replayed.
            m_ExternalFileList[fileInfo.name] = fileInfo;
            AppendExtrnalFileInfo(fileInfo);
            m_UpdateLogModule.PushLog(Com.HelperExtend.SafeFormat("Add Res {0} in:{1} ex:{2} s:{3} size:{4}",  fileInfo.name, internalVersion, externalVersion, fileInfo.version,fileInfo.size));
            // The write state is cleared only after the entry is in memory and flushed to the list
            // file, so an interrupted add is still recovered on the next Load.
            m_FileWriteState.EndWrite(fileInfo.name);
        }
        /// <summary>
        /// Registers every file found under the persistent resource folder that the external list
        /// lacks. The server's entry is used when one exists; otherwise a placeholder entry is
        /// built.
        /// </summary>
        public void DebugRefreshExternalFile()
        {
            List<string> filePathList = new List<string>();
            GetFiles("", FilePath.persistentDataPath4Res, filePathList);
            foreach(var item in filePathList)
            {
                if(ExistInExternal(item))
                {
                    continue;
                }
                LRFileInfo fileInfo = null;
                if(m_ServerFileList!=null)
                {
                    if(m_ServerFileList.TryGetValue(item,out fileInfo))
                    {
                        AddExternalFile(fileInfo);
                        continue;
                    }
                }
                // Placeholder entry: version 9999, size 0, empty md5 and url. With an empty md5 it
                // never matches a server md5 in the md5-based queries.
                LRFileInfo debugFileInfo = new LRFileInfo(item, 9999, 0, string.Empty, string.Empty, 0);
                AddExternalFile(debugFileInfo);
            }
        }

        protected override void OnInit()
        {
            // The log module must be set before Load, because FixExternalFileListLastFailed and
            // CheckExternalFileExist push log lines.
            m_UpdateLogModule = m_Kernel.GetModule<UpdateLogModule>();
            // GameLauncher.Awake has set the streaming path before the modules start.
            Load();
        }

        protected override void OnClose()
        {
            Close();
        }

        /// <summary>
        /// Drops all three lists, so IsDataReady stays false and most queries return their defaults
        /// until Load runs again; OnReset does not call Load itself.
        /// </summary>
        protected override void OnReset()
        {
            Close();
            m_UpdateLogModule.Close();
            m_ServerFileList = null;
            m_InternalFileList = null;
            m_ExternalFileList = null;
            m_IsNeedForceDownloadAll = false;
        }
        /// <summary>
        /// 0 stands for "not listed", the same value the list format uses to mark a removal.
        /// </summary>
        int GetInternalVersion(string fileName)
        {
            if (m_InternalFileList.ContainsKey(fileName))
            {
                return m_InternalFileList[fileName].version;
            }
            else
            {
                return 0;
            }
        }
        int GetExternalVersion(string fileName)
        {
            if (m_ExternalFileList.ContainsKey(fileName))
            {
                return m_ExternalFileList[fileName].version;
            }
            else
            {
                return 0;
            }
        }
        int GetServerVersion(string fileName)
        {
            // No server list is loaded until one has been saved.
            if (m_ServerFileList != null && m_ServerFileList.ContainsKey(fileName))
            {
                return m_ServerFileList[fileName].version;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Recovery from an add or delete left unfinished: the named file is treated as corrupt, so
        /// it is deleted from disk and removed from the external list. The write state is then
        /// cleared.
        /// </summary>
        void FixExternalFileListLastFailed()
        {
            if(hasLastFailedFile==false)
            {
                return;
            }
            string fileName = m_FileWriteState.writingFileName;
            if(string.IsNullOrEmpty(fileName))
            {
                return;
            }
            string path = FilePath.persistentDataPath4Res + fileName;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (m_ExternalFileList.ContainsKey(fileName))
            {
                m_ExternalFileList.Remove(fileName);
            }
            // As in DeleteExternalFile, a deletion line keeps the name out of the list when the
            // log is replayed at the next start.
            AppendDeletedExtrnalFileInfo(fileName);
            m_FileWriteState.EndWrite(fileName);
            m_UpdateLogModule.PushLog(string.Format( "FixExternalFileListLastFailed {0}", fileName));
        }
        /// <summary>
        /// Line layout: name, version, size, md5, url and subpackFlag, separated by tabs and ended
        /// by '\n'. FileListUtil.Write uses the same layout, so Parse reads both.
        /// </summary>
        void AppendExtrnalFileInfo(LRFileInfo fileInfo)
        {
            if(m_ExternalFS==null)
            {
                m_ExternalFS = File.Open(FilePath.persistentDataPath4Res + m_ExternalFileName, FileMode.Append);
            }
            if(m_ExternalFS==null)
            {
                return;
            }
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(fileInfo.name);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(fileInfo.version);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(fileInfo.size);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(fileInfo.md5);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(fileInfo.url);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(fileInfo.subpackFlag);
            m_StringBuilder.Append('\n');
            byte[] data = System.Text.Encoding.UTF8.GetBytes(m_StringBuilder.ToString());
            m_ExternalFS.Write(data, 0, data.Length);
            // Flushing after each line keeps every add on disk even if the process dies before
            // Close.
            m_ExternalFS.Flush();
        }
        /// <summary>
        /// Writes a deletion line with version 0 and size 0, which Parse treats as removing the
        /// name.
        /// </summary>
        void AppendDeletedExtrnalFileInfo(string fileName)
        {
            if (m_ExternalFS == null)
            {
                m_ExternalFS = File.Open(FilePath.persistentDataPath4Res + m_ExternalFileName, FileMode.Append);
            }
            if (m_ExternalFS == null)
            {
                return;
            }
            m_StringBuilder.Length = 0;
            m_StringBuilder.Append(fileName);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(0);
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(0);
            m_StringBuilder.Append('\t');
            // The md5 and url fields get a filler character; Parse never reads them for a
            // version-0 line.
            m_StringBuilder.Append('n');
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append('n');
            m_StringBuilder.Append('\t');
            m_StringBuilder.Append(0);
            m_StringBuilder.Append('\n');
            byte[] data = System.Text.Encoding.UTF8.GetBytes(m_StringBuilder.ToString());
            m_ExternalFS.Write(data, 0, data.Length);
            m_ExternalFS.Flush();
        }
        void LoadInternalFileList()
        {
            // When the bundled list cannot be read, an error is logged and an empty list is used,
            // so every file must then come from external storage or the server.
            byte[] fileData = TSingleton<FileMgr>.S.ReadSyncInternal(m_InternalFileName);
            if(fileData==null)
            {
                Debugger.LogErrorF("[FileListModule:LoadInternalFileList] error");
                m_InternalFileList = new Dictionary<string, LRFileInfo>();
                return;
            }
            string str = Encoding.UTF8.GetString(fileData);
            m_InternalFileList = FileListUtil.Parse(str);
            // On iPhone, bundled entries whose names start with "scene" or "ui" are dropped. Those
            // files then count as not bundled and are checked against the external and server
            // lists.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_TempStrList.Clear();
                foreach(var item in m_InternalFileList)
                {
                    if(item.Key.StartsWith ("scene") || item.Key.StartsWith ("ui"))
                    {
                        m_TempStrList.Add(item.Key);
                    }
                }
                // Keys are removed in a second pass because a Dictionary cannot be changed while
                // it is being enumerated.
                for(int i=0;i< m_TempStrList.Count;i++)
                {
                    m_InternalFileList.Remove(m_TempStrList[i]);
                }
            }
        }

        void LoadExternalFileList()
        {
            byte[] fileData = TSingleton<FileMgr>.S.ReadSyncExtenal(m_ExternalFileName);
            if(fileData==null)
            {
                // A missing external list (first run) becomes an empty dictionary, not null.
                m_ExternalFileList = new Dictionary<string, LRFileInfo>();
                return;
            }
            string str = Encoding.UTF8.GetString(fileData);
            m_ExternalFileList = FileListUtil.Parse(str);

            CheckExternalFileExist();
        }
        void CheckExternalFileExist()
        {
            //有些时候，外部文件列表存在，但文件丢 掉了，需要检查一下， 这里只检查struct中的文件
            m_TempStrList.Clear();
            foreach(var item in m_ExternalFileList)
            {
                string path = item.Key;
                if(path.StartsWith("struct/") )
                {
                    string fullpath = FilePath.persistentDataPath4Res + path;
                    if(!File.Exists(fullpath))
                    {
                        m_TempStrList.Add(path);
                    }
                }
            }
            foreach(string item in m_TempStrList)
            {
                FireEngine.TLogicModule<UpdateLogModule>.S.PushLog("not exist remove " + item);
                // Only the in-memory entry is removed and no deletion line is appended, so the
                // check is repeated at every Load until the list is rewritten.
                m_ExternalFileList.Remove(item);
                
            }
        }
        void LoadServerFileList()
        {
            // The server's list, saved beside the external one; no file leaves it null.
            byte[] fileData = TSingleton<FileMgr>.S.ReadSyncExtenal(m_ServerFileName);
            if (fileData == null)
            {
                // With no server list, the download, cleanup and subpack queries return false,
                // empty or 0, IsDownloadedAll returns true, and GetServerVersion logs 0.
                m_ServerFileList = null;
                return;
            }
            m_ServerFileList = FileListUtil.Parse(Encoding.UTF8.GetString(fileData));
        }
        /// <summary>
        /// Recursive walk that collects every file under dirPath as a path relative to the starting
        /// folder, with '/' as the separator, matching the keys of the file lists.
        /// </summary>
        void GetFiles(string rootDir, string dirPath,List<string> filePathList)
        {
            if(!Directory.Exists(dirPath))
            {
                return;
            }
            var files = Directory.GetFiles(dirPath);
            foreach(var file in files)
            {
                string filename = System.IO.Path.GetFileName(file);
                // Names are relative to the resource folder: rootDir holds the folders walked so
                // far, e.g. "extra/" gives "extra/loose.bin".
                filePathList.Add(rootDir + filename);
            }
            var dirs = Directory.GetDirectories(dirPath);
            foreach(var dir in dirs)
            {
                // Path.GetFileName on a directory path gives its last folder name, which is
                // appended to rootDir for the recursive call.
                string rootPath = System.IO.Path.GetFileName(dir);
                GetFiles(rootDir+rootPath + "/", dir, filePathList);
            }
        }


        /// <summary>
        /// 一分包的强制下载内容：需要更新的文件
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool GetSubpackForceDownloadFileInfoList(List<LRFileInfo> result)
        {
            // Returns false only for a null list. Otherwise the list is cleared and filled, and
            // true is returned, even when no file qualifies.
            if(result==null)
            {
                return false;
            }            
            result.Clear();
            foreach (KeyValuePair<string, LRFileInfo> serverFileInfo in m_ServerFileList)
            {
                string fileName = serverFileInfo.Key;
                LRFileInfo fileOrderInfo = serverFileInfo.Value;
                string md5 = fileOrderInfo.md5;
                int subpackFlag = fileOrderInfo.subpackFlag; //每个bit代表一个分包是否需要的标志

                // When an external entry exists, only its md5 is compared; the internal entry for
                // the same name is not consulted.
                if (m_ExternalFileList.ContainsKey(fileName))
                {
                    //外部
                    if (m_ExternalFileList[fileName].md5 != md5)
                    {
                        result.Add(serverFileInfo.Value);
                    }
                }
                else if (m_InternalFileList.ContainsKey(fileName))
                {
                    //内部
                    if (m_InternalFileList[fileName].md5 != md5)
                    {
                        result.Add(serverFileInfo.Value);
                    }
                }
                else if (fileName.StartsWith("script")
                    || fileName.StartsWith("struct")
                    || fileName.StartsWith("config"))
                {
                    //第一分包强更的文件类型
                    result.Add(serverFileInfo.Value);
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Immutable record of one list line. All fields are set by the constructor and have getters
    /// only.
    /// </summary>
    public class LRFileInfo
    {
        private string m_Name;
        private int m_Version;
        private int m_Size;
        private string m_Md5;
        private string m_Url;
        private int m_SubpackFlag;

        public string name {
            get { return m_Name; }
        }
        public int version {
            get { return m_Version; }
        }
        public int size {
            get { return m_Size; }
        }
        public string md5 {
            get { return m_Md5; }
        }
        public string url {
            get { return m_Url; }
        }
        public int subpackFlag {
            get { return m_SubpackFlag; }
        }

        public LRFileInfo(string cname, int cversion, int csize, string cmd5, string curl, int csubpackFlag) {
            m_Name = cname;
            m_Version = cversion;
            m_Size = csize;
            m_Md5 = cmd5;
            m_Url = curl;
            m_SubpackFlag = csubpackFlag;
        }
    }

    public class FileListUtil
    {
        /// <summary>
        /// Replays the list text line by line, in order. For example, "a.bin\t3\t100\tx\tu\t1"
        /// followed by "a.bin\t0\t0\tn\tn\t0" leaves no entry for a.bin, while two non-zero lines
        /// leave the later one.
        /// </summary>
        public static Dictionary<string, LRFileInfo> Parse(string str)
        {
            Dictionary<string, LRFileInfo> fileInfoDict = new Dictionary<string, LRFileInfo>();
            int index = 0;
            while (index < str.Length)
            {
                string binName = ReadString(str, ref index);
                // Missing trailing fields read as empty or 0. A version that is not a number also
                // reads as 0 and is therefore handled as a removal.
                int version = ReadInt(str, ref index);
                int size = ReadInt(str, ref index);
                string md5 = ReadString(str, ref index);
                string url = ReadString(str, ref index);
                int subpackFlag = ReadInt(str, ref index);
                // Extra fields beyond the six, and the line break, are skipped here, so the next
                // pass starts on a new line.
                Read2LineEnd(str, ref index);
                if (version == 0)
                {
                    if (fileInfoDict.ContainsKey(binName))
                    {
                        fileInfoDict.Remove(binName);
                    }
                    continue;
                }
                // Lines with an empty name, such as a line that begins with a tab character, are
                // ignored.
                if (!string.IsNullOrEmpty(binName))
                {
                    LRFileInfo info = new LRFileInfo(binName, version, size, md5, url, subpackFlag);
                    fileInfoDict[binName] = info;
                }
            }
            return fileInfoDict;
        }

        /// <summary>
        /// Writes the whole dictionary in the append layout, one line per entry, in the
        /// dictionary's enumeration order; no deletion lines are produced.
        /// </summary>
        public static void Write(Dictionary<string, LRFileInfo> fileInfoDict, string filePath)
        {
            FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate);
            StringBuilder sb = new StringBuilder();
            // OpenOrCreate does not shorten an existing file, so it is truncated here to avoid old
            // bytes remaining past the new end.
            fileStream.SetLength(0);
            foreach (var item in fileInfoDict)
            {
                LRFileInfo fileInfo = item.Value;
                sb.Length = 0;
                sb.Append(fileInfo.name);
                sb.Append('\t');
                sb.Append(fileInfo.version);
                sb.Append('\t');
                sb.Append(fileInfo.size);
                sb.Append('\t');
                sb.Append(fileInfo.md5);
                sb.Append('\t');
                sb.Append(fileInfo.url);
                sb.Append('\t');
                sb.Append(fileInfo.subpackFlag);
                sb.Append('\n');
                byte[] data = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
                fileStream.Write(data, 0, data.Length);
            }
            fileStream.Close();
        }
        /// <summary>
        /// Reads one field. It skips a single leading tab, then reads up to the next tab, '\r' or
        /// '\n' without consuming it. The following call therefore skips that tab itself.
        /// </summary>
        static string ReadString(string str, ref int index)
        {
            if (index >= str.Length)
            {
                return string.Empty;
            }
            if (index < str.Length)
            {
                if (str[index] == '\t')
                {
                    index++;
                }
            }

            if (index >= str.Length)
            {
                return string.Empty;
            }
            int start = index;
            int end = index;
            // At a line break the loop stops at once. For example, on "x\t5\n" the size, md5, url
            // and flag fields all come back empty, and the index stays on the '\n'.
            while (end < str.Length && str[end] != '\t' && str[end] != '\r' && str[end] != '\n')
            {
                end++;
            }
            index = end;
            // An empty field between two tabs, as in "a\t\t5", gives an empty string and leaves
            // the index on the second tab, so the next read gets "5".
            if (start == end)
            {
                return string.Empty;
            }
            return str.Substring(start, end - start);
        }
        static int ReadInt(string str, ref int index)
        {
            string s = ReadString(str, ref index);
            if (string.IsNullOrEmpty(s))
            {
                // An empty field gives 0. int.TryParse also sets value to 0 when the text is not a
                // number.
                return 0;
            }
            int value = 0;
            int.TryParse(s, out value);
            return value;
        }
        /// <summary>
        /// Consumes the rest of the current line, then every consecutive '\r' and '\n', so CRLF
        /// endings and blank lines are both skipped.
        /// </summary>
        static void Read2LineEnd(string str, ref int index)
        {
            if (index >= str.Length)
            {
                return;
            }
            while (index < str.Length && str[index] != '\r' && str[index] != '\n')
            {
                index++;
            }
            while (index < str.Length && (str[index] == '\r' || str[index] == '\n'))
            {
                index++;
            }
        }
    }
    /// <summary>
    /// file loger
    /// </summary>
    public class FileLogger
    {
        string m_FilePath;
        FileStream m_FileStream;
        StreamWriter m_StreamWriter;
        List<string> m_CacheLogList = new List<string>();
        /// <summary>
        /// Number of cached lines that triggers a write; PushLog flushes when the cache reaches
        /// this count.
        /// </summary>
        int m_MaxFlushCount = 20;
        public int maxFlushCount {
            get { return m_MaxFlushCount; }
            set { m_MaxFlushCount = value; }
        }
        public string filePath {
            get {
                return m_FilePath;
            }
        }

        public FileLogger(string logFilePath,bool append=false)
        {
            m_FilePath = logFilePath;
            if(File.Exists(logFilePath))
            {
                System.IO.FileInfo info = new FileInfo(logFilePath);
                // A leftover log larger than 20 MB (20,971,520 bytes) is deleted before opening,
                // so appending starts from an empty file.
                if(info.Length>1024*1024*20)
                {
                    System.IO.File.Delete(logFilePath);
                }
            }
            try
            {
                m_FileStream = File.Open(m_FilePath, FileMode.OpenOrCreate);
                // Without append, the existing content is discarded by truncating to length 0.
                if(append)
                {
                    m_FileStream.Seek(0, SeekOrigin.End);
                }
                else
                {
                    m_FileStream.SetLength(0);
                }
                m_StreamWriter = new StreamWriter(m_FileStream);
            }
            catch(System.Exception )
            {
                Debugger.LogError(Com.HelperExtend.SafeFormat("Open UpdateLog Failed: {0}", logFilePath));
            }
        }

        public void Close()
        {
            if (m_StreamWriter != null)
            {
                m_StreamWriter.Close();
                m_StreamWriter = null;
            }
            if (m_FileStream != null)
            {
                m_FileStream.Close();
                m_FileStream = null;
            }
        }

        public void PushLog(string  log)
        {
            if (m_StreamWriter != null)
            {
                m_CacheLogList.Add(log);
            }
            // A line containing this text is still cached, but it never triggers a flush on its
            // own; it is written by the next flush.
            if (log.Contains ("The referenced script on this Behaviour"))
            {

            }
            else if (m_CacheLogList.Count >= m_MaxFlushCount)
            {
                Flush();
            }
        }
        /// <summary>
        /// Writes the cached lines in order and then clears the cache. Exceptions are swallowed, so
        /// a failed write does not reach the caller.
        /// </summary>
        public void Flush()
        {
            try
            {
                if (m_StreamWriter != null)
                {
                    for (int i = 0; i < m_CacheLogList.Count; i++)
                    {
                        m_StreamWriter.WriteLine(m_CacheLogList[i]);
                    }
                    m_CacheLogList.Clear();
                    m_StreamWriter.Flush();
                }
            }
            catch(System.Exception )
            {

            }
           
        }
        /// <summary>
        /// Writes out the cache, then copies the current log to a "-bak" file, replacing any
        /// earlier backup, and reopens the live log empty.
        /// </summary>
        public void BakAndReOpen()
        {
            Flush();
            Close();
            try
            {
                if (File.Exists(m_FilePath))
                {
                    File.Copy(m_FilePath, m_FilePath + "-bak", true);
                }

                m_FileStream = File.Open(m_FilePath, FileMode.OpenOrCreate);
                m_FileStream.SetLength(0);
                m_StreamWriter = new StreamWriter(m_FileStream);
            }
            catch(System.Exception )
            {
                Debugger.LogError(Com.HelperExtend.SafeFormat("Open UpdateLog Failed: {0}", m_FilePath));
            }
        }
    }
    internal struct ResInfo
    {
        /// <summary>
        /// Pairs a file entry with a Run&lt;bool&gt; callback; both are set only through the
        /// constructor.
        /// </summary>
        public LRFileInfo fileInfo;
        public Run<bool> callBack;
        public ResInfo(LRFileInfo cFileInfo, Run<bool> cCallBack) {
            fileInfo = cFileInfo;
            callBack = cCallBack;
        }
    }
    //比如下载的时候突然挂了，下次启动可以直接知道这个文件损坏了
    public class FileWriteState
    {
        /// <summary>
        /// The stream stays open from construction until Close. The file holds either the name
        /// being written or nothing.
        /// </summary>
        FileStream m_FileStream;
        System.String m_FilePath=string.Empty;
        System.String m_FileName = string.Empty;
        public string writingFileName
        {
            get {
                return m_FileName;
            }
        }

        public FileWriteState(string filePath)
        {
            m_FilePath = filePath;
            try
            {
                m_FileStream = File.Open(m_FilePath, FileMode.OpenOrCreate);
            }
            catch(System.Exception e)
            {
                Debugger.LogException(e);
            }
            // Reads what the previous run left, so writingFileName reports a write that was begun
            // but never ended. It is null if the open failed.
            m_FileName = Read();
        }
        /// <summary>
        /// Records the name before the caller touches the file. A name still pending is only logged
        /// and then replaced.
        /// </summary>
        public void BeginWrite(string fileName)
        {
            if(!string.IsNullOrEmpty(m_FileName))
            {
                Debugger.LogError("Write file is not close when start new one, " + m_FileName);
            }
            m_FileName = fileName;
            Write(m_FileName);
        }
        /// <summary>
        /// Clears the state even when the name differs from the one recorded; the mismatch is only
        /// logged.
        /// </summary>
        public void EndWrite(string fileName)
        {
            if(m_FileName!= fileName)
            {
                Debugger.LogError("close file is not fit, " + m_FileName);
            }
            m_FileName = string.Empty;
            Write(m_FileName);
        }

        public void Close()
        {
            if(m_FileStream!=null)
            {
                m_FileStream.Close();
                m_FileStream = null;
            }
        }
        string Read()
        {
            if(m_FileStream==null)
            {
                return null;
            }
            // An empty file means no write was pending.
            if(m_FileStream.Length<=0)
            {
                return string.Empty;
            }
            m_FileStream.Seek(0,SeekOrigin.Begin);
            byte[] dataBytes = new byte[m_FileStream.Length];
            m_FileStream.Read(dataBytes, 0, dataBytes.Length);
            return System.Text.Encoding.UTF8.GetString(dataBytes);
           
        }

        /// <summary>
        /// Truncates and rewrites the whole file and flushes, so the disk always holds the latest
        /// name or an empty file. It does nothing when the file could not be opened.
        /// </summary>
        void Write(string text)
        {
            if(m_FileStream==null)
            {
                return;
            }
            m_FileStream.SetLength(0);
            if (!string.IsNullOrEmpty(text))
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
                m_FileStream.Write(data, 0, data.Length);
            }
            m_FileStream.Flush();
        }

    }
}
