/*
 * Loads an asset from a Resources folder: the name without its "Resources/" prefix goes to
 * Resources.Load, the result is registered with ResourceMgr, and the entry finishes in the same
 * call whether or not the load worked.
 */
using UnityEngine;
using FireEngine;

namespace Com
{
    /// <summary>
    /// Resource下面的资源.
    /// </summary>
    public class ResourceRes : BaseRes
    {
        /// <summary>
        /// Unity Asset对象.
        /// </summary>
        private Object m_Asset;

        /// <summary>
        /// 复位待缓存.
        /// </summary>
        public override void Reset2Cache()
        {
            base.Reset2Cache();
            m_Asset = null;
        }

        /// <summary>
        /// 初始化.
        /// </summary>
        public void Init(IKernel kernel, string fullName)
        {
            base.Init(kernel, fullName);
        }

        public override string ToString()
        {
            return "ResourceRes: " + m_FullName + " " + base.ToString();
        }

        /// <summary>
        /// 开始加载.
        /// </summary>
        protected override void OnStart(bool tryLoadSync)
        {
            // Substring(10) drops the ten characters of "Resources/", the prefix ResLoadMgr uses
            // to choose this type.
            string strPath = m_FullName.Substring(10);
            m_Asset = Resources.Load<Object>(strPath);
            TSingleton<ResourceMgr>.S.SetResource(m_FullName, m_Asset);
            // A failed load is only warned about; the entry still finishes, so loaders waiting on
            // it are not held up.
            if (m_Asset == null)
            {
                Debugger.LogWarning(Helper.SafeFormat("ResourceRes can not load: {0}", m_FullName));
            }
            SetFinish();
        }

        /// <summary>
        /// 释放加载资产.
        /// </summary>
        protected override void OnDestroy()
        {
            if (m_Asset == null)
            {
                return;
            }
            // Resources.UnloadAsset does not accept GameObjects, so for those m_Asset keeps its
            // reference until Reset2Cache clears it.
            if (!(m_Asset is GameObject))
            {
                Resources.UnloadAsset(m_Asset);
                m_Asset = null;
            }
        }
    }
}
