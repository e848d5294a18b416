/*
 * Bundles the inputs for the semantic check: the editor controller, the index of the command to
 * check, and optional text that replaces that command's stored text.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;

namespace Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;

public class AreSemanticErrorsAbsentInputDto
{
    public IAtlCommandEditorController Controller { get; init; }
        
    public int CommandIndex { get; set; }
        
    private DataPrepUICommandInfo CurrentCommandInfo { get; init; } = DataPrepUICommandInfo.GetNullCommandInfo();

    public string CommandText { get; set; } = "";

    public AreSemanticErrorsAbsentInputDto(NoSemanticErrorsDto noSemanticErrorsDto)
    {
        Controller = noSemanticErrorsDto.Controller;
        CurrentCommandInfo = noSemanticErrorsDto.CurrentCommandInfo;
        // A null current command info gives index -1, so the checked script gets no commands.
        // CommandText stays empty, so the stored command text is used.
        CommandIndex = noSemanticErrorsDto.CurrentCommandInfo?.CommandIndex ?? -1;
    }

    public AreSemanticErrorsAbsentInputDto(
        IAtlCommandEditorController controller,
        int commandIndex,
        string commandText)
    {
        Controller = controller;
        CommandIndex = commandIndex;
        CommandText = commandText;
    }
}
