/*
 * Carries the result of a semantic check: a pass flag plus the messages for the whole script and
 * for the selected command. The parameterless form means a pass with an empty script list and a
 * null command list. The one-flag form leaves both lists null.
 */
using Selmerel.Parser;

namespace Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;

public class AreSemanticErrorsAbsentDto
{
    public bool AreSemanticErrorsAbsent { get; init; }

    public LangMessageInfoList ScriptMessages { get; init; }

    public LangMessageInfoList SelectedCommandMessage { get; init; }

    public AreSemanticErrorsAbsentDto() 
    {
        AreSemanticErrorsAbsent = true;
        ScriptMessages = new LangMessageInfoList();
    }

    public AreSemanticErrorsAbsentDto(
        bool areSemanticErrorsAbsent)
    {
        AreSemanticErrorsAbsent = areSemanticErrorsAbsent;
    }
    
    public AreSemanticErrorsAbsentDto(
        bool areSemanticErrorsAbsent, 
        LangMessageInfoList scriptMessages,
        LangMessageInfoList selectedCommandMessage)
    {
        AreSemanticErrorsAbsent = areSemanticErrorsAbsent;
        ScriptMessages = scriptMessages;
        SelectedCommandMessage = selectedCommandMessage;
    }
}
