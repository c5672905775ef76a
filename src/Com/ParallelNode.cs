/*
 * Runs a set of WorkNode children side by side. OnStart sets the running flag and starts each
 * child in append order, isDone polls every child, and OnEnd ends the children before the base end
 * step runs. Because of the flag, isDone is false before Start and after End whatever the children
 * report. With no children, isDone is true as soon as the node starts.
 */
using System.Collections.Generic;
using FireEngine;

namespace Com
{
    /// <summary>
    /// Starts all its children together; done when every child is done. End ends them all.
    /// </summary>
    public class ParallelNode : WorkNode
    {
        private List<WorkNode> m_Nodes = new List<WorkNode>();
        private bool m_IsRunning;

        public ParallelNode(IKernel kernel, string nodeName) : base(kernel, nodeName)
        {
        }

        public void Append(WorkNode node)
        {
            m_Nodes.Add(node);
        }

        public override bool isDone
        {
            get
            {
                if (!m_IsRunning)
                    return false;
                for (int i = 0; i < m_Nodes.Count; i++)
                {
                    if (!m_Nodes[i].isDone)
                        return false;
                }
                return true;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            m_IsRunning = true;
            for (int i = 0; i < m_Nodes.Count; i++)
            {
                m_Nodes[i].Start();
            }
        }

        protected override void OnEnd()
        {
            // Ending a node that never started, or ending it a second time, leaves the children
            // alone.
            if (m_IsRunning)
            {
                for (int i = 0; i < m_Nodes.Count; i++)
                {
                    m_Nodes[i].End();
                }
            }
            m_IsRunning = false;
            base.OnEnd();
        }
    }
}
