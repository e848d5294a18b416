/*
 * Builds the Prompt Template node of the AI tree. The constructor stores the template, sets the
 * image key and label colors, then adds five child header nodes: versions, tests, LLMs, tools and
 * evaluation. Each child is fed from a part of the template, and Data is finally set to the
 * template itself.
 */
using System.Windows.Media;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.BaseControls;

public class AiExecutionTreeNodeViewModel : AiHeaderTreeNodeViewModel
{
    public PromptTemplate ExecutionInfo { get; }
    public override DocumentTemplateViewType ViewType { get; set; } = DocumentTemplateViewType.Prompt;

    #region Constructors

    public AiExecutionTreeNodeViewModel(PromptTemplate promptTemplate, TreeViewBaseWPF treeView) : base("Prompt Template",
        treeView)
    {
        ExecutionInfo   = promptTemplate;
        ImageKey        = "executionKey";
        DescText        = "Original Input Prompt & Settings";
        LabelBackground = new SolidColorBrush
        {
            Color = (Color)ColorConverter.ConvertFromString("#BAE6FD")
        };
        LabelForeground = new SolidColorBrush
        {
            Color = (Color)ColorConverter.ConvertFromString("#08608E")
        };

        // FillTree has to run after ExecutionInfo is assigned, because every child reads from it;
        // Data is set last.
        FillTree();

        Data = ExecutionInfo;
    }

    #endregion

    private void FillTree()
    {
        // Clearing first makes a repeated call replace the children instead of appending a second
        // set.
        TreeItems.Clear();
        
        var versions = new AiPromptVersionsTreeNodeViewModel("Versions", TreeView);
        versions.ExecutionLlms = ExecutionInfo.Versions;
        Add(versions);
        
        var tests = new AiTestCasesTreeNodeViewModel("Tests", TreeView);
        tests.ExecutionLlms = ExecutionInfo.TestMessages;
        Add(tests);
        
        var llms = new AiLlmResultsTreeNodeViewModel("Llms", TreeView);
        llms.ExecutionLlms = ExecutionInfo.Llms;
        Add(llms);

        var mcps = new AiPromptTemplateToolsTreeNodeViewModel("Tools", TreeView);
        // The tools node receives the whole template rather than a list taken from it.
        mcps.ExecutionLlms = ExecutionInfo;
        Add(mcps);

        var evaluation = new AiEvaluationTreeNodeViewModel("Evaluation", TreeView);
        evaluation.ExecutionLlms = ExecutionInfo.Evaluations;
        Add(evaluation);
    }
}
