using System;

namespace Com
{
    /// <summary>
    /// One row of the UI table: the id, the class of the panel or page, its resource name, and how
    /// the panel is kept (one running instance when singleton; cacheCount &gt; 0 keeps a closed panel
    /// inactive for reuse).
    /// </summary>
    public class UIData
    {
        protected string m_Name;
        private UIID m_UIID;
        private Type m_PanelClassType;
        private bool m_IsSingleton;
        private int m_CacheCount;

        public UIData(UIID uiID, Type pType, string pName) : this(uiID, pType, pName, true, 0) { }

        public UIData(UIID uiID, Type pType, string pName, bool singleton, int cacheCount)
        {
            m_UIID = uiID;
            m_PanelClassType = pType;
            m_Name = pName;
            m_IsSingleton = singleton;
            m_CacheCount = cacheCount;
        }

        public UIID uiID { get { return m_UIID; } }
        public string name { get { return m_Name; } }
        public Type panelClassType { get { return m_PanelClassType; } }
        public bool isSingleton { get { return m_IsSingleton; } }
        public int cacheCount { get { return m_CacheCount; } }

        /// <summary>
        /// Resource path of the prefab; each kind of row gives its own folder.
        /// </summary>
        public virtual string fullPath
        {
            get { return m_Name; }
        }
    }
}
