/*
 * Join settings built on the dataflow library's own key and join types, with a sort flag for each
 * input.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataContracts
{
    public class JoinConfiguration
    {
        public JoinMergeKey[] JoinKeys { get; set; }
        public RelationalJoinType JoinType { get; set; }
        public bool SortLeftInput { get; set; }
        public bool SortRightInput { get; set; }
    }

}
