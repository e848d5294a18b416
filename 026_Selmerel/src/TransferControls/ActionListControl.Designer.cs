namespace Selmerel.TransferControls
{
	partial class ActionListControl
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle alternatingRowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle columnHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle rowHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBoxActionList = new System.Windows.Forms.GroupBox();
			this.adgvEntities = new Selmerel.WindowsControls.AdvancedDataGridView();
			this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.dataSet = new System.Data.DataSet();
			this.groupBoxActionList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.adgvEntities)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxActionList
			// 
			this.groupBoxActionList.Controls.Add(this.adgvEntities);
			this.groupBoxActionList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxActionList.Location = new System.Drawing.Point(0, 0);
			this.groupBoxActionList.Name = "groupBoxActionList";
			this.groupBoxActionList.Size = new System.Drawing.Size(471, 568);
			this.groupBoxActionList.TabIndex = 0;
			this.groupBoxActionList.TabStop = false;
			this.groupBoxActionList.Text = "Selected Entities";
			// 
			// adgvEntities
			// 
			this.adgvEntities.AllowUserToAddRows = false;
			this.adgvEntities.AllowUserToDeleteRows = false;
			this.adgvEntities.AllowUserToResizeRows = false;
			alternatingRowsStyle.BackColor = System.Drawing.Color.WhiteSmoke;
			this.adgvEntities.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
			this.adgvEntities.AutoGenerateColumns = false;
			this.adgvEntities.BackgroundColor = System.Drawing.SystemColors.Window;
			this.adgvEntities.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			columnHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			columnHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
			columnHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			columnHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			columnHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			columnHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.adgvEntities.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
			this.adgvEntities.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.adgvEntities.DataSource = this.bindingSource;
			this.adgvEntities.DefaultCellBehavior = Selmerel.WindowsControls.AdgvColumnHeaderCellBehavior.SortingFiltering;
			defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
			defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			defaultCellStyle.NullValue = null;
			defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = System.Drawing.Color.White;
			defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.adgvEntities.DefaultCellStyle = defaultCellStyle;
			this.adgvEntities.DefaultDateTimeGrouping = Selmerel.WindowsControls.ADGVFilterMenuDateTimeGrouping.Second;
			this.adgvEntities.DisplayDeleteCommand = true;
			this.adgvEntities.DisplayNullValues = false;
			this.adgvEntities.DisplayRowNumbers = false;
			this.adgvEntities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.adgvEntities.GridColor = System.Drawing.Color.LightGray;
			this.adgvEntities.Location = new System.Drawing.Point(3, 18);
			this.adgvEntities.MRUTag = null;
			this.adgvEntities.Name = "adgvEntities";
			this.adgvEntities.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			rowHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
			rowHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			rowHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			rowHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			rowHeadersStyle.SelectionForeColor = System.Drawing.Color.White;
			rowHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.adgvEntities.RowHeadersDefaultCellStyle = rowHeadersStyle;
			this.adgvEntities.RowHeadersVisible = false;
			this.adgvEntities.RowHeadersWidth = 38;
			this.adgvEntities.RowTemplate.Height = 24;
			this.adgvEntities.ShowCellToolTips = false;
			this.adgvEntities.Size = new System.Drawing.Size(465, 547);
			this.adgvEntities.TabIndex = 0;
			this.adgvEntities.SortStringChanged += new System.EventHandler(this.adgvEntities_SortStringChanged);
			this.adgvEntities.FilterStringChanged += new System.EventHandler(this.adgvEntities_FilterStringChanged);
			this.adgvEntities.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.adgvEntities_CellMouseUp);
			this.adgvEntities.Paint += new System.Windows.Forms.PaintEventHandler(this.adgvEntities_Paint);
			// 
			// bindingSource
			// 
			this.bindingSource.AllowNew = true;
			this.bindingSource.DataSource = this.dataSet;
			this.bindingSource.Position = 0;
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			// 
			// ActionListControl
			// 
			this.Controls.Add(this.groupBoxActionList);
			this.Name = "ActionListControl";
			this.Size = new System.Drawing.Size(471, 568);
			this.groupBoxActionList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.adgvEntities)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox groupBoxActionList;
		private Selmerel.WindowsControls.AdvancedDataGridView adgvEntities;
		private System.Data.DataSet dataSet;
		private System.Windows.Forms.BindingSource bindingSource;
	}
}
