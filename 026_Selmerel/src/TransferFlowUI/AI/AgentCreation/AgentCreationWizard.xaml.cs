/*
 * Shows the agent-creation wizard inside the shared OK/Cancel dialog shell, with a freshly built
 * view model as its DataContext. It hides the shell's OK and Cancel buttons. On close it drops
 * both the view model reference and the DataContext before handing off to the base close logic.
 */
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;

namespace Selmerel.TransferFlowUI.AI.AgentCreation
{
    public partial class AgentCreationWizard : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Created once per window in the constructor and nulled in OnClosed.
        /// </summary>
        private AgentCreationWizardViewModel _viewModel;

        public AgentCreationWizard()
        {
            InitializeComponent();
            _viewModel = new AgentCreationWizardViewModel();
            DataContext = _viewModel;
        }
        protected override void InitializeComponents()
        {
            // Ensure base layout initialization
            base.InitializeComponents();

            // Remove OK/Cancel buttons - wizard has its own navigation buttons
            bitmapButtonOK.Visibility = System.Windows.Visibility.Collapsed;
            // Collapsed rather than Hidden, so the buttons take no layout space.
            bitmapButtonCancel.Visibility = System.Windows.Visibility.Collapsed;
        }
        protected override void OnClosed(System.EventArgs e)
        {
            try
            {
                // Release the ViewModel
                if (_viewModel != null)
                {
                    _viewModel = null;
                }

                // Clear DataContext
                DataContext = null;
            }
            catch (Exception)
            {
                // Don't re-throw to avoid breaking dialog close
            }
            finally
            {
                // Runs in finally, so the base close handling still happens even if clearing state
                // throws.
                base.OnClosed(e);
            }
        }
    }
}
