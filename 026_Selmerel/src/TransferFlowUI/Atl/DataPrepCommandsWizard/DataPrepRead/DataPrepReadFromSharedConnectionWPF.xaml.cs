/*
 * Lets a data-prep read command pick its source connection from a combo box whose last value is
 * remembered across instances. BuildReadControl lets the base build the control first, then sets
 * the combo from the command's connection token, or from the static LruConnectionName when the
 * token equals the shared connection name. Each later change of the combo value is forwarded as
 * OnReadSourceChanged.
 */
using System;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead
{
    public partial class DataPrepReadFromSharedConnectionWPF
    {
        protected DataPrepReadFromSharedConnectionWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            _ModifiedByRefresh = true;
            SetEventsToControls();
            _ModifiedByRefresh = false;
        }

        private void SetRecentlyUsedConnection(AtlCommandInfo updatedCommandInfo)
        {
            // The cast gives null for commands that are not AtlReadWithConnection. The token check
            // then sees null, which differs from the shared name, so the combo is set to an empty
            // string.
            var readWithConnection = updatedCommandInfo.Command as AtlReadWithConnection;
            if (readWithConnection?.Connection.Token != Localizable.Strings.SharedConnectionName)
            {
                ProjectSourceComboBox.CurrentValue = readWithConnection?.Connection.Token ?? string.Empty;
                return;
            }

            ResetConnectionSelection();
        }

        private void ResetConnectionSelection()
        {
            // The assignment sits between _ModifiedByRefresh true and false, so the change is
            // flagged as refresh-driven rather than as a user pick.
            _ModifiedByRefresh = true;
            ProjectSourceComboBox.CurrentValue = LruConnectionName ?? string.Empty;
            _ModifiedByRefresh = false;
        }

        public override void BuildReadControl(AtlCommandInfo updatedCommandInfo)
        {
            base.BuildReadControl(updatedCommandInfo);
            SetRecentlyUsedConnection(updatedCommandInfo);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            ReadGroupBox.Header = Localizable.Controls.ConnectionProperties;
        }

        protected string CurrentConnectionName => ProjectSourceComboBox.CurrentValue;

        /// <summary>
        /// This is static, so one value is shared by every instance of this control. A null value
        /// shows as an empty combo.
        /// </summary>
        protected static string LruConnectionName { get; set; }

        #region Event Handling Methods

        private void SetEventsToControls()
        {
            ProjectSourceComboBox.CurrentValueUpdated += ProjectSourceComboBoxOnCurrentValueUpdated;
        }

        private void ProjectSourceComboBoxOnCurrentValueUpdated(object sender, EventArgs e)
        {
            OnReadSourceChanged();
        }

        #endregion
    }
}
