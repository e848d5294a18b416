/*
 * None is last (value 6), so the enum's default value is AddCommand, not None.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum DataPrepActionType
    {
        AddCommand,
        DeleteCommand,
        ModifyCommand,
        CommandSelected,
        AddRange,
        MoveUpOrDown,
        None,
    }
}
