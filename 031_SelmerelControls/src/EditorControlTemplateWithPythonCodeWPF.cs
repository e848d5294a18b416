/*
 * Hosts a template-with-Python-code editor for any flow item that has template text and Python
 * code, and on each refresh shows it without its top bar and inside a group box.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.AIFeatures.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlTemplateWithPythonCodeWPF : BaseDataFlowItemEditorControlWPF
{
    private IHasTemplateTextAndPythonCode _currentInstance => (IHasTemplateTextAndPythonCode)Action;

    public EditorControlTemplateWithPythonCodeWPF()
    {
        InitializeComponent();
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        TemplateEditorWithPythonCode.IsTemplateTopBarVisible = false;
        TemplateEditorWithPythonCode.DesignerContext = DesignerContext;
        TemplateEditorWithPythonCode.CurrentInstance = _currentInstance;
        // Enables the master-prompt check box only for items that implement IUsesMasterPrompt.
        TemplateEditorWithPythonCode.EnableUseMasterPromptCheckBox = _currentInstance is IUsesMasterPrompt;
        TemplateEditorWithPythonCode.HasContainerGroupBox = true;
    }
}
