using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for KeySecretProviderCloudConnectionControlWPF.xaml
	/// </summary>
	public partial class KeySecretProviderCloudConnectionControlWPF : BaseUserControlWPF
	{
		/// <summary>
		/// Edits the consumer key and secret of the connection's authentication directly as the
		/// text changes.
		/// </summary>
		private FtpConnectInfo _Connection;
		public event EventHandler OnAuthenticated;

		public KeySecretProviderCloudConnectionControlWPF()
		{
			InitializeComponent();

			textBoxAppKey.TextChanged += TextBoxAppKey_TextChanged;
			textBoxAppSecret.TextChanged += TextBoxAppSecret_TextChanged;
		}

		public void AdjustForStagingConnection()
		{
			// The following statement to adjust the settings is pure GUI design to get things in proper proportion.
			textBoxAppKey.RenderSize = new System.Windows.Size(292, (int)textBoxAppKey.Height);
			textBoxAppSecret.RenderSize = new System.Windows.Size(292, (int)textBoxAppSecret.Height);
		}

		public FtpConnectInfo Connection
		{
			get => _Connection;
			// A null value is stored but the text boxes keep their old contents; the key and
			// secret handlers then ignore edits until a connection is set.
			set
			{
				_Connection = value;
				if (value != null)
				{
					RefreshView();
				}
			}
		}

		public void SetText(string appKeyText, string appSecretText)
		{
			labelKey.Content = appKeyText;
			labelSecret.Content = appSecretText;
		}

		/// <summary>
		/// Ignored while RefreshView fills the boxes, so loading values does not write them back.
		/// </summary>
		private void TextBoxAppKey_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended || Connection == null)
			{
				return;
			}

			Connection.Authentication.ConsumerKey.Value = textBoxAppKey.Text;
		}

		private void TextBoxAppSecret_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended || Connection == null)
			{
				return;
			}

			Connection.Authentication.ConsumerSecret.Value = textBoxAppSecret.Text;
		}

		private void TextBoxLostFocus(object sender, EventArgs e)
		{
			Connection.Authentication.ConsumerKey.Value = textBoxAppKey.Text;
			Connection.Authentication.ConsumerSecret.Value = textBoxAppSecret.Text;
		}

		/// <summary>
		/// True only while RefreshView is copying values into the text boxes.
		/// </summary>
		private bool _Suspended;
		/// <summary>
		/// Refreshes the view
		/// </summary>
		private void RefreshView()
		{
			_Suspended = true;
			textBoxAppKey.Text = Connection.Authentication.ConsumerKey.Value;
			textBoxAppSecret.Text = Connection.Authentication.ConsumerSecret.Value;
			_Suspended = false;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
		}
	}
}
