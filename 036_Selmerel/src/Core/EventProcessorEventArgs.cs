/*
 * Event data carrying a byte payload, an EventListener and a record.
 */
using System;

namespace Selmerel.Core
{
    public class EventProcessorEventArgs : EventArgs
    {
        public byte[] Data;
        public EventListener Listener;
        public IDataObject Record;
    }
}
