namespace Selmerel.TransferControls
{
    partial class TreeNodeQueryEditorControl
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
        private void InitializeComponent() {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.expressionBoxFilter = new Selmerel.WindowsControls.ExpressionBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownLastNItems = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownItemPosition = new System.Windows.Forms.NumericUpDown();
            this.radioButtonReturnItemAtPosition = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownFirstNItems = new System.Windows.Forms.NumericUpDown();
            this.radioButtonReturnAll = new System.Windows.Forms.RadioButton();
            this.radioButtonReturnFirstN = new System.Windows.Forms.RadioButton();
            this.radioButtonReturnLastN = new System.Windows.Forms.RadioButton();
            this.labelFilter = new System.Windows.Forms.Label();
            this.labelSortingKeys = new System.Windows.Forms.Label();
            this.expressionBoxDistinct = new Selmerel.WindowsControls.ExpressionBox();
            this.labelDistinct = new System.Windows.Forms.Label();
            this.panelSortKeys = new System.Windows.Forms.Panel();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.panelFilterExpression = new System.Windows.Forms.Panel();
            this.panelDistinctExpression = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLastNItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownItemPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFirstNItems)).BeginInit();
            this.panelSortKeys.SuspendLayout();
            this.panelFilterExpression.SuspendLayout();
            this.panelDistinctExpression.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.DisplayDeleteCommand = true;
            this.dataGridView.DisplayNullValues = false;
            this.dataGridView.DisplayRowNumbers = false;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dataGridView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView.Location = new System.Drawing.Point(0, 37);
            this.dataGridView.MRUTag = null;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersWidth = 38;
            this.dataGridView.ShowCellToolTips = false;
            this.dataGridView.Size = new System.Drawing.Size(731, 122);
            this.dataGridView.TabIndex = 2;
            // 
            // expressionBoxFilter
            // 
            this.expressionBoxFilter.AllowEmptyExpression = false;
            this.expressionBoxFilter.AllowSkinning = true;
            this.expressionBoxFilter.ApplyControlFormatting = false;
            this.expressionBoxFilter.AutoScroll = true;
            this.expressionBoxFilter.BackColor = System.Drawing.SystemColors.Window;
            this.expressionBoxFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expressionBoxFilter.IncludeAggregateFunctions = false;
            this.expressionBoxFilter.IsBoolean = false;
            this.expressionBoxFilter.Location = new System.Drawing.Point(0, 13);
            this.expressionBoxFilter.Margin = new System.Windows.Forms.Padding(4);
            this.expressionBoxFilter.MultiLine = true;
            this.expressionBoxFilter.Name = "expressionBoxFilter";
            this.expressionBoxFilter.ReturnType = null;
            this.expressionBoxFilter.ShowChildNodes = true;
            this.expressionBoxFilter.Size = new System.Drawing.Size(731, 87);
            this.expressionBoxFilter.TabIndex = 12;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.numericUpDownLastNItems);
            this.groupBox1.Controls.Add(this.numericUpDownItemPosition);
            this.groupBox1.Controls.Add(this.radioButtonReturnItemAtPosition);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.numericUpDownFirstNItems);
            this.groupBox1.Controls.Add(this.radioButtonReturnAll);
            this.groupBox1.Controls.Add(this.radioButtonReturnFirstN);
            this.groupBox1.Controls.Add(this.radioButtonReturnLastN);
            this.groupBox1.Location = new System.Drawing.Point(3, 216);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(731, 139);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Items to return:";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(220, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 18);
            this.label1.TabIndex = 15;
            this.label1.Text = "Items";
            // 
            // numericUpDownLastNItems
            // 
            this.numericUpDownLastNItems.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownLastNItems.Location = new System.Drawing.Point(136, 68);
            this.numericUpDownLastNItems.Name = "numericUpDownLastNItems";
            this.numericUpDownLastNItems.Size = new System.Drawing.Size(79, 20);
            this.numericUpDownLastNItems.TabIndex = 14;
            this.numericUpDownLastNItems.ValueChanged += new System.EventHandler(this.numericUpDownLastNItems_ValueChanged);
            // 
            // numericUpDownItemPosition
            // 
            this.numericUpDownItemPosition.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownItemPosition.Location = new System.Drawing.Point(136, 93);
            this.numericUpDownItemPosition.Name = "numericUpDownItemPosition";
            this.numericUpDownItemPosition.Size = new System.Drawing.Size(79, 20);
            this.numericUpDownItemPosition.TabIndex = 13;
            this.numericUpDownItemPosition.ValueChanged += new System.EventHandler(this.numericUpDownItemPosition_ValueChanged);
            // 
            // radioButtonReturnItemAtPosition
            // 
            this.radioButtonReturnItemAtPosition.AutoEllipsis = true;
            this.radioButtonReturnItemAtPosition.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonReturnItemAtPosition.Location = new System.Drawing.Point(6, 96);
            this.radioButtonReturnItemAtPosition.Name = "radioButtonReturnItemAtPosition";
            this.radioButtonReturnItemAtPosition.Size = new System.Drawing.Size(111, 17);
            this.radioButtonReturnItemAtPosition.TabIndex = 12;
            this.radioButtonReturnItemAtPosition.TabStop = true;
            this.radioButtonReturnItemAtPosition.Text = "Item at Position";
            this.radioButtonReturnItemAtPosition.UseVisualStyleBackColor = false;
            this.radioButtonReturnItemAtPosition.CheckedChanged += new System.EventHandler(this.radioButtonReturnItemAtPosition_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(220, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 16);
            this.label2.TabIndex = 11;
            this.label2.Text = "Items";
            // 
            // numericUpDownFirstNItems
            // 
            this.numericUpDownFirstNItems.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownFirstNItems.Location = new System.Drawing.Point(136, 42);
            this.numericUpDownFirstNItems.Name = "numericUpDownFirstNItems";
            this.numericUpDownFirstNItems.Size = new System.Drawing.Size(79, 20);
            this.numericUpDownFirstNItems.TabIndex = 10;
            this.numericUpDownFirstNItems.ValueChanged += new System.EventHandler(this.numericUpDownFirstNItems_ValueChanged);
            // 
            // radioButtonReturnAll
            // 
            this.radioButtonReturnAll.AutoEllipsis = true;
            this.radioButtonReturnAll.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonReturnAll.Location = new System.Drawing.Point(6, 19);
            this.radioButtonReturnAll.Name = "radioButtonReturnAll";
            this.radioButtonReturnAll.Size = new System.Drawing.Size(111, 20);
            this.radioButtonReturnAll.TabIndex = 8;
            this.radioButtonReturnAll.TabStop = true;
            this.radioButtonReturnAll.Text = "All Items";
            this.radioButtonReturnAll.UseVisualStyleBackColor = false;
            this.radioButtonReturnAll.CheckedChanged += new System.EventHandler(this.radioButtonReturnAll_CheckedChanged);
            // 
            // radioButtonReturnFirstN
            // 
            this.radioButtonReturnFirstN.AutoEllipsis = true;
            this.radioButtonReturnFirstN.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonReturnFirstN.Location = new System.Drawing.Point(6, 45);
            this.radioButtonReturnFirstN.Name = "radioButtonReturnFirstN";
            this.radioButtonReturnFirstN.Size = new System.Drawing.Size(111, 20);
            this.radioButtonReturnFirstN.TabIndex = 9;
            this.radioButtonReturnFirstN.TabStop = true;
            this.radioButtonReturnFirstN.Text = "First";
            this.radioButtonReturnFirstN.UseVisualStyleBackColor = false;
            this.radioButtonReturnFirstN.CheckedChanged += new System.EventHandler(this.radioButtonReturnFirstN_CheckedChanged);
            // 
            // radioButtonReturnLastN
            // 
            this.radioButtonReturnLastN.AutoEllipsis = true;
            this.radioButtonReturnLastN.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonReturnLastN.Location = new System.Drawing.Point(6, 71);
            this.radioButtonReturnLastN.Name = "radioButtonReturnLastN";
            this.radioButtonReturnLastN.Size = new System.Drawing.Size(111, 19);
            this.radioButtonReturnLastN.TabIndex = 9;
            this.radioButtonReturnLastN.TabStop = true;
            this.radioButtonReturnLastN.Text = "Last";
            this.radioButtonReturnLastN.UseVisualStyleBackColor = false;
            this.radioButtonReturnLastN.CheckedChanged += new System.EventHandler(this.radioButtonReturnFirstN_CheckedChanged);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.BackColor = System.Drawing.SystemColors.Window;
            this.labelFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelFilter.Location = new System.Drawing.Point(0, 0);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(89, 13);
            this.labelFilter.TabIndex = 5;
            this.labelFilter.Text = "Filter Expression :";
            // 
            // labelSortingKeys
            // 
            this.labelSortingKeys.AutoEllipsis = true;
            this.labelSortingKeys.BackColor = System.Drawing.SystemColors.Window;
            this.labelSortingKeys.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSortingKeys.Location = new System.Drawing.Point(0, 0);
            this.labelSortingKeys.Name = "labelSortingKeys";
            this.labelSortingKeys.Size = new System.Drawing.Size(731, 13);
            this.labelSortingKeys.TabIndex = 4;
            this.labelSortingKeys.Text = "Sort By (Pick Keys for Sorting):";
            // 
            // expressionBoxDistinct
            // 
            this.expressionBoxDistinct.AllowEmptyExpression = false;
            this.expressionBoxDistinct.AllowSkinning = true;
            this.expressionBoxDistinct.ApplyControlFormatting = false;
            this.expressionBoxDistinct.AutoScroll = true;
            this.expressionBoxDistinct.BackColor = System.Drawing.SystemColors.Window;
            this.expressionBoxDistinct.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expressionBoxDistinct.IncludeAggregateFunctions = false;
            this.expressionBoxDistinct.IsBoolean = false;
            this.expressionBoxDistinct.Location = new System.Drawing.Point(0, 13);
            this.expressionBoxDistinct.Margin = new System.Windows.Forms.Padding(4);
            this.expressionBoxDistinct.MultiLine = true;
            this.expressionBoxDistinct.Name = "expressionBoxDistinct";
            this.expressionBoxDistinct.ReturnType = null;
            this.expressionBoxDistinct.ShowChildNodes = true;
            this.expressionBoxDistinct.Size = new System.Drawing.Size(731, 87);
            this.expressionBoxDistinct.TabIndex = 14;
            // 
            // labelDistinct
            // 
            this.labelDistinct.AutoSize = true;
            this.labelDistinct.BackColor = System.Drawing.SystemColors.Window;
            this.labelDistinct.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelDistinct.Location = new System.Drawing.Point(0, 0);
            this.labelDistinct.Name = "labelDistinct";
            this.labelDistinct.Size = new System.Drawing.Size(102, 13);
            this.labelDistinct.TabIndex = 13;
            this.labelDistinct.Text = "Distinct Expression :";
            // 
            // panelSortKeys
            // 
            this.panelSortKeys.BackColor = System.Drawing.SystemColors.Window;
            this.panelSortKeys.Controls.Add(this.dataGridView);
            this.panelSortKeys.Controls.Add(this.checkBoxCaseSensitive);
            this.panelSortKeys.Controls.Add(this.labelSortingKeys);
            this.panelSortKeys.Location = new System.Drawing.Point(3, 361);
            this.panelSortKeys.Name = "panelSortKeys";
            this.panelSortKeys.Size = new System.Drawing.Size(731, 159);
            this.panelSortKeys.TabIndex = 15;
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoEllipsis = true;
            this.checkBoxCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(3, 18);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(128, 20);
            this.checkBoxCaseSensitive.TabIndex = 5;
            this.checkBoxCaseSensitive.Text = "Case Sensitive";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = false;
            this.checkBoxCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxCaseSensitive_CheckedChanged);
            // 
            // panelFilterExpression
            // 
            this.panelFilterExpression.BackColor = System.Drawing.SystemColors.Window;
            this.panelFilterExpression.Controls.Add(this.expressionBoxFilter);
            this.panelFilterExpression.Controls.Add(this.labelFilter);
            this.panelFilterExpression.Location = new System.Drawing.Point(3, 3);
            this.panelFilterExpression.Name = "panelFilterExpression";
            this.panelFilterExpression.Size = new System.Drawing.Size(731, 100);
            this.panelFilterExpression.TabIndex = 16;
            // 
            // panelDistinctExpression
            // 
            this.panelDistinctExpression.BackColor = System.Drawing.SystemColors.Window;
            this.panelDistinctExpression.Controls.Add(this.expressionBoxDistinct);
            this.panelDistinctExpression.Controls.Add(this.labelDistinct);
            this.panelDistinctExpression.Location = new System.Drawing.Point(3, 109);
            this.panelDistinctExpression.Name = "panelDistinctExpression";
            this.panelDistinctExpression.Size = new System.Drawing.Size(731, 100);
            this.panelDistinctExpression.TabIndex = 17;
            // 
            // TreeNodeQueryEditorControl
            // 
            this.AllowSkinning = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelSortKeys);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panelDistinctExpression);
            this.Controls.Add(this.panelFilterExpression);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "TreeNodeQueryEditorControl";
            this.Size = new System.Drawing.Size(738, 528);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLastNItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownItemPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFirstNItems)).EndInit();
            this.panelSortKeys.ResumeLayout(false);
            this.panelFilterExpression.ResumeLayout(false);
            this.panelFilterExpression.PerformLayout();
            this.panelDistinctExpression.ResumeLayout(false);
            this.panelDistinctExpression.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private Selmerel.WindowsControls.SelmerelDataGridView dataGridView;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownFirstNItems;
        private System.Windows.Forms.RadioButton radioButtonReturnAll;
        private System.Windows.Forms.RadioButton radioButtonReturnFirstN;
        private System.Windows.Forms.RadioButton radioButtonReturnLastN;

        #region Field Descriptions

        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.Label labelSortingKeys;
        protected Selmerel.WindowsControls.ExpressionBox expressionBoxFilter;
        #endregion

        private System.Windows.Forms.Label labelDistinct;
        protected Selmerel.WindowsControls.ExpressionBox expressionBoxDistinct;
        private System.Windows.Forms.Panel panelSortKeys;
        private System.Windows.Forms.Panel panelFilterExpression;
        private System.Windows.Forms.Panel panelDistinctExpression;
        private System.Windows.Forms.NumericUpDown numericUpDownItemPosition;
        private System.Windows.Forms.RadioButton radioButtonReturnItemAtPosition;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDownLastNItems;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
    }
}
