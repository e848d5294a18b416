/*
 * Fills the data-model designer's toolbar and its drop-down menus with command links, each named
 * by its command type. CreateToolbarCommands builds the flat toolbar plus two popup buttons. The
 * CreateDataModelMenu overrides fill menu popups that the base builder hands in. Static lists of
 * command types (edit, appearance, forward-engineer, reverse-engineer or import, specialized
 * models) go through AddCommands, so the same grouping appears in popups, menus and the public
 * view-menu builders. Some entries depend on runtime state: debug mode adds data-management items,
 * and the current license package decides how many specialized-model builders appear.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelGeneralToolbarBuilder : DataModelToolbarBuilder
{
    /// <summary>
    /// Lays out the main toolbar: linking and dragging toggles, then an Infer Relationships popup,
    /// then model actions and reverse engineering, and last a Forward Engineer popup. Links are
    /// handed to AddLink in this sequence, so moving a call moves where its link is handed over.
    /// </summary>
    protected override void CreateToolbarCommands(ISelmerelToolBar toolBar)
    {
        // The bar manager goes only to the first five links and to the forward-engineering popup
        // entries; the other calls use AddLink overloads without it.
        var bm = toolBar.BarManager;

        AddLink(
            toolBar.CommandLinks, 
            typeof(DataModel2CommandSelfReferencing), true, 
            bm);

        AddLink(
            toolBar.CommandLinks, 
            typeof(DataModel2CommandEnableLinking), bm);

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandEnableContainmentLinking), bm);

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandRelationshipManager), bm);

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandEnableDragging), true, bm);

        AddInferRelationshipsCommands(toolBar);

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandDeNormalizeEntities));

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModelVirtualCommandDeployModelWithCustomSettings));

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandChangeDbInfo));

        AddLink(
            toolBar.CommandLinks,
            typeof(DataModel2CommandReverseEngineer), true);

        AddForwardEngineeringCommands(toolBar, bm);
    }

    /// <summary>
    /// Groups the two relationship-inference commands, from names and through GPT, under one popup,
    /// then adds the popup itself to the toolbar as a single link.
    /// </summary>
    private void AddInferRelationshipsCommands(ISelmerelToolBar toolBar)
    {
        // The first constructor argument is a fixed string and the caption comes from the
        // localized menu text; ResizeImage is called with no size here, while the
        // forward-engineering icon is sized 20 by 20.
        var inferRelationshipsPopupButton = new ToolBarPopupButtonCommand("Infer Relationships", Localizable.Menu.InferRelationships)
        {
            Image = IconManager
                .GetImage(Localizable.Images.InferRelationships)
                .ResizeImage(),

            ToolTipEnabled = true,
            ToolTipText = Localizable.Commands.DataModelCommandInferRelationshipsFromNames.TooltipText
        };

        AddLink(
            inferRelationshipsPopupButton.DefaultCommandLinks,
            typeof(DataModel2CommandInferRelationshipsFromNames), true);

        AddLink(
            inferRelationshipsPopupButton.DefaultCommandLinks,
            typeof(DataModel2CommandInferRelationshipsThroughGPT), true);

        // Add the popup to the toolbar
        AddLink(toolBar.CommandLinks, inferRelationshipsPopupButton.CreateCommandLink());
    }

    /// <summary>
    /// Type list for the menu form of forward engineering: an apply group (create script, schema
    /// diff) and a generate group (create script, diff), each led by a CommandSeparator entry.
    /// AddForwardEngineerCommands feeds it to AddCommands.
    /// </summary>
    private static IEnumerable<Type> GetForwardEngineerCommands() 
        => new[]
        {
            typeof(CommandSeparator),
            typeof(DwCommandDataModelApplyCreateScript),
            typeof(DwCommandDataModelApplySchemaDiff),

            typeof(CommandSeparator),
            typeof(DwCommandDataModelGenerateCreateScript),
            typeof(DwCommandDataModelGenerateDiff)
        };

    /// <summary>
    /// Toolbar form of forward engineering: adds the same four commands as
    /// GetForwardEngineerCommands, but one at a time with the bar manager and without separators.
    /// It then appends the popup straight to toolBar.CommandLinks rather than through AddLink.
    /// </summary>
    private void AddForwardEngineeringCommands(ISelmerelToolBar toolBar,
        ISelmerelBarManager barManager)
    {
        var forwardEngineeringPopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.ForwardEngineer)
        {
            Image = IconManager
                .GetImage(Localizable.Images.ForwardEngineer)
                .ResizeImage(20, 20),

            ToolTipEnabled = true,
            ToolTipText = Localizable.Commands.DatamodelCommandForwardEngineerModel.TooltipText
        };

        AddLink(
            forwardEngineeringPopupButton.DefaultCommandLinks,
            typeof(DwCommandDataModelApplyCreateScript), true, barManager);

        AddLink(
            forwardEngineeringPopupButton.DefaultCommandLinks,
            typeof(DwCommandDataModelApplySchemaDiff), true, barManager);

        AddLink(
            forwardEngineeringPopupButton.DefaultCommandLinks,
            typeof(DwCommandDataModelGenerateCreateScript), true, barManager);

        AddLink(
            forwardEngineeringPopupButton.DefaultCommandLinks,
            typeof(DwCommandDataModelGenerateDiff), true, barManager);
        
        toolBar.CommandLinks.Add(forwardEngineeringPopupButton.CreateCommandLink());
    }

    /// <summary>
    /// The three file-import command types: Excel, delimited and fixed-length.
    /// </summary>
    private static IEnumerable<Type> GetImportFileCommands() 
        => new[]
        {
            typeof(DataModel2CommandImportExcel),
            typeof(DataModel2CommandImportDelimited),
            typeof(DataModel2CommandImportFixedLength)
        };

    /// <summary>
    /// Builds an Import Files popup from GetImportFileCommands with a 20 by 20 icon and appends it
    /// directly to the toolbar's links.
    /// </summary>
    private void AddImportFileCommands(ISelmerelToolBar toolBar)
    {
        var importPopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.ImportFiles)
        {
            Image = IconManager
                .GetImage(Localizable.Images.addfiles)
                .ResizeImage(20, 20),

            ToolTipEnabled = true,
            Text = Localizable.Commands.CommandDataModelCommandImportFile.TooltipText
        };

        AddCommands(importPopupButton.DefaultCommandLinks, GetImportFileCommands());
        
        toolBar.CommandLinks.Add(importPopupButton.CreateCommandLink());
    }

    /// <summary>
    /// Outside debug builds, this menu holds only the deploy command. The copy, delete and data
    /// import/export entries are added only when JaldaLinContext.IsDebug is true.
    /// </summary>
    protected override void CreateDataModelMenu(ToolBarPopupButtonCommand command)
    {
        AddLink(command.DefaultCommandLinks, typeof(DataModelVirtualCommandDeployModelWithCustomSettings), true);

        if (!JaldaLinContext.IsDebug) 
            return;

        AddLink(
            command.DefaultCommandLinks,
            typeof(DataModel2CommandCopyDatabase), true);
        AddLink(
            command.DefaultCommandLinks,
            typeof(DataModel2CommandDatabaseDeleteActions));
        AddLink(
            command.DefaultCommandLinks,
            typeof(DataModel2CommandImportDataFromFiles), true);
        AddLink(
            command.DefaultCommandLinks,
            typeof(DataModel2CommandExportDataToFiles));
    }

    /// <summary>
    /// Discover menu: database reverse engineering, Erwin import and GPT relationship inference, in
    /// that order.
    /// </summary>
    protected override void CreateDataModelMenuDiscover(ToolBarPopupButtonCommand command)
    {
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandReverseEngineer), true);
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandImportErwinModel));
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandInferRelationshipsThroughGPT), true);
    }

    /// <summary>
    /// Import/export menu: a Reverse Engineer or Import popup followed by a Forward Engineer popup.
    /// Each helper builds a new popup button, so this menu and the Database menu each get their own
    /// instance.
    /// </summary>
    protected override void CreateDataModelMenuImportExport(ToolBarPopupButtonCommand command)
    {
        AddReverseEngineerOrImportCommands(command);
        AddForwardEngineerCommands(command);
    }

    /// <summary>
    /// The Automation and Warehouse menus receive the same specialized-model list, including its
    /// license-dependent entries.
    /// </summary>
    protected override void CreateDataModelMenuAutomation(ToolBarPopupButtonCommand command)
    {
        AddCreateSpecializedModelCommands(command);
    }

    /// <summary>
    /// Database menu, in order: connection settings, the forward-engineering popup, layout refresh,
    /// the referential-integrity check and two deployment verification commands.
    /// </summary>
    protected override void CreateDataModelMenuDatabase(ToolBarPopupButtonCommand command)
    {
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandChangeDbInfo), true);

        AddForwardEngineerCommands(command);
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandCommandRefreshLayouts), true);
        AddLink(command.DefaultCommandLinks, typeof(DataModel2CommandVerifyReferentialIntegrity), true);
        AddLink(command.DefaultCommandLinks, typeof(CommandVerifyStartForDataModelReadAndWriteDeployment), true);
        AddLink(command.DefaultCommandLinks, typeof(CommandVerifyStartForDataModelFE), true);
    }

    protected override void CreateDataModelMenuWarehouse(ToolBarPopupButtonCommand command)
    {
        AddCreateSpecializedModelCommands(command);
    }

    /// <summary>
    /// Edit command types in three separator-led groups: relationship inference and
    /// denormalization; bulk resets of relationships and primary keys; and the linking and dragging
    /// toggles. The list closes with two separators. Both the Modify popup and BuildEditForViewMenu
    /// use it.
    /// </summary>
    private static IEnumerable<Type> GetEditCommands() =>
    [
        typeof(CommandSeparator),
        typeof(DataModel2CommandInferRelationshipsFromNames),
        typeof(DataModel2CommandDeNormalizeEntities),

        typeof(CommandSeparator),
        typeof(DataModel2CommandDeleteAllRelationships),
        typeof(DataModel2CommandResetAllPrimaryKeys),

        typeof(CommandSeparator),
        typeof(DataModel2CommandEnableLinking),
        typeof(DataModel2CommandEnableContainmentLinking),
        typeof(DataModel2CommandEnableDragging),
        typeof(CommandSeparator),
        typeof(CommandSeparator),
    ];

    /// <summary>
    /// Wraps the edit commands in a Modify popup and adds that popup as one link of the given menu.
    /// </summary>
    private void AddModifyCommands(ToolBarPopupButtonCommand command)
    {
        var modifyPopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.Modify)
        {
            Image = IconManager
                .GetImage(Localizable.Images.IconMissing16)
                .ResizeImage()
        };

        AddCommands(modifyPopupButton.DefaultCommandLinks, GetEditCommands());

        AddLink(command.DefaultCommandLinks, modifyPopupButton.CreateCommandLink());
    }

    /// <summary>
    /// Adds the specialized-model command types directly to the given menu's links.
    /// </summary>
    private void AddCreateSpecializedModelCommands(ToolBarPopupButtonCommand command)
    {
        var popupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.SpecializedModels)
        {
            Image = IconManager
                .GetImage(Localizable.Images.IconMissing16)
                .ResizeImage(),
        };

        AddCommands(command.DefaultCommandLinks, AddSpecializedModelCommands());
    }

    /// <summary>
    /// Returns two or five command types. The dimensional and Data Vault builders are always
    /// present. Consolidation, information-vault and staging-area builders are added when the
    /// current license package is QA or experimental. The check runs on each call, so a menu built
    /// later reflects the package at that time.
    /// </summary>
    private static IEnumerable<Type> AddSpecializedModelCommands()
    {
        var commandLinkList = new List<Type>
        {
            typeof(DataModel2CommandBuildDimensionalModel),
            typeof(DataModel2CommandBuildDataVaultModel),
        };

        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
        {
            commandLinkList.Add(typeof(DataModel2CommandDataModelConsolidation));

            commandLinkList.Add(typeof(DataVault2CommandBuildInformationVaultModel));
            commandLinkList.Add(typeof(DataModel2CommandBuildStagingAreaModel));
        }

        return commandLinkList.ToArray();
    }

    /// <summary>
    /// Menu form of forward engineering: fills a popup from GetForwardEngineerCommands, separators
    /// included, and adds it as one link of the given menu.
    /// </summary>
    private void AddForwardEngineerCommands(ToolBarPopupButtonCommand command)
    {
        var forwardEngineerPopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.ForwardEngineer)
        {
            Image = IconManager
                .GetImage(Localizable.Images.ForwardEngineer)
                .ResizeImage()
        };

        var commands = GetForwardEngineerCommands();

        AddCommands(forwardEngineerPopupButton.DefaultCommandLinks, commands);

        AddLink(command.DefaultCommandLinks, forwardEngineerPopupButton.CreateCommandLink(), true);
    }

    /// <summary>
    /// Reverse-engineering list: database reverse engineering and Erwin import, then a separate
    /// group of four file imports. These are the three from GetImportFileCommands plus bulk Excel.
    /// </summary>
    private static IEnumerable<Type> GetReverseEngineerOrImportCommands() =>
    [
        typeof(CommandSeparator),
        typeof(DataModel2CommandReverseEngineer),
        typeof(DataModel2CommandImportErwinModel),

        typeof(CommandSeparator),
        typeof(DataModel2CommandImportExcel),
        typeof(DataModel2CommandImportDelimited),
        typeof(DataModel2CommandImportFixedLength),
        typeof(DataModel2CommandImportExcelBulk),
    ];

    /// <summary>
    /// Wraps GetReverseEngineerOrImportCommands in a popup and adds it as one link of the given
    /// menu.
    /// </summary>
    private void AddReverseEngineerOrImportCommands(ToolBarPopupButtonCommand command)
    {
        var popupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.ReverseEngineerOrImport)
        {
            Image = IconManager
                .GetImage(Localizable.Images.ReverseEngineer)
                .ResizeImage()
        };

        var commands = GetReverseEngineerOrImportCommands();

        AddCommands(popupButton.DefaultCommandLinks, commands);

        AddLink(command.DefaultCommandLinks, popupButton.CreateCommandLink());
    }

    /// <summary>
    /// Adds the appearance popup built by BuilodAppearanceCommand as one link of the given menu.
    /// </summary>
    private void AddAppearanceCommands(ToolBarPopupButtonCommand command)
    {
        var appearancePopupButton = BuilodAppearanceCommand();

        AddLink(command.DefaultCommandLinks, appearancePopupButton.CreateCommandLink(), true);
    }

    /// <summary>
    /// The public builders return their container without attaching it, so the caller decides where
    /// it goes. The localized Appearance text is passed for all three string arguments, and -1 is
    /// passed as the constructor's last argument.
    /// </summary>
    public ToolBarExpanderButtonCommand BuildAppearanceForViewMenu()
    {
        var appearanceExpander = new ToolBarExpanderButtonCommand(
            Localizable.Menu.Appearance,
            Localizable.Menu.Appearance, 
            Localizable.Menu.Appearance, -1);

        AddCommands(appearanceExpander.CommandLinks, GetAppearanceCommands());
        
        return appearanceExpander;
    }

    /// <summary>
    /// Same pattern as BuildAppearanceForViewMenu, filled from GetEditCommands.
    /// </summary>
    public ToolBarExpanderButtonCommand BuildEditForViewMenu()
    {
        var modifyExpander = new ToolBarExpanderButtonCommand(
            Localizable.Menu.Modify,
            Localizable.Menu.Modify, 
            Localizable.Menu.Modify, -1);

        AddCommands(modifyExpander.CommandLinks, GetEditCommands());
        
        return modifyExpander;
    }

    /// <summary>
    /// Zoom popup with zoom in, zoom out and zoom to fit; no icon is set here and it is returned
    /// unattached.
    /// </summary>
    public ToolBarPopupButtonCommand BuildZoomPopupCommand()
    {
        var zoomPopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.Zoom);
        AddCommands(zoomPopupButton.DefaultCommandLinks,
            new[] { typeof(DiagramCommandZoomIn), typeof(DiagramCommandZoomOut), typeof(DiagramCommandZoomFit) });
        return zoomPopupButton;
    }

    /// <summary>
    /// Popup counterpart of BuildAppearanceForViewMenu, filled from the same GetAppearanceCommands
    /// list.
    /// </summary>
    private ToolBarPopupButtonCommand BuilodAppearanceCommand()
    {

        var appearancePopupButton = new ToolBarPopupButtonCommand("DataModel", Localizable.Menu.Appearance)
        {
            Image = IconManager
                .GetImage(Localizable.Images.IconMissing16)
                .ResizeImage(),
        };

        AddCommands(appearancePopupButton.DefaultCommandLinks, GetAppearanceCommands());
        return appearancePopupButton;
    }

    /// <summary>
    /// Appearance command types in three groups, closed by a separator: entity, element and key
    /// view modes with the view options manager; alias and verb label toggles; and the data-type
    /// toggle.
    /// </summary>
    private static IEnumerable<Type> GetAppearanceCommands() =>
    [
        typeof(CommandSeparator),
        typeof(DataModel2SetViewModeEntity),
        typeof(DataModel2SetViewModeElements),
        typeof(DataModel2SetViewModeKeys),
        typeof(DataModel2CommandViewOptionsManager),

        typeof(CommandSeparator),
        typeof(DataModel2CommandShowAliasLabels),
        typeof(DataModel2CommandShowVerbLabels),

        typeof(CommandSeparator),
        typeof(DataModel2CommandShowDataTypes),
        typeof(CommandSeparator),
    ];
}
