/*
 * Passes one TraceItem to event handlers through the public Item field.
 */
namespace Selmerel.Core
{
    public class TraceItemEventArgs : EventArgs
    {
        public TraceItem Item;

        public TraceItemEventArgs(TraceItem item)
        {
            Item = item;
        }
    }
}
