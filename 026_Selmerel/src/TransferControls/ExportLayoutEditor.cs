/*
 * Edits an export table layout: its name, its output file path, and its fields through a
 * LayoutEditorControl. Assigning UdExportTableLayout loads the controls, wraps the layout in an
 * ItemDataUdLayoutExport for the layout editor, and puts the editor's commands on the toolbar.
 * Name and path edits then go straight back to the layout, with _ModifiedByRefresh guarding
 * against write-back during loading. Right-clicking the grid shows a popup menu kept in the IDE
 * bar manager under a fixed name, and OK is refused until a file path is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;

namespace Selmerel.TransferControls
{
	public partial class ExportLayoutEditor : OKCancelDialogForm
	{
		bool _ModifiedByRefresh = false;
		UdExportTableLayout _UdExportTableLayout;
        /// <summary>
        /// Key for the grid popup menu in IdeManager.Instance.BarManager.PopupMenus. That
        /// collection is shared, so once any editor has registered the menu, every later request
        /// reuses it.
        /// </summary>
        private string _GridMenuName = Localization.Localizable.Strings.ExportLayoutEditor1;

		public ExportLayoutEditor()
		{
			InitializeComponent();

			filePathTextBoxAndButtonControl.FilePathChanged += filePathTextBoxAndButtonControl_FilePathChanged;

            layoutEditorControl.PopupMenuRequested += layoutEditorControl_PopupMenuRequested;

			Text = Localization.Localizable.Strings.ExportLayoutEditor;
		}
		
		[Browsable(false)]
		public UdExportTableLayout UdExportTableLayout
		{
			get{return _UdExportTableLayout;}
			set
			{
				_UdExportTableLayout = value;
				RefreshView();
			}
		}

		private void RefreshView()
		{
			_ModifiedByRefresh = true;
							
			textBoxFieldName.Text = UdExportTableLayout.Name;
			// The layout editor works on this adapter, whose Layout is the same
			// UdExportTableLayout object.
			var itemDataUdLayout = new ItemDataUdLayoutExport {Layout = UdExportTableLayout};

			layoutEditorControl.AllowUserToAddRows = false;
			layoutEditorControl.ItemData = itemDataUdLayout;
			layoutEditorControl.TreeVisible = false;
			
			selmerelToolbar.CommandLinks.AddRange(layoutEditorControl.Commands.ToArray());
            
			panelFilePath.Visible = true;
			// A database output picks a connection string and any other output type picks a data
			// file, replacing the designer's Excel setting.
			filePathTextBoxAndButtonControl.FileTypes = UdExportTableLayout.OutputType == UdExportOutputType.Database ? FileTypes.ConnectionString : FileTypes.DataFile;
			filePathTextBoxAndButtonControl.FilePath = UdExportTableLayout.FilePath;
			
			_ModifiedByRefresh = false;
		}

        void layoutEditorControl_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            var view = sender as SelmerelDataGridView;

            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_GridMenuName))
            {
                // Built only when no menu of that name exists yet, so its links come from the
                // first grid that asks for it.
                BuildMenu(view);
            }

            ((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_GridMenuName]).Show(view);
        }

        private void BuildMenu(SelmerelDataGridView dataGridView)
        {
            var gridPopupMenu = dataGridView.GetPopupMenu();
            var expandablePopupMenu = new PopupMenuBase(_GridMenuName, IdeManager.Instance);

            // Each link of the grid's own menu is cloned into the new menu before the
            // CopyThisValueToAllFields link is added.
            foreach (BarCommandLink barCommandLink in gridPopupMenu.CommandLinks)
            {
                expandablePopupMenu.CommandLinks.Add(barCommandLink.Clone());
            }

            var toolBarBuilder = new ToolBarBuilderBase();
            toolBarBuilder.AddPopupMenuLink(expandablePopupMenu.CommandLinks, typeof(CopyThisValueToAllFields), true);

            IdeManager.Instance.BarManager.PopupMenus.Add(expandablePopupMenu);
        }
		
		private void filePathTextBoxAndButtonControl_FilePathChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
				return;
			
			UdExportTableLayout.FilePath = filePathTextBoxAndButtonControl.FilePath;
		}

		private void textBoxFieldName_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
				return;
			
			UdExportTableLayout.Name = textBoxFieldName.Text;
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// Only the file path is checked. A null FilePath, or one with an empty UncPath, keeps
			// the dialog open through DialogResult.None, and the name may stay empty.
			if (UdExportTableLayout.FilePath == null || String.IsNullOrEmpty(UdExportTableLayout.FilePath.UncPath))
			{
				InfoBox.ShowValidation(Localization.Localizable.Messages.PleaseProvideAFilePathForTheExport.Text);
				DialogResult = DialogResult.None;
				return;
			}

			base.bitmapButtonOK_Click(sender, e);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Text = Localization.Localizable.Controls.ExportLayoutEditor_labelName_Text;
			navigationPanel.Text = Localization.Localizable.Controls.ExportLayoutEditor_navigationPanel_Text;
			selmerelToolbar.Text = Localization.Localizable.Controls.ExportLayoutEditor_selmerelToolbar_Text;
			labelFilePath.Text = Localization.Localizable.Controls.ExportLayoutEditor_labelFilePath_Text;
		}

	}

	/// <summary>
	/// Presents a single export layout to the layout editor as item data. It supports no tree
	/// layout and no layout building, so those members return fixed values or do nothing.
	/// </summary>
	internal class ItemDataUdLayoutExport : IHasLayout, INamed, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
	{
		public BaseLayout Layout { get; set; }

		public bool SupportsTreeLayout
		{
			get{return false;}
		}

		public FilePath FilePath { get; set; }

		/// <summary>
		/// objectPath is ignored, and every path maps to the one Layout.
		/// </summary>
		public BaseLayout GetLayout(string objectPath)
		{
			return Layout;
		}

		#region INamed Members

		public string Name
		{
			// Forwards to Layout, so Layout must be set before Name is read or written.
			get{return Layout.Name;}
			set{Layout.Name = value;}
		}

		#endregion

		#region ISupportsFieldEditor Members

		public DataType SupportedDataTypes
		{
			get
			{
				// Bitwise combination of the data types the field editor may offer for this
				// layout.
				return 
					DataType.Boolean
					| DataType.Integer
					| DataType.Integer
					| DataType.Date
					| DataType.Decimal
					| DataType.Real
					| DataType.Real
					| DataType.Integer
					| DataType.Integer
					| DataType.Integer
					| DataType.Integer
					| DataType.String;
			}
		}

		#endregion

		#region ISupportsBuildingLayouts Members

		public void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Auto)
		{
		}

		public LayoutBuildingModes SupportedLayoutBuildingModes
		{
			// Matches the empty BuildLayout overloads: no building mode is offered.
			get{return LayoutBuildingModes.None;}
		}

		public void BuildLayout()
		{
		}

		#endregion

		#region IHasParents Members

		public bool IsDestination
		{
			get{return true;}
		}

		#endregion

		#region IRefreshesLayout Members

		public bool RefreshDependent()
		{
			return false;
		}

		public void RefreshItemDataLayout(IFlowContext context)
		{
		}

		#endregion
	}
}
