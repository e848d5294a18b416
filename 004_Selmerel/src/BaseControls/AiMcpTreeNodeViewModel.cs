/*
 * Leaf node labelled Tools for any object that exposes tool functions. It keeps that object as
 * both LlmInfo and Data, uses the tool image key and starts with no children.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.BaseControls;

public class AiMcpTreeNodeViewModel : AiTreeNodeViewModel
{
    public IHasMcpFunctions LlmInfo { get; }
    public override DocumentTemplateViewType ViewType { get; set; } = DocumentTemplateViewType.Tools;
    #region Constructors

    public AiMcpTreeNodeViewModel(IHasMcpFunctions hasMcpFunctions, TreeViewBaseWPF treeView)
        : base("Tools", treeView)
    {
        LlmInfo   = hasMcpFunctions;
        ImageKey  = "toolKey";
        FillTree();
        Data = hasMcpFunctions;
    }

    #endregion

    private void FillTree()
    {
        TreeItems.Clear();
    }
}
