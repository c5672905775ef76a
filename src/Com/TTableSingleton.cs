using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;
using System.Text;

namespace Com
{
    /// <summary>
    ///  teletable的基础类，实现内部主要功能
    /// </summary>
    public class TTableSingleton<T1, T2> : ISingleton where T1 : TTableSingleton<T1, T2>, new() where T2 : ITDTableBase, new() // 逻辑表的单例
    {
        protected string m_tableName = "";
        /// <summary>
        /// 如果手动调用readall需要设置为true
        /// </summary>
        protected bool m_IsReadAllData = false;
        /// <summary>
        /// 具有唯一ID的型表datarecord的key为int类型,如果为非唯一id的表,并且key是string类型,需要将为值为false
        /// </summary>
        protected bool m_KeyIsInt = true;
        //缓存的数据索引，通过lazaryLoad接口来触发
        protected Dictionary<string, T2> m_DataCache = new Dictionary<string, T2>();

        //主表中的全部数据结构
        private List<T2> m_DataList = new List<T2>();
        //缓存的数据索引
        protected Dictionary<int, int> m_IndexCache = new Dictionary<int, int>();
        /// <summary>
        /// 单例模式
        /// </summary>
        private static T1 m_Instance;
        public static T1 S
        {
            get
            {
                if (null == m_Instance)
                {
                    m_Instance = new T1();
                    m_Instance.OnSingletonTableInit();
                    m_Instance.m_MetaData = new TDTableMetaData(
                        m_Instance.PreParse,
                        m_Instance.Parse,
                        m_Instance.PostParse,
                        m_Instance.m_tableName,
                        m_Instance.DelayLoadParse);
                }
                return m_Instance;
            }
        }

        #region interface
        protected virtual void OnSingletonTableInit()
        {

        }
        /// <summary>
        /// 解析完table的时候会调用这个接口
        /// </summary>
        /// <param name="key"></param>
        protected virtual void CompleteRowHead(int key)
        {

        }
        protected virtual void CompleteRowHead(string key)
        {

        }
        /// <summary>
        /// 解析完table的属性变量的时候会调用这个接口
        /// </summary>
        /// <param name="tdData"></param>
        protected virtual void CompleteRowAdd(T2 tdData)
        {

        }
        /// <summary>
        /// 在完成所有的逻辑表的的解析时候会调用这个接口
        /// </summary>
        protected virtual void CompleteExtend()
        {

        }
        /// <summary>
        /// 在执行Preparse的时候会调用这个接口
        /// </summary>
        protected virtual void ClearExtend()
        {

        }
        #endregion
        #region table资源管理
        private bool m_Loaded = false;
        private byte[] m_CacheFileData;
        private IDataStreamReader _m_DataR;
        protected IDataStreamReader m_DataR
        {
            get
            {
                if (!m_Loaded)
                {
                    if (m_CacheFileData != null)
                    {
                        DelayParse(m_CacheFileData, this.m_FilePath);
                    }
                }
                return _m_DataR;
            }
            set
            {
                _m_DataR = value;
            }
        }
        /// <summary>
        /// 用于缓存字段信息,以应对同一个txt被多种不同行结构读取时数据行列缺失问题
        /// </summary>
        private int[] m_FieldIndex;
        #endregion
        /// <summary>
        /// 元数据信息，包含了处理逻辑主调的接口
        /// </summary>
        private TDTableMetaData m_MetaData;

        public TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        private int m_RowCount;
        public void PreParse()
        {
            ClearExtend();

            if (_m_DataR != null)
            {
                _m_DataR.Dispose();
                _m_DataR = null;
            }
            m_Loaded = false;
        }

        public void Parse(byte[] fileData, string filePath)
        {
            m_DataCache.Clear();
            m_DataList.Clear();
            m_IndexCache.Clear();
            // The last looked-up row belongs to the old data.
            m_CachedKey = null;
            m_CachedData = default(T2);

            if (_m_DataR != null)
            {
                _m_DataR.Dispose();
                _m_DataR = null;
            }

            this.m_CacheFileData = fileData;
            this.m_FilePath = filePath;
            m_Loaded = false;
        }

