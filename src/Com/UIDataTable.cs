/*
 * Keeps a static registry of UI descriptors, each indexed both by its UIID and by a name key,
 * where panel and assist descriptors turn their name into a path under Resources and inner pages
 * have no path. Add derives the name key from the enum member name for IDs below InnerPageBegin
 * and from the text after the last slash otherwise. It refuses a descriptor whose ID or key is
 * already taken, so the two maps stay in step, and Remove derives the same key to drop both
 * entries. InitUIDataTable has to run before lookups can find the panels it registers. Dump
 * reflects over each registered class for a static OnPrepareResource method and logs the IDs whose
 * resource list has more than one entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Com
{
    /// <summary>
    /// 具体的UI数据，不会拆分成资源、类以及运行时的作用，拆分到Instance等操作中，方便这里管理
    /// </summary>
    public class PanelUIData : UIData
    {
        public PanelUIData(UIID uiID, Type pType, string pName) : base(uiID, pType, pName) { }
        public PanelUIData(UIID uiID, Type pType, string pName, bool singleton, int cacheCount) : base(uiID, pType, pName, singleton, cacheCount) { }

        public override string fullPath
        {
            get
            {
                // For example, the name "LoginPanel/LoginPanel" gives
                // "Resources/PanelUI/LoginPanel/LoginPanel".
                return string.Format("Resources/PanelUI/{0}", m_Name);
            }
        }
    }

    public class AssistUIData : UIData
    {
        public AssistUIData(UIID uiID, Type pType, string pName) : base(uiID, pType, pName, false, -1) { }

        public override string fullPath
        {
            get
            {
                return string.Format("Resources/AssistUI/{0}", m_Name);
            }
        }
    }

    public class InnerPageData : PanelUIData
    {
        public InnerPageData(UIID uiID, Type pType, string pName) : base(uiID, pType, pName) { }

        public override string fullPath
        {
            get
            {
                // Inner pages are registered with no class type and carry only a name, so a caller
                // asking for a path gets an empty string and a warning.
                Debugger.LogWarning("[InnerPageData:fullPath]Inner page is abstract, has no resource path.");
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 注册、管理UIData
    /// </summary>
    public class UIDataTable
    {
        /// <summary>
        /// Both maps hold the same descriptors; only Add and Remove change them, and each touches
        /// both maps.
        /// </summary>
        private static Dictionary<UIID, UIData> m_UIDataMap = new Dictionary<UIID, UIData>();
        private static Dictionary<string, UIData> m_UINameDataMap = new Dictionary<string, UIData>();

        /// <summary>
        /// Last ID handed to an inner page; AddInnerPageData increments before use, so the first
        /// inner page gets InnerPageBegin + 1 and later ones count up from there.
        /// </summary>
        private static UIID m_AutoInnerPageID = UIID.InnerPageBegin;

        //预处理所有的资源  还有图集用的
        public static void Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in m_UIDataMap)
            {
                // Descriptors without a class type, such as inner pages, yield null here and are
                // skipped.
                List<string> prepareResList = GetPrepareResourceList(kv.Value.panelClassType);
                if (null != prepareResList && prepareResList.Count > 1)
                {
                    sb.AppendFormat("{0} {1}\n", kv.Key, prepareResList.Count);
                }
            }

            Debugger.LogDebug(sb.ToString());
        }

        public static void InitUIDataTable()
        {
            UIDataTable.AddPanelData(UIID.LoginPanel,           typeof(LoginPanel),         "LoginPanel/LoginPanel", true, 0);
        }

        public static void AddPanelData(UIID uiID, Type pType, string pName, bool singleton = true, int cacheCount = 0)
        {
            Add(new PanelUIData(uiID, pType, pName, singleton, cacheCount));
        }

        public static void AddInnerPageData(string pName)
        {
            m_AutoInnerPageID++;
            Add(new InnerPageData(m_AutoInnerPageID, null, pName));
        }

        public static void AddAssistData(UIID uiID, string pName, Type pType = null)
        {
            Add(new AssistUIData(uiID, pType, pName));
        }

        public static bool Remove(UIID uiID)
        {
            UIData data = null;
            if (!m_UIDataMap.TryGetValue(uiID, out data))
            {
                return false;
            }

            m_UIDataMap.Remove(uiID);
            // Same key rule as Add, so the name entry removed is the one Add stored for this
            // descriptor.
            string name = data.uiID < UIID.InnerPageBegin ? data.uiID.ToString() : GetShortName(data.name);
            m_UINameDataMap.Remove(name);
            return true;
        }

        public static void Add(UIData data)
        {
            if (null == data)
            {
                return;
            }

            if (m_UIDataMap.ContainsKey(data.uiID))
            {
                Debugger.LogWarning("[UIDataTable:Add]Already Add UIData:" + data.uiID);
                return;
            }

            // For IDs below InnerPageBegin the key is the enum member name, e.g. UIID.LoginPanel
            // gives "LoginPanel"; inner pages use the short name, e.g. "Shop/ItemPage" gives
            // "ItemPage", so two inner pages with the same last segment collide.
            string name = data.uiID < UIID.InnerPageBegin ? data.uiID.ToString() : GetShortName(data.name);
            // On a name clash neither map is updated, so a rejected descriptor cannot be reached
            // by ID either.
            if (m_UINameDataMap.ContainsKey(name))
            {
                Debugger.LogWarning("[UIDataTable:Add]ui name repeated:" + name);
            }
            else
            {
                m_UIDataMap.Add(data.uiID, data);
                m_UINameDataMap.Add(name, data);
            }
        }

        /// <summary>
        /// 游戏内使用该接口尽量避免，维度相对较高。
        /// </summary>
        public static UIData Get(UIID uiID)
        {
            UIData data = null;
            if (m_UIDataMap.TryGetValue(uiID, out data))
            {
                return data;
            }

            return null;
        }

        public static UIData GetByName(string name)
        {
            UIData data = null;
            if (m_UINameDataMap.TryGetValue(name, out data))
            {
                return data;
            }

            return null;
        }

        public static UIID PanelName2UIID(string name)
        {
            UIData data = GetByName(name);
            // An unknown name maps to UIID.NONE rather than throwing.
            return null == data ? UIID.NONE : data.uiID;
        }
        
        public static string GetFullPathByUIID(UIID uiID)
        {
            UIData data = Get(uiID);
            // Unknown IDs give an empty string, the same result an inner page returns, so an empty
            // path does not by itself tell the two cases apart.
            return null == data ? string.Empty : data.fullPath;
        }

        #region  tools
        private static string GetShortName(string panelName)
        {
            // For example, "A/B/C" gives "C"; a name with no slash comes back unchanged, and one
            // ending in a slash such as "A/" gives an empty string.
            int index = panelName.LastIndexOf('/');
            if (index >= 0)
            {
                return panelName.Substring(index + 1);
            }

            return panelName;
        }

        /// <returns>需要预处理的资源列表</returns>
        private static List<string> GetPrepareResourceList(Type uiType)
        {
            if(null == uiType)
            {
            	return null;
            }

            MethodInfo methodInfo = uiType.GetMethod("OnPrepareResource", BindingFlags.Public | BindingFlags.Static);
            if (null == methodInfo)
            {
            	return null;
            }

            try
            {
                // The argument array holds one element, an empty object array, so the target
                // method is invoked with a single parameter.
                object ret = methodInfo.Invoke(null, new object[] { new object[0] });
                if (null == ret)
                {
                    return null;
                }

                // A list of strings is returned as the same instance and a single string is
                // wrapped in a new one-item list; any other result type, a null result or an
                // exception thrown by the call all end in null.
                if (ret is List<string> resList)
                {
                    return resList;
                }

                if (ret is string res)
                {
                    List<string> retList = new List<string>();
                    retList.Add(res);
                    return retList;
                }
            }
            catch (Exception )
            {
            }

            return null;
        }
        #endregion
    }
}
