/*
 * Tree node view model for the Evaluation child of a prompt-template node. It holds a list of
 * evaluation results and exposes that list as the node's Data, with fixed label colors set in the
 * constructor.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.DataContracts;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.BaseControls;

public class AiEvaluationTreeNodeViewModel : AiHeaderTreeNodeViewModel
{
    /// <summary>
    /// Assigning a list also points Data at it, so Data follows each new list. Unlike the LLM
    /// results node, this setter builds no child nodes from the list.
    /// </summary>
    public List<EvaluationResult> ExecutionLlms
    {
        get => executionLlms;
        set
        {
            executionLlms = value;
            Data          = ExecutionLlms;
        }
    }
    private List<EvaluationResult> executionLlms = new();
    public override DocumentTemplateViewType ViewType { get; set; } = DocumentTemplateViewType.Evaluation;
    
    #region Constructor
    /// <summary>
    /// Creates Evaluation node on Execution folder.
    /// </summary>
    /// <param name="text">text/title of the node</param>
    /// <param name="treeView">Tree view</param>
    #endregion
    public AiEvaluationTreeNodeViewModel(string text, TreeViewBaseWPF treeView) : base(text, treeView)
    {
        DescText = "Access the results of all LLMs";
        LabelBackground = new SolidColorBrush()
        {
            Color = (Color)ColorConverter.ConvertFromString("#DBB7EC")
        };
        LabelForeground = new SolidColorBrush()
        {
            Color = (Color)ColorConverter.ConvertFromString("#714984")
        };
    }
}
