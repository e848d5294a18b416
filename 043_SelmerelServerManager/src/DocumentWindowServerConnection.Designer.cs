namespace Selmerel.ServerManager
{
    partial class DocumentWindowServerConnection
    {
        private System.ComponentModel.IContainer components = null;
        private Selmerel.Transfer.ServerConnection _ServerConnection;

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

        public Selmerel.Transfer.ServerConnection ServerConnection
        {
            get
            {
                return _ServerConnection;
            }
            set
            {
                SetServerConnection(value);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serverConnectionControl = new Selmerel.ServerManager.ServerRegistrationControl();
            this.SuspendLayout();
            // 
            // serverConnectionControl
            // 
            this.serverConnectionControl.AllowSkinning = true;
            this.serverConnectionControl.BackColor = System.Drawing.SystemColors.Window;
            this.serverConnectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverConnectionControl.Location = new System.Drawing.Point(0, 0);
            this.serverConnectionControl.Name = "serverConnectionControl";
            this.serverConnectionControl.Size = new System.Drawing.Size(585, 392);
            this.serverConnectionControl.TabIndex = 0;
            // 
            // DocumentWindowServerConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.serverConnectionControl);
            this.Name = "DocumentWindowServerConnection";
            this.Size = new System.Drawing.Size(585, 392);
            this.ResumeLayout(false);

        }

        #endregion

        public DocumentWindowServerConnection()
        {
            InitializeComponent();
        }

        public override bool Save()
        {
            return (serverConnectionControl.Save());
        }

        public void SetServerConnection(Selmerel.Transfer.ServerConnection serverConnection, bool isEditOperation = false)
        {
            _ServerConnection = serverConnection;
            serverConnectionControl.ServerConnection = serverConnection;
            serverConnectionControl.IsEditOperation = isEditOperation;
            this.Text = string.IsNullOrEmpty(serverConnection.ServerName) ? Localization.Localizable.Strings.NewServerConnection :
                string.Format(Localization.Localizable.Strings.ConnectionProperties + serverConnection.ServerName);
            if (string.IsNullOrEmpty(serverConnection.ServerName))
            {
                selmerelToolbarMesg.Visible = false;
            }
        }

        private ServerRegistrationControl serverConnectionControl;
    }
}
