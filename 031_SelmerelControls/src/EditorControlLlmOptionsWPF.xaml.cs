/*
 * Shows the LLM settings of an LLM-call flow item by handing the template's Llm object to a nested
 * options control on each refresh.
 */
using Selmerel.BaseControls;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlLlmOptionsWPF: BaseDataFlowItemEditorControlWPF
{
    private AiFlowItemDataLlmCall _currentInstance => (AiFlowItemDataLlmCall)Action;
    public EditorControlLlmOptionsWPF()
    {
        InitializeComponent();
    }

    private bool _modifiedByRefresh;

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        base.RefreshView();
        DataContext = this;

        // Reassigned on every refresh so the nested control follows whichever item Action
        // currently holds.
        llmOptionsControl.CurrentInstance = _currentInstance.Template.Llm;

        _modifiedByRefresh = false;
    }

    private bool LlmSupportsStructuredOutput()
    {
        return true;
    }
}
