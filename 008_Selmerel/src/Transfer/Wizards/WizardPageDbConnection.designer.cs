namespace Selmerel.Transfer.Wizards
{
    partial class WizardPageDbConnection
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
            this.bitmapButtonTestConnection = new Selmerel.WindowsControls.BitmapButton();
            this.connectionInfoCollControl = new Selmerel.WindowsControls.DataSourceCollectionControlWithOnlyConnectionInfo();
            this.connectionInfoCollControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonTestConnection
            // 
            this.bitmapButtonTestConnection.DisabledImage = "TestConnectionIcon";
            this.bitmapButtonTestConnection.Image = "";
            this.bitmapButtonTestConnection.Location = new System.Drawing.Point(303, 352);
            this.bitmapButtonTestConnection.Name = "bitmapButtonTestConnection";
            this.bitmapButtonTestConnection.Size = new System.Drawing.Size(109, 23);
            this.bitmapButtonTestConnection.TabIndex = 32;
            this.bitmapButtonTestConnection.Text = "Test Connection";
            this.bitmapButtonTestConnection.UseVisualStyleBackColor = true;
            this.bitmapButtonTestConnection.Click += new System.EventHandler(this.bitmapButtonTestConnection_Click);
            // 
            // connectionInfoCollControl
            // 
            this.connectionInfoCollControl.AllowSkinning = true;
            this.connectionInfoCollControl.AskForDatabaseName = true;
            this.connectionInfoCollControl.BackColor = System.Drawing.SystemColors.Window;
            this.connectionInfoCollControl.Controls.Add(this.bitmapButtonTestConnection);
            this.connectionInfoCollControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionInfoCollControl.DisableProviderTypeCombo = false;
            this.connectionInfoCollControl.Location = new System.Drawing.Point(0, 0);
            this.connectionInfoCollControl.Name = "connectionInfoCollControl";
            this.connectionInfoCollControl.ShowAdditionalAttributes = false;
            this.connectionInfoCollControl.Size = new System.Drawing.Size(726, 393);
            this.connectionInfoCollControl.TabIndex = 0;
            this.connectionInfoCollControl.WhereClause = null;
            this.Controls.Add(this.connectionInfoCollControl);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScroll = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPageDbConnection";
            this.Size = new System.Drawing.Size(426, 331);
            this.connectionInfoCollControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected Selmerel.WindowsControls.DataSourceCollectionControlWithOnlyConnectionInfo connectionInfoCollControl;
        private Selmerel.WindowsControls.BitmapButton bitmapButtonTestConnection;
    }
}
