/*
 * Builds the IDE's main menu bar as a fixed bar of top-level popup commands: File, Edit, View,
 * Tools, Window, an optional development menu, and Help. A private helper fills each popup before
 * the popup is linked into the bar. The helpers either add links by command name or create new
 * popup and expander commands on the spot. Some helpers also register their new commands with
 * IdeManager.BarManager straight away. BuildMainMenu then finishes with a recursive walk that
 * registers the remaining commands, skipping names already present.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.IDE;

public class MainMenuBuilder : ToolBarBuilderBase
{
	/// <summary>
	/// Every top-level popup is filled before its link is added to the bar, so the registration
	/// walk at the end sees the complete tree.
	/// </summary>
	public ISelmerelMenuBar BuildMainMenu()
	{
		var mainMenu = BaseControlFactory.CreateMenuBar("Main Menu");
		// Closing, docking to the bottom, left or right, floating and dragging are all turned off
		// so the menu stays pinned in its host; top docking keeps its default.
		mainMenu.CanClose = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;
		mainMenu.CanDockHostBottom = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;
		mainMenu.CanDockHostLeft = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;
		mainMenu.CanDockHostRight = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;
		mainMenu.CanFloat = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;
		mainMenu.CanDrag = Selmerel.UserInterface.Enums.SelmerelDefaultableBoolean.False;

		// CanCustomizeCreate is set to false on every top-level popup built here.
		var fileMenu = new ToolBarPopupButtonCommand("Main.File")
		{
			Text = Menu.AmpFile,
			CanCustomizeCreate = false,
		};
		AddFileMenuItems(fileMenu.DefaultCommandLinks);

		var editMenu = new ToolBarPopupButtonCommand("Main.Edit")
		{
			CanCustomizeCreate = false,
			Text = Menu.AmpEdit,
		};
		AddEditMenuItems(editMenu.DefaultCommandLinks);

		var viewMenu = new ToolBarPopupButtonCommand("Main.View")
		{
			CanCustomizeCreate = false,
			Text = Menu.AmpView,
		};
		AddViewMenuItems(viewMenu.DefaultCommandLinks);

		var toolsMenu = new ToolBarPopupButtonCommand("Main.Tools")
		{
			CanCustomizeCreate = false,
			Text = Menu.AmpTools,
		};
		AddToolsMenuItems(toolsMenu.DefaultCommandLinks);

		var windowMenu = new ToolBarPopupButtonCommand("Main.Window")
		{
			CanCustomizeCreate = false,
			Text = Menu.AmpWindow,
		};
		AddWindowMenuItems(windowMenu.DefaultCommandLinks);

		var communityMenu = new ToolBarPopupButtonCommand("Main.Social")
		{
			Text = Menu.AmpSocial,
			CanCustomizeCreate = false,
		};
		AddCommunityMenuItems(communityMenu.DefaultCommandLinks);

		// The development menu is always created and filled, but it is linked into the bar only
		// under the condition below.
		var devModeMenu = new ToolBarPopupButtonCommand("Main.Development")
		{
			Text = Menu.AmpDevMode,
			CanCustomizeCreate = false,
		};
		AddDevModeMenuItems(devModeMenu.DefaultCommandLinks);

		var helpMenu = new ToolBarPopupButtonCommand("Main.Help")
		{
			Text = Menu.AmpHelp,
			CanCustomizeCreate = false,
		};
		AddHelpMenuItems(helpMenu.DefaultCommandLinks);

		mainMenu.CommandLinks.Add(fileMenu.CreateCommandLink());
		mainMenu.CommandLinks.Add(editMenu.CreateCommandLink());
		mainMenu.CommandLinks.Add(viewMenu.CreateCommandLink());
		mainMenu.CommandLinks.Add(toolsMenu.CreateCommandLink());
		mainMenu.CommandLinks.Add(windowMenu.CreateCommandLink());

		// The development menu appears in debug runs or when the current license package is marked
		// QA or experimental; otherwise Help directly follows Window.
		if (JaldaLinContext.IsDebug || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
		{
			mainMenu.CommandLinks.Add(devModeMenu.CreateCommandLink());
		}

		mainMenu.CommandLinks.Add(helpMenu.CreateCommandLink());
		// Registration runs after all links are attached, so commands nested under popups by the
		// helpers are included in the walk.
		AddCommandsToBarManager(mainMenu.CommandLinks);

		return mainMenu;
	}

	/// <summary>
	/// This is a depth-first walk. Each link's command is added to IdeManager.BarManager.Commands
	/// unless a command with the same FullName is already there. The walk then descends into the
	/// DefaultCommandLinks of popup commands only; expander and other command kinds are not opened.
	/// </summary>
	private void AddCommandsToBarManager(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		foreach (var commandLink in commandLinks)
		{
			var command = commandLink.CommandCore;
			// The FullName check stops a command from being added twice when it was already
			// registered, for example by AddNewMenuGroupedItem or AddMruMenuGroupItem.
			if (!IdeManager.BarManager.Commands.Contains(command.FullName))
			{
				IdeManager.BarManager.Commands.Add(command);				
			}

			if (command is Selmerel.UserInterface.Interfaces.Commands.ISelmerelBarPopupButtonCommand popUpCommand)
			{
				AddCommandsToBarManager(popUpCommand.DefaultCommandLinks);
			}
		}
	}

	/// <summary>
	/// The call order sets the File menu order: New popup, Open, the upload popup when present,
	/// Close, the save items, page setup and print items, the recent-files expander, then Exit.
	/// </summary>
	private void AddFileMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		AddNewMenuGroupedItem(commandLinks);
		// Open is built through AddEmptyLink with explicit text, image and the Ctrl+O shortcut.
		AddEmptyLink(commandLinks, "File.Open", Menu.AmpOpen, GetImage("Open16.Image"), AKeys.Control | AKeys.O);

		// The upload submenu is added only in cloud deployments.
		if (JaldaLinContext.IsCloudDeployment)
		{
			AddUploadGroupedItem(commandLinks);
		}

		AddLink(commandLinks, "File.Close", true);

		AddSaveMenuGroupedItem(commandLinks);

		AddLink(commandLinks, "File.PageSetup");
		AddLink(commandLinks, "File.PrintPreview");
		AddLink(commandLinks, "File.Print");
		AddMruMenuGroupItem(commandLinks);
		AddLink(commandLinks, "File.Exit", true);
	}

	/// <summary>
	/// Creates a File.UploadCommands popup that holds Upload (Ctrl+U) and Upload Folder (no
	/// shortcut), then links that popup into the File menu.
	/// </summary>
	private void AddUploadGroupedItem(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var fileUploadButtonCommandCommands = new ToolBarPopupButtonCommand("File.UploadCommands")
		{
			Text = "Upload"
		};			

		AddEmptyLink(
			fileUploadButtonCommandCommands.DefaultCommandLinks,
			"File.Upload",
			Commands.FilePathBrowserControlUploadFiles.MenuItemText,
			GetImage(Images.UploadOnCloud),
			AKeys.Control | AKeys.U);

		AddEmptyLink(
			fileUploadButtonCommandCommands.DefaultCommandLinks,
			"File.UploadFolder",
			Commands.FilePathBrowserControlUploadFolder.MenuItemText,
			GetImage(Images.UploadFolderOnCloud),
			AKeys.None);

		commandLinks.Add(fileUploadButtonCommandCommands.CreateCommandLink());
	}

	/// <summary>
	/// Save, Save As and Save All are linked straight into the File menu, followed by the link of
	/// the File.SaveObjectGrouped expander.
	/// </summary>
	private void AddSaveMenuGroupedItem(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var fileSaveButtonCommand = new ToolBarExpanderButtonCommand("File.SaveObjectGrouped");

		AddLink(commandLinks, "File.Save", true);
		AddLink(commandLinks, "File.SaveAs");
		AddLink(commandLinks, "File.SaveAll");
		AddLink(commandLinks, fileSaveButtonCommand.CreateCommandLink(), true);
	}

	/// <summary>
	/// Creates a New popup whose only child is the File.NewObjectExpander expander. Both commands
	/// are registered with the bar manager here, before BuildMainMenu runs its registration walk.
	/// </summary>
	private void AddNewMenuGroupedItem(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var fileNewBtnCommand = new ToolBarPopupButtonCommand("File.NewObject")
		{
			Text = Menu.AmpNew,
			CanCustomizeCreate = false
		};

		var fileNewBtnGroupedExpanderBtnCommand = new ToolBarExpanderButtonCommand("File.NewObjectExpander");
		var fileNewBtnGroupedExpanderBtnCommandLink = fileNewBtnGroupedExpanderBtnCommand.CreateCommandLink();
		fileNewBtnCommand.DefaultCommandLinks.Add(fileNewBtnGroupedExpanderBtnCommand.CreateCommandLink());
		commandLinks.Add(fileNewBtnCommand.CreateCommandLink());
		IdeManager.BarManager.Commands.Add(fileNewBtnCommand);
		IdeManager.BarManager.Commands.Add(fileNewBtnGroupedExpanderBtnCommand);
	}

	private void AddMruMenuGroupItem(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		// The recent-files expander is registered immediately, and then its link is appended to
		// the File menu.
		var mruMenuCommand = new ToolBarExpanderButtonCommand("File.FileMruList")
		{
			CanCustomizeCreate = false,
		};

		IdeManager.BarManager.Commands.Add(mruMenuCommand);

		AddLink(commandLinks, mruMenuCommand.CreateCommandLink(), true);
	}

	private void AddEditMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		AddLink(commandLinks, "Edit.Cut");
		AddLink(commandLinks, "Edit.Copy");
		AddLink(commandLinks, "Edit.Paste");
		AddLink(commandLinks, "Edit.Undo", true);
		AddLink(commandLinks, "Edit.Redo");
		AddLink(commandLinks, "Edit.Find", true);
		AddLink(commandLinks, "Edit.GoTo");
	}

	private void AddViewMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		// The View menu holds only this dockable-windows expander.
		var viewDockableWindowsButtonCommand = new ToolBarExpanderButtonCommand("View", "DockableWindows", "Dockable Windows", -1);
		commandLinks.Add(viewDockableWindowsButtonCommand.CreateCommandLink());
	}

	/// <summary>
	/// Builds the Window.VisualThemes popup with one DockWindowViewChangeColorScheme command for
	/// dark mode and one for light mode.
	/// </summary>
	private ToolBarPopupButtonCommand BuildColorSchemaCommand()
	{
		var command = new ToolBarPopupButtonCommand("Window.VisualThemes")
		{
			Text = Commands.VisualThemes.MenuItemText
		};
		AddColorSchemaCommandNew(command.DefaultCommandLinks, VisualThemes.DarkMode, Strings.DarkMode);
		AddColorSchemaCommandNew(command.DefaultCommandLinks, VisualThemes.LightMode, Strings.LightMode);
		return command;
	}

	private void AddColorSchemaCommandNew(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks, VisualThemes value, string mode)
	{
		var viewLayoutBtnCommand = new DockWindowViewChangeColorScheme(value, mode);
		AddLink(commandLinks, viewLayoutBtnCommand);
	}

	private void AddToolsMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		// The Tools, community, development and help menus each contain only a single placeholder
		// expander.
		var toolsPlaceHolder = new ToolBarExpanderButtonCommand("Tools.PlaceHolder");
		commandLinks.Add(toolsPlaceHolder.CreateCommandLink());
	}

	private void AddCommunityMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var socialPlaceHolder = new ToolBarExpanderButtonCommand("Social.PlaceHolder");
		commandLinks.Add(socialPlaceHolder.CreateCommandLink());
	}

	private void AddWebModulesMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var governancePlaceHolder = new ToolBarExpanderButtonCommand("Governance.PlaceHolder");
		commandLinks.Add(governancePlaceHolder.CreateCommandLink());
	}

	private void AddDevModeMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var devModePlaceHolder = new ToolBarExpanderButtonCommand("Development.PlaceHolder");
		commandLinks.Add(devModePlaceHolder.CreateCommandLink());
	}

	private void AddHelpMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		var helpPlaceHolder = new ToolBarExpanderButtonCommand("Help.PlaceHolder");
		commandLinks.Add(helpPlaceHolder.CreateCommandLink());
	}

	private void AddWindowMenuItems(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commandLinks)
	{
		// The window-state commands are linked by name, in the order they appear in the menu.
		AddLink(commandLinks, "Window.Floating");
		AddLink(commandLinks, "Window.Dockable");
		AddLink(commandLinks, "Window.TabbedDocument");
		AddLink(commandLinks, "Window.AutoHide");
		AddLink(commandLinks, "Window.Hide");

		// A placeholder expander sits between Hide and Auto Hide All.
		var changeCanvasColorPlaceHolder = new ToolBarExpanderButtonCommand("Window.ChangeCanvasColorPlaceHolder");
		commandLinks.Add(changeCanvasColorPlaceHolder.CreateCommandLink());
		AddLink(commandLinks, "Window.AutoHideAll", true);
		AddLink(commandLinks, "Window.CloseAllDocuments");
		AddLink(commandLinks, "Window.ResetWindowLayout");
		// The themes submenu goes last, and a new popup is built each time this method runs.
		commandLinks.Add(BuildColorSchemaCommand().CreateCommandLink());
	}
}
