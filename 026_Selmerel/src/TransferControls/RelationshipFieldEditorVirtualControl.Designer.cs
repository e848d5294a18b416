using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    partial class RelationshipFieldEditorVirtualControl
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
            this.dataGridViewRelationshipFields = new SelmerelDataGridView();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.textBoxChildAlias = new System.Windows.Forms.TextBox();
            this.labelChildAlias = new System.Windows.Forms.Label();
            this.comboBoxCardinality = new EnumComboBox();
            this.labelRelationshipType = new System.Windows.Forms.Label();
            this.labelCardinality = new System.Windows.Forms.Label();
            this.comboBoxRelationshipType = new EnumComboBox();
            this.labelRelations = new System.Windows.Forms.Label();
            this.textBoxParentAlias = new System.Windows.Forms.TextBox();
            this.labelParentAlias = new System.Windows.Forms.Label();
            this.labelHeader = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRelationshipFields)).BeginInit();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewRelationshipFields
            // 
            this.dataGridViewRelationshipFields.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewRelationshipFields.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewRelationshipFields.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewRelationshipFields.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewRelationshipFields.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRelationshipFields.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewRelationshipFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRelationshipFields.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewRelationshipFields.DisplayDeleteCommand = true;
            this.dataGridViewRelationshipFields.DisplayNullValues = false;
            this.dataGridViewRelationshipFields.DisplayRowNumbers = false;
            this.dataGridViewRelationshipFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewRelationshipFields.GridColor = System.Drawing.Color.LightGray;
            this.dataGridViewRelationshipFields.Location = new System.Drawing.Point(0, 157);
            this.dataGridViewRelationshipFields.MRUTag = null;
            this.dataGridViewRelationshipFields.Name = "dataGridViewRelationshipFields";
            this.dataGridViewRelationshipFields.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRelationshipFields.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewRelationshipFields.RowHeadersWidth = 38;
            this.dataGridViewRelationshipFields.ShowCellToolTips = false;
            this.dataGridViewRelationshipFields.Size = new System.Drawing.Size(483, 234);
            this.dataGridViewRelationshipFields.TabIndex = 3;
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.SystemColors.Window;
            this.panelHeader.Controls.Add(this.textBoxChildAlias);
            this.panelHeader.Controls.Add(this.labelChildAlias);
            this.panelHeader.Controls.Add(this.comboBoxCardinality);
            this.panelHeader.Controls.Add(this.labelRelationshipType);
            this.panelHeader.Controls.Add(this.labelCardinality);
            this.panelHeader.Controls.Add(this.comboBoxRelationshipType);
            this.panelHeader.Controls.Add(this.labelRelations);
            this.panelHeader.Controls.Add(this.textBoxParentAlias);
            this.panelHeader.Controls.Add(this.labelParentAlias);
            this.panelHeader.Controls.Add(this.labelHeader);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(483, 157);
            this.panelHeader.TabIndex = 2;
            // 
            // textBoxChildAlias
            // 
            this.textBoxChildAlias.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxChildAlias.Location = new System.Drawing.Point(137, 129);
            this.textBoxChildAlias.Name = "textBoxChildAlias";
            this.textBoxChildAlias.Size = new System.Drawing.Size(317, 20);
            this.textBoxChildAlias.TabIndex = 20;
            // 
            // labelChildAlias
            // 
            this.labelChildAlias.BackColor = System.Drawing.SystemColors.Window;
            this.labelChildAlias.Location = new System.Drawing.Point(14, 132);
            this.labelChildAlias.Name = "labelChildAlias";
            this.labelChildAlias.Size = new System.Drawing.Size(117, 17);
            this.labelChildAlias.TabIndex = 19;
            this.labelChildAlias.Text = "Alias:";
            // 
            // comboBoxCardinality
            // 
            this.comboBoxCardinality.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCardinality.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCardinality.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxCardinality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCardinality.FormattingEnabled = true;
            this.comboBoxCardinality.Location = new System.Drawing.Point(137, 73);
            this.comboBoxCardinality.Name = "comboBoxCardinality";
            this.comboBoxCardinality.Size = new System.Drawing.Size(317, 21);
            this.comboBoxCardinality.TabIndex = 17;
            // 
            // labelRelationshipType
            // 
            this.labelRelationshipType.Location = new System.Drawing.Point(14, 46);
            this.labelRelationshipType.Name = "labelRelationshipType";
            this.labelRelationshipType.Size = new System.Drawing.Size(100, 23);
            this.labelRelationshipType.TabIndex = 18;
            this.labelRelationshipType.Text = "Relationship Type:";
            // 
            // labelCardinality
            // 
            this.labelCardinality.AutoEllipsis = true;
            this.labelCardinality.AutoSize = true;
            this.labelCardinality.BackColor = System.Drawing.SystemColors.Window;
            this.labelCardinality.Location = new System.Drawing.Point(14, 76);
            this.labelCardinality.Name = "labelCardinality";
            this.labelCardinality.Size = new System.Drawing.Size(119, 13);
            this.labelCardinality.TabIndex = 16;
            this.labelCardinality.Text = "Relationship Cardinality:";
            // 
            // comboBoxRelationshipType
            // 
            this.comboBoxRelationshipType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxRelationshipType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxRelationshipType.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxRelationshipType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRelationshipType.FormattingEnabled = true;
            this.comboBoxRelationshipType.Location = new System.Drawing.Point(137, 43);
            this.comboBoxRelationshipType.Name = "comboBoxRelationshipType";
            this.comboBoxRelationshipType.Size = new System.Drawing.Size(317, 21);
            this.comboBoxRelationshipType.TabIndex = 9;
            // 
            // labelRelations
            // 
            this.labelRelations.AutoSize = true;
            this.labelRelations.BackColor = System.Drawing.SystemColors.Window;
            this.labelRelations.Location = new System.Drawing.Point(14, 17);
            this.labelRelations.Name = "labelRelations";
            this.labelRelations.Size = new System.Drawing.Size(68, 13);
            this.labelRelations.TabIndex = 3;
            this.labelRelations.Text = "Relationship:";
            // 
            // textBoxParentAlias
            // 
            this.textBoxParentAlias.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxParentAlias.Location = new System.Drawing.Point(137, 103);
            this.textBoxParentAlias.Name = "textBoxParentAlias";
            this.textBoxParentAlias.Size = new System.Drawing.Size(317, 20);
            this.textBoxParentAlias.TabIndex = 2;
            // 
            // labelParentAlias
            // 
            this.labelParentAlias.BackColor = System.Drawing.SystemColors.Window;
            this.labelParentAlias.Location = new System.Drawing.Point(14, 106);
            this.labelParentAlias.Name = "labelParentAlias";
            this.labelParentAlias.Size = new System.Drawing.Size(117, 17);
            this.labelParentAlias.TabIndex = 1;
            this.labelParentAlias.Text = "Alias:";
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.BackColor = System.Drawing.SystemColors.Window;
            this.labelHeader.Location = new System.Drawing.Point(134, 17);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(22, 13);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = ".....";
            // 
            // RelationshipFieldEditorVirtualControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewRelationshipFields);
            this.Controls.Add(this.panelHeader);
            this.Name = "RelationshipFieldEditorVirtualControl";
            this.Size = new System.Drawing.Size(483, 391);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRelationshipFields)).EndInit();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private SelmerelDataGridView dataGridViewRelationshipFields;
        private System.Windows.Forms.Panel panelHeader;
        private EnumComboBox comboBoxRelationshipType;
        private System.Windows.Forms.Label labelRelations;
        private System.Windows.Forms.TextBox textBoxParentAlias;
        private System.Windows.Forms.Label labelParentAlias;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelCardinality;
        private EnumComboBox comboBoxCardinality;
        private System.Windows.Forms.Label labelRelationshipType;
        private System.Windows.Forms.TextBox textBoxChildAlias;
        private System.Windows.Forms.Label labelChildAlias;
    }
}
