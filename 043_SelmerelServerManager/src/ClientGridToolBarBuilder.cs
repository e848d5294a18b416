/*
 * Fills Selmerel toolbars with command links for three controls: the user management control, the
 * client permission list and the client user list. Each Build method follows the same steps for
 * every command. It creates the command by type through Activator and sets the command's
 * ContextControl to the stored control. It then wraps the command with MakePopupMenuLink, adds the
 * link, and finally gives the toolbar the IDE bar manager. Each constructor stores only one
 * control, so only the Build methods that match the constructor used hand their commands a
 * non-null context control.
 */
using System;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Builds toolbars for ServerManager.
	/// </summary>
	public class ClientGridToolBarBuilder: ToolBarBuilderBase
	{
		#region  Private fields

		/// <summary>
		/// Only the field for the control passed to the constructor is set; the other two stay null
		/// for the builder's lifetime.
		/// </summary>
		private UserManagementControlWPF _userManagementControl;
        private ClientPermissionListControlWPF _clientPermissionListControl;
        private ClientUserListControlWPF _clientUserListControl;


        #endregion

        /// <summary>
		/// Constructor accepting context control reference.
		/// </summary>
        /// <param name="userManagementControl">Associated client grid control.</param>
        public ClientGridToolBarBuilder(UserManagementControlWPF userManagementControl)
		{
			_userManagementControl = userManagementControl;
		}

        /// <summary>
		/// Constructor accepting context control reference.
		/// </summary>
		/// <param name="clientPermissionListControl">Associated client permission list control.</param>
		public ClientGridToolBarBuilder(ClientPermissionListControlWPF clientPermissionListControl)
        {
            _clientPermissionListControl = clientPermissionListControl;
        }

        public ClientGridToolBarBuilder(ClientUserListControlWPF clientUserListControl)
        {
            _clientUserListControl = clientUserListControl;
        }

        /// <summary>
        /// Adds the refresh, add-existing-user and bulk-import commands in that order, each bound
        /// to the user management control and none starting a group.
        /// </summary>
        public void BuildTopToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            toolBar.CommandLinks.Add(CreateCommand(typeof(RefreshUsersInAPIProductCommand), barManager, false));
            toolBar.CommandLinks.Add(CreateCommand(typeof(AddExistingUserCommand), barManager, false));
            toolBar.CommandLinks.Add(CreateCommand(typeof(ImportUsersInBulkCommand), barManager, false));
			toolBar.BarManager = barManager;
		}

        /// <summary>
        /// Adds the toggle-active, invite-by-email and delete commands, bound to the same user
        /// management control as the top toolbar and likewise not starting a group.
        /// </summary>
        public void BuildMidToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            toolBar.CommandLinks.Add(CreateCommand(typeof(ToggleActiveUserCommand), barManager, false));
            toolBar.CommandLinks.Add(CreateCommand(typeof(InviteUserThroughEmailCommand), barManager, false));
            toolBar.CommandLinks.Add(CreateCommand(typeof(DeleteUserCommand), barManager, false));
            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Adds one refresh command bound to the client permission list control; its link's
        /// BeginAGroup is left as MakePopupMenuLink returns it.
        /// </summary>
        public void BuildClientPermissionToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            toolBar.CommandLinks.Add(CreateClientPermissionCommand(typeof(RefreshClientPermissionCommand), barManager));
            toolBar.BarManager = barManager;
        }

        /// <summary>
        /// Both client user list links begin a group, unlike the links on the user management
        /// toolbars.
        /// </summary>
        public void BuildClientUserListToolbar(ISelmerelToolBar toolBar)
        {
            var barManager = IdeManager.BarManager;
            toolBar.CommandLinks.Add(CreateClientUserListCommand(typeof(ClientUserListRefreshCommand), barManager, true));
            toolBar.CommandLinks.Add(CreateClientUserListCommand(typeof(ClientUserListDeleteUserCommand), barManager, true));
            toolBar.BarManager = barManager;
        }

        #region Service methods

        /// <summary>
        /// commandClass must derive from ClientUserListCommandBase and have a public parameterless
        /// constructor, or Activator.CreateInstance or the cast throws.
        /// </summary>
        ISelmerelBarCommandLink CreateClientUserListCommand(Type commandClass, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var commandInstance = (ClientUserListCommandBase)Activator.CreateInstance(commandClass);
            commandInstance.ContextControl = _clientUserListControl;
			var link = MakePopupMenuLink(commandInstance, barManager);
			link.BeginAGroup = beginAGroup;
			return link;
        }

        /// <summary>
        /// Same pattern for ClientUserCommandBase types bound to the user management control;
        /// beginAGroup defaults to false, though every caller here passes it explicitly.
        /// </summary>
        ISelmerelBarCommandLink CreateCommand(Type commandClass, ISelmerelBarManager barManager, bool beginAGroup = false)
		{
			var commandInstance = (ClientUserCommandBase) Activator.CreateInstance(commandClass);
			commandInstance.ContextControl = _userManagementControl;
			var link = MakePopupMenuLink(commandInstance, barManager);
			link.BeginAGroup = beginAGroup;
			return link;
		}

        /// <summary>
        /// Casts to ClientPermissionCommandBase, so the type passed must derive from it; no group
        /// setting is applied.
        /// </summary>
        ISelmerelBarCommandLink CreateClientPermissionCommand(Type commandClass, ISelmerelBarManager barManager)
        {
            var commandInstance = (ClientPermissionCommandBase)Activator.CreateInstance(commandClass);
            commandInstance.ContextControl = _clientPermissionListControl;
            return MakePopupMenuLink(commandInstance, barManager);
        }

		#endregion
	}
}
