/*
 * Warn-and-ignore, value 0 and so the default, or throw an error.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum UnmappedOutputFieldAction
    {
        WarnAndIgnore,
        ThrowError
    }
}
