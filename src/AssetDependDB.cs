/*
 * Stores asset dependency data in a serialized ScriptableObject and answers lookups from it at run
 * time. SetInfoList flattens a list of AssetDependInfo into one shared name list plus
 * integer-index records for dependencies and prefabs, so each name is stored once. Dump writes
 * those records out as text. Init turns the serialized lists into dictionaries keyed by full name
 * and by prefab path. Init must run before GetPrefabABFullName, GetAssetDepends or HasDepends,
 * which return false or null while the dictionaries are still null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AssetDependDB : ScriptableObject
{
    /// <summary>
    /// Input record for SetInfoList: fullName keys the asset's entry in the name list, and depends
    /// holds the full names of other entries.
    /// </summary>
    public class AssetDependInfo
    {
        public string assetBundleName;
        public string assetName;
        public string fullName;
        public List<string> depends;
    }

    /// <summary>
    /// Each full name appears once: item names come first in input order, then dependency names not
    /// seen yet. Every index record below points into this list.
    /// </summary>
    [SerializeField]
    List<string> m_FullNameList = new List<string>();

    /// <summary>
    /// Serialized dependency record holding the asset's index in m_FullNameList and one index per
    /// dependency, in the input's order.
    /// </summary>
    [Serializable]
    struct DependInfo
    {
        public int fullNameIndex;
        public int[] dependIndexes;
    }
    [SerializeField]
    List<DependInfo> m_DependInfoList = new List<DependInfo>();

    /// <summary>
    /// Maps a lower-cased prefab asset path to the index of its entry's full name.
    /// </summary>
    [Serializable]
    struct PrefabInfo 
    {
        public string prefabAssetPath;
        public int fullNameIndex;
    }
    [SerializeField]
    List<PrefabInfo> m_PrefabInfoList = new List<PrefabInfo>();

    /// <summary>
    /// Run-time value of m_DependInfoMap; dependList starts null after Init and is built from
    /// dependIndexes on lookup.
    /// </summary>
    struct DependIndexAndListInfo 
    { 
        public int[] dependIndexes;
        public List<string> dependList;
    }        
    /// <summary>
    /// Both maps stay null until Init builds them from the serialized lists.
    /// </summary>
    Dictionary<string, DependIndexAndListInfo> m_DependInfoMap = null;
    Dictionary<string, int> m_PrefabInfoMap = null;

    public Dictionary<string, int> prefabInfoMap
    {
        get
        {
            return m_PrefabInfoMap;
        }
    }

    public List<string> fullNameList
    {
        get
        {
            return m_FullNameList;
        }
    }

    public string tag { get; set; }

    #region Init
    /// <summary>
    /// Rebuilds both maps from scratch on each call. A record whose index falls outside
    /// m_FullNameList is skipped, and a repeated full name or prefab path keeps the later record's
    /// value.
    /// </summary>
    public void Init()
    {
        m_DependInfoMap = new Dictionary<string, DependIndexAndListInfo>();
        m_PrefabInfoMap = new Dictionary<string, int>();
        string fullName = string.Empty;
        for (int i = 0; i < m_DependInfoList.Count; ++i)
        {
            int fullNameIndex = m_DependInfoList[i].fullNameIndex;
            int[] dependIndexes = m_DependInfoList[i].dependIndexes;
            if (GetFullName(fullNameIndex, out fullName))
            {
                DependIndexAndListInfo info = new DependIndexAndListInfo
                { 
                    dependIndexes = dependIndexes,
                    dependList = null
                };
                m_DependInfoMap[fullName] = info;
            }            
        }
        for (int i = 0; i < m_PrefabInfoList.Count; ++i)
        {
            int prefabFullNameIndex = m_PrefabInfoList[i].fullNameIndex;
            string prefabAssetPath = m_PrefabInfoList[i].prefabAssetPath;
            m_PrefabInfoMap[prefabAssetPath] = prefabFullNameIndex;
        }
    }
    #endregion

    #region Set & Dump
    /// <summary>
    /// A null list leaves the stored data untouched; otherwise all three lists are replaced.
    /// Example: if A depends on [B] and B depends on [C], the names are [A, B, C] and the records
    /// are A→[1] and B→[2]. Init must run again before lookups see the new data.
    /// </summary>
    public void SetInfoList(List<AssetDependInfo> infoList)
    {
        if (infoList == null)
            return;

        m_FullNameList = new List<string>();
        m_DependInfoList = new List<DependInfo>();
        m_PrefabInfoList = new List<PrefabInfo>();

        Dictionary<string, int> name2IndexMap = new Dictionary<string, int>();

        foreach (var item in infoList)
        {            
            // Only item full names are checked for duplicates. A dependency name that matches an
            // item name reuses that item's index.
            if (name2IndexMap.ContainsKey(item.fullName))
            {
                throw new Exception("[AssetDependDB:SetInfoList] name is duplicate : assetName = " + item.assetName + 
                    ", assetBundleName = " + item.assetBundleName + 
                    ", fullName = " + item.fullName);
            }
            name2IndexMap[item.fullName] = m_FullNameList.Count;
            m_FullNameList.Add(item.fullName);
        }

        foreach(var item in infoList)
        { 
            if (item.depends == null)
                continue;
                
            // Names that appear only as dependencies are appended after all item names, each one
            // once.
            foreach(var depName in item.depends)
            {
                if (name2IndexMap.ContainsKey(depName))
                    continue;
                
                name2IndexMap[depName] = m_FullNameList.Count;
                m_FullNameList.Add(depName);
            }
        }
            
        foreach (var item in infoList)
        {
            // Assets with no dependencies get no record, so HasDepends returns false for them.
            if (item.depends == null || item.depends.Count == 0)
                continue;
 
            DependInfo depInfo = new DependInfo();
            depInfo.fullNameIndex = name2IndexMap[item.fullName];
            depInfo.dependIndexes = new int[item.depends.Count];
            for (int i = 0; i < item.depends.Count; ++i)
            {
                depInfo.dependIndexes[i] = name2IndexMap[item.depends[i]];
                string fullName = string.Empty;
                // 检测
                if (!GetFullName(depInfo.dependIndexes[i], out fullName))
                {
                    throw new Exception("SetInfoList miss match");
                }
                // Reading the index back must give the same name; if the map and the name list
                // disagree, the call throws.
                if (fullName != item.depends[i])
                {
                    throw new Exception("SetInfoList miss match");
                }
            }
            m_DependInfoList.Add(depInfo);
        }     

        foreach (var item in infoList)
        {
            // Only asset names ending in .prefab get a prefab record. The path is stored
            // lower-cased, so GetPrefabABFullName needs a lower-case key.
            if (!item.assetName.EndsWith(".prefab"))
                continue;

            PrefabInfo prefabInfo = new PrefabInfo();
            prefabInfo.prefabAssetPath = item.assetName.ToLower();
            prefabInfo.fullNameIndex = name2IndexMap[item.fullName];
            m_PrefabInfoList.Add(prefabInfo);
        }
    }

    /// <summary>
    /// Writes each dependency record as its name followed by tab-indented dependency names. Then
    /// comes a blank gap, then one line per prefab giving its path, a tab and its full name. It
    /// reads the serialized lists directly, so it does not need Init.
    /// </summary>
    public void Dump(string filePath)
    {
        string dirPath = System.IO.Path.GetDirectoryName(filePath);
        // A bare file name has no folder part, and the current folder needs no creating.
        if (!string.IsNullOrEmpty(dirPath) && !System.IO.Directory.Exists(dirPath))
        {
            System.IO.Directory.CreateDirectory(dirPath);
        }

        System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath);

        string fullName = string.Empty;
        foreach (var item in m_DependInfoList)
        {
            GetFullName(item.fullNameIndex, out fullName);
            writer.WriteLine(fullName);
            foreach (var depIndex in item.dependIndexes)
            {
                GetFullName(depIndex, out fullName);
                writer.Write("\t");
                writer.WriteLine(fullName);
            }
        }
        writer.WriteLine("\n\n\n");
        foreach (var item in m_PrefabInfoList)
        {
            writer.Write(item.prefabAssetPath);
            GetFullName(item.fullNameIndex, out fullName);
            writer.Write("\t");
            writer.WriteLine(fullName);
        }

        writer.Close();
    }
    #endregion

    #region API
    /// <summary>
    /// get assetbundle full name by prefabAssetPath
    /// </summary>
    /// <param name="prefabAssetPath">asset path, e.g. assets/abc/test.prefab, lower case</param>
    /// <param name="abFullName">assetbundle full name abc.test.ab</param>
    /// <returns></returns>
    public bool GetPrefabABFullName(string prefabAssetPath, out string abFullName)
    {
        abFullName = string.Empty;
        if (m_PrefabInfoMap == null)
        {
            return false;
        }

        int prefabAssetIndex = -1;
        // Looks up the lower-cased path stored by SetInfoList and turns its index into a full
        // name. abFullName stays empty on any miss.
        if (m_PrefabInfoMap.TryGetValue(prefabAssetPath, out prefabAssetIndex))
        {
            if (GetFullName(prefabAssetIndex, out abFullName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null before Init, for unknown names, and for records that have no dependency
    /// indexes.
    /// </summary>
    public List<string> GetAssetDepends(string fullPath)
    {
        if (m_DependInfoMap == null)
            return null;

        DependIndexAndListInfo info;
        if (m_DependInfoMap.TryGetValue(fullPath, out info))
        {
            if (info.dependIndexes == null || info.dependIndexes.Length == 0)
            {
                return null;
            }

            if (info.dependList != null)
                return info.dependList;

            // Builds the list in stored order and leaves out any index that GetFullName rejects,
            // so it can be shorter than dependIndexes.
            info.dependList = new List<string>(info.dependIndexes.Length);
            string depName = string.Empty;
            for (int i = 0; i < info.dependIndexes.Length; ++i)
            {
                if (GetFullName(info.dependIndexes[i], out depName))
                {
                    info.dependList.Add(depName);
                }
            }
            return info.dependList;
        }
        return null;
    }

    /// <summary>
    /// True for any asset that got a dependency record, and SetInfoList creates those only for
    /// non-empty dependency lists.
    /// </summary>
    public bool HasDepends(string fullPath)
    {
        if (m_DependInfoMap == null)
            return false;

        return m_DependInfoMap.ContainsKey(fullPath);
    }
    #endregion

    /// <summary>
    /// Index lookup with a bounds check: an out-of-range index or a null list gives false and an
    /// empty name.
    /// </summary>
    bool GetFullName(int fullNameIndex, out string fullName)
    {
        fullName = string.Empty;
        if (m_FullNameList != null && fullNameIndex >= 0 && fullNameIndex < m_FullNameList.Count)
        {
            fullName = m_FullNameList[fullNameIndex];
            return true;
        }
        return false;
    }

}
