/*
 * Wraps the general settings control and passes job counts, server info and the close check
 * through to it.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
	public partial class ServerGeneralSettingsContainerWPF : BaseUserControlWPF
	{
		private ServerInfo   _ServerInfo;
		private JobCountDTO _jobCount;

		public ServerGeneralSettingsContainerWPF()
		{
			InitializeComponent();

			// In the designer no Loaded handler is attached, so nothing is pushed to the inner
			// control.
			if (DesignMode)
				return;

			Loaded += ServerInfoContainerWpf_Loaded;
		}

		private void ServerInfoContainerWpf_Loaded(object sender, RoutedEventArgs e)
		{
			// Runs the setter again so the inner control receives the stored server info once this
			// control has loaded.
			ServerInfo = _ServerInfo;
		}

		public JobCountDTO JobCount
		{
			get { return _jobCount; }
			set
			{
				_jobCount = value;
				serverGeneralSettingsControl.JobCount = value;
			}
		}

		public ServerInfo ServerInfo
		{
			get { return _ServerInfo; }
			set
			{
				_ServerInfo                         = value;
				serverGeneralSettingsControl.ServerInfo = value;
			}
		}

		public bool CanCloseWindow()
		{
			return serverGeneralSettingsControl.CanClose();
		}
	}
}
