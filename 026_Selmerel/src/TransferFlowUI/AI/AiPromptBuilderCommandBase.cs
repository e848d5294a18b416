/*
 * Base for prompt builder commands that puts them in the PromptBuilder category.
 */
namespace Selmerel.TransferFlowUI.AI;

public abstract class AiPromptBuilderCommandBase : AiTemplateCommandBase
{
    public AiPromptBuilderCommandBase()
    {
        Category = "PromptBuilder";
    }
}
