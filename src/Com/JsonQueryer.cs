/*
 * Wraps a JsonData value, which may be null, so lookups can be chained through the indexers and
 * each getter gives back a default instead of throwing. A failed child lookup still returns a
 * wrapper, around null, so the next step in a chain fails quietly inside its own catch. keys,
 * GetDataMap and the list getters share one lazily created ParamReader per instance. keys and
 * GetDataMap fill their results on the first call and return that same cached object afterwards.
 */
using System.Collections.Generic;
using System;
using LitJson;

//这是可引用性的Json使用工具类
namespace Com
{
    public class JsonQueryer
    {
        /// <summary>
        /// May be null: GetChild wraps null on failure, and Count, keys and GetDataMap all allow
        /// for it.
        /// </summary>
        JsonData m_Data; // json对象数据
        /// <summary>
        /// Created on first use by keys, GetListInt, GetListString or GetDataMap; never created in
        /// the constructor.
        /// </summary>
        ParamReader m_ParaReader;
        /// <summary>
        /// For example q["a"]["b"][0]: if "a" is missing, the next two steps wrap null and the
        /// getters at the end return their defaults.
        /// </summary>
        public JsonQueryer this[string name]
        {
            get { return GetChild(name); }
        }
        public JsonQueryer this[int index]
        {
            get { return GetChild(index); }
        }

        /// <summary>
        /// Filled once by GetDataMap and returned as-is on later calls; it is not rebuilt if the
        /// data changes.
        /// </summary>
        private Dictionary<string, string> m_DataMap;
        public JsonQueryer(JsonData data)
        {
            m_Data = data;
        }

        private List<string> m_Keys = null;
        /// <summary>
        /// For each item, the item's string form is read through the reader, and the first
        /// character of the first field it yields is dropped to give the key. The list is built
        /// once and then returned as cached; it is null while m_Data is null.
        /// </summary>
        public List<string> keys()
        {
            if (m_Data == null) return null;

            if (m_Keys == null)
            {
                if (m_ParaReader == null)
                {
                    m_ParaReader = new ParamReader();
                }

                m_Keys = new List<string>();
                foreach (var item in m_Data)
                {
                    m_ParaReader.SetStr(item.ToString(), (char)0);
                    m_Keys.Add(m_ParaReader.ReadString().Substring(1));
                }
            }

            return m_Keys;
        }


        public static implicit operator JsonQueryer(JsonData data)
        {
            return new JsonQueryer(data);
        }

        //获取一个json对象
        public JsonQueryer GetChild(string name)
        {
            try
            {
                // A null m_Data, a missing name or a non-object value throws here and yields the
                // null-wrapping queryer below.
                return new JsonQueryer(m_Data[name]);
            }
            catch (Exception)
            {
            }
            return new JsonQueryer(null);
        }
        //获取一个json对象
        public JsonQueryer GetChild(int index)
        {
            try
            {
                return new JsonQueryer(m_Data[index]);
            }
            catch (Exception)
            {
            }
            return new JsonQueryer(null);
        }

