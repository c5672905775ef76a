/*
 * A panel that also serves as a navigation adapter. Return calls the inherited CloseSelfPanel,
 * help does nothing, and every visibility check returns true; subclasses may override each.
 */
using UnityEngine;

namespace Com
{
    public class StandardPanel : AbstractPanel, INavigationAdapter
    {
        public virtual void OnClickReturnButton()
        {
            CloseSelfPanel();
        }

        public virtual void OnClickHelpButton()
        {
        }

        public virtual bool IsHelpButtonVisible()
        {
            return true;
        }

        public virtual bool IsReturnButtonVisible()
        {
            return true;
        }

        public virtual bool IsNavigationVisible()
        {
            return true;
        }
    }
}
