/*
 * Models units of work that callers start and end. WorkNode.Start records a tick timestamp, logs,
 * and calls OnStart; End calls OnEnd and logs the elapsed milliseconds. ConditionNode evaluates
 * its condition on start and starts only the chosen branch. It reports done when that branch is
 * done and ends only that branch. NullWorkNode does nothing and always reports done.
 */
using System;
using FireEngine;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// 传统条件分支节点（if-else）
    /// </summary>
    public class ConditionNode : WorkNode
    {
        private Condition m_Condition;
        private WorkNode m_TrueNode;
        private WorkNode m_FalseNode;
        private bool m_Value;
        private bool m_IsRunning;

        public override bool isDone
        {
            get
            {
                // Before Start and after End, the node reports not done, even if a branch reports
                // done.
                if (!m_IsRunning)
                    return false;

                return (m_Value ? m_TrueNode.isDone : m_FalseNode.isDone);
            }
        }

        public ConditionNode(IKernel kernel, string nodeName, Condition condition, WorkNode trueNode, WorkNode falseNode)
            : base(kernel, nodeName)
        {
            m_Condition = condition;
            m_TrueNode = trueNode;
            m_FalseNode = falseNode;
            m_Value = false;
            m_IsRunning = false;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The condition is read once per start, so later changes do not switch branches until
            // the node is started again.
            m_Value = m_Condition.Value();
            m_IsRunning = true;
            if (m_Value)
            {
                m_TrueNode.Start();
            }
            else
            {
                m_FalseNode.Start();
            }
        }

        protected override void OnEnd()
        {
            // Ending a node that never started leaves both branches untouched, and clearing the
            // flag makes isDone return false afterwards.
            if (m_IsRunning)
            {
                if (m_Value)
                {
                    m_TrueNode.End();
                }
                else
                {
                    m_FalseNode.End();
                }
            }

            m_IsRunning = false;
            base.OnEnd();
        }
    }

    public abstract class WorkNode
    {
        protected IKernel m_Kernel;
        protected string m_NodeName;
        public virtual bool isDone
        {
            get { return false; }
        }

        private long m_StartTime;
        private string m_Tag = "WorkNode";

        public WorkNode(IKernel kernel, string nodeName)
        {
            m_Kernel = kernel;
            m_NodeName = nodeName;
        }

        /// <summary>
        /// A call passing only kernel and name binds to the two-parameter constructor, so the tag
        /// stays "WorkNode".
        /// </summary>
        public WorkNode(IKernel kernel, string nodeName, string tag = "WorkNode")
        {
            m_Kernel = kernel;
            m_NodeName = nodeName;
            m_Tag = tag;
        }

        public void Start()
        {
            m_StartTime = DateTime.Now.Ticks;
            Debugger.LogInfoF("[{0}::Start]{1} time:{2}", m_Tag, m_NodeName, Time.time);
            OnStart();
        }

        public void End()
        {
            OnEnd();
            // DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds, e.g.
            // 25,000,000 ticks is 2500 ms. If End runs without Start, m_StartTime is 0 and the
            // cost is the full current tick count.
            var cost = (DateTime.Now.Ticks - m_StartTime) / 10000;
            Debugger.LogInfoF("[{0}::OnEnd]{1} time:{2} cost:{3}", m_Tag, m_NodeName, Time.time, cost);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnEnd()
        {
        }

        protected virtual string GetStartUploadData()
        {
            return string.Empty;
        }

        protected virtual string GetEndStartUploadData()
        {
            return string.Empty;
        }
    }

    public class NullWorkNode : WorkNode
    {
        /// <summary>
        /// Always done, so waiting on this node completes at once.
        /// </summary>
        public override bool isDone => true;

        public NullWorkNode(IKernel kernel) : base(kernel, "NullWorkNode")
        {
        }
    }
}
