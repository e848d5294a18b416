using Selmerel.Transfer;
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormDataVaultEntitySelectWPF.xaml
    /// </summary>
    public partial class FormDataVaultEntitySelectWPF : OKCancelDialogFormWPF
    {
        public FormDataVaultEntitySelectWPF(IEnumerable<FlowDocumentItemAction> actions)
        {
            InitializeComponent();
            Closing += OnFormClosing;
            Icon = IconManager.GetIcon(Localizable.Images.DataVault);
            _entitySelectControl.Actions = actions;
            UseScrollViewer = false;
        }

        /// <summary>
        /// Property for fetching action names that will not be used
        /// when data vault is generated.
        /// </summary>
        public List<string> ActionsToExclude => _entitySelectControl.UnselectedActions;

        /// <summary>
        /// Runs on every close; only an OK result is checked, so Cancel or the title-bar close
        /// always goes through.
        /// </summary>
        private void OnFormClosing(object sender, CancelEventArgs e)
        {
            if (DialogResult != null
                && DialogResult.Value
                && !_entitySelectControl.OkToProceed())//entities must be selected
            {
                // Clearing the result as well as cancelling keeps the dialog open and stops the
                // rejected OK from being reported to the caller.
                DialogResult = null;
                InfoBoxWPF.ShowMessage(Localizable.Messages.AtLeastOneEntityTypeMustBeSelected.Text);
                e.Cancel = true;
            }
        }
    }
}
