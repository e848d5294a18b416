/*
 * Grid of the client users who hold a given API product, with each row marked active by that
 * product's activation flag. Selection changes set CurrentUser and raise OnUserSelectionChanged.
 * The handler is detached on unload and while LoadUsers refills the grid. After loading, the first
 * selected row, if any, is reported to listeners.
 */
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Interaction logic for UserListControlWPF.xaml
	/// </summary>
	public partial class UserListControlWPF : BaseControl_WPF
	{
		public delegate void UserSelectionChanged(Core.User user);
		
		public UserListControlWPF()
		{
			InitializeComponent();

            selmerelDataGridViewUser.SelectedCellsChanged += SelmerelDataGridViewUser_SelectedCellsChanged;

			Unloaded += UserListControlWPF_Unloaded;
			// Removing before adding leaves exactly one subscription, even when the constructor's
			// or an earlier load's handler is still attached.
			Loaded += (s, e) =>
			{
				UserListControlWPF_Unloaded(s, e);
				selmerelDataGridViewUser.SelectedCellsChanged += SelmerelDataGridViewUser_SelectedCellsChanged;
			};
		}

		private void UserListControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			selmerelDataGridViewUser.SelectedCellsChanged -= SelmerelDataGridViewUser_SelectedCellsChanged;
		}

		public event UserSelectionChanged OnUserSelectionChanged;
		private List<Core.User> _Users;

		private void SelmerelDataGridViewUser_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			// Becomes null when the selection is empty or is not a User.
			CurrentUser = selmerelDataGridViewUser.SelectedItem as Core.User;
			OnUserSelectionChanged?.Invoke(CurrentUser);
		}

		private bool _Refresh;

		public List<Core.User> Users
		{
			get { return _Users; }
			set
			{
				_Users = value;
			}
		}

		public Core.User CurrentUser { get; set; }

		public int SelectedUserCount => selmerelDataGridViewUser.SelectedItems.Count;
		
		public List<Core.User> SelectedUsers
		{
			get
			{
                List<Core.User> selectedUsers = new List<Core.User>();
				foreach(Core.User SelectedItem in selmerelDataGridViewUser.SelectedItems)
				{
					selectedUsers.Add(SelectedItem);
				}
				return selectedUsers;
			}
		}

		public void LoadUsers(string roleName)
		{
			// Detached so that clearing and refilling rows raises no selection notifications; it
			// is reattached at the end.
			selmerelDataGridViewUser.SelectedCellsChanged -= SelmerelDataGridViewUser_SelectedCellsChanged;

			selmerelDataGridViewUser.Items.Clear();
			_Users = Server.GetClientUsers(roleName).ToList();

			foreach (var User in _Users)
			{
                // SingleOrDefault throws if the user holds this product more than once.
                Core.APIProduct APIProduct = User.GetAPIProducts().SingleOrDefault(role => role.Rolename == roleName);
                AddRow(User, APIProduct);
            }

            PopulateSpecificUserControl();

			selmerelDataGridViewUser.SelectedCellsChanged += SelmerelDataGridViewUser_SelectedCellsChanged;
		}

        private void PopulateSpecificUserControl()
        {
			if (selmerelDataGridViewUser.SelectedItems.Count > 0)
			{
				Core.User? firstUser = (Core.User)selmerelDataGridViewUser.SelectedItems[0];

				if (firstUser == null)
				{
					return;
				}
				OnUserSelectionChanged?.Invoke(firstUser);
			}
		}
		private void AddRow(Core.User User, Core.APIProduct apiProduct)
        {
            // IsActive reflects only this product's activation, not the user's other products.
            User.IsActive = User.GetAPIProduct(apiProduct.Rolename).IsActivated;
            selmerelDataGridViewUser.Items.Add(User);
        }

    }
}
