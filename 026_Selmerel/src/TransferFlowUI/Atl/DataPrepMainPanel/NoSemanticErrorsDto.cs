/*
 * Pairs an editor controller with a command's UI info as input to the no-errors test.
 * ProcessCommandAddition passes the auxiliary controller and PerformAction the main one.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;

namespace Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;

public class NoSemanticErrorsDto
{
    public DataPrepUICommandInfo CurrentCommandInfo { get; init; }
        
    public IAtlCommandEditorController Controller { get; init; }

    public NoSemanticErrorsDto(
        IAtlCommandEditorController controller,
        DataPrepUICommandInfo currentCommandInfo)
    {
        Controller = controller;
        CurrentCommandInfo = currentCommandInfo;
    }
}
