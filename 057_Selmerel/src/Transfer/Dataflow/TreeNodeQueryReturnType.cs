using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TreeNodeQueryReturnType 
    {
        ReturnAll,
        ReturnFirstN,
        ReturnNthRecord,
        ReturnLastN,
        Any,
        First,
        Last,
        Position
    }
}
