namespace Selmerel.WindowsControls
{
    partial class ApiPaginationNextUrlControl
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
            this.groupBoxFieldLocation = new System.Windows.Forms.GroupBox();
            this.radioButtonNextUrlBody = new System.Windows.Forms.RadioButton();
            this.radioButtonNextUrlHeader = new System.Windows.Forms.RadioButton();
            this.checkBoxReadTillEnd = new System.Windows.Forms.CheckBox();
            this.numericUpDownPages = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxNextUrlField = new System.Windows.Forms.ComboBox();
            this.labelNextUrlField = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxFieldLocation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPages)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxFieldLocation
            // 
            this.groupBoxFieldLocation.Controls.Add(this.radioButtonNextUrlBody);
            this.groupBoxFieldLocation.Controls.Add(this.radioButtonNextUrlHeader);
            this.groupBoxFieldLocation.Location = new System.Drawing.Point(200, 26);
            this.groupBoxFieldLocation.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxFieldLocation.Name = "groupBoxFieldLocation";
            this.groupBoxFieldLocation.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxFieldLocation.Size = new System.Drawing.Size(169, 55);
            this.groupBoxFieldLocation.TabIndex = 16;
            this.groupBoxFieldLocation.TabStop = false;
            this.groupBoxFieldLocation.Text = "Field Location";
            this.groupBoxFieldLocation.Visible = false;
            // 
            // radioButtonNextUrlBody
            // 
            this.radioButtonNextUrlBody.AutoSize = true;
            this.radioButtonNextUrlBody.Location = new System.Drawing.Point(99, 23);
            this.radioButtonNextUrlBody.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonNextUrlBody.Name = "radioButtonNextUrlBody";
            this.radioButtonNextUrlBody.Size = new System.Drawing.Size(61, 21);
            this.radioButtonNextUrlBody.TabIndex = 8;
            this.radioButtonNextUrlBody.TabStop = true;
            this.radioButtonNextUrlBody.Text = "Body";
            this.radioButtonNextUrlBody.UseVisualStyleBackColor = true;
            this.radioButtonNextUrlBody.Visible = false;
            this.radioButtonNextUrlBody.CheckedChanged += new System.EventHandler(this.radioButtonNextUrlBody_CheckedChanged);
            // 
            // radioButtonNextUrlHeader
            // 
            this.radioButtonNextUrlHeader.AutoSize = true;
            this.radioButtonNextUrlHeader.Location = new System.Drawing.Point(6, 23);
            this.radioButtonNextUrlHeader.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonNextUrlHeader.Name = "radioButtonNextUrlHeader";
            this.radioButtonNextUrlHeader.Size = new System.Drawing.Size(76, 21);
            this.radioButtonNextUrlHeader.TabIndex = 9;
            this.radioButtonNextUrlHeader.TabStop = true;
            this.radioButtonNextUrlHeader.Text = "Header";
            this.radioButtonNextUrlHeader.UseVisualStyleBackColor = true;
            this.radioButtonNextUrlHeader.Visible = false;
            this.radioButtonNextUrlHeader.CheckedChanged += new System.EventHandler(this.radioButtonNextUrlHeader_CheckedChanged);
            // 
            // checkBoxReadTillEnd
            // 
            this.checkBoxReadTillEnd.AutoSize = true;
            this.checkBoxReadTillEnd.Location = new System.Drawing.Point(200, 98);
            this.checkBoxReadTillEnd.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxReadTillEnd.Name = "checkBoxReadTillEnd";
            this.checkBoxReadTillEnd.Size = new System.Drawing.Size(115, 21);
            this.checkBoxReadTillEnd.TabIndex = 15;
            this.checkBoxReadTillEnd.Text = "Read Till End";
            this.checkBoxReadTillEnd.UseVisualStyleBackColor = true;
            this.checkBoxReadTillEnd.CheckedChanged += new System.EventHandler(this.checkBoxReadTillEnd_CheckedChanged);
            // 
            // numericUpDownPages
            // 
            this.numericUpDownPages.Location = new System.Drawing.Point(200, 65);
            this.numericUpDownPages.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownPages.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownPages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPages.Name = "numericUpDownPages";
            this.numericUpDownPages.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownPages.TabIndex = 14;
            this.numericUpDownPages.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPages.ValueChanged += new System.EventHandler(this.numericUpDownPages_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 67);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 17);
            this.label2.TabIndex = 13;
            this.label2.Text = "Number of Pages:";
            // 
            // comboBoxNextUrlField
            // 
            this.comboBoxNextUrlField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNextUrlField.FormattingEnabled = true;
            this.comboBoxNextUrlField.Location = new System.Drawing.Point(200, 26);
            this.comboBoxNextUrlField.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxNextUrlField.Name = "comboBoxNextUrlField";
            this.comboBoxNextUrlField.Size = new System.Drawing.Size(531, 24);
            this.comboBoxNextUrlField.TabIndex = 12;
            this.comboBoxNextUrlField.SelectedIndexChanged += new System.EventHandler(this.comboBoxNextUrlField_SelectedIndexChanged);
            this.comboBoxNextUrlField.TextChanged += new System.EventHandler(this.comboBoxNextUrlField_TextChanged);
            // 
            // labelNextUrlField
            // 
            this.labelNextUrlField.AutoSize = true;
            this.labelNextUrlField.Location = new System.Drawing.Point(23, 29);
            this.labelNextUrlField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelNextUrlField.Name = "labelNextUrlField";
            this.labelNextUrlField.Size = new System.Drawing.Size(106, 17);
            this.labelNextUrlField.TabIndex = 11;
            this.labelNextUrlField.Text = "Next URL Field:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.checkBoxReadTillEnd);
            this.groupBox1.Controls.Add(this.groupBoxFieldLocation);
            this.groupBox1.Controls.Add(this.numericUpDownPages);
            this.groupBox1.Controls.Add(this.labelNextUrlField);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.comboBoxNextUrlField);
            this.groupBox1.Location = new System.Drawing.Point(4, 2);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(933, 176);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pagination Setup";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(197, 136);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(340, 17);
            this.label1.TabIndex = 17;
            this.label1.Text = "*Build the response layout to select a Next URL field.";
            // 
            // ApiPaginationNextUrlControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiPaginationNextUrlControl";
            this.Size = new System.Drawing.Size(953, 356);
            this.groupBoxFieldLocation.ResumeLayout(false);
            this.groupBoxFieldLocation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPages)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxFieldLocation;
        private System.Windows.Forms.RadioButton radioButtonNextUrlBody;
        private System.Windows.Forms.RadioButton radioButtonNextUrlHeader;
        private System.Windows.Forms.CheckBox checkBoxReadTillEnd;
        private System.Windows.Forms.NumericUpDown numericUpDownPages;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxNextUrlField;
        private System.Windows.Forms.Label labelNextUrlField;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
    }
}
