using System;
using System.Collections.Generic;
using System.Text;
using FireEngine;

namespace Com
{
    /// <summary>
    /// The bundle database: for each bundle its dependencies, and for a bundle stored inside
    /// another file, that file, the byte offset and the length. Read at OnInit from
    /// assetbundle_db.txt in the streaming root, one bundle a line:
    /// name TAB depends (comma-separated) TAB redirectName TAB offset TAB length.
    /// </summary>
    public class AssetBundleDBMgr : TLogicModule<AssetBundleDBMgr>
    {
        public const string DB_FILE_NAME = "assetbundle_db.txt";

        private Dictionary<string, AssetBundleInfo> m_Infos = new Dictionary<string, AssetBundleInfo>();

        protected override void OnInit()
        {
            m_Infos.Clear();
            byte[] data = TSingleton<FileMgr>.S.ReadSyncInternal(DB_FILE_NAME);
            if (data == null)
            {
                return;
            }
            foreach (var line in Encoding.UTF8.GetString(data).Split('\n'))
            {
                var cols = line.TrimEnd('\r').Split('\t');
                if (cols[0].Length == 0)
                {
                    continue;
                }
                var info = new AssetBundleInfo();
                info.name = cols[0];
                info.depends = cols.Length > 1 && cols[1].Length > 0 ? cols[1].Split(',') : new string[0];
                info.redirectName = cols.Length > 2 ? cols[2] : string.Empty;
                info.offset = cols.Length > 3 ? cols[3].ToInt() : 0;
                info.length = cols.Length > 4 ? cols[4].ToInt() : 0;
                m_Infos[info.name] = info;
            }
        }

        public string[] GetAssetBundleDepends(string abPath)
        {
            AssetBundleInfo info;
            if (abPath != null && m_Infos.TryGetValue(abPath, out info))
            {
                return info.depends;
            }
            return null;
        }

        /// <summary>
        /// True when the bundle lives inside another file: that file and the offset are given.
        /// </summary>
        public bool IsNeedRedirect(string abPath, out string redirectPath, out int offset)
        {
            AssetBundleInfo info;
            if (abPath != null && m_Infos.TryGetValue(abPath, out info) && !string.IsNullOrEmpty(info.redirectName))
            {
                redirectPath = info.redirectName;
                offset = info.offset;
                return true;
            }
            redirectPath = abPath;
            offset = 0;
            return false;
        }

        /// <summary>
        /// The recorded length of the bundle; 0 when unknown.
        /// </summary>
        public int GetAssetBundleSize(string abName)
        {
            AssetBundleInfo info;
            if (abName != null && m_Infos.TryGetValue(abName, out info))
            {
                return info.length;
            }
            return 0;
        }
    }
}
