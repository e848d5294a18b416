/*
 * Tree node view model for the LLM list under a prompt template. Setting the list rebuilds one
 * child node per model and then exposes the list as Data; the constructor only sets the
 * description and the label colors.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.BaseControls;

public class AiLlmResultsTreeNodeViewModel : AiHeaderTreeNodeViewModel
{
    public List<LlmModel> ExecutionLlms
    {
        get => executionLlms;
        set
        {
            executionLlms = value;
            // Children are rebuilt on every assignment, so replacing the list replaces the child
            // nodes; for example, a list of three models yields three child nodes.
            FillTree();
            Data          = ExecutionLlms;
        }
    }

    private List<LlmModel> executionLlms = new();
    public override DocumentTemplateViewType ViewType { get; set; } = DocumentTemplateViewType.Llms;
    #region Constructor
    /// <summary>
    /// Creates LLMs node on Execution folder.
    /// </summary>
    /// <param name="text">text/title of the node</param>
    /// <param name="treeView">Tree view</param>
    #endregion
    public AiLlmResultsTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        DescText = "Large Language Models";
        LabelBackground = new SolidColorBrush()
        {
            Color = (Color)ColorConverter.ConvertFromString("#F1AAAA")
        };
        LabelForeground = new SolidColorBrush()
        {
            Color = (Color)ColorConverter.ConvertFromString("#9A4545")
        };
    }

    private void FillTree()
    {
        TreeItems.Clear();

        foreach (var llm in ExecutionLlms)
        {
            var line = new AiLlmTreeNodeViewModel(llm, TreeView);
            Add(line);
        }
    }
}
