/*
 * Edits which server users belong to a data model using two side-by-side lists. The left list
 * holds server users that are not yet assigned, and the right list holds the assigned names.
 * Assigning dModel loads both name lists, and each button then edits the working list before
 * rebuilding both views. Save writes the right-hand list back to the model.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public partial class EditDataModelUsers : BaseUserControl
    {
        #region ctor
        public EditDataModelUsers()
        {
            InitializeComponent();
        }

        #endregion

        #region private fields
        /// <summary>
        /// Every user name on the server, loaded on each refresh and used both to fill the left
        /// list and to spot assigned names the server lacks.
        /// </summary>
        private List<string> _ServerUsers;
        /// <summary>
        /// Working copy of the model's user names; the buttons change this list, and the model
        /// changes only in Save.
        /// </summary>
        private List<string> _AdmUsers;
        private DataModelConfigInfo _dModel;

        #endregion

        #region Public properties

        public DataModelConfigInfo dModel
        {
            get { return _dModel; }
            // A null model is stored without refreshing, which leaves the lists as they were.
            set 
            {
                _dModel = value;
                if (_dModel != null)
                {
                    RefreshView();
                }
            }
        }

        #endregion

        #region events

        private void buttonMoveToRight_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selItems = listViewSource.SelectedItems;

            if (selItems.Count <= 0) return;

            foreach (ListViewItemRole itm in selItems)
            {
                var _itm = itm;
                // The Contains check keeps assigned names unique when an item is moved twice.
                if (!_AdmUsers.Contains(_itm.Text)) _AdmUsers.Add(_itm.Text);
            }
            PopulateLists();

        }

        private void buttonMoveToLeft_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selItems = listViewUser.SelectedItems;
            if (selItems.Count <= 0) return;
            foreach (ListViewItemRole itm in selItems)
            {
                var _itm = itm;
                // A name unknown to the server is removed only after confirmation, and answering
                // No keeps it assigned.
                if (!_ServerUsers.Contains(_itm.Text))
                {
                    var result = InfoBox.ShowYesNo("User \"" + _itm.Text + "\" does not exist on the server, do you want to remove it?");
                    if (result == DialogResult.No) continue;
                }
                if (_AdmUsers.Contains(_itm.Text)) _AdmUsers.Remove(_itm.Text);
            }
            PopulateLists();
        }
        #endregion

        #region private Methods

        private void RefreshView()
        {
            // Without a Server nothing is loaded and both lists stay empty.
            if (Server == null) return;
            LoadUsers();
            PopulateLists();
        }

        private void LoadUsers()
        {
            _AdmUsers = dModel.GetUsers().ToList();
            _ServerUsers = Server.LoadUsers(new UserQueryFilter() { ShowAllUsers = true }).Select(r => r.UserName).ToList();
        }

        private void PopulateLists()
        {
            //update source list
            listViewSource.ClearItems();
            listViewUser.ClearItems();

            // Left list is server users minus assigned ones, e.g. server {a,b,c} with assigned
            // {b,x} gives left {a,c} and right {b,x}.
            listViewSource.AddRange(_ServerUsers.Select((r => _AdmUsers.Contains(r) ? null : r)).Where(r => r != null));
            listViewUser.AddRange(_AdmUsers);
        }

        internal void Save()
        {
            try
            {
                var result = new List<string>();
                // Reads the list view rather than _AdmUsers and skips items without text.
                foreach (ListViewItemRole item in listViewUser.Items)
                {
                    var _item = item;
                    if (_item?.Text != null) result.Add(_item.Text);
                }
                dModel.SetUsers(result.ToArray());
            }
            catch (Exception ex)
            {
                // Failures from SetUsers are shown to the user and not rethrown, so callers cannot
                // detect them.
                InfoBox.ShowError(ex);
            }
        }

        #endregion
    }
}
