/*
 * Hosts the user management control and the client edit control for one role. Setting CurrentRole
 * pushes the role into both child controls, which resets the management control's output channel,
 * and then reloads the user list for that role. Selecting a user in the list forwards that user to
 * the add-user control, together with the role, and to the management control, so their toolbar
 * actions work on that user. CurrentRole must be set before ShowPropertiesOfClientAuthentication,
 * because LoadInitialUsers reads its name.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Interaction logic for UserRoleControlWPF.xaml
	/// </summary>
	public partial class UserRoleControlWPF : BaseControl_WPF
	{
		public UserRoleControlWPF()
		{
			InitializeComponent();
			this.userManagementControl1.userListControl1.OnUserSelectionChanged += UserListControl1_OnUserSelectionChanged;
			editClientControl1._CurrentRole = null;
			editClientControl1.AllowSkinning = true;
			editClientControl1.ApplyControlFormatting = false;
			editClientControl1.KeywordSearchForGrid = "";
			editClientControl1.PermissionFilter = "All";
			editClientControl1.ResourceTypeFilter = "All";
			editClientControl1.ViewFilter = RoleResourceContants.ResourceTypes.SSO;

		}

		private void UserListControl1_OnUserSelectionChanged(User user)
		{
			// The role is set on the add-user control before the user.
			this.userManagementControl1.addUserControl1.CurrentRole = this.CurrentRole;
			this.userManagementControl1.addUserControl1.CurrentUser = user;
			this.userManagementControl1.CurrentUser = user;
		}

		public List<User> users
		{
			get
			{
				// The as-cast gives null when CurrentInstance is not a List<User>.
				return this.CurrentInstance as List<User>;
			}
		}

		public void ShowPropertiesOfClientAuthentication()
		{
			try
			{
				// A fresh empty list becomes the instance, and RefreshView hands it to the
				// management control.
				this.CurrentInstance = new List<User>();
				this.LoadInitialUsers();
			}
			catch (ServerException serverException)
			{
				InfoBoxWPF.ShowError(serverException);
			}
		}

		private Role _CurrentRole;

		public Role CurrentRole
		{
			get
			{
				return _CurrentRole;
			}
			set
			{
				this._CurrentRole = value;
				editClientControl1._CurrentRole = value;
				this.userManagementControl1.CurrentRole = value;
				this.LoadInitialUsers();
			}
		}

		private void LoadInitialUsers()
		{
			this.userManagementControl1.userListControl1.LoadUsers(this._CurrentRole.Name);
		}
		protected override void RefreshView()
		{
			this.userManagementControl1.CurrentInstance = this.users;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// These tab headers are fixed English text and do not come from the localized
			// messages.
			this.tabPage1.Header = "Register Users";
			this.tabPage2.Header = "User Resources";
		}
	}
}
