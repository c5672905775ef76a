/*
 * Answers which asset bundles a given bundle depends on by searching several dependency databases
 * in a fixed priority: a GPU-skinned character database, a particle database, per-scene databases,
 * and then a runtime dictionary filled by AddDepend. The particle and character databases are
 * loaded when the global-resource loader starts the BeforeLogin stage, and they are released by
 * OnClean or ForceClean. Scene databases are loaded by scene name and tagged with it, so a second
 * load of the same scene is skipped. Each database comes from an asset bundle whose first asset is
 * an AssetDependDB; the bundle is then unloaded while the loaded object is kept. The runtime
 * dictionary is swapped for an empty one on reset, and at init when it holds more than 1000 keys.
 */
using System;
using System.Collections.Generic;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class AssetDBMgr : TLogicModule<AssetDBMgr>, IGlobalResModule
    {
        /// <summary>
        /// 资源依赖字典
        /// 存储key为带类型后缀的ab全路径，value为ab依赖（完全路径）
        /// key:全路径 ab ，value:依赖全路径 ab
        /// </summary>
        private Dictionary<string, List<string>> m_DBDict = new Dictionary<string, List<string>>();
        
        /// <summary>
        /// 主要用于场景依赖，场景数据太大，故分开存储
        /// </summary>
        private List<AssetDependDB> m_SceneDBList = new List<AssetDependDB>();
        
        /// <summary>
        /// Null until the BeforeLogin stage starts, and null again after OnClean or ForceClean;
        /// every lookup checks for null before using it.
        /// </summary>
        private AssetDependDB  m_ParticleDB = null;

        private AssetDependDB  m_CharGpuSkinDB = null;

        /// <summary>
        /// 获取依赖资源完整名称
        /// </summary>
        public List<string> GetAssetDepends(string assetFullName)
        {
            // The first source that knows the key wins, so an entry in the character database
            // hides the same key in the particle, scene or runtime sources.
            if (m_CharGpuSkinDB != null && m_CharGpuSkinDB.HasDepends(assetFullName))
            {
                return m_CharGpuSkinDB.GetAssetDepends(assetFullName);
            }
            else if (m_ParticleDB != null && m_ParticleDB.HasDepends(assetFullName))
            {
                return m_ParticleDB.GetAssetDepends(assetFullName);
            }
            else
            {
                // Scene databases are searched in the order they were loaded.
                for (int i = 0; i < m_SceneDBList.Count; i++)
                {
                    var item = m_SceneDBList[i];
                    if (item != null && item.HasDepends(assetFullName))
                    {
                        return item.GetAssetDepends(assetFullName);
                    }
                }
                List<string> list;
                if (m_DBDict.TryGetValue(assetFullName, out list))
                {
                    return list;
                }
            }

            // Returns null rather than an empty list when no source knows the key, so callers must
            // check for null.
            return null;
        }
        
        /// <summary>
        /// 是否存在依赖
        /// </summary>
        public bool HasDepends(string assetFullName)
        {
            // Checks the same sources in the same order as GetAssetDepends.
            if (m_CharGpuSkinDB != null && m_CharGpuSkinDB.HasDepends(assetFullName))
            {
                return true;
            }
            else if (m_ParticleDB != null && m_ParticleDB.HasDepends(assetFullName))
            {
                return true;
            }
            else
            {
                for (int i = 0; i < m_SceneDBList.Count; i++)
                {
                    var item = m_SceneDBList[i];
                    if (item != null && item.HasDepends(assetFullName))
                    {
                        return true;
                    }
                }

                if (m_DBDict.ContainsKey(assetFullName))
                {
                    return true;
                }
            }

            return false;
        }

        
        /// <summary>
        /// 增加依赖
        /// </summary>
        public void AddDepend(string assetFullName, string dependAssetFullName)
        {
            // Keys already covered by the particle database or by a loaded scene database are
            // refused and logged, because those sources are searched before the dictionary and an
            // added entry would never be returned.
            if (m_ParticleDB != null && m_ParticleDB.HasDepends(assetFullName))
            {
                Debugger.LogError("AddDepend particle exist " + assetFullName);
                return;
            }
            
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                var item = m_SceneDBList[i];
                if (item != null && item.HasDepends(assetFullName))
                {
                    Debugger.LogError("AddDepend scene exist " + assetFullName);
                    return;
                }
            }

            // Appends to any existing list without removing duplicates, so adding the same
            // dependency twice stores it twice.
            List<string> list = GetOrAddDBList(assetFullName);
            list.Add(dependAssetFullName);
            // Only a direct self-reference is caught, and it wipes the whole list, including
            // earlier entries. For example, if "a" holds ["b"] and "a" is then added to it, the
            // list becomes ["b","a"] and is cleared to []. A chain such as a→b→a is not detected.
            if (list.Contains(assetFullName))
            {
                list.Clear();
                Debugger.LogError("AddDepend recursive error " +assetFullName);
            }
        }

        /// <summary>
        /// Same checks as the single-name overload; AddRange throws ArgumentNullException when the
        /// list is null.
        /// </summary>
        public void AddDepend(string assetFullName, List<string> dependAssetFullNames)
        {
            if (m_ParticleDB != null && m_ParticleDB.HasDepends(assetFullName))
            {
                Debugger.LogError("AddDepend particle exist " + assetFullName);
                return;
            }
            
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                var item = m_SceneDBList[i];
                if (item != null && item.HasDepends(assetFullName))
                {
                    Debugger.LogError("AddDepend scene exist " + assetFullName);
                    return;
                }
            }
            
            List<string> list = GetOrAddDBList(assetFullName);
            list.AddRange(dependAssetFullNames);
            if (list.Contains(assetFullName))
            {
                list.Clear();
                Debugger.LogError("AddDepend recursive error " + assetFullName);
            }
        }
        
        /// <summary>
        /// Array overload with the same checks and self-reference clearing as the other AddDepend
        /// overloads.
        /// </summary>
        public void AddDepend(string assetFullName, string[] dependAssetFullNames)
        {
            if (m_ParticleDB != null && m_ParticleDB.HasDepends(assetFullName))
            {
                Debugger.LogError("AddDepend particle exist " + assetFullName);
                return;
            }
            
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                var item = m_SceneDBList[i];
                if (item != null && item.HasDepends(assetFullName))
                {
                    Debugger.LogError("AddDepend scene exist " + assetFullName);
                    return;
                }
            }
            
            List<string> list = GetOrAddDBList(assetFullName);
            list.AddRange(dependAssetFullNames);
            if (list.Contains(assetFullName))
            {
                list.Clear();
                Debugger.LogError("Recursive depend " + assetFullName);
            }
        }

        /// <summary>
        /// 获取预制体的完整名称（最好尽量不要调用，存在多重字典查找，影响性能。特殊资源的加载适用）
        /// </summary>
        public string GetPrefabFullName(string prefabName)
        {
            // A null or empty name returns string.Empty without any lookup.
            if (string.IsNullOrEmpty(prefabName))
            {
                return string.Empty;
            }
            
            String abName = string.Empty;
            // Only the three database kinds are searched here and the runtime dictionary is not
            // consulted; the result is String.Empty when none of them match.
            if (m_CharGpuSkinDB != null && m_CharGpuSkinDB.GetPrefabABFullName(prefabName, out abName))
            {
                return abName;
            }
            else if (m_ParticleDB != null && m_ParticleDB.GetPrefabABFullName(prefabName, out abName))
            {
                return abName;
            }
            else
            {
                for (int i = 0; i < m_SceneDBList.Count; i++)
                {
                    var item = m_SceneDBList[i];
                    if (item != null && item.GetPrefabABFullName(prefabName, out abName))
                    {
                        return abName;
                    }
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// 强制释放资源
        /// 注意，此方法属于深度清理，这将释放所有资源，只在极端内存不足的情况下调用。
        /// 如果仅是切换场景，建议使用场景清理场景加载使用的资源，而不要使用场景加载资源。
        /// </summary>
        public void ForceClean()
        {
            // Releases every loaded database but leaves the runtime dictionary filled by AddDepend
            // untouched.
            ReleaseSceneDBList();
            if (m_ParticleDB != null)
            {
                Resources.UnloadAsset(m_ParticleDB);
                m_ParticleDB = null;
            }
            if (m_CharGpuSkinDB != null)
            {
                Resources.UnloadAsset(m_CharGpuSkinDB);
                m_CharGpuSkinDB = null;
            }
        }

        #region ScenesDB管理

        public void LoadSceneDB(string sceneName)
        {
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                // Returns early when a database with this scene's tag is already loaded, which
                // keeps tags unique in the list.
                if (m_SceneDBList[i].tag == sceneName)
                {
                    return;
                }
            }
            
            // The path is built from the scene name; for example, "forest" gives
            // "scene/forest-stream_dependdb.assetbundle".
            AssetDependDB db = LoadAssetDependDB("scene/" + sceneName + "-stream_dependdb.assetbundle");
            if (db == null)
            {
                // On failure nothing is added, so lookups for that scene's assets fall through to
                // the runtime dictionary.
                Debugger.LogErrorF("[AssetDBMgr:LoadSceneDB] load {0} error", sceneName);
                return;
            }

            // The tag is what LoadSceneDB and UnLoadSceneDB match on.
            db.tag = sceneName;
            m_SceneDBList.Add(db);
        }
        
        /// <summary>
        /// 已改为同步加载释放，暂时保留异步释放的接口
        /// </summary>
        public void UnLoadSceneDB(string sceneName)
        {
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                if (m_SceneDBList[i] != null && m_SceneDBList[i].tag == sceneName)
                {
                    // Unloads the asset before dropping the reference, then stops at the first
                    // match because tags are unique.
                    Resources.UnloadAsset(m_SceneDBList[i]);
                    m_SceneDBList.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// 已改为同步加载释放，暂时保留异步释放的接口
        /// </summary>
        public void UnLoadSceneDBAll()
        {
            ReleaseSceneDBList();
        }
        
        #endregion
        
        #region IGlobalResModule接口
        /// <summary>
        /// Scene databases are dropped before the two global databases load; both load
        /// synchronously, so they are ready as soon as this returns.
        /// </summary>
        void IGlobalResModule.OnStartLoad(GlobalResLoadStage stage)
        {
            if (stage == GlobalResLoadStage.BeforeLogin)
            {
                ReleaseSceneDBList();
                m_ParticleDB = LoadAssetDependDB("particle/particle_dependdb.assetbundle");
                m_CharGpuSkinDB = LoadAssetDependDB("character/character_gpuskin_dependdb.assetbundle");
            }
        }
        
        bool IGlobalResModule.IsLoaded(GlobalResLoadStage stage)
        {
            // Always reports loaded, because OnStartLoad finishes all of its loading before it
            // returns.
            return true;
        }

        /// <summary>
        /// For BeforeLogin this unloads the scene, particle and character databases, the same set
        /// as ForceClean; other stages do nothing.
        /// </summary>
        void IGlobalResModule.OnClean(GlobalResLoadStage stage)
        {
            if (stage == GlobalResLoadStage.BeforeLogin)
            {
                for (int i = 0; i < m_SceneDBList.Count; i++)
                {
                    AssetDependDB item = m_SceneDBList[i];
                    if (item != null)
                    {
                        Resources.UnloadAsset(item);
                    }
                }
                m_SceneDBList.Clear();
                if (m_ParticleDB != null)
                {
                    Resources.UnloadAsset(m_ParticleDB);
                    m_ParticleDB = null;
                }

                if (m_CharGpuSkinDB != null)
                {
                    Resources.UnloadAsset(m_CharGpuSkinDB);
                    m_CharGpuSkinDB = null;
                }
            }
        }
        /// <summary>
        /// Null tells GlobalResMgrModule that this module has no dependencies, so it may start in
        /// the first pass.
        /// </summary>
        IGlobalResModule[] IGlobalResModule.OnCollectDepends(GlobalResLoadStage stage)
        {
            return null;
        }
        #endregion
        
        private void ReleaseSceneDBList()
        {
            for (int i = 0; i < m_SceneDBList.Count; i++)
            {
                AssetDependDB item = m_SceneDBList[i];
                if (item != null)
                {
                    Resources.UnloadAsset(item);
                }
            }
            m_SceneDBList.Clear();
        }
        
        
        protected override void OnInit()
        {
            // The dictionary-size check runs once at init.
            OnSceneEntry();
        }

        /// <summary>
        /// Scene databases and the runtime dictionary are discarded, while the particle and
        /// character databases stay loaded.
        /// </summary>
        protected override void OnReset()
        {
            //生成资源-释放生成的资源
            ReleaseSceneDBList();
            RecreateDB();
        }

        private void OnSceneEntry()
        {
            // With more than 1000 keys the dictionary is replaced by an empty one; at 1000 or
            // fewer it is kept.
            if (m_DBDict.Count > 1000)
            {
                RecreateDB();
            }
        }
        
        /// <summary>
        /// Creates and stores an empty list the first time a key is seen, so AddDepend can append
        /// to it directly.
        /// </summary>
        private List<String> GetOrAddDBList(string assetFullName)
        {
            List<String> list;
            if (m_DBDict.TryGetValue(assetFullName, out list))
            {
                return list;
            }

            list = new List<string>();
            m_DBDict[assetFullName] = list;

            return list;
        }

        /// <summary>
        /// 创建新的资源依赖索引表
        /// </summary>
        private void RecreateDB()
        {
            // A new instance rather than Clear, so lists that GetAssetDepends already returned to
            // callers are not emptied under them.
            m_DBDict = new Dictionary<string, List<string>>();
        }

        private AssetDependDB LoadAssetDependDB(string abPath)
        {
            // An empty result means the file exists in neither location, so null is returned.
            string url = FileMgr.S.GetResPathInPersistentOrStream(abPath);
            if (String.IsNullOrEmpty(url))
            {
                return null;
            }

            AssetBundle ab = AssetBundle.LoadFromFile(url);
            if (ab == null)
            {
                return null;
            }

            // Only the first asset in the bundle is read; a bundle with no assets is unloaded and
            // yields null.
            String[] names = ab.GetAllAssetNames();
            if (names.Length == 0)
            {
                ab.Unload(false);
                return null;
            }

            AssetDependDB db = ab.LoadAsset<AssetDependDB>(names[0]);
            // Unload(false) frees the bundle but keeps the loaded AssetDependDB alive; that object
            // is later freed with Resources.UnloadAsset.
            ab.Unload(false);
            if (db != null)
            {
                // Init runs before the database is handed out, so every returned database has
                // already been initialised.
                db.Init();
            }

            return db;
        }
    }
}
