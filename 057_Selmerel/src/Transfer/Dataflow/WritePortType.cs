/*
 * Four write port layouts; None is value 3, not the default 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum WritePortType
    {
        Single,
        OneForEachAction,
        NoOutput,
        None
    }
}
