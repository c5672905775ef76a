/*
 * Provides one shared AppConfig instance through S, created and initialised with no data on its
 * first read, and exposes the master table base address through appconfigWebUrl, alongside a
 * separate local base address.
 */
using UnityEngine;

namespace Com
{
    #region AssetBundleManager

    public class AppConfig
    {
        //单例模式
        private static AppConfig m_AppConfigInstance = null;
        public static AppConfig S
        {
            get
            {
                if (m_AppConfigInstance == null)
                {
                    m_AppConfigInstance = new AppConfig();
                    m_AppConfigInstance.Init();
                }
                return m_AppConfigInstance;
            }
        }

        /// <summary>
        /// appconfigWebUrl reads this static field on every access, so assigning a new value at run
        /// time changes what the property returns.
        /// </summary>
        public static string APPCONFIG_WEB_URL = "https://cdn.example/h5/xx/update/b230907/webgl/bin/xx_b230907_default_webgl_pkg/1180/webgl/StreamingAssets/";
        public static string LOCAL_WEB_BASE_URL = "http://127.0.0.1:9999/StreamingAssets/";

        /// <summary>
        /// 总表的地址
        /// </summary>
        public string appconfigWebUrl => APPCONFIG_WEB_URL;

        public void Init(byte[] data = null)
        {

        }
    }

    #endregion
}
