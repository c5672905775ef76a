/*
 * Keeps items in an array that grows by doubling, with count marking how many leading slots are in
 * use. Add and Insert make room through Grow, and RemoveAt shifts later items down and clears the
 * freed slot. The indexers and RemoveAt check the index against count, not against the buffer
 * length.
 */
using System;

namespace FireEngine
{
    /// <summary>
    /// Growable list whose backing array is exposed as buffer; items sit in buffer[0..count).
    /// </summary>
    public class RapidList<T>
    {
        T[] m_Buffer = new T[8];
        int m_Count;

        public T[] buffer { get { return m_Buffer; } }
        public int count { get { return m_Count; } }

        public int capacity
        {
            get { return m_Buffer.Length; }
            set
            {
                // Shrinking below count is clamped so no live item is dropped: with 5 items,
                // setting capacity to 2 leaves a buffer of length 5.
                if (value < m_Count) value = m_Count;
                Array.Resize(ref m_Buffer, value);
            }
        }

        public T this[int index]
        {
            get
            {
                // The unsigned compare also rejects negatives: -1 becomes 4294967295, which is
                // above any count.
                if ((uint)index >= (uint)m_Count) throw new ArgumentOutOfRangeException("index");
                return m_Buffer[index];
            }
            set
            {
                if ((uint)index >= (uint)m_Count) throw new ArgumentOutOfRangeException("index");
                m_Buffer[index] = value;
            }
        }

        void Grow()
        {
            // Doubles the buffer when it is full (8, 16, 32). Math.Max gives 8 when capacity was
            // set to 0 on an empty list.
            if (m_Count == m_Buffer.Length) capacity = Math.Max(8, m_Buffer.Length * 2);
        }

        public void Add(T item)
        {
            Grow();
            m_Buffer[m_Count++] = item;
        }

        public void Insert(int index, T item)
        {
            // index may equal count, which appends.
            if ((uint)index > (uint)m_Count) throw new ArgumentOutOfRangeException("index");
            Grow();
            // Moves the tail one slot right: with 3 items and index 1, items 1 and 2 move to slots
            // 2 and 3.
            Array.Copy(m_Buffer, index, m_Buffer, index + 1, m_Count - index);
            m_Buffer[index] = item;
            m_Count++;
        }

        public int IndexOf(T item)
        {
            return Array.IndexOf(m_Buffer, item, 0, m_Count);
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if ((uint)index >= (uint)m_Count) throw new ArgumentOutOfRangeException("index");
            m_Count--;
            Array.Copy(m_Buffer, index + 1, m_Buffer, index, m_Count - index);
            // Resets the freed last slot so the buffer keeps no leftover reference.
            m_Buffer[m_Count] = default(T);
        }

        public void Clear()
        {
            Array.Clear(m_Buffer, 0, m_Count);
            m_Count = 0;
        }

        public T[] ToArray()
        {
            var result = new T[m_Count];
            Array.Copy(m_Buffer, result, m_Count);
            return result;
        }
    }
}
