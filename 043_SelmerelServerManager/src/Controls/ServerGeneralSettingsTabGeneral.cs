/*
 * Shows license details, job counts, the instrumentation switch and the event log verbosity for
 * the current server. On load it attaches handlers and fetches detailed server info
 * asynchronously, while RefreshView redraws the same fields from cached state. Verbosity changes
 * apply at once to the global context and are saved as a user default. The value captured at
 * construction lets callers detect and undo those changes through HasEventVerbosityChanged and
 * RestoreEventVerbosity.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
	public partial class ServerGeneralSettingsTabGeneral : BaseControl_WPF
	{
		private bool         _modifiedByRefresh;
		private EventVerbosity _EventVerbosityOnLoad;
		private JobCountDTO _jobCount;
		private ServerInfo   _ServerInfo;
		/// <summary>
		/// Null when CurrentInstance is not a ClusterSettings, and every use checks for that.
		/// </summary>
		private ClusterSettings ClusterSettings => CurrentInstance as ClusterSettings;

		public ServerGeneralSettingsTabGeneral()
		{
			InitializeComponent();

			Loaded += ClusterGeneralPropertiesControlWpf_Loaded;

			SetEventVerbosityLevel();
		}

		public bool IsDeploymentModified { get; set; }

		private void SetEventVerbosityLevel()
		{
			EventLogVerbosity.EnumType = typeof(EventVerbosity);
			// Finds where the current global verbosity sits among the enum values; if it is not
			// among them, IndexOf yields -1.
			var index = Array.IndexOf(Enum.GetValues(typeof(EventVerbosity)), JaldaLinContext.EventVerbosity);
			EventLogVerbosity.SelectedIndex = index;
			_EventVerbosityOnLoad           = JaldaLinContext.EventVerbosity;
		}

		internal bool HasEventVerbosityChanged()
		{
			return !(_EventVerbosityOnLoad == JaldaLinContext.EventVerbosity);
		}

		internal void RestoreEventVerbosity()
		{
			JaldaLinContext.EventVerbosity = _EventVerbosityOnLoad;
		}

		private void ClusterGeneralPropertiesControlWpf_Loaded(object sender, RoutedEventArgs e)
		{
			// Handlers are attached here, after the constructor has already set the initial
			// selection, so that initial selection is not saved as a user change.
			InitializeEventHandlers();

			// Not awaited, so the load handler returns at once; failures are reported inside
			// RefreshProperties.
			RefreshProperties();
		}

		private async Task RefreshProperties()
		{
			try
			{
				ServerInfo = await ServerAsync.GetServerInfoDetailedAsync(null);

				LicenseInfoControl1.LicenseInfo      = ServerInfo?.LicenseInfo;
				LicenseInfoControl1.DiagnosticInfo = ServerInfo?.ProviderDiagnosticInfo;

				checkBoxInstrumentation.IsChecked = ClusterSettings?.IsInstrumentationOn ?? false;

				UpdateJobCount();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
				// If GetServerInfoDetailedAsync throws, the backing field keeps its earlier value;
				// the getter is not used here, as it would call the server again and block on it.
				if (_ServerInfo != null)
					_ServerInfo.ErrorMessage = ex.Message;
			}
		}

		private void InitializeEventHandlers()
		{
			EventLogVerbosity.SelectionChanged       += EventLogVerbosity_SelectionChanged;
			checkBoxInstrumentation.Click            += CheckBoxInstrumentation_CheckedChanged;
		}

		private void EventLogVerbosity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			var newVerbosity = (EventVerbosity)EventLogVerbosity.CurrentEnumValue;
			JaldaLinContext.EventVerbosity = newVerbosity;
			// Saves the enum name under the key "EventVerbosity" as the user's default.
			JaldaLinContext.Client.UserContext.DepositDefault("EventVerbosity", newVerbosity.ToString());
		}

		private void CheckBoxInstrumentation_CheckedChanged(object sender, EventArgs e)
		{
			// Ignores clicks while RefreshView is redrawing, and also when there are no cluster
			// settings to write to.
			if (_modifiedByRefresh || ClusterSettings is null)
				return;

			ClusterSettings.IsInstrumentationOn = checkBoxInstrumentation.IsChecked ?? false;
		}

		public JobCountDTO JobCount
		{
			get { return _jobCount; }
			set
			{
				_jobCount = value;
				UpdateJobCount();
			}
		}

		public ServerInfo ServerInfo
		{
			// When no value is cached, fetches from the current server and blocks on the task's
			// Result. The fetched value is not stored, so each such read calls the server again.
			// Returns null if the current server is not an ITransferServerProxyAsync.
			get => _ServerInfo ?? (JaldaLinContext.Client.Servers.Current as ITransferServerProxyAsync)?.GetServerInfoDetailedAsync(null)?.Result;
			set => _ServerInfo = value;
		}

		protected override void RefreshView()
		{
			_modifiedByRefresh               = true;

			LicenseInfoControl1.LicenseInfo      = ServerInfo?.LicenseInfo;
			LicenseInfoControl1.DiagnosticInfo = ServerInfo?.ProviderDiagnosticInfo;

			checkBoxInstrumentation.IsChecked = ClusterSettings?.IsInstrumentationOn ?? false;

			UpdateJobCount();

			_modifiedByRefresh = false;
		}

		private void UpdateJobCount()
		{
			// A null JobCount sets the content of both labels to null.
			RunningJobsValue.Content = JobCount?.RunningJobs.ToString();
			QueuedJobsValue.Content  = JobCount?.QueuedJobs.ToString();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			GroupBoxUsageDataAndErrorReporting.Header = Localizable.Controls.ClusterGeneralPropertiesControl_groupBox3_Text;
			LabelQueuedJobs.Content = Localizable.Controls.ServerInfoControl_label13_Text;
			LabelRunningJobs.Content = Localizable.Controls.ServerInfoControl_label20_Text;
			GroupBoxLicensingInformation.Header = Localizable.Controls.ServerInfoControl_groupBoxLicensingInformation_Text;
		}
	}
}
