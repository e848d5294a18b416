/*
 * Six choices between a new and an existing value, New being 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SyncSurvivedValueType
    {
        New,
        Existing,
        NewValueIfExistingIsNull,
        ExistingValueIfNewIsNull,
        Higher,
        Lower,
    }
}
