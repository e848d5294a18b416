/*
 * Registers the virtual data model module with the IDE. It supplies the module's command base type
 * and the command that creates a new model. It also provides a recent-files entry, a browser dock
 * window, and the document window and template for the Vmdl file type. The constructor adds the
 * MRU tag and subscribes to the IDE's initialized event, where the current license package is
 * queried for the module's code.
 */
using Selmerel.IDE;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using Selmerel.ServerManager;
using Localizable=Selmerel.Localization.Localizable;


namespace Selmerel.TransferControls;

public class DataModelVirtualModule : DiagramModuleBase, ILicensedModule
{
    /// <summary>
    /// License code returned by LicenseCode and looked up in the current package once the IDE is
    /// initialized.
    /// </summary>
    private const string VirtualDataModelLicenseCode = "ModuleVirtualDataModel";
    public DataModelVirtualModule ()
    {
        AddFileMruTags();
        // Subscribing here delays the license lookup until the IDE raises Initialized.
        IdeManager.Instance.Initialized += Instance_Initialized;
    }

    protected override Type CommandType => typeof (DataModelVirtualCommandBase);

    protected override string NewCommandName => "VirtualDataModel.NewVirtualDataModel";

    /// <summary>
    /// A new FileMruInfo is built on every read of this property.
    /// </summary>
    protected override FileMruInfo ModuleMruInfo => new(Localizable.Mru.DataModel,
                                                            Localizable.Images.DataModel16,
                                                            Localizable.Mru.DataModel);

    public string LicenseCode
    {
        get { return VirtualDataModelLicenseCode; }
    }

    private void Instance_Initialized (object? sender, EventArgs e)
    {
        var server = JaldaLinContext.Client;

        _ = server.LicenseManager.CurrentPackage.IsItemLicensed(VirtualDataModelLicenseCode);
    }

    /// <summary>
    /// Builds a Virtualization popup holding the deployment and cache-schedules commands and places
    /// it in the main menu.
    /// </summary>
    private void AddToMainMenu ()
    {
        var toolbarBuilder = new ToolBarBuilderBase ();

        var toolbar = new ToolBarPopupButtonCommand (
            Localizable.Menu.Virtualization, Localizable.Menu.Virtualization, Localizable.Menu.VirtualizationAmp, -1);

        var linkCollection = IdeManager.Instance.BarManager.MenuBar.CommandLinks;

        toolbarBuilder.AddLink (toolbar.DefaultCommandLinks, typeof (ServerExplorerCommandVirtualModelDeploymentForStudioToolbar));
        toolbarBuilder.AddLink (toolbar.DefaultCommandLinks, typeof (ServerExplorerCommandVirtualModelCacheSchedulesStudioToolbar));

        // The command link and the main-menu command are both placed at index 3.
        linkCollection.Insert (3, toolbar.CreateCommandLink());
        IdeManager.Instance.AddCommandToMainMenu (toolbar.Wrapper, 3);
    }

    private void AddFileMruTags ()
    {
        AddMruTag(ModuleMruInfo);
    }

    protected override void AddCommandsToMenuItems()
    {
        // Links the command named by NewCommandName into the File new-object expander; the cast
        // throws if that command is not a bar expander button.
        var ide = Selmerel.IDE.IdeManager.Instance;
        //Add Virtual Data Model to New menu
        ((ISelmerelBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"]).CommandLinks.Add(ide.MakeLink(NewCommandName));
    }

    protected override void AddDockableWindows()
    {
        // The browser opens docked on the left, is bound to Ctrl+Alt+V, and is listed in the
        // Transfer group under the data model submenu.
        DockableWindows.Add(new DockableWindowProperties("VirtualModelBrowser", Localizable.DockWin.VirtualModelBrowser, DockPosition.Left, typeof(VirtualModelBrowserControl), AKeys.Control | AKeys.Alt | AKeys.V) { GroupName = "Transfer", SubMenuName = Localization.Localizable.DockWin.DataModelGroup });
    }

    protected override void AddDocumentWindowTypes()
    {
        // The window type and the template both use the Vmdl file type, the same window class and
        // the same new-file prefix.
        DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDataModelVirtualWpf), FileType.Vmdl, Localization.Localizable.DocDesc.VirtualDataModel.NewFilePrefix, Localizable.Strings.DataModelDocumentVirtual));
        DocumentTemplates.Add(new DocumentTemplateDatamodelVirtual());
    }
}
