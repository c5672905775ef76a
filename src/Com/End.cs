/*
 * A node that marks the end of a launch sequence: it reports done at once and does nothing when
 * started or ended.
 */
using FireEngine;

namespace Com
{
    public class End : WorkNode
    {
        public override bool isDone => true;

        public End(IKernel kernel) : base(kernel, "End")
        {
            
        }
        
        protected override void OnStart()
        {
        }

        protected override void OnEnd()
        {
        }
    }
}
