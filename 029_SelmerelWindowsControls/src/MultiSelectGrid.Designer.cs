using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    partial class MultiSelectGrid
    {
        private IContainer components = null;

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
            var dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            var dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBoxTables = new System.Windows.Forms.GroupBox();
            this.panelTree = new System.Windows.Forms.Panel();
            this.lblEmptyGrid = new System.Windows.Forms.Label();
            this.gridEntities = new Selmerel.WindowsControls.AdvancedDataGridView();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataSet = new System.Data.DataSet();
            this.panelTop = new System.Windows.Forms.Panel();
            this.searchTextBox = new Selmerel.WindowsControls.SearchTextBox();
            this.groupBoxTables.SuspendLayout();
            this.panelTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEntities)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTables
            // 
            this.groupBoxTables.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxTables.Controls.Add(this.panelTree);
            this.groupBoxTables.Controls.Add(this.panelTop);
            this.groupBoxTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxTables.Location = new System.Drawing.Point(0, 0);
            this.groupBoxTables.Name = "groupBoxTables";
            this.groupBoxTables.Size = new System.Drawing.Size(408, 347);
            this.groupBoxTables.TabIndex = 7;
            this.groupBoxTables.TabStop = false;
            this.groupBoxTables.Text = "Entities";
            // 
            // panelTree
            // 
            this.panelTree.BackColor = System.Drawing.SystemColors.Window;
            this.panelTree.Controls.Add(this.lblEmptyGrid);
            this.panelTree.Controls.Add(this.gridEntities);
            this.panelTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTree.Location = new System.Drawing.Point(3, 37);
            this.panelTree.Name = "panelTree";
            this.panelTree.Size = new System.Drawing.Size(402, 307);
            this.panelTree.TabIndex = 13;
            // 
            // lblEmptyGrid
            // 
            this.lblEmptyGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblEmptyGrid.ForeColor = System.Drawing.Color.Gray;
            this.lblEmptyGrid.Location = new System.Drawing.Point(0, 0);
            this.lblEmptyGrid.Name = "lblEmptyGrid";
            this.lblEmptyGrid.Size = new System.Drawing.Size(402, 18);
            this.lblEmptyGrid.TabIndex = 1;
            this.lblEmptyGrid.Text = "No record found.";
            this.lblEmptyGrid.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gridEntities
            // 
            this.gridEntities.AllowUserToAddRows = false;
            this.gridEntities.AllowUserToDeleteRows = false;
            this.gridEntities.AllowUserToResizeRows = false;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gridEntities.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle7;
            this.gridEntities.AutoGenerateColumns = false;
            this.gridEntities.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridEntities.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridEntities.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridEntities.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.gridEntities.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridEntities.DataSource = this.bindingSource;
            this.gridEntities.DefaultCellBehavior = Selmerel.WindowsControls.AdgvColumnHeaderCellBehavior.DropDownList;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle9.NullValue = null;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridEntities.DefaultCellStyle = dataGridViewCellStyle9;
            this.gridEntities.DefaultDateTimeGrouping = ((ADGVFilterMenuDateTimeGrouping)(((((((ADGVFilterMenuDateTimeGrouping.ByYear
            | ADGVFilterMenuDateTimeGrouping.ByQuarter)
            | ADGVFilterMenuDateTimeGrouping.ByMonth)
            | ADGVFilterMenuDateTimeGrouping.ByWeek)
            | ADGVFilterMenuDateTimeGrouping.ByDay)
            | ADGVFilterMenuDateTimeGrouping.ByHour))));
            this.gridEntities.DisplayDeleteCommand = true;
            this.gridEntities.DisplayNullValues = false;
            this.gridEntities.DisplayRowNumbers = false;
            this.gridEntities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEntities.GridColor = System.Drawing.Color.LightGray;
            this.gridEntities.Location = new System.Drawing.Point(0, 0);
            this.gridEntities.MRUTag = null;
            this.gridEntities.Name = "gridEntities";
            this.gridEntities.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridEntities.RowHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.gridEntities.RowHeadersVisible = false;
            this.gridEntities.RowHeadersWidth = 38;
            this.gridEntities.RowTemplate.Height = 24;
            this.gridEntities.ShowCellToolTips = false;
            this.gridEntities.Size = new System.Drawing.Size(402, 307);
            this.gridEntities.TabIndex = 0;
            this.gridEntities.SortStringChanged += new System.EventHandler(this.GridEntities_SortStringChanged);
            this.gridEntities.FilterStringChanged += new System.EventHandler(this.GridEntities_FilterStringChanged);
            this.gridEntities.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridEntities_CellMouseUp);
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
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.SystemColors.Window;
            this.panelTop.Controls.Add(this.searchTextBox);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(3, 16);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(402, 21);
            this.panelTop.TabIndex = 6;
            // 
            // searchTextBox
            // 
            this.searchTextBox.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.searchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.searchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.searchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.searchTextBox.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.searchTextBox.IncreaseHeight = true;
            this.searchTextBox.Location = new System.Drawing.Point(0, 0);
            this.searchTextBox.MinimumSize = new System.Drawing.Size(100, 35);
            this.searchTextBox.MinimumWaitAfterLastKeystroke = 500;
            this.searchTextBox.Name = "searchTextBox";
            this.searchTextBox.Size = new System.Drawing.Size(402, 13);
            this.searchTextBox.TabIndex = 15;
            this.searchTextBox.TimerInterval = 200;
            // 
            // MultiSelectGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTables);
            this.Name = "MultiSelectGrid";
            this.Size = new System.Drawing.Size(408, 347);
            this.groupBoxTables.ResumeLayout(false);
            this.panelTree.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEntities)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
        }

        private GroupBox groupBoxTables;
        private Panel panelTree;
        private Panel panelTop;
        private AdvancedDataGridView gridEntities;
        private System.Data.DataSet dataSet;
        private System.Windows.Forms.BindingSource bindingSource;
        private SearchTextBox searchTextBox;
        private Label lblEmptyGrid;
    }
}
