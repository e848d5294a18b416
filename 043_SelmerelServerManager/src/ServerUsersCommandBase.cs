/*
 * User-management commands that reach a ServerUsersControl through the grid in ContextControl.
 * Add, remove and view each delegate to that control. Enabled combines a null or current-user
 * check with IsServerDown, except for view, which checks only the current user.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
	public abstract class ServerUsersCommandBase : ServerCommandBase
	{
		/// <summary>
		/// Gets the users command control.
		/// </summary>
		/// <value>
		/// The users command control.
		/// </value>
		public ServerUsersControl ServerUsers
		{
			get
			{
				// The direct cast throws InvalidCastException when ContextControl is not a
				// ServerUsersGrid, and NullReferenceException when it is null.
				return ((ServerUsersGrid)ContextControl).ServerUsers;
			}
		}
	}

	public class ServerUsersCommandAddUser : ServerUsersCommandBase
	{
		public ServerUsersCommandAddUser()
		{
			Descriptor = Localizable.Commands.ServerUsersCommandAddUser;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Add);
		}

		public override bool Enabled
		{
			get
			{
				// The null test comes first, so IsServerDown is consulted only when a users
				// control exists.
				return ServerUsers != null && !IsServerDown();
			}
		}

		protected override void Perform()
		{
			ServerUsers.AddUser();
		}
	}

	public class ServerUsersCommandRemoveUser : ServerUsersCommandBase
	{
		public ServerUsersCommandRemoveUser()
		{
			Descriptor = Localizable.Commands.ServerUsersCommandRemoveUser;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
		}

		public override bool Enabled
		{
			get
			{
				// ServerUsers is dereferenced here without a null check.
				return ServerUsers.CurrentUser != null && !IsServerDown();
			}
		}

		protected override void Perform()
		{
			ServerUsers.RemoveUser();
		}
	}

	public class ServerUsersCommandViewAndEditUser : ServerUsersCommandBase
	{
		public ServerUsersCommandViewAndEditUser()
		{
			Descriptor = Localizable.Commands.ServerUsersCommandViewAndEditUser;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Edit);
		}

		public override bool Enabled
		{
			get
			{
				// Viewing a user is allowed even while the server is down.
				return ServerUsers.CurrentUser != null;
			}
		}

		protected override void Perform()
		{
			ServerUsers.ShowUser();
		}
	}
}
