namespace Selmerel.Transfer
{
    /// <summary>
    /// What the debugger shows for a dataflow chain step.
    /// </summary>
    internal class DataflowChainItemBaseDebugView
    {
        protected readonly DataflowChainItemBase ChainItemBase;

        public DataflowChainItemBaseDebugView(DataflowChainItemBase chainItem)
        {
            ChainItemBase = chainItem;
        }

        public string DisplayName => ChainItemBase.DisplayName;

        public FlowDocumentItemAction Action => ChainItemBase.Action;

        public bool IsSetProcessor => ChainItemBase.IsSetProcessor;

        public bool RequiresOrderedInput => ChainItemBase.RequiresOrderedInput;
    }
}
