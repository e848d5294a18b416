/*
 * Edits a cluster's general settings on a WPF page. RefreshView copies the ClusterSettings
 * instance into the controls. Change, click and focus-loss handlers then write each edited control
 * back into that same instance. The handlers are attached when the control is Loaded rather than
 * in the constructor. While RefreshView runs, _ModifiedByRefresh makes every settings handler
 * return early, so the assignments made while loading are not taken as edits. Event verbosity is
 * stored in the application context and user defaults instead, and a button checks the data
 * governance URL with an HTTP GET.
 */
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Events;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public partial class ClusterGeneralPropertiesControlWpf
    {
        /// <summary>
        /// Set to true only when the user changes the deployment directory, and reset to false near
        /// the end of each RefreshView, so a caller can tell whether that path was edited since the
        /// last load.
        /// </summary>
        public bool IsDeploymentModified { get; set; }
        
        public ClusterGeneralPropertiesControlWpf()
        {
            InitializeComponent();

            // Handlers are attached on Loaded, not here, so the selection made by
            // SetEventVerbosityLevel below and any values set while the page is built do not write
            // into the settings.
            Loaded += ClusterGeneralPropertiesControlWpf_Loaded;
            FileTextBoxWithButtonControl1.OverrideLocalRestriction = true;
            FileTextBoxDeployment.OverrideLocalRestriction = true;

            // The REST deployment group is always hidden here; Hidden keeps its layout space,
            // unlike Collapsed.
            GroupBoxRestApiDeployment.Visibility = Visibility.Hidden;

            
            // The shared-file-system option is hidden in a cloud deployment; RefreshView evaluates
            // this again on every refresh.
            GroupBoxClientServerSameFileSystem.Visibility = JaldaLinContext.IsCloudDeployment
                ? Visibility.Hidden
                : Visibility.Visible;

            SetEventVerbosityLevel();

        }

        private void SetEventVerbosityLevel()
        {
            EventLogVerbosity.EnumType = typeof(EventVerbosity);
            // Enum.GetValues returns the members sorted by their underlying value, so position is
            // the current verbosity's rank in that order, for example 2 for the third-smallest
            // value; a value that is not a defined member gives -1, which leaves nothing selected.
            int position = Array.IndexOf(Enum.GetValues(typeof(EventVerbosity)), JaldaLinContext.EventVerbosity);
            EventLogVerbosity.SelectedIndex = position;
        }

        private void ClusterGeneralPropertiesControlWpf_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeEventHandlers();
        }

        /// <summary>
        /// Several controls get more than one handler for the same setting (ValueChanged twice plus
        /// LostFocus), and each of them writes the same value.
        /// </summary>
        private void InitializeEventHandlers()
        {
            FileTextBoxWithButtonControl1.FilePathChanged += fileTextBoxWithButtonControl1_FilePathChanged;
            FileTextBoxDeployment.FilePathChanged += FileTextBoxDeployment_FilePathChanged;

            CheckBoxSendUsageData.Click += checkBoxSendUsageData_CheckedChanged;
            EventLogVerbosity.SelectionChanged += EventLogVerbosity_SelectionChanged;
            CheckBoxClientServerShareSameFileSystem.Click += checkBoxClientServerShareSameFileSystem_CheckedChanged;
            CheckboxEnableLocalFileSystem.Click += checkboxEnableLocalFileSystem_CheckedChanged;

            NumericUpDownJobInfo.ValueChanged += numericUpDownJobInfo_ValueChanged;
            NumericUpDownServerEvents.ValueChanged += numericUpDownServerEvents_ValueChanged;

            DateTimePickerFrom.ValueChanged += dateTimePickerFrom_ValueChanged;
            DateTimePickerTo.ValueChanged += dateTimePickerTo_ValueChanged;
            CheckBoxPause.Click += checkBoxPause_CheckedChanged;
            TextBoxName.TextChanged += textBoxName_TextChanged;

            TextBoxRestEndpointBaseUrl.TextChanged += textBoxRestEndpointBaseUrl_TextChanged;
            NumericUpDownRestRequestInfoPurge.ValueChanged += numericUpDownRestRequestInfoPurge_ValueChanged;

            NumericUpDownJobInfo.LostFocus += numericUpDownJobInfo_Leave;
            NumericUpDownServerEvents.LostFocus += numericUpDownServerEvents_Leave;

            DateTimePickerFrom.LostFocus += dateTimePickerFrom_ValueChanged;
            DateTimePickerTo.LostFocus += dateTimePickerTo_ValueChanged;

            NumericUpDownRestRequestInfoPurge.LostFocus += numericUpDownRestRequestInfoPurge_Leave;
            NumericUpDownJobInfo.ValueChanged += numericUpDownJobInfo_TextChanged;
            NumericUpDownServerEvents.ValueChanged += numericUpDownServerEvents_TextChanged;
            NumericUpDownRestRequestInfoPurge.ValueChanged += numericUpDownRestRequestInfoPurge_TextChanged;

            TextBoxDataGovernancePortalLink.TextChanged += textBoxDataGovernancePortalLink_TextChanged;
            ButtonTestDataGovernancePortal.Click += ButtonTestDataGovernancePortal_Click;

            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Verbosity is an application-wide and per-user default, not a cluster setting. It is
        /// written to JaldaLinContext and to the user context instead of ClusterSettings, and it
        /// does not check _ModifiedByRefresh.
        /// </summary>
        private void EventLogVerbosity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The enum name from ToString, not its number, is stored as the per-user default under
            // the key EventVerbosity.
            var verbosityLevel = (EventVerbosity)EventLogVerbosity.CurrentEnumValue;
            JaldaLinContext.EventVerbosity = verbosityLevel;
            JaldaLinContext.Client.UserContext.DepositDefault("EventVerbosity", verbosityLevel.ToString());
        }

        /// <summary>
        /// Runs when the control leaves the visual tree and removes the settings handlers attached
        /// on load.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            FileTextBoxWithButtonControl1.FilePathChanged -= fileTextBoxWithButtonControl1_FilePathChanged;
            FileTextBoxDeployment.FilePathChanged -= FileTextBoxDeployment_FilePathChanged;

            CheckBoxSendUsageData.Click -= checkBoxSendUsageData_CheckedChanged;

            CheckBoxClientServerShareSameFileSystem.Click -= checkBoxClientServerShareSameFileSystem_CheckedChanged;
            CheckboxEnableLocalFileSystem.Click -= checkboxEnableLocalFileSystem_CheckedChanged;

            NumericUpDownJobInfo.ValueChanged -= numericUpDownJobInfo_ValueChanged;
            NumericUpDownServerEvents.ValueChanged -= numericUpDownServerEvents_ValueChanged;

            DateTimePickerFrom.ValueChanged -= dateTimePickerFrom_ValueChanged;
            DateTimePickerTo.ValueChanged -= dateTimePickerTo_ValueChanged;
            CheckBoxPause.Click -= checkBoxPause_CheckedChanged;
            TextBoxName.TextChanged -= textBoxName_TextChanged;

            TextBoxRestEndpointBaseUrl.TextChanged -= textBoxRestEndpointBaseUrl_TextChanged;
            NumericUpDownRestRequestInfoPurge.ValueChanged -= numericUpDownRestRequestInfoPurge_ValueChanged;

            NumericUpDownJobInfo.LostFocus -= numericUpDownJobInfo_Leave;
            NumericUpDownServerEvents.LostFocus -= numericUpDownServerEvents_Leave;

            DateTimePickerFrom.LostFocus -= dateTimePickerFrom_ValueChanged;
            DateTimePickerTo.LostFocus -= dateTimePickerTo_ValueChanged;

            NumericUpDownRestRequestInfoPurge.LostFocus -= numericUpDownRestRequestInfoPurge_Leave;
            NumericUpDownJobInfo.ValueChanged -= numericUpDownJobInfo_TextChanged;
            NumericUpDownServerEvents.ValueChanged -= numericUpDownServerEvents_TextChanged;
            NumericUpDownRestRequestInfoPurge.ValueChanged -= numericUpDownRestRequestInfoPurge_TextChanged;

            TextBoxDataGovernancePortalLink.TextChanged -= textBoxDataGovernancePortalLink_TextChanged;
            ButtonTestDataGovernancePortal.Click -= ButtonTestDataGovernancePortal_Click;
        }

        /// <summary>
        /// Null when CurrentInstance is not a ClusterSettings; RefreshView then loads nothing.
        /// </summary>
        private ClusterSettings ClusterSettings => CurrentInstance as ClusterSettings;

        /// <summary>
        /// True only while RefreshView runs; the assignments there raise the controls' change
        /// events, and each settings handler returns early on this flag, so loading is not recorded
        /// as an edit and IsDeploymentModified stays false.
        /// </summary>
        private bool _ModifiedByRefresh = false;

        protected override void RefreshView()
        {
            // Without a cluster settings instance nothing is loaded and the guard flag is never
            // raised.
            if (ClusterSettings == null) return;

            _ModifiedByRefresh = true;
            
            NumericUpDownJobInfo.Value = ClusterSettings.PurgeJobInfoAfter;
            NumericUpDownServerEvents.Value = ClusterSettings.PurgeEventInfoAfter;
            FileTextBoxWithButtonControl1.FilePath = ClusterSettings.StagingDirectory;
            FileTextBoxDeployment.FilePath = ClusterSettings.DeploymentDirectory;
            CheckBoxPause.IsChecked = ClusterSettings.PauseAllServers;

            // The pause window is kept in UTC and shown in local time, and only non-null values
            // are copied; for example 14:00 UTC appears as 16:00 in a UTC+2 zone, and the handlers
            // convert it back with ToUniversalTime.
            if (ClusterSettings.PauseServersFrom != null)
                DateTimePickerFrom.Value = ClusterSettings.PauseServersFrom.Value.ToLocalTime();

            if (ClusterSettings.PauseServersTo != null)
                DateTimePickerTo.Value = ClusterSettings.PauseServersTo.Value.ToLocalTime();

            TextBoxName.Text = ClusterSettings.Name;

            CheckBoxSendUsageData.IsChecked = ClusterSettings.SendErrorInfoToSelmerel;
            CheckBoxClientServerShareSameFileSystem.IsChecked = ClusterSettings.ClientAndServersShareTheSameFileSystem;
            CheckboxEnableLocalFileSystem.IsChecked = ClusterSettings.AllowLocalFiles;
            NumericUpDownRestRequestInfoPurge.Value = ClusterSettings.PurgeRestRequestInfoAfter;
            TextBoxRestEndpointBaseUrl.Text = ClusterSettings.EndPointBaseUrl;

            TextBoxDataGovernancePortalLink.Text = ClusterSettings.DataGovernanceUrl;
            // Cleared after the deployment path has been assigned and before the guard is dropped,
            // so a reload always leaves the page marked as unmodified.
            IsDeploymentModified = false;
            _ModifiedByRefresh = false;

            GroupBoxClientServerSameFileSystem.Visibility = JaldaLinContext.IsCloudDeployment
                ? Visibility.Hidden
                : Visibility.Visible;
        }

        /// <summary>
        /// Rejects a null, empty or whitespace-only URL with a CPException carrying a localized
        /// message; the URL format is not checked.
        /// </summary>
        private void ValidateDataGovernancePortalUrl()
        {
            if (string.IsNullOrWhiteSpace(TextBoxDataGovernancePortalLink.Text))
                throw new CPException(Localizable.Messages.ServerUrlCannotBeEmpty.Text);
        }

        private void ButtonTestDataGovernancePortal_Click(object sender, EventArgs e)
        {
            // The catch covers the validation; TestDataGovernancePortalConnection is async void,
            // so its exceptions do not reach this block and it reports its own failures.
            try
            {
                ValidateDataGovernancePortalUrl();
                TestDataGovernancePortalConnection();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The await resumes on the WPF dispatcher, so the message boxes are shown from the UI
        /// thread; the client is disposed when the method finishes.
        /// </summary>
        private async void TestDataGovernancePortalConnection()
        {
            using var client = new HttpClient();
            try
            {
                // A relative or malformed address makes GetAsync throw, and so does a network
                // error; the catch below turns either into the failure message with the exception
                // text appended.
                var response = await client.GetAsync(TextBoxDataGovernancePortalLink.Text);

                // IsSuccessStatusCode is true for statuses 200 through 299; any other status is
                // reported as a failed connection.
                if (response.IsSuccessStatusCode)
                    InfoBoxWPF.Show(Localizable.Messages.ConnectionSuccessful.Text);
                else
                    InfoBoxWPF.ShowError(Localizable.Messages.ConnectionCouldNotBeEstablished.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.ConnectionCouldNotBeEstablished.Text + " " + ex.Message);
            }
        }

        /// <summary>
        /// Each handler from here on returns at once during RefreshView; otherwise it writes one
        /// control value straight into the shared ClusterSettings instance.
        /// </summary>
        private void textBoxDataGovernancePortalLink_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.DataGovernanceUrl = TextBoxDataGovernancePortalLink.Text;
        }

        private void checkBoxSendUsageData_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // IsChecked is a nullable bool, and an indeterminate null is stored as false. Click is
            // raised by user clicks, not by the IsChecked assignments in RefreshView.
            ClusterSettings.SendErrorInfoToSelmerel = CheckBoxSendUsageData.IsChecked ?? false;
        }

        private void checkBoxClientServerShareSameFileSystem_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.ClientAndServersShareTheSameFileSystem = CheckBoxClientServerShareSameFileSystem.IsChecked ?? false;
        }

        private void checkboxEnableLocalFileSystem_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.AllowLocalFiles = CheckboxEnableLocalFileSystem.IsChecked ?? false;
        }

        private void numericUpDownJobInfo_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // A cleared box gives a null Value and leaves the stored purge setting as it was.
            if (NumericUpDownJobInfo.Value != null)
                ClusterSettings.PurgeJobInfoAfter = (int)NumericUpDownJobInfo.Value.Value;
        }

        private void numericUpDownServerEvents_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownServerEvents.Value != null)
                ClusterSettings.PurgeEventInfoAfter = (int)NumericUpDownServerEvents.Value.Value;
        }

        private void dateTimePickerFrom_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (DateTimePickerFrom.Value != null)
            {
                // The picker holds local time; converting to UTC here matches the ToLocalTime used
                // by RefreshView.
                ClusterSettings.PauseServersFrom = DateTimePickerFrom.Value.Value.ToUniversalTime();
            }
        }

        private void dateTimePickerTo_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            if (DateTimePickerTo.Value != null)
            {
                ClusterSettings.PauseServersTo = DateTimePickerTo.Value.Value.ToUniversalTime();
            }
        }

        private void fileTextBoxWithButtonControl1_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.StagingDirectory = FileTextBoxWithButtonControl1.FilePath;
        }

        private void FileTextBoxDeployment_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.DeploymentDirectory = FileTextBoxDeployment.FilePath;
            // Only this path edit marks the deployment as modified; no other setting touches the
            // flag.
            IsDeploymentModified = true;
        }

        private void checkBoxPause_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.PauseAllServers = CheckBoxPause.IsChecked ?? false;
            // Checking pause also copies the From picker into PauseServersFrom, which becomes null
            // when the picker is empty; unchecking leaves both pause times unchanged.
            if (CheckBoxPause.IsChecked ?? false)
                ClusterSettings.PauseServersFrom = DateTimePickerFrom.Value?.ToUniversalTime();
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.Name = TextBoxName.Text;
        }

        private void textBoxRestEndpointBaseUrl_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            ClusterSettings.EndPointBaseUrl = TextBoxRestEndpointBaseUrl.Text;
        }

        /// <summary>
        /// Calls the base localization first, then fills the group headers, labels and file-picker
        /// texts from the localized control resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            GroupBoxPurgeFrequency.Header = Localizable.Controls.ClusterGeneralPropertiesControl_groupBox1_Text;

            Label1.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label1_Text;
            Label2.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label2_Text;
            Label6.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label6_Text;
            Label5.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label5_Text;

            GroupBoxUsageDataAndErrorReporting.Header =
                Localizable.Controls.ClusterGeneralPropertiesControl_groupBox3_Text;
            CheckBoxSendUsageData.Content = Localizable.Controls.ClusterGeneralPropertiesControl_checkBoxSendUsageData_Text;

            GroupBoxServerPauseOptions.Header = Localizable.Controls.ClusterGeneralPropertiesControl_groupBox2_Text;
            Label7.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label7_Text;
            Label4.Content = Localizable.Controls.ClusterGeneralPropertiesControl_label4_Text;
            CheckBoxPause.Content = Localizable.Controls.ClusterGeneralPropertiesControl_checkBoxPause_Text;

            LabelName.Content = Localizable.Controls.ClusterGeneralPropertiesControl_labelName_Text;

            FileTextBoxWithButtonControl1.Description =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxWithButtonControl1_Description;
            FileTextBoxWithButtonControl1.DirectoryDefaultTag =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxWithButtonControl1_DirectoryDefaultTag;
            FileTextBoxWithButtonControl1.FilePathLabelText =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxWithButtonControl1_FilePathLabelText;

            FileTextBoxDeployment.Description =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxDeployment_Description;
            FileTextBoxDeployment.DirectoryDefaultTag =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxDeployment_DirectoryDefaultTag;
            FileTextBoxDeployment.FilePathLabelText =
                Localizable.Controls.ClusterGeneralPropertiesControl_fileTextBoxDeployment_FilePathLabelText;
            
        }

        #region Leave Events

        /// <summary>
        /// The focus-loss handlers repeat the ValueChanged assignment, so the value shown when
        /// focus leaves a box is written again.
        /// </summary>
        private void numericUpDownJobInfo_Leave(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownJobInfo.Value != null)
                ClusterSettings.PurgeJobInfoAfter = (int)NumericUpDownJobInfo.Value.Value;
        }

        private void numericUpDownServerEvents_Leave(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownServerEvents.Value != null)
                ClusterSettings.PurgeEventInfoAfter = (int)NumericUpDownServerEvents.Value.Value;
        }

        /// <summary>
        /// The same assignment also runs from the LostFocus handler and from a second ValueChanged
        /// subscription, so each change writes PurgeRestRequestInfoAfter more than once with the
        /// same number.
        /// </summary>
        private void numericUpDownRestRequestInfoPurge_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownRestRequestInfoPurge.Value != null)
                ClusterSettings.PurgeRestRequestInfoAfter = (int)NumericUpDownRestRequestInfoPurge.Value.Value;
        }

        private void numericUpDownRestRequestInfoPurge_Leave(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownRestRequestInfoPurge.Value != null)
                ClusterSettings.PurgeRestRequestInfoAfter = (int)NumericUpDownRestRequestInfoPurge.Value.Value;
        }

        private void numericUpDownRestRequestInfoPurge_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownRestRequestInfoPurge.Value != null)
                ClusterSettings.PurgeRestRequestInfoAfter = (int)NumericUpDownRestRequestInfoPurge.Value.Value;
        }

        /// <summary>
        /// This handler is attached to ValueChanged, not to a text event, so each value change
        /// writes PurgeJobInfoAfter twice with the same number.
        /// </summary>
        private void numericUpDownJobInfo_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownJobInfo.Value != null)
                ClusterSettings.PurgeJobInfoAfter = (int)NumericUpDownJobInfo.Value.Value;
        }

        /// <summary>
        /// Attached to ValueChanged as well; like the handler above, it repeats the write of
        /// PurgeEventInfoAfter that numericUpDownServerEvents_ValueChanged already makes.
        /// </summary>
        private void numericUpDownServerEvents_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (NumericUpDownServerEvents.Value != null)
                ClusterSettings.PurgeEventInfoAfter = (int)NumericUpDownServerEvents.Value.Value;
        }

        #endregion Leave Events
    }
}
