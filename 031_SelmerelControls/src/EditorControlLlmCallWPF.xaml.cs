/*
 * Shows the prompt template of an LLM-call flow item in a nested template-with-Python-code editor
 * and exposes the item's cluster master-prompt flag as a bindable property. RefreshView makes the
 * control its own DataContext, so bindings to UseClusterMasterPrompt read and write the item's
 * template directly.
 */
using Selmerel.BaseControls;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlLlmCallWPF : BaseDataFlowItemEditorControlWPF
{
    private AiFlowItemDataLlmCall _currentInstance => (AiFlowItemDataLlmCall)Action;

    public EditorControlLlmCallWPF()
    {
        InitializeComponent();
    }

    private bool _modifiedByRefresh;
    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        base.RefreshView();

        DataContext = this;

        UseClusterMasterPrompt = _currentInstance.Template.UseClusterMasterPrompt;

        TemplateEditorWithPythonCode.IsTemplateTopBarVisible = false;
        TemplateEditorWithPythonCode.DesignerContext = DesignerContext;
        TemplateEditorWithPythonCode.CurrentInstance = _currentInstance;
        // The master-prompt check box is enabled only when the item implements IUsesMasterPrompt.
        TemplateEditorWithPythonCode.EnableUseMasterPromptCheckBox = Action is IUsesMasterPrompt;
        TemplateEditorWithPythonCode.HasContainerGroupBox = true;

        _modifiedByRefresh = false;
    }

    /// <summary>
    /// Reads and writes the template flag directly; the setter itself raises no change
    /// notification.
    /// </summary>
    public bool UseClusterMasterPrompt
    {
        get => _currentInstance.Template.UseClusterMasterPrompt;
        set => _currentInstance.Template.UseClusterMasterPrompt = value;
    }
}
