/*
 * Loads one asset out of an asset bundle that a dependency AssetBundleRes has already opened, and
 * registers it in ResourceMgr under the resource's full name. OnStart checks the bundle and turns
 * the requested name into a real in-bundle path. With tryLoadSync it loads and finishes at once;
 * otherwise the state stays Start and the owner's repeated Update calls drive an async request
 * through Loading to Finish. Every failure path still calls SetFinish, so waiters are released
 * with no asset registered. OnDestroy unregisters the asset and unloads it, or, for GameObjects
 * named with an FBX extension, unloads their meshes.
 */
using System;
using System.Collections.Generic;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class ABAssetRes : BaseRes
    {
        /// <summary>
        /// Start means nothing has been requested yet, Loading means an async request is pending,
        /// and Finish means the result (possibly null) has been taken; isABLoading is true only in
        /// Loading.
        /// </summary>
        private enum ResState
        {
            Start,
            Loading,
            Finish,
        }

        /// <summary>
        /// The bundle that holds the asset; it is also in the base dependency list, so this object
        /// keeps a reference on it until DestorySelf.
        /// </summary>
        AssetBundleRes m_ABRes;

        string m_AssetName;
        /// <summary>
        /// The path inside the bundle that is actually passed to LoadAsset; OnStart fills it from
        /// m_AssetName.
        /// </summary>
        string m_AssetRealName;

        AssetBundleRequest m_AssetRequest;
        UnityEngine.Object m_Asset;

        /// <summary>
        /// Time.time when the async request began, used for the timeout check in OnUpdate.
        /// </summary>
        float m_StartLoadTime;

        ResState m_State = ResState.Start;

        public override bool isABLoading
        {
            get
            {
                return m_State == ResState.Loading;
            }
        }

        /// <summary>
        /// Clears the per-load state so the pooled instance can be reused; the base call also hands
        /// the dependency list back to its pool.
        /// </summary>
        public override void Reset2Cache()
        {
            base.Reset2Cache();
            m_State = ResState.Start;

            m_ABRes = null;

            m_AssetName = string.Empty;
            m_AssetRealName = string.Empty;

            m_AssetRequest = null;
            m_Asset = null;
        }

        public void Init(IKernel kernel, string fullName, string assetName, AssetBundleRes dependABRes)
        {
            Init(kernel, fullName, dependABRes);
            m_AssetName = assetName;

            m_ABRes = dependABRes;
        }

        /// <summary>
        /// When several dependencies are given, the scan runs from the end, so the last
        /// AssetBundleRes in the list becomes the owning bundle; if none is found m_ABRes stays
        /// null and OnStart finishes with a warning.
        /// </summary>
        public void Init(IKernel kernel, string fullName, string assetName, List<BaseRes> depends)
        {
            Init(kernel, fullName, depends);
            m_AssetName = assetName;

            if (depends != null)
            {
                for (int i = depends.Count - 1; i >= 0; i--)
                {
                    if (depends[i] is AssetBundleRes abRes)
                    {
                        m_ABRes = abRes;
                        break;
                    }
                }
            }
        }

        public override string ToString()
        {
            return "ABAssetRes: " + m_FullName + " " + base.ToString();
        }

        protected override void OnStart(bool tryLoadSync)
        {
            if(m_ABRes == null)
            {
                Debugger.LogWarningF("ABAssetRes {0}'s Depend AssetBundleRes is null", m_FullName);
                SetFinish();
                return;
            }
            
            if(m_ABRes.assetBundle == null)
            {
                Debugger.LogWarningF("ABAssetRes {0}'s Depend assetbundle {1} is null", m_FullName, m_ABRes.fullName);
                SetFinish();
                return;
            }

            m_AssetRealName = string.Empty;

            // "*" means the bundle's only asset; a bundle with zero or several assets leaves the
            // real name empty, so the load finishes without an asset.
            if (m_AssetName == "*")
            {
                string[] names = m_ABRes.assetNames;
                if(names.Length == 1)
                {
                    m_AssetRealName = names[0];
                }
            }
            else
            {
                // Names already rooted at assets/ are used as given; any other name is looked up
                // as a substring of the bundle's asset names.
                if (m_AssetName.StartsWith("assets/") || m_AssetName.StartsWith("Assets/"))
                {
                    m_AssetRealName = m_AssetName;
                }
                else
                {
                    m_AssetRealName = GetAssetBundleAssetFullName(m_ABRes.assetNames, m_AssetName);
                }
            }

            if(string.IsNullOrEmpty(m_AssetRealName))
            {
                SetFinish();
                return;
            }

            // Without tryLoadSync nothing is requested here; OnUpdate starts the async load on its
            // first call because the state is still Start.
            if(tryLoadSync)
            {
                // Set before loading so isABLoading never reports true for a synchronous load.
                m_State = ResState.Finish;

                m_Asset = m_ABRes.assetBundle.LoadAsset(m_AssetRealName);
                if (m_Asset == null)
                {
                    Debugger.LogWarning(Helper.SafeFormat("ABAssetRes can not load assetbundle asset res {0} {1}", m_FullName, m_AssetRealName));
                    DumpAssetBundleAssetNames(m_ABRes.assetNames);
                }
                else
                {
                    TSingleton<ResourceMgr>.S.SetResource(m_FullName, m_Asset);
                }
                SetFinish();
            }
        }

        protected override void OnUpdate()
        {
            if (m_State == ResState.Start)
            {
                m_StartLoadTime = Time.time;
                m_State = ResState.Loading;
                m_AssetRequest = m_ABRes.assetBundle.LoadAssetAsync(m_AssetRealName);
            }
            else if (m_State == ResState.Loading)
            {
                // A request is abandoned after GetTimeOutTime seconds (10); for example, a request
                // started at t=3.0 is cut off at the first Update where Time.time is 13.0 or more,
                // even if isDone is still false.
                bool isTimeout = IsCheckTimeOut() && ((Time.time - m_StartLoadTime) >= GetTimeOutTime());
                if (!isTimeout && !m_AssetRequest.isDone)
                {
                    return;
                }

                m_State = ResState.Finish;
                // On timeout this reads whatever the unfinished request yields; a null result is
                // logged together with the timeout flag, and the resource still finishes.
                m_Asset = m_AssetRequest.asset;
                if (m_Asset == null)
                {
                    Debugger.LogWarning(Helper.SafeFormat("ABAssetRes can not load assetbundle asset res {0} {1}, timeout={2}", m_FullName, m_AssetRealName, isTimeout));
                    DumpAssetBundleAssetNames(m_ABRes.assetNames);
                }
                else
                {
                    TSingleton<ResourceMgr>.S.SetResource(m_FullName, m_Asset);
                }
                SetFinish();
            }
        }

        /// <summary>
        /// Acts only if an asset was loaded. The ResourceMgr entry is cleared first so lookups stop
        /// returning the object that is about to be unloaded.
        /// </summary>
        protected override void OnDestroy()
        {
            if (m_Asset != null)
            {
                TSingleton<ResourceMgr>.S.SetResource(m_FullName, null);

                // Resources.UnloadAsset does not accept GameObjects, so prefabs go through
                // UnloadFBX, which frees only the meshes of models whose full name ends in an FBX
                // extension.
                if (!(m_Asset is GameObject))
                {
                    Resources.UnloadAsset(m_Asset);
                }
                else
                {
                    UnloadFBX(m_Asset as GameObject, m_FullName);
                }

                m_Asset = null;
                m_ABRes = null;
            }
        }

        private void DumpAssetBundleAssetNames(string[] assetNames)
        {
            // do nothing
        }

        /// <summary>
        /// Lowercases the query because Unity reports bundle asset names in lower case, then
        /// returns the first name that contains it. For example, "Hero.prefab" becomes
        /// "hero.prefab" and matches "assets/res/hero.prefab". Returns an empty string when nothing
        /// matches.
        /// </summary>
        string GetAssetBundleAssetFullName(string[] assetNames, string assetName)
        {
            assetName = assetName.ToLower();
            for (int i = 0; i < assetNames.Length; i++)
            {
                if (assetNames[i].IndexOf(assetName) != -1)
                {
                    return assetNames[i];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Scratch lists shared by every UnloadFBX call so no new list is allocated per destroy;
        /// they are cleared afterwards so no mesh references stay alive.
        /// </summary>
        static List<MeshFilter> s_MeshFilterList = new List<MeshFilter>();
        static List<SkinnedMeshRenderer> s_SMRList = new List<SkinnedMeshRenderer>();

        void UnloadFBX(GameObject obj, string fullName)
        {
            if(obj == null)
            {
                return;
            }

            // Only these three spellings of the extension are accepted; any other casing, such as
            // ".fBX", returns without unloading anything.
            if (!fullName.EndsWith(".FBX") && !fullName.EndsWith(".fbx") && !fullName.EndsWith(".Fbx"))
            {
                return;
            }

            // These overloads fill the given lists with the matching components of the object and
            // all of its children.
            obj.GetComponentsInChildren<MeshFilter>(s_MeshFilterList);
            obj.GetComponentsInChildren<SkinnedMeshRenderer>(s_SMRList);

            for (int i = 0; i < s_MeshFilterList.Count; i++)
            {
                Resources.UnloadAsset(s_MeshFilterList[i].sharedMesh);
            }

            for (int i = 0; i < s_SMRList.Count; i++)
            {
                Resources.UnloadAsset(s_SMRList[i].sharedMesh);
            }

            s_MeshFilterList.Clear();
            s_SMRList.Clear();
        }

        bool IsCheckTimeOut()
        {
            return true;
        }

        float GetTimeOutTime()
        {
            return 10.0f;
        }
    }
}
