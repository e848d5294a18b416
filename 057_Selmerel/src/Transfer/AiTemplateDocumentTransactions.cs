/*
 * Records one undoable change to an AI template or a prompt template as a Before/After pair. Each
 * constructor fills only the matching property of both items and leaves the other one null. Undo
 * works by swapping the two items.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.Transfer;

public class AiTemplateDocumentTransaction : DocumentTransactionBase
{
    public AiTemplateDocumentTransactionItem Before;
    public AiTemplateDocumentTransactionItem After; 
    public AiTemplateDocumentTransactionType ChangeType;
    public AiTemplateDocumentTransaction() {}
    
    public AiTemplateDocumentTransaction(
        AiTemplateDocumentTransactionType changeType,
        string description,
        AiTemplate before,
        AiTemplate after)
    {
        this.Description = description;
        ChangeType = changeType;
        Before = new AiTemplateDocumentTransactionItem
        {
            AiTemplate = before
        };
        After = new AiTemplateDocumentTransactionItem
        {
            AiTemplate = after
        };
    }
    
    public AiTemplateDocumentTransaction(AiTemplateDocumentTransactionType changeType, string description, PromptTemplate before,
        PromptTemplate currentPromptTemplate)
    {
        this.Description = description;
        ChangeType = changeType;
        Before = new AiTemplateDocumentTransactionItem
        {
            PromptTemplate = before
        };
        After = new AiTemplateDocumentTransactionItem
        {
            PromptTemplate = currentPromptTemplate
        };
    }

    /// <summary>
    /// Swapping makes the same transaction describe the reverse change, so calling this twice
    /// restores the original direction.
    /// </summary>
    public override void ToggleForUndo()
    {
        var before = Before;
        var after = After;
        After = before;
        Before = after;     
    }

    /// <summary>
    /// Returns the same fixed text whatever the change type or content.
    /// </summary>
    public override string BuildText()
    {
        return "Multiple Items";
    }
}
/// <summary>
/// Wraps one of the two template kinds; the transaction constructors set exactly one of these
/// properties.
/// </summary>
public class AiTemplateDocumentTransactionItem
{
    public AiTemplate AiTemplate { get; set; }
    public PromptTemplate PromptTemplate { get; set; }
}
