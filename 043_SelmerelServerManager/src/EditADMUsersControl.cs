/*
 * Lets the user choose which server users are assigned to a VirtualDataModelInfo, using two lists:
 * server users not yet assigned on the left, assigned users on the right. Setting ADMInfo loads
 * the assigned users from the model and every server user from Server, then fills both views. The
 * arrow buttons change only the in-memory assigned list and redraw both views. Save builds the
 * user list from the right view, sets it on a CloneObject result and passes that to Server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class EditADMUsersControl : BaseUserControl
    {
        private List<string> _ServerUsers;
        private List<string> _AdmUsers;
        private VirtualDataModelInfo _ADMInfo;
        public VirtualDataModelInfo ADMInfo
        {
            get => _ADMInfo;
            set
            {
                _ADMInfo = value;
                // A null value is stored, but the views keep their current contents.
                if (_ADMInfo != null)
                {
                    RefreshView();
                }
            }
        }

        public EditADMUsersControl()
        {
            InitializeComponent();
            listViewSource.columnHeaderUserRoles.Text = "Users";
            listViewUser.columnHeaderUserRoles.Text = "Users";
            listViewSource.Heading = Strings.AllUsers;
            listViewUser.Heading = Strings.AllowedUsers;
        }
        private void RefreshView()
        {
            // With no Server, nothing is loaded and both views keep what they showed before.
            if (Server == null)
            {
                return;
            }
            LoadUsers();
            PopulateLists();
        }
        private void PopulateLists()
        {
            listViewSource.ClearItems();
            listViewUser.ClearItems();

            // Hides assigned users from the left view; for example, server users {a, b, c} with
            // assigned {b} show a and c.
            listViewSource.AddRange(_ServerUsers.Select(r => _AdmUsers.Contains(r) ? null : r).Where(r => r != null));
            listViewUser.AddRange(_AdmUsers);
        }
        private void LoadUsers()
        {
            _AdmUsers = ADMInfo.GetUsers().ToList();
            _ServerUsers = Server.LoadUsers(new UserQueryFilter() { ShowAllUsers = true }).Select(r => r.UserName).ToList();
        }
        private void buttonMoveToRight_Click(object sender, System.EventArgs e)
        {
            var items = listViewSource.SelectedItems;
            if (items.Count <= 0)
            {
                return;
            }
            foreach (ListViewItemRole item in items)
            {
                // Skips users already assigned, so selecting one twice cannot add a duplicate.
                if (!_AdmUsers.Contains(item.Text))
                {
                    _AdmUsers.Add(item.Text);
                }
            }
            PopulateLists();
        }

        private void buttonMoveToLeft_Click(object sender, System.EventArgs e)
        {
            var items = listViewUser.SelectedItems;
            if (items.Count <= 0)
            {
                return;
            }
            foreach (ListViewItemRole item in items)
            {
                // Assigned users who are missing from the server need confirmation before removal;
                // answering No keeps them assigned.
                if (!_ServerUsers.Contains(item.Text))
                {
                    if (InfoBox.ShowYesNo($"User \"{item.Text}\" does not exist on the server, do you want to remove it?") == DialogResult.No)
                    {
                        continue;
                    }
                }
                if (_AdmUsers.Contains(item.Text))
                {
                    _AdmUsers.Remove(item.Text);
                }
            }
            PopulateLists();
        }

        internal void Save()
        {
            try
            {
                var newADM = ADMInfo.CloneObject();
                List<string> users = new List<string>();
                // Reads the right view rather than _AdmUsers, and skips items whose text is null.
                foreach (ListViewItemRole item in listViewUser.Items)
                {
                    if (item?.Text != null)
                    {
                        users.Add(item.Text);
                    }
                }
                newADM.SetUsers(users.ToArray());
                Server.SaveVirtualDataModelInfo(newADM);
            }
            catch (System.Exception ex)
            {
                // Any failure while building or saving is shown in a dialog instead of being
                // thrown to the caller.
                InfoBox.ShowError(ex);
            }
        }
    }
}
