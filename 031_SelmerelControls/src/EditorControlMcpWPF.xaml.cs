/*
 * Shows the MCP settings of an LLM-call flow item through a nested control that receives the
 * item's template on each refresh. Once loaded, it turns off the vertical scroll bar of its
 * nearest enclosing ScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer.AiAgent;
using Selmerel.UserInterface.WPF;

namespace Selmerel.Controls;

public partial class EditorControlMcpWPF : BaseDataFlowItemEditorControlWPF
{
    private AiFlowItemDataLlmCall _currentInstance => (AiFlowItemDataLlmCall)Action;
    public EditorControlMcpWPF()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Changes the ancestor's own setting, which affects everything else that ScrollViewer
        // hosts; nothing happens when no ScrollViewer encloses the control.
        var scrollViewer = FrameworkElementExtensionMethods.FindVisualParent<ScrollViewer>(this);
        if (scrollViewer != null)
        {
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }
    }

    private bool _modifiedByRefresh;

    protected override void RefreshView()
    {
        _modifiedByRefresh = true;
        base.RefreshView();

        McpControl.CurrentInstance = _currentInstance.Template;

        _modifiedByRefresh = false;
    }
}
