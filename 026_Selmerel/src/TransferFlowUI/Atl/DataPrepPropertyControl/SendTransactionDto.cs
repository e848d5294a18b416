/*
 * Carries the outcome of trying to send a properties-panel edit as a document transaction. It
 * holds flags for need, syntax, modification and semantics, the panel's command text and instance,
 * and the script and command message lists. Three predicates combine these flags. The main panel
 * uses the full transaction check, and Apply uses the current-command check.
 */
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl;

public class SendTransactionDto
{
    public bool IsTransactionRequired { get; set; }

    public bool IsPanelCommandSyntacticallyValid { get; set; }

    public bool IsPanelCommandModifiedFromOriginalCommand { get; set; }

    public string CurrentControlCommandText { get; set; }

    public AtlCommand CurrentCommandInstance { get; set; }

    public bool AreSemanticErrorsAbsent { get; set; }

    /// <summary>
    /// The init accessor replaces null with an empty list, and the backing default is empty, so
    /// both lists are never null.
    /// </summary>
    public LangMessageInfoList ScriptMessages { get => _ScriptMessages; init => _ScriptMessages = value ?? new(); }

    public LangMessageInfoList SelectedCommandMessage 
    { 
        get => _SelectedCommandMessage; 
        
        init => _SelectedCommandMessage = value ?? new(); 
    }

    private LangMessageInfoList _ScriptMessages { get; init; } = new();

    private LangMessageInfoList _SelectedCommandMessage { get; init; } = new();

    /// <summary>
    /// Semantic errors count as absent by default, and both message lists start empty.
    /// </summary>
    public SendTransactionDto(bool isTransactionRequired = false, bool isPanelCommandSyntacticallyValid = false, bool isPanelCommandModifiedFromOriginalCommand = false, string currentControlCommandText = "", AtlCommand currentCommandInstance = null, bool areSemanticErrorsAbsent = true)
    {
        IsTransactionRequired = isTransactionRequired;
        IsPanelCommandSyntacticallyValid = isPanelCommandSyntacticallyValid;
        IsPanelCommandModifiedFromOriginalCommand = isPanelCommandModifiedFromOriginalCommand;
        CurrentControlCommandText = currentControlCommandText;
        CurrentCommandInstance = currentCommandInstance;
        AreSemanticErrorsAbsent = areSemanticErrorsAbsent;
    }

    /// <summary>
    /// A null DTO leaves AreSemanticErrorsAbsent at false, unlike the default true of the other
    /// constructor. The message lists stay empty.
    /// </summary>
    public SendTransactionDto(AreSemanticErrorsAbsentDto errorsAbsentDto, bool isTransactionRequired = false, bool isPanelCommandSyntacticallyValid = false, bool isPanelCommandModifiedFromOriginalCommand = false, string currentControlCommandText = "", AtlCommand currentCommandInstance = null)
    {
        IsTransactionRequired = isTransactionRequired;
        IsPanelCommandSyntacticallyValid = isPanelCommandSyntacticallyValid;
        IsPanelCommandModifiedFromOriginalCommand = isPanelCommandModifiedFromOriginalCommand;
        CurrentControlCommandText = currentControlCommandText;
        CurrentCommandInstance = currentCommandInstance;

        if (errorsAbsentDto is null)
        {
            return;
        }

        AreSemanticErrorsAbsent = errorsAbsentDto.AreSemanticErrorsAbsent;

        ScriptMessages = errorsAbsentDto.ScriptMessages;

        SelectedCommandMessage = errorsAbsentDto.SelectedCommandMessage;
    }

    public SendTransactionDto(SendTransactionDto other)
    {
        IsTransactionRequired = other.IsTransactionRequired;

        IsPanelCommandSyntacticallyValid = other.IsPanelCommandSyntacticallyValid;

        IsPanelCommandModifiedFromOriginalCommand = other.IsPanelCommandModifiedFromOriginalCommand;

        CurrentControlCommandText = other.CurrentControlCommandText;

        CurrentCommandInstance = other.CurrentCommandInstance;

        AreSemanticErrorsAbsent = other.AreSemanticErrorsAbsent;

        // Copies the list references, so both DTOs share the same list objects.
        ScriptMessages = other.ScriptMessages;

        SelectedCommandMessage = other.SelectedCommandMessage;
    }

    /// <summary>
    /// Valid only when the panel text still matches the original command and both syntax and
    /// semantics pass.
    /// </summary>
    public bool IsTransactionValid()
    {
        return !IsPanelCommandModifiedFromOriginalCommand && AreLinguisticsValid();
    }

    public bool AreLinguisticsValid()
    {
        return IsPanelCommandSyntacticallyValid && AreSemanticErrorsAbsent;
    }

    /// <summary>
    /// Ignores script-wide messages and the semantic flag. For example, a clean selected command
    /// passes even when an earlier command raised a message.
    /// </summary>
    public bool AreCurrentCommandLinguisticsValid()
    {
        return IsPanelCommandSyntacticallyValid && SelectedCommandMessage?.Count == 0;
    }
}
