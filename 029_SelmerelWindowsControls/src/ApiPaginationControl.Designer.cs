namespace Selmerel.WindowsControls
{
    partial class ApiPaginationControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelPaginationPattern = new System.Windows.Forms.Label();
            this.panelPaginationControl = new System.Windows.Forms.Panel();
            this.enumComboBoxPaginationType = new EnumComboBox();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.panelPaginationControl);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(960, 456);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.enumComboBoxPaginationType);
            this.groupBox1.Controls.Add(this.labelPaginationPattern);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(933, 65);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Pagination Type";
            // 
            // labelPaginationPattern
            // 
            this.labelPaginationPattern.AutoSize = true;
            this.labelPaginationPattern.Location = new System.Drawing.Point(23, 28);
            this.labelPaginationPattern.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPaginationPattern.Name = "labelPaginationPattern";
            this.labelPaginationPattern.Size = new System.Drawing.Size(129, 17);
            this.labelPaginationPattern.TabIndex = 1;
            this.labelPaginationPattern.Text = "Pagination Pattern:";
            // 
            // panelPaginationControl
            // 
            this.panelPaginationControl.Location = new System.Drawing.Point(4, 80);
            this.panelPaginationControl.Margin = new System.Windows.Forms.Padding(4);
            this.panelPaginationControl.Name = "panelPaginationControl";
            this.panelPaginationControl.Size = new System.Drawing.Size(953, 356);
            this.panelPaginationControl.TabIndex = 2;
            // 
            // enumComboBoxPaginationType
            // 
            this.enumComboBoxPaginationType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxPaginationType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxPaginationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxPaginationType.FormattingEnabled = true;
            this.enumComboBoxPaginationType.Location = new System.Drawing.Point(200, 26);
            this.enumComboBoxPaginationType.Margin = new System.Windows.Forms.Padding(4);
            this.enumComboBoxPaginationType.Name = "enumComboBoxPaginationType";
            this.enumComboBoxPaginationType.Size = new System.Drawing.Size(169, 24);
            this.enumComboBoxPaginationType.TabIndex = 0;
            this.enumComboBoxPaginationType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxPaginationType_SelectedIndexChanged);
            // 
            // ApiPaginationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(654, 100);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiPaginationControl";
            this.Size = new System.Drawing.Size(960, 456);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private EnumComboBox enumComboBoxPaginationType;
        private System.Windows.Forms.Label labelPaginationPattern;
        private System.Windows.Forms.Panel panelPaginationControl;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
