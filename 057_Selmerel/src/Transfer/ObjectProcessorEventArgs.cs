/*
 * Event data carrying a single value, set at initialization.
 */
using System;

namespace Selmerel.Transfer
{
    public class ObjectProcessorEventArgs : EventArgs
    {
        public object Value { get; init; }
    }
}
