namespace Selmerel.WindowsControls
{
    partial class ApiPaginationCursorControl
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
            this.checkBoxCursorReadTillEnd = new System.Windows.Forms.CheckBox();
            this.numericUpDownCursorNoOfPages = new System.Windows.Forms.NumericUpDown();
            this.labelCursorNumberOfPages = new System.Windows.Forms.Label();
            this.groupBoxCursorFieldLocation = new System.Windows.Forms.GroupBox();
            this.radioButtonCursorHeader = new System.Windows.Forms.RadioButton();
            this.radioButtonCursorBody = new System.Windows.Forms.RadioButton();
            this.comboBoxCursorField = new System.Windows.Forms.ComboBox();
            this.labelCursorField = new System.Windows.Forms.Label();
            this.labelPaginationCursorParameter = new System.Windows.Forms.Label();
            this.comboBoxCursorParameter = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCursorNoOfPages)).BeginInit();
            this.groupBoxCursorFieldLocation.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxCursorReadTillEnd
            // 
            this.checkBoxCursorReadTillEnd.AutoSize = true;
            this.checkBoxCursorReadTillEnd.Location = new System.Drawing.Point(200, 140);
            this.checkBoxCursorReadTillEnd.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxCursorReadTillEnd.Name = "checkBoxCursorReadTillEnd";
            this.checkBoxCursorReadTillEnd.Size = new System.Drawing.Size(115, 21);
            this.checkBoxCursorReadTillEnd.TabIndex = 14;
            this.checkBoxCursorReadTillEnd.Text = "Read Till End";
            this.checkBoxCursorReadTillEnd.UseVisualStyleBackColor = true;
            this.checkBoxCursorReadTillEnd.CheckedChanged += new System.EventHandler(this.checkBoxCursorReadTillEnd_CheckedChanged);
            // 
            // numericUpDownCursorNoOfPages
            // 
            this.numericUpDownCursorNoOfPages.Location = new System.Drawing.Point(200, 65);
            this.numericUpDownCursorNoOfPages.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownCursorNoOfPages.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDownCursorNoOfPages.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownCursorNoOfPages.Name = "numericUpDownCursorNoOfPages";
            this.numericUpDownCursorNoOfPages.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownCursorNoOfPages.TabIndex = 13;
            this.numericUpDownCursorNoOfPages.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownCursorNoOfPages.ValueChanged += new System.EventHandler(this.numericUpDownCursorNoOfPages_ValueChanged);
            // 
            // labelCursorNumberOfPages
            // 
            this.labelCursorNumberOfPages.AutoSize = true;
            this.labelCursorNumberOfPages.Location = new System.Drawing.Point(23, 67);
            this.labelCursorNumberOfPages.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCursorNumberOfPages.Name = "labelCursorNumberOfPages";
            this.labelCursorNumberOfPages.Size = new System.Drawing.Size(122, 17);
            this.labelCursorNumberOfPages.TabIndex = 11;
            this.labelCursorNumberOfPages.Text = "Number of Pages:";
            // 
            // groupBoxCursorFieldLocation
            // 
            this.groupBoxCursorFieldLocation.Controls.Add(this.radioButtonCursorHeader);
            this.groupBoxCursorFieldLocation.Controls.Add(this.radioButtonCursorBody);
            this.groupBoxCursorFieldLocation.Location = new System.Drawing.Point(200, 26);
            this.groupBoxCursorFieldLocation.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCursorFieldLocation.Name = "groupBoxCursorFieldLocation";
            this.groupBoxCursorFieldLocation.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCursorFieldLocation.Size = new System.Drawing.Size(169, 55);
            this.groupBoxCursorFieldLocation.TabIndex = 12;
            this.groupBoxCursorFieldLocation.TabStop = false;
            this.groupBoxCursorFieldLocation.Text = "Field Location";
            this.groupBoxCursorFieldLocation.Visible = false;
            // 
            // radioButtonCursorHeader
            // 
            this.radioButtonCursorHeader.AutoSize = true;
            this.radioButtonCursorHeader.Location = new System.Drawing.Point(6, 23);
            this.radioButtonCursorHeader.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonCursorHeader.Name = "radioButtonCursorHeader";
            this.radioButtonCursorHeader.Size = new System.Drawing.Size(76, 21);
            this.radioButtonCursorHeader.TabIndex = 1;
            this.radioButtonCursorHeader.TabStop = true;
            this.radioButtonCursorHeader.Text = "Header";
            this.radioButtonCursorHeader.UseVisualStyleBackColor = true;
            this.radioButtonCursorHeader.Visible = false;
            this.radioButtonCursorHeader.CheckedChanged += new System.EventHandler(this.radioButtonCursorHeader_CheckedChanged);
            // 
            // radioButtonCursorBody
            // 
            this.radioButtonCursorBody.AutoSize = true;
            this.radioButtonCursorBody.Location = new System.Drawing.Point(99, 23);
            this.radioButtonCursorBody.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonCursorBody.Name = "radioButtonCursorBody";
            this.radioButtonCursorBody.Size = new System.Drawing.Size(61, 21);
            this.radioButtonCursorBody.TabIndex = 0;
            this.radioButtonCursorBody.TabStop = true;
            this.radioButtonCursorBody.Text = "Body";
            this.radioButtonCursorBody.UseVisualStyleBackColor = true;
            this.radioButtonCursorBody.Visible = false;
            this.radioButtonCursorBody.CheckedChanged += new System.EventHandler(this.radioButtonCursorBody_CheckedChanged);
            // 
            // comboBoxCursorField
            // 
            this.comboBoxCursorField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCursorField.FormattingEnabled = true;
            this.comboBoxCursorField.Location = new System.Drawing.Point(200, 26);
            this.comboBoxCursorField.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCursorField.Name = "comboBoxCursorField";
            this.comboBoxCursorField.Size = new System.Drawing.Size(537, 24);
            this.comboBoxCursorField.TabIndex = 9;
            this.comboBoxCursorField.SelectedIndexChanged += new System.EventHandler(this.comboBoxCursorField_SelectedIndexChanged);
            this.comboBoxCursorField.TextChanged += new System.EventHandler(this.comboBoxCursorField_TextChanged);
            // 
            // labelCursorField
            // 
            this.labelCursorField.AutoSize = true;
            this.labelCursorField.Location = new System.Drawing.Point(23, 29);
            this.labelCursorField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCursorField.Name = "labelCursorField";
            this.labelCursorField.Size = new System.Drawing.Size(88, 17);
            this.labelCursorField.TabIndex = 8;
            this.labelCursorField.Text = "Cursor Field:";
            // 
            // labelPaginationCursorParameter
            // 
            this.labelPaginationCursorParameter.AutoSize = true;
            this.labelPaginationCursorParameter.Location = new System.Drawing.Point(23, 105);
            this.labelPaginationCursorParameter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPaginationCursorParameter.Name = "labelPaginationCursorParameter";
            this.labelPaginationCursorParameter.Size = new System.Drawing.Size(124, 17);
            this.labelPaginationCursorParameter.TabIndex = 15;
            this.labelPaginationCursorParameter.Text = "Cursor Parameter:";
            // 
            // comboBoxCursorParameter
            // 
            this.comboBoxCursorParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCursorParameter.FormattingEnabled = true;
            this.comboBoxCursorParameter.Location = new System.Drawing.Point(200, 102);
            this.comboBoxCursorParameter.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCursorParameter.Name = "comboBoxCursorParameter";
            this.comboBoxCursorParameter.Size = new System.Drawing.Size(169, 24);
            this.comboBoxCursorParameter.TabIndex = 17;
            this.comboBoxCursorParameter.SelectedIndexChanged += new System.EventHandler(this.comboBoxCursorParameter_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.checkBoxCursorReadTillEnd);
            this.groupBox1.Controls.Add(this.groupBoxCursorFieldLocation);
            this.groupBox1.Controls.Add(this.labelCursorNumberOfPages);
            this.groupBox1.Controls.Add(this.comboBoxCursorField);
            this.groupBox1.Controls.Add(this.numericUpDownCursorNoOfPages);
            this.groupBox1.Controls.Add(this.labelCursorField);
            this.groupBox1.Controls.Add(this.labelPaginationCursorParameter);
            this.groupBox1.Controls.Add(this.comboBoxCursorParameter);
            this.groupBox1.Location = new System.Drawing.Point(4, 2);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(933, 217);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pagination Setup";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(197, 174);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(689, 17);
            this.label1.TabIndex = 18;
            this.label1.Text = "*Specify a Cursor parameter in the Parameters screen and build the response layout to select a Cursor field.";
            // 
            // ApiPaginationCursorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiPaginationCursorControl";
            this.Size = new System.Drawing.Size(953, 356);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCursorNoOfPages)).EndInit();
            this.groupBoxCursorFieldLocation.ResumeLayout(false);
            this.groupBoxCursorFieldLocation.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox checkBoxCursorReadTillEnd;
        private System.Windows.Forms.NumericUpDown numericUpDownCursorNoOfPages;
        private System.Windows.Forms.Label labelCursorNumberOfPages;
        private System.Windows.Forms.GroupBox groupBoxCursorFieldLocation;
        private System.Windows.Forms.RadioButton radioButtonCursorHeader;
        private System.Windows.Forms.RadioButton radioButtonCursorBody;
        private System.Windows.Forms.ComboBox comboBoxCursorField;
        private System.Windows.Forms.Label labelCursorField;
        private System.Windows.Forms.Label labelPaginationCursorParameter;
        private System.Windows.Forms.ComboBox comboBoxCursorParameter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
    }
}
