/*
 * Passes the current prompt template data to McpControl whenever the view refreshes.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPF;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.AI.Views;

/// <summary>
/// Interaction logic for ToolsView.xaml
/// </summary>
public partial class ToolsView : PromptTemplateViewBase, IPromptTemplateView
{
    public ToolsView()
    {
        InitializeComponent();
    }
    
    public override void RefreshItems(AiTemplateDocumentTransaction adt)
    {
        RefreshView();
    }
    
    /// <summary>
    /// Unlike the tests and versions views, this does not call base.RefreshView; the embedded
    /// control receives CurrentInstance directly.
    /// </summary>
    protected override void RefreshView()
    {
        McpControl.CurrentInstance = CurrentInstance;
    }
}
