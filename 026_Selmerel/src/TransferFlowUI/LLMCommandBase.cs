/*
 * Base for commands in category "LLMCommandBase"; DocumentWindowCatalog casts the selected
 * document to a generation-template window.
 */
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI;

public class LLMCommandBase: CommandBaseWPF
{
    public LLMCommandBase()
    {
        Category = "LLMCommandBase";
    }

    protected DocumentWindowLLMGenerationTemplate DocumentWindowCatalog 
        => (DocumentWindowLLMGenerationTemplate)IdeManager.Instance.SelectedDocument;
}
