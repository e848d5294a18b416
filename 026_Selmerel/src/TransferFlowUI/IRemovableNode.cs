/*
 * Lets a node handle its own removal, or removal for a given set of node strings.
 */
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI
{
    public interface IRemovableNode
    {
        void HandleRemove();

        void HandleRemove(IEnumerable<string> nodes);
    }
}
