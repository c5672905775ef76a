using System.Collections.Generic;
using FireEngine;

namespace Com
{
    /// <summary>
    /// Runs its children one after another: Start starts the first; when the running child is
    /// done it is ended and the next starts. Done when the last child is done.
    /// </summary>
    public class SequenceNode : WorkNode
    {
        private List<WorkNode> m_Nodes = new List<WorkNode>();
        private int m_Current = -1;
        private bool m_IsRunning;

        public SequenceNode(IKernel kernel, string nodeName) : base(kernel, nodeName)
        {
        }

        public void Append(WorkNode node)
        {
            m_Nodes.Add(node);
        }

        /// <summary>
        /// Reading isDone moves the sequence on, as LaunchModule polls it every frame.
        /// </summary>
        public override bool isDone
        {
            get
            {
                if (!m_IsRunning)
                    return false;
                while (m_Current < m_Nodes.Count && m_Nodes[m_Current].isDone)
                {
                    // The last child stays running until End, so it is ended exactly once there.
                    if (m_Current == m_Nodes.Count - 1)
                        return true;
                    m_Nodes[m_Current].End();
                    m_Current++;
                    m_Nodes[m_Current].Start();
                }
                return m_Current >= m_Nodes.Count;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            m_IsRunning = true;
            m_Current = 0;
            if (m_Nodes.Count > 0)
            {
                m_Nodes[0].Start();
            }
        }

        protected override void OnEnd()
        {
            if (m_IsRunning && m_Current < m_Nodes.Count)
            {
                m_Nodes[m_Current].End();
            }
            m_IsRunning = false;
            m_Current = -1;
            base.OnEnd();
        }
    }
}
