/*
 * Code-behind that creates a PreBuiltToolsViewModel and sets it as the DataContext, exposing the
 * same instance through ViewModel.
 */
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.ViewModels;
using System.Windows.Controls;


namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views
{
    public partial class PreBuiltToolsView : BaseUserControlWPF
    {
        public PreBuiltToolsViewModel ViewModel { get; }

        public PreBuiltToolsView()
        {
            InitializeComponent();
            ViewModel = new PreBuiltToolsViewModel();
            // Assigned after InitializeComponent, so bindings resolve when the DataContext is set.
            DataContext = ViewModel;
        }
    }
}
