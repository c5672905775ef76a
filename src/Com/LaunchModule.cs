/*
 * Builds the launch flow as a tree of work nodes and drives it. Launch runs a sequence that loads
 * the splash-stage global resources and then reaches End, while OnReset runs a sequence holding
 * only End. OnUpdate polls the root's isDone each frame and, once it is true, ends the root and
 * drops it. Nodes come from LaunchNodeType values through CreateNode.
 */
using FireEngine;

namespace Com
{
    public class LaunchModule : ILogicModule
    {
        private SequenceNode m_RootNode;

        public void Launch()
        {
            //创建节点树
            m_RootNode = new SequenceNode(m_Kernel, "LaunchNode");
            m_RootNode.Append(CreateNode(LaunchNodeType.SplashGlobalResLoad));
            m_RootNode.Append(CreateNode(LaunchNodeType.End));
            m_RootNode.Start();
        }

        protected override void OnReset()
        {
            m_RootNode = new SequenceNode(m_Kernel, "OnResetNode");
            m_RootNode.Append(CreateNode(LaunchNodeType.End));
            m_RootNode.Start();
        }

        protected override void OnUpdate()
        {
            //驱动节点运行
            if (m_RootNode != null)
            {
                // The root is set to null after End, so End runs once per tree and the polling
                // stops.
                if (m_RootNode.isDone)
                {
                    m_RootNode.End();
                    m_RootNode = null;
                }
            }
        }

        #region 格式化接口

        /// <summary>
        /// 创建条件节点（含两个子节点）
        /// </summary>
        private ConditionNode CreateConditionNode(string nodeName, Condition condition, LaunchNodeType trueType,
            LaunchNodeType falseType)

        {
            return new ConditionNode(m_Kernel, nodeName, condition, CreateNode(trueType),
                CreateNode(falseType));
        }

        /// <summary>
        /// 创建并发节点
        /// </summary>
        private ParallelNode CreateParallelNode(string nodeName, params object[] types)
        {
            if (types == null)
            {
                return null;
            }

            var node = new ParallelNode(m_Kernel, nodeName);
            for (int i = 0; i < types.Length; i++)
            {
                // Each argument is unboxed to LaunchNodeType, which throws InvalidCastException
                // for any other type; null children are skipped.
                var type = (LaunchNodeType) types[i];
                var childNode = CreateNode(type);
                if (childNode != null)
                {
                    node.Append(childNode);
                }
            }

            return node;
        }

        /// <summary>
        /// 创建顺序节点
        /// </summary>
        private SequenceNode CreateSequenceNode(string nodeName, params object[] types)
        {
            if (types == null)
            {
                return null;
            }

            var node = new SequenceNode(m_Kernel, nodeName);
            for (int i = 0; i < types.Length; i++)
            {
                // Same unboxing rule as the parallel builder; children run in argument order.
                var type = (LaunchNodeType) types[i];
                var childNode = CreateNode(type);
                if (childNode != null)
                {
                    node.Append(childNode);
                }
            }

            return node;
        }

        /// <summary>
        /// 创建执行节点
        /// </summary>
        private WorkNode CreateNode(LaunchNodeType type, params object[] args)
        {
            switch (type)
            {
                case LaunchNodeType.SplashGlobalResLoad:
                    return new SplashGlobalResLoadNode(m_Kernel);
                case LaunchNodeType.End:
                    return new End(m_Kernel);
            }
            // Types that are not handled above yield null.
            return null;
        }

        #endregion

    }
}
