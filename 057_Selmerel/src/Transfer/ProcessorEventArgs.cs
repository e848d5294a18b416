/*
 * Event arguments that carry an optional data object; the parameterless constructor leaves Value
 * null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ProcessorEventArgs : EventArgs
    {
        public ProcessorEventArgs()
        {
        }

        public ProcessorEventArgs(IDataObject value)
        {
            Value = value;
        }

        public IDataObject Value { get; set; }
    }
}
