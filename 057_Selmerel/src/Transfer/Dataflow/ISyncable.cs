/*
 * Contract for a named target with a layout and database info that also gives key fields, a write
 * type and an insert batch size.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{ 
    public interface ISyncable : IHasDbLayout, IHasLayout, INamed, IHasDbInfo
    {
        List<string> KeyFields { get; }
        TableWriteType TableWriteType { get; }
        int InsertBatchSize { get; }
    }
}
