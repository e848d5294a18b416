using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.DataModelUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    partial class FormCopySingleTable
    {
        #region Instance Variables

        protected System.Windows.Forms.TabControl tabControl;
        protected System.Windows.Forms.TabPage tabPageConnectionInfo;
        protected System.Windows.Forms.TabPage tabPageCopyOptions;
        protected BitmapButton bitmapButtonMove;
        protected System.Windows.Forms.CheckBox checkBoxIndexes;
        protected System.Windows.Forms.CheckBox checkBoxSysgenKey;
        protected System.Windows.Forms.GroupBox groupBoxWhereClause;
        protected System.Windows.Forms.Panel panelCopyAndPreserve;
        protected System.Windows.Forms.GroupBox groupBoxCopy;
        protected System.Windows.Forms.GroupBox groupBoxPreserve;
        protected System.Windows.Forms.RichTextBox richTextBoxWhereClause;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageConnectionInfo = new System.Windows.Forms.TabPage();
            this.tabPageCopyOptions = new System.Windows.Forms.TabPage();
            this.groupBoxWhereClause = new System.Windows.Forms.GroupBox();
            this.richTextBoxWhereClause = new System.Windows.Forms.RichTextBox();
            this.panelCopyAndPreserve = new System.Windows.Forms.Panel();
            this.groupBoxCopy = new System.Windows.Forms.GroupBox();
            this.checkBoxIndexes = new System.Windows.Forms.CheckBox();
            this.groupBoxPreserve = new System.Windows.Forms.GroupBox();
            this.checkBoxSysgenKey = new System.Windows.Forms.CheckBox();
            this.bitmapButtonMove = new Selmerel.WindowsControls.BitmapButton();
            this.panelBody.SuspendLayout();
            this.panelBotom.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageConnectionInfo.SuspendLayout();
            this.tabPageCopyOptions.SuspendLayout();
            this.groupBoxWhereClause.SuspendLayout();
            this.panelCopyAndPreserve.SuspendLayout();
            this.groupBoxCopy.SuspendLayout();
            this.groupBoxPreserve.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataSourceCollWithTableInfo
            // 
            this.dataSourceCollWithTableInfo.Size = new System.Drawing.Size(430, 390);
            // 
            // bitmapButtonTestConnection
            // 
            this.bitmapButtonTestConnection.Location = new System.Drawing.Point(195, 0);
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new System.Drawing.Point(304, 0);
            this.bitmapButtonOK.Text = "Finish";
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(374, 0);
            // 
            // panelBody
            // 
            this.panelBody.Location = new System.Drawing.Point(3, 3);
            this.panelBody.Size = new System.Drawing.Size(430, 390);
            // 
            // panelBotom
            // 
            this.panelBotom.Controls.Add(this.bitmapButtonMove);
            this.panelBotom.Location = new System.Drawing.Point(0, 422);
            this.panelBotom.Size = new System.Drawing.Size(444, 23);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonTestConnection, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonMove, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonCancel, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonOK, 0);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageConnectionInfo);
            this.tabControl.Controls.Add(this.tabPageCopyOptions);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(444, 422);
            this.tabControl.TabIndex = 4;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPageConnectionInfo
            // 
            this.tabPageConnectionInfo.Controls.Add(this.panelBody);
            this.tabPageConnectionInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageConnectionInfo.Name = "tabPageConnectionInfo";
            this.tabPageConnectionInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageConnectionInfo.Size = new System.Drawing.Size(436, 396);
            this.tabPageConnectionInfo.TabIndex = 0;
            this.tabPageConnectionInfo.Text = "Connection Info";
            this.tabPageConnectionInfo.UseVisualStyleBackColor = true;
            // 
            // tabPageCopyOptions
            // 
            this.tabPageCopyOptions.Controls.Add(this.groupBoxWhereClause);
            this.tabPageCopyOptions.Controls.Add(this.panelCopyAndPreserve);
            this.tabPageCopyOptions.Location = new System.Drawing.Point(4, 22);
            this.tabPageCopyOptions.Name = "tabPageCopyOptions";
            this.tabPageCopyOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCopyOptions.Size = new System.Drawing.Size(436, 396);
            this.tabPageCopyOptions.TabIndex = 1;
            this.tabPageCopyOptions.Text = "Copy Options";
            this.tabPageCopyOptions.UseVisualStyleBackColor = true;
            // 
            // groupBoxWhereClause
            // 
            this.groupBoxWhereClause.Controls.Add(this.richTextBoxWhereClause);
            this.groupBoxWhereClause.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxWhereClause.Location = new System.Drawing.Point(3, 59);
            this.groupBoxWhereClause.Name = "groupBoxWhereClause";
            this.groupBoxWhereClause.Size = new System.Drawing.Size(430, 170);
            this.groupBoxWhereClause.TabIndex = 6;
            this.groupBoxWhereClause.TabStop = false;
            this.groupBoxWhereClause.Text = "Where Clause";
            // 
            // richTextBoxWhereClause
            // 
            this.richTextBoxWhereClause.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxWhereClause.Location = new System.Drawing.Point(3, 16);
            this.richTextBoxWhereClause.Name = "richTextBoxWhereClause";
            this.richTextBoxWhereClause.Size = new System.Drawing.Size(424, 151);
            this.richTextBoxWhereClause.TabIndex = 0;
            this.richTextBoxWhereClause.Text = "";
            this.richTextBoxWhereClause.TextChanged += new System.EventHandler(this.richTextBoxWhereClause_TextChanged);
            // 
            // panelCopyAndPreserve
            // 
            this.panelCopyAndPreserve.Controls.Add(this.groupBoxCopy);
            this.panelCopyAndPreserve.Controls.Add(this.groupBoxPreserve);
            this.panelCopyAndPreserve.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCopyAndPreserve.Location = new System.Drawing.Point(3, 3);
            this.panelCopyAndPreserve.Name = "panelCopyAndPreserve";
            this.panelCopyAndPreserve.Size = new System.Drawing.Size(430, 56);
            this.panelCopyAndPreserve.TabIndex = 7;
            // 
            // groupBoxCopy
            // 
            this.groupBoxCopy.Controls.Add(this.checkBoxIndexes);
            this.groupBoxCopy.Location = new System.Drawing.Point(3, 2);
            this.groupBoxCopy.Name = "groupBoxCopy";
            this.groupBoxCopy.Size = new System.Drawing.Size(208, 50);
            this.groupBoxCopy.TabIndex = 5;
            this.groupBoxCopy.TabStop = false;
            this.groupBoxCopy.Text = "Copy :";
            // 
            // checkBoxIndexes
            // 
            this.checkBoxIndexes.AutoSize = true;
            this.checkBoxIndexes.Location = new System.Drawing.Point(23, 22);
            this.checkBoxIndexes.Name = "checkBoxIndexes";
            this.checkBoxIndexes.Size = new System.Drawing.Size(63, 17);
            this.checkBoxIndexes.TabIndex = 2;
            this.checkBoxIndexes.Text = "Indexes";
            this.checkBoxIndexes.UseVisualStyleBackColor = true;
            this.checkBoxIndexes.CheckedChanged += new System.EventHandler(this.checkBoxIndexes_CheckedChanged);
            // 
            // groupBoxPreserve
            // 
            this.groupBoxPreserve.Controls.Add(this.checkBoxSysgenKey);
            this.groupBoxPreserve.Location = new System.Drawing.Point(217, 2);
            this.groupBoxPreserve.Name = "groupBoxPreserve";
            this.groupBoxPreserve.Size = new System.Drawing.Size(211, 50);
            this.groupBoxPreserve.TabIndex = 4;
            this.groupBoxPreserve.TabStop = false;
            this.groupBoxPreserve.Text = "Preserve :";
            // 
            // checkBoxSysgenKey
            // 
            this.checkBoxSysgenKey.AutoSize = true;
            this.checkBoxSysgenKey.Location = new System.Drawing.Point(6, 22);
            this.checkBoxSysgenKey.Name = "checkBoxSysgenKey";
            this.checkBoxSysgenKey.Size = new System.Drawing.Size(139, 17);
            this.checkBoxSysgenKey.TabIndex = 0;
            this.checkBoxSysgenKey.Text = "System Generated Keys";
            this.checkBoxSysgenKey.UseVisualStyleBackColor = true;
            this.checkBoxSysgenKey.CheckedChanged += new System.EventHandler(this.checkBoxSysgenKey_CheckedChanged);
            // 
            // bitmapButtonMove
            // 
            this.bitmapButtonMove.DisabledImage = null;
            this.bitmapButtonMove.Image = null;
            this.bitmapButtonMove.Location = new System.Drawing.Point(120, 0);
            this.bitmapButtonMove.Name = "bitmapButtonMove";
            this.bitmapButtonMove.Size = new System.Drawing.Size(75, 23);
            this.bitmapButtonMove.TabIndex = 31;
            this.bitmapButtonMove.Text = "Next >>";
            this.bitmapButtonMove.UseVisualStyleBackColor = true;
            this.bitmapButtonMove.Click += new System.EventHandler(this.bitmapButtonMove_Click);
            // 
            // FormCopySingleTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 445);
            this.Controls.Add(this.tabControl);
            this.helpProvider.SetHelpKeyword(this, "Database_Connection_Information.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormCopySingleTable";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Copy Single Table";
            this.Controls.SetChildIndex(this.panelBotom, 0);
            this.Controls.SetChildIndex(this.tabControl, 0);
            this.panelBody.ResumeLayout(false);
            this.panelBotom.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageConnectionInfo.ResumeLayout(false);
            this.tabPageCopyOptions.ResumeLayout(false);
            this.groupBoxWhereClause.ResumeLayout(false);
            this.panelCopyAndPreserve.ResumeLayout(false);
            this.groupBoxCopy.ResumeLayout(false);
            this.groupBoxCopy.PerformLayout();
            this.groupBoxPreserve.ResumeLayout(false);
            this.groupBoxPreserve.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
