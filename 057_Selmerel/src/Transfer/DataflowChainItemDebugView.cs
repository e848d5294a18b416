/*
 * Debugger view for a DataflowChainItem that reuses the base view and casts its stored item back
 * to DataflowChainItem.
 */
namespace Selmerel.Transfer
{
    class DataflowChainItemDebugView : DataflowChainItemBaseDebugView
    {
        public DataflowChainItemDebugView(DataflowChainItem chainItem) : base(chainItem)
        {

        }

        DataflowChainItem ChainItem => (DataflowChainItem)ChainItemBase;
    }
}
