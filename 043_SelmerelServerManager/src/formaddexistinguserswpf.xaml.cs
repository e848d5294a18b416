/*
 * Dialog that lets an operator pick existing users outside a group and give each of them one API
 * product. The constructor indexes the group's current members by user name, then loads all users
 * from the server. It adds a row for every user outside the group except admin. Ticking a row's
 * Include box updates usersToBeAdded through the PropertyChanged handler hooked on each added row.
 * Add Selected saves those users with the role and closes the dialog with a true result, after
 * which getUpdatedUsers returns them.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for FormAddExistingUserWpf.xaml
    /// </summary>
    public partial class FormAddExistingUsersWPF : BaseWindowWpf
    {
        private Role _role;

        private ObservableCollection<User> UserList { get; set; }

        /// <summary>
        /// Picked users keyed by user name; entries are added and removed as Include boxes change.
        /// </summary>
        private Dictionary<string, User> usersToBeAdded = new Dictionary<string, User>();

        /// <summary>
        /// Current group members keyed by user name, used only to leave them out of the list.
        /// </summary>
        private Dictionary<string, User> _users = new Dictionary<string, User>();

        public FormAddExistingUsersWPF(List<Core.User> usersInGroup, Role role)
        {
            InitializeComponent();

            UserList = new ObservableCollection<Core.User>();

            // The grid and its CollectionChanged hook must exist before RefreshItems adds rows, or
            // the added users would get no PropertyChanged handler.
            BuildGrid();

            // Dictionary.Add throws if two members share a user name.
            usersInGroup.ForEach(u => _users.Add(u.UserName, u));

            _role = role;

            RefreshItems();

            InitializeEvents();
            Unloaded += FormAddExistingUsersWPF_Unloaded;
        }

        private void FormAddExistingUsersWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            buttonAddSelected.Click -= ButtonAddSelected_ClickAsync;
            buttonCancel.Click -= ButtonCancel_Click;
        }

        private void InitializeEvents()
        {
            buttonAddSelected.Click += ButtonAddSelected_ClickAsync;
            buttonCancel.Click += ButtonCancel_Click;
        }

        private void ButtonAddSelected_ClickAsync(object sender, System.EventArgs e)
        {
            AddUsers();
            DialogResult = true;
        }

        private void AddUsers()
        {
            foreach (var user in usersToBeAdded.Values)
            {
                AddAPIProductToUser(user, _role);
                SaveUser(user, _role);
            }
        }

		public User[] getUpdatedUsers()
		{
			return usersToBeAdded.Values.ToArray();
		}

		private void AddAPIProductToUser(User user, Role role)
		{
			var apiProduct = new APIProduct
			{
				Rolename = role.Name,
				IsActivated = true
			};

            // Replaces the user's products with a single activated product for this role.
            user.SetAPIProducts([apiProduct]);
		}

		private void SaveUser(User user, Role role)
		{
            new ClientUserManager(user, role).SaveUser();
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = false;
        }

        private void GridExistingUsers_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Only clicks in the check box column on a real row update the picked set.
            if (IsCheckBoxColumnAndValidRowIndex(gridExistingUsers.CurrentColumn, gridExistingUsers.SelectedRow.GetIndex()))
            {
                var user = (User)gridExistingUsers.SelectedItem;
                UpdateUsersOnList(user);
            }
        }

        private void UpdateUsersOnList(User user)
        {
            if (user.Include)
            {
                // Add throws if this user name is already picked, so a user can be added only once
                // between removals.
                usersToBeAdded.Add(user.UserName, user);
            }
            else
            {
                usersToBeAdded.RemoveIfExists(user.UserName);
            }
        }

        private static bool IsCheckBoxColumnAndValidRowIndex(DataGridColumn column, int rowIndex)
        {
            return column is DataGridCheckBoxColumn && rowIndex >= 0;
        }

        private void RefreshItems()
        {
            var v = Server.LoadUsers(new UserQueryFilter());
            FilterUsers(v);
        }

        private void FilterUsers(User[] users)
        {
            foreach (var user in users)
            {
                if (ShouldAddUser(user))
                {
                    AddRow(user);
                }
            }
        }

        private bool ShouldAddUser(User user)
        {
            // Group members and the user named admin are never offered.
            return !_users.ContainsKey(user.UserName) && user.UserName != "admin";
        }

        private void BuildGrid()
        {
            gridExistingUsers.AddTextColumn("User Name", "UserName", false);
            gridExistingUsers.AddTextColumn("Email Address", "EmailAddress", false);
            // This column is bound to IsLockedOut, which AddRow inverts on each row, so it shows
            // true for a user loaded as not locked out.
            gridExistingUsers.AddTextColumn("Activation Status", "IsLockedOut", false);
            gridExistingUsers.AddCheckBoxColumn("Include", "Include");
            gridExistingUsers.ItemsSource = UserList;
            UserList.CollectionChanged += UserList_CollectionChanged;
        }

        /// <summary>
        /// Hooks the Include change handler onto each user added to the list.
        /// </summary>
        private void UserList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach(var newItem in e.NewItems)
                {
                    ((User)newItem).PropertyChanged += Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Include")
            {
                var changedItem = sender as User;
                UpdateUsersOnList(changedItem);
            }
        }

        private void AddRow(Core.User User)
        {
            User.IsLockedOut = !User.IsLockedOut;
            // Every row starts unticked, so nothing is picked until the operator checks a box.
            User.Include = false;
            UserList.Add(User);
        }
    }
}
