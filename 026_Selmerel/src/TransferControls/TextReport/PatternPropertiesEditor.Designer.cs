namespace Selmerel.TransferControls.TextReport
{
    partial class PatternPropertiesEditor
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelApplyTo = new System.Windows.Forms.Label();
            this.numericUpDownApplyToLine = new System.Windows.Forms.NumericUpDown();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.checkBoxIsRegularExpression = new System.Windows.Forms.CheckBox();
            this.numericUpDownPatternLinesCount = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxPattern = new System.Windows.Forms.GroupBox();
            this.checkBoxFloatFields = new System.Windows.Forms.CheckBox();
            this.checkBoxFloatingPattern = new System.Windows.Forms.CheckBox();
            this.groupBoxRegion = new System.Windows.Forms.GroupBox();
            this.buttonMultiCOlumn = new System.Windows.Forms.Button();
            this.checkBoxMultiCOlumn = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApplyToLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPatternLinesCount)).BeginInit();
            this.groupBoxPattern.SuspendLayout();
            this.groupBoxRegion.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelApplyTo
            // 
            this.labelApplyTo.AutoEllipsis = true;
            this.labelApplyTo.BackColor = System.Drawing.SystemColors.Window;
            this.labelApplyTo.Location = new System.Drawing.Point(12, 74);
            this.labelApplyTo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelApplyTo.Name = "labelApplyTo";
            this.labelApplyTo.Size = new System.Drawing.Size(166, 25);
            this.labelApplyTo.TabIndex = 3;
            this.labelApplyTo.Text = "Apply Pattern to Line :";
            // 
            // numericUpDownApplyToLine
            // 
            this.numericUpDownApplyToLine.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownApplyToLine.Location = new System.Drawing.Point(182, 71);
            this.numericUpDownApplyToLine.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.numericUpDownApplyToLine.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numericUpDownApplyToLine.Name = "numericUpDownApplyToLine";
            this.numericUpDownApplyToLine.Size = new System.Drawing.Size(231, 26);
            this.numericUpDownApplyToLine.TabIndex = 4;
            this.numericUpDownApplyToLine.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownApplyToLine.ValueChanged += new System.EventHandler(this.numericUpDownApplyToLine_ValueChanged);
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoEllipsis = true;
            this.checkBoxCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(12, 32);
            this.checkBoxCaseSensitive.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(285, 26);
            this.checkBoxCaseSensitive.TabIndex = 1;
            this.checkBoxCaseSensitive.Text = "Case Sensitive Pattern Match";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = false;
            this.checkBoxCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxCaseSensitive_CheckedChanged);
            // 
            // checkBoxIsRegularExpression
            // 
            this.checkBoxIsRegularExpression.AutoEllipsis = true;
            this.checkBoxIsRegularExpression.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIsRegularExpression.Location = new System.Drawing.Point(12, 123);
            this.checkBoxIsRegularExpression.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxIsRegularExpression.Name = "checkBoxIsRegularExpression";
            this.checkBoxIsRegularExpression.Size = new System.Drawing.Size(369, 26);
            this.checkBoxIsRegularExpression.TabIndex = 2;
            this.checkBoxIsRegularExpression.Text = "Pattern is Regular Expression";
            this.checkBoxIsRegularExpression.UseVisualStyleBackColor = false;
            this.checkBoxIsRegularExpression.CheckedChanged += new System.EventHandler(this.checkBoxIsRegEx_CheckedChanged);
            // 
            // numericUpDownPatternLinesCount
            // 
            this.numericUpDownPatternLinesCount.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownPatternLinesCount.Location = new System.Drawing.Point(186, 28);
            this.numericUpDownPatternLinesCount.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.numericUpDownPatternLinesCount.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownPatternLinesCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownPatternLinesCount.Name = "numericUpDownPatternLinesCount";
            this.numericUpDownPatternLinesCount.ReadOnly = true;
            this.numericUpDownPatternLinesCount.Size = new System.Drawing.Size(226, 26);
            this.numericUpDownPatternLinesCount.TabIndex = 7;
            this.numericUpDownPatternLinesCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownPatternLinesCount.ValueChanged += new System.EventHandler(this.numericUpDownPatternLinesCount_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(9, 32);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 26);
            this.label2.TabIndex = 6;
            this.label2.Text = "Pattern Count :";
            // 
            // groupBoxPattern
            // 
            this.groupBoxPattern.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxPattern.Controls.Add(this.checkBoxFloatFields);
            this.groupBoxPattern.Controls.Add(this.checkBoxFloatingPattern);
            this.groupBoxPattern.Controls.Add(this.checkBoxIsRegularExpression);
            this.groupBoxPattern.Controls.Add(this.labelApplyTo);
            this.groupBoxPattern.Controls.Add(this.numericUpDownApplyToLine);
            this.groupBoxPattern.Controls.Add(this.checkBoxCaseSensitive);
            this.groupBoxPattern.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.groupBoxPattern.Location = new System.Drawing.Point(15, 163);
            this.groupBoxPattern.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxPattern.Name = "groupBoxPattern";
            this.groupBoxPattern.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxPattern.Size = new System.Drawing.Size(429, 237);
            this.groupBoxPattern.TabIndex = 3;
            this.groupBoxPattern.TabStop = false;
            this.groupBoxPattern.Text = "Pattern Properties";
            // 
            // checkBoxFloatFields
            // 
            this.checkBoxFloatFields.AutoEllipsis = true;
            this.checkBoxFloatFields.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxFloatFields.Location = new System.Drawing.Point(12, 192);
            this.checkBoxFloatFields.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxFloatFields.Name = "checkBoxFloatFields";
            this.checkBoxFloatFields.Size = new System.Drawing.Size(160, 26);
            this.checkBoxFloatFields.TabIndex = 5;
            this.checkBoxFloatFields.Text = "Float Fields";
            this.checkBoxFloatFields.UseVisualStyleBackColor = false;
            this.checkBoxFloatFields.CheckedChanged += new System.EventHandler(this.checkBoxFloatFields_CheckedChanged);
            // 
            // checkBoxFloatingPattern
            // 
            this.checkBoxFloatingPattern.AutoEllipsis = true;
            this.checkBoxFloatingPattern.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxFloatingPattern.Location = new System.Drawing.Point(12, 157);
            this.checkBoxFloatingPattern.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxFloatingPattern.Name = "checkBoxFloatingPattern";
            this.checkBoxFloatingPattern.Size = new System.Drawing.Size(200, 26);
            this.checkBoxFloatingPattern.TabIndex = 0;
            this.checkBoxFloatingPattern.Text = "Floating Pattern";
            this.checkBoxFloatingPattern.UseVisualStyleBackColor = false;
            this.checkBoxFloatingPattern.CheckedChanged += new System.EventHandler(this.checkBoxFloatingPattern_CheckedChanged);
            // 
            // groupBoxRegion
            // 
            this.groupBoxRegion.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxRegion.Controls.Add(this.buttonMultiCOlumn);
            this.groupBoxRegion.Controls.Add(this.checkBoxMultiCOlumn);
            this.groupBoxRegion.Controls.Add(this.numericUpDownPatternLinesCount);
            this.groupBoxRegion.Controls.Add(this.label2);
            this.groupBoxRegion.Location = new System.Drawing.Point(15, 18);
            this.groupBoxRegion.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxRegion.Name = "groupBoxRegion";
            this.groupBoxRegion.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxRegion.Size = new System.Drawing.Size(429, 128);
            this.groupBoxRegion.TabIndex = 2;
            this.groupBoxRegion.TabStop = false;
            this.groupBoxRegion.Text = "Region Properties";
            // 
            // buttonMultiCOlumn
            // 
            this.buttonMultiCOlumn.BackColor = System.Drawing.SystemColors.Window;
            this.buttonMultiCOlumn.Location = new System.Drawing.Point(183, 74);
            this.buttonMultiCOlumn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.buttonMultiCOlumn.Name = "buttonMultiCOlumn";
            this.buttonMultiCOlumn.Size = new System.Drawing.Size(36, 35);
            this.buttonMultiCOlumn.TabIndex = 11;
            this.buttonMultiCOlumn.Text = "...";
            this.buttonMultiCOlumn.UseVisualStyleBackColor = false;
            this.buttonMultiCOlumn.Click += new System.EventHandler(this.buttonMultiCOlumn_Click);
            // 
            // checkBoxMultiCOlumn
            // 
            this.checkBoxMultiCOlumn.AutoEllipsis = true;
            this.checkBoxMultiCOlumn.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxMultiCOlumn.Location = new System.Drawing.Point(14, 80);
            this.checkBoxMultiCOlumn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxMultiCOlumn.Name = "checkBoxMultiCOlumn";
            this.checkBoxMultiCOlumn.Size = new System.Drawing.Size(136, 26);
            this.checkBoxMultiCOlumn.TabIndex = 10;
            this.checkBoxMultiCOlumn.Text = "Multi-Column";
            this.checkBoxMultiCOlumn.UseVisualStyleBackColor = false;
            this.checkBoxMultiCOlumn.CheckedChanged += new System.EventHandler(this.checkBoxMultiCOlumn_CheckedChanged);
            // 
            // PatternPropertiesEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxRegion);
            this.Controls.Add(this.groupBoxPattern);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "PatternPropertiesEditor";
            this.Size = new System.Drawing.Size(462, 442);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownApplyToLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPatternLinesCount)).EndInit();
            this.groupBoxPattern.ResumeLayout(false);
            this.groupBoxRegion.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonMultiCOlumn;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.CheckBox checkBoxFloatFields;
        private System.Windows.Forms.CheckBox checkBoxFloatingPattern;
        private System.Windows.Forms.CheckBox checkBoxIsRegularExpression;
        private System.Windows.Forms.CheckBox checkBoxMultiCOlumn;
        private System.Windows.Forms.GroupBox groupBoxPattern;
        private System.Windows.Forms.GroupBox groupBoxRegion;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelApplyTo;
        private System.Windows.Forms.NumericUpDown numericUpDownApplyToLine;
        private System.Windows.Forms.NumericUpDown numericUpDownPatternLinesCount;
    }
}
