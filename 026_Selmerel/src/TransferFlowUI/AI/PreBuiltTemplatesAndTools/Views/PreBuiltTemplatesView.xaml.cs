/*
 * Code-behind that creates its own PreBuiltTemplatesViewModel, whose constructor starts loading
 * templates at once. It makes that instance the DataContext, so the XAML binds to the same object
 * that ViewModel exposes.
 */
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.ViewModels;
using System.Windows.Controls;


namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Views
{
    public partial class PreBuiltTemplatesView : BaseUserControlWPF
    {
        public PreBuiltTemplatesViewModel ViewModel { get; }

        public PreBuiltTemplatesView()
        {
            InitializeComponent();
            ViewModel = new PreBuiltTemplatesViewModel();
            DataContext = ViewModel;
        }
    }
}
