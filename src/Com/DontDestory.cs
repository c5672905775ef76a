/*
 * Keeps each GameObject carrying this component alive across scene loads and lists it in a static
 * registry, which allDontDestoryObjs returns as a new array; destroying the object removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com
{
    public class DontDestory : MonoBehaviour
    {
        static List<GameObject> m_AllDontDestoryObjs = new List<GameObject>();
        public static GameObject[] allDontDestoryObjs { get { return m_AllDontDestoryObjs.ToArray(); } }

        private void Awake()
        {
            m_AllDontDestoryObjs.Add(gameObject);
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (m_AllDontDestoryObjs.Contains(gameObject))
            {
                m_AllDontDestoryObjs.Remove(gameObject);
            }
        }
    }
}
