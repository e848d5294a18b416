/*
 * Shows a grid where the user picks up to three key fields for each transfer in a batch, used to
 * match existing destination records. When the batch's write strategy is AlwaysInsert, the grid
 * stays empty and only an explanatory message appears. Assigning Batch rebuilds the page through
 * OnSettingChanged: it sets the message, clears the grid, adds the columns, then adds one row per
 * transfer, filling its combo lists from the destination fields and preselecting the current keys.
 * User edits go back through CellValueChanged, which rewrites the row's transfer key list. The
 * _Refreshing flag stops that write-back while the page itself is filling the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Destination Options for individual transfers for writing",
		Tooltip = "Destination Options for individual transfers for writing", ImageName = "TableOptions16")]
	public class WizardPageDbBatchDestiantionOptionsForTransfers : WizardPageBase, IWizardPageDbBatch, IEditorPage
	{
		private IContainer components;
		private SelmerelDataGridView selmerelDataGridView;
		private Panel panelTop;
		private Label labelDescription;

		public WizardPageDbBatchDestiantionOptionsForTransfers()
		{
			InitializeComponent();
		}

		private TransferBatchTableCopy _Batch;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				// The setter rebuilds the grid at once, and OnSettingChanged reads Batch without a
				// null check.
				_Batch = value;
				OnSettingChanged();
			}
		}

		/// <summary>
		/// True while OnSettingChanged fills the grid, so the values it sets are not treated as
		/// user edits.
		/// </summary>
		private bool _Refreshing;

		protected override void OnSettingChanged()
		{
			_Refreshing = true;

			ShowMessage();

			// Both rows and columns are cleared, so every rebuild starts from an empty grid, and
			// AlwaysInsert leaves it empty.
			selmerelDataGridView.Rows.Clear();
			selmerelDataGridView.Columns.Clear();

			if (Batch.DbWriteStrategyType == DbWriteStrategyType.AlwaysInsert)
			{
				_Refreshing = false;
				return;
			}

			CreateGrid();
			PopulateGrid();

			_Refreshing = false;
		}

		private void ShowMessage()
		{
			if (Batch.DbWriteStrategyType != DbWriteStrategyType.AlwaysInsert)
			{
				labelDescription.Text = Localizable.Strings.PleaseSelectKeysForEachOfTheTransfersForMatchingRecords;
			}
			else
			{
				labelDescription.Text = Localizable.Strings.ThereAreNoApplicableDestinationOptionsForTheTransfers;
			}
		}

		private void CreateGrid()
		{
			DataGridViewTextBoxColumn columnDescription = new DataGridViewTextBoxColumn();
			columnDescription.ValueType = typeof(string);
			columnDescription.HeaderText = Localizable.Strings.Transfer;
			columnDescription.Name = "Transfer";
			selmerelDataGridView.Columns.Add(columnDescription);

			DataGridViewComboBoxColumn columnColumn1 = new DataGridViewComboBoxColumn();
			columnColumn1.ValueType = typeof(string);
			columnColumn1.HeaderText = Localizable.Strings.Key1;
			columnColumn1.Name = "Key 1";
			selmerelDataGridView.Columns.Add(columnColumn1);

			DataGridViewComboBoxColumn columnColumn2 = new DataGridViewComboBoxColumn();
			columnColumn2.ValueType = typeof(string);
			columnColumn2.HeaderText = Localizable.Strings.Key2;
			columnColumn2.Name = "Key 2";
			selmerelDataGridView.Columns.Add(columnColumn2);

			DataGridViewComboBoxColumn columnColumn3 = new DataGridViewComboBoxColumn();
			columnColumn3.ValueType = typeof(string);
			columnColumn3.HeaderText = Localizable.Strings.Key3;
			columnColumn3.Name = "Key 3";
			selmerelDataGridView.Columns.Add(columnColumn3);

			// Removing before adding keeps exactly one subscription, even though CreateGrid runs
			// on every Batch change.
			selmerelDataGridView.CellValueChanged -= selmerelDataGridView_CellValueChanged;
			selmerelDataGridView.CellValueChanged += selmerelDataGridView_CellValueChanged;
		}

		private void selmerelDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Skips the programmatic value changes raised while the grid is being populated.
			if (_Refreshing)
			{
				return;
			}

			// The row Tag was set to its TransferSetting in PopulateGrid.
			TransferSetting setting = selmerelDataGridView.Rows[e.RowIndex].Tag as TransferSetting;

			DbWriterOptionsWithTable writerOptionsWithTable = setting.Destination.WriterOptions as DbWriterOptionsWithTable;

			List<string> fields = writerOptionsWithTable.KeyFields;

			// The list is cleared and refilled in place from Key 1, Key 2 and Key 3, skipping
			// blanks. For example, "Id", empty and "Date" gives ["Id", "Date"], so on the next
			// rebuild "Date" shows under Key 2.
			fields.Clear();

			string first = selmerelDataGridView.Rows[e.RowIndex].Cells[1].Value.ToString();
			if (!string.IsNullOrEmpty(first))
			{
				fields.Add(first);
			}

			string second = selmerelDataGridView.Rows[e.RowIndex].Cells[2].Value.ToString();
			if (!string.IsNullOrEmpty(second))
			{
				fields.Add(second);
			}

			string third = selmerelDataGridView.Rows[e.RowIndex].Cells[3].Value.ToString();
			if (!string.IsNullOrEmpty(third))
			{
				fields.Add(third);
			}
		}

		private void PopulateGrid()
		{
			foreach (TransferSetting setting in Batch.Settings)
			{
				int index = 0;

				// The key cells start as empty strings, a value that PopulateGrid adds to every
				// combo's items below.
				index = selmerelDataGridView.Rows.Add(new object[] {setting.ShortDescripiton, "", "", ""});

				DataGridViewComboBoxCell c1 = selmerelDataGridView.Rows[index].Cells["Key 1"] as DataGridViewComboBoxCell;
				DataGridViewComboBoxCell c2 = selmerelDataGridView.Rows[index].Cells["Key 2"] as DataGridViewComboBoxCell;
				DataGridViewComboBoxCell c3 = selmerelDataGridView.Rows[index].Cells["Key 3"] as DataGridViewComboBoxCell;

				// The empty item lets the user clear a key. With Sorted set, it sorts to the top.
				c1.Items.Add(string.Empty);
				c2.Items.Add(string.Empty);
				c3.Items.Add(string.Empty);

				c1.Sorted = true;
				c2.Sorted = true;
				c3.Sorted = true;

				foreach (BaseField field in setting.Destination.Fields)
				{
					c1.Items.Add(field.Name);
					c2.Items.Add(field.Name);
					c3.Items.Add(field.Name);
				}

				DbWriterOptionsWithTable dbWriterOptions =
					setting.WriterOptions as DbWriterOptionsWithTable;

				// Only the first three stored keys are shown. Any user edit rebuilds the list from
				// the three cells, which drops any further keys.
				if (dbWriterOptions.KeyFields.Count > 0)
				{
					c1.Value = dbWriterOptions.KeyFields[0];
				}

				if (dbWriterOptions.KeyFields.Count > 1)
				{
					c2.Value = dbWriterOptions.KeyFields[1];
				}

				if (dbWriterOptions.KeyFields.Count > 2)
				{
					c3.Value = dbWriterOptions.KeyFields[2];
				}

				// Links the row to its setting so CellValueChanged can find where to store the
				// chosen keys.
				selmerelDataGridView.Rows[index].Tag = setting;
			}

			selmerelDataGridView.MRUTag = "DbBatchDestinationGrid";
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
		/// A top panel holds the message label, and the grid fills the rest of the page.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
			selmerelDataGridView = new SelmerelDataGridView();
			panelTop = new Panel();
			labelDescription = new Label();
			((ISupportInitialize)selmerelDataGridView).BeginInit();
			panelTop.SuspendLayout();
			SuspendLayout();
			// 
			// selmerelDataGridView
			// 
			selmerelDataGridView.AllowUserToAddRows = false;
			selmerelDataGridView.AllowUserToDeleteRows = false;
			selmerelDataGridView.AllowUserToResizeRows = false;
			alternatingRowsStyle.BackColor = Color.WhiteSmoke;
			selmerelDataGridView.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
			selmerelDataGridView.BackgroundColor = SystemColors.Window;
			selmerelDataGridView.BorderStyle = BorderStyle.None;
			selmerelDataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			columnHeadersStyle.BackColor = SystemColors.Control;
			columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			columnHeadersStyle.ForeColor = SystemColors.WindowText;
			columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
			columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
			columnHeadersStyle.WrapMode = DataGridViewTriState.False;
			selmerelDataGridView.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
			selmerelDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.NullValue = null;
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = Color.White;
			defaultCellStyle.WrapMode = DataGridViewTriState.False;
			selmerelDataGridView.DefaultCellStyle = defaultCellStyle;
			selmerelDataGridView.DisplayDeleteCommand = true;
			selmerelDataGridView.DisplayNullValues = false;
			selmerelDataGridView.DisplayRowNumbers = false;
			selmerelDataGridView.Dock = DockStyle.Fill;
			selmerelDataGridView.GridColor = Color.LightGray;
			selmerelDataGridView.Location = new Point(0, 34);
			selmerelDataGridView.Margin = new Padding(4);
			selmerelDataGridView.MRUTag = null;
			selmerelDataGridView.Name = "selmerelDataGridView";
			selmerelDataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			rowHeadersStyle.BackColor = SystemColors.Control;
			rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			rowHeadersStyle.ForeColor = SystemColors.WindowText;
			rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
			rowHeadersStyle.SelectionForeColor = Color.White;
			rowHeadersStyle.WrapMode = DataGridViewTriState.True;
			selmerelDataGridView.RowHeadersDefaultCellStyle = rowHeadersStyle;
			selmerelDataGridView.RowHeadersWidth = 38;
			selmerelDataGridView.ShowCellToolTips = false;
			selmerelDataGridView.Size = new Size(705, 338);
			selmerelDataGridView.TabIndex = 0;
			// 
			// panelTop
			// 
			panelTop.BackColor = SystemColors.Window;
			panelTop.Controls.Add(labelDescription);
			panelTop.Dock = DockStyle.Top;
			panelTop.Location = new Point(0, 0);
			panelTop.Margin = new Padding(4);
			panelTop.Name = "panelTop";
			panelTop.Size = new Size(705, 34);
			panelTop.TabIndex = 1;
			// 
			// labelDescription
			// 
			labelDescription.AutoSize = true;
			labelDescription.BackColor = SystemColors.Window;
			labelDescription.Dock = DockStyle.Bottom;
			labelDescription.Location = new Point(0, 17);
			labelDescription.Margin = new Padding(4, 0, 4, 0);
			labelDescription.Name = "labelDescription";
			labelDescription.Size = new Size(0, 17);
			labelDescription.TabIndex = 0;
			// 
			// WizardPageDbBatchDestiantionOptionsForTransfers
			// 
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(selmerelDataGridView);
			Controls.Add(panelTop);
			Margin = new Padding(5);
			Name = "WizardPageDbBatchDestiantionOptionsForTransfers";
			((ISupportInitialize)selmerelDataGridView).EndInit();
			panelTop.ResumeLayout(false);
			panelTop.PerformLayout();
			ResumeLayout(false);
		}
	}
}
