/*
 * Hosts a checkable, searchable list of a database's tables for the user to pick from. Assigning
 * DbInfo, ExcludedTables or IncludedTables rebuilds the tree through UpdateTableList. That method
 * reads the table objects from the database's provider, drops excluded or not-included entries and
 * sorts the rest by name. It keeps the shown tables in _selectedTables, and the search box later
 * rebuilds and filters the tree from that list. Checked states are captured before each reload and
 * applied to the new nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class TableSelection : BaseUserControl
	{
		
		public FlowDocumentActionList DefaultActions { get; set; }

		public ActionViewInfoList ViewActions { get; set; }
		public bool AppendSchema { get; set; }

		/// <summary>
		/// Setting this field directly does not reload the list; only the DbInfo setter does.
		/// </summary>
		protected Selmerel.Core.DatabaseInfo _DbInfo;
		private TableInfoList _excludedTables = new TableInfoList();
		private TableInfoList _includedTables = new TableInfoList();
		private bool _isTopPanelVisible = true;
		/// <summary>
		/// Refilled with every table shown by UpdateTableList, and the search filter rebuilds the
		/// tree from it, while the SelectedTables getter overwrites this same instance with the
		/// selected nodes.
		/// </summary>
		private TableInfoList _selectedTables = new TableInfoList();
		//Tables which are checked in the Tree
		private readonly TableInfoList _checkedTables = new TableInfoList();
		private bool _isShowViews;

		/// <summary>
		/// Set when Enter filters the tree, so the next delayed text event skips its own filtering
		/// once.
		/// </summary>
		public bool IsEnterPressed;

		private IContainer components;
		private GroupBox groupBoxTables;
		private Panel panelTree;
		private TableSelectionTree tableSelectionTree;
		private Panel panelTop;
		private SearchTextBox searchTextBox;
		private CheckBox checkBoxShowViews;
		private Button btnDeselect;
		private Button btnSelect;
		

		public TableSelection()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			// Must run after InitializeComponent, because it reads the tree's MultiSelect and
			// wires the search box's events.
			SearchBoxSettings();
			searchTextBox.IncreaseHeight = false;

			// Done before the handler is attached, so this first assignment does not reload the
			// list.
			checkBoxShowViews.Checked = _isShowViews;

			//Eventhandlers
			checkBoxShowViews.CheckedChanged += CheckBoxShowViews_CheckedChanged;
		}

		/// <summary>
		/// Will select or deselect tables, ultimately calling checking or unckecking them.
		/// </summary>
		/// <param name="selectedTables"></param>
		public void RefreshSelection(TableInfoList selectedTables)
		{
			tableSelectionTree.AppendSchema = AppendSchema;
			tableSelectionTree.RefreshSelection(selectedTables);
		}

		private void CheckBoxShowViews_CheckedChanged(object sender, EventArgs e)
		{
			_isShowViews = checkBoxShowViews.Checked;
			// Clearing the search text first means the reloaded list is shown unfiltered.
			searchTextBox.Text = string.Empty;
			UpdateTableList();
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatabaseInfo DbInfo
		{
			get
			{
				return _DbInfo;
			}
			set
			{
				_DbInfo = value;
				UpdateTableList();
			}
		}

		public bool IsTopPanelVisible
		{
			get { return _isTopPanelVisible; }
			// The field and the panel's visibility are kept in step by one chained assignment.
			set { _isTopPanelVisible = (panelTop.Visible = value); }
		}

		[Browsable(false)]
		public int TablesInListCount
		{
			// Counts only top-level nodes, so after a search it gives the number of tables still
			// shown.
			get {return tableSelectionTree.Nodes.Count; }
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableInfoList SelectedTables
		{
			get
			{
				// Reuses the same list instance, refilled from each node's Tag, so callers that
				// keep the list see it change on the next read.
				_selectedTables.Clear();
                
				foreach (TreeNode node in tableSelectionTree.SelectedNodesCollection)
				{
					_selectedTables.Add((TableInfo)node.Tag);
				}
                
				return _selectedTables;
			}
			set
			{
				_selectedTables = value;
				RefreshSelection();
			}
		}

		[Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableInfoList ExcludedTables
		{
			get { return _excludedTables; }
			set
			{
				_excludedTables = value;
				UpdateTableList();
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableInfoList IncludedTables
		{
			get { return _includedTables; }
			set
			{
				_includedTables = value;
				UpdateTableList();
			}
		}

		public bool ShowViews { get; set; }

		#region Private/protected Methods
		private void RefreshSelection()
		{
			tableSelectionTree.RefreshSelection(_selectedTables);
		}

		private void UpdateTableList()
		{

			// With no database assigned, the tree is left untouched.
			if (_DbInfo != null)
			{     
				// save checked (to the right) state
				RememberCheckedTables();
                

				TableInfoList allDbTables;
				try
				{
					var provider = _DbInfo.GetProvider();
					var tableObjects=TableObjectTypes.Table;

					// ShowViews only decides whether views are fetched; they are listed only if
					// the Show Views box is also checked.
					if(ShowViews) tableObjects = tableObjects|TableObjectTypes.View;
					allDbTables = provider.GetTableObjects(_DbInfo, tableObjects);
				}
				catch (DbProviderException exc)
				{
					InfoBox.ShowError(exc, string.Format(Localizable.Messages.ErrorReadingTableSchema_P0.Text, exc.Message));
					// Returning before the tree is cleared leaves the previous list on screen.
					return;
				}

				tableSelectionTree.Nodes.Clear();
				_selectedTables.Clear();

				foreach (var tableInfo in allDbTables.OrderBy(s => s.Name))
				{
					if (IsTableInfoExcluded(tableInfo))
						continue;

					// An empty IncludedTables list means no restriction; otherwise a table must
					// match one of its entries by both name and schema.
					if (IncludedTables.Count > 0 && !IsTableInfoIncluded(tableInfo))
						continue;

					if (!(!_isShowViews && tableInfo.TableType == TableObjectTypes.View))
					{
						bool checkedTable = _checkedTables.Contains(tableInfo);
						// With AppendSchema set, a table "Orders" in schema "dbo" becomes the text
						// "dbo.Orders" before Common.MakeValidName is applied; the Tag keeps the
						// TableInfo for later lookups.
						var tableAsNode = new TableTreeNode(Common.MakeValidName(AppendSchema ? tableInfo.Schema + "." + tableInfo.Name : tableInfo.Name), checkedTable)
						{
							Tag = tableInfo
						};
						tableSelectionTree.Nodes.Add(tableAsNode);
						_selectedTables.Add(tableInfo);
					}
				}
			}
		}

		private void RememberCheckedTables()
		{
			_checkedTables.Clear();
			// The remembered state is taken from the tree's selected nodes, matched later by
			// TableInfo in UpdateTableList.
			for (int i = 0; i < tableSelectionTree.SelectedNodesCollection.Count; i++)
			{
				var tableInfo = tableSelectionTree.SelectedNodesCollection[i].Tag as TableInfo;
				if (tableInfo != null)
					_checkedTables.Add(tableInfo);
			}
		}

		private bool IsTableInfoIncluded(TableInfo tableInfo)
		{
			foreach (TableInfo includedTableInfo in IncludedTables)
			{
				if (tableInfo.Name == includedTableInfo.Name && tableInfo.Schema == includedTableInfo.Schema)
					return true;
			}
			return false;
		}

		private bool IsTableInfoExcluded(TableInfo tableInfo)
		{
			foreach (TableInfo excludedTableInfo in ExcludedTables)
			{
				if (tableInfo.Name == excludedTableInfo.Name && tableInfo.Schema == excludedTableInfo.Schema)
					return true;
			}
			return false;
		}
		#endregion
		#region Control events
		private void btnSelect_Click(object sender, EventArgs e)
		{
			SelectAll();
		}
		/// <summary>
		/// Selects all the tables in the tree View
		/// </summary>
		public void SelectAll()
		{
			tableSelectionTree.SelectAll();
		}

		private void btnDeselect_Click(object sender, EventArgs e)
		{
			DeslectAll();
		}
		/// <summary>
		/// Deslects all the tables in the tree View
		/// </summary>
		public void DeslectAll()
		{
			tableSelectionTree.ClearSelection();
			// The list is rebuilt after the selection is cleared, so the remembered check states
			// come from the cleared selection.
			UpdateTableList();
		}

		#endregion
		#region SearchBox Methods
		private void SearchBoxSettings()
		{
			if (tableSelectionTree != null && tableSelectionTree.MultiSelect)
			{
				// Overrides the 500 ms wait set by InitializeComponent.
				searchTextBox.MinimumWaitAfterLastKeystroke = 1000;
				searchTextBox.DelayedTextChanged+=searchTextBox_DelayedTextChanged;
				searchTextBox.SearchText.PreviewKeyDown += SearchText_PreviewKeyDown;
				searchTextBox.Visible = true;
				searchTextBox.BringToFront();
				panelTree.BringToFront();
			} 
			else
			{
				// Without multi-select the search events are never attached, so filtering is
				// unavailable.
				searchTextBox.Visible = false;
				return;
			}
		}

		private void SearchText_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyData == Keys.Enter)
			{
				// Filters at once, rebuilding from the full shown list when an earlier filter
				// removed nodes.
				tableSelectionTree.FilterTree(searchTextBox.Text, _selectedTables,_checkedTables);
				IsEnterPressed = true;
				
			}
		}

		private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
		{
			if (!IsEnterPressed)
			{
				if (searchTextBox.Text == string.Empty)
				{
					// An empty search reloads the whole list; the filter that follows with an
					// empty keyword removes nothing, since every text contains the empty string.
					UpdateTableList();
				}

				tableSelectionTree.FilterTree(searchTextBox.Text, _selectedTables, _checkedTables);
			}
			// Reset in every case, so only the one delayed event after Enter is skipped.
			IsEnterPressed = false;
		}

		#endregion

		#region Component Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the child controls. The search box starts hidden and is shown only by
		/// SearchBoxSettings.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxTables = new GroupBox();
			this.panelTree = new Panel();
			this.tableSelectionTree = new TableSelectionTree();
			this.panelTop = new Panel();
			this.searchTextBox = new SearchTextBox();
			this.checkBoxShowViews = new CheckBox();
			this.btnDeselect = new Button();
			this.btnSelect = new Button();
			this.groupBoxTables.SuspendLayout();
			this.panelTree.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxTables
			// 
			this.groupBoxTables.BackColor = SystemColors.Window;
			this.groupBoxTables.Controls.Add(this.panelTree);
			this.groupBoxTables.Controls.Add(this.panelTop);
			this.groupBoxTables.Dock = DockStyle.Fill;
			this.groupBoxTables.Location = new Point(0, 0);
			this.groupBoxTables.Name = "groupBoxTables";
			this.groupBoxTables.Size = new Size(408, 347);
			this.groupBoxTables.TabIndex = 7;
			this.groupBoxTables.TabStop = false;
			this.groupBoxTables.Text = "Table List";
			// 
			// panelTree
			// 
			this.panelTree.BackColor = SystemColors.Window;
			this.panelTree.Controls.Add(this.tableSelectionTree);
			this.panelTree.Dock = DockStyle.Fill;
			this.panelTree.Location = new Point(3, 46);
			this.panelTree.Name = "panelTree";
			this.panelTree.Size = new Size(402, 298);
			this.panelTree.TabIndex = 13;
			// 
			// tableSelectionTree
			// 
			this.tableSelectionTree.BackColor = SystemColors.Window;
			this.tableSelectionTree.CheckBoxes = true;
			this.tableSelectionTree.Dock = DockStyle.Fill;
			this.tableSelectionTree.HideSelection = false;
			this.tableSelectionTree.IsFilterApplied = false;
			this.tableSelectionTree.Location = new Point(0, 0);
			this.tableSelectionTree.MultiSelect = true;
			this.tableSelectionTree.Name = "tableSelectionTree";
			this.tableSelectionTree.PathSeparator = ".";
			this.tableSelectionTree.SelectionBackColor = SystemColors.Highlight;
			this.tableSelectionTree.ShowCheckBoxes = true;
			this.tableSelectionTree.ShowLines = false;
			this.tableSelectionTree.ShowRootLines = false;
			this.tableSelectionTree.Size = new Size(402, 298);
			this.tableSelectionTree.TabIndex = 4;
			// 
			// panelTop
			// 
			this.panelTop.BackColor = SystemColors.Window;
			this.panelTop.Controls.Add(this.searchTextBox);
			this.panelTop.Controls.Add(this.checkBoxShowViews);
			this.panelTop.Controls.Add(this.btnDeselect);
			this.panelTop.Controls.Add(this.btnSelect);
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(3, 16);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new Size(402, 30);
			this.panelTop.TabIndex = 6;
			// 
			// searchTextBox
			// 
			this.searchTextBox.ActiveFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.searchTextBox.MinimumSize = new Size(243, 35);
			this.searchTextBox.BackColor = SystemColors.InactiveBorder;
			this.searchTextBox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.searchTextBox.ForeColor = SystemColors.GrayText;
			this.searchTextBox.Location = new Point(3, 3);
			this.searchTextBox.MinimumWaitAfterLastKeystroke = 500;
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new Size(243, 20);
			this.searchTextBox.TabIndex = 14;
			this.searchTextBox.TimerInterval = 200;
			this.searchTextBox.Visible = false;
			// 
			// checkBoxShowViews
			// 
			this.checkBoxShowViews.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.checkBoxShowViews.AutoEllipsis = true;
			this.checkBoxShowViews.BackColor = SystemColors.Window;
			this.checkBoxShowViews.Location = new Point(165, 5);
			this.checkBoxShowViews.Name = "checkBoxShowViews";
			this.checkBoxShowViews.Size = new Size(84, 17);
			this.checkBoxShowViews.TabIndex = 6;
			this.checkBoxShowViews.Text = "Show Views";
			this.checkBoxShowViews.UseVisualStyleBackColor = false;
			// 
			// btnDeselect
			// 
			this.btnDeselect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnDeselect.BackColor = SystemColors.Window;
			this.btnDeselect.Location = new Point(327, 1);
			this.btnDeselect.Name = "btnDeselect";
			this.btnDeselect.Size = new Size(72, 23);
			this.btnDeselect.TabIndex = 5;
			this.btnDeselect.Text = "&Deselect All";
			this.btnDeselect.UseVisualStyleBackColor = false;
			this.btnDeselect.Click += new EventHandler(this.btnDeselect_Click);
			// 
			// btnSelect
			// 
			this.btnSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnSelect.BackColor = SystemColors.Window;
			this.btnSelect.Location = new Point(252, 1);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new Size(74, 23);
			this.btnSelect.TabIndex = 4;
			this.btnSelect.Text = "&Select All";
			this.btnSelect.UseVisualStyleBackColor = false;
			this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
			// 
			// TableSelection
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxTables);
			this.Name = "TableSelection";
			this.Size = new Size(408, 347);
			this.groupBoxTables.ResumeLayout(false);
			this.panelTree.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
