/*
 * Drives the loading of configuration tables in two coroutine phases and serves each table's raw
 * bytes by name. A pre-read runs onPreParse on the pre-load tables, lets a TableReadThreadWork run
 * one onParse job per table, then runs onPostParse and onDelayLoadParse on them. A delay-read does
 * the same for the delay-load tables plus any extend tables, reports progress, and drops all byte
 * ranges and buffers once reading ends. The m_IsLoading flag puts the phases in order: each phase
 * coroutine waits until it is false, sets it, and clears it at its end. StopRead halts the
 * coroutines at once but clears the flag only after the running work reports done.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FireEngine;

namespace Com
{
    public class TableMgr : TLogicModule<TableMgr>
    {

        // 要读的数据放这
        private List<Byte[]> m_AllCfgDataContent = new List<byte[]>();
        /// <summary>
        /// Table name to its byte range inside one of the m_AllCfgDataContent buffers; dataIndex
        /// picks the buffer.
        /// </summary>
        private Dictionary<string, TableParseInfo> m_TableParseHash = new Dictionary<string, TableParseInfo>();

        // 项目共用扩展表[各平台差异]
        private Dictionary<string, TDUniversallyTable> m_ExtendTables = new Dictionary<string, TDUniversallyTable>();

        // 变量
        private float m_TableReadProgress;
        /// <summary>
        /// Set from the moment a phase coroutine passes its wait until that phase ends or a stop
        /// finishes. Phase coroutines spin on it, so a read requested during a stop starts only
        /// after the stop.
        /// </summary>
        private bool m_IsLoading;
        /// <summary>
        /// Set only during the delay-read's parse steps, up to the end of onPostParse for the
        /// extend tables; a stop clears it too.
        /// </summary>
        private bool m_IsLoadingBeforeLogin;
        /// <summary>
        /// The running phase's read work, null between phases; StopAllCoroutine stops it and waits
        /// for isDone before the loading flags are cleared.
        /// </summary>
        private TableReadThreadWork m_TableThreadWork;

        // 当前执行的协程
        private Coroutine m_ReadCoroutine;
        /// <summary>
        /// Reused by every onPreParse, onPostParse or onDelayLoadParse step, so StopRead can halt
        /// whichever step is running.
        /// </summary>
        private Coroutine m_ExecuteCoroutine;
        private Coroutine m_ReloadCoroutine;
        /// <summary>
        /// Set only while a stop is still waiting on the read work; StopAllCoroutine clears it when
        /// it ends.
        /// </summary>
        private Coroutine m_StopCoroutine;

        // 暂停
        public bool pasuse = false;
        // 表加载数量
        public int Load_table_cout = 30;

        //载入进度
        public float tableReadProgress => m_TableReadProgress;
        /// <summary>
        /// Returns the live list, not a copy, so buffers added by callers are the ones
        /// GetTableByteData reads, at position dataIndex.
        /// </summary>
        public List<byte[]> allCfgDataContent => m_AllCfgDataContent;
        public bool isLoading => m_IsLoading;
        public bool isLoadingBeforeLogin => m_IsLoadingBeforeLogin;

        // 项目扩展表
        public delegate List<string> GetExtendTableListFunc();
        

        #region Public Method
        /// <summary>
        /// A running load is stopped first; the new coroutine then waits in its loop until that
        /// stop has finished and m_IsLoading is false.
        /// </summary>
        public void PreRead()
        {
            if (m_IsLoading)
            {
                StopRead();
            }
            m_ReadCoroutine = m_Kernel.StartCoroutineGlobal(PreReadCoroutine());
        }

        /// <summary>
        /// Same stop-then-start order as PreRead, for the delay-read phase.
        /// </summary>
        public void DelayRead()
        {
            if (m_IsLoading)
            {
                StopRead();
            }
            m_ReadCoroutine = m_Kernel.StartCoroutineGlobal(DelayReadCoroutine());
        }

        /// <summary>
        /// Does nothing when no phase is loading. The phase coroutines end at once, but the read
        /// work is stopped by StopAllCoroutine, which may take several frames; until it ends
        /// m_IsLoading stays true.
        /// </summary>
        public void StopRead()
        {
            if (m_IsLoading == false)
                return;

            if (m_ReadCoroutine != null)
            {
                m_Kernel.StopCoroutineGlobal(m_ReadCoroutine);
                m_ReadCoroutine = null;
            }

            if (m_ExecuteCoroutine != null)
            {
                m_Kernel.StopCoroutineGlobal(m_ExecuteCoroutine);
                m_ExecuteCoroutine = null;
            }
            if (m_ReloadCoroutine != null)
            {
                m_Kernel.StopCoroutineGlobal(m_ReloadCoroutine);
                m_ReloadCoroutine = null;
            }

            // A stop is already under way. Starting a second one would lose the first one's
            // handle; the phase coroutines started since are stopped above.
            if (m_StopCoroutine != null)
                return;

            Coroutine stopCoroutine = m_Kernel.StartCoroutineGlobal(StopAllCoroutine());
            // A stop that ended at once has already cleared the handle, so it is kept only while
            // the stop is still under way.
            if (m_IsLoading)
                m_StopCoroutine = stopCoroutine;
        }

        /// <summary>
        /// Stops any running load, then runs a pre-read followed by a delay-read. Both phases run
        /// inside ReloadAllCoroutine, so stopping it stops the whole reload.
        /// </summary>
        public void Reload()
        {
            if (m_IsLoading)
            {
                StopRead();
            }
            m_ReloadCoroutine = m_Kernel.StartCoroutineGlobal(ReloadAllCoroutine());
        }

        /// <summary>
        /// Returns null for any name not registered by the last delay-read.
        /// </summary>
        public TDUniversallyTable FindExtendTable(string tableName)
        {
            TDUniversallyTable ret;
            if (m_ExtendTables.TryGetValue(tableName, out ret))
                return ret;
            return null;
        }

        /// <summary>
        /// Afterwards GetTableByteData returns null for every name until ranges and buffers are
        /// added again. The delay-read calls this after its read work and before onPostParse.
        /// </summary>
        public void ClearTableParseInfo()
        {
            if (m_TableParseHash != null)
                m_TableParseHash.Clear();

            if (m_AllCfgDataContent != null)
            {
                for (int i = 0; i < m_AllCfgDataContent.Count; ++i)
                    m_AllCfgDataContent[i] = null;
                m_AllCfgDataContent.Clear();
            }
        }

        /// <summary>
        /// For a name already present only the range changes and the first dataIndex is kept.
        /// Because TableParseInfo is a class, changing the fetched entry changes the stored one.
        /// </summary>
        public void AddTableParseInfo(string tableName, int startIndex, int endIndex, int dataIndex)
        {
            TableParseInfo info;
            if (!m_TableParseHash.TryGetValue(tableName, out info))
            {
                info = new TableParseInfo();
                info.startIndex = startIndex;
                info.endIndex = endIndex;
                info.dataIndex = dataIndex;
                m_TableParseHash.Add(tableName, info);
            }
            else
            {
                info.startIndex = startIndex;
                info.endIndex = endIndex;
            }
        }
        /// <summary>
        /// 初始化索引和哈希表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public void SetTableParseRange(string tableName, out int startIndex, out int endIndex)
        {
            // Only reads the stored range. A null or unregistered name yields 0 and 0, the same as
            // a range registered at 0; HaveTableParseInfo tells the two apart.
            if (tableName == null)
            {
                startIndex = 0;
                endIndex = 0;
            }
            else
            {
                TableParseInfo info;
                if (!m_TableParseHash.TryGetValue(tableName, out info))
                {
                    startIndex = 0;
                    endIndex = 0;
                }
                else
                {
                    startIndex = info.startIndex;
                    endIndex = info.endIndex;
                }
            }
        }

        public bool HaveTableParseInfo(string tableName)
        {
            // A null name throws ArgumentNullException from the Dictionary, and so does
            // GetTableByteData.
            return m_TableParseHash.ContainsKey(tableName);
        }

        /// <summary>
        /// endIndex is inclusive. Start 100 and end 149 copy 50 bytes. An unregistered name, or a
        /// range the copy fails on, returns null.
        /// </summary>
        public byte[] GetTableByteData(string tableName)
        {
            byte[] tableData = null;
            TableParseInfo info;
            if (m_TableParseHash.TryGetValue(tableName, out info))
            {
                int len = info.endIndex - info.startIndex + 1;
                tableData = new byte[len];

                // A dataIndex past the buffer list, a null buffer, or a range beyond the buffer's
                // end makes the copy throw; each is caught here.
                try
                {
                    // 从大数组中拿到小数据
                    Array.Copy(m_AllCfgDataContent[info.dataIndex], info.startIndex, tableData, 0, len);
                }
                catch (Exception)
                {
                    tableData = null;
                    // dataLen logs -1 when SafeGetData returns no buffer.
                    Debugger.LogErrorF("tester========GetTableByteData wrong! tableName:{0} startIndex:{1} copyLen:{2} dataIndex:{3} dataLen:{4}", tableName, info.startIndex, len, info.dataIndex,
                        HelperExtend.SafeGetData(m_AllCfgDataContent, info.dataIndex)?.Length ?? -1);
                }
            }
            return tableData;
        }

        /// <summary>
        /// dirPath is joined to the name by plain concatenation, so it needs a trailing separator:
        /// "out/" and "lang" give "out/lang.txt".
        /// </summary>
        public void Dump(string dirPath)
        {

            WriteFile(dirPath, TDLanguageTable.S.metaData.tableName, TDLanguageTable.S.Dump());

        }
        #endregion

        #region Private Method
        /// <summary>
        /// Runs the pre-load phase. The string cache is wiped before any table parses, so string
        /// codes from an earlier load no longer decode.
        /// </summary>
        private IEnumerator PreReadCoroutine()
        {
            Debugger.LogInfo("[Table Read]pre read start:" + DateTime.Now.ToString("HH-mm-ss (ffff)"));

            // 等所有流程完成
            while (m_IsLoading == true)
                yield return null;

            TableStringDB.CleanAll();

            m_IsLoading = true;
            Load_table_cout = 30;

            // onPreParse runs for all pre-load tables before the read work is built.
            yield return ExcuteOnPreParseCoroutine(TableConfig.preLoadTableArray,true);

            // needAllLoad and NeedSetLoadingProgress are both set for this phase only; the
            // pre-read never updates m_TableReadProgress itself.
            m_TableThreadWork = CreateTableReadJobs(TableConfig.preLoadTableArray,null,true);
            m_TableThreadWork.NeedSetLoadingProgress = true;
            m_TableThreadWork.Start();     
            // Checked once per frame; the coroutine resumes only when the work sets isDone.
            while (m_TableThreadWork.isDone == false)
                yield return null;
                
            // Each step runs as its own coroutine held in m_ExecuteCoroutine, so StopRead can halt
            // it in the middle of the phase.
            m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnPostParseCoroutine(TableConfig.preLoadTableArray));
            yield return m_ExecuteCoroutine;

            // Pre-load tables also get onDelayLoadParse in this phase.
            m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnLoadCoroutine(TableConfig.preLoadTableArray, true));
            yield return m_ExecuteCoroutine;

            m_TableThreadWork = null;
            m_IsLoading = false;

            Debugger.LogInfo("[Table Read]pre read end");
        }

        private IEnumerator DelayReadCoroutine()
        {
            Debugger.LogInfo("[Table Read]delay read start");

            // 等所有流程完成
            while (m_IsLoading == true)
                yield return null;

            m_IsLoading = true;
            m_IsLoadingBeforeLogin = true;

            // 项目主表扩展
            {
                // Extend tables are rebuilt on every delay-read. GetExtendTableList returns an
                // empty list, so none are registered and the extend arrays are empty.
                m_ExtendTables.Clear();

                List<string> extendTables = GetExtendTableList();

                TDTableMetaData[] extendTableMetaDatas = new TDTableMetaData[extendTables.Count];
                for (int i = 0; i < extendTables.Count; ++i)
                {
                    TDUniversallyTable table = new TDUniversallyTable(extendTables[i]);
                    // Keyed by the table's own tableName; a repeated name replaces the earlier
                    // table in the map, while both stay in the metadata array.
                    m_ExtendTables[table.tableName] = table;
                    extendTableMetaDatas[i] = table.metaData;
                }

                Load_table_cout = 1;
                // onPreParse runs for the delay tables, then for the extend tables, and both
                // finish before the read work starts.
                m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnPreParseCoroutine(TableConfig.delayLoadTableArray));
                yield return m_ExecuteCoroutine;

                m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnPreParseCoroutine(extendTableMetaDatas));
                yield return m_ExecuteCoroutine;

                // One work reads both arrays, the delay tables' jobs added first; needAllLoad
                // stays false.
                m_TableThreadWork = CreateTableReadJobs(TableConfig.delayLoadTableArray, extendTableMetaDatas);
                m_TableThreadWork.Start();
                // Progress is refreshed once per frame, for example 15 of 60 jobs done gives 0.25.
                while (m_TableThreadWork.isDone == false)
                {
                    m_TableReadProgress = GetThreadWorkProgress();
                    yield return null;
                }
                // The last share, since the loop above may not see the work's final count.
                m_TableReadProgress = GetThreadWorkProgress();

                // Ranges and buffers are dropped before onPostParse, so post-parse code cannot
                // fetch raw bytes through GetTableByteData.
                ClearTableParseInfo();

                m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnPostParseCoroutine(TableConfig.delayLoadTableArray));
                yield return m_ExecuteCoroutine;

                m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnPostParseCoroutine(extendTableMetaDatas));
                yield return m_ExecuteCoroutine;


                // table load all     
                m_IsLoadingBeforeLogin = false;
            }

            // The game tables run onDelayLoadParse after the before-login flag clears, so during
            // this step isLoadingBeforeLogin is false while isLoading is still true.
            m_ExecuteCoroutine = m_Kernel.StartCoroutineGlobal(ExcuteOnLoadCoroutine(TableConfig.delayLoadGameTableArray));
            yield return m_ExecuteCoroutine;

            // Only temp string entries go; hashes already moved into lists keep decoding.
            TableStringDB.CleanTemp();

            m_TableThreadWork = null;
            m_IsLoading = false;

            Debugger.LogInfo("[Table Read]delay read end");
        }

        /// <summary>
        /// Share of finished jobs. 15 of 60 gives 0.25; no jobs means the phase is complete.
        /// </summary>
        private float GetThreadWorkProgress()
        {
            int readMaxCount = m_TableThreadWork.readMaxCount;
            return readMaxCount == 0 ? 1.0f : m_TableThreadWork.finishedCount * 1.0f / readMaxCount;
        }

        /// <summary>
        /// Each phase is held in m_ReadCoroutine in turn, so StopRead stops the one that is
        /// running.
        /// </summary>
        private IEnumerator ReloadAllCoroutine()
        {
            Debugger.LogInfo("[Table Read]reload start");

            // 等所有流程完成
            while (m_IsLoading == true)
                yield return null;

            m_ReadCoroutine = m_Kernel.StartCoroutineGlobal(PreReadCoroutine());
            yield return m_ReadCoroutine;
       
            m_ReadCoroutine = m_Kernel.StartCoroutineGlobal(DelayReadCoroutine());
            yield return m_ReadCoroutine;

            Debugger.LogInfo("[Table Read]reload end");
        }

        /// <summary>
        /// Stops the work and waits each frame until it reports done, then clears the handle and
        /// both loading flags. With no work it reaches its end without yielding.
        /// </summary>
        private IEnumerator StopAllCoroutine()
        {
            Debugger.LogInfo("[Table Read]stop all start");

            if (m_TableThreadWork != null)
            {
                m_TableThreadWork.Stop();
                while (m_TableThreadWork.isDone == false)
                    yield return null;
                m_TableThreadWork = null;
            }

            m_StopCoroutine = null;
            m_IsLoading = false;
            m_IsLoadingBeforeLogin = false;

            Debugger.LogInfo("[Table Read]stop all end");

        }

        /// <summary>
        /// One job per table name with its onParse callback, jobs from A added before jobs from B;
        /// a null array adds nothing.
        /// </summary>
        private TableReadThreadWork CreateTableReadJobs(TDTableMetaData[] tableArrayA, TDTableMetaData[] tableArrayB = null, bool needAllLoad = false)
        {
            TableReadThreadWork work = new TableReadThreadWork(m_Kernel, needAllLoad);

            // A
            if (tableArrayA != null)
            {
                for (int i = 0; i < tableArrayA.Length; ++i)
                {
                    work.AddJob(tableArrayA[i].tableName, tableArrayA[i].onParse);
                }
            }

            // B
            if (tableArrayB != null)
            {
                for (int i = 0; i < tableArrayB.Length; ++i)
                {
                    work.AddJob(tableArrayB[i].tableName, tableArrayB[i].onParse);
                }
            }

            return work;
        }
        #endregion

        #region Dump
        private void WriteFile(string dirPath, string name, string content)
        {
            File.WriteAllText(dirPath + name + ".txt", content);
        }
        #endregion Dump

        #region for Test
        /// <summary>
        /// Calls every onPreParse in one frame, then yields once, so the caller resumes no earlier
        /// than the next frame.
        /// </summary>
        private IEnumerator ExcuteOnPreParseCoroutine(TDTableMetaData[] datas, bool NeedSetProgress = false)
        {
            Debugger.LogInfoF("[Table Read]onPreParse start {0} time is {1}", datas.Length, DateTime.Now.ToString("HH-mm-ss (ffff)"));

            for (int i = 0; i < datas.Length; ++i)
            {
                datas[i].onPreParse();
            }
            yield return null;

            Debugger.LogInfoF("[Table Read]onPreParse end {0}", datas.Length);
        }

        /// <summary>
        /// Calls every onPostParse in one frame, then yields once.
        /// </summary>
        private IEnumerator ExcuteOnPostParseCoroutine(TDTableMetaData[] datas)
        {
            Debugger.LogInfoF("[Table Read]onPostParse start {0}", datas.Length);

            for (int i = 0; i < datas.Length; ++i)
            {
                datas[i].onPostParse();
            }
            yield return null;
            Debugger.LogInfoF("[Table Read]onPostParse end {0}", datas.Length);
        }

        /// <summary>
        /// Calls onDelayLoadParse for each table in order; NeedSetProgress only picks the log line
        /// written after each call.
        /// </summary>
        private IEnumerator ExcuteOnLoadCoroutine(TDTableMetaData[] datas, bool NeedSetProgress = false)
        {
            Debugger.LogInfoF("[Table Read]onPostParse start {0}", datas.Length);

            for (int i = 0; i < datas.Length; ++i)
            {
                Debug.LogFormat("loaded Table {0} time is:{1}", datas[i].tableName, DateTime.Now.ToString("HH-mm-ss (ffff)"));
                datas[i].onDelayLoadParse();

                if (NeedSetProgress)
                {
                    Debug.LogFormat("loaded Table {0} time is:{1}", datas[i].tableName, DateTime.Now.ToString("HH-mm-ss (ffff)"));
                }
                else
                {
                    Debug.LogFormat("loaded Delay Table {0} time is:{1}", datas[i].tableName, DateTime.Now.ToString("HH-mm-ss (ffff)"));
                }
            }
            yield return null;
            Debugger.LogInfoF("[Table Read]onPostParse end {0}", datas.Length);
        }

        /// <summary>
        /// Runs every onPreParse in one call and logs the elapsed real time in seconds at error
        /// level.
        /// </summary>
        private void ExcuteOnPreParse(TDTableMetaData[] datas)
        {
            float startTime = Time.realtimeSinceStartup;
            for (int i = 0; i < datas.Length; ++i)
            {
                datas[i].onPreParse();
            }
            Debugger.LogError("ExcuteOnPreParse cost " + (Time.realtimeSinceStartup - startTime));
        }

        /// <summary>
        /// Same as ExcuteOnPreParse, for the onPostParse step.
        /// </summary>
        private void ExcuteOnPostParse(TDTableMetaData[] datas)
        {
            float startTime = Time.realtimeSinceStartup;
            for (int i = 0; i < datas.Length; ++i)
            {
                datas[i].onPostParse();
            }
            Debugger.LogError("ExcuteOnPostParse cost " + (Time.realtimeSinceStartup - startTime));
        }
        #endregion

        #region Extend Table
        /// <summary>
        /// Returns a new empty list.
        /// </summary>
        private List<string> GetExtendTableList()
        {
            return new List<string>();
        }

        /// <summary>
        /// A class, not a struct, so an entry fetched from m_TableParseHash can be changed in
        /// place.
        /// </summary>
        private class TableParseInfo
        {
            public int startIndex;
            public int endIndex;
            public int dataIndex;
        }
        #endregion Extend Table

    }
}
