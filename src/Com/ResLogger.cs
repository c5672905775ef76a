/*
 * Writes resource log lines to a file under the log folder and keeps a map of per-resource load
 * costs, both only while enable is set. S creates the single instance on first access. Its
 * constructor copies any previous log to a ".last" file, then opens the log for overwriting, and
 * swallows file errors, which leaves m_SW null and the writers inert.
 */
using System;
using System.Collections.Generic;
using FireEngine;
using System.IO;

namespace Com
{
    /// <summary>
    /// 资源Logger.
    /// </summary>
    public class ResLogger
    {
        /// <summary>
        /// 存储读取日志的文件流.
        /// </summary>
        private StreamWriter m_SW = null;
        /// <summary>
        /// 资源读取日志路径.
        /// </summary>
        private string m_LogPath = null;
        /// <summary>
        /// 资源消耗记录.
        /// </summary>
        private Dictionary<string, float> m_ResCostMap = null;
        /// <summary>
        /// 是否进行资源日志统计.
        /// </summary>
        public bool enable = false;

        private static ResLogger m_Instance;
        public static ResLogger S
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ResLogger();
                }
                return m_Instance;
            }
        }

        private ResLogger()
        {
            //获得日志文件路径
            m_LogPath = FilePath.persistentDataPath4Log + "ResLog.txt";
            //获得前一次的资源日志文件路径
            string lastLogPath = FilePath.persistentDataPath4Log + "ResLog.txt.last";
            // If the copy or the open fails, m_SW stays null and Add does nothing from then on,
            // until ReOpen succeeds.
            try
            {
                //日志文件存在.则将其拷贝成前一次的资源日志文件,并以覆盖的方式打开日志文件
                if (File.Exists(m_LogPath))
                {
                    File.Copy(m_LogPath, lastLogPath, true);
                }
                m_SW = new StreamWriter(m_LogPath);
            }
            catch (Exception)
            {
            }
        }

        public string logPath
        {
            get { return m_LogPath; }
        }

        /// <summary>
        /// 添加日志.
        /// </summary>
        public void Add(string log)
        {
            //只有当enable为true的时候才能打开这个日志
            if (enable == false)
            {
                return;
            }
            //如果文件流被关闭,则直接返回
            if (m_SW == null)
            {
                return;
            }
            m_SW.WriteLine(log);
            // Flushing after each line keeps the file up to date at the cost of a write per call.
            m_SW.Flush();
        }
        
        /// <summary>
        /// 获取加载资源的耗时字典.
        /// </summary>
        public Dictionary<string, float> GetResCostMap()
        {
            // Stays null until the first AddCost made while enabled.
            return m_ResCostMap;
        }

        public void AddCost(string fullPath, float costTime)
        {
            if (enable == false)
            {
                return;
            }
            if (m_ResCostMap == null)
            {
                m_ResCostMap = new Dictionary<string, float>();
            }
            // A repeated path overwrites the earlier cost instead of adding to it.
            m_ResCostMap[fullPath] = costTime;
        }

        public float GetCost(string fulllPath)
        {
            // A disabled logger, an empty map and an unknown path all read as 0.
            if (enable == false)
            {
                return 0;
            }
            if (m_ResCostMap == null)
            {
                return 0;
            }
            if (m_ResCostMap.ContainsKey(fulllPath))
            {
                return m_ResCostMap[fulllPath];
            }
            return 0;
        }

        /// <summary>
        /// 关闭并释放这个日志.
        /// </summary>
        public void Close()
        {
            // While disabled this does nothing, so a stream opened earlier stays open if enable
            // was cleared afterwards.
            if (enable == false)
            {
                return;
            }
            if (m_SW == null)
            {
                return;
            }
            m_SW.Flush();
            m_SW.Close();
            m_SW = null;
        }

        /// <summary>
        /// 重新打开这个日志.
        /// </summary>
        public void ReOpen()
        {
            if (enable == false)
            {
                return;
            }
            if (m_SW == null)
            {
                try
                {
                    // Reopens in append mode, so lines written before Close are kept.
                    m_SW = new StreamWriter(m_LogPath, true);
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
}