        public void PostParse()
        {

        }
        /// <summary>
        /// 如果希望代码中的表格，能够在编辑器模式下更改。需要添加此接口用于框架内部接管管理
        /// </summary>
        public void DelayLoadParse()
        {
            if (m_DataR == null)
            {
#if UNITY_EDITOR
                return;
#endif
            }
            else
            {

            }
        }


        public void DelayParse(byte[] fileData, string filePath)
        {
            try
            {
                m_Loaded = true;

                _m_DataR = TableHelper.CreateDataStreamReader(fileData, filePath);

                T2 memberInstance = new T2();
                m_FieldIndex = _m_DataR.GetFieldIndex(memberInstance.GetFieldHeadIndex());

                m_RowCount = _m_DataR.GetRowCount();
                if (m_KeyIsInt)
                {
                    m_CachedKey = int.MinValue.ToString();
                }
                else
                {
                    m_CachedKey = null;
                }
                this.m_IsParsing = true;

                _m_DataR.CheckFieldMatch( memberInstance.GetFieldHeadIndex() ,m_tableName );

                for (int i = 0; i < m_RowCount; ++i)
                {
                    _m_DataR.ParseDataRowHead();
                    int offset = 0;
                    //cache the strat index of  every record inorder to jump over the index of the maintiaon reade

                    if (m_KeyIsInt)
                    {
                        int key = _m_DataR.ReadInt();

                        offset = _m_DataR.GetCurRowDataOffset();

                        this.m_IndexCache[key] = offset;
                    }
                    else
                    {
                        string key = _m_DataR.ReadString();

                        offset = _m_DataR.GetCurRowDataOffset();

                        var hashCode = TableStringDB.GenHashCode(key);

                        this.m_IndexCache[hashCode] = offset;
                    }
                    _m_DataR.BeginDataRow(offset);

                    _m_DataR.SkipToNextDataRow();
                }
                if (m_IsReadAllData)
                {
                    ReadAllData();
                }
                this.m_IsParsing = false;
                ExcuteReadCallBack();
                Debugger.LogDebug("Parse Success table name is:" + m_tableName);
            }
            catch (System.Exception ex)
            {
                // Rows indexed before the failure stay readable.
                this.m_IsParsing = false;
                Debug.LogError(string.Format("DelayParse error table name is {0} and error info is {1}", m_tableName, ex.Message));
            }

        }
        #region data access

        public int count
        {
            get
            {
                if ( m_DataR == null )
                {
#if UNITY_EDITOR
                    return 0;
#endif
                }
                if (this.m_IsParsing)
                {
                    Debugger.Assert(false, "Can not read table while parsing.");
                    return 0;
                }
                else if (!m_IsReadAllData)
                {
                    Debugger.Assert(false, "Can not access count when not read all data");
                    return 0;
                }
                else
                {
                    return this.m_DataList.Count;
                }
            }
        }

        List<T2> m_NullDataList = new List<T2>();

        public List<T2> dataList
        {
            get
            {
                if ( m_DataR == null )
                {
#if UNITY_EDITOR
                    return null;
#endif
                }
                if (this.m_IsParsing)
                {
                    Debugger.Assert(false, "Can not read table while parsing.");
                    return m_NullDataList;
                }
                else if (!m_IsReadAllData)
                {
                    Debugger.Assert(false, "Can not access dataList when not read all data");
                    return m_NullDataList;
                }
                else
                {
                    return this.m_DataList;
                }
            }
        }


        public T2 GetData(int key)
        {
            return GetData(key.ToString(), TableConfig.showErrorTips);
        }

        public T2 GetData(string key)
        {
            return GetData(key, TableConfig.showErrorTips);
        }

        public T2 GetData(int key, bool showErrorTips)
        {
            return GetData(key.ToString(), showErrorTips);
        }

