/*
 * A WinForms user control that lists a Filter's elements as rows in a grid, next to a details
 * panel that edits the selected element. Grid rows are kept index-aligned with Filter.Elements:
 * RefreshView rebuilds every row from the list, AddNewFilterElement appends to both, and deletions
 * remove the same index from both. Edits in the details panel are copied back into the selected
 * row by UpdateGridValues. Edits, deletions and additional-OQL changes raise
 * FilterElementValueChanged. While rows are rebuilt, _IsChangedProgrammatically makes the grid's
 * selection handler do nothing.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Query;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

// ReSharper disable StringLiteralTypo

namespace Selmerel.WindowsControls
{
	public class FilterElementControl : BaseUserControl
	{
		/// <summary>
		/// Set true by RefreshView and Clear around row rebuilding. While it is set, the
		/// SelectionChanged events raised by clearing and adding rows do not load an element into
		/// the details panel.
		/// </summary>
		protected bool _IsChangedProgrammatically;
		private Filter _Filter;

		private IContainer components;
		protected GroupBox groupBoxFilterElements;
		protected SelmerelDataGridView dataGridViewFilterChoice;
		protected FilterElementDetailsPanel filterElementDetailsControl;
		protected Panel panelFilterChoice;
		protected Panel panelButton;
		private BitmapButton bitmapButtonAdditionalOQL;
		private ErrorProvider errorProvider;
		private BitmapButton bitmapButtonSQL;
		private BitmapButton bitmapButtonShowOQL;
		private ToolTip toolTipRemove;
		private Splitter splitter1;
		protected Button buttonDeleteFilterElement;
		protected Label labelFilterElements;
		private DataGridViewTextBoxColumn NameColumn;
		private DataGridViewTextBoxColumn AccessTypeColumn;
		private DataGridViewTextBoxColumn Path;
		private DataGridViewTextBoxColumn FilterElementValueColumn;

		public event FilterElementValueChanged FilterElementValueChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Filter Filter
		{
			get => _Filter;
			// A null value is stored without touching the grid, so rows from the previous filter
			// stay on screen; a non-null value rebuilds the view.
			set
			{
				_Filter = value;

				if (_Filter == null)
				{
					return;
				}

				RefreshView();
			}
		}

		public FilterElementControl()
		{
			InitializeComponent();
			if (DesignMode)
			{
				return;
			}
			Init();
		}

		private void Init()
		{
			bitmapButtonAdditionalOQL.Enabled = false;
			buttonDeleteFilterElement.Image = Selmerel.WindowsControls.Properties.Resources.delete_16x;
			dataGridViewFilterChoice.SelectionChanged += dataGridViewFilterChoice_SelectionChanged;
			
			filterElementDetailsControl.FilterElementValueChanged += filterElementDetailsPanel_FilterElementValueChanged;
			
			dataGridViewFilterChoice.UserDeletingRow += dataGridViewFilterChoice_UserDeletingRow;
			dataGridViewFilterChoice.UserDeletedRow += dataGridViewFilterChoice_UserDeletedRow;

			dataGridViewFilterChoice.DataError += dataGridViewFilterChoice_DataError;
			errorProvider.DataSource = dataGridViewFilterChoice;

			// Points the error provider at this control and the grid's row collection. This
			// replaces the DataSource assigned just above.
			RuntimeInit();
		}

		private void RuntimeInit()
		{
			if (DesignMode)
			{
				return;
			}
			errorProvider.ContainerControl = this;
			errorProvider.DataSource = dataGridViewFilterChoice.Rows;
		}

		protected void RefreshView()
		{
			if (_Filter != null)
			{
				_IsChangedProgrammatically = true;
				// Rows are cleared and then added in list order, so row i always displays
				// Elements[i]. The selection handler and the delete paths depend on that
				// alignment.
				dataGridViewFilterChoice.Rows.Clear();
				foreach (FilterElement fe in _Filter.Elements)
				{
					int rowIndex = dataGridViewFilterChoice.Rows.Add();
					UpdateGridValues(fe, rowIndex);
				}
				// The details panel starts on the first element; with an empty filter it keeps
				// whatever it showed before.
				if (dataGridViewFilterChoice.Rows.Count > 0 && _Filter.Elements.Count > 0)
				{
					filterElementDetailsControl.FilterElement = _Filter.Elements[0];
				}

				EnableOQLAndDeleteButton();
	            _IsChangedProgrammatically = false;
			}
		}

		/// <summary>
		/// Runs after a deletion. It selects row 0 and shows Elements[0] in the details panel, or
		/// only disables the delete button when the grid is empty.
		/// </summary>
		private void EnableDeleteControls()
		{
			if (dataGridViewFilterChoice.Rows.Count > 0)
			{
				// The Name and Access columns are hidden by the designer, so with the default
				// column order the first visible cell is Path. GetFirstVisibleCell returns null
				// when no cell is visible.
				GetFirstVisibleCell(dataGridViewFilterChoice.Rows[0]).Selected = true;
				filterElementDetailsControl.FilterElement = _Filter.Elements[0];
			}
			buttonDeleteFilterElement.Enabled = dataGridViewFilterChoice.Rows.Count > 0;
		}

		private DataGridViewCell GetFirstVisibleCell(DataGridViewRow row)
		{
			foreach (DataGridViewCell cell in row.Cells)
			{
				if (cell.Visible)
				{
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// UserDeletingRow fires before the row is removed, so e.Row.Index still equals the
		/// element's list index.
		/// </summary>
		private void dataGridViewFilterChoice_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			if (!e.Row.IsNewRow)
			{
				DeleteFilterElement(e.Row.Index);
			}
		}

		/// <summary>
		/// Fires after the grid has removed the row, so reselecting row 0 sees the reduced row
		/// count.
		/// </summary>
		private void dataGridViewFilterChoice_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
		{
			EnableDeleteControls();
		}

		/// <summary>
		/// Removes only the list element, not the grid row; each caller removes the row at the same
		/// index so the alignment holds.
		/// </summary>
		private void DeleteFilterElement(int index)
		{
			_Filter.Elements.RemoveAt(index);
			filterElementDetailsControl.Clear();
			RaiseFilterElementValueChanged();
		}

		/// <summary>
		/// The grid uses full-row selection without multi-select, so the first selected cell
		/// identifies the single edited row.
		/// </summary>
		private void filterElementDetailsPanel_FilterElementValueChanged(object sender)
		{
			int index = -1;
			if (dataGridViewFilterChoice.SelectedCells.Count > 0)
			{
				index = dataGridViewFilterChoice.SelectedCells[0].RowIndex;
				FilterElement filterElement = filterElementDetailsControl.FilterElement;
				DataGridViewRow row = dataGridViewFilterChoice.Rows[index];

				UpdateGridValues(filterElement, index);
				buttonDeleteFilterElement.Enabled = dataGridViewFilterChoice.Rows.Count > 0;
				// Replaces the error text that UpdateGridValues just set, leaving only the
				// element's own ErrorMessage on the row.
				row.ErrorText = filterElement.ErrorMessage;

				RaiseFilterElementValueChanged();
			}
		}

		/// <summary>
		/// Maps NoAccess to "None" and CanProvideValue to "Optional"; any other value shows
		/// "Mandatory".
		/// </summary>
		private string GetAccessTypeDisplayString(UserAccessType accessType)
		{
			if (accessType == UserAccessType.NoAccess)
			{
				return "None";
			}

			if (accessType == UserAccessType.CanProvideValue)
			{
				return "Optional";
			}

			return "Mandatory";
		}

		private void dataGridViewFilterChoice_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			InfoBox.ShowError(
				e.Exception, string.Format(Messages.ErrorInGridCellP0P1ReasonP2.Text, e.RowIndex, e.ColumnIndex, e.Exception));
			// Cancelling stops the grid from raising its own default error for the failed cell
			// once the message box has been shown.
			e.Cancel = true;
		}

		private void buttonDeleteFilterElement_Click(object sender, EventArgs e)
		{
			RemoveSelectedFilterElements();
		}

		/// <summary>
		/// Acts only on the row of the first selected cell, and does nothing when nothing is
		/// selected. The row is removed first, then the element at the same index, then row 0 is
		/// reselected.
		/// </summary>
		public void RemoveSelectedFilterElements()
		{
			if (dataGridViewFilterChoice.SelectedCells.Count > 0)
			{
				int index = dataGridViewFilterChoice.SelectedCells[0].RowIndex;
				dataGridViewFilterChoice.Rows.RemoveAt(index);
				DeleteFilterElement(index);
				EnableDeleteControls();
			}
		}

		/// <summary>
		/// Maps the selected row index straight into Filter.Elements. If rows and elements fall out
		/// of step, the wrong element (or an out-of-range index) reaches the details panel.
		/// </summary>
		protected virtual void dataGridViewFilterChoice_SelectionChanged(object sender, EventArgs e)
		{
			if (!_IsChangedProgrammatically)
			{
				int index = -1;
				if (dataGridViewFilterChoice.SelectedCells.Count > 0 && _Filter.Elements.Count > 0)
				{
					index = dataGridViewFilterChoice.SelectedCells[0].RowIndex;
                    filterElementDetailsControl.FilterElement = _Filter.Elements[index];
				}
			}
		}

		private void bitmapButtonAdditionalOQL_Click(object sender, EventArgs e)
		{
			if (_Filter != null)
			{
				var form = new AdditionalOQLForm {AdditionalOQL = _Filter.AdditionalOQL};
				form.StartPosition = FormStartPosition.CenterParent;
				// The filter is changed and the event raised only when the dialog returns OK;
				// cancelling leaves AdditionalOQL as it was.
				if (form.ShowDialog(ParentForm) == DialogResult.OK)
				{
					_Filter.AdditionalOQL = form.AdditionalOQL;
					RaiseFilterElementValueChanged();
				}
			}
		}

		private void RaiseFilterElementValueChanged()
		{
			if (FilterElementValueChanged != null)
			{
				FilterElementValueChanged(this);
			}
		}

		private void EnableOQLAndDeleteButton()
		{
			// OQL+ needs a filter with a non-empty BaseObject.
			bitmapButtonAdditionalOQL.Enabled = _Filter != null && !string.IsNullOrEmpty(_Filter.BaseObject);
			buttonDeleteFilterElement.Enabled = dataGridViewFilterChoice.Rows.Count > 0;
		}

		private void bitmapButtonShowFilterCriteria_Click(object sender, EventArgs e)
		{
			FilterUIUtility.ShowSQLMessageBox(ParentForm, _Filter);
		}

		/// <summary>
		/// Appends to Filter.Elements and the grid together so the new row index matches the new
		/// element's list index. It needs a non-null Filter and raises no change event.
		/// </summary>
		internal void AddNewFilterElement(FilterElement filterElement)
		{
			_Filter.Elements.Add(filterElement);

			int rowIndex = dataGridViewFilterChoice.Rows.Add();
			UpdateGridValues(filterElement, rowIndex);
			dataGridViewFilterChoice.Rows[rowIndex].Selected = true;

			EnableOQLAndDeleteButton();
		}

		/// <summary>
		/// Cells are located by column Name, so these strings must match the names set in
		/// InitializeComponent. The criteria text comes from the operator's QbeOperatorList entry,
		/// which formats RangeFrom and RangeTo.
		/// </summary>
		protected virtual void UpdateGridValues(FilterElement filterElement, int index)
		{
			dataGridViewFilterChoice.Rows[index].Cells["FilterElementValueColumn"].Value =
				QbeOperatorList.Instance[filterElement.Operator].GetDetail(filterElement.RangeFrom, filterElement.RangeTo);
			dataGridViewFilterChoice.Rows[index].Cells["NameColumn"].Value = filterElement.Caption;
			dataGridViewFilterChoice.Rows[index].Cells["AccessTypeColumn"].Value = GetAccessTypeDisplayString(filterElement.AccessType);
			dataGridViewFilterChoice.Rows[index].Cells["Path"].Value = filterElement.PathString;
            UpdateErrorMessage(filterElement, index);
		}

		/// <summary>
		/// Joins the element's ErrorMessage with the first verification message, separated by a
		/// newline. For example, "A" and "B" give "A\nB", only "B" gives "B", and neither gives
		/// null, which clears the row's error.
		/// </summary>
		private void UpdateErrorMessage(FilterElement filterElement, int index)
		{
            string error = null;

            if (!string.IsNullOrEmpty(filterElement.ErrorMessage))
            {
                error = filterElement.ErrorMessage;
            }

            var ctx = new VerificationContext();
            filterElement.Verify(ctx, -1, null);
            if (ctx.Messages.Count > 0)
            {
                string message = ctx.Messages[0].Message;
                error = error == null ? message : error + '\n' + message;
            }

            dataGridViewFilterChoice.Rows[index].ErrorText = error;
		}

		public void AddNewFilterElement(string caption, string filterPath, DataType dataType)
		{
            FilterElement filterElement = GetNewFilterElement(caption, filterPath, dataType);
			AddNewFilterElement(filterElement);
		}

		protected FilterElement GetNewFilterElement(string caption, string filterPath, DataType dataType)
		{
			FilterElement filterElement = new FilterElement();
			filterElement.Caption = caption;
			filterElement.PathString = filterPath;
			filterElement.DataType = dataType;
			// Boolean elements start with Operator.Like; other types keep the operator a new
			// FilterElement gets by default.
			if (dataType == DataType.Boolean)
			{
				filterElement.Operator = Operator.Like;
			}

			return filterElement;
		}

		/// <summary>
		/// Empties the grid and details panel and disables both buttons, but leaves the Filter and
		/// its Elements list untouched.
		/// </summary>
		internal void Clear()
		{
            _IsChangedProgrammatically = true;

			dataGridViewFilterChoice.Rows.Clear();
			filterElementDetailsControl.Clear();
			buttonDeleteFilterElement.Enabled = false;
			bitmapButtonAdditionalOQL.Enabled = false;

            _IsChangedProgrammatically = false;
		}

		/// <summary>
		/// Calls to this method are compiled only when the TEST symbol is defined. It shows the OQL
		/// and SQL buttons and wires their click handlers.
		/// </summary>
		[System.Diagnostics.Conditional("TEST")]
		private void EnableShowOQLandSQLButtons()
		{
			bitmapButtonShowOQL.Visible = true;
			bitmapButtonSQL.Visible = true;
			bitmapButtonSQL.Click += bitmapButtonSQL_Click;
			bitmapButtonShowOQL.Click += bitmapButtonShowOQL_Click;
		}

		private void bitmapButtonShowOQL_Click(object sender, EventArgs e)
		{
			FilterUIUtility.ShowOQLMessageBox(ParentForm, _Filter);
		}

		private void bitmapButtonSQL_Click(object sender, EventArgs e)
		{
			FilterUIUtility.ShowSQLMessageBox(ParentForm, _Filter);
		}


		/// <summary>
		/// Replaces the designer's literal texts and column headers with localized strings.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			this.bitmapButtonShowOQL.Text = Selmerel.Localization.Localizable.Controls.FilterElementControl_bitmapButtonShowOQL_Text;
			this.bitmapButtonAdditionalOQL.Text = Selmerel.Localization.Localizable.Controls.FilterElementControl_bitmapButtonAdditionalOQL_Text;
			this.bitmapButtonSQL.Text = Selmerel.Localization.Localizable.Controls.FilterElementControl_bitmapButtonSQL_Text;
			this.labelFilterElements.Text = Selmerel.Localization.Localizable.Controls.FilterElementControl_labelFilterElements_Text;
			this.buttonDeleteFilterElement.ImageKey = Selmerel.Localization.Localizable.Controls.FilterElementControl_buttonDeleteFilterElement_ImageKey;
			this.NameColumn.HeaderText = Selmerel.Localization.Localizable.Controls.FilterElementControl_NameColumn_HeaderText;
			this.AccessTypeColumn.HeaderText = Selmerel.Localization.Localizable.Controls.FilterElementControl_AccessTypeColumn_HeaderText;
			this.Path.HeaderText = Selmerel.Localization.Localizable.Controls.FilterElementControl_Path_HeaderText;
			this.FilterElementValueColumn.HeaderText = Selmerel.Localization.Localizable.Controls.FilterElementControl_FilterElementValueColumn_HeaderText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built layout: no user-added rows, single full-row selection, hidden Name and
		/// Access columns, and a read-only criteria column that fills the remaining width.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle nameColumnStyle = new DataGridViewCellStyle();
			this.groupBoxFilterElements = new GroupBox();
			this.bitmapButtonShowOQL = new BitmapButton();
			this.bitmapButtonAdditionalOQL = new BitmapButton();
			this.bitmapButtonSQL = new BitmapButton();
			this.splitter1 = new Splitter();
			this.filterElementDetailsControl = new FilterElementDetailsPanel();
			this.panelFilterChoice = new Panel();
			this.dataGridViewFilterChoice = new SelmerelDataGridView();
			this.panelButton = new Panel();
			this.labelFilterElements = new Label();
			this.buttonDeleteFilterElement = new Button();
			this.errorProvider = new ErrorProvider(this.components);
			this.toolTipRemove = new ToolTip(this.components);
			this.NameColumn = new DataGridViewTextBoxColumn();
			this.AccessTypeColumn = new DataGridViewTextBoxColumn();
			this.Path = new DataGridViewTextBoxColumn();
			this.FilterElementValueColumn = new DataGridViewTextBoxColumn();
			this.groupBoxFilterElements.SuspendLayout();
			this.panelFilterChoice.SuspendLayout();
			((ISupportInitialize)this.dataGridViewFilterChoice).BeginInit();
			this.panelButton.SuspendLayout();
			((ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxFilterElements
			// 
			this.groupBoxFilterElements.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxFilterElements.Controls.Add(this.bitmapButtonShowOQL);
			this.groupBoxFilterElements.Controls.Add(this.bitmapButtonAdditionalOQL);
			this.groupBoxFilterElements.Controls.Add(this.bitmapButtonSQL);
			this.groupBoxFilterElements.Controls.Add(this.splitter1);
			this.groupBoxFilterElements.Controls.Add(this.filterElementDetailsControl);
			this.groupBoxFilterElements.Controls.Add(this.panelFilterChoice);
			this.groupBoxFilterElements.Controls.Add(this.panelButton);
			this.groupBoxFilterElements.Dock = DockStyle.Fill;
			this.groupBoxFilterElements.Location = new System.Drawing.Point(0, 0);
			this.groupBoxFilterElements.Margin = new Padding(3, 3, 20, 3);
			this.groupBoxFilterElements.Name = "groupBoxFilterElements";
			this.groupBoxFilterElements.Padding = new Padding(3, 0, 3, 3);
			this.groupBoxFilterElements.Size = new System.Drawing.Size(442, 444);
			this.groupBoxFilterElements.TabIndex = 4;
			this.groupBoxFilterElements.TabStop = false;
			// 
			// bitmapButtonShowOQL
			// 
			this.bitmapButtonShowOQL.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonShowOQL.DisabledImage = null;
			this.bitmapButtonShowOQL.Image = null;
			this.bitmapButtonShowOQL.Location = new System.Drawing.Point(94, 415);
			this.bitmapButtonShowOQL.Name = "bitmapButtonShowOQL";
			this.bitmapButtonShowOQL.Size = new System.Drawing.Size(74, 23);
			this.bitmapButtonShowOQL.TabIndex = 7;
			this.bitmapButtonShowOQL.Text = "Show  OQL";
			this.bitmapButtonShowOQL.UseVisualStyleBackColor = false;
			this.bitmapButtonShowOQL.Visible = false;
			// 
			// bitmapButtonAdditionalOQL
			// 
			this.bitmapButtonAdditionalOQL.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonAdditionalOQL.DisabledImage = null;
			this.bitmapButtonAdditionalOQL.Enabled = false;
			this.bitmapButtonAdditionalOQL.Image = null;
			this.bitmapButtonAdditionalOQL.Location = new System.Drawing.Point(174, 415);
			this.bitmapButtonAdditionalOQL.Name = "bitmapButtonAdditionalOQL";
			this.bitmapButtonAdditionalOQL.Size = new System.Drawing.Size(43, 23);
			this.bitmapButtonAdditionalOQL.TabIndex = 1;
			this.bitmapButtonAdditionalOQL.Text = "OQL+";
			this.bitmapButtonAdditionalOQL.UseVisualStyleBackColor = false;
			this.bitmapButtonAdditionalOQL.Visible = false;
			this.bitmapButtonAdditionalOQL.Click += new EventHandler(this.bitmapButtonAdditionalOQL_Click);
			// 
			// bitmapButtonSQL
			// 
			this.bitmapButtonSQL.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonSQL.DisabledImage = null;
			this.bitmapButtonSQL.Image = null;
			this.bitmapButtonSQL.Location = new System.Drawing.Point(3, 415);
			this.bitmapButtonSQL.Name = "bitmapButtonSQL";
			this.bitmapButtonSQL.Size = new System.Drawing.Size(85, 23);
			this.bitmapButtonSQL.TabIndex = 8;
			this.bitmapButtonSQL.Text = "Show SQL";
			this.bitmapButtonSQL.UseVisualStyleBackColor = false;
			this.bitmapButtonSQL.Visible = false;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.Window;
			this.splitter1.Dock = DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(3, 217);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(436, 4);
			this.splitter1.TabIndex = 0;
			this.splitter1.TabStop = false;
			// 
			// filterElementDetailsControl
			// 
			this.filterElementDetailsControl.AllowSkinning = true;
			this.filterElementDetailsControl.BackColor = System.Drawing.SystemColors.Window;
			this.filterElementDetailsControl.Dock = DockStyle.Fill;
			this.filterElementDetailsControl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.filterElementDetailsControl.IsElementNameEditable = true;
			this.filterElementDetailsControl.Location = new System.Drawing.Point(3, 217);
			this.filterElementDetailsControl.Name = "filterElementDetailsControl";
			this.filterElementDetailsControl.Padding = new Padding(3, 0, 3, 3);
			this.filterElementDetailsControl.Size = new System.Drawing.Size(436, 224);
			this.filterElementDetailsControl.TabIndex = 1;
			// 
			// panelFilterChoice
			// 
			this.panelFilterChoice.BackColor = System.Drawing.SystemColors.Window;
			this.panelFilterChoice.Controls.Add(this.dataGridViewFilterChoice);
			this.panelFilterChoice.Dock = DockStyle.Top;
			this.panelFilterChoice.Location = new System.Drawing.Point(3, 36);
			this.panelFilterChoice.Name = "panelFilterChoice";
			this.panelFilterChoice.Padding = new Padding(3, 0, 3, 3);
			this.panelFilterChoice.Size = new System.Drawing.Size(436, 181);
			this.panelFilterChoice.TabIndex = 4;
			// 
			// dataGridViewFilterChoice
			// 
			this.dataGridViewFilterChoice.AllowUserToAddRows = false;
			this.dataGridViewFilterChoice.AllowUserToOrderColumns = true;
			this.dataGridViewFilterChoice.AllowUserToResizeRows = false;
			alternatingRowsStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridViewFilterChoice.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
			this.dataGridViewFilterChoice.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridViewFilterChoice.CellBorderStyle = DataGridViewCellBorderStyle.None;
			this.dataGridViewFilterChoice.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			columnHeadersStyle.Alignment = DataGridViewContentAlignment.TopLeft;
			columnHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
			columnHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			columnHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			columnHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			columnHeadersStyle.WrapMode = DataGridViewTriState.True;
			this.dataGridViewFilterChoice.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
			this.dataGridViewFilterChoice.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewFilterChoice.Columns.AddRange(new DataGridViewColumn[] {
				this.NameColumn,
				this.AccessTypeColumn,
				this.Path,
				this.FilterElementValueColumn});
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
			defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			defaultCellStyle.NullValue = null;
			defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			this.dataGridViewFilterChoice.DefaultCellStyle = defaultCellStyle;
			this.dataGridViewFilterChoice.DisplayNullValues = false;
			this.dataGridViewFilterChoice.DisplayRowNumbers = false;
			this.dataGridViewFilterChoice.Dock = DockStyle.Fill;
			this.dataGridViewFilterChoice.EditMode = DataGridViewEditMode.EditOnEnter;
			this.dataGridViewFilterChoice.GridColor = System.Drawing.SystemColors.Control;
			this.dataGridViewFilterChoice.Location = new System.Drawing.Point(3, 0);
			this.dataGridViewFilterChoice.MRUTag = null;
			this.dataGridViewFilterChoice.MultiSelect = false;
			this.dataGridViewFilterChoice.Name = "dataGridViewFilterChoice";
			this.dataGridViewFilterChoice.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
			rowHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			rowHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			rowHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			rowHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			rowHeadersStyle.WrapMode = DataGridViewTriState.True;
			this.dataGridViewFilterChoice.RowHeadersDefaultCellStyle = rowHeadersStyle;
			this.dataGridViewFilterChoice.RowHeadersWidth = 38;
			this.dataGridViewFilterChoice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridViewFilterChoice.Size = new System.Drawing.Size(430, 178);
			this.dataGridViewFilterChoice.TabIndex = 0;
			// 
			// panelButton
			// 
			this.panelButton.BackColor = System.Drawing.SystemColors.Window;
			this.panelButton.Controls.Add(this.labelFilterElements);
			this.panelButton.Controls.Add(this.buttonDeleteFilterElement);
			this.panelButton.Dock = DockStyle.Top;
			this.panelButton.Location = new System.Drawing.Point(3, 13);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(436, 23);
			this.panelButton.TabIndex = 1;
			// 
			// labelFilterElements
			// 
			this.labelFilterElements.AutoSize = true;
			this.labelFilterElements.BackColor = System.Drawing.SystemColors.Window;
			this.labelFilterElements.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelFilterElements.Location = new System.Drawing.Point(4, 1);
			this.labelFilterElements.Name = "labelFilterElements";
			this.labelFilterElements.Size = new System.Drawing.Size(94, 13);
			this.labelFilterElements.TabIndex = 3;
			this.labelFilterElements.Text = "Filter Elements:";
			// 
			// buttonDeleteFilterElement
			// 
			this.buttonDeleteFilterElement.BackColor = System.Drawing.SystemColors.Window;
			this.buttonDeleteFilterElement.Dock = DockStyle.Right;
			this.buttonDeleteFilterElement.Enabled = false;
			this.buttonDeleteFilterElement.ImageKey = "(none)";
			this.buttonDeleteFilterElement.Location = new System.Drawing.Point(403, 0);
			this.buttonDeleteFilterElement.Name = "buttonDeleteFilterElement";
			this.buttonDeleteFilterElement.Size = new System.Drawing.Size(33, 23);
			this.buttonDeleteFilterElement.TabIndex = 2;
			this.buttonDeleteFilterElement.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTipRemove.SetToolTip(this.buttonDeleteFilterElement, "Remove");
			this.buttonDeleteFilterElement.UseVisualStyleBackColor = false;
			this.buttonDeleteFilterElement.Click += new EventHandler(this.buttonDeleteFilterElement_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this.filterElementDetailsControl;
			// 
			// NameColumn
			// 
			this.NameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			nameColumnStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.NameColumn.DefaultCellStyle = nameColumnStyle;
			this.NameColumn.HeaderText = "Name";
			this.NameColumn.MinimumWidth = 50;
			this.NameColumn.Name = "NameColumn";
			this.NameColumn.Visible = false;
			this.NameColumn.Width = 60;
			// 
			// AccessTypeColumn
			// 
			this.AccessTypeColumn.HeaderText = "Access ";
			this.AccessTypeColumn.Name = "AccessTypeColumn";
			this.AccessTypeColumn.Resizable = DataGridViewTriState.True;
			this.AccessTypeColumn.Visible = false;
			this.AccessTypeColumn.Width = 77;
			// 
			// Path
			// 
			this.Path.HeaderText = "Path";
			this.Path.Name = "Path";
			// 
			// FilterElementValueColumn
			// 
			this.FilterElementValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.FilterElementValueColumn.HeaderText = "Criteria";
			this.FilterElementValueColumn.MinimumWidth = 100;
			this.FilterElementValueColumn.Name = "FilterElementValueColumn";
			this.FilterElementValueColumn.ReadOnly = true;
			// 
			// FilterElementControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.groupBoxFilterElements);
			this.Name = "FilterElementControl";
			this.Size = new System.Drawing.Size(442, 444);
			this.groupBoxFilterElements.ResumeLayout(false);
			this.panelFilterChoice.ResumeLayout(false);
			((ISupportInitialize)this.dataGridViewFilterChoice).EndInit();
			this.panelButton.ResumeLayout(false);
			this.panelButton.PerformLayout();
			((ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
		}
	}
}
