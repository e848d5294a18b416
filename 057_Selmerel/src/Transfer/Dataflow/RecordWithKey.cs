/*
 * Mutable value type pairing a RecordObject with its ObjectKey; GetOrderedRecords yields it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal struct RecordWithKey
{
    public RecordObject Record;
    public ObjectKey Key;
}