        private string m_CachedKey = null;

        public T2 GetData(string key, bool showErrorTips)
        {
            if (key == null)
            {
                return default(T2);
            }
            if (this.m_IsParsing)
            {
                Debugger.Assert(false, "Can not read table while parsing.");
                return default(T2);
            }

            if (m_CachedKey == key)
            {
                // 无须处理showErrorTips为false不显示情况
                return m_CachedData;
            }
            if ( m_DataR == null )
            {
#if UNITY_EDITOR
                return default(T2);
#endif
            }
            // 是否已经缓存
            T2 result = default(T2);
            if (m_DataCache.TryGetValue(key, out result))
            {
                m_CachedKey = key;
                m_CachedData = result;
                return result;
            }

            int hashCode = 0;
            if (m_KeyIsInt)
            {
                hashCode = key.ToInt();
            }
            else
            {
                hashCode = TableStringDB.GetHashCode(key);
            }

            // 是否在索引列表有对应项
            if (m_IndexCache.ContainsKey(hashCode))
            {
                if ( m_DataR == null )
                {
                    return default(T2);
                }
                this.m_DataR.BeginDataRow(m_IndexCache[hashCode]);

                result = new T2();
                // 创建一个新的行，并加入到缓存
                result.ReadRow(this.m_DataR, m_FieldIndex);
                OnAddRow(result);
                result.Reset();

                CompleteRowAdd(result);

                m_CachedKey = result.OnlyId();
                m_CachedData = result;
                return result.OnlyId() == key ? result : default(T2);
            }

            if (showErrorTips)
            {
                Debugger.LogWarningF("Can't find key {0} in {1}", key, this.m_tableName);
            }
            return default(T2);
        }

        public string Dump()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < this.m_DataList.Count; ++i)
            {
                sb.Append(this.m_DataList[i].ToString());
                sb.Append("\n");
            }

            return sb.ToString();
        }

        T2 m_CachedData;
        protected bool m_IsParsing;
        #endregion

        #region private Method

        string m_FilePath;
        /// <summary>
        /// 完成表格数据初始化后调用
        /// </summary>
        private void ExcuteReadCallBack()
        {
            if ( m_DataR != null )
            {
                foreach ( KeyValuePair<int, int> record in m_IndexCache )
                {
                    this.m_DataR.BeginDataRow( record.Value );
                    if ( this.m_KeyIsInt )
                        CompleteRowHead( record.Key );
                    else
                        CompleteRowHead( TableStringDB.GetStr( record.Key) );
                }
            }

            for (int i = 0; i < m_DataList.Count; i++)
            {
                T2 tdData = m_DataList[i];
                tdData.Reset();
                CompleteRowAdd(tdData);
            }

            //触发完成接收数据接口
            CompleteExtend();
        }

        /// <summary>
        ///  解析一行表格的数据后调用
        /// </summary>
        /// <param name="memberInstance"></param>
        private void OnAddRow(T2 memberInstance)
        {
            string key = memberInstance.OnlyId();

            if (m_DataCache.ContainsKey(key))
            {
                Debugger.LogErrorF("Invaild,  {0} Id already exists {1}", m_tableName, key);
                return;
            }
            m_DataCache.Add(key, memberInstance);

            //logic table read all data vs event table read just one record data 

            m_DataList.Add(memberInstance);
        }

        // 读取所有数据行，正式开发阶段，可以直接由预处理工具收集数据生成表格，避免动态加载
        private void ReadAllData()
        {
            if ( _m_DataR == null )
            {
                return;
            }
            foreach (KeyValuePair<int, int> record in m_IndexCache)
            {
                this._m_DataR.BeginDataRow(record.Value);
                T2 memberInstance = new T2();
                memberInstance.ReadRow(this._m_DataR, m_FieldIndex);
                OnAddRow(memberInstance);
            }
            //cleanup
            _m_DataR.Dispose();
            _m_DataR = null;
        }

        #endregion
    }
}
