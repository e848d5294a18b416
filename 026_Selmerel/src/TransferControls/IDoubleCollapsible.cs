/*
 * Extends collapsible behavior with separate state queries and expand or collapse operations for
 * parents and for children.
 */
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public interface IDoubleCollapsible : ICollapsible
    {
        bool AreParentsExpanded { get; }

        bool AreChildrenExpanded { get; }

        void ExpandParents();

        void ExpandChildren();

        void CollapseParents();

        void CollapseChildren();
    }
}
