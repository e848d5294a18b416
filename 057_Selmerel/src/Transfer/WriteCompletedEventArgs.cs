/*
 * Defines the handler delegate and the event data that carries the record whose write has
 * completed.
 */
using System;

namespace Selmerel.Transfer
{
    public delegate void WriteCompletedEventHandler(object sender, WriteCompletedEventArgs args);
    public class WriteCompletedEventArgs : EventArgs
    {
        public readonly RecordObject Record;

        public WriteCompletedEventArgs(RecordObject record)
        {
            this.Record = record;
        }
    }
}
