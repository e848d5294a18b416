/*
 * Leaf tree node for one LLM entry; its Data is the entry itself, and it starts with no children.
 */
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.BaseControls;

public class AiLlmTreeNodeViewModel : AiTreeNodeViewModel
{
    public LlmModel LlmInfo { get; }
    public override DocumentTemplateViewType ViewType { get; set; } = DocumentTemplateViewType.Llm;
    #region Constructors

    public AiLlmTreeNodeViewModel(LlmModel llmInfo, TreeViewBaseWPF treeView) : base(llmInfo.Name, treeView)
    {
        HeaderText = llmInfo.Name;
        // Example: name A with model m gives the header "A (m)"; a null config or a blank model
        // leaves just the name.
        if (!string.IsNullOrWhiteSpace(llmInfo.Config?.Model))
        {
            HeaderText += $" ({llmInfo.Config?.Model})";
        }
        LlmInfo   = llmInfo;
        ImageKey  = "llmKey";
        FillTree();
        Data = llmInfo;
    }

    #endregion

    private void FillTree()
    {
        TreeItems.Clear();
    }


}
