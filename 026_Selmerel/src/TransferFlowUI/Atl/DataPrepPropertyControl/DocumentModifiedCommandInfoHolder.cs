/*
 * Value type that pairs a command's UI info with its parsed command. The parameterless constructor
 * fills in the null info and a new null command, but default(DocumentModifiedCommandInfoHolder)
 * skips it and leaves both null.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl;

public struct DocumentModifiedCommandInfoHolder
{
    public DataPrepUICommandInfo UiCommandInfo { get; }
    
    public AtlCommand Command { get; }

    public DocumentModifiedCommandInfoHolder(DataPrepUICommandInfo uiCommandInfo)
    {
        UiCommandInfo = uiCommandInfo;

        Command = uiCommandInfo.Command;
    }

    public DocumentModifiedCommandInfoHolder()
    {
        UiCommandInfo = DataPrepUICommandInfo.Null;

        Command = new AtlNullCommand();
    }
}
