using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Chain items by name, in the order they were added.
    /// </summary>
    internal class ProcessorChainItemList : NamedObjectList<DataflowChainItemBase>
    {
        public ProcessorChainItemList()
        {
        }

        public ProcessorChainItemList(IEnumerable<DataflowChainItemBase> items) : base(items)
        {
        }

        public FlowDocumentItemAction[] Actions => this.Select(item => item.Action).ToArray();

        /// <summary>Items that no set processor, single processor or workflow task follows.</summary>
        public IEnumerable<DataflowChainItemBase> TerminalActions => this.Where(item =>
            item.FollowingSetProcessors.Count == 0 && item.FollowingSingleProcessors.Count == 0 &&
            item.FollowingScopedProcessors.Count == 0 && item.FollowingWorkflowTasks.Count == 0);

        public IEnumerable<DataflowChainItemBase> NonSingletonSetActions =>
            this.Where(item => item.Action.IsSetProcessor && !item.Action.IsSingleton);

        public IEnumerable<DataflowChainItemBase> SingleActions => this.Where(item => item.Action.IsSingleProcessor);
    }
}
