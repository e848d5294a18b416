/*
 * Edits a shared database connection item: whether it uses a transaction, whether destinations
 * share a single connection instance, and the rollback and isolation settings that apply inside a
 * transaction. RefreshView loads the item into the controls under _ModifiedByRefresh. It also
 * copies the two sharing flags onto the item's DbInfo, so that object matches the item even when
 * nothing is edited. The handlers write changes to the item, and the two sharing flags are written
 * to DbInfo as well. Isolation levels appear as enum descriptions and are mapped back through
 * EnumProcessor.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SharedConnectionOptionsControlWPF.xaml
    /// </summary>
    public partial class SharedConnectionOptionsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public SharedConnectionOptionsControlWPF()
        {
            InitializeComponent();
        }

        DataflowItemDataSharedConnection CurrentInstance => (DataflowItemDataSharedConnection)Action;

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            // Disables the whole editor when the connection uses NullProvider. Nothing in this
            // class sets IsEnabled back to true.
            if (Action is DataflowItemDataSharedConnection { DbInfo.DataProvider: DataProviderType.NullProvider }) this.IsEnabled = false;

            // The description list is loaded first, because the isolation item selected later must
            // match an entry in ItemsSource.
            FillCombo();
            
            checkBoxUseTransaction.IsChecked = CurrentInstance.UseTransaction;
            checkBoxShareConnectionInstance.IsChecked = CurrentInstance.ShareConnectionInstanceAmongDestinations;
            
            // Set DbInfo for Shared Connection container destinations.
            CurrentInstance.DbInfo.SharedConnectionUseTransaction = CurrentInstance.UseTransaction;
            CurrentInstance.DbInfo.SharedConnectionShareConnectionInstanceAmongDestinations = CurrentInstance.ShareConnectionInstanceAmongDestinations;

            SetAvailabilityOfTransactionOptions();

            _ModifiedByRefresh = false;
        }

        private void SetAvailabilityOfTransactionOptions()
        {
            // Without a transaction the group is disabled and the early return leaves its rollback
            // and isolation controls showing whatever they held before.
            groupBox.IsEnabled = CurrentInstance.UseTransaction;
            
            if (!CurrentInstance.UseTransaction) 
                return;
            
            checkBoxRollBackOnError.IsChecked = CurrentInstance.RollbackOnError;
            // The combo holds description strings, so the level is selected by its description
            // rather than by its enum value.
            comboBoxIsolationLevel.SelectedItem = EnumProcessor.GetDescription(typeof(IsolationLevel), CurrentInstance.IsolationLevel);
        }

        private void FillCombo()
        {
            comboBoxIsolationLevel.ItemsSource = EnumProcessor.GetDescriptions(typeof(IsolationLevel));
        }

        private void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.UseTransaction = checkBoxUseTransaction.IsChecked.Value;

            // Set the use transaction value to Shared Connection DbInfo,
            // So it can be set to RDBMS Container source and destinations.
            CurrentInstance.DbInfo.SharedConnectionUseTransaction = checkBoxUseTransaction.IsChecked;

            // Raised so that loading the rollback box and isolation combo during the refresh is
            // not written back through their handlers.
            _ModifiedByRefresh = true;
            SetAvailabilityOfTransactionOptions();
            _ModifiedByRefresh = false;
        }

        private void checkBoxRollBackOnError_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.RollbackOnError = checkBoxRollBackOnError.IsChecked.Value;
        }

        private void checkBoxShareConnectionInstance_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.ShareConnectionInstanceAmongDestinations = checkBoxShareConnectionInstance.IsChecked.Value;

            // Set the Shared connection InstanceAmongDestination value to the Shared connection DbInfo
            // So it can be set to RDMBS container source and destinatinos.
            CurrentInstance.DbInfo.SharedConnectionShareConnectionInstanceAmongDestinations = checkBoxShareConnectionInstance.IsChecked;
        }

        private void comboBoxIsolationLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Maps the selected description back to its IsolationLevel value, the reverse of the
            // lookup used when selecting the item.
            CurrentInstance.IsolationLevel = (IsolationLevel)EnumProcessor.GetValueForDescription(typeof(IsolationLevel), comboBoxIsolationLevel.SelectedItem.ToString());
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelIsolationLevel.Content = Localizable.Controls.WizardPageSharedConnectionOptions_labelIsolationLevel_Text;
            checkBoxRollBackOnError.Content = Localizable.Controls.WizardPageSharedConnectionOptions_checkBoxRollBackOnError_Text;
            checkBoxUseTransaction.Content = Localizable.Controls.WizardPageSharedConnectionOptions_checkBoxUseTransaction_Text;
            checkBoxShareConnectionInstance.Content = Localizable.Controls.WizardPageSharedConnectionOptions_checkBoxShareConnectionInstance_Text;
            SharedConnectionHelpTextLabel.Content = Localizable.Controls.SharedConnectionHelpTextLabel_Text;
        }
    }
}
