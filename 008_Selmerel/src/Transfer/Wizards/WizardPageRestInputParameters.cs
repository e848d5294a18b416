/*
 * Shows a REST input item's URI, query and header parameters as rows of a LayoutEditorControl grid
 * and writes the rows back into the item's RestParameters. OnActionChanged configures the editor,
 * has the item parse its resource parameters, then binds the item; Back and Next both call
 * UpdateItemData, which rebuilds the list from the selected layout and has the item parse it
 * again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "TreeLayoutPage", Title = "Input Parameters",
		Tooltip = "Input Parameters")]
	public class WizardPageRestInputParameters : WizardPageBase
	{
		protected LayoutEditorControl MetaObjectBuilderControl;
		private const string _GridMenuName = "FunctionLayoutGridPopupMenu";
		public WizardPageRestInputParameters()
		{
			InitializeComponent();

			MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent= false;
		}

		protected override void OnActionChanged()
		{
			// A layout item must also be a DataflowItemDataRestInput, because the direct cast
			// further down throws otherwise.
			if (!(ItemData is IHasLayout modObj)) return;

			MetaObjectBuilderControl.GroupboxHeading = "URI, Query and Header Parameters";
			MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
			MetaObjectBuilderControl.IsReadOnlyMode = false;
			MetaObjectBuilderControl.ShowTreeVisibilityCommand = modObj.SupportsTreeLayout;
			MetaObjectBuilderControl.TreeVisible = modObj.SupportsTreeLayout;
			// Removing before adding keeps a single subscription, although OnActionChanged can run
			// many times on this page.
			MetaObjectBuilderControl.PopupMenuRequested -= MetaObjectBuilderControl_PopupMenuRequested;
			MetaObjectBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;

			var restInput = (DataflowItemDataRestInput)(object)ItemData;
			restInput.ParseResourceParameters();

			MetaObjectBuilderControl.ItemData = modObj;
		}
		/// <summary>
		/// Back and Next both save the grid into the item and never block, so edits are kept
		/// whichever way the user moves.
		/// </summary>
		public override bool CanMoveBack
		{
			get
			{
				UpdateItemData();

				return true;
			}
		}
		public override bool CanMoveNext
		{
			get
			{
				UpdateItemData();

				return true;
			}
		}
		/// <summary>
		/// The menu is kept by name in the shared bar manager and shared with the output page, so
		/// it is refilled for this page's grid on each request.
		/// </summary>
		private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseEventArgs e)
		{
			var serviceRspDataGridView = sender as SelmerelDataGridView;

			// Deliberately filling this menu on each request for it
			BuildMenu(serviceRspDataGridView);

			var menu = IdeManager.Instance.BarManager.PopupMenus[_GridMenuName];

			menu.Show(serviceRspDataGridView);
		}

		private void BuildMenu(SelmerelDataGridView dataGridView)
		{
			var defaultMenu = dataGridView.GetPopupMenu();
			var isRegistered = IdeManager.Instance.BarManager.PopupMenus.Contains(_GridMenuName);
			// A registered menu is reused and emptied instead of replaced, so the bar manager
			// keeps one menu under the name; a new one is added only at the end.
			var menu = isRegistered
				? (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_GridMenuName]
				: new PopupMenuBase(_GridMenuName, IdeManager.Instance);
			menu.CommandLinks.Clear();

			foreach (var link in defaultMenu.CommandLinks)
			{
				menu.CommandLinks.Add(link.Clone());
			}

			var commands = new MetaObjectTreeToolbarBuilder(null)
			{
				MetaObjectBuilderControl = this.MetaObjectBuilderControl
			}.BuildCommands(false, false, true);

			if (commands != null && commands.Count > 0)
				menu.CommandLinks.AddRange(commands.ToArray());

			if (!isRegistered)
				IdeManager.Instance.BarManager.PopupMenus.Add(menu);
		}
		private void UpdateItemData()
		{
			if (MetaObjectBuilderControl.SelectedLayout != null)
			{
				var item = ItemData as DataflowItemDataRestInput;
				// Clearing then refilling leaves one parameter per field in layout order, so rows
				// deleted in the grid vanish from the item; a null selected layout leaves the item
				// untouched.
				item.RestParameters.Clear();
				foreach (RecordField field in MetaObjectBuilderControl.SelectedLayout.Fields)
				{
					// URL parameters are marked required whatever the field says: a Url field with
					// IsRequired false is saved with IsRequired true, while other locations keep
					// the field's own flag.
					item.RestParameters.Add(new RestParameterProperties()
					{
						Name = field.Name,
						DataType = field.DataType,
						ParameterType = field.ParameterType,
						Value = field.DefaultValue,
						IsSharedConnectionParameter = field.IsSharedConnectionParameter,
						IsRequired = field.ParameterType == RestParameterLocationType.Url ||field.IsRequired,
						PaginationFieldType = field.PaginationFieldType
					});
				}

				item.ParseResourceParameters();
			}
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.MetaObjectBuilderControl = new LayoutEditorControl();
			this.SuspendLayout();
			// 
			// MetaObjectBuilderControl
			// 
			this.MetaObjectBuilderControl.AllowSkinning = true;
			this.MetaObjectBuilderControl.AllowUserToAddRows = true;
			this.MetaObjectBuilderControl.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.MetaObjectBuilderControl.ApplyControlFormatting = false;
			this.MetaObjectBuilderControl.AutoScroll = true;
			this.MetaObjectBuilderControl.BackColor = global::System.Drawing.SystemColors.Window;
			this.MetaObjectBuilderControl.Commands = null;
			this.MetaObjectBuilderControl.DesignerContext = null;
			this.MetaObjectBuilderControl.GroupboxHeading = "Object Layout";
			this.MetaObjectBuilderControl.IsOverrideInheritedParameterColumnPresent = false;
			this.MetaObjectBuilderControl.IsReadOnlyMode = false;
			this.MetaObjectBuilderControl.ItemData = null;
			this.MetaObjectBuilderControl.Location = new global::System.Drawing.Point(0, 24);
			this.MetaObjectBuilderControl.Margin = new global::System.Windows.Forms.Padding(4);
			this.MetaObjectBuilderControl.Name = "MetaObjectBuilderControl";
			this.MetaObjectBuilderControl.SetFieldLengthType = false;
			this.MetaObjectBuilderControl.ShowTreeVisibilityCommand = false;
			this.MetaObjectBuilderControl.Size = new global::System.Drawing.Size(529, 302);
			this.MetaObjectBuilderControl.SkipSort = false;
			this.MetaObjectBuilderControl.TabIndex = 0;
			this.MetaObjectBuilderControl.Title = null;
			this.MetaObjectBuilderControl.TreeHeading = "";
			this.MetaObjectBuilderControl.TreeVisible = true;
			// 
			// WizardPageRestParameters
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.MetaObjectBuilderControl);
			this.Name = "WizardPageRestParameters";
			this.Size = new global::System.Drawing.Size(529, 331);
			this.ResumeLayout(false);

		}

		#endregion



	}
}
