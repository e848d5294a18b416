/*
 * Edits the key and secret of an S3-style connection by delegating to an embedded key/secret
 * control. Connection reads and writes that inner control's connection, so this class holds no
 * connection of its own. On Loaded it relabels the inner control's two fields with the access key
 * captions.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for S3ProviderCloudConnectionControlWPF.xaml
    /// </summary>
    public partial class S3ProviderCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
	{
        public S3ProviderCloudConnectionControlWPF()
        {
            InitializeComponent();
			keySecretProviderCloudConnectionControl1.OnAuthenticated += KeySecretProviderCloudConnectionControl1_OnAuthenticated;
            Loaded += S3ProviderCloudConnectionControl_Load;
        }

		public FtpConnectInfo Connection
        {
            get => keySecretProviderCloudConnectionControl1.Connection;
            set => keySecretProviderCloudConnectionControl1.Connection = value;
        }
		private void KeySecretProviderCloudConnectionControl1_OnAuthenticated(object sender, EventArgs e)
		{
			// Casts sender to FtpConnectInfo and copies its key and secret onto the shared
			// connection. It then re-raises OnAuthenticated with this control as sender.
			Connection.Authentication.ConsumerKey = ((FtpConnectInfo)sender).Authentication.ConsumerKey;
			Connection.Authentication.ConsumerSecret = ((FtpConnectInfo)sender).Authentication.ConsumerSecret;
			// Invoked only when a handler is attached.
			OnAuthenticated?.Invoke(this, e);
		}

		public event EventHandler OnAuthenticated;
        private void S3ProviderCloudConnectionControl_Load(object sender, EventArgs e)
        {
            keySecretProviderCloudConnectionControl1.SetText(Localizable.Controls.AccessKeyID, Localizable.Strings.AccessKey);
        }
    }
}
