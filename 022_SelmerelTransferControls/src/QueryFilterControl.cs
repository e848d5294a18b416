/*
 * Edits the filter of a query layout: a grid of filter elements fills the upper split panel, and a
 * toolbar, a path tree combo and a details panel for the current element sit below it. Setting
 * QueryLayout rebuilds the path tree from the layout's data model and then hands the filter to the
 * grid, making its first element current. Selecting a grid row makes that element current, loads
 * it into the details panel and moves the tree combo to its path. Picking a path in the combo
 * writes it back to the element, recomputes its data type and caption, and redraws its row. The
 * _Refreshing and _Selecting flags stop these handlers from reacting to changes made by code.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Query;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// QueryFilterControl is the user control for displaying query layout filter grid and its details.
	/// </summary>
	public class QueryFilterControl : BaseUserControl, ICleanable
	{
		#region Declarations

		/// <summary>
		/// Built on the first read of DefaultFields and kept afterwards; GetInitialField scans it
		/// in order to find a path that is not yet filtered.
		/// </summary>
		private List<BaseField> _DefaultFields;
		private QueryLayout _Layout;
		/// <summary>
		/// Set while the view or grid is changed from code, so that CurrentCellChanged and the tree
		/// combo's ValueChanged ignore the events this causes.
		/// </summary>
		private bool _Refreshing;
		/// <summary>
		/// Set while SelectNodeInDropdown moves the combo to the current element's path, so
		/// treeComboElement_ValueChanged does not write that same path back to the element.
		/// </summary>
		private bool _Selecting;

		private QueryFilterListGrid filterElementGrid;
		private IContainer components;
		private SplitContainer splitContainer1;
		private Panel panel1;
		public QuaneniaSoftware.UIStudio.Bar.ToolBar toolBarFitlerDetail;
		private Panel panel2;
		private FilterElementDetailsPanel filterDetails;
		private RuleTreeCombo treeComboElement;
		private Label labelPath;
		private GroupBox groupBoxCriteria;
		private GroupBox groupBoxElementPath;

		#endregion

		#region Constructors

		public QueryFilterControl()
		{
			InitializeComponent();

			// In the designer the constructor stops here, so the grid, toolbar and event handlers
			// are never created.
			if (DesignMode) return;

			// Only starts the timer; the Tick handler is attached in OnLoad and detached on
			// Disposed.
			Timer.Start();

			// filterElementGrid is not created by InitializeComponent, so BuildGrid must run
			// before anything reads the grid.
			BuildGrid();

			BuildToolbar();

			filterDetails.FilterElementValueChanged += scheduleControlWithFilePath_FilterElementValueChanged;

			treeComboElement.ValueChanged += treeComboElement_ValueChanged;

			treeComboElement.ReadOnly = true;
		}

		#endregion

		#region Public Properties

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected List<BaseField> DefaultFields
		{
			get
			{
				if (_DefaultFields == null)
					_DefaultFields = QueryLayout.BuildFieldsForSourceObject();

				return _DefaultFields;
			}
		}

		public bool IsFilterElementSelected => filterElementGrid.SelectedRows.Count > 0;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public QueryLayout QueryLayout
		{
			get => _Layout;
			// The tree is filled before RefreshView so that the paths are available when
			// RefreshView makes the first element current.
			set
			{
				_Layout = value;
				FillTree();

				RefreshView();
			}
		}

		/// <summary>
		/// Null when no layout is set; Items and GetItemIndex read Filter.Elements without a null
		/// check, so they need a layout.
		/// </summary>
		private Selmerel.Query.Filter Filter => QueryLayout?.Filter;

		#endregion

		#region Public Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FilterElementList Items => Filter.Elements;

		public bool HasErrors
		{
			get
			{
				// Each element is verified in its own VerificationContext; the first element that
				// yields any message returns true, and an empty list gives false.
				foreach (FilterElement element in Items)
				{
					var context = new VerificationContext();
					element.Verify(context, -1, null);

					if (context.Messages.Count > 0)
						return true;
				}

				return false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FilterElement CurrentTask
		{
			get => filterDetails.FilterElement;
			// The path combo can be used only while an element is current.
			set
			{
				filterDetails.FilterElement = value;
				treeComboElement.Enabled = value != null;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Cleans the control and all of its children.
		/// </summary>
		public void Clean()
		{
			CleanAll(this);
		}

		/// <summary>
		/// Builds the grid that lists the filter elements.
		/// </summary>
		private void BuildGrid()
		{
			filterElementGrid = new QueryFilterListGrid();
			filterElementGrid.FilterControl = this;
			filterElementGrid.Dock = DockStyle.Fill;
			splitContainer1.Panel1.Controls.Add(filterElementGrid);
			filterElementGrid.MRUTag = "Filter Grid";
			filterElementGrid.CurrentCellChanged += scheduleGrid_CurrentCellChanged;
			filterElementGrid.SelectionChanged += scheduleGrid_SelectionChanged;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Detached again on Disposed so that later ticks no longer reach this control.
			Timer.Tick += Instance_TimerTick;

			Disposed += QueryFilterControl_Disposed;
		}

		private void QueryFilterControl_Disposed(object sender, EventArgs e) => Timer.Tick -= Instance_TimerTick;

		private void Instance_TimerTick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(toolBarFitlerDetail.CommandLinks);
		}

		/// <summary>
		/// Fills the source schema in the tree view.
		/// </summary>
		private void FillTree()
		{
			// Only CPException is caught and shown in an error box; any other exception propagates
			// to the caller.
			try
			{
				// Cleared first, so a null layout or a missing meta tree leaves the combo empty.
				treeComboElement.TreeDropDown.Nodes.Clear();

				if (QueryLayout == null)
					return;

				var metaObject = QueryLayout.DataModel.GetMetaObjectTree(QueryLayout.BaseObjectName);

				// A null tree returns before the name is set.
				if(metaObject == null)
					return;

				metaObject.Name = QueryLayout.BaseObjectName;

				// Expansion goes one level deep: the root, each of its direct children and each
				// referenced object are expanded if they implement INeedsExpanding.
				if (metaObject is INeedsExpanding expanding)
					expanding.Expand();

                foreach (var childNode in metaObject.Children)
                {
                    if (childNode is INeedsExpanding expandingNode)
                    {
                        expandingNode.Expand();
                    }
                }

                foreach (var obj in metaObject.Referenced)
                {
                    if (obj is INeedsExpanding exp)
                    {
                        exp.Expand();
                    }
                }

                // The root is declared under the base object name, and the interpreter's context
                // becomes the dropdown's NetContext.
                var eval = new NetInterpreter(false);
				eval.Declare(QueryLayout.BaseObjectName, metaObject, true);

				((ObjectTree)treeComboElement.TreeDropDown).ShowChildNodes = true;
				((ObjectTree)treeComboElement.TreeDropDown).NetContext = eval.Context;

				if (treeComboElement.TreeDropDown.TopNode != null)
					treeComboElement.TreeDropDown.TopNode.Expand();
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(this, ex);
			}
		}

		/// <summary>
		/// Redraws the grid row of the first selected cell when the details panel reports a change;
		/// nothing is redrawn when no cell is selected.
		/// </summary>
		private void scheduleControlWithFilePath_FilterElementValueChanged(object sender)
		{
			var index = -1;

			if (filterElementGrid.SelectedCells.Count > 0)
			{
				index = filterElementGrid.SelectedCells[0].RowIndex;

                filterElementGrid.UpdateGrid(index);
			}
		}
		private void treeComboElement_ValueChanged(object sender, EventArgs e)
		{
			if (_Selecting || _Refreshing) return;

			if (filterDetails.FilterElement == null)
				return;

			filterDetails.FilterElement.PathString = treeComboElement.Value;

			// For a valid path the data type comes from the layout context and the caption is the
			// combo value; otherwise the type is Unknown and the caption empty, while the element
			// keeps the path.
			if (IsFilterPathValid(QueryLayout.DataModel, filterDetails.FilterElement.PathString))
			{
				filterDetails.FilterElement.DataType = QueryLayout.Context.GetDataType(filterDetails.FilterElement.PathString);
				filterDetails.FilterElement.Caption = treeComboElement.Value;
			}
			else
			{
				filterDetails.FilterElement.DataType = DataType.Unknown;
				filterDetails.FilterElement.Caption = string.Empty;
			}

			// The row is redrawn only if the element is still in the filter list.
			var index = GetItemIndex(filterDetails.FilterElement);

			if (index >= 0)
			{
				filterElementGrid.UpdateGrid(index);
				filterDetails.FilterElement = filterDetails.FilterElement;
			}
		}

		private bool IsFilterPathValid(IDataModel model, string path)
		{
			try
			{
				// The path counts as valid when the layout context's validation throws no
				// CPException.
				QueryLayout.Context.ValidateFilterPath(new ObjectPath(path));
				return true;
			}
			catch (CPException)
			{
				return false;
			}
		}

		private void SelectNodeInDropdown()
		{
			_Selecting = true;
			if (treeComboElement.TreeDropDown.Nodes.Count > 0)
			{
				// The search starts at the first root node. The combo text is set to the path even
				// when no node matched, but Value changes only when a node was selected.
				SelectNodeByText(treeComboElement.TreeDropDown, treeComboElement.TreeDropDown.Nodes[0], filterDetails.FilterElement.PathString);
				treeComboElement.Text = filterDetails.FilterElement.PathString;

				if (treeComboElement.TreeDropDown.SelectedNode != null)
					treeComboElement.Value = treeComboElement.TreeDropDown.SelectedNode.FullPath;
			}
			_Selecting = false;
		}

		/// <summary>
		/// The node's text is compared with the whole remaining path; if they differ, the part up
		/// to the first dot is dropped and the children are tried. For "Order.Customer.Name", the
		/// root is compared with the full path, its children with "Customer.Name", and their
		/// children with "Name". A path without a dot that does not match returns false.
		/// </summary>
		private bool SelectNodeByText(TreeView tree, TreeNode node, string text)
		{
			if (node == null || string.IsNullOrEmpty(text)) return false;

			if (node.Text.Equals(text))
			{
				tree.SelectedNode = node;
				return true;
			}

			// Unfilled object nodes are filled first, so their children exist before the search
			// visits them.
			if (node is ObjectTree.ObjectNode objectNode && objectNode.NeedsFilling)
				objectNode.FillNode();

			int pos = text.IndexOf('.');
			if (pos < 0) return false;
			string rightText = text.Substring(pos + 1);

			foreach (TreeNode child in node.Nodes)
				if (SelectNodeByText(tree, child, rightText))
					return true;

			return false;
		}

		/// <summary>
		/// Builds the ObjectTree structure for the combo.
		/// </summary>
		/// <returns></returns>
		private TreeViewBase BuildNodeTree()
		{
			ObjectTree tree = new ObjectTree();
			tree.ShowElementNode = true;

			if (tree.TopNode != null)
				tree.TopNode.Expand();

			return tree;
		}

		public void UpdateGrid()
		{
			// The previous flag value is restored rather than cleared, so a call made during
			// another refresh leaves that refresh's suppression in place.
			var oldRefreshing = _Refreshing;

			_Refreshing = true;
			try
			{
				// Returns without redrawing when no element is current or when the current element
				// is no longer in the filter list.
				if (CurrentTask == null)
					return;

				if (CurrentTask != null)
				{
					var dirtyIndex = GetItemIndex(CurrentTask);

					if (dirtyIndex < 0) return;

					filterElementGrid.UpdateGrid(dirtyIndex);
				}
			}
			finally
			{
				_Refreshing = oldRefreshing;
			}
		}

		/// <summary>
		/// Builds the toolbar displayed at the top of the control.
		/// </summary>
		private void BuildToolbar()
		{
			var filterToolbarBuilder = new FilterToolbarBuilder(IdeManager.Instance, this);
			filterToolbarBuilder.BuildItemToolbar(toolBarFitlerDetail);
		}

		private void scheduleGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			// Ignored during a refresh so that row changes made by code do not replace
			// CurrentTask.
			if (_Refreshing) return;

			if (filterElementGrid.CurrentCell != null && filterElementGrid.CurrentCell.RowIndex >= 0)
				CurrentTask = Filter.Elements[filterElementGrid.CurrentCell.RowIndex];
			else CurrentTask = null;
		}

		private void scheduleGrid_SelectionChanged(object sender, EventArgs e)
		{
			OnSelectionChanged();
		}

		private void OnSelectionChanged()
		{
			// With no selected row, the current element, the tree selection and the combo value
			// are all cleared.
			if (filterElementGrid.SelectedRows.Count == 0)
			{
				CurrentTask = null;
				treeComboElement.TreeDropDown.SelectedNode = null;
				treeComboElement.Value = string.Empty;
				return;
			}
			var selectedRow = filterElementGrid.SelectedRows[0];
			var currentIndex = selectedRow.Index;

			// The row index is used as the index into Filter.Elements, so grid rows and elements
			// must stay in the same order.
			CurrentTask = Filter.Elements[currentIndex];

			SelectNodeInDropdown();
		}

		public void AddTask(FilterElement item)
		{
			// Only makes the item current; it is not added to the filter list or the grid.
			CurrentTask = item;
		}

		public void RemoveTask(FilterElement item)
		{
			_Refreshing = true;
			try
			{
				var index = GetItemIndex(item);

				// The element and its grid row are removed at the same index so that rows stay
				// aligned with elements.
				Items.RemoveAt(index);

				filterElementGrid.Rows.RemoveAt(index);

				if (Items.Count > 0)
				{
					// Keeps the same position or falls back to the last element. With 3 items,
					// removing index 2 leaves 2, and 2 >= 1 selects index 1; removing index 0
					// selects index 0, the former second item.
					var newIndex = index >= Items.Count - 1 ? Items.Count - 1 : index;
					CurrentTask = newIndex < 0 ? null : Items[newIndex];
				}
				else CurrentTask = null;
			}
			finally
			{
				_Refreshing = false;
			}
		}

		private void RefreshView()
		{
			_Refreshing = true;
			try
			{
				// Filter is null when no layout is set; Items is then not read.
				Enabled = Filter != null;
				filterElementGrid.Filter = Filter;
				if (Filter == null || Items.Count == 0)
					CurrentTask = null;

				else CurrentTask = Items[0];
			}
			finally
			{
				_Refreshing = false;
			}
		}

		/// <summary>
		/// Matches by reference and returns -1 when the element is not in the list.
		/// </summary>
		public int GetItemIndex(FilterElement element)
		{
			var index = -1;
			var found = false;
			foreach (FilterElement task in Filter.Elements)
			{
				++index;
				if (task == element)
				{
					found = true;
					break;
				}
			}
			if (!found) return -1;

			return index;
		}

		public void AddNewFilterElement()
		{
			// Uses the first default field whose path is not yet filtered. Nothing is added when
			// there is none, when the path has no dot, or when the data type lookup throws.
			var field = GetInitialField();
			if (field == null) return;

			var filterPath = field.Path;
			var dataType = DataType.Unknown;

			if (!string.IsNullOrEmpty(filterPath) && filterPath.IndexOf('.') >= 0)
			{
				try
				{
					dataType = QueryLayout.Context.GetDataType(filterPath);
				}
				catch (CPException ex)
				{
					InfoBox.ShowValidation(ex.Message);
					return;
				}

				AddFilterElement(filterPath, filterPath, dataType);
			}
		}

		private QueryLayoutField GetInitialField()
		{
			foreach (BaseField field in DefaultFields)
			{
				// Each default field is cast to QueryLayoutField to read its path.
				if (QueryLayout.Filter.Elements.GetElementForPath(((QueryLayoutField)field).Path) == null)
					return field as QueryLayoutField;
			}

			return null;
		}

		private void AddFilterElement(string caption, string filterPath, DataType dataType)
		{
			// A path that is already filtered is skipped, so no duplicate element is added.
			if (QueryLayout.Filter.Elements.GetElementForPath(filterPath) == null)
				AddNewFilterElement(caption, filterPath, dataType);
		}

		public void AddNewFilterElement(string caption, string filterPath, DataType dataType)
		{
			FilterElement filterElement = GetNewFilterElement(caption, filterPath, dataType);
			AddNewFilterElement(filterElement);
		}

		internal void AddNewFilterElement(FilterElement filterElement)
		{
			// The element is appended and an empty row is added and filled for it, then that row
			// is selected and the element becomes current.
			Filter.Elements.Add(filterElement);
			var rowIndex = filterElementGrid.Rows.Add();
			filterElementGrid.UpdateGrid(rowIndex, false);
			filterElementGrid.Rows[rowIndex].Selected = true;
			CurrentTask = filterElement;
		}

		protected FilterElement GetNewFilterElement(string caption, string filterPath, DataType dataType)
		{
			var filterElement = new FilterElement();
			filterElement.Context = QueryLayout.Context;
			filterElement.Caption = caption;
			filterElement.PathString = filterPath;
			filterElement.DataType = dataType;
			filterElement.AccessType = UserAccessType.Operational;

			// Boolean elements start with the EqualTo operator; elements of other types keep the
			// default operator.
			if (dataType == DataType.Boolean)
				filterElement.Operator = Operator.EqualTo;

			return filterElement;
		}

		public void RemoveSelectedFilterElements()
		{
			if (filterElementGrid.SelectedCells.Count > 0)
			{
				// Only the row of the first selected cell is removed: the grid row first, then the
				// element at the same index.
				var index = filterElementGrid.SelectedCells[0].RowIndex;
				filterElementGrid.Rows.RemoveAt(index);
				DeleteFilterElement(index);
			}
		}

		private void DeleteFilterElement(int index)
		{
			Filter.Elements.RemoveAt(index);
			// After the removal the details are cleared and the first remaining row is selected.
			// OnSelectionChanged is then called explicitly to bring CurrentTask and the tree combo
			// in line.
			filterDetails.Clear();
			if (filterElementGrid.Rows.Count > 0)
				filterElementGrid.Rows[0].Selected = true;
			OnSelectionChanged();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Replaces the designer texts with localized ones.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxCriteria.Text = Localizable.Controls.QueryFilterControl_groupBoxCriteria_Text;
			groupBoxElementPath.Text = Localizable.Controls.QueryFilterControl_groupBoxElementPath_Text;
			labelPath.Text = Localizable.Controls.QueryFilterControl_labelPath_Text;
			toolBarFitlerDetail.Text = Localizable.Controls.QueryFilterControl_toolBarFitlerDetail_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// The filter grid is not created here; BuildGrid adds it to the split container's upper
		/// panel.
		/// </summary>
		private void InitializeComponent()
		{
			splitContainer1 = new SplitContainer();
			panel1 = new Panel();
			panel2 = new Panel();
			groupBoxCriteria = new GroupBox();
			filterDetails = new FilterElementDetailsPanel();
			groupBoxElementPath = new GroupBox();
			labelPath = new Label();
			treeComboElement = new RuleTreeCombo();
			toolBarFitlerDetail = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
			((ISupportInitialize)splitContainer1).BeginInit();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			groupBoxCriteria.SuspendLayout();
			groupBoxElementPath.SuspendLayout();
			SuspendLayout();
			// 
			// splitContainer1
			// 
			splitContainer1.BackColor = SystemColors.Window;
			splitContainer1.Dock = DockStyle.Fill;
			splitContainer1.Location = new Point(0, 0);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = Orientation.Horizontal;
			splitContainer1.Panel1.BackColor = SystemColors.Window;
			splitContainer1.Panel2.AutoScroll = true;
			splitContainer1.Panel2.BackColor = SystemColors.Window;
			splitContainer1.Panel2.Controls.Add(panel1);
			splitContainer1.Size = new Size(481, 614);
			splitContainer1.SplitterDistance = 228;
			splitContainer1.TabIndex = 0;
			// 
			// panel1
			// 
			panel1.AutoScroll = true;
			panel1.BackColor = SystemColors.Window;
			panel1.Controls.Add(panel2);
			panel1.Controls.Add(toolBarFitlerDetail);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(481, 382);
			panel1.TabIndex = 0;
			// 
			// panel2
			// 
			panel2.AutoScroll = true;
			panel2.BackColor = SystemColors.Window;
			panel2.Controls.Add(groupBoxCriteria);
			panel2.Controls.Add(groupBoxElementPath);
			panel2.Dock = DockStyle.Fill;
			panel2.Location = new Point(0, 23);
			panel2.MinimumSize = new Size(0, 220);
			panel2.Name = "panel2";
			panel2.Size = new Size(481, 359);
			panel2.TabIndex = 0;
			// 
			// groupBoxCriteria
			// 
			groupBoxCriteria.BackColor = SystemColors.Window;
			groupBoxCriteria.Controls.Add(filterDetails);
			groupBoxCriteria.Location = new Point(5, 63);
			groupBoxCriteria.Name = "groupBoxCriteria";
			groupBoxCriteria.Size = new Size(463, 130);
			groupBoxCriteria.TabIndex = 9;
			groupBoxCriteria.TabStop = false;
			groupBoxCriteria.Text = "Criteria";
			// 
			// filterDetails
			// 
			filterDetails.AllowSkinning = true;
			filterDetails.ApplyControlFormatting = false;
			filterDetails.AutoScroll = true;
			filterDetails.BackColor = SystemColors.Window;
			filterDetails.Dock = DockStyle.Fill;
			filterDetails.IsElementNameEditable = false;
			filterDetails.Location = new Point(3, 16);
			filterDetails.Margin = new Padding(4, 4, 4, 4);
			filterDetails.Name = "filterDetails";
			filterDetails.Size = new Size(457, 111);
			filterDetails.TabIndex = 3;
			// 
			// groupBoxElementPath
			// 
			groupBoxElementPath.BackColor = SystemColors.Window;
			groupBoxElementPath.Controls.Add(labelPath);
			groupBoxElementPath.Controls.Add(treeComboElement);
			groupBoxElementPath.Location = new Point(3, 13);
			groupBoxElementPath.Name = "groupBoxElementPath";
			groupBoxElementPath.Size = new Size(465, 44);
			groupBoxElementPath.TabIndex = 8;
			groupBoxElementPath.TabStop = false;
			groupBoxElementPath.Text = "Path to field";
			// 
			// labelPath
			// 
			labelPath.AutoEllipsis = true;
			labelPath.BackColor = SystemColors.Window;
			labelPath.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			labelPath.Location = new Point(6, 16);
			labelPath.Name = "labelPath";
			labelPath.Size = new Size(52, 17);
			labelPath.TabIndex = 7;
			labelPath.Text = "Path:";
			// 
			// treeComboElement
			// 
			treeComboElement.BackColor = SystemColors.Window;
			treeComboElement.Location = new Point(61, 16);
			treeComboElement.Name = "treeComboElement";
			treeComboElement.Size = new Size(398, 20);
			treeComboElement.TabIndex = 6;
			treeComboElement.TreeImageList = null;
			// 
			// toolBarFitlerDetail
			// 
			toolBarFitlerDetail.BackColor = SystemColors.Window;
			toolBarFitlerDetail.Dock = DockStyle.Top;
			toolBarFitlerDetail.Location = new Point(0, 0);
			toolBarFitlerDetail.Name = "toolBarFitlerDetail";
			toolBarFitlerDetail.Size = new Size(481, 23);
			toolBarFitlerDetail.TabIndex = 3;
			toolBarFitlerDetail.Text = "toolBar1";
			// 
			// QueryFilterControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(splitContainer1);
			Name = "QueryFilterControl";
			Size = new Size(481, 614);
			splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)splitContainer1).EndInit();
			splitContainer1.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			groupBoxCriteria.ResumeLayout(false);
			groupBoxElementPath.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
