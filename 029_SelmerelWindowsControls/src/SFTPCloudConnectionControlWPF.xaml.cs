/*
 * Shows a read-only summary of an SFTP connection and lets the user change it in
 * FormSftpConnectionWPF. A null value for Connection is ignored; any other value is stored and the
 * summary redrawn. The dialog opens only when a connection exists. When it is accepted, its
 * instance replaces the stored one, the timeout settings are applied, and then the summary is
 * redrawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for SFTPCloudConnectionControlWPF.xaml
	/// </summary>
	public partial class SFTPCloudConnectionControlWPF : BaseUserControlWPF, ICloudControl
	{
		private FtpConnectInfo _Connection;
		public event EventHandler OnAuthenticated;

		public FtpConnectInfo Connection
		{
			get => _Connection;
			set
			{
				if (value != null)
				{
					_Connection = value;
					RefreshView();
				}
			}
		}

		public SFTPCloudConnectionControlWPF()
		{
			InitializeComponent();
			buttonModelConnection.Click += ButtonModelConnection_Click;
		}

		private void RefreshView()
		{
			// The box is cleared when the field is null; any held connection is shown through its
			// ToString() text.
			textBoxConnectionInfo.Text = (_Connection == null && string.IsNullOrEmpty(_Connection?.Url)) ? string.Empty : _Connection.ToString();
		}

		private void SetConnectionTimeouts()
		{
			if (Connection == null)
			{
				return;
			}

			Connection.Timeout = 600;

			// The keep-alive settings apply only when the protocol is FTPS, and the code casts
			// Details to FtpsProtocolDetails for that case.
			if (_Connection?.Protocol == FtpProtocol.Ftps)
			{
				((FtpsProtocolDetails)Connection.Details).KeepSessionAliveDuringTransfer = true;
				((FtpsProtocolDetails)Connection.Details).SessionKeepAliveInterval = 10000;
			}
		}

		private void ButtonModelConnection_Click(object sender, RoutedEventArgs e)
		{
			if (Connection == null)
			{
				return;
			}

			FormSftpConnectionWPF dialog = new FormSftpConnectionWPF
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				CurrentInstance = _Connection,
				Owner = Window.GetWindow(this)
			};
			dialog.SetupUIForCloudConnection();

			// GetValueOrDefault treats a null result as false, so a cancelled dialog changes
			// nothing.
			if (dialog.ShowDialog().GetValueOrDefault())
			{
				_Connection = dialog.CurrentInstance;
				SetConnectionTimeouts();
				RefreshView();
			}
		}
	}
}
