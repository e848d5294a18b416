/*
 * Tree view of the AI template in the selected document window. RefreshTree rebuilds all nodes. A
 * "Template" header node gets LLM and MCP tool children, plus an output layout child when the LLM
 * returns structured output. A collapsed execution node follows when a current prompt template
 * exists. The window is looked up from the IDE's selected document on every access. Setting
 * ExecutionInfo, directly or through FillTreeUsingJson, triggers a rebuild. Each rebuild first
 * saves the state of the existing nodes and restores it on the new ones afterwards.
 */
using System.Text.Json;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.AI;

public class AiPromptBuilderTree : TreeViewBaseWPF
{
    private PromptGeneratorExecutionInfo executionInfo;

    public PromptGeneratorExecutionInfo ExecutionInfo
    {
        get => executionInfo;
        // Every assignment rebuilds the whole tree, even if the value is the same object.
        set
        {
            executionInfo = value;
            RefreshTree();
        }
    }

    /// <summary>
    /// Null whenever the selected document is not an AI template window, which is why the uses
    /// below are null-guarded.
    /// </summary>
    public DocumentWindowAiTemplate CurrentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowAiTemplate;

    public AiPromptBuilderTree()
    {
        CreateImageList();
    }

    /// <summary>
    /// The keys registered here are the ones nodes refer to through ImageKey, for example "toolKey"
    /// for the MCP node and "outputKey" for the output layout node.
    /// </summary>
    public void CreateImageList()
    {
        ImageList = new ImageListWPF();
        ImageList.Images.Add("executionKey", IconManager.GetImage(Localizable.Images.Run16));
        ImageList.Images.Add("llmKey", IconManager.GetImage(Localizable.Images.AiFlowLlmIcon));
        ImageList.Images.Add("toolKey", IconManager.GetImage(Localizable.Images.Tool));
        ImageList.Images.Add("versionKey", IconManager.GetImage(Localizable.Images.VersionLight));
        ImageList.Images.Add("templateKey", IconManager.GetImage(Localizable.Images.AiTemplateIconSmall));
        ImageList.Images.Add("outputKey", IconManager.GetImage(Localizable.Images.RmRecordRegion));
        ImageList.Images.Add("testCaseInfoKey", IconManager.GetImage(Localizable.Images.AiFlowTestCasesIcon));
    }

    /// <summary>
    /// JsonSerializer.Deserialize throws JsonException on malformed input and returns null for the
    /// JSON literal null.
    /// </summary>
    private PromptGeneratorExecutionInfo ParseSerializedJson(string serializedJson)
    {
        var result = JsonSerializer.Deserialize<PromptGeneratorExecutionInfo>(serializedJson);
        return result;
    }

    /// <summary>
    /// The result goes through the ExecutionInfo property, so parsing also rebuilds the tree.
    /// </summary>
    private void FillTreeUsingJson(string serializedJson)
    {
        var executionInfo = ParseSerializedJson(serializedJson);
        ExecutionInfo = executionInfo;
    }

    public void RefreshTree()
    {
        // The state of the old nodes is saved before they are cleared, so that the loop at the end
        // can restore it onto the rebuilt nodes.
        foreach (var treeViewNodeViewModel in TreeItems)
        {
            SaveTreeState(treeViewNodeViewModel, true);
        }

        TreeItems.Clear();
        var currentNode = new AiHeaderTreeNodeViewModel("Current Template", this) as TreeViewNodeViewModel;
        currentNode.DescText = "Current Template Settings";

        // Its Data is the template document, which is null when no AI template window is selected;
        // the label colours are fixed hex values.
        var currentTemplateNode = new AiHeaderTreeNodeViewModel("Template", this)
        {
            Data = CurrentWindow?.AiTemplateDocument,
            DescText = "Current Template Settings",
            LabelBackground = new SolidColorBrush
            {
                Color = (Color)ColorConverter.ConvertFromString("#A7E1CF")
            },
            LabelForeground = new SolidColorBrush
            {
                Color = (Color)ColorConverter.ConvertFromString("#477768")
            },
            IsExpanded = true
        };
        currentNode.TreeItems.Add(currentTemplateNode);


        // LLM and MCP children are only added when a document exists, since both read its
        // Template.
        if (CurrentWindow?.AiTemplateDocument != null)
        {
            var llmNode = new AiLlmTreeNodeViewModel(CurrentWindow.AiTemplateDocument.Template.Llm, this)
            {
                Data = CurrentWindow.AiTemplateDocument.Template.Llm
            };
            currentTemplateNode.TreeItems.Add(llmNode);

            var mcpNode =
                new AiMcpTreeNodeViewModel(CurrentWindow.AiTemplateDocument.Template, this) { ImageKey = "toolKey" };
            mcpNode.Data = CurrentWindow?.AiTemplateDocument.Template;
            currentTemplateNode.TreeItems.Add(mcpNode);
        }

        var llm = CurrentWindow?.AiTemplateDocument?.Template?.Llm;
        // The property pattern is false when llm is null, so the output layout node appears only
        // for an LLM with structured output.
        if (llm is { ReturnsStructuredOutput: true })
        {
            var outputNode = new AiTreeNodeViewModel("Output Layout", this) { ImageKey = "outputKey" };
            outputNode.Data = llm;
            outputNode.ViewType = DocumentTemplateViewType.StructuredOutput;
            currentTemplateNode.TreeItems.Add(outputNode);
        }

        TreeItems.Add(currentTemplateNode);

        // The execution node is added only when the document has a current prompt template, and it
        // starts collapsed.
        if (CurrentWindow?.AiTemplateDocument?.CurrentPromptTemplate != null)
        {
            var executionNode =
                new AiExecutionTreeNodeViewModel(CurrentWindow.AiTemplateDocument.CurrentPromptTemplate, this);

            TreeItems.Add(executionNode);
            executionNode.IsExpanded = false;
        }

        // Applies the state saved at the start to the newly built top-level nodes.
        foreach (TreeViewNodeViewModel node in TreeItems)
        {
            LoadTreeState(node);
        }
    }
}
