/*
 * Defines the commands offered in the server browser's menus and toolbars. They cover view
 * filters, endpoint and tree actions, user and role administration, API products, trace and
 * Swagger. Each class hands the browser control to its base constructor and sets Descriptor,
 * images and sometimes Name. Some override Enabled to gate on the selection or server state.
 * Perform or PerformAsync forwards the work to a manager field from the base, and every handler
 * catches any exception and shows it through InfoBoxWPF.ShowError. Several Enabled checks read the
 * selected node's Tag and assume it holds the matching object type.
 */
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using QuaneniaSoftware.Windows.Controls.Docking;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.UserInterface.Factory;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using ProjectCatalog = Selmerel.DataContracts.Server.ProjectCatalog;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Selects the ProjectCatalog view of the deployment browser; construction is passed through to
    /// DeploymentBrowserCommandViewResourceCatalog unchanged.
    /// </summary>
    public class DeploymentBrowserCommandViewResourceCatalogByProjectCatalog : DeploymentBrowserCommandViewResourceCatalog
    {
        /// <summary>
        /// IsCheckable makes the command a toggle whose checked state is read from the Checked
        /// override, so the entry shows as checked whenever the browser is already in this view.
        /// </summary>
        public DeploymentBrowserCommandViewResourceCatalogByProjectCatalog(ServerBrowserControlWPF browser) : base(browser)
        {
            Descriptor = Localizable.Commands.ResourceCatalogProjectCatalogViewFilter;
            IsCheckable = true;
        }

        /// <summary>
        /// Computed from the browser on every read rather than stored, so a view change made by any
        /// other route is reflected too. Example: View equal to ProjectCatalog gives true, and any
        /// other view gives false.
        /// </summary>
        public override bool Checked => _CurrentDeploymentBrowser.View == DeploymentBrowserView.ProjectCatalog;

        protected override void Perform()
        {
            try
            {
                // The view is assigned before RefreshView so the refresh runs with the new value;
                // swapping the two lines would refresh while View still held the previous view.
                _CurrentDeploymentBrowser.View = DeploymentBrowserView.ProjectCatalog;
                _CurrentDeploymentBrowser.RefreshView();
            }
            catch (Exception e)
            {
                // Failures from either step are shown in an error box. If RefreshView throws, View
                // has already been set and keeps the new value.
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class DeploymentBrowserCommandCopyURL : DeploymentBrowserCommandBase
    {
        /// <summary>
        /// One image object is fetched once and used for both the menu and the toolbar entries.
        /// </summary>
        public DeploymentBrowserCommandCopyURL(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            var copyImage = IconManager.GetImage(Localizable.Images.Copy16);

            MenuImage = copyImage;
            ToolbarImage = copyImage;

            Descriptor = Localizable.Commands.ApiBrowserCommandCopyOperationUrl;
        }

        /// <summary>
        /// The popup entry follows the same rule as Enabled, so the context-menu item and the
        /// toolbar item are enabled and disabled together.
        /// </summary>
        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            try
            {
                // No argument is passed; which operation's URL goes on the clipboard is left
                // entirely to _CurrentRestCommandManager.
                _CurrentRestCommandManager.CopyUrl();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandActiveThroughToolbar : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandActiveThroughToolbar(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // These values are only the starting text and image; ResetImage later replaces the
            // toolbar image and the description from the endpoint's current state.
            Descriptor = Localizable.Commands.DeploymentCommandEnableDepTree;
            ImageSource image = IconManager.GetImage(Localizable.Images.EnableDepTree);
            ToolbarImage = MenuImage = image;
        }

        /// <summary>
        /// All three must hold: the base check, the endpoint helper reporting that toolbar
        /// activation is possible, and the browser allowing commands. Example: with
        /// EnableBrowserCommands false the command is disabled even when the endpoint could be
        /// toggled.
        /// </summary>
        public override bool Enabled =>
            base.Enabled && _CurrentRestEndpointEnableDisable.CanActiveDeactiveThroughToolbar() && _CurrentDeploymentBrowser.EnableBrowserCommands;

        /// <summary>
        /// Recomputes the toolbar image key and the description from the endpoint helper, both with
        /// the same false argument. MenuImage is not touched, so the menu keeps the image set in
        /// the constructor.
        /// </summary>
        public override void ResetImage()
        {
            ToolbarImage = IconManager.GetImage(_CurrentRestEndpointEnableDisable.GetActiveDeActiveImageKey(false));
            Descriptor = _CurrentRestEndpointEnableDisable.GetDescrpitionActiveInactiveCommand(false);
        }

        protected override void Perform()
        {
            try
            {
                // The search is cleared before the endpoint is toggled; if EnableDisableEndpoint
                // then throws, the search has already been cleared and only the error is shown.
                _CurrentDeploymentBrowser.ClearSearch();
                _CurrentRestEndpointEnableDisable.EnableDisableEndpoint();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandExpandTree : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandExpandTree(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // The constructor values are defaults; ResetIconDescriptionOnDemand swaps the toolbar
            // image and description for whatever the expand/collapse manager reports.
            Descriptor = Localizable.Commands.DeploymentBrowserCommandExpandTree;
            ImageSource image = IconManager.GetImage(Localizable.Images.ExpandNode);

            MenuImage = ToolbarImage = image;
        }

        /// <summary>
        /// Unlike the endpoint toggle, this only adds the browser-wide EnableBrowserCommands flag
        /// to the base check.
        /// </summary>
        public override bool Enabled => base.Enabled && _CurrentDeploymentBrowser.EnableBrowserCommands;

        /// <summary>
        /// Asks the expand/collapse manager for both the image key and the text, so the toolbar
        /// entry reflects its current state. As in ResetImage above, only ToolbarImage changes, not
        /// MenuImage.
        /// </summary>
        public override void ResetIconDescriptionOnDemand()
        {
            ToolbarImage = IconManager.GetImage(_CurrentExpandCollapseManager.GetExpandCollapseImageKey());
            Descriptor = _CurrentExpandCollapseManager.GetExpandCollapseDescription();
        }

        protected override void Perform()
        {
            try
            {
                // Perform calls ExpandTree whichever image and description
                // ResetIconDescriptionOnDemand last set; the expand/collapse manager holds that
                // state.
                _CurrentExpandCollapseManager.ExpandTree();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandRemoveAllDeployments : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandRemoveAllDeployments(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.DeploymentBrowserCommandRemoveAllDeployments;
            ImageSource image = IconManager.GetImage(Localizable.Images.RemoveAllDeployments);

            MenuImage = ToolbarImage = image;
            // IsAsync is set together with the PerformAsync override below.
            // DeploymentBrowserCommandRequireNoAuth pairs them the same way.
            IsAsync = true;
        }

        /// <summary>
        /// HasDeployments keeps the command disabled on a server with no deployments, so removal is
        /// not offered when there is nothing to remove.
        /// </summary>
        public override bool Enabled => base.Enabled && _CurrentDeploymentBrowser.EnableBrowserCommands && _CurrentDeploymentBrowser.HasDeployments;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                // The await sits inside the try, so a fault in the returned task is caught here
                // and shown rather than propagating out of PerformAsync.
                await _CurrentMainCommandsManager.RemoveAllDeployments();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class UserCommandRegisterUser : DeploymentBrowserCommandBase
    {
        public UserCommandRegisterUser(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // Name comes from nameof, so it always matches the class name; several neighbouring
            // commands use fixed string literals instead.
            Name = nameof(UserCommandRegisterUser);
            Descriptor = Localizable.Commands.UserListControlCommandRegisterUser;
            ImageSource image = IconManager.GetImage(Localizable.Images.RegisterUser);

            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Enabled does not consult base.Enabled or the selection. Registration is available
        /// whenever the context is not a cloud deployment and disabled in every cloud deployment.
        /// </summary>
        public override bool Enabled => !JaldaLinContext.IsCloudDeployment;

        protected override void Perform()
        {
            try
            {
                _CurrentUserCommandManager.RegisterUser();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class UserCommandDeleteUser : DeploymentBrowserCommandBase
    {
        public UserCommandDeleteUser(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // This literal differs from the class name, so anything matching commands by Name must
            // use this string, not the class name.
            Name = "UserListCommandDeleteUser";
            Descriptor = Localizable.Commands.UserListControlCommandDeleteUser;
            var deleteUserImage = IconManager.GetImage(Localizable.Images.DeleteUser);

            ToolbarImage = deleteUserImage;
            MenuImage = deleteUserImage;
        }

        /// <summary>
        /// Availability is delegated entirely to the user command manager; the base check is not
        /// combined here.
        /// </summary>
        public override bool Enabled => _CurrentUserCommandManager.IsDeletedUserEnabled();

        /// <summary>
        /// Perform is async void: it returns to its caller when DeleteUser first yields, and the
        /// rest runs later. Because the await is inside the try, exceptions from the task still
        /// reach the catch and are shown.
        /// </summary>
        protected override async void Perform()
        {
            try
            {
                await _CurrentUserCommandManager.DeleteUser();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class UserCommandEditUserInfo : DeploymentBrowserCommandBase
    {
        public UserCommandEditUserInfo(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = nameof(UserCommandEditUserInfo);
            Descriptor = Localizable.Commands.UserListControlCommandEditUserInfo;
            ImageSource image = IconManager.GetImage(Localizable.Images.EditUserInfo);

            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Both the manager's check and the non-cloud condition must be true; in a cloud deployment
        /// editing is disabled whichever user is selected.
        /// </summary>
        public override bool Enabled => _CurrentUserCommandManager.IsEditUserInfoEnabled() && !JaldaLinContext.IsCloudDeployment;

        protected override void Perform()
        {
            try
            {
                _CurrentUserCommandManager.EditUser();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class UserCommandDeactivateUser : DeploymentBrowserCommandBase
    {
        public UserCommandDeactivateUser(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // As with delete, this Name is a literal that differs from the class name.
            Name = "UserListCommandDeactivateUser";
            Descriptor = Localizable.Commands.UserListControlCommandDeactivateUser;
            var deactivateUserImage = IconManager.GetImage(Localizable.Images.DeactivateUser);
            ToolbarImage = deactivateUserImage;
            MenuImage = deactivateUserImage;
        }

        public override bool Enabled => _CurrentUserCommandManager.IsDeactiveUserEnabled();

        protected override async void Perform()
        {
            try
            {
                // False selects deactivation; UserCommandActivateUser calls the same manager
                // method with true, so both commands share one code path.
                await _CurrentUserCommandManager.ActivateDeactivateUser(false);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class UserCommandActivateUser : DeploymentBrowserCommandBase
    {
        public UserCommandActivateUser(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = nameof(UserCommandActivateUser);
            Descriptor = Localizable.Commands.UserListControlCommandActivateUser;
            ImageSource image = IconManager.GetImage(Localizable.Images.ActivateUser);

            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Requires the selected node's Tag to be a User, because the as-cast gives null for any
        /// other Tag and reading IsLockedOut would then throw. A locked-out user enables
        /// activation; a user who is not locked out disables it.
        /// </summary>
        public override bool Enabled => (_CurrentDeploymentBrowser.SelectedNode.Tag as User).IsLockedOut;

        protected override async void Perform()
        {
            try
            {
                await _CurrentUserCommandManager.ActivateDeactivateUser(true);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class UserCommandEditRoles : DeploymentBrowserCommandBase
    {
        public UserCommandEditRoles(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "UserCommandEditRoles";
            Descriptor = Localizable.Commands.UserListControlCommandEditUserRoles;
            var userRolesImage = IconManager.GetImage(Localizable.Images.EditUserRole);

            ToolbarImage = userRolesImage;
            MenuImage = userRolesImage;
        }

        /// <summary>
        /// Only administrators get this command, and never for the account named admin. The
        /// comparison ignores case under the current culture, so "Admin" and "ADMIN" are excluded
        /// too. Like the activate check, it assumes the selected Tag is a User.
        /// </summary>
        public override bool Enabled =>
            JaldaLinContext.UserContext.IsAdminUser && !(_CurrentDeploymentBrowser.SelectedNode.Tag as User).UserName.Equals("admin", StringComparison.CurrentCultureIgnoreCase);

        protected override void Perform()
        {
            try
            {
                _CurrentUserCommandManager.EditUserRoles();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class RoleCommandAddNewRole : DeploymentBrowserCommandBase
    {
        public RoleCommandAddNewRole(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "RoleCommandAddNewRole";
            Descriptor = Localizable.Commands.RoleListControlCommandAddNewRole;
            var addRoleImage = IconManager.GetImage(Localizable.Images.AddRole);

            ToolbarImage = addRoleImage;
            MenuImage = addRoleImage;
        }

        /// <summary>
        /// There is no Enabled override, so availability is the base class's rule; the new role's
        /// details are left to _CurrentRoleCommandManager.AddNewRole.
        /// </summary>
        protected override void Perform()
        {
            try
            {
                _CurrentRoleCommandManager.AddNewRole();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class EditUsersAndResourcesCommand : DeploymentBrowserCommandBase
    {
        public EditUsersAndResourcesCommand(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // The Name is the literal CommandEditClientAppList, not the class name, and matching
            // by Name must use that string; the AddRole image is reused here.
            Name = "CommandEditClientAppList";
            Descriptor = Localizable.Commands.ClientAppListEdit;
            var addRoleImage = IconManager.GetImage(Localizable.Images.AddRole);

            ToolbarImage = addRoleImage;
            MenuImage = addRoleImage;
        }

        /// <summary>
        /// Enabled only for roles whose RoleType is LorlaviaRole; every other role type disables
        /// the command.
        /// </summary>
        public override bool Enabled => SelectedRoleNode.RoleType == RoleType.LorlaviaRole;

        /// <summary>
        /// Re-read on each access from the current selection. The direct cast throws
        /// InvalidCastException if the Tag is not a Role, so both Enabled and Perform assume a role
        /// node is selected.
        /// </summary>
        Role SelectedRoleNode => (Role)_CurrentDeploymentBrowser.SelectedNode.Tag;

        protected override void Perform()
        {
            try
            {
                // The selected role is passed explicitly, whereas most manager calls in this file
                // take no argument.
                _CurrentGroupCommandManager.EditUsersAndResources(SelectedRoleNode);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class RolecommandAddNewClientApplication : DeploymentBrowserCommandBase
    {
        public RolecommandAddNewClientApplication(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "RolecommandAddNewClientApplication";
            Descriptor = Localizable.Commands.RoleListControlCommandAddNewClientApp;
            var addRoleImage = IconManager.GetImage(Localizable.Images.AddRole);

            ToolbarImage = addRoleImage;
            MenuImage = addRoleImage;
        }

        protected override void Perform()
        {
            try
            {
                _CurrentGroupCommandManager.AddNewAPIProduct();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class ClientRequestPermissionCommand : DeploymentBrowserCommandBase
    {
        public ClientRequestPermissionCommand(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "ClientRequestPermissionCommand";
            Descriptor = Localizable.Commands.ClientRequestPermission;
            var AddRoleImage = IconManager.GetImage(Localizable.Images.AddRole);

            ToolbarImage = AddRoleImage;
            MenuImage = AddRoleImage;
        }

        protected override void Perform()
        {
            try
            {
                // Opens the client request window through the group manager; no selection or state
                // check comes before it in this command.
                _CurrentGroupCommandManager.OpenClientRequestWindow();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class ClientUserListCommand : DeploymentBrowserCommandBase
    {
        public ClientUserListCommand(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "ClientUserListCommand";
            Descriptor = Localizable.Commands.ClientUsersList;
            var AddRoleImage = IconManager.GetImage(Localizable.Images.AddRole);

            ToolbarImage = AddRoleImage;
            MenuImage = AddRoleImage;
        }

        protected override void Perform()
        {
            try
            {
                // Like the request window, the client users list is opened through the group
                // manager with no Enabled override here.
                _CurrentGroupCommandManager.OpenClientUsersList();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }


    public class CopyAPIProductCommand : DeploymentBrowserCommandBase
    {
        public CopyAPIProductCommand(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "CopyAPIProductCommand";
            Descriptor = Localizable.Commands.CopyAPIProduct;
            var copyImage = IconManager.GetImage(Localizable.Images.Copy16);
            ToolbarImage = copyImage;
            MenuImage = copyImage;
        }

        protected override void Perform()
        {
            try
            {
                // CopyAPIProduct takes no argument, so which product is copied is determined
                // inside _CurrentGroupCommandManager.
                _CurrentGroupCommandManager.CopyAPIProduct();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeleteAPIProductCommand : DeploymentBrowserCommandBase
    {
        public DeleteAPIProductCommand(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "DeleteAPIProductCommand";
            Descriptor = Localizable.Commands.DeleteAPIProduct;
            var addImage = IconManager.GetImage(Localizable.Images.Copy16);
            ToolbarImage = addImage;
            MenuImage = addImage;
        }

        protected override void Perform()
        {
            try
            {
                // As with copy, the product to delete is chosen inside the group manager; this
                // command adds no confirmation step of its own.
                _CurrentGroupCommandManager.DeleteAPIProduct();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }


    public class RoleCommandDeleteRole : DeploymentBrowserCommandBase
    {
        public RoleCommandDeleteRole(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "RoleCommandDeleteRole";
            Descriptor = Localizable.Commands.RoleListControlCommandDeleteRole;
            var deleteRoleImage = IconManager.GetImage(Localizable.Images.DeleteRole);

            ToolbarImage = deleteRoleImage;
            MenuImage = deleteRoleImage;
        }

        /// <summary>
        /// All three conditions are needed. The sibling count of the selected node must be above
        /// one, its role must not be a super user, and its name must not be exactly ROOT. Example:
        /// a count of 1 disables the command. The != test is case-sensitive, so "root" passes it.
        /// The as-casts assume the Tag is a Role.
        /// </summary>
        public override bool Enabled => _CurrentDeploymentBrowser.GetSiblingsCount(_CurrentDeploymentBrowser.SelectedNode) > 1 &&
                                        !(_CurrentDeploymentBrowser.SelectedNode.Tag as Role).IsSuperUser &&
                                        // RootRole cannot be deleted.
                                        (_CurrentDeploymentBrowser.SelectedNode.Tag as Role).Name != "ROOT";

        protected override void Perform()
        {
            try
            {
                _CurrentRoleCommandManager.DeleteRole();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class RoleCommandEditRoleResources : DeploymentBrowserCommandBase
    {
        public RoleCommandEditRoleResources(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "RoleCommandEditRoleResources";
            Descriptor = Localizable.Commands.RoleListControlCommandEditRoleResources;
            var roleResourcesImage = IconManager.GetImage(Localizable.Images.EditRoleResources);

            ToolbarImage = roleResourcesImage;
            MenuImage = roleResourcesImage;
        }

        /// <summary>
        /// Super-user roles cannot have their resources edited; any other role can.
        /// </summary>
        public override bool Enabled => !SelectedRoleNode.IsSuperUser;

        /// <summary>
        /// The same direct cast as in EditUsersAndResourcesCommand, re-evaluated on every access,
        /// so a non-Role Tag throws InvalidCastException.
        /// </summary>
        Role SelectedRoleNode => (Role)_CurrentDeploymentBrowser.SelectedNode.Tag;

        protected override void Perform()
        {
            try
            {
                // Called through RoleCommandManager rather than the _CurrentRoleCommandManager
                // field, with the selected role passed in so the document window opens for that
                // role.
                RoleCommandManager.OpenDocumentWindowEditRoleResource(SelectedRoleNode);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class RoleCommandCreateCopyOfRole : DeploymentBrowserCommandBase
    {
        public RoleCommandCreateCopyOfRole(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "RoleCommandCreateCopyOfRole";
            Descriptor = Localizable.Commands.RoleListControlCommandCreateCopyOfRole;
            var copyRoleImage = IconManager.GetImage(Localizable.Images.CopyRole);

            ToolbarImage = copyRoleImage;
            MenuImage = copyRoleImage;
        }

        /// <summary>
        /// Copying is refused for super-user roles; the as-cast assumes the selected Tag is a Role.
        /// </summary>
        public override bool Enabled => !(_CurrentDeploymentBrowser.SelectedNode.Tag as Role).IsSuperUser;

        protected override void Perform()
        {
            try
            {
                _CurrentRoleCommandManager.CopyRole();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }

    public class ServerBrowserCommandOpenPlotFlow : DeploymentBrowserCommandBase
    {
        public ServerBrowserCommandOpenPlotFlow(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "ServerBrowserCommandOpenPlotFlow";
            Descriptor = Localizable.Commands.OpenPlotFlow;
            // The plot-flow and dashboard commands both use the OpenFromSourceControl16 image and
            // differ only in the manager method they call.
            var openFileImage = IconManager.GetImage(Localizable.Images.OpenFromSourceControl16);

            ToolbarImage = openFileImage;
            MenuImage = openFileImage;
        }

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.OpenPlotFlow();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class ServerBrowserCommandOpenDashboard : DeploymentBrowserCommandBase
    {
        public ServerBrowserCommandOpenDashboard(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Name = "ServerBrowserCommandOpenDashboard";
            Descriptor = Localizable.Commands.OpenDashboard;
            var openFileImage = IconManager.GetImage(Localizable.Images.OpenFromSourceControl16);

            ToolbarImage = openFileImage;
            MenuImage = openFileImage;
        }

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.OpenDashboard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandShowEndpointTrace : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandShowEndpointTrace(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            ImageSource image = IconManager.GetImage(Localizable.Images.TraceOutput16);

            MenuImage = image;
            ToolbarImage = image;
            Descriptor = Localizable.Commands.ServerBrowsersCommandShowTraceLogs;
        }

        /// <summary>
        /// Recomputed on each read, so Enabled follows the endpoint's current state rather than its
        /// state when the command was built.
        /// </summary>
        bool IsEndpointActive => _CurrentRestEndpointEnableDisable.IsEndpointEnabled(true);

        /// <summary>
        /// PopupEnabled and Enabled both resolve to IsEndpointActive, so trace logs are offered in
        /// menus and on the toolbar only while the endpoint is active.
        /// </summary>
        public override bool PopupEnabled => Enabled;

        public override bool Enabled => IsEndpointActive;

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.ShowTrace();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandGenerateAgentSwagger : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandGenerateAgentSwagger(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.GenerateAgentSwagger;
            ImageSource image = IconManager.GetImage(Localizable.Images.Services_Image);

            MenuImage = ToolbarImage = image;
        }

        /// <summary>
        /// Agent Swagger generation is offered only when the browser reports IsRelyServer; the copy
        /// command below uses the same gate.
        /// </summary>
        public override bool Enabled => _CurrentDeploymentBrowser.IsRelyServer;

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.GenerateAgentSwagger();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandCopyAgentSwaggerURL : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandCopyAgentSwaggerURL(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.CopyAgentSwagger;
            ImageSource image = IconManager.GetImage(Localizable.Images.Copy16By16);

            MenuImage = ToolbarImage = image;
        }

        public override bool Enabled => _CurrentDeploymentBrowser.IsRelyServer;

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.CopyAgentSwaggerUrlToClipboard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandRequireNoAuth : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandRequireNoAuth(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // Descriptor and image are computed from the endpoint helper at construction. This
            // relies on the base constructor, which C# runs first, having made
            // _CurrentRestEndpointEnableDisable usable. Nothing in this class recomputes them
            // afterwards.
            Descriptor = _CurrentRestEndpointEnableDisable.GetDescrpitionRequireNoRequireAuth();
            ImageSource image = IconManager.GetImage(_CurrentRestEndpointEnableDisable.GetRequireNoAuthImg());

            MenuImage = ToolbarImage = image;
            // IsAsync accompanies the PerformAsync override, as in the remove-all command.
            IsAsync = true;
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                // The await is inside the try, so a failure while changing the authentication
                // requirement is shown instead of escaping the task.
                await _CurrentRestEndpointEnableDisable.HandleRequireAuthAsync();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandShareSwaggerViaUrl : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandShareSwaggerViaUrl(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // There is no Enabled override, so the base rule decides availability; producing the
            // URL and placing it on the clipboard is done by CopySwaggerUrlToClipboard.
            Descriptor = Localizable.Commands.ServerBrowserCommandGetSharingUrl;
            ImageSource image = IconManager.GetImage(Localizable.Images.CopySwaggerURL);

            MenuImage = ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.CopySwaggerUrlToClipboard();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandViewSwaggerUIForSingleDeployment : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandViewSwaggerUIForSingleDeployment(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            // Shares the ViewSwaggerUI image with the all-deployments command below; the two
            // differ only in which manager method they call.
            Descriptor = Localizable.Commands.ServerBrowserCommandViewSwaggerUI;
            ImageSource image = IconManager.GetImage(Localizable.Images.ViewSwaggerUI);

            MenuImage = ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                _CurrentRestCommandManager.ViewSwaggerUIForSingleDeployment();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public class DeploymentBrowserCommandViewSwaggerUIForAllDeployments : DeploymentBrowserCommandBase
    {
        public DeploymentBrowserCommandViewSwaggerUIForAllDeployments(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
        {
            Descriptor = Localizable.Commands.ServerBrowserCommandViewSwaggerUIForAllDeployments;
            ImageSource image = IconManager.GetImage(Localizable.Images.ViewSwaggerUI);

            MenuImage = ToolbarImage = image;
        }

        protected override void Perform()
        {
            try
            {
                // Unlike the single-deployment variant, this asks the manager for the Swagger UI
                // covering all deployments.
                _CurrentRestCommandManager.ViewSwaggerUIForAllDeployments();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
