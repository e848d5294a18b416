/*
 * Commands for the user list screen. They share a static UsersListManagementControl that must be
 * assigned before use. Enabled getters guard against deleting, deactivating or re-roling protected
 * accounts and the signed-in user, and all also require the server to be up. Each Perform checks
 * the selection, shows a dialog or acts through the control, and reports any exception with
 * InfoBox.ShowError. Refreshes follow dialogs that report success or registration.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// The abstract class for all the command classes for the UsersListManagementControl
	/// These commands will usually operate on the user list control of the form and cater to the 
	/// general on screen operations.
	/// </summary>
	public abstract class UserListControlCommandBase : ServerCommandBase
	{
		/// <summary>
		/// Static, so all user command instances share the one control.
		/// </summary>
		public static UsersListManagementControl UsersListManagementControl { get; set; }

		/// <summary>
		/// Unlike the role base class, this has no null-conditional, so an unset control makes it
		/// throw NullReferenceException.
		/// </summary>
		private bool IsSelectedUserNull => UsersListManagementControl.SelectedUser == null;

		public override bool PopupEnabled => Enabled;

		protected void ThrowIfSelectionNull()
		{
			if (IsSelectedUserNull)
				throw new Exception(Messages.PleaseSelectAUser.Text);
		}

		protected void NotImplemented()
		{
			InfoBox.ShowMessage("This feature is not yet implemented.");
		}
	}

	public class UserListCommandRefreshList : UserListControlCommandBase
	{
		public UserListCommandRefreshList()
		{
			Name = nameof(UserListCommandRefreshList);
			Descriptor = Commands.UserListControlCommandRefreshList;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.Refresh16);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			// An unset control makes refresh a silent no-op.
			if (UsersListManagementControl == null)
				return;

			try
			{
				UsersListManagementControl.RefreshList();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandRegisterUser : UserListControlCommandBase
	{
		public UserListCommandRegisterUser()
		{
			Name = nameof(UserListCommandRegisterUser);
			Descriptor = Commands.UserListControlCommandRegisterUser;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.RegisterUser);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				var closeableForm = new FormRestUserRegister(Server)
				{
					StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
				};

				// The handler refreshes the list on each registration raised while the dialog is
				// open, not only when it closes.
				closeableForm.OnUserRegistration += (sender, user) => UsersListManagementControl.RefreshList();

				closeableForm.ShowDialog();
				// Set after the dialog closes, whatever its result.
				UserOptions.NeedsSaving = true;
			}

			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandDeleteUser : UserListControlCommandBase
	{
		/// <summary>
		/// Compared against Name with exact, case-sensitive equality.
		/// </summary>
		private const string AdminUser = "ADMIN";

		public UserListCommandDeleteUser()
		{
			Name = nameof(UserListCommandDeleteUser);
			Descriptor = Commands.UserListControlCommandDeleteUser;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.DeleteUser);
		}

		public override bool Enabled
		{
			get
			{
				// `?.UserCount > 1` is false when the control is null. The selected user's
				// UserName and EmailAddress are both compared with the signed-in context Name.
				// Example: two users with the signed-in account selected make the second test
				// false, so the command is disabled.
				var isSelectedAvailable = UsersListManagementControl?.UserCount > 1
					&& UsersListManagementControl.SelectedUser?.UserName != JaldaLinContext.Client.UserContext.Name
					&& UsersListManagementControl.SelectedUser?.EmailAddress != JaldaLinContext.Client.UserContext.Name
					&& UsersListManagementControl.SelectedUser?.Name != AdminUser;

				return isSelectedAvailable && !IsServerDown();
			}
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				// The confirmation names the user through the localized format string.
				var result = InfoBox.ShowYesNo(string.Format(Messages.AreYouSureYouWantToDeleteTheUserP0.Text, UsersListManagementControl.SelectedUser.UserName));
				if (result == System.Windows.Forms.DialogResult.Yes)
				{
					UsersListManagementControl.DeleteCurrentUser();
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandEditRoles : UserListControlCommandBase
	{
		/// <summary>
		/// Lower case here, but the comparison below ignores case.
		/// </summary>
		private const string AdminUser = "admin";
		public UserListCommandEditRoles()
		{
			Name = nameof(UserListCommandEditRoles);
			Descriptor = Commands.UserListControlCommandEditUserRoles;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.EditUserRole);
		}

		public override bool Enabled
		{
			// SelectedUser is null-checked before UserName is read. The signed-in context must be
			// an admin, and a selected user named "admin" in any letter case is excluded.
			get { return UsersListManagementControl.SelectedUser != null && JaldaLinContext.Client.UserContext.IsAdminUser && !UsersListManagementControl.SelectedUser.UserName.Equals(AdminUser, System.StringComparison.CurrentCultureIgnoreCase) && !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				var closeableForm = new FormEditUserRoles(UsersListManagementControl.SelectedUser)
				{
					StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
				};

				// The list reloads only when the dialog returns OK.
				if (closeableForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					UsersListManagementControl.RefreshList();
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandEditUserInfo : UserListControlCommandBase
	{
		public UserListCommandEditUserInfo()
		{
			Name = nameof(UserListCommandEditUserInfo);
			Descriptor = Commands.UserListControlCommandEditUserInfo;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.EditUserInfo);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				User currentUser = UsersListManagementControl?.SelectedUser;
				// The editor is told whether the selected user is the signed-in user.
				bool isUserOwner = JaldaLinContext.UserContext.Name == currentUser?.UserName;

				var closeableForm = new FormRestUserEditor(UsersListManagementControl?.SelectedUser, isUserOwner)
				{
					StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
				};

				if (closeableForm.ShowDialog() == System.Windows.Forms.DialogResult.OK) UsersListManagementControl?.RefreshList();

			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandDeactivateUser : UserListControlCommandBase
	{
		private const string AdminUser = "ADMIN";

		public UserListCommandDeactivateUser()
		{
			Name = nameof(UserListCommandDeactivateUser);
			Descriptor = Commands.UserListControlCommandDeativateUser;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.DeactivateUser);
		}

		public override bool Enabled
		{
			get
			{
				// `IsLockedOut == false` is false when the selection is null, so no selection
				// disables the command, as does an already locked-out user.
				var isSelectedAvailable = UsersListManagementControl?.UserCount > 1
					&& UsersListManagementControl?.SelectedUser?.IsLockedOut == false
					&& UsersListManagementControl.SelectedUser?.Name != AdminUser
					&& UsersListManagementControl.SelectedUser?.UserName != JaldaLinContext.Client.UserContext.Name
					&& UsersListManagementControl.SelectedUser?.EmailAddress != JaldaLinContext.Client.UserContext.Name;

				return isSelectedAvailable && !IsServerDown();
			}
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				// true locks the selected user out; the activate command passes false.
				UsersListManagementControl.SetCurrentUserLockout(true);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class UserListCommandActivateUser : UserListControlCommandBase
	{
		public UserListCommandActivateUser()
		{
			Name = nameof(UserListCommandActivateUser);
			Descriptor = Commands.UserListControlCommandActivateUser;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.ActivateUser);
		}

		public override bool Enabled
		{
			// `== true` turns a null control or a null selection into false.
			get { return UsersListManagementControl?.SelectedUser?.IsLockedOut == true && !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				UsersListManagementControl.SetCurrentUserLockout(false);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	/// <summary>
	/// Enabled is not overridden, so the rule inherited from ServerCommandBase applies.
	/// </summary>
	public class UserListCommandResetUserPassword : UserListControlCommandBase
	{
		public UserListCommandResetUserPassword()
		{
			Name = nameof(UserListCommandResetUserPassword);
			Descriptor = Commands.UserListControlCommandResetUserPassword;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.ResetPassword);
		}

		protected override void Perform()
		{
			try
			{
				// The not-implemented message is shown first, and only then is the selection
				// checked, so with no selection an error box follows it.
				NotImplemented();
				ThrowIfSelectionNull();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
