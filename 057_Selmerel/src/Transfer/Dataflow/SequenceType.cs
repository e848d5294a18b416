/*
 * Four sequence sources with explicit values 0 to 3; Process is the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SequenceType
    {
        Process = 0,
        Persisted = 1,
        IdentityColumn = 2,
        DbSequenceObject = 3
    }
}
