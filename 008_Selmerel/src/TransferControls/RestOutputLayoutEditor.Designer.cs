namespace Selmerel.TransferControls
{
    partial class RestOutputLayoutEditor
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxIncludeResponseHeaders = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeRawBytes = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeContent = new System.Windows.Forms.CheckBox();
            this.groupBoxLayout.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxSampleText.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelRequestFormat.SuspendLayout();
            this.panelSampleText.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLayout
            // 
            this.groupBoxLayout.Size = new System.Drawing.Size(489, 470);
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxIncludeResponseHeaders);
            this.groupBoxOptions.Controls.Add(this.checkBoxIncludeRawBytes);
            this.groupBoxOptions.Controls.Add(this.checkBoxIncludeContent);
            this.groupBoxOptions.Size = new System.Drawing.Size(785, 83);
            this.groupBoxOptions.Controls.SetChildIndex(this.enumComboBoxOptions, 0);
            this.groupBoxOptions.Controls.SetChildIndex(this.button1, 0);
            this.groupBoxOptions.Controls.SetChildIndex(this.panelRequestFormat, 0);
            this.groupBoxOptions.Controls.SetChildIndex(this.checkBoxIncludeContent, 0);
            this.groupBoxOptions.Controls.SetChildIndex(this.checkBoxIncludeRawBytes, 0);
            this.groupBoxOptions.Controls.SetChildIndex(this.checkBoxIncludeResponseHeaders, 0);
            // 
            // groupBoxSampleText
            // 
            this.groupBoxSampleText.Size = new System.Drawing.Size(296, 470);
            // 
            // panelBottom
            // 
            this.panelBottom.Location = new System.Drawing.Point(0, 151);
            this.panelBottom.Size = new System.Drawing.Size(785, 470);
            // 
            // panelSampleText
            // 
            this.panelSampleText.Size = new System.Drawing.Size(296, 470);
            // 
            // splitter1
            // 
            this.splitter1.Size = new System.Drawing.Size(3, 470);
            // 
            // textBoxSampleXml
            // 
            this.textBoxSampleXml.Size = new System.Drawing.Size(290, 451);
            // 
            // treeView
            // 
            this.treeView.Size = new System.Drawing.Size(483, 451);
            // 
            // xmlSchemaOptions
            // 
            this.xmlSchemaOptions.Size = new System.Drawing.Size(785, 68);
            // 
            // checkBoxIncludeResponseHeaders
            // 
            this.checkBoxIncludeResponseHeaders.AutoSize = true;
            this.checkBoxIncludeResponseHeaders.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIncludeResponseHeaders.Location = new System.Drawing.Point(544, 60);
            this.checkBoxIncludeResponseHeaders.Name = "checkBoxIncludeResponseHeaders";
            this.checkBoxIncludeResponseHeaders.Size = new System.Drawing.Size(155, 17);
            this.checkBoxIncludeResponseHeaders.TabIndex = 28;
            this.checkBoxIncludeResponseHeaders.Text = "Include Response Headers";
            this.checkBoxIncludeResponseHeaders.UseVisualStyleBackColor = false;
            // 
            // checkBoxIncludeRawBytes
            // 
            this.checkBoxIncludeRawBytes.AutoSize = true;
            this.checkBoxIncludeRawBytes.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIncludeRawBytes.Location = new System.Drawing.Point(544, 42);
            this.checkBoxIncludeRawBytes.Name = "checkBoxIncludeRawBytes";
            this.checkBoxIncludeRawBytes.Size = new System.Drawing.Size(140, 17);
            this.checkBoxIncludeRawBytes.TabIndex = 27;
            this.checkBoxIncludeRawBytes.Text = "Include Raw Bytes Field";
            this.checkBoxIncludeRawBytes.UseVisualStyleBackColor = false;
            // 
            // checkBoxIncludeContent
            // 
            this.checkBoxIncludeContent.AutoSize = true;
            this.checkBoxIncludeContent.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIncludeContent.Location = new System.Drawing.Point(544, 24);
            this.checkBoxIncludeContent.Name = "checkBoxIncludeContent";
            this.checkBoxIncludeContent.Size = new System.Drawing.Size(126, 17);
            this.checkBoxIncludeContent.TabIndex = 26;
            this.checkBoxIncludeContent.Text = "Include Content Field";
            this.checkBoxIncludeContent.UseVisualStyleBackColor = false;
            // 
            // RestOutputLayoutEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "RestOutputLayoutEditor";
            this.Size = new System.Drawing.Size(785, 621);
            this.groupBoxLayout.ResumeLayout(false);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxSampleText.ResumeLayout(false);
            this.groupBoxSampleText.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelRequestFormat.ResumeLayout(false);
            this.panelSampleText.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxIncludeResponseHeaders;
        private System.Windows.Forms.CheckBox checkBoxIncludeRawBytes;
        private System.Windows.Forms.CheckBox checkBoxIncludeContent;
    }
}
