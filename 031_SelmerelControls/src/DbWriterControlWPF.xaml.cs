/*
 * Edits the write settings of a database destination item in a dataflow. A pair of radio buttons
 * picks a single write port or one port per action, four check boxes pick Insert, Update, Delete
 * and Upsert, and a drop-down picks the key fields. RefreshView copies the item into the controls,
 * and the change handlers copy control state back into PortType and WritePorts. The shared
 * _ModifiedByRefresh flag marks changes made by code, so handlers fired by those writes return
 * early instead of writing half-updated state back. When the item's options ask for a new table,
 * the action boxes are locked to Insert alone and the earlier ports are kept so they can be
 * restored.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;



namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for DbWriterControlWPF.xaml
    /// </summary>
    public partial class DbWriterControlWPF : BaseControl_WPF
    {
        public DbWriterControlWPF()
        {
            InitializeComponent();
            AddDelegates();
        }

        public bool SupportsUpsert { get; set; }

        /// <summary>
        /// Set while code, not the user, changes control state, and each handler that writes to the
        /// item returns at once while it is true. Every place that sets it clears it again right
        /// after, so nothing between those two steps may return early and leave it set.
        /// </summary>
        private bool _ModifiedByRefresh = false;

        /// <summary>
        /// Null when CurrentInstance is some other kind of item; the members below dereference it
        /// without a check, so they need the bound instance to be a database destination.
        /// </summary>
        private DataflowItemDataDestinationDatabase DataflowItemDataDestinationDatabase =>
            CurrentInstance as DataflowItemDataDestinationDatabase;

        protected override void RefreshView()
        {
            base.RefreshView();
            // Raised before the radio button and check box writes so that their Checked and
            // Unchecked handlers leave the item's PortType and WritePorts untouched.
            _ModifiedByRefresh = true;
            radioButtonUpdateStrategy.IsChecked = DataflowItemDataDestinationDatabase.PortType == WritePortType.Single;
            radioButtonAction.IsChecked = DataflowItemDataDestinationDatabase.PortType == WritePortType.OneForEachAction;
            HandleActionOptions();
            
            // The Upsert box is shown only when the destination's provider supports upsert; Hidden
            // still reserves its space in the layout.
            checkBoxUpsert.Visibility = DataflowItemDataDestinationDatabase.DbInfo.GetProvider().SupportsUpsert
                ? Visibility.Visible
                : Visibility.Hidden;
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Checked and Unchecked go to the same handler, so each handler reads IsChecked to learn
        /// the new state rather than relying on which event fired.
        /// </summary>
        private void AddDelegates()
        {
            radioButtonAction.Checked += radioButtonAction_CheckedChanged;
            radioButtonUpdateStrategy.Checked += radioButtonUpdateStrategy_CheckedChanged;
            checkBoxDelete.Checked += checkBoxDelete_CheckedChanged;
            checkBoxInsert.Checked += checkBoxInsert_CheckedChanged;
            checkBoxUpdate.Checked += checkBoxUpdate_CheckedChanged;

            radioButtonAction.Unchecked += radioButtonAction_CheckedChanged;
            radioButtonUpdateStrategy.Unchecked += radioButtonUpdateStrategy_CheckedChanged;
            checkBoxDelete.Unchecked += checkBoxDelete_CheckedChanged;
            checkBoxInsert.Unchecked += checkBoxInsert_CheckedChanged;
            checkBoxUpdate.Unchecked += checkBoxUpdate_CheckedChanged;
            checkBoxUpsert.Checked += CheckBoxUpsert_Checked;
            checkBoxUpsert.Unchecked += CheckBoxUpsert_Checked;
        }

        /// <summary>
        /// Upsert excludes Insert and Update: ticking it clears both under the flag, so their
        /// handlers skip, and then WritePorts is rebuilt once from all four boxes. Example: with
        /// Insert and Update ticked, ticking Upsert leaves WritePorts as Upsert, plus Delete if
        /// that box is ticked.
        /// </summary>
        private void CheckBoxUpsert_Checked(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (checkBoxUpsert.IsChecked.Value)
            {
                _ModifiedByRefresh = true;
                checkBoxUpdate.IsChecked = false;
                checkBoxInsert.IsChecked = false;
                _ModifiedByRefresh = false;
            }
            
            HandleUpdataActionChanged();
        }
        
        /// <summary>
        /// Ticking Update clears Upsert, mirroring the Upsert handler; unticking Update needs no
        /// such step.
        /// </summary>
        private void checkBoxUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (checkBoxUpdate.IsChecked.Value)
            {
                _ModifiedByRefresh = true;
                checkBoxUpsert.IsChecked = false;
                _ModifiedByRefresh = false;
            }
            
            HandleUpdataActionChanged();
        }

        /// <summary>
        /// Same exclusion as for Update: ticking Insert clears Upsert before the ports are rebuilt.
        /// </summary>
        private void checkBoxInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            
            if (checkBoxInsert.IsChecked.Value)
            {
                _ModifiedByRefresh = true;
                checkBoxUpsert.IsChecked = false;
                _ModifiedByRefresh = false;
            }
            
            HandleUpdataActionChanged();
        }

        /// <summary>
        /// Delete excludes nothing, so it only rebuilds the ports; the flag check happens inside
        /// HandleUpdataActionChanged.
        /// </summary>
        private void checkBoxDelete_CheckedChanged(object sender, EventArgs e)
        {
            HandleUpdataActionChanged();
        }

        private void checkBoxUpsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            
            if (checkBoxUpsert.IsChecked.Value)
            {
                _ModifiedByRefresh = true;
                checkBoxInsert.IsChecked = false;
                checkBoxUpdate.IsChecked = false;
                _ModifiedByRefresh = false;
            }

            HandleUpdataActionChanged();
        }
        
        /// <summary>
        /// Rebuilds WritePorts from scratch rather than toggling one flag, so the item matches the
        /// four boxes as they stand; with none ticked it stays None. The key group's visibility is
        /// updated afterwards because it depends on the same boxes.
        /// </summary>
        private void HandleUpdataActionChanged()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            
            DataflowItemDataDestinationDatabase.WritePorts = WritePorts.None;

            if (checkBoxUpdate.IsChecked.Value)
            {
                DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Update;
            }
            
            if (checkBoxDelete.IsChecked.Value)
            {
                DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Delete;
            }

            if (checkBoxInsert.IsChecked.Value)
            {
                DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Insert;
            }
            
            if (checkBoxUpsert.IsChecked.Value)
            {
                DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Upsert;
            }
            
            HandleVisibilityMatchingKeys();
        }

        private void radioButtonUpdateStrategy_CheckedChanged(object sender, EventArgs e)
        {
            TopOptionChanged();
        }

        /// <summary>
        /// Reads only radioButtonUpdateStrategy, so whichever radio button raised the event, the
        /// same PortType is written, and a second call for the other button's change writes the
        /// same value again.
        /// </summary>
        private void TopOptionChanged()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (radioButtonUpdateStrategy.IsChecked.Value)
            {
                DataflowItemDataDestinationDatabase.PortType = WritePortType.Single;
            }
            else
            {
                DataflowItemDataDestinationDatabase.PortType = WritePortType.OneForEachAction;
            }

            // HandleActionOptions rewrites the check boxes from WritePorts; the flag keeps those
            // writes from rebuilding WritePorts through the check box handlers.
            _ModifiedByRefresh = true;
            HandleActionOptions();
            _ModifiedByRefresh = false;
        }

        private void radioButtonAction_CheckedChanged(object sender, EventArgs e)
        {
            TopOptionChanged();
        }

        /// <summary>
        /// In single-port mode the action boxes are only disabled and keep their ticks; in
        /// per-action mode they are set from WritePorts. Both paths then apply the new-table lock
        /// and then the key group visibility, in that order, so the visibility check sees the boxes
        /// after the lock.
        /// </summary>
        private void HandleActionOptions()
        {
            if (DataflowItemDataDestinationDatabase.PortType == WritePortType.Single)
            {
                groupBoxActions.IsEnabled = false;
            }
            else
            {
                // PrevWritePorts is only assigned when CreateNewTable forces Insert, and it holds
                // the value from before that. While the field is at None, nothing is restored; it
                // is set back to None once restored.
                if (PrevWritePorts != WritePorts.None && PrevWritePorts != WritePorts.Insert)
                {
                    DataflowItemDataDestinationDatabase.WritePorts = PrevWritePorts;
                    PrevWritePorts = WritePorts.None;
                }

                groupBoxActions.IsEnabled = true;
                checkBoxDelete.IsChecked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Delete);
                checkBoxUpdate.IsChecked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Update);
                checkBoxInsert.IsChecked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Insert);
                checkBoxUpsert.IsChecked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Upsert);
            }

            HandleVisibilityOfOptionsFOrNewTable();
            HandleVisibilityMatchingKeys();
        }

        /// <summary>
        /// With CreateNewTable set, all four boxes are disabled, only Insert stays ticked, and the
        /// item's WritePorts is forced to Insert even in single-port mode. Example: WritePorts
        /// Update|Delete becomes Insert, and Update|Delete waits in PrevWritePorts until
        /// HandleActionOptions restores it in per-action mode.
        /// </summary>
        private void HandleVisibilityOfOptionsFOrNewTable()
        {
            checkBoxDelete.IsEnabled = checkBoxUpdate.IsEnabled = checkBoxUpsert.IsEnabled = checkBoxInsert.IsEnabled =
                !DataflowItemDataDestinationDatabase.DbWriterOptions.CreateNewTable;

            if (DataflowItemDataDestinationDatabase.DbWriterOptions.CreateNewTable)
            {
                checkBoxUpdate.IsChecked = checkBoxUpsert.IsChecked = checkBoxDelete.IsChecked = false;
                checkBoxInsert.IsChecked = true;
                PrevWritePorts = DataflowItemDataDestinationDatabase.WritePorts;
                DataflowItemDataDestinationDatabase.WritePorts = WritePorts.Insert;
            }
            
            if (!checkBoxDelete.IsEnabled)
            {
                checkBoxDelete.IsChecked = false;
            }
            if (!checkBoxUpdate.IsEnabled)
            {
                checkBoxUpdate.IsChecked = false;
            }
            if (!checkBoxUpsert.IsEnabled)
            {
                checkBoxUpsert.IsChecked = false;
            }
            if (!checkBoxInsert.IsEnabled && !DataflowItemDataDestinationDatabase.DbWriterOptions.CreateNewTable)
            {
                checkBoxInsert.IsChecked = false;
            }
        }

        /// <summary>
        /// Ports in effect before CreateNewTable forced Insert; written by the new-table lock, and
        /// read and reset by HandleActionOptions.
        /// </summary>
        private WritePorts PrevWritePorts;

        /// <summary>
        /// Key fields are shown in single-port mode or when Delete, Update or Upsert is ticked, and
        /// RefreshKeys runs only in that case. Example: per-action mode with only Insert ticked
        /// hides the group.
        /// </summary>
        private void HandleVisibilityMatchingKeys()
        {
            if (radioButtonUpdateStrategy.IsChecked.Value || checkBoxDelete.IsChecked.Value ||
                checkBoxUpdate.IsChecked.Value || checkBoxUpsert.IsChecked.Value)
            {
                groupBoxMatchingKeys.Visibility = Visibility.Visible;
                RefreshKeys();
            }
            else
            {
                groupBoxMatchingKeys.Visibility = Visibility.Hidden;
            }
        }

        private void RefreshKeys()
        {
            multiSelectDropDownButtonForKeys.ItemsSource =
                MakeSettingFieldCollection(DataflowItemDataDestinationDatabase.Layout);
            // Clearing first makes the next assignment a change of value even when KeyFields is
            // the same object that is already selected.
            multiSelectDropDownButtonForKeys.SelectedItems = null;
            multiSelectDropDownButtonForKeys.SelectedItems =
                DataflowItemDataDestinationDatabase.DbWriterOptions.KeyFields;
        }

        /// <summary>
        /// Every caption comes from localized resources and overrides what the markup set.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            radioButtonUpdateStrategy.Content = Localizable.Controls.DbWriterControl_radioButtonUpdateStrategy_Text;
            radioButtonAction.Content = Localizable.Controls.DbWriterControl_radioButtonAction_Text;
            checkBoxInsert.Content = Localizable.Controls.DbWriterControl_checkBoxInsert_Text;
            checkBoxUpdate.Content = Localizable.Controls.DbWriterControl_checkBoxUpdate_Text;
            checkBoxDelete.Content = Localizable.Controls.DbWriterControl_checkBoxDelete_Text;
            checkBoxUpsert.Content = Localizable.Controls.DbWriterControl_checkBoxUpsert_Text;
            labelKeyField.Content = Localizable.Controls.DbWriterControl_labelKeyField_Text;
            groupBoxInputPorts.Header = Localizable.Controls.DbWriterControl_groupBoxInputPorts_Text;
            label1.Content = Localizable.Controls.DbWriterControl_label1_Text;
            label2.Content = Localizable.Controls.DbWriterControl_label2_Text;
            multiSelectDropDownButtonForKeys.DefaultText = Localizable.Strings.NotSelected;
        }
    }
}
