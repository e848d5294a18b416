/*
 * Configures a RestLayoutEditorControlWPF as the REST input parameter editor and extends its grid
 * popup menu. When the item data changes and implements IHasLayout, the editor is reset to fixed
 * settings, bound to that item, and subscribed to PopupMenuRequested. Each popup request builds a
 * new menu from clones of the grid's own links, adds tree toolbar commands, registers it with the
 * IDE bar manager, and shows it over the grid. The page's toolbar commands come from the editor's
 * Commands list, which initialization replaces with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.Controls.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Input Parameters", Tooltip = "Input Parameters")]
	public class WizardPageRestInputParametersWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(RestLayoutEditorControlWPF);

		/// <summary>
		/// A localized name, whereas the output parameters page uses a fixed string.
		/// </summary>
		private readonly string _GridMenuName = Localizable.Strings.FunctionLayoutGridPopupMenu;

		private RestLayoutEditorControlWPF MetaObjectBuilderControl => editorControl as RestLayoutEditorControlWPF;

		/// <summary>
		/// Item data without a layout leaves the editor untouched; the base OnActionChanged is not
		/// called from here.
		/// </summary>
		protected override void OnActionChanged()
		{
			if (ItemData is not IHasLayout itemData)
				return;

			IntializeLayoutEditorControl(itemData);
		}

        private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseButtonEventArgs e)
		{
			// Requests from senders other than a SelmerelDataGridWpf are ignored.
			if (sender is not SelmerelDataGridWpf control)
				return;
			
			var menu = BuildMenu(control);

			menu.Show(control);
		}

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            var commands = new List<ISelmerelBarCommandLink>();

            // A missing editor or a null Commands list yields an empty list rather than an
            // exception.
            if (MetaObjectBuilderControl?.Commands != null)
				commands.AddRange(MetaObjectBuilderControl.Commands);

            return commands;
        }

		private PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
		{
			var menu = dataGridView.GetPopupMenu();
			var result = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

			// Links are cloned, so the new menu does not share link objects with the grid's own
			// menu.
			foreach (var command in menu.CommandLinks)
			{
				result.CommandLinks.Add(command.Clone());
			}

			// The builder gets this page's editor so the commands it builds act on that control.
			var treeWizardManager = new MetaObjectTreeToolbarBuilderWPF(null)
			{
				MetaObjectBuilderControl = MetaObjectBuilderControl,
			};

			// All three flags are false here; the output parameters page passes true for the
			// third.
			var commands = treeWizardManager.BuildCommands(false, false, false);

			// Tree commands are appended after the grid's links and are skipped when the builder
			// returns null or nothing.
			if (commands != null && commands.Count > 0)
			{
				result.CommandLinks.AddRange(commands.ToArray());
			}

			IdeManager.Instance.BarManager.PopupMenus.Add(result);
			return result;
		}

		private void IntializeLayoutEditorControl(IHasLayout itemData)
		{
			// Without an editor of the expected type, the whole setup, including the menu
			// subscription, is skipped.
			if (MetaObjectBuilderControl == null) return;

			MetaObjectBuilderControl.AllowSkinning = true;
			MetaObjectBuilderControl.AllowUserToAddRows = true;
			MetaObjectBuilderControl.ApplyControlFormatting = false;
			// A new empty list, so GetPageCommands returns no links until something fills it.
			MetaObjectBuilderControl.Commands = new List<ISelmerelBarCommandLink>();
			MetaObjectBuilderControl.DesignerContext = null;
			MetaObjectBuilderControl.Name = "MetaObjectBuilderControl";
			MetaObjectBuilderControl.SetFieldLengthType = false;
			MetaObjectBuilderControl.SkipSort = false;
			MetaObjectBuilderControl.TabIndex = 0;
			MetaObjectBuilderControl.Title = string.Empty;
			MetaObjectBuilderControl.TreeHeading = "";
			// Marks the editor as REST input, with the URI query heading on its group box.
			MetaObjectBuilderControl.IsRestInput = true;
			MetaObjectBuilderControl.GroupboxHeading = Localizable.Controls.UriQueryHeading;
			MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
			MetaObjectBuilderControl.IsReadOnlyMode = false;
			// The tree and its visibility toggle both follow SupportsTreeLayout, so a flat layout
			// shows neither.
			MetaObjectBuilderControl.ShowTreeVisibilityCommand = itemData.SupportsTreeLayout;
			MetaObjectBuilderControl.TreeVisible = itemData.SupportsTreeLayout;
			MetaObjectBuilderControl.ItemData = itemData;
			// Removing before adding keeps exactly one handler when OnActionChanged runs again for
			// the same editor.
			MetaObjectBuilderControl.PopupMenuRequested -= MetaObjectBuilderControl_PopupMenuRequested;
			MetaObjectBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
		}
	}
}
