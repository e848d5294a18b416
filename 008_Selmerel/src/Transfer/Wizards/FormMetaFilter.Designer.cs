namespace Selmerel.Transfer.Wizards
{
    partial class FormMetaFilter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private MetaFilterControl metaFilterControl1;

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
            this.metaFilterControl1 = new MetaFilterControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.metaFilterControl1);
            this.panelBody.Size = new System.Drawing.Size(643, 419);
            // 
            // metaFilterControl1
            // 
            this.metaFilterControl1.AllowSkinning = true;
            this.metaFilterControl1.BackColor = System.Drawing.SystemColors.Window;
            this.metaFilterControl1.DesignerContext = null;
            this.metaFilterControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metaFilterControl1.Location = new System.Drawing.Point(0, 0);
            this.metaFilterControl1.Name = "metaFilterControl1";
            this.metaFilterControl1.Size = new System.Drawing.Size(643, 419);
            this.metaFilterControl1.TabIndex = 0;
            this.metaFilterControl1.Title = null;
            // 
            // FormMetaFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(643, 442);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormMetaFilter";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = global::Selmerel.Localization.Localizable.Commands.FlowCommandTreeNodeMetaTransformLayout.MenuItemText;
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
