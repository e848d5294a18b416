/*
 * Database write settings on top of a DB layout: write type, insert batch size, output port type,
 * sync support, key fields and case sensitivity.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface IHasDbWriteStrategy : IHasDbLayout
    {
        TableWriteType TableWriteType { get; set; }
        int InsertBatchSize { get; set; }
        WritePortType OutputPortType { get; set; }
        bool SupportsSync { get; }
        /// <summary>
        /// KeyFields has no setter, so callers change the returned list in place rather than
        /// replacing it.
        /// </summary>
        List<string> KeyFields { get; }
        bool IsCaseSensitive { get; set; }
    }
}
