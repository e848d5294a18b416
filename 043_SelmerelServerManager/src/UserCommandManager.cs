/*
 * Carries out the user commands of the server browser's security tree: registering, deleting,
 * editing, role editing, and activating or deactivating users. Every command acts on the view's
 * currently selected node. For the per-user commands its Tag must hold a User, and for
 * registration it must be the users group node. Server calls branch on
 * JaldaLinContext.IsCloudDeployment, and the tree node is updated only after those calls return. A
 * change is then handed to the shared UserMonitor, which is stopped when each monitoring run ends.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.ServerManager.Controls;
using Selmerel.ServerManager.Controls.Windows_Authentication;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
	public class UserCommandManager
	{
		private readonly ServerBrowserControlWPF _View;
		/// <summary>
		/// Shared by every monitoring run of this instance. Each run calls StopMonitoring in its
		/// finally block.
		/// </summary>
		private readonly UserMonitor _monitor = new UserMonitor();

		public UserCommandManager(ServerBrowserControlWPF control)
		{
			_View = control;
		}

		/// <summary>
		/// Registers a User
		/// </summary>
		public void RegisterUser()
		{
			if (JaldaLinContext.IsCloudDeployment)
            {
				RegisterCloudUser();
            }
			else
            {
				RegisterOnPremUser();
			}
		}

		/// <summary>
		/// Handler subscribed to the registration forms' bulk completion event. An empty list
		/// leaves the tree untouched and starts no monitoring.
		/// </summary>
		private void RestAuthenticationRegistrationComplete(IEnumerable<User> usersList)
		{
			if (!usersList.Any()) return;
			var currentNode = _View.SelectedNode;
			foreach (var user in usersList)
			{
				currentNode.Items.Add(new TreeSubNodeUsers(user));
			}

			currentNode.IsExpanded = true;

			RefreshServerBrowserBulkUser(usersList);
		}

		/// <summary>
		/// Checks if a User can be deleted
		/// </summary>
		public bool IsDeletedUserEnabled()
		{
			var node = _View.SelectedNode;
			// Delete needs at least one sibling, while deactivation needs more than one. Both also
			// require CheckCredentials to pass.
			return _View.GetSiblingsCount(node) >= 1 && CheckCredentials(node);
		}

		/// <summary>
		/// Checks if a User's info can be edited
		/// </summary>
		public bool IsEditUserInfoEnabled()
		{
			var user = (User)_View.SelectedNode.Tag;
			if (user.UserAuthenticationProvider != UserAuthenticationProvider.Lorlavia)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks credentials of the User.
		/// </summary>
		public bool CheckCredentials(TreeViewNode node)
		{
			// Both the user name and the email are compared with UserContext.Name, so the
			// signed-in user is excluded whichever one they are known by.
			var isNotCurrentUser = (node.Tag as User).UserName != JaldaLinContext.UserContext.Name;
			var isNotCurrentEmail = (node.Tag as User).EmailAddress != JaldaLinContext.UserContext.Name;
			// The comparison is case-sensitive against "ADMIN", so only that exact Name is held
			// back here.
			var isNotAdminUser = (node.Tag as User).Name != "admin".ToUpper();
			return isNotCurrentUser && isNotCurrentEmail && isNotAdminUser;
		}

		/// <summary>
		/// Asks for confirmation and deletes a User if the user confirms
		/// </summary>
		public async Task DeleteUser()
		{
			var node = _View.SelectedNode;
			var user = node.Tag as User;

			var result = InfoBoxWPF.ShowYesNo(Strings.DeleteUser + " '" + user.UserName + "'?");
			if (result == MessageBoxResult.Yes)
			{
				// On-premise deletion goes through the tenant-aware proxy and is awaited. Cloud
				// deletion is a direct call on the current server.
				if (!JaldaLinContext.IsCloudDeployment)
                {
					await JaldaLinContext.MultiTenantServer.DeleteOnPremUserAsync(user, JaldaLinContext.Client.TenantName);
				}
				else
				{
					JaldaLinContext.Client.Servers.Current.DeleteUser(user.Id);
				}

				// The node is removed only after the server call returns, so a call that throws
				// leaves the tree as it was. Deletion monitoring then runs without being awaited.
				_View.RemoveFromTree(node);
				RefreshServerBrowser(user, true);
			}
		}

		/// <summary>
		/// Allows the user to edit the user info
		/// </summary>
		public void EditUser()
		{
			var node = _View.SelectedNode;
			var oldUser = (User)node.Tag;
			// Tells the editor whether the signed-in user is editing their own record.
			var isCurrentUser = JaldaLinContext.UserContext.Name == oldUser?.UserName;
			var editor = new FormRestUserEditorWPF(oldUser, isCurrentUser);
			editor.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			if (editor.ShowDialog() is true)
			{
				var updatedUser = editor.GetUpdatedUser();
				// The node's User is replaced only when the dialog returns true and the editor
				// produced a user. Cancelling keeps the old object.
				if (updatedUser != null)
				{
					node.Tag = editor.GetUpdatedUser();
				}
			}
		}

		/// <summary>
		/// Activates or deactivates the selected user
		/// </summary>
		public async Task ActivateDeactivateUser(bool activate)
		{
            var proxy = JaldaLinContext.MultiTenantServer;

			var node = _View.SelectedNode;

			if (activate)
			{
				// Server calls get a deep copy, so the User in the tree changes only after every
				// call has returned without throwing.
				var user = ObjectCopier.DeepCopy(node.Tag as User);
				user.IsActive = true;
				user.IsLockedOut = false;
				JaldaLinContext.Client.Servers.Current.ActivateUser(user);
				// Activation calls both the current server and the on-prem proxy; the proxy is
				// skipped when it is absent.
				if (proxy != null)
				{
					await proxy.UpdateOnPremUserAsync(user, JaldaLinContext.Client.TenantName);
				}
                (node.Tag as User).IsLockedOut = false;
				// Example: activating a WindowsAuthentication user sets the icon to
				// WindowsAuthenticationActivateUser, the same key GetImage gives that user when
				// unlocked.
				node.ImageKey = node.ImageKey = GetUserActivateIconImage((node.Tag as User).UserAuthenticationProvider);
			}
			else
			{
				var user = ObjectCopier.DeepCopy(node.Tag as User);
				user.IsActive = false;
				user.IsLockedOut = true;				
                // Deactivation uses one channel only: the current server in the cloud, and the
                // proxy on premises.
                if (JaldaLinContext.IsCloudDeployment)
				{
					JaldaLinContext.Client.Servers.Current.DeactivateUser(user);
				}
                else
                {
					await proxy?.UpdateOnPremUserAsync(user, JaldaLinContext.Client.TenantName);
                }
                
				(node.Tag as User).IsLockedOut = true;
				node.ImageKey = node.ImageKey = GetUserDeactivateIconImage((node.Tag as User).UserAuthenticationProvider);
			}
		}

		/// <summary>
		/// Checks if a User can be deactivated
		/// </summary>
		public bool IsDeactiveUserEnabled()
		{
			var node = _View.SelectedNode;
			var user = node.Tag as User;
			return _View.GetSiblingsCount(node) > 1 && user.IsLockedOut is not true && CheckCredentials(node);
		}

		public void EditUserRoles()
		{
			var node = _View.SelectedNode;
			var editor = new FormEditUserRolesWPF(node.Tag as User) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
			editor.ShowDialog();
			// The result of ShowDialog is not used. DialogResult is read afterwards, and a null
			// counts as failure.
			var isSuccesful = editor.DialogResult.GetValueOrDefault();
			var updatedUser = editor.GetUpdatedUser();
			if (isSuccesful && updatedUser != null)
			{
				node.Tag = editor.GetUpdatedUser();
			}
		}
		
		/// <summary>
		/// Monitors the insertion or deletion of the given user
		/// </summary>
		private async void RefreshServerBrowser(User newUser, bool deletion = false)
		{
			try
			{
				// A return here still runs the finally block, so StopMonitoring is called even for
				// a null user.
				if(newUser == null) return;
				if (!deletion)
				{
					await _monitor.MonitorUserInsertion(newUser);
				}
				else
				{
					await _monitor.MonitorUserDeletion(newUser);
				}
			}

			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}

			finally
			{
				_monitor.StopMonitoring();
			}
		}

		/// <summary>
		/// Fire-and-forget like RefreshServerBrowser, so errors are shown as a toast instead of
		/// reaching the caller.
		/// </summary>
		private async void RefreshServerBrowserBulkUser(IEnumerable<User> users)
		{
			try
			{
				await _monitor.MonitorBulkUserInsertion(users);
			}
			catch (Exception exception)
			{
				ToastNotification.ShowError(exception);
			}
			finally
			{
				_monitor.StopMonitoring();
			}
		}

		/// <summary>
		/// Runs the register On Prem User Form
		/// </summary>
		private void RegisterOnPremUser()
		{
			var node = _View.SelectedNode;
			var regForm = new FormRestUserRegisterWPF() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
			// The bulk handler is attached before ShowDialog so it is in place for the whole
			// dialog. Afterwards a single saved user is added, and the node is expanded even if
			// nothing was saved.
			regForm.OnUserRegistrationCompleteAuthentication += RestAuthenticationRegistrationComplete;
			regForm.ShowDialog();
			var savedUser = regForm.GetSavedUserFromServer();
			if(savedUser != null)
			{
				var newUserNode = new TreeSubNodeUsers(savedUser);
				node.Items.Add(newUserNode);
			}
			node.IsExpanded = true;
			// Monitoring uses the user as entered in the form, not the one returned by the server.
			var newUserFromForm = regForm.GetNewUserFromForm();
			if (newUserFromForm == null) return;
			RefreshServerBrowser(newUserFromForm);
		}

		/// <summary>
		/// Runs the register Cloud User Form
		/// </summary>
		private void RegisterCloudUser()
        {
            var node = _View.SelectedNode;
            // Same flow as RegisterOnPremUser, but with the cloud registration form.
            var regForm = new WindowsControls.RestCloudUserRegisterControlWPF() { WindowStartupLocation = WindowStartupLocation.CenterOwner };
            regForm.OnUserRegistrationCompleteAuthentication += RestAuthenticationRegistrationComplete;
            regForm.ShowDialog();
            var savedUser = regForm.GetSavedUserFromServer();
            if (savedUser != null)
            {
                var newUserNode = new TreeSubNodeUsers(savedUser);
                node.Items.Add(newUserNode);
            }
            node.IsExpanded = true;
            var newUserFromForm = regForm.GetNewUserFromForm();
            if (newUserFromForm == null) return;
            RefreshServerBrowser(newUserFromForm);
        }
        /// <summary>
        /// Lorlavia maps to "Admin" here, matching the unlocked default in
        /// TreeSubNodeUsers.GetImage. A provider outside the three gives an empty key.
        /// </summary>
        private string GetUserActivateIconImage(UserAuthenticationProvider userAuthenticationProvider)
        {
            return userAuthenticationProvider switch
            {
                UserAuthenticationProvider.Lorlavia => "Admin",
                UserAuthenticationProvider.WindowsAuthentication => "WindowsAuthenticationActivateUser",
				UserAuthenticationProvider.AzureAuthentication => "AzureAuthenticationActivateUser",
				_ => string.Empty
            };
        }

        private string GetUserDeactivateIconImage(UserAuthenticationProvider userAuthenticationProvider)
        {
            return userAuthenticationProvider switch
            {
                UserAuthenticationProvider.Lorlavia => "LorlaviaDeactivateUser",
                UserAuthenticationProvider.WindowsAuthentication => "WindowsAuthenticationDeactivateUser",
				UserAuthenticationProvider.AzureAuthentication => "AzureAuthenticationDeactivateUser",
				_ => string.Empty
            };
        }
    }
}
