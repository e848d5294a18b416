/*
 * Binds a ClusterSettings object's user list to a grid and an edit panel for the current
 * ServerUser. Setting RepositoryProperties rebuilds the grid, one row per user, with the row's Tag
 * pointing at its ServerUser. Selecting a row makes that user current, and ShowUser copies its
 * fields into the detail controls. Each detail control's change handler writes straight back to
 * CurrentUser and then rewrites the selected row. _ModifiedByRefresh is raised while controls are
 * filled from code, so the handlers don't write those values back into the model.
 */
using System;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Navigation;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Services;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using static Selmerel.IDE.IdeManager;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public partial class ServerUsersControl : BaseUserControl, ICleanable
    {
        public ServerUsersControl()
        {
            // Must run first, because every later step touches designer-created controls.
            InitializeComponent();

            Text = Localizable.Strings.UserAdministration;

            // Hands the grid a reference to this control before the toolbar is built from it.
            BuildToolBar();

            // enable update timer
            Timer.Start();

            // Only allow user or group to be selected at any time
            dataGridViewUsers.MultiSelect = false;
            
            // Both combos list the AuthorizationType values, so CurrentEnumValue can be cast back
            // to AuthorizationType in their change handlers.
            enumComboBoxCancelJobs.EnumType= typeof(AuthorizationType);
            enumComboBoxViewJobs.EnumType = typeof(AuthorizationType);

            // A mouse click that leaves a tagged row selected makes that row's user current.
            dataGridViewUsers.MouseClick += DataGridViewUsers_MouseClick;
        }

        #region Interface Implementattion
        public ClusterSettings RepositoryProperties
        {
            get => _RepositoryProperties;
            // Assigning null is accepted: RefreshView then returns at once and the controls keep
            // their previous state.
            set
            {
                _RepositoryProperties = value;
                RefreshView();
            }
        }
        public ServerUser CurrentUser
        {
            get => _CurrentUser;
            // Null clears and disables the detail panel through ShowUser, because ShowUser calls
            // ClearUser for null.
            set
            {
                _CurrentUser = value;
                ShowUser(value);
            }
        }
        /// <summary>
        /// Stops the update timer and detaches Instance_TimerTick so the timer no longer calls into
        /// this control.
        /// </summary>
        public void Clean()
        {
            Timer.Stop();
            Timer.Tick -= Instance_TimerTick;
        }
        #endregion

        #region UI events
        private void DataGridViewUsers_MouseClick(object sender, MouseEventArgs e)
        {
            // Rows added by PopulateGridWithUsers always carry a ServerUser Tag, so an empty
            // selection or an untagged row is ignored.
            if (dataGridViewUsers.SelectedRows.Count == 0 || dataGridViewUsers.SelectedRows[0].Tag == null)
            {
                return;
            }

            CurrentUser = dataGridViewUsers.SelectedRows[0].Tag as ServerUser;
        }

        private void Instance_TimerTick(object sender, EventArgs e)
        {
            // Updates the enabled state of the toolbar's command links on each tick.
            Instance.RefreshEnabledDisabled(toolBar.CommandLinks);
        }

        private void BuildToolBar()
        {
            ServerToolbarBuilder toolbarBuilder = new ServerToolbarBuilder();
            dataGridViewUsers.ServerUsers = this;
            toolbarBuilder.BuildServerUsersToolBar(toolBar, dataGridViewUsers);
        }

        /// <summary>
        /// Updates all controls on the view given the current Repository.
        /// </summary>
        private void RefreshView()
        {
            // Raised for the whole refresh, because setting the radio buttons below fires
            // radioButtonAllUsers_CheckedChanged, which would otherwise write AllowAllUsers back
            // and rebuild the grid a second time.
            if (RepositoryProperties is null) return;

            _ModifiedByRefresh = true;

            // Both radio buttons sit in panelTop, so checking one unchecks the other; both are
            // still set explicitly.
            radioButtonAllUsers.Checked = RepositoryProperties.AllowAllUsers;
            radioButtonSpecifiedUsers.Checked = !RepositoryProperties.AllowAllUsers;
            panelToolbar.Enabled = groupBoxUserDetails.Enabled = radioButtonSpecifiedUsers.Checked;

            if (!RepositoryProperties.AllowAllUsers)
            {
                // In the specified-users branch, the detail panel's final enabled state is set by
                // ShowUser or ClearUser through the CurrentUser setter inside
                // PopulateGridWithUsers.
                PopulateGridWithUsers();
            }
            else
            {
                ClearUserGrid();
            }

            _ModifiedByRefresh = false;
        }

        private void PopulateGridWithUsers()
        {
            dataGridViewUsers.Enabled = true;
            // The grid is rebuilt from scratch each time, so row index i holds the i-th user of
            // ServerUsers.
            dataGridViewUsers.Rows.Clear();

            // get all users into grid
            foreach (ServerUser user in RepositoryProperties.ServerUsers)
            {
                object[] cells = GetUserValuesForDataGridRow(user);
                int rowIndex = dataGridViewUsers.Rows.Add(cells);
                // The Tag links the row back to its model object for mouse selection, AddUser and
                // RemoveUser.
                dataGridViewUsers.Rows[rowIndex].Tag = user;
            }

            // if grid has users, set current user to first user in grid and set the selection on this row.
            if (dataGridViewUsers.Rows.Count > 0)
            {
                // With three users the rows are 0 to 2 and row 0 becomes current. With no users
                // CurrentUser is null, which clears and disables the detail panel.
                dataGridViewUsers.Rows[0].Selected = true;
                CurrentUser = dataGridViewUsers.SelectedRows[0].Tag as ServerUser;
            }
            else
            {
                CurrentUser = null;
            }
        }

        private object[] GetUserValuesForDataGridRow(ServerUser user)
        {
            // The element order must match the column order added in InitializeComponent (Domain,
            // Id, Type, Server Admin, Submit Jobs, View Jobs, Cancel Jobs, Delete Log), because
            // Rows.Add and SetValues fill cells by position. The enum values are shown as their
            // descriptions.
            object[] value = new object[]
                                 {
                                     user.DomainName.Value,
                                     user.Name.Value,
                                     user.IsGroup ? "Group" : "User",
                                     user.IsServerAdmin,
                                     user.CanSubmitJobs,
                                     EnumProcessor.GetDescription(typeof(AuthorizationType), user.ViewJobAuthorization),
                                     EnumProcessor.GetDescription(typeof(AuthorizationType), user.CancelJobAuthorization),
                                     user.CanDeleteServerLog
                                 };
            return value;
        }

        private void radioButtonAllUsers_CheckedChanged(object sender, EventArgs e)
        {
            // Since Repository is potentially a reference to the model object in WorkSpace, DO NOT process this event if the variable is null.
            if (RepositoryProperties is null || _ModifiedByRefresh) return;

            // Only All Users has a CheckedChanged handler, but checking Specified Users unchecks
            // All Users, so this runs for both choices.
            RepositoryProperties.AllowAllUsers = radioButtonAllUsers.Checked;

            // reset and refresh grid
            if (radioButtonSpecifiedUsers.Checked)
            {
                PopulateGridWithUsers();
                panelToolbar.Enabled = true;
            }
            else
            {
                ClearUserGrid();
                // The detail panel is disabled only in this branch; in the other branch ShowUser
                // or ClearUser has already set it.
                panelToolbar.Enabled = groupBoxUserDetails.Enabled = false;
            }
        }

        private void ClearUserGrid()
        {
            dataGridViewUsers.Rows.Clear();
            // A disabled grid keeps the toolbar's grid-based commands from acting on stale rows
            // while all users are allowed.
            dataGridViewUsers.Enabled = false;
        }

        internal void AddUser()
        {
            // RepositoryProperties must be non-null here, because the new user is appended to its
            // ServerUsers list.
            ServerUser user = new ServerUser();

            groupBoxUserDetails.Enabled = true;

            RepositoryProperties.ServerUsers.Add(user);
            RefreshView(); // vital for this to be updated before selection goes to new row
            // After the rebuild the new user sits in the last row. With two existing users it
            // becomes row 2; selecting it replaces the row 0 selection, since MultiSelect is
            // false.
            if (dataGridViewUsers.Rows.Count >= 1)
            {
                dataGridViewUsers.Rows[dataGridViewUsers.Rows.Count - 1].Selected = true;
                CurrentUser = dataGridViewUsers.Rows[dataGridViewUsers.Rows.Count - 1].Tag as ServerUser;
            }
        }

        internal void RemoveUser()
        {
            // After the rebuild the last row is made current, not the row next to the removed one.
            // Removing from one user leaves no rows, so CurrentUser becomes null.
            RepositoryProperties.ServerUsers.Remove(CurrentUser);
            RefreshView(); // vital for this to be updated before selection changes
            if (dataGridViewUsers.Rows.Count >= 1)
            {
                dataGridViewUsers.Rows[dataGridViewUsers.Rows.Count - 1].Selected = true;
                CurrentUser = dataGridViewUsers.Rows[dataGridViewUsers.Rows.Count - 1].Tag as ServerUser;
            }
            else
            {
                CurrentUser = null;
            }
        }

        internal void ShowUser()
        {
            ShowUser(CurrentUser);
        }

        /// <summary>
        /// Fills the detail controls under _ModifiedByRefresh so their change handlers don't write
        /// the same values back into the user.
        /// </summary>
        internal void ShowUser(ServerUser user)
        {
            if (user is null)
            {
                ClearUser();
                return;
            }

            _ModifiedByRefresh = true;
            textBoxDomain.Text = user.DomainName.Value;
            textBoxUserName.Text = user.Name.Value;
            radioButtonIsGroup.Checked = user.IsGroup;
            // The user and group radio buttons share groupBoxUserDetails, so each setting also
            // toggles the other one.
            radioButtonIsUser.Checked = !user.IsGroup;

            //Set the values of the controls according to the given user
            enumComboBoxCancelJobs.CurrentEnumValue = user.CancelJobAuthorization;
            enumComboBoxViewJobs.CurrentEnumValue = user.ViewJobAuthorization;
            checkBoxDeleteLog.Checked = user.CanDeleteServerLog;
            checkBoxStartJobs.Checked = user.CanSubmitJobs;
            checkBoxIsServerAdmin.Checked = user.IsServerAdmin;

            _ModifiedByRefresh = false;

            groupBoxUserDetails.Enabled = true;
            // Runs after the fields are filled, so the two permission groups reflect the user's
            // IsServerAdmin value.
            SetControlState();
        }

        private void SetControlState()
        {
            // Reads CurrentUser rather than a parameter, so it needs a non-null current user. A
            // server admin's job and permission groups are disabled, but their stored values are
            // left unchanged.
            bool isEnabled = !CurrentUser.IsServerAdmin;
            groupBoxJobAutho.Enabled = isEnabled;
            groupBoxServerPermissions.Enabled = isEnabled;
        }

        private void ClearUser()
        {
            _ModifiedByRefresh = true;
            textBoxDomain.Text = string.Empty;
            textBoxUserName.Text = string.Empty;
            radioButtonIsGroup.Checked = false;
            radioButtonIsUser.Checked = false;
            // An index of -1 leaves both combos with no selection instead of showing a default
            // AuthorizationType.
            enumComboBoxCancelJobs.SelectedIndex = -1;
            enumComboBoxViewJobs.SelectedIndex = -1;
            checkBoxDeleteLog.Checked = false;
            checkBoxStartJobs.Checked = false;
            checkBoxIsServerAdmin.Checked = false;
            _ModifiedByRefresh = false;

            groupBoxUserDetails.Enabled = false;
        }

        /// <summary>
        /// Assumes the selected row is the row whose Tag is CurrentUser, which the selection code
        /// in this class keeps true.
        /// </summary>
        private void RefreshCurrentRow()
        {
            if (dataGridViewUsers.SelectedRows.Count == 0 || CurrentUser is null) return;

            // Refreshing the row works based on the previously computed values, the assumption is that the order of columns
            // has not changed since the grid was populated so values can be correctly written in the right order.
            dataGridViewUsers.SelectedRows[0].SetValues(GetUserValuesForDataGridRow(CurrentUser));
        }

        /// <summary>
        /// Only Is Group has a handler; checking Is User unchecks Is Group and lands here too.
        /// </summary>
        private void radioButtonIsGroup_CheckedChanged(object sender, EventArgs e)
        {
            //Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.IsGroup = this.radioButtonIsGroup.Checked;
            RefreshCurrentRow();
        }

        private void textBoxDomain_TextChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.DomainName.Value = textBoxDomain.Text;
            RefreshCurrentRow();
        }

        private void checkBoxIsServerAdmin_CheckedChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            // Toggling admin updates the permission groups' enabled state before the row is
            // redrawn.
            CurrentUser.IsServerAdmin = checkBoxIsServerAdmin.Checked;

            SetControlState();
            RefreshCurrentRow();
        }

        private void enumComboBoxCancelJobs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            // The cast relies on EnumType having been set to AuthorizationType in the constructor.
            CurrentUser.CancelJobAuthorization = (AuthorizationType)enumComboBoxCancelJobs.CurrentEnumValue;
            RefreshCurrentRow();
        }

        private void enumComboBoxViewJobs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.ViewJobAuthorization = (AuthorizationType)enumComboBoxViewJobs.CurrentEnumValue;
            RefreshCurrentRow();
        }

        private void checkBoxStartJobs_CheckedChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.CanSubmitJobs = checkBoxStartJobs.Checked;
            RefreshCurrentRow();
        }

        private void checkBoxDeleteLog_CheckedChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.CanDeleteServerLog = checkBoxDeleteLog.Checked;
            RefreshCurrentRow();
        }

        private void textBoxUserName_TextChanged(object sender, EventArgs e)
        {
            // Do not process the event if the variable is null.
            if (_ModifiedByRefresh || CurrentUser is null) return;

            CurrentUser.Name.Value = textBoxUserName.Text;
            RefreshCurrentRow();
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Backing store for CurrentUser. It is also the object every detail-control handler writes
        /// into.
        /// </summary>
        private ServerUser _CurrentUser;
        /// <summary>
        /// True while controls are filled from code. Every model-writing handler returns early when
        /// it is set.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Starts as an empty ClusterSettings rather than null, so the getter returns an object
        /// until null is assigned.
        /// </summary>
        private ClusterSettings _RepositoryProperties = new ClusterSettings();
        #endregion

        #region Localizable Entity Implementation

        protected override void LocalizeStrings()
        {
            // Replaces the designer's fixed texts, including the grid's column headers, with
            // localized strings after the base class has localized its own parts.
            base.LocalizeStrings();
            groupBoxAuthorizedUsers.Text = Localizable.Controls.ServerUsersControl_groupBoxAuthorizedUsers_Text;
            groupBoxUserDetails.Text = Localizable.Controls.ServerUsersControl_groupBoxUserDetails_Text;
            groupBoxServerPermissions.Text = Localizable.Controls.ServerUsersControl_groupBoxServerPermissions_Text;
            checkBoxStartJobs.Text = Localizable.Controls.ServerUsersControl_checkBoxStartJobs_Text;
            checkBoxDeleteLog.Text = Localizable.Controls.ServerUsersControl_checkBoxDeleteLog_Text;
            groupBoxJobAutho.Text = Localizable.Controls.ServerUsersControl_groupBoxJobAutho_Text;
            labelCanCancelJobs.Text = Localizable.Controls.ServerUsersControl_labelCanCancelJobs_Text;
            labelViewJobs.Text = Localizable.Controls.ServerUsersControl_labelViewJobs_Text;
            labelUserId.Text = Localizable.Controls.ServerUsersControl_labelUserId_Text;
            checkBoxIsServerAdmin.Text = Localizable.Controls.ServerUsersControl_checkBoxIsServerAdmin_Text;
            radioButtonIsUser.Text = Localizable.Controls.ServerUsersControl_radioButtonIsUser_Text;
            radioButtonIsGroup.Text = Localizable.Controls.ServerUsersControl_radioButtonIsGroup_Text;
            labelDomain.Text = Localizable.Controls.ServerUsersControl_labelDomain_Text;
            toolBar.Text = Localizable.Controls.ServerUsersControl_toolBar_Text;
            radioButtonSpecifiedUsers.Text = Localizable.Controls.ServerUsersControl_radioButtonSpecifiedUsers_Text;
            radioButtonAllUsers.Text = Localizable.Controls.ServerUsersControl_radioButtonAllUsers_Text;
            dataGridViewTextBoxColumn1.HeaderText = Localizable.Controls.ServerUsersControl_dataGridViewTextBoxColumn1_HeaderText;
            navigationBarPanel.Text = Localizable.Controls.ServerUsersControl_navigationBarPanel_Text;
            Domain.HeaderText = Localizable.Controls.ServerUsersControl_Domain_HeaderText;
            UserId.HeaderText = Localizable.Controls.ServerUsersControl_UserId_HeaderText;
            ColumnIsUserOrGroup.HeaderText = Localizable.Controls.ServerUsersControl_ColumnIsUserOrGroup_HeaderText;
            ServerAdmin.HeaderText = Localizable.Controls.ServerUsersControl_ServerAdmin_HeaderText;
            CanSubmitJobs.HeaderText = Localizable.Controls.ServerUsersControl_CanSubmitJobs_HeaderText;
            ViewJobs.HeaderText = Localizable.Controls.ServerUsersControl_ViewJobs_HeaderText;
            CancelJobs.HeaderText = Localizable.Controls.ServerUsersControl_CancelJobs_HeaderText;
            DeleteServerLog.HeaderText = Localizable.Controls.ServerUsersControl_DeleteServerLog_HeaderText;
        }

        #endregion
    }
}
