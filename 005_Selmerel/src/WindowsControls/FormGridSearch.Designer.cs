namespace Selmerel.WindowsControls
{
    partial class FormGridSearch
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox collapsibleGroupBoxFindOptions;
        private BitmapButton bitmapButtonFindNext;
        private BitmapButton bitmapButtonClose;
        private System.Windows.Forms.CheckBox checkBoxUse;
        private System.Windows.Forms.CheckBox checkBoxSearchUp;
        private System.Windows.Forms.CheckBox checkBoxMatchWholeWord;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.Label labelFind;
        private System.Windows.Forms.TextBox textBox1;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.collapsibleGroupBoxFindOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxUse = new System.Windows.Forms.CheckBox();
            this.checkBoxSearchUp = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchWholeWord = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.bitmapButtonFindNext = new Selmerel.WindowsControls.BitmapButton();
            this.bitmapButtonClose = new Selmerel.WindowsControls.BitmapButton();
            this.labelFind = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.collapsibleGroupBoxFindOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // collapsibleGroupBoxFindOptions
            // 
            this.collapsibleGroupBoxFindOptions.Controls.Add(this.checkBoxUse);
            this.collapsibleGroupBoxFindOptions.Controls.Add(this.checkBoxSearchUp);
            this.collapsibleGroupBoxFindOptions.Controls.Add(this.checkBoxMatchWholeWord);
            this.collapsibleGroupBoxFindOptions.Controls.Add(this.checkBoxMatchCase);
            this.collapsibleGroupBoxFindOptions.Location = new System.Drawing.Point(7, 50);
            this.collapsibleGroupBoxFindOptions.Name = "collapsibleGroupBoxFindOptions";
            this.collapsibleGroupBoxFindOptions.Size = new System.Drawing.Size(265, 139);
            this.collapsibleGroupBoxFindOptions.TabIndex = 0;
            this.collapsibleGroupBoxFindOptions.TabStop = false;
            this.collapsibleGroupBoxFindOptions.Text = "Find Options";
            // 
            // checkBoxUse
            // 
            this.checkBoxUse.AutoSize = true;
            this.checkBoxUse.Location = new System.Drawing.Point(20, 96);
            this.checkBoxUse.Name = "checkBoxUse";
            this.checkBoxUse.Size = new System.Drawing.Size(133, 17);
            this.checkBoxUse.TabIndex = 4;
            this.checkBoxUse.Text = "Use regular expression";
            this.checkBoxUse.UseVisualStyleBackColor = true;
            // 
            // checkBoxSearchUp
            // 
            this.checkBoxSearchUp.AutoSize = true;
            this.checkBoxSearchUp.Location = new System.Drawing.Point(20, 72);
            this.checkBoxSearchUp.Name = "checkBoxSearchUp";
            this.checkBoxSearchUp.Size = new System.Drawing.Size(75, 17);
            this.checkBoxSearchUp.TabIndex = 2;
            this.checkBoxSearchUp.Text = "Search up";
            this.checkBoxSearchUp.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchWholeWord
            // 
            this.checkBoxMatchWholeWord.AutoSize = true;
            this.checkBoxMatchWholeWord.Location = new System.Drawing.Point(20, 48);
            this.checkBoxMatchWholeWord.Name = "checkBoxMatchWholeWord";
            this.checkBoxMatchWholeWord.Size = new System.Drawing.Size(113, 17);
            this.checkBoxMatchWholeWord.TabIndex = 1;
            this.checkBoxMatchWholeWord.Text = "Match whole word";
            this.checkBoxMatchWholeWord.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchCase
            // 
            this.checkBoxMatchCase.AutoSize = true;
            this.checkBoxMatchCase.Location = new System.Drawing.Point(20, 24);
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.Size = new System.Drawing.Size(82, 17);
            this.checkBoxMatchCase.TabIndex = 0;
            this.checkBoxMatchCase.Text = "Match case";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            // 
            // bitmapButtonFindNext
            // 
            this.bitmapButtonFindNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bitmapButtonFindNext.DisabledImage = null;
            this.bitmapButtonFindNext.Image = null;
            this.bitmapButtonFindNext.Location = new System.Drawing.Point(108, 196);
            this.bitmapButtonFindNext.Name = "bitmapButtonFindNext";
            this.bitmapButtonFindNext.Size = new System.Drawing.Size(75, 23);
            this.bitmapButtonFindNext.TabIndex = 1;
            this.bitmapButtonFindNext.Text = "Find Next";
            this.bitmapButtonFindNext.UseVisualStyleBackColor = true;
            // 
            // bitmapButtonClose
            // 
            this.bitmapButtonClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bitmapButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bitmapButtonClose.DisabledImage = null;
            this.bitmapButtonClose.Image = null;
            this.bitmapButtonClose.Location = new System.Drawing.Point(193, 196);
            this.bitmapButtonClose.Name = "bitmapButtonClose";
            this.bitmapButtonClose.Size = new System.Drawing.Size(75, 23);
            this.bitmapButtonClose.TabIndex = 2;
            this.bitmapButtonClose.Text = "Close";
            this.bitmapButtonClose.UseVisualStyleBackColor = true;
            // 
            // labelFind
            // 
            this.labelFind.AutoSize = true;
            this.labelFind.Location = new System.Drawing.Point(13, 4);
            this.labelFind.Name = "labelFind";
            this.labelFind.Size = new System.Drawing.Size(56, 13);
            this.labelFind.TabIndex = 3;
            this.labelFind.Text = "Find what:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(16, 21);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(252, 20);
            this.textBox1.TabIndex = 4;
            // 
            // FormGridSearch
            // 
            this.AcceptButton = this.bitmapButtonFindNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bitmapButtonClose;
            this.ClientSize = new System.Drawing.Size(278, 230);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.labelFind);
            this.Controls.Add(this.bitmapButtonClose);
            this.Controls.Add(this.bitmapButtonFindNext);
            this.Controls.Add(this.collapsibleGroupBoxFindOptions);
            this.MaximizeBox = false;
            this.Name = "FormGridSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find in grid";
            this.collapsibleGroupBoxFindOptions.ResumeLayout(false);
            this.collapsibleGroupBoxFindOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
