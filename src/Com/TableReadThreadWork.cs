using System;
using System.Collections.Generic;
using System.Threading;
using FireEngine;

namespace Com
{
    /// <summary>
    /// Reads tables on a worker thread: each job hands the table's bytes (TableMgr
    /// GetTableByteData) to its onParse, in the order the jobs were added. Done when every job ran
    /// or Stop was asked for.
    /// </summary>
    public class TableReadThreadWork
    {
        private struct Job
        {
            public string tableName;
            public DTableOnParse onParse;
        }

        private IKernel m_Kernel;
        private bool m_NeedAllLoad;
        private List<Job> m_Jobs = new List<Job>();
        private Thread m_Thread;
        private volatile bool m_StopRequested;
        private volatile bool m_IsDone;
        private int m_FinishedCount;

        /// <summary>
        /// needAllLoad: every table of the phase must load, so a table without bytes is an error
        /// rather than a warning.
        /// </summary>
        public TableReadThreadWork(IKernel kernel, bool needAllLoad)
        {
            m_Kernel = kernel;
            m_NeedAllLoad = needAllLoad;
        }

        /// <summary>
        /// The worker logs its progress after each table.
        /// </summary>
        public bool NeedSetLoadingProgress { get; set; }

        public bool isDone { get { return m_IsDone; } }
        public int finishedCount { get { return Volatile.Read(ref m_FinishedCount); } }
        public int readMaxCount { get { return m_Jobs.Count; } }

        public void AddJob(string tableName, DTableOnParse onParse)
        {
            m_Jobs.Add(new Job { tableName = tableName, onParse = onParse });
        }

        public void Start()
        {
            m_Thread = new Thread(Work);
            m_Thread.IsBackground = true;
            m_Thread.Name = "TableReadThreadWork";
            m_Thread.Start();
        }

        /// <summary>
        /// Asks the worker to stop after the table it is on; isDone turns true when it has.
        /// </summary>
        public void Stop()
        {
            m_StopRequested = true;
            if (m_Thread == null)
            {
                m_IsDone = true;
            }
        }

        private void Work()
        {
            var tableMgr = m_Kernel.GetModule<TableMgr>();
            for (int i = 0; i < m_Jobs.Count && !m_StopRequested; i++)
            {
                var job = m_Jobs[i];
                try
                {
                    byte[] data = tableMgr.GetTableByteData(job.tableName);
                    if (data == null)
                    {
                        if (m_NeedAllLoad)
                            Debugger.LogErrorF("[TableReadThreadWork]table {0} has no data", job.tableName);
                        else
                            Debugger.LogWarningF("[TableReadThreadWork]table {0} has no data", job.tableName);
                    }
                    else if (job.onParse != null)
                    {
                        job.onParse(data, job.tableName);
                    }
                }
                catch (Exception e)
                {
                    Debugger.LogException(e);
                }
                Interlocked.Increment(ref m_FinishedCount);
                if (NeedSetLoadingProgress)
                {
                    Debugger.LogInfoF("[TableReadThreadWork]loaded {0}/{1}", finishedCount, m_Jobs.Count);
                }
            }
            m_IsDone = true;
        }
    }
}
