/*
 * Defines the deployment browser's menu and toolbar commands. The shared base ties each command to
 * one ServerBrowserControlWPF, makes that browser the context control and builds a set of helper
 * managers around it. Enabled stays true while a browser is present. Subclasses set a localized
 * descriptor and an icon in their constructor, may narrow Enabled, and do their work in Perform,
 * or in PerformAsync when IsAsync is set. View commands write the browser's View and call
 * RefreshView; the rest call a manager or open the cluster deployment document window, and most of
 * them show errors in a message box.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.ServerManager;

/// <summary>
/// Holds the state and checks shared by every deployment browser command; the concrete commands
/// below differ only in descriptor, icon, enable rule and action.
/// </summary>
public abstract class DeploymentBrowserCommandBase : CommandBaseWPF
{
    /// <summary>
    /// The browser every command acts on; when it is null, Enabled is false for the base and for
    /// every subclass that combines base.Enabled.
    /// </summary>
    protected readonly ServerBrowserControlWPF _CurrentDeploymentBrowser;
    protected readonly UserCommandManager _CurrentUserCommandManager;
    protected readonly RoleCommandManager _CurrentRoleCommandManager;
    protected readonly RestDeploymentCommandsManager _CurrentRestCommandManager;
    protected readonly RestEndpointEnableDisable _CurrentRestEndpointEnableDisable;
    protected readonly TreeViewExpandCollapse _CurrentExpandCollapseManager;
    protected readonly ServerBrowserCommandsManager _CurrentMainCommandsManager;
    protected readonly GroupCommandManager _CurrentGroupCommandManager;

    public override bool Enabled => _CurrentDeploymentBrowser != null;
    public override bool PopupEnabled => Enabled;

    public DeploymentBrowserCommandBase(ServerBrowserControlWPF deploymentBrowser)
    {
        Category = "DeploymentBrowser";
        Name = GetType().Name;
        _CurrentDeploymentBrowser = deploymentBrowser;
        ContextControl = _CurrentDeploymentBrowser;
        // Each command instance builds its own set of managers over the same browser, so managers
        // are never shared between two commands even though they all read the same tree.
        _CurrentUserCommandManager = new UserCommandManager(_CurrentDeploymentBrowser);
        _CurrentRoleCommandManager = new RoleCommandManager(_CurrentDeploymentBrowser);
        _CurrentRestCommandManager = new RestDeploymentCommandsManager(_CurrentDeploymentBrowser);
        _CurrentRestEndpointEnableDisable = new RestEndpointEnableDisable(_CurrentDeploymentBrowser);
        _CurrentGroupCommandManager = new GroupCommandManager(_CurrentDeploymentBrowser);
        _CurrentExpandCollapseManager = new TreeViewExpandCollapse(_CurrentDeploymentBrowser);
        _CurrentMainCommandsManager = new ServerBrowserCommandsManager(_CurrentDeploymentBrowser);
    }

    /// <summary>
    /// Counts a missing ProjectController the same as a controller with no CurrentProjectPath: both
    /// show the localized validation message and return false.
    /// </summary>
    protected bool IsProjectOpen()
    {
        if (IdeManager.Instance.ProjectController?.CurrentProjectPath != null) return true;

        InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
        return false;
    }

    /// <summary>
    /// True only for a non-null dataflow document with at least one action; a null document or an
    /// empty Actions collection yields false.
    /// </summary>
    protected bool IsEnable(RDataflowDocument CurrentApiFile)
    {
        return CurrentApiFile != null && CurrentApiFile.Actions.Any();
    }
}

/// <summary>
/// Opens the cluster deployment document window for the current cluster and asks its deployment
/// control to start a new deployment.
/// </summary>
public class DeploymentBrowserCommandAddNew : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandAddNew(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Descriptor = Localizable.Commands.DeploymentCommandAddDeployment;
        var depImage = IconManager.GetImage(Localizable.Images.AddNewDep);
        ToolbarImage = MenuImage = depImage;
        IsAsync = true;
    }

    protected override async Task PerformAsync()
    {
        try
        {
            var fileWindow = await ServerDocumentWindowHelper.OpenClusterDocument(
                typeof(DocumentWindowDeploymentWPF),
                ServerAsync.ClusterInfo);

            // The window comes back from an awaited call, so it is checked for disposal before its
            // deployment control is reached through a cast.
            if (!fileWindow.IsDisposed)
            {
                (fileWindow as DocumentWindowDeploymentWPF).deploymentControl1.AddNewDeployment();
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}

/// <summary>
/// Removes the selected deployment-tree item through the main commands manager; the manager decides
/// whether the current selection can be removed.
/// </summary>
public class DeploymentBrowserCommandRemove : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandRemove(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Name = "RemoveDeployment";
        Descriptor = Localizable.Commands.DeploymentCommandRemoveDeployment;
        var depImage = IconManager.GetImage(Localizable.Images.DeleteDepTree);
        MenuImage = depImage;
        ToolbarImage = depImage;
        IsAsync = true;
    }

    /// <summary>
    /// Narrows the base rule, so the command is off both without a browser and when CanRemove
    /// reports false; PopupEnabled follows the same result.
    /// </summary>
    public override bool Enabled => base.Enabled && _CurrentMainCommandsManager.CanRemove();
    public override bool PopupEnabled => Enabled;

    protected override async Task PerformAsync()
    {
        try
        {
            await _CurrentMainCommandsManager.RemoveSelcted();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

public class DeploymentBrowserCommandRefresh : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandRefresh(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Name = "Refresh";
        Descriptor = Localizable.Commands.DeploymentBrowserCommandRefreshDepTree;
        var refImage = IconManager.GetImage(Localizable.Images.Refresh16);
        MenuImage = refImage;
        ToolbarImage = refImage;
        IsAsync = true;
    }

    protected override async Task PerformAsync()
    {
        try
        {
            // The search is cleared before the reload is awaited, so the reload starts without the
            // earlier search state.
            _CurrentDeploymentBrowser.ClearSearch();
            await _CurrentDeploymentBrowser.RefreshAsync(false);
        }
        catch (Exception ex)
        {
            // This command and ToggleView report errors through InfoBoxInvoker with Form as owner,
            // while the other commands use InfoBoxWPF.
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

public class DeploymentBrowserCommandToggleView : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandToggleView(ServerBrowserControlWPF control) : base(control)
    {
        Name = "ToggleView";
        Descriptor = Localizable.Commands.ToggleDeploymentView;
        var refImage = IconManager.GetImage(Localizable.Images.ToogleView);
        MenuImage = refImage;
        ToolbarImage = refImage;
    }

    /// <summary>
    /// Always sets PlotView rather than switching between views, so running it twice leaves the
    /// browser on PlotView.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            _CurrentDeploymentBrowser.View = DeploymentBrowserView.PlotView;
            _CurrentDeploymentBrowser.RefreshView();
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

/// <summary>
/// Opens the cluster deployment document and selects the deployment behind the browser's selected
/// node.
/// </summary>
public class DeploymentBrowserCommandView : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandView(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Descriptor = Localizable.Commands.DeploymentCommandView;
        var depImage = IconManager.GetImage(Localizable.Images.ViewDeployment);
        MenuImage = depImage;
        ToolbarImage = depImage;
        IsAsync = true;
    }

    public override bool PopupEnabled => Enabled;

    protected override async Task PerformAsync()
    {
        try
        {
            var selected = _CurrentDeploymentBrowser.SelectedNode;
            // Any selection other than a deployment node, including none, ends the command without
            // opening a window or showing a message.
            if (selected is not TreeNodeDeployment deploymentNode) return;

            IDocumentWindowContentControl fileWindow = await ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowDeploymentWPF), ServerAsync.ClusterInfo);
            if (!fileWindow.IsDisposed)
            {
                (fileWindow as DocumentWindowDeploymentWPF).deploymentControl1.deploymentListControl1.SelectDeployment(deploymentNode.Deployment);
            }
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

public class DeploymentBrowserCommandSaveDescription : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandSaveDescription(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Descriptor = Localizable.Commands.DeploymentCommandSaveDescription;
        var depImage = IconManager.GetImage(Localizable.Images.DeploymentJson);
        MenuImage = depImage;
        ToolbarImage = depImage;
    }

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        try
        {
            // Saving the JSON description of the current selection is left to the REST deployment
            // manager; a failure is shown as an error dialog.
            _CurrentRestCommandManager.SaveJsonDescription();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

/// <summary>
/// Saves the JSON description of every deployment through the REST manager and uses the same
/// descriptor and icon as the single save command.
/// </summary>
public class DeploymentBrowserCommandSaveAllDescription : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandSaveAllDescription(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        Descriptor = Localizable.Commands.DeploymentCommandSaveDescription;
        var depImage = IconManager.GetImage(Localizable.Images.DeploymentJson);
        MenuImage = depImage;
        ToolbarImage = depImage;
    }

    /// <summary>
    /// Also requires the browser's EnableBrowserCommands flag, so the save-all entry can be turned
    /// off while the browser itself is present.
    /// </summary>
    public override bool Enabled => base.Enabled && _CurrentDeploymentBrowser.EnableBrowserCommands;

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        try
        {
            _CurrentRestCommandManager.SaveAllJsonDescription();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

public class DeploymentBrowserCommandActiveInactiveEndpoint : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandActiveInactiveEndpoint(ServerBrowserControlWPF deploymentBrowser) : base(
        deploymentBrowser)
    {
        // The base constructor has already built _CurrentRestEndpointEnableDisable, so its
        // descriptor and submenu icon can be read here; both are computed once, when the command
        // is constructed.
        Descriptor = _CurrentRestEndpointEnableDisable.GetDescrpitionActiveInactiveCommand(true);
        var actDeactImage =
            IconManager.GetImage(_CurrentRestEndpointEnableDisable.GetActiveDeActiveImageKey(fromSubmenu: true));
        MenuImage = actDeactImage;
        ToolbarImage = actDeactImage;
    }

    /// <summary>
    /// The endpoint helper decides whether the current selection can be activated or deactivated;
    /// without a browser the command stays off.
    /// </summary>
    public override bool Enabled => base.Enabled && _CurrentRestEndpointEnableDisable.CanActiveDeactive();

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        try
        {
            // The search is cleared before the endpoint state is toggled.
            _CurrentDeploymentBrowser.ClearSearch();
            _CurrentRestEndpointEnableDisable.EnableDisableEndpoint();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}

public class DeploymentBrowserCommandFilterDeployments : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandFilterDeployments(ServerBrowserControlWPF deploymentBrowser) :
        base(deploymentBrowser)
    {
        var secImage = IconManager.GetImage(Localizable.Images.FilterIcon);
        MenuImage = secImage;
        ToolbarImage = secImage;
        Descriptor = Localizable.Commands.SelectDeploymentView;
    }

    public override bool PopupEnabled => Enabled;

    /// <summary>
    /// The view commands in this group set View and call RefreshView without a try block, so a
    /// failure reaches the caller instead of a message box.
    /// </summary>
    protected override void Perform()
    {
        // All selects the unfiltered view of the deployment tree.
        _CurrentDeploymentBrowser.View = DeploymentBrowserView.All;
        _CurrentDeploymentBrowser.RefreshView();
    }
}

public class DeploymentBrowserCommandViewSecurity : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandViewSecurity(ServerBrowserControlWPF deploymentBrowser) :
        base(deploymentBrowser)
    {
        var secImage = IconManager.GetImage(Localizable.Images.Security);
        MenuImage = secImage;
        ToolbarImage = secImage;
        Descriptor = Localizable.Commands.SelectSecurityView;
    }

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        // Switches the tree to the security view, which shows users, roles and client
        // applications.
        _CurrentDeploymentBrowser.View = DeploymentBrowserView.Security;
        _CurrentDeploymentBrowser.RefreshView();
    }
}

public class DeploymentBrowserCommandViewRestAPIDeployments : DeploymentBrowserCommandBase
{
    public override bool PopupEnabled => Enabled;

    public DeploymentBrowserCommandViewRestAPIDeployments(ServerBrowserControlWPF deploymentBrowser)
        : base(deploymentBrowser)
    {
        var apiImage = IconManager.GetImage(Localizable.Images.Apiflow);
        MenuImage = apiImage;
        ToolbarImage = apiImage;
        Descriptor = Localizable.Commands.SelectRESTApiDeploymentView;
    }

    protected override void Perform()
    {
        // Switches the tree to REST API deployments only.
        _CurrentDeploymentBrowser.View = DeploymentBrowserView.Rest;
        _CurrentDeploymentBrowser.RefreshView();
    }
}

public class DeploymentBrowserCommandViewPlots : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandViewPlots(ServerBrowserControlWPF deploymentBrowser) : base(deploymentBrowser)
    {
        var plotsImage = IconManager.GetImage(Localizable.Images.VisualizeCommandTogglePlotLabels);
        MenuImage = plotsImage;
        ToolbarImage = plotsImage;
        Descriptor = Localizable.Commands.PlotViewFilter;
    }

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        // Same effect as ToggleView, but failures are not caught here.
        _CurrentDeploymentBrowser.View = DeploymentBrowserView.PlotView;
        _CurrentDeploymentBrowser.RefreshView();
    }
}

/// <summary>
/// Shared base for the two resource catalog views: it only sets a descriptor, which each subclass
/// replaces before adding its own Checked and Perform.
/// </summary>
public class DeploymentBrowserCommandViewResourceCatalog : DeploymentBrowserCommandBase
{
    public DeploymentBrowserCommandViewResourceCatalog(ServerBrowserControlWPF browser) : base(browser)
    {
        Descriptor = Localizable.Commands.SelectResourceCatalogView;
    }

    public override bool PopupEnabled => Enabled;
}

public class DeploymentBrowserCommandViewResourceCatalogByArtifactType : DeploymentBrowserCommandViewResourceCatalog
{
    public DeploymentBrowserCommandViewResourceCatalogByArtifactType(ServerBrowserControlWPF browser) : base(browser)
    {
        Descriptor = Localizable.Commands.ResourceCatalogArtifactTypeViewFilter;
        // IsCheckable makes the menu show a check mark driven by Checked below.
        IsCheckable = true;
    }

    /// <summary>
    /// Checked reads the browser's current View, so at most one of the two catalog entries is
    /// checked, and neither when another view is active.
    /// </summary>
    public override bool Checked => _CurrentDeploymentBrowser.View == DeploymentBrowserView.ResourceCatalogArtifactType;

    protected override void Perform()
    {
        try
        {
            _CurrentDeploymentBrowser.View = DeploymentBrowserView.ResourceCatalogArtifactType;
            _CurrentDeploymentBrowser.RefreshView();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }

    }
}

public class DeploymentBrowserCommandViewResourceCatalogByNamespace : DeploymentBrowserCommandViewResourceCatalog
{
    public DeploymentBrowserCommandViewResourceCatalogByNamespace(ServerBrowserControlWPF browser) : base(browser)
    {
        Descriptor = Localizable.Commands.ResourceCatalogNamespaceViewFilter;
        IsCheckable = true;
    }

    /// <summary>
    /// Checked for the namespace grouping follows the same rule as the artifact-type entry: it
    /// reads View on each query and is not stored.
    /// </summary>
    public override bool Checked => _CurrentDeploymentBrowser.View == DeploymentBrowserView.ResourceCatalogNamespace;

    protected override void Perform()
    {
        try
        {
            // Setting View before RefreshView matters: the refresh rebuilds the tree for whatever
            // view is current.
            _CurrentDeploymentBrowser.View = DeploymentBrowserView.ResourceCatalogNamespace;
            _CurrentDeploymentBrowser.RefreshView();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }
}
