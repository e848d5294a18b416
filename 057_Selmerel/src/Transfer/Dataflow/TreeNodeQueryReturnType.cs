/*
 * Four record selection modes: all, first N, Nth record, last N.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TreeNodeQueryReturnType 
    {
        ReturnAll,
        ReturnFirstN,
        ReturnNthRecord,
        ReturnLastN,
    }
}
