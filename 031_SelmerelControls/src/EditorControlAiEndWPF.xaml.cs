/*
 * Shows the end flow item in the shared template and Python editor. Each refresh hides the
 * template top bar, passes the designer context and the end item, wraps the editor in a group box
 * and labels it "Message".
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls;

public partial class EditorControlAiEndWPF : BaseDataFlowItemEditorControlWPF
{
    private AiFlowItemDataEnd _CurrentInstance => (AiFlowItemDataEnd)Action;

    private bool _modifiedByRefresh;

    public EditorControlAiEndWPF()
    {
        InitializeComponent();
    }

    protected override void RefreshView()
    {

        _modifiedByRefresh = true;
        base.RefreshView();

        TemplateEditorWithPythonCode.IsTemplateTopBarVisible = false;
        TemplateEditorWithPythonCode.DesignerContext = DesignerContext;
        TemplateEditorWithPythonCode.CurrentInstance = _CurrentInstance;
        TemplateEditorWithPythonCode.HasContainerGroupBox = true;
        TemplateEditorWithPythonCode.TemplateHeaderText = "Message";
        _modifiedByRefresh = false;


    }
}
