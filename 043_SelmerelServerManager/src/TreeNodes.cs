/*
 * Defines the security branch of the server browser tree: a Security node holding Users, Roles and
 * API Products group nodes, each filled with one leaf per User or Role. Every leaf keeps its model
 * object in Tag and chooses an image key from its name or its state. Group and leaf nodes build
 * their context menu through ServerBrowserToolbarBuilder with their own SecurityNodeType. Each
 * registers a non-null menu with the IDE bar manager before returning it.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
	public class TreeNodeAPIProducts : TreeViewNode, IProvidesPopupMenu
	{
		public TreeNodeAPIProducts() : base("API Products")
		{
			// The chained assignment sets both Name and ImageKey to "Roles", so this group reuses
			// the roles icon.
			Name = ImageKey = "Roles";
		}

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			// A new builder is made on each request. A null menu from the builder is returned
			// without being registered.
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.APIProductNode);

			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

				return popupMenu;
			}

			return popupMenu;
		}

		/// <summary>
		/// Appends to Items without clearing, so calling Populate twice repeats every entry.
		/// </summary>
		public void Populate(Role[] apiProductsList)
		{
			apiProductsList.ForEach(item => Items.Add(new TreeSubNodeAPIProducts(item)));
		}
	}
	
	public class TreeNodeSecurity : TreeViewNode
	{
		public TreeNodeSecurity() : base("Security")
		{
			Name = ImageKey = "Security";
		}

		/// <summary>
		/// Each overload fills the given group node first and then attaches it under this node.
		/// </summary>
		public void Populate(TreeNodeUsers usersNode, User[] _RestUserList)
		{
			usersNode.Populate(_RestUserList);
			Items.Add(usersNode);
		}

		public void Populate(TreeNodeRoles roleNode, Role[] _RoleList)
		{
			roleNode.Populate(_RoleList);
			Items.Add(roleNode);
		}

		public void Populate(TreeNodeAPIProducts apiProductsNode, Role[] apiProductsList)
		{
			apiProductsNode.Populate(apiProductsList);
			Items.Add(apiProductsNode);
		}
	}

	public class TreeNodeUsers : TreeViewNode, IProvidesPopupMenu
	{
		public TreeNodeUsers() : base("User")
        {
            Name = ImageKey = "User";
        }

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.UsersNode);
			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				return popupMenu;
			}

			return popupMenu;
		}

		/// <summary>
		/// Each User becomes a TreeSubNodeUsers leaf, which resolves its icon in its constructor.
		/// </summary>
		public void Populate(User[] _RestUserList)
		{
			_RestUserList.ForEach(item => Items.Add(new TreeSubNodeUsers(item)));
		}
	}

	public class TreeSubNodeUsers : TreeViewNode, IProvidesPopupMenu, IProvideImageKey
	{
		public TreeSubNodeUsers(User user) : base(user.UserName)
        {
            // Tag is set before ResolveImage because GetImage reads the User back from Tag.
            Tag = user;
            ImageKey = ResolveImage(user.Name);
        }

		/// <summary>
		/// An exact, case-sensitive match of "Admin" takes the admin icon whatever the provider.
		/// Any other name falls to the provider and lock-out state.
		/// </summary>
		public string ResolveImage(string constraint)
		{
			var imageKey = constraint == "Admin"
				? "Admin"
				: GetImage();

			return imageKey;
		}

		/// <summary>
		/// Example: an AzureAuthentication user with IsLockedOut true skips the !isLockedOut arm
		/// and gets AzureAuthenticationDeactivateUser. A locked Windows user matches the first
		/// guarded arm.
		/// </summary>
		public string GetImage()
		{
			var user = Tag as User;
			var authenticationType = user.UserAuthenticationProvider;
			var isLockedOut = user.IsLockedOut;

			switch (authenticationType)
			{
				case UserAuthenticationProvider.WindowsAuthentication when isLockedOut:
					return "WindowsAuthenticationDeactivateUser";
				case UserAuthenticationProvider.WindowsAuthentication:
					return "WindowsAuthenticationActivateUser";
				case UserAuthenticationProvider.AzureAuthentication when !isLockedOut:
					return "AzureAuthenticationActivateUser";
				case UserAuthenticationProvider.AzureAuthentication:
					return "AzureAuthenticationDeactivateUser";
				case UserAuthenticationProvider.Lorlavia when isLockedOut:
					return "LorlaviaDeactivateUser";
				// An unlocked Lorlavia user, or any other provider, falls through to the admin
				// icon.
				default:
					return "Admin";
			}
		}

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.UsersSubNode);
			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				return popupMenu;
			}

			return popupMenu;
		}
	}
	
	public class TreeNodeRoles : TreeViewNode, IProvidesPopupMenu
	{
		public TreeNodeRoles() : base("Roles")
        {
            Name = ImageKey = "Roles";
        }

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.RoleNode);
			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				return popupMenu;
			}

			return popupMenu;
		}

		public void Populate(Role[] roleList)
		{
			roleList.ForEach(item => Items.Add(new TreeSubNodeRoles(item)));
		}
	}
	
	public class TreeSubNodeRoles : TreeViewNode, IProvidesPopupMenu, IProvideImageKey
	{
		public TreeSubNodeRoles(Role role) : base(role.Name)
        {
            ImageKey = ResolveImage(role.Name);
            Tag = role;
        }

		public string ResolveImage(string constraint)
		{
			// Only the three exact upper-case names get their own icon. Anything else, such as
			// "Developer", uses the generic roles icon.
			var imageKey = constraint switch
			{
				"ROOT" => "ROOT",
				"DEVELOPER" => "DEVELOPER",
				"OPERATOR" => "OPERATOR",
				_ => "Roles"
			};

			return imageKey;
        }

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.RolesSubNode);
			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				return popupMenu;
			}

			return popupMenu;
		}
	}

	public class TreeSubNodeAPIProducts : TreeViewNode, IProvidesPopupMenu, IProvideImageKey
	{
		public TreeSubNodeAPIProducts(Role role) : base(role.Name)
        {
            ImageKey = ResolveImage(role.Name);
            Tag = role;
        }

		/// <summary>
		/// The name is ignored, so every API product leaf shows the DEVELOPER icon.
		/// </summary>
		public string ResolveImage(string constraint)
		{
			return "DEVELOPER";
		}

		public PopupMenuBase GetPopupMenu(ServerBrowserControlWPF deploymentBrowser)
		{
			var builder = new ServerBrowserToolbarBuilder();
			var popupMenu = builder.BuildSecurityNode(deploymentBrowser, SecurityNodeType.APIProductSubNode);
			if (popupMenu is not null)
			{
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				return popupMenu;
			}

			return popupMenu;
		}
	}
}
