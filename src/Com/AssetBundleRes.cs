/*
 * Opens an asset bundle file from the persistent or streaming location, downloading it first
 * through SilentUpdateModule when FileListModule reports that the file needs downloading. Init
 * resolves the path, which may be redirected to another file plus a byte offset. OnStart then
 * starts a download, loads synchronously, or leaves the state at Start so that OnUpdate issues an
 * async load on the next Update. ABAssetRes instances read the loaded bundle and its asset names
 * through the public properties, and OnDestroy unloads the bundle together with the objects loaded
 * from it.
 */
using System.Collections.Generic;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class AssetBundleRes : BaseRes
    {
        /// <summary>
        /// A shared empty result that assetNames returns while no bundle is loaded, so no new array
        /// is made on each call.
        /// </summary>
        private static string[] m_EmptyStrArray = new string[0];

        /// <summary>
        /// While in Downloading, OnUpdate does nothing; OnDownloadFinish moves the state back to
        /// Start on success or to Finish on failure.
        /// </summary>
        enum ResState
        {
            Downloading,
            Start,
            Loading,
            Finish,
        }

        ResState m_State = ResState.Start;

        AssetBundle m_AssetBundle;

        string m_ABPath;
        /// <summary>
        /// The relative file name used for file-list checks and downloads; m_ABPath holds the
        /// resolved full path.
        /// </summary>
        string m_ABFileName;

        /// <summary>
        /// Byte offset of the bundle inside the file, set when the path is redirected; it is passed
        /// to both LoadFromFile and LoadFromFileAsync.
        /// </summary>
        int m_Offset;

        string[] m_AssetNames;
        AssetBundleCreateRequest m_AssetBundleRequest;

        FileListModule m_FileListModule;

        bool m_IsNetRes;

        public AssetBundle assetBundle
        {
            get
            {
                return m_AssetBundle;
            }
        }

        /// <summary>
        /// Fetched from the bundle on first access and cached from then on; before a bundle exists
        /// an empty array is returned and nothing is cached.
        /// </summary>
        public string[] assetNames
        {
            get
            {
                if(m_AssetBundle == null)
                {
                    return m_EmptyStrArray;
                }
                if(m_AssetNames != null)
                {
                    return m_AssetNames;
                }
                m_AssetNames = m_AssetBundle.GetAllAssetNames();
                return m_AssetNames;
            }
        }

        /// <summary>
        /// True once a download has been started. Before starting, it is also true when the file
        /// list says a download will be needed; after a purely local load it is false.
        /// </summary>
        public override bool isNetRes
        {
            get
            {
                if (m_IsNetRes)
                {
                    return true;
                }

                if (m_State == ResState.Start)
                {
                    return m_FileListModule.IsNeedDownloadFile(m_ABFileName);
                }

                return false;
            }
        }

        public override bool isABLoading
        {
            get
            {
                return m_State == ResState.Loading;
            }
        }

        public override void Reset2Cache()
        {
            base.Reset2Cache();

            m_State = ResState.Start;
            m_AssetBundle = null;

            m_ABPath = string.Empty;
            m_ABFileName = string.Empty;

            m_Offset = 0;

            m_AssetNames = null;
            m_AssetBundleRequest = null;

            m_FileListModule = null;

            m_IsNetRes = false;
        }

        public void Init(IKernel kernel, string fullName, string abPath, List<BaseRes> dependResList)
        {
            Init(kernel, fullName, dependResList);

            m_FileListModule = m_Kernel.GetModule<FileListModule>();

            // A redirect swaps the path for another file and an offset, so several bundles can
            // share one file. The redirected name then drives both the download checks and the
            // loading.
            if (TLogicModule<AssetBundleDBMgr>.S.IsNeedRedirect(abPath, out m_ABPath, out m_Offset))
            {
                m_ABFileName = m_ABPath;
                m_ABPath = TSingleton<FileMgr>.S.GetResPathInPersistentOrStream(m_ABPath);
            }
            else
            {
                m_ABFileName = abPath;
                m_ABPath = TSingleton<FileMgr>.S.GetResPathInPersistentOrStream(abPath);
            }
        }

        public override string ToString()
        {
            return "AssetBundleRes: " + m_FullName + " " + base.ToString();
        }

        protected override void OnStart(bool tryLoadSync)
        {
            if(m_FileListModule.IsNeedDownloadFile(m_ABFileName))
            {
                m_State = ResState.Downloading;
                m_IsNetRes = true;
                SilentUpdateModule silUpdate = m_Kernel.GetModule<SilentUpdateModule>();

                silUpdate.Download(m_FileListModule.GetServerFileInfo(m_ABFileName), new Run<bool>(OnDownloadFinish));
            }
            else if(tryLoadSync)
            {
                m_State = ResState.Finish;

                // A CRC of 0 skips the CRC check. A null result is only logged: the resource still
                // finishes, leaving assetBundle null for the resources that depend on it.
                m_AssetBundle = AssetBundle.LoadFromFile(m_ABPath, 0, (ulong)m_Offset);
                if(m_AssetBundle == null)
                {
                    Debugger.LogWarning(Helper.SafeFormat("AssetBundleRes can not load assetbundle: {0}", m_ABPath));
                }
                SetFinish();
            }
        }

        protected override void OnUpdate()
        {
            if (m_State == ResState.Start)
            {
                m_State = ResState.Loading;
                m_AssetBundleRequest = AssetBundle.LoadFromFileAsync(m_ABPath, 0, (ulong)m_Offset);
            }
            else if (m_State == ResState.Loading)
            {
                if (!m_AssetBundleRequest.isDone)
                {
                    return;
                }

                m_AssetBundle = m_AssetBundleRequest.assetBundle;
                m_State = ResState.Finish;
                if(m_AssetBundle == null)
                {
                    Debugger.LogWarning(Helper.SafeFormat("AssetBundleRes can not load assetbundle: {0}", m_ABPath));
                }

                SetFinish();
            }
        }

        protected override void OnDestroy()
        {
            if (m_AssetBundle != null)
            {
                // Unload(true) also destroys every object loaded from this bundle, including
                // assets handed out through ABAssetRes.
                m_AssetBundle.Unload(true);
                m_AssetBundle = null;
            }
        }

        /// <summary>
        /// Called from SetFinish; the size comes from AssetBundleDBMgr, looked up by full name, not
        /// measured from the loaded data.
        /// </summary>
        protected override int OnCollectMemoryCost()
        {
            return TLogicModule<AssetBundleDBMgr>.S.GetAssetBundleSize(m_FullName);
        }

        /// <summary>
        /// Callback for SilentUpdateModule's download result. On success the path is resolved again
        /// from the file name, and the Start state makes the next Update begin an async load; on
        /// failure the resource finishes with no bundle.
        /// </summary>
        void OnDownloadFinish(bool isSuccess)
        {
            if(isSuccess)
            {
                m_State = ResState.Start;
                m_ABPath = TSingleton<FileMgr>.S.GetResPathInPersistentOrStream(m_ABFileName);
            }
            else
            {
                m_State = ResState.Finish;
                Debugger.LogWarning(Helper.SafeFormat("AssetBundleRes downlod faild, {0}", m_ABPath));
                SetFinish();
            }
        }
    }
}
