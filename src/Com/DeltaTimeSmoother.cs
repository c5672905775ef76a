/*
 * Keeps the most recent maxCount frame times and publishes their mean after each Push. For
 * example, with maxCount 3, pushing 0.1, 0.2, 0.3 and 0.4 leaves 0.2, 0.3 and 0.4, giving 0.3.
 */
using System.Collections.Generic;

namespace Com
{
    
    public class DeltaTimeSmoother
    {
        Queue<float> m_DeltaTimeQueue;
        private int m_MaxCount = 0;
        private float m_LastSmoothDeltaTime = 0f;
        public float smoothDeltaTime { get { return m_LastSmoothDeltaTime; } }
        public DeltaTimeSmoother(int maxCount)
        {
            m_DeltaTimeQueue = new Queue<float>(maxCount);
            m_MaxCount = maxCount;
        }

        public void Push(float deltaTime)
        {
            if (m_DeltaTimeQueue.Count >= m_MaxCount)
            {
                m_DeltaTimeQueue.Dequeue();
            }
            m_DeltaTimeQueue.Enqueue(deltaTime);
            Update();
        }

        /// <summary>
        /// Empties the window but keeps the last smoothed value until the next Push.
        /// </summary>
        public void Clean()
        {
            m_DeltaTimeQueue.Clear();
        }

        void Update()
        {
            Queue<float>.Enumerator iter = m_DeltaTimeQueue.GetEnumerator();
            float total = 0;
            while (iter.MoveNext())
            {
                total += iter.Current;
            }
            iter.Dispose();
            // The count is at least one here, because Update runs right after Enqueue.
            m_LastSmoothDeltaTime = total / m_DeltaTimeQueue.Count;
        }
    }
    
}