        //获取字符串
        public string GetString(int index, string defaultValue = "")
        {
            try
            {
                // Only string-typed elements are returned; an element of any other type, or an
                // index out of range, gives defaultValue.
                if (m_Data[index].IsString)
                {
                    return (string)m_Data[index];
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        //获取Int
        public int GetInt(int index, int defaultValue = 0)
        {
            try
            {
                if (m_Data[index].IsInt)
                {
                    return (int)m_Data[index];
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        //获取 数据的数量
        public int Count
        {
            // Returns 0 for a null wrapper, and for a value whose Count throws.
            get
            {
                try
                {
                    return m_Data.Count;
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        public JsonData Data { get { return m_Data; } }

        //获取字符串
        public string GetString(string name, string defaultValue = "")
        {
            try
            {
                // Unlike the index overload, there is no IsString check: the cast itself decides,
                // and its failure returns defaultValue.
                return (string)m_Data[name];
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        //获取bool
        public bool GetBool(string name)
        {
            // If the bool cast fails, the value is read as an int instead: {"f":2} gives true and
            // {"f":0} gives false, while a string value makes GetInt return 0 and so gives false.
            try
            {
                return (bool)m_Data[name];
            }
            catch (Exception)
            {
                try
                {
                    int result = GetInt(name, 0);
                    return result != 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        //获取Int
        public int GetInt(string name, int defaultValue = 0)
        {
            try
            {
                // Only int-typed values pass, so a long or a number with a decimal point returns
                // defaultValue.
                if (m_Data[name].IsInt)
                {
                    return (int)m_Data[name];
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        //获取 Float
        public float GetFloat(string name, float defaultValue = 0)
        {
            try
            {
                return (float)(double)m_Data[name];
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        //获取Long
        public long GetLong(string name, long defaultValue = 0)
        {
            try
            {
                // Int values are widened; any other value goes through the long cast, and its
                // failure returns defaultValue.
                return m_Data[name].IsInt ? (int)m_Data[name] : (long)m_Data[name];
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }

        //获取一个json对象
        public LitJson.JsonData QueryJsonData(string name)
        {
            try
            {
                // Returns "" on failure, which LitJson turns into a string-typed JsonData, so the
                // result is never null.
                LitJson.JsonData data = m_Data[name];
                if (data != null)
                {
                    return data;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
        //获取一个json对象
        public LitJson.JsonData QueryJsonData(int index)
        {
            try
            {
                LitJson.JsonData data = m_Data[index];
                if (data != null)
                {
                    return data;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        //获取1,2,3,4
        public void GetListInt(string name, List<int> result)
        {
            if (result == null) return;
            // This cast sits outside any try, so a missing or non-string field throws to the
            // caller before result is cleared.
            string srcData = (string)m_Data[name];
            result.Clear();
            if (m_ParaReader == null)
            {
                m_ParaReader = new ParamReader();
            }
            m_ParaReader.SetStr(srcData, (char)0);
            while (m_ParaReader.HasData())
            {
                result.Add(m_ParaReader.ReadInt());
            }
        }

        public void GetListString(string name, List<string> result)
        {
            if (result == null) return;
            // Same flow as GetListInt: a missing or non-string field throws here and result keeps
            // its old contents.
            var srcData = (string)m_Data[name];
            result.Clear();
            if (m_ParaReader == null)
            {
                m_ParaReader = new ParamReader();
            }
            m_ParaReader.SetStr(srcData, (char)0);
            while (m_ParaReader.HasData())
            {
                result.Add(m_ParaReader.ReadString());
            }
        }

        public DateTime GetDateTime(string name, DateTime defaultTime)
        {
            // A missing or non-string field gives "", which Convert.ToDateTime rejects, so the
            // catch returns defaultTime; parsing follows the current culture.
            var time = GetString(name, "");
            try
            {
                return Convert.ToDateTime(time);
            }
            catch (Exception)
            {
                return defaultTime;
            }
        }

        /// <summary>
        /// 把Json对象中的 列表 转换为字典
        /// </summary>
        /// <returns>The data map.</returns>
        public Dictionary<string, string> GetDataMap()
        {
            // For each item, the first field of its string form without its first character
            // becomes the key, and the next field without its last character becomes the value. A
            // repeated key keeps the last value. The map is built once and returns null while
            // m_Data is null.
            if (m_Data == null) return null;
            if (m_DataMap == null)
            {
                if (m_ParaReader == null)
                {
                    m_ParaReader = new ParamReader();
                }

                m_DataMap = new Dictionary<string, string>();
                foreach (var item in m_Data)
                {
                    m_ParaReader.SetStr(item.ToString(), (char)0);
                    var key = m_ParaReader.ReadString().Substring(1);
                    var value = m_ParaReader.ReadString();
                    value = value.Substring(0, value.Length - 1);
                    m_DataMap[key] = value;
                }
            }

            return m_DataMap;
        }




    }
}
