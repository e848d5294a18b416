namespace Selmerel.WindowsControls
{
    partial class ApiPaginationPageNumberControl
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
            this.labelStartingPage = new System.Windows.Forms.Label();
            this.labelEndPage = new System.Windows.Forms.Label();
            this.numericUpDownStartPage = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownEndPage = new System.Windows.Forms.NumericUpDown();
            this.labelPageNumberParameter = new System.Windows.Forms.Label();
            this.comboBoxParameter = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndPage)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelStartingPage
            // 
            this.labelStartingPage.AutoSize = true;
            this.labelStartingPage.Location = new System.Drawing.Point(23, 28);
            this.labelStartingPage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartingPage.Name = "labelStartingPage";
            this.labelStartingPage.Size = new System.Drawing.Size(133, 17);
            this.labelStartingPage.TabIndex = 0;
            this.labelStartingPage.Text = "Start Page Number:";
            // 
            // labelEndPage
            // 
            this.labelEndPage.AutoSize = true;
            this.labelEndPage.Location = new System.Drawing.Point(23, 66);
            this.labelEndPage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEndPage.Name = "labelEndPage";
            this.labelEndPage.Size = new System.Drawing.Size(128, 17);
            this.labelEndPage.TabIndex = 1;
            this.labelEndPage.Text = "End Page Number:";
            // 
            // numericUpDownStartPage
            // 
            this.numericUpDownStartPage.Location = new System.Drawing.Point(200, 25);
            this.numericUpDownStartPage.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownStartPage.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownStartPage.Name = "numericUpDownStartPage";
            this.numericUpDownStartPage.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownStartPage.TabIndex = 2;
            this.numericUpDownStartPage.ValueChanged += new System.EventHandler(this.numericUpDownStartPage_ValueChanged);
            this.numericUpDownStartPage.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NumericUpDownStartPage_KeyUp);
            // 
            // numericUpDownEndPage
            // 
            this.numericUpDownEndPage.Location = new System.Drawing.Point(200, 64);
            this.numericUpDownEndPage.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownEndPage.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownEndPage.Name = "numericUpDownEndPage";
            this.numericUpDownEndPage.Size = new System.Drawing.Size(169, 22);
            this.numericUpDownEndPage.TabIndex = 3;
            this.numericUpDownEndPage.ValueChanged += new System.EventHandler(this.numericUpDownEndPage_ValueChanged);
            this.numericUpDownEndPage.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NumericUpDownEndPage_KeyUp);
            // 
            // labelPageNumberParameter
            // 
            this.labelPageNumberParameter.AutoSize = true;
            this.labelPageNumberParameter.Location = new System.Drawing.Point(23, 104);
            this.labelPageNumberParameter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPageNumberParameter.Name = "labelPageNumberParameter";
            this.labelPageNumberParameter.Size = new System.Drawing.Size(169, 17);
            this.labelPageNumberParameter.TabIndex = 4;
            this.labelPageNumberParameter.Text = "Page Number Parameter:";
            // 
            // comboBoxParameter
            // 
            this.comboBoxParameter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParameter.FormattingEnabled = true;
            this.comboBoxParameter.Location = new System.Drawing.Point(200, 101);
            this.comboBoxParameter.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxParameter.Name = "comboBoxParameter";
            this.comboBoxParameter.Size = new System.Drawing.Size(169, 24);
            this.comboBoxParameter.TabIndex = 5;
            this.comboBoxParameter.SelectedIndexChanged += new System.EventHandler(this.comboBoxParameter_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.labelPageNumberParameter);
            this.groupBox1.Controls.Add(this.labelStartingPage);
            this.groupBox1.Controls.Add(this.numericUpDownStartPage);
            this.groupBox1.Controls.Add(this.numericUpDownEndPage);
            this.groupBox1.Controls.Add(this.labelEndPage);
            this.groupBox1.Controls.Add(this.comboBoxParameter);
            this.groupBox1.Location = new System.Drawing.Point(4, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(933, 183);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Pagination Setup";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(200, 138);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(398, 17);
            this.label1.TabIndex = 6;
            this.label1.Text = "*Specify a Page Number parameter in the Parameters screen.";
            // 
            // ApiPaginationPageNumberControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ApiPaginationPageNumberControl";
            this.Size = new System.Drawing.Size(953, 356);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndPage)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelStartingPage;
        private System.Windows.Forms.Label labelEndPage;
        private System.Windows.Forms.NumericUpDown numericUpDownStartPage;
        private System.Windows.Forms.NumericUpDown numericUpDownEndPage;
        private System.Windows.Forms.Label labelPageNumberParameter;
        private System.Windows.Forms.ComboBox comboBoxParameter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
    }
}
