/*
 * Event data carrying one record produced by the pipeline; Processed must be set at creation.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class ReturnRecordEventArgs : EventArgs
    {
        /// <summary>
        /// The processed record.
        /// </summary>
        public required IDataObject Processed { get; init; }
    }
}
