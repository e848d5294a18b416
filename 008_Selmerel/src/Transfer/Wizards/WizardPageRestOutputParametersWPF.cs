/*
 * Configures a LayoutEditorControlWPF as the REST response header editor and extends its grid
 * popup menu. On an item data change, IHasLayout item data causes the editor to be reset to fixed
 * settings, bound to the item, and subscribed to PopupMenuRequested. Each request clones the
 * grid's menu links into a new menu, appends tree toolbar commands, registers the menu with the
 * IDE bar manager and shows it over the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Ext = Selmerel.WindowsControls.SelmerelDataGridWpf;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Output Parameters", Tooltip = "Output Parameters")]
	public class WizardPageRestOutputParametersWPF : WizardPageFlowBaseWPF
	{
		/// <summary>
		/// A fixed name, whereas the input parameters page localizes it.
		/// </summary>
		private const string _GridMenuName = "FunctionLayoutGridPopupMenu";

		/// <summary>
		/// The direct cast throws InvalidCastException for an editor of another type; a null editor
		/// comes through as null.
		/// </summary>
		protected LayoutEditorControlWPF MetaObjectBuilderControl => (LayoutEditorControlWPF) editorControl;

		protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

		protected override void OnActionChanged()
		{
			// Non-layout item data leaves the editor as it is.
			if (ItemData is not IHasLayout itemData)
				return;

			BuildLayoutEditor(itemData);
		}

        /// <summary>
        /// This handler takes MouseEventArgs, whereas the input page's handler takes
        /// MouseButtonEventArgs.
        /// </summary>
        private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseEventArgs e)
		{
			var control = sender as Ext;
			var menu = BuildMenu(control);
			menu.Show(control);
		}

		private PopupMenuBase BuildMenu(Ext dataGridView)
		{
			var menu = dataGridView.GetPopupMenu();
			var result = PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

			foreach (var command in menu.CommandLinks)
			{
				// Cloning keeps the grid's own links out of the new menu.
				result.CommandLinks.Add(command.Clone());
			}

			var treeWizardManager = new MetaObjectTreeToolbarBuilderWPF(null)
			{
				MetaObjectBuilderControl = MetaObjectBuilderControl,
			};

			// The third flag is true here, while the input parameters page passes false.
			var commands = treeWizardManager.BuildCommands(false, false, true);

			if (commands != null && commands.Count > 0)
			{
				result.CommandLinks.AddRange(commands.ToArray());
			}

			IdeManager.Instance.BarManager.PopupMenus.Add(result);
			return result;
		}

		private void BuildLayoutEditor(IHasLayout itemData)
		{
			MetaObjectBuilderControl.AllowSkinning = true;
			MetaObjectBuilderControl.AllowUserToAddRows = true;
			MetaObjectBuilderControl.ApplyControlFormatting = false;
			// Commands is set to null; this page does not override GetPageCommands.
			MetaObjectBuilderControl.Commands = null;
			MetaObjectBuilderControl.DesignerContext = null;
			MetaObjectBuilderControl.Name = "MetaObjectBuilderControl";
			MetaObjectBuilderControl.SetFieldLengthType = false;
			MetaObjectBuilderControl.SkipSort = false;
			MetaObjectBuilderControl.TabIndex = 0;
			MetaObjectBuilderControl.Title = null;
			MetaObjectBuilderControl.TreeHeading = "";
			// Overwritten below by SupportsTreeLayout, so the layout's value is what remains; for
			// example, a flat layout ends with the tree hidden.
			MetaObjectBuilderControl.TreeVisible = true;
			MetaObjectBuilderControl.GroupboxHeading = Localization.Localizable.Controls.HeaderParamsHeading;
			MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
			MetaObjectBuilderControl.IsReadOnlyMode = false;
			// Marks the editor as handling response headers, with the header parameters heading on
			// its group box.
			MetaObjectBuilderControl.IsResponseHeader = true;
			MetaObjectBuilderControl.ShowTreeVisibilityCommand = itemData.SupportsTreeLayout;
			MetaObjectBuilderControl.TreeVisible = itemData.SupportsTreeLayout;
			MetaObjectBuilderControl.ItemData = itemData;
			// Removing before adding keeps a single handler across repeated item changes.
			MetaObjectBuilderControl.PopupMenuRequested -= MetaObjectBuilderControl_PopupMenuRequested;
			MetaObjectBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
		}
	}
}
