/*
 * Keeps loaded assets in a dictionary keyed by full name so callers can fetch or clone them later.
 * SetResource fills it, GetResource and Instantiate read it, and ReleaseAll empties it.
 */
using UnityEngine;
using System.Collections.Generic;
using FireEngine;
using Com;

public class ResourceMgr : TSingleton<ResourceMgr>
{
    Dictionary<string, Object> m_ResDict = new Dictionary<string, Object>();
    /// <summary>
    /// 根据名字获取资源
    /// </summary>
    /// <param name="fullName">资源路径</param>
    /// <returns>资源</returns>
    public Object GetResource(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            return null;
        }

        if (m_ResDict.ContainsKey(fullName))
        {
            return m_ResDict[fullName];
        }
        return null;
    }

    /// <summary>
    /// 存储资源
    /// </summary>
    /// <param name="fullName">资源路径</param>
    /// <param name="res">资源</param>
    public void SetResource(string fullName, Object res)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            return;
        }

        // Unity's null check also treats destroyed objects as null, so storing one removes the
        // entry.
        if (res == null)
        {
            m_ResDict.Remove(fullName);
            return;
        }

        m_ResDict[fullName] = res;
    }

    /// <summary>
    /// 实例化资源
    /// </summary>
    /// <param name="fullName">资源路径</param>
    /// <returns>实例化好的物体</returns>
    public GameObject Instantiate(string fullName)
    {
        // Only a stored GameObject is cloned; any other asset type, or a missing name, gives null.
        GameObject res = GetResource(fullName) as GameObject;
        if (res != null)
        {
            return GameObject.Instantiate(res);
        }
        return null;
    }

    /// <summary>
    /// Drops the references only; the assets themselves are not unloaded here.
    /// </summary>
    public void ReleaseAll()
    {
        m_ResDict.Clear();
    }
}
