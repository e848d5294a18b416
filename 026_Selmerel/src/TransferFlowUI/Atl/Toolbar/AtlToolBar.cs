/*
 * Builds the ATL toolbars. The document-window toolbar gets execute, cancel and zoom entries plus
 * one labelled image link per wizard category; the editor toolbar gets text-editing and navigation
 * commands. Each entry is wrapped in AtlToolbarCommand, which holds an untyped item and a
 * group-start flag. The Add helpers then choose how to link each item by its runtime type.
 * Construction first makes sure the shared per-category pop-up windows exist.
 */
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.UserInterface.Interfaces.BarControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.GridCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Debug_and_Test;



namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public class AtlToolBar : DataPrepToolBarBuilderBase.DataPrepToolBarBuilderBase
	{
		public AtlToolBar()
		{
			// Repeated construction does not rebuild the windows, because the provider returns
			// early once its map holds any entry.
			AtlToolBarPopupWindowFormProvider.BuildMenuItemsWindow();
		}

		/// <summary>
		/// Adds the base class's Commands to the toolbar's links first, and only then hands the
		/// toolbar this builder's BarManager.
		/// </summary>
		public void BuildDocumentWindowToolbar(ISelmerelToolBar toolBar)
		{
			AddLinksToBarManager(toolBar);

			toolBar.BarManager = BarManager;
		}

        /// <summary>
        /// The editor list is built here rather than taken from ToolbarCommands. No entry sets
        /// BeginAGroup, so every link is added with a false group flag.
        /// </summary>
        public void BuildEditorToolbar(ISelmerelToolBar toolbar)
        {
			var toolBarItems = new List<AtlToolbarCommand>
	        {
                new AtlToolbarCommand(new AtlEditorToolbarCommandExecuteQuery()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandCancelQuery()),

                new AtlToolbarCommand(new AtlEditorToolbarCommandFindReplace()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandToggleComment()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandGoTo()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandIncreaseIndent()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandDecreaseIndent()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandPrettyPrint()),

                new AtlToolbarCommand(new AtlEditorToolbarCommandToggleNavigation()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandNavigateForward()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandNavigateBack()),

                new AtlToolbarCommand(new AtlEditorToolbarCommandRemoveCurrentCommand()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandSplitToggle()),
				new AtlToolbarCommand(new AtlEditorToolbarCommandAlignmentToggle())
			};

            AddLinksToToolBar(toolbar, toolBarItems, BarManager);
        }


        /// <summary>
        /// Supplies the document-window entries to the base class. Only the Read menu passes true
        /// for BeginAGroup, so the category links start a new group. The zoom entry wraps the
        /// ComboBox of a new AtlCommandZoomCustom, not the command object itself.
        /// </summary>
        protected override IEnumerable<AtlToolbarCommand> ToolbarCommands()
		{
            return new List<AtlToolbarCommand>()
            {
                new AtlToolbarCommand(new AtlEditorToolbarCommandExecuteQuery()),
                new AtlToolbarCommand(new AtlEditorToolbarCommandCancelQuery()),
                new AtlToolbarCommand(new AtlCommandZoomCustom().ComboBox),

                new AtlToolbarCommand(CreateReadFunctionsMenu(), true),
                new AtlToolbarCommand(CreateWriteFunctionsMenu()),
                new AtlToolbarCommand(CreateTransformFunctionsMenu()),
                new AtlToolbarCommand(CreateTxColumnMenu()),
                new AtlToolbarCommand(CreateCleanseFunctionsMenu()),
                new AtlToolbarCommand(CreateJoinFunctionsMenu()),
                new AtlToolbarCommand(CreateUnionFunctionsMenu()),
                new AtlToolbarCommand(CreateLookUpFunctionsMenu()),
                new AtlToolbarCommand(CreateValidateFunctionsMenu()),
                new AtlToolbarCommand(CreateResourceFunctionsMenu()),
            };
        }

        /// <summary>
        /// Every image loaded through here is scaled to 20 by 20, whatever its stored size.
        /// </summary>
        private static ImageSource GetAndResizeImage(string locImage)
        {
            return IconManager.ResizeImage(IconManager.GetImage(locImage), 20, 20);
        }

        /// <summary>
        /// Adds each dictionary key as a link in the split button's default link list. The bool
        /// value decides whether that link starts a new group, and links follow the dictionary's
        /// enumeration order.
        /// </summary>
        private void AddCommandsToToolBarButton(ISelmerelBarManager barManager, Dictionary<ICommand, bool> dictCommandsWithBeginAGroup,
            IHasDefaultCommandLinks miscFunctionsSplit)
        {
            foreach (var (key, value) in dictCommandsWithBeginAGroup)
            {
                AddLink(miscFunctionsSplit.DefaultCommandLinks, key, value, barManager);
            }
        }

        private void AddLinksToToolBar(ISelmerelToolBar toolBar, IEnumerable<AtlToolbarCommand> toolBarCommandLinks,
            ISelmerelBarManager barManager)
        {
            foreach (var command in toolBarCommandLinks)
            {
                // Entries whose ToolBarCommand is not an ICommand are skipped without notice, so
                // link objects or bar commands placed in this list would not appear.
                if(command.ToolBarCommand is not ICommand cmd)
		            continue;

                AddLink(toolBar.CommandLinks, cmd, command.BeginAGroup, barManager);
            }
        }


		/// <summary>
		/// Dispatches on the runtime type of each entry, and the first matching case wins. An
		/// object that is both a link and an ICommand is therefore added as a ready link. Objects
		/// that match none of the three cases are left out.
		/// </summary>
		private void AddLinksToBarManager(ISelmerelToolBar toolbar)
        {
			foreach (var command in Commands)
			{
				var beginAGroup = command.BeginAGroup;

				switch (command.ToolBarCommand)
                {
					case ISelmerelBarCommandLink barCommandLink:
                        AddLink(toolbar.CommandLinks, barCommandLink, beginAGroup);
                        break;

                    case ISelmerelBarCommand barCommand:
                        // Bar commands are turned into links here. The link case passes the object
                        // on as is, and the ICommand case also passes the BarManager.
                        AddLink(toolbar.CommandLinks, barCommand.CreateCommandLink(), beginAGroup);
                        break;

                    case ICommand command1:
                        AddLink(toolbar.CommandLinks, command1, beginAGroup, BarManager);
                        break;
                }
            }
        }

        private ISelmerelBarCommandLink CreateTextAndImageCommandLink(CommandBaseWPF command, string imagePath)
		{
            // Wraps the command as a Label-type bar command through the WPF factory and takes that
            // command's link.
            var commandLink = new WPFUiFactory().CreateCommand(SelmerelCommandType.Label, command).CreateCommandLink();
            // The image is set only when the link has a CommandCore; otherwise the link is
            // returned without an image.
            if (commandLink.CommandCore != null) commandLink.CommandCore.Image = IconManager.GetImage(imagePath);

            return commandLink;
		}

		private ToolBarSplitButtonCommand CreatePreviewFunctionsMenu()
		{
			// The split button's own action runs the query, while the four previewers go into its
			// drop-down.
			ToolBarSplitButtonCommand splitButton = new ToolBarSplitButtonCommand("Execute", "ExecuteQueryDropdown", new AtlEditorToolbarCommandExecuteQuery());
			splitButton.Image = GetAndResizeImage(Localizable.Images.DataprepPreviewOutput);
            splitButton.Checkable = true;

			// Keys are the previewer instances and every value is false, so none of the drop-down
			// links starts a group.
			var commandsWithBeginAGroup = new List<ICommand>
            {
                new AtlErrorRecordPreviewer(),
                new AtlWarningRecordsPreviewer(),
                new AtlErrorAndWarningRecordsPreviewer(),
                new AtlValidRecordsPreviewer()
            }.ToDictionary(command => command, _ => false);

            AddCommandsToToolBarButton(BarManager, commandsWithBeginAGroup, splitButton);
            return splitButton;
		}


		private ISelmerelBarCommandLink CreateCleanseFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new AtlCommandControlCleanse(), Localizable.Images.CleanseToolbar);
		}

		private ISelmerelBarCommandLink CreateJoinFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new AtlJoinCommandControlBase(), Localizable.Images.JoinToolbar);
		}

		private ISelmerelBarCommandLink CreateLookUpFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new AtlLookUpCommandControlBase(), Localizable.Images.LookupToolbar);
		}

		private ISelmerelBarCommandLink CreateWriteFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new AtlCommandWriteAtlCommandControl(), Localizable.Images.WriteToolbar);
		}

		private ISelmerelBarCommandLink CreateUnionFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new AtlUnionCommandControlBase(), Localizable.Images.UnionToolbar);
		}

		private ISelmerelBarCommandLink CreateReadFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new ReadAtlControlCommand(), Localizable.Images.ReadToolbar);
        }

        private ISelmerelBarCommandLink CreateTransformFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new TransformAtlControlCommand(), Localizable.Images.TransformToolbar);
		}

		private ISelmerelBarCommandLink CreateTxColumnMenu()
		{
            return CreateTextAndImageCommandLink(new OrganizeColumnAtlControlCommand(), Localizable.Images.TxColumnToolbar);
		}

		private ISelmerelBarCommandLink CreateValidateFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new ValidateAtlControlCommand(), Localizable.Images.ValidateToolbar);
		}

		private ISelmerelBarCommandLink CreateResourceFunctionsMenu()
		{
            return CreateTextAndImageCommandLink(new DefineAtlControlCommand(), Localizable.Images.ResourceToolbar);
		}

		private ToolBarSplitButtonCommand CreateQaFunctionsMenu()
		{
			ToolBarSplitButtonCommand splitButton = new ToolBarSplitButtonCommand("QaTestFunctions", "QaTestFunctions", new AtlCommandQaSplitButton());
			// Reflects over the public methods of AtlFunctionsQA, keeps the static ones and makes
			// one test command per method name. Overloads give one entry each, since every key is
			// a new command object.
			var commandsWithBeginAGroup = typeof(AtlFunctionsQA).GetMethods()
				.Where(method => method.IsStatic)
				.Select(method => method.Name)
				.ToList()
				.ToDictionary(method => (ICommand)new AtlCommandQaFunctionTest(method), _ => false);

			// The two property-control test commands are appended after the reflected ones, and
			// each starts its own group.
			commandsWithBeginAGroup.Add(new AtlCommandTestPropertyControl(), true);
			commandsWithBeginAGroup.Add(new AtlCommandTestPropertyControlFromFile(), true);

			AddCommandsToToolBarButton(BarManager, commandsWithBeginAGroup, splitButton);
			return splitButton;
		}

	}
}
