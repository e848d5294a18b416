namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Kinds of edits made to the list of data prep commands.
    /// </summary>
    public enum DataPrepActionType
    {
        AddCommand,
        DeleteCommand,
        ModifyCommand,
        CommandSelected,
        Add,
        AddNewCommand,
        AddRange,
        Append,
        CommandAdded,
        CommandDeleted,
        CommandInserted,
        CommandModified,
        CommandUpdated,
        Delete,
        DeleteDataPrepCommands,
        DeleteUiCommandInfo,
        EditCommand,
        Modify,
        MoveUpOrDown,
        None,
        Select
    }
}
