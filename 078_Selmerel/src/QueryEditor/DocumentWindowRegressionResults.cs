/*
 * Shows regression results for a set of dataflows in a four-column grid and opens details when a
 * cell is clicked. Assigning DataflowRegressionResultsList rebuilds the grid and stores each
 * result object in its row's Tag. Clicking the file-path or status link opens a flow-results
 * document for that row, and clicking an error-path cell reads and shows the stored error.
 * RegressionProperties must be set before the list, because both the rebuild and the click handler
 * use it to turn dataflow paths into result-file paths.
 */
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Persistence;
using System.Xml.Serialization;
using Selmerel.SchedulerUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class DocumentWindowRegressionResults : DocumentWindowBase
	{
		
		private System.Windows.Forms.DataGridViewLinkColumn ColumDataflow;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBaselineErrorPath;
		private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCurrentErrorPath;
		private System.Windows.Forms.DataGridViewLinkColumn ColumnStatus;
		private DataflowRegressionResults[] _DataflowRegressionResultsList;
		private Selmerel.WindowsControls.SelmerelDataGridView selmerelDataGridView1;
		
		public DocumentWindowRegressionResults()
		{
			InitializeComponent();
			selmerelDataGridView1.CellContentClick += new DataGridViewCellEventHandler(SelmerelDataGridView1_CellContentClick);
		}
		public DataflowRegressionResults[] DataflowRegressionResultsList
		{
			get { return _DataflowRegressionResultsList; }
			// Every assignment, even of the same array, clears the grid and fills it again.
			set
			{
				_DataflowRegressionResultsList = value;
				RefreshView();
			}
		}

		[XmlIgnore]
		public RegressionProperties RegressionProperties { get; set; }

		private void SelmerelDataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Clicks on the header row arrive with RowIndex -1, and that row has no Tag entry to
			// read.
			if (e.RowIndex < 0)
				return;

			// Each grid row carries its entry in Tag, so sorting the grid by Status keeps the match.
			var entry = (DataflowRegressionResults)selmerelDataGridView1.Rows[e.RowIndex].Tag;
			if (e.ColumnIndex == ColumnStatus.Index || e.ColumnIndex == ColumDataflow.Index)
			{
				// Both link columns open the same detail view. The new document gets the result
				// file path as its FileName and the row's entry as its data.
				var docRegressionResults = (DocumentWindowFlowRegressionResults)IdeManager.CreateDocument(typeof(DocumentWindowFlowRegressionResults).Name, true);
				docRegressionResults.FileName = RegressionProperties.GetResultFilePath(entry.DataflowFilePath);
				docRegressionResults.DataflowRegressionResults = entry;
				docRegressionResults.Text = string.Format(Localizable.Strings.RegressioinResultsP0, entry.DataflowFilePath);
			}

			if (e.ColumnIndex == ColumnBaselineErrorPath.Index)
			{
				// The cell only shows the path. The error file is read when the cell is clicked,
				// not when the grid is filled.
				var errorInfo = ErrorInfo.Read(entry.BaselineErrorPath);
				InfoBox.ShowError(this, errorInfo);
			}

			if (e.ColumnIndex == ColumnCurrentErrorPath.Index)
			{
				var errorInfo = ErrorInfo.Read(entry.CurrentErrorPath);
				InfoBox.ShowError(this, errorInfo);
			}
		}
		
		private void RefreshView()
		{
			selmerelDataGridView1.Rows.Clear();
			foreach (var item in DataflowRegressionResultsList)
			{
				// Cell values follow the column order: result file path, result type name,
				// baseline error path, then current error path.
				var index = selmerelDataGridView1.Rows.Add(
					RegressionProperties.GetResultFilePath(item.DataflowFilePath),
					item.ResultType.ToString(),
					item.BaselineErrorPath,
					item.CurrentErrorPath
				);
				selmerelDataGridView1.Rows[index].Tag = item;
			}
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.ColumDataflow = new System.Windows.Forms.DataGridViewLinkColumn();
			this.ColumnStatus = new System.Windows.Forms.DataGridViewLinkColumn();
			this.ColumnBaselineErrorPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnCurrentErrorPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// selmerelDataGridView1
			// 
			this.selmerelDataGridView1.AllowUserToResizeRows = false;
			this.selmerelDataGridView1.AllowUserToAddRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.selmerelDataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
			this.selmerelDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.selmerelDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.selmerelDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ColumDataflow,
			this.ColumnStatus,
			this.ColumnBaselineErrorPath,
			this.ColumnCurrentErrorPath});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
			this.selmerelDataGridView1.DisplayDeleteCommand = true;
			this.selmerelDataGridView1.DisplayNullValues = false;
			this.selmerelDataGridView1.DisplayRowNumbers = false;
			this.selmerelDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.selmerelDataGridView1.GridColor = System.Drawing.Color.LightGray;
			this.selmerelDataGridView1.Location = new System.Drawing.Point(0, 0);
			this.selmerelDataGridView1.MRUTag = null;
			this.selmerelDataGridView1.Name = "selmerelDataGridView1";
			this.selmerelDataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.selmerelDataGridView1.RowHeadersWidth = 38;
			this.selmerelDataGridView1.Size = new System.Drawing.Size(937, 739);
			this.selmerelDataGridView1.TabIndex = 0;
			// 
			// ColumDataflow
			// 
			this.ColumDataflow.HeaderText = "File Path";
			this.ColumDataflow.Name = "ColumDataflow";
			this.ColumDataflow.ReadOnly = true;
			this.ColumDataflow.Width = 400;
			// 
			// ColumnStatus
			// 
			this.ColumnStatus.HeaderText = "Status";
			this.ColumnStatus.Name = "ColumnStatus";
			this.ColumnStatus.ReadOnly = true;
			this.ColumnStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.ColumnStatus.Width = 100;
			// 
			// ColumnBaselineErrorPath
			// 
			this.ColumnBaselineErrorPath.HeaderText = "Baseline Error Path";
			this.ColumnBaselineErrorPath.Name = "ColumnBaselineErrorPath";
			this.ColumnBaselineErrorPath.ReadOnly = true;
			this.ColumnBaselineErrorPath.Width = 200;
			// 
			// ColumnCurrentErrorPath
			// 
			this.ColumnCurrentErrorPath.HeaderText = "Current Error Path";
			this.ColumnCurrentErrorPath.Name = "ColumnCurrentErrorPath";
			this.ColumnCurrentErrorPath.ReadOnly = true;
			this.ColumnCurrentErrorPath.Width = 200;
			// 
			// DocumentWindowRegressionResults
			// 
			this.Controls.Add(this.selmerelDataGridView1);
			this.Name = "DocumentWindowRegressionResults";
			this.Size = new System.Drawing.Size(937, 739);
			((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
