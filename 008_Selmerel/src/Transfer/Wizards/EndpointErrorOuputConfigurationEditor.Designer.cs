namespace Selmerel.Transfer.Wizards
{
    public partial class EndpointErrorOuputConfigurationEditor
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseBodyText = new System.Windows.Forms.CheckBox();
            this.enumComboBox1 = new Selmerel.WindowsControls.EnumComboBox();
            this.labelHttpStatusCode = new System.Windows.Forms.Label();
            this.checkBoxUseDefaultLayout = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxUseDefaultLayout);
            this.groupBox1.Controls.Add(this.checkBoxUseBodyText);
            this.groupBox1.Controls.Add(this.enumComboBox1);
            this.groupBox1.Controls.Add(this.labelHttpStatusCode);
            this.groupBox1.Location = new System.Drawing.Point(2, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(569, 98);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Error configuration";
            // 
            // checkBoxUseBodyText
            // 
            this.checkBoxUseBodyText.AutoSize = true;
            this.checkBoxUseBodyText.Location = new System.Drawing.Point(9, 28);
            this.checkBoxUseBodyText.Name = "checkBoxUseBodyText";
            this.checkBoxUseBodyText.Size = new System.Drawing.Size(96, 17);
            this.checkBoxUseBodyText.TabIndex = 2;
            this.checkBoxUseBodyText.Text = "Use Body Text";
            this.checkBoxUseBodyText.UseVisualStyleBackColor = true;
            this.checkBoxUseBodyText.CheckedChanged += new System.EventHandler(this.checkBoxUseBodyText_CheckedChanged);
            // 
            // enumComboBox1
            // 
            this.enumComboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBox1.FormattingEnabled = true;
            this.enumComboBox1.Location = new System.Drawing.Point(110, 54);
            this.enumComboBox1.Name = "enumComboBox1";
            this.enumComboBox1.Size = new System.Drawing.Size(364, 21);
            this.enumComboBox1.TabIndex = 1;
            this.enumComboBox1.SelectedValueChanged += new System.EventHandler(this.enumComboBox1_SelectedValueChanged);
            // 
            // labelHttpStatusCode
            // 
            this.labelHttpStatusCode.AutoSize = true;
            this.labelHttpStatusCode.Location = new System.Drawing.Point(7, 56);
            this.labelHttpStatusCode.Name = "labelHttpStatusCode";
            this.labelHttpStatusCode.Size = new System.Drawing.Size(100, 13);
            this.labelHttpStatusCode.TabIndex = 0;
            this.labelHttpStatusCode.Text = "HTTP Status Code:";
            // 
            // checkBoxUseDefaultLayout
            // 
            this.checkBoxUseDefaultLayout.AutoSize = true;
            this.checkBoxUseDefaultLayout.Location = new System.Drawing.Point(138, 28);
            this.checkBoxUseDefaultLayout.Name = "checkBoxUseDefautlLayout";
            this.checkBoxUseDefaultLayout.Size = new System.Drawing.Size(117, 17);
            this.checkBoxUseDefaultLayout.TabIndex = 3;
            this.checkBoxUseDefaultLayout.Text = "Use Default Layout";
            this.checkBoxUseDefaultLayout.UseVisualStyleBackColor = true;
            this.checkBoxUseDefaultLayout.CheckedChanged += new System.EventHandler(this.checkBoxUseDefautlLayout_CheckedChanged);
            // 
            // EndpointErrorOuputConfigurationEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EndpointErrorOuputConfigurationEditor";
            this.Size = new System.Drawing.Size(575, 280);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelHttpStatusCode;
        private WindowsControls.EnumComboBox enumComboBox1;
        private System.Windows.Forms.CheckBox checkBoxUseBodyText;
        private System.Windows.Forms.CheckBox checkBoxUseDefaultLayout;
    }
}
