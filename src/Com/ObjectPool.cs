using System.Collections.Generic;
using FireEngine;

namespace Com
{
    /// <summary>
    /// Keeps up to capacity released objects for reuse. A pooled ICacheAble is reset with
    /// Reset2Cache when released and carries cacheFlag while it waits in the pool.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private Stack<T> m_Pool;
        private int m_Capacity;

        public ObjectPool(int capacity)
        {
            m_Capacity = capacity;
            m_Pool = new Stack<T>();
        }

        public T Get()
        {
            T item = m_Pool.Count > 0 ? m_Pool.Pop() : new T();
            var cacheAble = item as ICacheAble;
            if (cacheAble != null)
            {
                cacheAble.cacheFlag = false;
            }
            return item;
        }

        public void Release(T item)
        {
            var cacheAble = item as ICacheAble;
            if (cacheAble != null)
            {
                cacheAble.Reset2Cache();
                cacheAble.cacheFlag = true;
            }
            if (m_Pool.Count < m_Capacity)
            {
                m_Pool.Push(item);
            }
        }
    }
}
