/*
 * Gives a storage account name and key connection form by hosting a single key/secret connection
 * control. Connection reads and writes that inner control's value. When the inner control reports
 * authentication, the credentials are copied and this control raises its own OnAuthenticated. On
 * Load, the inner control's two labels are renamed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    public class AzureProviderCloudConnectionControl : BaseUserControl, ICloudControl
    {
        private IContainer components;
        private KeySecretProviderCloudConnectionControl keySecretProviderCloudConnectionControl1;

        public FtpConnectInfo Connection
        {
            get => keySecretProviderCloudConnectionControl1.Connection;
            set => keySecretProviderCloudConnectionControl1.Connection = value;
        }
        public AzureProviderCloudConnectionControl()
        {
            InitializeComponent();
            // The inner control only exists once InitializeComponent has run, so the subscription
            // must come after it.
            keySecretProviderCloudConnectionControl1.OnAuthenticated += KeySecretProviderCloudConnectionControl1_OnAuthenticated;
        }

        /// <summary>
        /// The sender must be an FtpConnectInfo, or the cast throws. Connection must also be set
        /// first, because InitializeComponent leaves it null. Both credentials are copied before
        /// OnAuthenticated fires, so subscribers already see them, and the event is re-raised with
        /// this control as sender.
        /// </summary>
        private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
        {
            Connection.Authentication.ConsumerKey = ((FtpConnectInfo)sender).Authentication.ConsumerKey;
            Connection.Authentication.ConsuerSecret = ((FtpConnectInfo)sender).Authentication.ConsuerSecret;
            OnAuthenticated?.Invoke(this, e);
        }

        public event EventHandler OnAuthenticated;

        private void AzureProviderCloudConnectionControl_Load(object sender, EventArgs e)
        {
            // This handler is attached to Load inside InitializeComponent.
            keySecretProviderCloudConnectionControl1.SetText(Localizable.Strings.StorageAccountName, Localizable.Strings.Key);
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            keySecretProviderCloudConnectionControl1 = new KeySecretProviderCloudConnectionControl();
            SuspendLayout();
            // 
            // keySecretProviderCloudConnectionControl1
            // 
            keySecretProviderCloudConnectionControl1.AllowSkinning = true;
            keySecretProviderCloudConnectionControl1.AutoSize = true;
            keySecretProviderCloudConnectionControl1.BackColor = System.Drawing.SystemColors.Window;
            keySecretProviderCloudConnectionControl1.Connection = null;
            keySecretProviderCloudConnectionControl1.Dock = DockStyle.Top;
            keySecretProviderCloudConnectionControl1.Location = new System.Drawing.Point(0, 0);
            keySecretProviderCloudConnectionControl1.Name = "keySecretProviderCloudConnectionControl1";
            keySecretProviderCloudConnectionControl1.Size = new System.Drawing.Size(378, 52);
            keySecretProviderCloudConnectionControl1.TabIndex = 0;
            // 
            // AzureProviderCloudConnectionControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(keySecretProviderCloudConnectionControl1);
            Name = "AzureProviderCloudConnectionControl";
            Size = new System.Drawing.Size(378, 54);
            Load += AzureProviderCloudConnectionControl_Load;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
