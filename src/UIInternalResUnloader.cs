/*
 * Unloads the listed assets through Resources.UnloadAsset when this object is destroyed, skipping
 * empty slots.
 */
using UnityEngine;

public class UIInternalResUnloader : MonoBehaviour
{
    [SerializeField]
    private Object[]  m_ResObjs;

    void Awake()
    {
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_ResObjs.Length; ++i)
        {
            if (m_ResObjs[i] != null)
            {
                UnityEngine.Resources.UnloadAsset(m_ResObjs[i]);
            }
        }
    }
}
