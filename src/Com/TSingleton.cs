/*
 * Provides two lazily created singleton bases. TMonoSingleton<T> first looks for an existing
 * component of type T in the scene. Failing that, it adds one at the path given by a
 * TMonoSingletonAttribute on T, or on a new GameObject kept across scene loads, and calls
 * OnSingletonInit on that new component. Once the application is quitting, it returns whatever is
 * cached, which may be null. TSingleton<T> builds T with new, and ResetInstance replaces the
 * cached instance.
 */
using System;

namespace Com
{
    public abstract class TMonoSingleton<T> : UnityEngine.MonoBehaviour where T : TMonoSingleton<T>
    {
        // static instance
        private static T m_Instance;

        public static T S
        {
            get
            {
                // Unity's overloaded == makes a destroyed component compare equal to null, and the
                // quitting check stops a replacement from being created during shutdown.
                if (m_Instance == null && !ApplicationExtend.isQuiting)
                {
                    m_Instance = UnityEngine.GameObject.FindObjectOfType(typeof(T)) as T;
                    if (m_Instance == null)
                    {
                        var type = typeof(T);
                        var attributes = type.GetCustomAttributes(true);
                        // Only the first TMonoSingletonAttribute found is used.
                        for (var i = 0; i < attributes.Length; ++i)
                        {
                            var attribute = attributes[i] as TMonoSingletonAttribute;
                            if (attribute == null)
                                continue;
                            m_Instance = CreateComponentOnGameObject(attribute.absolutePath);
                            break;
                        }

                        if (m_Instance == null)
                        {
                            var singleton = new UnityEngine.GameObject("Singleton of " + typeof(T).Name);
                            UnityEngine.GameObject.DontDestroyOnLoad(singleton);
                            m_Instance = singleton.AddComponent<T>();
                        }

                        // OnSingletonInit runs only for a component created here, not for one that
                        // was already found in the scene.
                        m_Instance.OnSingletonInit();
                    }
                }

                return m_Instance;
            }
        }

        protected static T CreateComponentOnGameObject(string path)
        {
            // When the path resolves to no GameObject, a new persistent one is made, so the
            // component is always added somewhere.
            var go = GameObjectHelper.FindGameObject(null, path, true);
            if (go == null)
            {
                go = new UnityEngine.GameObject("Singleton of " + typeof(T).Name);
                UnityEngine.GameObject.DontDestroyOnLoad(go);
            }

            return go.AddComponent<T>();
        }

        // 保证外部无法 new 一个新的实例
        protected TMonoSingleton()
        {
        }

        // 给子类重载用的方法
        protected virtual void OnSingletonInit()
        {
        }
    }

    /// <summary>
    /// 场景单例组件创建特性，指定了创建该组件的路径
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TMonoSingletonAttribute : Attribute
    {
        private string m_AbsolutePath;

        public TMonoSingletonAttribute(string relativePath)
        {
            // The argument is stored unchanged and exposed as absolutePath.
            m_AbsolutePath = relativePath;
        }

        public string absolutePath
        {
            get { return m_AbsolutePath; }
        }
    }

    public class TSingleton<T> : ISingleton
        where T : TSingleton<T>, new()
    {
        // static instance
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                    m_Instance.OnSingletonInit();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Replaces the cached instance and runs OnSingletonInit on it; any reference already held
        /// to the old instance keeps pointing at it.
        /// </summary>
        public static T ResetInstance()
        {
            m_Instance = new T();
            m_Instance.OnSingletonInit();
            return m_Instance;
        }

        // 给子类重载用的方法
        protected virtual void OnSingletonInit()
        {
        }
    }
}
