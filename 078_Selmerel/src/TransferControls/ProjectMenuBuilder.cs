/*
 * Builds the right-click menus for project explorer tree nodes (files, folders, project nodes,
 * action and element nodes), the Project menu and main-menu item, and the explorer toolbar. Each
 * builder appends command links in display order and picks entries from the node type, the file
 * type, the current license package, whether the regression module is registered, and
 * cloud-deployment flags. Commands are created from their Type with Activator and wrapped as
 * links. Submenus are ToolBarPopupButtonCommand instances whose DefaultCommandLinks are filled
 * first and then linked into the parent collection. The recent-projects list starts empty and is
 * filled by the CommandPopup handler when the Project menu opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.QueryEditor;
using Selmerel.Transfer.Debug_and_Test;
using Selmerel.UserInterface;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using TypeExtensions = System.Reflection.TypeExtensions;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Public entry points build a new menu or toolbar content on every call and keep nothing
	/// between calls, so each menu holds fresh command instances.
	/// </summary>
	public class ProjectMenuBuilder : ToolBarBuilderBase
	{
		#region Private Properties

		/// <summary>
		/// Read through IdeManager on every access rather than stored, so it always refers to the
		/// bar manager the IDE holds at that moment.
		/// </summary>
		private ISelmerelBarManager barmanager => IdeManager.BarManager;

		#endregion Private Properties

		#region Constants

		/// <summary>
		/// Names handed to PopupMenuBase.CreateInstance, one per kind of menu built below.
		/// </summary>
		private const string STR_ProjectFileMenu = "ProjectFileMenu";
		private const string STR_ProjectFolderMenu = "ProjectFolderMenu";
		private const string STR_ScMenu = "SourceControlMenu";
		private const string STR_ActionMenu = "ActionMenu";
        private const string STR_ElementMenu = "ElementMenu";
        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Dispatches on the type of the tree item's DataContext view model. A null context, or a
        /// view model of none of the four listed types, leaves menu null and the method returns
        /// null. A built menu is added to the bar manager's PopupMenus before it is returned.
        /// </summary>
        public PopupMenuBase BuildPopupMenu(TreeViewItem treeItem)
		{
			// The as cast yields null when the DataContext is not a TreeViewNodeViewModel; a null
			// value then matches none of the type patterns below.
			var data = treeItem.DataContext as TreeViewNodeViewModel;
			PopupMenuBase menu = null;

			if (data is FileNodeWPF fileItem)
			{
				menu = BuildFileMenu(fileItem);
			}
			else if (data is FolderNodeWPF folderItem)
			{
				menu = BuildFolderMenu(folderItem);
			}
			else if (data is ActionNodeWPF)
            {
				menu = BuildActionMenu();
			}
			else if (data is BaseControls.ElementNode)
            {
				menu = BuildElementMenu();
            }

			if (menu == null)
				return null;

			barmanager.PopupMenus.Add(menu);

			return menu;
		}

		#endregion Public Methods

		#region Private Methods

		private PopupMenuBase BuildActionMenu()
		{
			// Go To is always added; Show Lineage is added only when the current package reports
			// IsQaOrExperimental.
			var menu = PopupMenuBase.CreateInstance(STR_ActionMenu, IdeManager);
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerActionCommandGoTo)));
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerActionCommandShowLineage)));
			}

			barmanager.PopupMenus.Add(menu);

			return menu;
		}

		private PopupMenuBase BuildElementMenu()
		{
			// Same shape as the action menu, but with the element versions of Go To and Show
			// Lineage.
			var menu = PopupMenuBase.CreateInstance(STR_ElementMenu, IdeManager);
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerElementCommandGoTo )));

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerElementCommandShowLineage )));
			}

			return menu;
		}

		public void BuildSourceControlToolbar(ISelmerelBarCommandLinkCollection links, ISelmerelBarManager barManager)
		{
		}

		public PopupMenuBase BuildScListViewMenu()
		{
			// Creates the source-control menu under STR_ScMenu and registers it with the bar
			// manager before returning it.
			var menu = PopupMenuBase.CreateInstance(STR_ScMenu, IdeManager);
			barmanager.PopupMenus.Add(menu);
			return menu;
		}

		internal PopupMenuBase BuildScTreeMenu(ProjectBaseNodeWPF baseNode)
		{
			return BuildScListViewMenu();
		}

		/// <summary>
		/// Unlike CreateTreeCommand, accepts any ICommand type, and also adds the link's command to
		/// the bar manager's Commands when a bar manager exists.
		/// </summary>
		private ISelmerelBarCommandLink CreateScCommand(Type commandType, bool beginAGroup = false)
		{
			var link = MakeLink((ICommand)Activator.CreateInstance(commandType));
			link.BeginAGroup = beginAGroup;
			barmanager?.Commands.Add(link.CommandCore);
			return link;
		}

		/// <summary>
		/// Links are appended in the order the user sees them; passing true for beginAGroup sets
		/// BeginAGroup on the link that opens each new group.
		/// </summary>
		private PopupMenuBase BuildFileMenu(FileNodeWPF item)
		{
			var menu = PopupMenuBase.CreateInstance(STR_ProjectFileMenu, IdeManager);
			// Flow generation is decided from the underlying item's Name, while the file type
			// below is taken from the path when there is one.
			var canGenerateFlows = IdeManager.DocumentTemplates.CanGenerateFlows(item.Item.Name);
			// Uses FilePath unless it is null, empty or whitespace, in which case the node Name is
			// used; for example FilePath "  " with Name "a.xyz" takes its type from "a.xyz".
			var fileType = string.IsNullOrWhiteSpace(item.FilePath) ? item.Name.GetFileType() : item.FilePath.GetFileType();
			// Computed once and reused by every personal-package check in this method.
			var packageTypeIsPersonal = IsPersonalUsePackage();

			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandOpenFile), false));
			AddEditCommands(menu.CommandLinks, item);

			// Verify needs both a non-personal package and a template that can verify the item.
			// Verify-folder-for-FE, on the next line, depends only on the package.
			if (!packageTypeIsPersonal && IdeManager.DocumentTemplates.CanVerify(item.Item.Name))
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandVerify), false));
			}

			if (!packageTypeIsPersonal)
	            menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandVerifyFolderForFE), false));

			// Only server schedule files get the forward-engineer submenu in this menu; folders
			// get it through the QA submenu instead.
			if (fileType == FileType.ServerSchedule)
			{
				AddForwardEngineerCommands(menu.CommandLinks);
			}

			// Run, the Pushdown run and the regression submenu appear only for items the templates
			// can run. Pushdown additionally needs the "Pushdown" license item, and
			// AddRegressionMenu adds nothing unless the regression module is registered.
			if (IdeManager.DocumentTemplates.CanRun(item.Item.Name))
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRun), beginAGroup: true));

				if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
				{
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunPushdown)));
				}

				AddRegressionMenu(item, menu);
			}

			// File types not listed here add nothing. VirtualModel and Mdl share the same
			// build-archive and deploy pair.
			switch (fileType)
			{
				case FileType.VirtualModel:
				case FileType.Mdl:
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandBuildVirtualModelArchive)));
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeployModel)));
					break;

				case FileType.AGR:
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeployAPIFlow)));
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandGenerateCar)));
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandGenerateTestFlow)));
					break;

				case FileType.AgentTemplate:
					menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeploySageMakerModel)));
					break;
				
			}

			if (canGenerateFlows)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandGenerateLoadFiles), beginAGroup: true));
			}

			// Remove and Copy Full Path are added for every file node and open a new group after
			// the type-specific entries.
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRemoveFromProject), beginAGroup: true));
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandCopyFullPath)));

			// fileType holds a single value, so at most one of the following four extension-update
			// commands is added, and each one opens its own group.
			if (fileType == FileType.AgentWorkflowFile)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdateAiToolFlowFileExtension), true));
			}

			if (fileType == FileType.AgentDefinition)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdateAiFileExtension), true));
			}

			if (fileType == FileType.PhiAnonymizer)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdatePaFileExtension), true));
			}

			if (fileType == FileType.PiiMask)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdatePtemFileExtension), true));
			}

			// Download appears only while running on the cloud.
			if (JaldaLinContext.IsCurrentlyRunningOnCloud)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDownload)));
			}
			return menu;
		}

		/// <summary>
		/// Takes the base node type so that folders and project nodes share this menu; the blocks
		/// that test item is ProjectNodeWPF add entries only for project nodes.
		/// </summary>
		private PopupMenuBase BuildFolderMenu(ProjectBaseNodeWPF item)
        {
			var menu = PopupMenuBase.CreateInstance(STR_ProjectFolderMenu, IdeManager);
			var packageTypeIsPersonal = IsPersonalUsePackage();

			// The Add submenu comes first, followed by the Edit submenu and then the Data Services
			// submenu, which is present only when that item is licensed.
			AddAddItemsMenu(item, menu);
			AddEditCommands(menu.CommandLinks, item);

			AddDataServicesMenu(menu);

			if (!packageTypeIsPersonal)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandVerifyFolder), beginAGroup: true));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandVerifyFolderPushdown)));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandVerifyFolderForFE)));
			}

			// Run-all commands are left out for personal packages and for folders whose caption
			// marks them as REST deployment folders.
			if (!packageTypeIsPersonal && NotRestDepFolder(item))
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunAllItems), beginAGroup: true));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunAllItemsPushdown)));
			}

			// The Foundational product type excludes Deploy All Models here and the archive popup
			// further down.
			if (!packageTypeIsPersonal && JaldaLinContext.ProductType != ProductType.Foundational)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeployAllModels), beginAGroup: true));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandCreateTables), beginAGroup: true));
			}

			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandResetRelativePaths), beginAGroup: true));
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRepairFilePathsForLinux)));

			// The archive and deploy popup is added only for project nodes on non-personal,
			// non-Foundational setups.
			if (!packageTypeIsPersonal && item is ProjectNodeWPF && JaldaLinContext.ProductType != ProductType.Foundational)
			{
				BuildArchiveCommands(menu);
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandFolderDeleteAllCatalogFiles), false));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandFolderDeleteAllNonProjectCatalogFiles), false));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandDeleteAllCatalogFilesNotExistInFileSystem), false));
			}

			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRemoveFromProject), beginAGroup: true));
			menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandCopyFullPath)));

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdateAiFolderFilesExtension), true));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdateAiToolFolderFilesExtension), true));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdatePaFolderFilesExtension)));
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUpdatePtemFolderFilesExtension)));
			}

			if (JaldaLinContext.IsCurrentlyRunningOnCloud)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDownload)));
			}

			// Cloud deployments get the cloud open-folder command; otherwise the local one is
			// used.
			var openFolderCommand = JaldaLinContext.IsCloudDeployment ? typeof(CloudProjectExplorerCommandOpenFolder) : typeof(ProjectExplorerCommandOpenFolder);
            menu.CommandLinks.Add(CreateTreeCommand(openFolderCommand, true));

			// When a cloud deployment also allows local files, the local open-folder command is
			// added as well, so both entries appear.
			if (JaldaLinContext.IsCloudDeployment && JaldaLinContext.AllowLocalFiles)
            {
				menu.CommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandOpenFolder), true));
            }

			// The regression and QA submenus close the menu; each returns without adding anything
			// when its module or package condition is not met.
			AddRegressionMenu(item, menu);
			AddQaCommands(item, menu);
			return menu;
		}

		/// <summary>
		/// Groups build, the optional build-with-verification, deploy and verify-and-deploy under
		/// one popup button. Deploy opens a second group inside the popup, and the popup itself
		/// opens a group in the folder menu.
		/// </summary>
		private void BuildArchiveCommands(ISelmerelPopupMenu menu)
		{
			var popDownButton = new ToolBarPopupButtonCommand(new ProjectCommandBuildArchivePopup());
			popDownButton.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandBuildArchive), true));
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				popDownButton.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandBuildArchiveWithVerification)));
			}

			popDownButton.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandDeployProject), true));
			popDownButton.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandVerifyAndDeployProject)));
			AddLink(menu.CommandLinks, popDownButton.CreateCommandLink(), true);
		}

		private void AddQaCommands(ProjectBaseNodeWPF item, ISelmerelPopupMenu menu)
        {
			// Returns before building anything unless the package reports IsQaOrExperimental, so
			// the QA popup never exists for other packages.
			if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				return;
			}
			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandQaPopup());

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddPdfsAsRmds)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerRunSmdsAsDfs)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddAiFlowAsAgentTemplate)));

			AddQaAtlTestFunctions(popup.DefaultCommandLinks);

			if (item is ProjectNodeWPF && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectCommandCreateTables), true));
			}

			// The same forward-engineer submenu that server schedule files get is nested inside
			// the QA popup here.
			AddForwardEngineerCommands(popup.DefaultCommandLinks);

			AddLink(menu.CommandLinks, popup.CreateCommandLink(), true);
		}

		private void AddQaAtlTestFunctions(ISelmerelBarCommandLinkCollection popupDefaultCommandLinks)
        {
			// GetMethods() with no arguments returns public methods only; the filter keeps the
			// static ones and adds one AtlQaFunction link per name. An overloaded static method
			// therefore yields one link per overload with the same name, and reflection does not
			// promise declaration order.
			typeof(AtlFunctionsQA)
				.GetMethods()
				.Where(method => method.IsStatic)
				.Select(method => method.Name)
				.ToList()
				.ForEach(method => AddLink(popupDefaultCommandLinks, new AtlQaFunction(method)));
		}

		private void AddDataServicesMenu(ISelmerelPopupMenu menu)
		{
			// The whole Data Services submenu depends on the "Data Services" license item; without
			// it the folder menu gets no entry at all.
			if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Data Services"))
			{
				return;
			}

			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandDataServicesPopup());
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddNewRestApi)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeployApiFlowBulk), beginAGroup: true));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandGenerateCarForAPIsInFolder)));
			AddLink(menu.CommandLinks, popup.CreateCommandLink(), true);
		}

		private void AddUIRegressionMenu(ProjectBaseNodeWPF item, ISelmerelPopupMenu menu)
		{
			// The UI-test runner is chosen by node type: the file version for file nodes, and the
			// folder version for any other node.
			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandUIRegressionPopup());
			if (item is FileNodeWPF)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerFileCommandRunUITest)));
			}
			else
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerFolderCommandRunUITest)));
			}

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandUIAutomationResults)));
			AddLink(menu.CommandLinks, popup.CreateCommandLink());
		}

		private void AddRegressionMenu(ProjectBaseNodeWPF item, ISelmerelPopupMenu menu)
		{
			// Nothing is added unless the RegressionModule type is registered with the IDE.
			if (!IdeManager.IsModuleTypeRegistered(typeof(QueryEditor.RegressionModule)))
			{
				return;
			}

			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandRegressionPopup());

			if (item is FileNodeWPF)
			{
				AddRegressionFileMenu(popup);
			}

			// The folder commands go only to plain folders: project nodes, file nodes and REST
			// deployment folders are excluded. A REST deployment folder therefore gets a popup
			// with no default links, which is still linked into the menu below.
			if (NotRestDepFolder(item) && item is not ProjectNodeWPF && item is not FileNodeWPF)
			{
				AddRegressionFolderMenu(popup);
			}

			if (item is ProjectNodeWPF)
			{
				AddRegressionProjectMenu(popup);
			}

			AddLink(menu.CommandLinks, popup.CreateCommandLink());
		}

		private void AddRegressionFileMenu(ToolBarPopupButtonCommand popup)
		{
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunBaselineFile)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunCurrentFile)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandShowRegressionResults)));
		}

		private void AddRegressionFolderMenu(ToolBarPopupButtonCommand popup)
		{
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunBaselineFolder)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunCurrentFolder)));

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandEnableDataValidation), beginAGroup: true));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandEnableDataProfiling)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDisableDataValidation)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDisableDataProfiling)));

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandShowRegressionResults)));
		}

		private void AddRegressionProjectMenu(ToolBarPopupButtonCommand popup)
		{
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunBaseline), beginAGroup: true));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRunCurrent)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandShowRegressionResults)));

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandEnableDataValidation)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandEnableDataProfiling), beginAGroup: true));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDisableDataValidation)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDisableDataProfiling)));

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(QueryEditor.ProjectExplorerCommandSetRegressionFlowOutputDirectory), beginAGroup: true));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandProperties)));
		}

		private void AddAddItemsMenu(ProjectBaseNodeWPF item, ISelmerelPopupMenu menu)
		{
			// The four generic add commands always come first; commands that depend on the
			// folder's caption are appended after them.
			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandAddPopup());

			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddNewItem)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddExistingItem)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddNewFolder)));
			popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerAddExistingFolder)));

			foreach (var link in GetFolderSpecificAddFileCommand(item))
			{
				// Entries are checked one by one, and a null link is skipped.
				if (link is not null)
				{
					popup.DefaultCommandLinks.Add(link);
				}
			}


			AddLink(menu.CommandLinks, popup.CreateCommandLink());
		}

		/// <summary>
		/// Folders whose caption starts with the REST API "Deployment APIs" folder description,
		/// formatted with PascalCaseWithSpace, count as REST deployment folders. The match is a
		/// prefix test and is case-sensitive.
		/// </summary>
		private bool NotRestDepFolder(ProjectBaseNodeWPF item)
		{
			if (item.Text.StartsWith(EnumProcessor.GetDescription(typeof(RestApiProjectFolders), RestApiProjectFolders.RestDeploymentApis).PascalCaseWithSpace()))
				return false;

			return true;
		}

		/// <summary>
		/// Compares the lowercased node caption with lowercased enum descriptions. An exact match
		/// adds either the data-model or the schedule command (else-if, so at most one). A prefix
		/// match on the REST APIs description is tested separately, so a caption could receive a
		/// command from both tests.
		/// </summary>
		private IEnumerable<ISelmerelBarCommandLink> GetFolderSpecificAddFileCommand(ProjectBaseNodeWPF item)
		{
			var folder = item?.Text;
			if(string.IsNullOrWhiteSpace(folder))
				return null;

			// ToLower uses the current culture, and the descriptions below are lowered the same
			// way, so the comparisons ignore case.
			var folderName = folder.ToLower();

			var commands = new List<ISelmerelBarCommandLink>();
            if (EnumProcessor.GetDescription(typeof(DwaFolders),DwaFolders.ProjectFolderDataModel).ToLower() == folderName)
            {
	            commands.Add(CreateTreeCommand(typeof(ProjectExplorerAddNewDataModel)));
            }

            else if (EnumProcessor.GetDescription(typeof(DwaFolders),DwaFolders.ServerSchedules).ToLower() == folderName)
            {
	            commands.Add(CreateTreeCommand(typeof(ProjectExplorerAddNewSchedule)));
            }

            if (folderName.StartsWith(EnumProcessor.GetDescription(typeof(RestApiClientProjectFolders), RestApiClientProjectFolders.RestApis).ToLower()))
			{
                commands.Add(CreateTreeCommand(typeof(ProjectExplorerImportNewRestApi)));
			}

			return commands.ToArray();
		}

		private void AddEditCommands(ISelmerelBarCommandLinkCollection links, ProjectBaseNodeWPF node)
		{
			// The Edit popup's entries depend on where the node sits in the tree and on what kind
			// of node it is.
			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandEdit());

			// A top-level folder (no ParentNode) gets only Paste; other file and folder nodes get
			// Cut, Copy and Paste.
			if (node is not FileNodeWPF && node is FolderNodeWPF && node.ParentNode is null)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandPasteItem)));
			}

			else if (node is FileNodeWPF || node is FolderNodeWPF)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandCutItem)));
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandCopyItem)));
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandPasteItem)));
			}

			// Delete requires a parent, so top-level nodes cannot be deleted from this menu.
			if (node.ParentNode != null)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandDeleteItem)));
			}

			// Rename is offered for every node except project nodes.
			if (node is not ProjectNodeWPF)
			{
				popup.DefaultCommandLinks.Add(CreateTreeCommand(typeof(ProjectExplorerCommandRenameItem)));
			}

			AddLink(links, popup.CreateCommandLink());
		}

		private void AddForwardEngineerCommands(ISelmerelBarCommandLinkCollection links)
		{
			// Shared by the server schedule file menu and the QA popup. These commands are passed
			// as instances through MakePopupMenuLink rather than by Type through
			// CreateTreeCommand.
			var popup = new ToolBarPopupButtonCommand(new ProjectExplorerCommandForwardEngineerBase());

			AddPopupLink(popup.DefaultCommandLinks, new ProjectExplorerCommandApplyCreateScript());
			AddPopupLink(popup.DefaultCommandLinks, new ProjectExplorerCommandApplyDiff());
			AddPopupLink(popup.DefaultCommandLinks, new ProjectExplorerCommandGenerateCreateScript());
			AddPopupLink(popup.DefaultCommandLinks, new ProjectExplorerCommandGenerateDiff());

			AddLink(links, popup.CreateCommandLink());
		}

		/// <summary>
		/// Convenience overload that adds the link without starting a new group.
		/// </summary>
		private void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass) => AddPopupLink(commandLinks, commandClass, false);

		private void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass, bool beginAGroup)
		{
			var link = MakePopupMenuLink(commandClass);
			link.BeginAGroup = beginAGroup;
			commandLinks.Add(link);
		}

		/// <summary>
		/// Every menu entry built from a Type goes through here; the link gets BeginAGroup set
		/// before it is returned.
		/// </summary>
		private ISelmerelBarCommandLink CreateTreeCommand(Type commandType, bool beginAGroup = false)
		{
			var link = MakeLink(CreateCommand(commandType));
			link.BeginAGroup = beginAGroup;

			return link;
		}

		private ProjectCommandBase CreateCommand(Type commandType)
		{
			// Activator.CreateInstance needs a public parameterless constructor, and the cast
			// throws InvalidCastException for a type that does not derive from ProjectCommandBase,
			// so every Type passed to CreateTreeCommand must meet both conditions.
			return (ProjectCommandBase)Activator.CreateInstance(commandType);
		}


		public PopupMenuBase BuildProjectMenu()
		{
			// Fills a popup menu named "Project" with the same command list that BuildMainMenuItem
			// uses.
			var menu = PopupMenuBase.CreateInstance("Project", IdeManager);
			AddProjectCommands(menu.CommandLinks);
			return menu;
		}

		private void AddProjectCommands(ISelmerelBarCommandLinkCollection links)
		{
		    // Shared by BuildProjectMenu and BuildMainMenuItem. Besides filling links, it
		    // subscribes barmanager_CommandPopup, which requires the bar manager to be a
		    // WPFBarManager; otherwise the as cast yields null and the subscription throws.
		    var packageTypeIsPersonal = IsPersonalUsePackage();

		    AddNewMenuGroupedItem(links);
			AddLink(links, typeof(ProjectCommandOpenProject));
			if (!packageTypeIsPersonal)
			{
				AddLink(links, typeof(ProjectCommandBuildArchive));
			}

		    if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
		    {
			    AddLink(links, typeof(ProjectCommandBuildArchiveWithVerification));
		    }


		    // Project Properties depends on the regression module being registered, the same
		    // condition that gates the regression submenu.
		    if (IdeManager.IsModuleTypeRegistered(typeof(QueryEditor.RegressionModule)))
			{
				AddLink(links, typeof(ProjectExplorerCommandProperties));
			}

			AddLink(links, typeof(ProjectCommandCommndCloseProject));

			if (!packageTypeIsPersonal)
			{
				AddLink(links, typeof(ProjectCommandVerifyProject));
			}

			AddLink(links, typeof(ProjectCommandRefresh));
			AddLink(links, typeof(ProjectCommandFixFilePaths));

			AddLink(links, typeof(ProjectCommandShowExplorer), beginAGroup: true);

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				AddLink(links, typeof(DataModelCommandGenerateDocumentation));
				AddLink(links, typeof(DataModelCommandGenerateBusinessDocumentation));
			}

			// The recent-projects popup is added empty and gets its items only when the handler
			// subscribed next runs.
			AddMruMenuGroupItem(links);
			(IdeManager.BarManager as WPFBarManager).CommandPopup += barmanager_CommandPopup;
		}

		private void AddNewMenuGroupedItem(ISelmerelBarCommandLinkCollection commandLinks)
		{
			// The "New" popup is enabled explicitly. New Project is always present; data-model and
			// virtualization projects depend on the "ModuleDatamodel" and "ModuleVirtualDataModel"
			// license items.
			var menu = new ToolBarPopupButtonCommand("Project", "New", Localization.Localizable.Commands.NewProject.MenuItemText)
			{
				Enabled = true
			};

			AddLink(menu.DefaultCommandLinks, typeof(ProjectCommandNewProject));

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
			{
				AddLink(menu.DefaultCommandLinks, typeof(ProjectCommandNewDataModelProject));
			}

			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleVirtualDataModel"))
			{
				AddLink(menu.DefaultCommandLinks, typeof(ProjectCommandNewVirtualizationProject));
			}

			var link = menu.CreateCommandLink();
			AddLink(commandLinks, link);
		}

		private void AddMruMenuGroupItem(ISelmerelBarCommandLinkCollection commandLinks)
		{
			// Uses the "Project" category and the "ProjectMruList" name that
			// barmanager_CommandPopup later combines into its lookup key.
			var menu = new ToolBarPopupButtonCommand(
				"Project",
				"ProjectMruList",
				"Recent Projects",
				-1)
			{
				CanCustomizeCreate = false,
			};

			// Registered in the bar manager's Commands so the popup handler can find it by name;
			// the other popups built in this class are not registered this way.
			IdeManager.BarManager.Commands.Add(menu);
			var link = menu.CreateCommandLink();
			link.BeginAGroup = true;
			commandLinks.Add(link);
		}

		/// <summary>
		/// Runs for every command popup but acts only when the command's FullName is
		/// "Project.Project". It fills the MRU popup from "ProjectMru" entries with
		/// ProjectCommandOpenMruProject links, then calls RemoveMenuItem for the MRU item.
		/// </summary>
		void barmanager_CommandPopup(object sender, SelmerelBarCommandLinkEventArgs e)
		{
			if (e.Command?.FullName == "Project.Project")
			{
				string menuCommandName = "Project.ProjectMruList";

				// The direct cast needs the command registered by AddMruMenuGroupItem to be
				// present under this key and to implement ISelmerelBarPopupButtonCommand.
				var command = (ISelmerelBarPopupButtonCommand)IdeManager.BarManager.Commands[menuCommandName];
				var mruMenu = new QueryEditor.MruItemBuilder();
				mruMenu.AddMruItems(command.DefaultCommandLinks, "ProjectMru", typeof(ProjectCommandOpenMruProject));

				(IdeManager.BarManager as WPFBarManager).RemoveMenuItem(menuCommandName, "Project.Project");

				// UpdateMenuItem is called only when at least one recent project was added, so an
				// empty list leaves the MRU item out after the removal above.
				if (command.DefaultCommandLinks.Count > 0)
				{
					// The sender must be a MenuItemCommand; otherwise the as cast gives null and
					// reading UiCommand throws.
					IdeManager.BarManager.UpdateMenuItem((sender as MenuItemCommand).UiCommand as ISelmerelCompositeCommand);
				}
			}
		}

		/// <summary>
		/// A flat toolbar with no submenus. Unlike the Project menu, it includes Deploy Project for
		/// non-personal packages.
		/// </summary>
		public void BuildExplorerToolbar(ISelmerelToolBar toolbar)
		{
			var links = toolbar.CommandLinks;
		    var packageTypeIsPersonal = IsPersonalUsePackage();

			if (IdeManager.IsModuleTypeRegistered(typeof(QueryEditor.RegressionModule)))
			{
				AddLink(links, typeof(ProjectExplorerCommandProperties));
			}

			AddLink(links, typeof(ProjectCommandCommndCloseProject));
			if (!packageTypeIsPersonal)
			{
				AddLink(links, typeof(ProjectCommandBuildArchive));
			}

			if(JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				AddLink(links, typeof(ProjectCommandBuildArchiveWithVerification));
			}
			if (!packageTypeIsPersonal)
			{
				AddLink(links, typeof(ProjectCommandVerifyProject));
				AddLink(links, typeof(ProjectCommandDeployProject));
			}
			AddLink(links, typeof(ProjectCommandRefresh));
			AddLink(links, typeof(ProjectCommandFixFilePaths));

			// The documentation split button and the auto-lineage toggle appear for packages whose
			// prefix is "CDW11" or that report IsQaOrExperimental.
			if (JaldaLinContext.Client.LicenseManager.CurrentPackage.PackagePrefix == "CDW11" ||
				JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
			{
				AddLink(links, typeof(ProjectCommandToggleAutoBuildLineage));

				// The split button's main command goes through CreateCommand, so
				// DataModelCommandDocumentGenerator must derive from ProjectCommandBase; the two
				// generators below become its drop-down entries.
				var splitButton = new ToolBarSplitButtonCommand(CreateCommand(typeof(DataModelCommandDocumentGenerator))) ;
				AddLink(splitButton.DefaultCommandLinks, typeof(DataModelCommandGenerateDocumentation));
				AddLink(splitButton.DefaultCommandLinks, typeof(DataModelCommandGenerateBusinessDocumentation));

				links.Add(splitButton.CreateCommandLink());
			}
		}

		public ToolBarPopupButtonCommand BuildMainMenuItem()
		{
			// Wraps the same command list as BuildProjectMenu in a popup button for the main menu,
			// with a localized caption.
			var project = new ToolBarPopupButtonCommand("Project", "Project") { Text = Localization.Localizable.Menu.AmpProject };
			AddProjectCommands(project.DefaultCommandLinks);
			return project;
		}

		private static bool IsPersonalUsePackage()
		{
		    // The == comparison is exact and case-sensitive: only these two names count as
		    // personal, and any other value, including null, returns false.
		    var packageName = JaldaLinContext.Client.LicenseManager.CurrentPackage.PackageName;
		    return packageName == "ReportMiner Personal Use" || packageName == "Dataprep Personal Use";
		}

		#endregion Private Methods
	}
}
