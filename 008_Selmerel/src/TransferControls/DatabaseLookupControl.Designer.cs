using Selmerel.Localization;
namespace Selmerel.TransferControls
{
    partial class DatabaseLookupControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBoxDatabaseLookup = new System.Windows.Forms.GroupBox();
			this.panelWhereClause = new System.Windows.Forms.Panel();
			this.textBoxWhereClause = new System.Windows.Forms.TextBox();
			this.labelWhereClause = new System.Windows.Forms.Label();
			this.tableInfoControl = new Selmerel.WindowsControls.TableInfoControl();
			this.groupBoxDetached = new System.Windows.Forms.GroupBox();
			this.selmerelDataGridView1 = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.InputColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxReturnColumn = new System.Windows.Forms.ComboBox();
			this.labelLookupTable = new System.Windows.Forms.Label();
			this.checkBoxKeepDbConnectionsOpen = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.numericUpDownNumberofConnections = new System.Windows.Forms.NumericUpDown();
			this.groupBoxOtherProperties = new System.Windows.Forms.GroupBox();
			this.groupBoxDatabaseLookup.SuspendLayout();
			this.panelWhereClause.SuspendLayout();
			this.groupBoxDetached.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberofConnections)).BeginInit();
			this.groupBoxOtherProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxDatabaseLookup
			// 
			this.groupBoxDatabaseLookup.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxDatabaseLookup.Controls.Add(this.panelWhereClause);
			this.groupBoxDatabaseLookup.Controls.Add(this.tableInfoControl);
			this.groupBoxDatabaseLookup.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxDatabaseLookup.Location = new System.Drawing.Point(0, 0);
			this.groupBoxDatabaseLookup.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxDatabaseLookup.Name = "groupBoxDatabaseLookup";
			this.groupBoxDatabaseLookup.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxDatabaseLookup.Size = new System.Drawing.Size(1023, 183);
			this.groupBoxDatabaseLookup.TabIndex = 3;
			this.groupBoxDatabaseLookup.TabStop = false;
			this.groupBoxDatabaseLookup.Text = "Define Lookup Table :";
			// 
			// panelWhereClause
			// 
			this.panelWhereClause.BackColor = System.Drawing.SystemColors.Window;
			this.panelWhereClause.Controls.Add(this.textBoxWhereClause);
			this.panelWhereClause.Controls.Add(this.labelWhereClause);
			this.panelWhereClause.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelWhereClause.Location = new System.Drawing.Point(4, 87);
			this.panelWhereClause.Margin = new System.Windows.Forms.Padding(4);
			this.panelWhereClause.Name = "panelWhereClause";
			this.panelWhereClause.Size = new System.Drawing.Size(740, 87);
			this.panelWhereClause.TabIndex = 13;
			// 
			// textBoxWhereClause
			// 
			this.textBoxWhereClause.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxWhereClause.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxWhereClause.Location = new System.Drawing.Point(0, 21);
			this.textBoxWhereClause.Margin = new System.Windows.Forms.Padding(4);
			this.textBoxWhereClause.Multiline = true;
			this.textBoxWhereClause.Name = "textBoxWhereClause";
			this.textBoxWhereClause.Size = new System.Drawing.Size(740, 66);
			this.textBoxWhereClause.TabIndex = 1;
			// 
			// labelWhereClause
			// 
			this.labelWhereClause.BackColor = System.Drawing.SystemColors.Window;
			this.labelWhereClause.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelWhereClause.Location = new System.Drawing.Point(0, 0);
			this.labelWhereClause.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelWhereClause.Name = "labelWhereClause";
			this.labelWhereClause.Size = new System.Drawing.Size(740, 21);
			this.labelWhereClause.TabIndex = 0;
			this.labelWhereClause.Text = "Add any additional <where clause> that you intend to use with the lookup query";
			// 
			// tableInfoControl
			// 
			this.tableInfoControl.AllowSkinning = true;
			this.tableInfoControl.ApplyControlFormatting = false;
			this.tableInfoControl.BackColor = System.Drawing.SystemColors.Window;
			this.tableInfoControl.CreateReplaceTableText = null;
			this.tableInfoControl.CurrentTableName = null;
			this.tableInfoControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableInfoControl.Location = new System.Drawing.Point(4, 19);
			this.tableInfoControl.Margin = new System.Windows.Forms.Padding(5);
			this.tableInfoControl.Name = "tableInfoControl";
			this.tableInfoControl.PickTableText = null;
			this.tableInfoControl.Size = new System.Drawing.Size(1015, 68);
			this.tableInfoControl.TabIndex = 12;
			this.tableInfoControl.TableControlUsage = Selmerel.WindowsControls.TableControlUsage.Source;
			this.tableInfoControl.TableObjectTypes = Selmerel.Core.TableObjectTypes.Table;
			// 
			// groupBoxDetached
			// 
			this.groupBoxDetached.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxDetached.Controls.Add(this.selmerelDataGridView1);
			this.groupBoxDetached.Controls.Add(this.label6);
			this.groupBoxDetached.Controls.Add(this.comboBoxReturnColumn);
			this.groupBoxDetached.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxDetached.Location = new System.Drawing.Point(0, 183);
			this.groupBoxDetached.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBoxDetached.Name = "groupBoxDetached";
			this.groupBoxDetached.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBoxDetached.Size = new System.Drawing.Size(1023, 238);
			this.groupBoxDetached.TabIndex = 5;
			this.groupBoxDetached.TabStop = false;
			this.groupBoxDetached.Text = "Detached Lookup Properties";
			// 
			// selmerelDataGridView1
			// 
			this.selmerelDataGridView1.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.selmerelDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.selmerelDataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
			this.selmerelDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.selmerelDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.selmerelDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.selmerelDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.InputColumn});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.selmerelDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
			this.selmerelDataGridView1.DisplayDeleteCommand = true;
			this.selmerelDataGridView1.DisplayNullValues = false;
			this.selmerelDataGridView1.DisplayRowNumbers = false;
			this.selmerelDataGridView1.GridColor = System.Drawing.Color.LightGray;
			this.selmerelDataGridView1.Location = new System.Drawing.Point(20, 55);
			this.selmerelDataGridView1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.selmerelDataGridView1.MRUTag = null;
			this.selmerelDataGridView1.Name = "selmerelDataGridView1";
			this.selmerelDataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.selmerelDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.selmerelDataGridView1.RowHeadersWidth = 38;
			this.selmerelDataGridView1.RowTemplate.Height = 24;
			this.selmerelDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.selmerelDataGridView1.ShowCellToolTips = false;
			this.selmerelDataGridView1.Size = new System.Drawing.Size(701, 176);
			this.selmerelDataGridView1.TabIndex = 22;
			// 
			// InputColumn
			// 
			this.InputColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.InputColumn.HeaderText = "Input Columns";
			this.InputColumn.Name = "InputColumn";
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(16, 28);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(141, 21);
			this.label6.TabIndex = 20;
			this.label6.Text = "Return Column:";
			// 
			// comboBoxReturnColumn
			// 
			this.comboBoxReturnColumn.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxReturnColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxReturnColumn.FormattingEnabled = true;
			this.comboBoxReturnColumn.Location = new System.Drawing.Point(163, 25);
			this.comboBoxReturnColumn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.comboBoxReturnColumn.Name = "comboBoxReturnColumn";
			this.comboBoxReturnColumn.Size = new System.Drawing.Size(221, 24);
			this.comboBoxReturnColumn.TabIndex = 21;
			this.comboBoxReturnColumn.SelectedIndexChanged += new System.EventHandler(this.comboBoxReturnColumn_SelectedIndexChanged);
			// 
			// labelLookupTable
			// 
			this.labelLookupTable.BackColor = System.Drawing.SystemColors.Window;
			this.labelLookupTable.Location = new System.Drawing.Point(2, 30);
			this.labelLookupTable.Name = "labelLookupTable";
			this.labelLookupTable.Size = new System.Drawing.Size(79, 13);
			this.labelLookupTable.TabIndex = 0;
			this.labelLookupTable.Text = "Lookup Table :";
			// 
			// checkBoxKeepDbConnectionsOpen
			// 
			this.checkBoxKeepDbConnectionsOpen.AutoSize = true;
			this.checkBoxKeepDbConnectionsOpen.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxKeepDbConnectionsOpen.Location = new System.Drawing.Point(15, 30);
			this.checkBoxKeepDbConnectionsOpen.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.checkBoxKeepDbConnectionsOpen.Name = "checkBoxKeepDbConnectionsOpen";
			this.checkBoxKeepDbConnectionsOpen.Size = new System.Drawing.Size(249, 21);
			this.checkBoxKeepDbConnectionsOpen.TabIndex = 22;
			this.checkBoxKeepDbConnectionsOpen.Text = "Keep Database Connections Open";
			this.checkBoxKeepDbConnectionsOpen.UseVisualStyleBackColor = false;
			this.checkBoxKeepDbConnectionsOpen.Visible = false;
			this.checkBoxKeepDbConnectionsOpen.CheckedChanged += new System.EventHandler(this.checkBoxKeepDbConnectionsOpen_CheckedChanged);
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.Location = new System.Drawing.Point(48, 57);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(228, 21);
			this.label7.TabIndex = 23;
			this.label7.Text = "Number of Connections:";
			this.label7.Visible = false;
			// 
			// numericUpDownNumberofConnections
			// 
			this.numericUpDownNumberofConnections.BackColor = System.Drawing.SystemColors.Window;
			this.numericUpDownNumberofConnections.Location = new System.Drawing.Point(282, 55);
			this.numericUpDownNumberofConnections.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.numericUpDownNumberofConnections.Name = "numericUpDownNumberofConnections";
			this.numericUpDownNumberofConnections.Size = new System.Drawing.Size(120, 22);
			this.numericUpDownNumberofConnections.TabIndex = 24;
			this.numericUpDownNumberofConnections.Visible = false;
			this.numericUpDownNumberofConnections.ValueChanged += new System.EventHandler(this.numericUpDownNumberofConnections_ValueChanged);
			// 
			// groupBoxOtherProperties
			// 
			this.groupBoxOtherProperties.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxOtherProperties.Controls.Add(this.numericUpDownNumberofConnections);
			this.groupBoxOtherProperties.Controls.Add(this.label7);
			this.groupBoxOtherProperties.Controls.Add(this.checkBoxKeepDbConnectionsOpen);
			this.groupBoxOtherProperties.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxOtherProperties.Location = new System.Drawing.Point(0, 421);
			this.groupBoxOtherProperties.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBoxOtherProperties.Name = "groupBoxOtherProperties";
			this.groupBoxOtherProperties.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBoxOtherProperties.Size = new System.Drawing.Size(1023, 107);
			this.groupBoxOtherProperties.TabIndex = 4;
			this.groupBoxOtherProperties.TabStop = false;
			this.groupBoxOtherProperties.Text = "Other Properties";
			// 
			// DatabaseLookupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Controls.Add(this.groupBoxOtherProperties);
			this.Controls.Add(this.groupBoxDetached);
			this.Controls.Add(this.groupBoxDatabaseLookup);
			this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.Name = "DatabaseLookupControl";
			this.Size = new System.Drawing.Size(1023, 652);
			this.groupBoxDatabaseLookup.ResumeLayout(false);
			this.panelWhereClause.ResumeLayout(false);
			this.panelWhereClause.PerformLayout();
			this.groupBoxDetached.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.selmerelDataGridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberofConnections)).EndInit();
			this.groupBoxOtherProperties.ResumeLayout(false);
			this.groupBoxOtherProperties.PerformLayout();
			this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.GroupBox groupBoxDatabaseLookup;
        private System.Windows.Forms.Label labelLookupTable;
        private System.Windows.Forms.Label labelWhereClause;
        private System.Windows.Forms.Panel panelWhereClause;
        private Selmerel.WindowsControls.TableInfoControl tableInfoControl;
        private System.Windows.Forms.ComboBox comboBoxReturnColumn;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBoxDetached;
        private WindowsControls.SelmerelDataGridView selmerelDataGridView1;
        private System.Windows.Forms.DataGridViewComboBoxColumn InputColumn;
        private System.Windows.Forms.CheckBox checkBoxKeepDbConnectionsOpen;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numericUpDownNumberofConnections;
        private System.Windows.Forms.GroupBox groupBoxOtherProperties;
        private System.Windows.Forms.TextBox textBoxWhereClause;
    }
}
