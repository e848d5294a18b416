/*
 * A WinForms editor that edits a PublishingProperties object in place. RefreshView copies every
 * setting into the controls while _ModifiedByRefresh is raised, so the change handlers skip their
 * work during loading. After that, each handler writes its control's value straight back into
 * Settings and sets _IsDirty. Callers read that flag with IsDirty and clear it with
 * ResetDirtyStatus. The agent endpoint is stored as one URL, split into a server part and a port
 * part for display, and rebuilt by UpdateServerUri whenever either part is edited. Settings must
 * be assigned before the user can edit anything, because every handler dereferences it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using LocalizableControls = Selmerel.Localization.Localizable.Controls;

namespace Selmerel.ServerManager.Controls
{
    public class PublishingServerProfileEditor : BaseControl
    {
        /// <summary>
        /// The object being edited; handlers change its members directly rather than working on a
        /// separate copy.
        /// </summary>
        private PublishingProperties _Settings;
        /// <summary>
        /// True only while RefreshView is filling the controls; every change handler returns early
        /// while it is set, so loading neither writes back into Settings nor marks the editor
        /// dirty.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Set by any user edit and never cleared by RefreshView; only ResetDirtyStatus turns it
        /// off.
        /// </summary>
        private bool _IsDirty;
        private ErrorProvider _ErrorProvider;
        /// <summary>
        /// Result of the last ValidateServiceName check, updated on each agent-name edit.
        /// </summary>
        private bool _ServiceNameIsValid;
        /// <summary>
        /// Port part of the agent endpoint, combined with _Server in UpdateServerUri.
        /// </summary>
        private int _Port;
        /// <summary>
        /// Flag pushed in from outside through HandleAgentSettings; it starts false, so the agent
        /// group stays disabled until a caller sets it.
        /// </summary>
        private bool _AgentChecked=false;
        /// <summary>
        /// Display entry placed first in both log combo boxes; it stands for LoggingLevel.Verbose
        /// in both conversion directions.
        /// </summary>
        private const string AllLogs = "All";

        private IContainer components = null;
        private GroupBox groupBox1;
        private SelmerelNumericUpDown numericUpDownConcurrentPipelines;
        private Label labelApiPipeline;
        private SelmerelNumericUpDown numericUpDownPaginatedCacheTime;
        private Label labelPaginatedApiCache;
        private SelmerelNumericUpDown numericUpDownNonPaginatedPipelineCapacity;
        private Label labelMaxAPIPipelines;
        private SelmerelNumericUpDown numericUpDownNonPaginatedCacheTime;
        private Label labelNonPaginatedApiCache;
        private GroupBox groupBox2;
        private SelmerelNumericUpDown numericUpDownPurgeEventLogsAfter;
        private Label labelPurge;
        private Label labelDays;
        private InfoIcon InfoIconNPPCacheCap;
        private InfoIcon InfoIconNPCacheTTL;
        private InfoIcon InfoIconPCacheTTL;
        private InfoIcon InfoIconMaxCCPipelines;
        private InfoIcon InfoIconProcessorLogs;
        private InfoIcon InfoIconReqValidatorLogs;
        private GroupBox groupBox3;
        private Label label1;
        private FilePathTextBoxAndButtonControl filePathTextBoxAndButtonControl1;
        private InfoIcon InfoIconFileDownloads;
        private InfoIcon InfoIconFileUploads;
        private CheckBox checkBoxFileDownload;
        private CheckBox checkBoxFileUpload;
        private Label label4;
        private Label label3;
        private InfoIcon InfoIconPPCacheCap;
        private SelmerelNumericUpDown numericUpDownPaginatedCacheCapacity;
        private Label label5;
        private Label label2;
        private SelmerelNumericUpDown selmerelNumericUpDownFileExpiry;
        private Label label6;
        private GroupBox groupBoxServiceType;
        private CheckBox checkBoxEnableAgent;
        private InfoIcon InfoIconAgentCheckbox;
        private Label label10;
        private SelmerelNumericUpDown selmerelNumericUpDownPurgeFrequency;
        private Label label15;
        private EnumComboBox comboBoxProcessorLogs;
        private EnumComboBox comboBoxValidatorLog;
        private GroupBox groupBoxAgentConfig;
        private Button buttonTestConnection;
        private Label label14;
        private Label label13;
        private InfoIcon InfoIconTimeout;
        private InfoIcon InfoIconPingDelay;
        private SelmerelNumericUpDown numericUpDownTimeout;
        private Label label12;
        private SelmerelNumericUpDown numericUpDownPingDelay;
        private Label label11;
        private Label labelServerURI;
        private SelmerelNumericUpDown numericUpDownPort;
        private InfoIcon InfoIconPort;
        private Label label9;
        private InfoIcon InfoIconRelayServerURI;
        private InfoIcon InfoIconAgentServerName;
        private TextBox textBoxServer;
        private Label label7;
        private TextBox textBoxAgentName;
        private Label label8;

        /// <summary>
        /// The agent group is editable only when the outside flag is on and this profile's own
        /// checkbox is off: with the flag true and the box unchecked it is enabled, and with the
        /// box checked it is disabled.
        /// </summary>
        private bool _EnableAgentSettings => _AgentChecked && !checkBoxEnableAgent.Checked;

        public PublishingProperties Settings
        {
            get { return _Settings; }
            // Assigning a value reloads every control at once, so RefreshView needs a non-null
            // value with populated sub-objects.
            set 
            { 
                _Settings = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Compared with the default profile name at the end of RefreshView to disable the whole
        /// editor; it only takes effect on the next refresh.
        /// </summary>
        private string _ProfileName = String.Empty;
        /// <summary>
        /// Server part of the agent endpoint, kept separately so a port edit can rebuild the URL
        /// without reparsing it.
        /// </summary>
        private string _Server = string.Empty;

        /// <summary>
        /// The controls must exist before the combo boxes are filled and the handlers are attached.
        /// Settings is still null here, so no handler should fire until it is assigned.
        /// </summary>
        public PublishingServerProfileEditor()
        {
            InitializeComponent();
            FillLogComboBoxes();
            InitializeEventHandlers();
            SetInfoBoxTexts();
        }

        /// <summary>
        /// Only stores the name; call it before assigning Settings so the refresh can apply the
        /// default-profile check.
        /// </summary>
        public void SetProfileName(string name)
        {
            _ProfileName = name;
        }

        public bool IsDirty()
        {
            return _IsDirty;
        }
        /// <summary>
        /// Lets the owner mark the current state as saved; later edits set the flag again.
        /// </summary>
        public void ResetDirtyStatus()
        {
            _IsDirty = false;
        }

        /// <summary>
        /// Loads Settings into the controls with handlers suppressed. The server box is first given
        /// the full stored URL, then overwritten with the server part from GetServer. _Server and
        /// _Port are refreshed from the stored URL, which is left unchanged, so the label shows
        /// exactly what is stored.
        /// </summary>
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            numericUpDownConcurrentPipelines.Value = Settings.MaxConcurrentPipelines;
            numericUpDownNonPaginatedPipelineCapacity.Value = (decimal)Settings.CachePolicy.NonPaginatedPipelineCapacity;
            numericUpDownNonPaginatedCacheTime.Value = (decimal)Settings.CachePolicy.TimeToLiveNonPagintatedPipeline;
            numericUpDownPaginatedCacheCapacity.Value = (decimal)Settings.CachePolicy.PaginatedPipelineCapacity;
            numericUpDownPaginatedCacheTime.Value = (decimal)Settings.CachePolicy.TimeToLivePaginatedPipeline;
            // SelectedItem only matches a list entry if the enum description equals the enum name
            // that FillLogComboBoxes added.
            comboBoxValidatorLog.SelectedItem = LogLevelToString(Settings.LogAndTraceSettings.RequestValidatorLogs);
            comboBoxProcessorLogs.SelectedItem = LogLevelToString(Settings.LogAndTraceSettings.ProcessorLogs);
            numericUpDownPurgeEventLogsAfter.Value = Settings.LogAndTraceSettings.PurgeEventLogsAfter;
            checkBoxFileDownload.Checked = Settings.FileUploadSettings.EnableDownload;
            checkBoxFileUpload.Checked = Settings.FileUploadSettings.EnableUpload;
            filePathTextBoxAndButtonControl1.textBoxFilePath.Text = Settings.FileUploadSettings.FileUploadDirectory;
            selmerelNumericUpDownFileExpiry.Value = Settings.FileUploadSettings.FileExirationHours;
            selmerelNumericUpDownPurgeFrequency.Value = Settings.FileUploadSettings.FilePurgeFrequencyMinutes;

            checkBoxEnableAgent.Checked = Settings.AllowAgentToProcessRequest;
            textBoxAgentName.Text = Settings.AgentProperties.ServiceName;
            textBoxServer.Text = Settings.AgentProperties.EndpointBaseUrl;
            // Uses the outside flag and the checkbox value just loaded from Settings.
            groupBoxAgentConfig.Enabled = _EnableAgentSettings;

            numericUpDownTimeout.Value = Settings.AgentProperties.SecondsToWaitForResponse;
            numericUpDownPingDelay.Value = Settings.AgentProperties.PingDelay;

            textBoxServer.Text = _Server = GetServer();
            numericUpDownPort.Value = _Port = GetPort();
            UpdateServerUriLabel();
            _ModifiedByRefresh = false;
            // Disables the entire editor for the built-in default profile, so its values can be
            // viewed but not changed.
            Enabled = _ProfileName != Strings.DefaultServerProfileName;
        }

        /// <summary>
        /// Each box gets AllLogs first, then the remaining level names, giving the same order in
        /// both lists.
        /// </summary>
        private void FillLogComboBoxes()
        {
            comboBoxProcessorLogs.Items.Add(AllLogs);
            comboBoxProcessorLogs.Items.AddRange(GetLoggingLevelOptions());
            comboBoxValidatorLog.Items.Add(AllLogs);
            comboBoxValidatorLog.Items.AddRange(GetLoggingLevelOptions());
        }

        /// <summary>
        /// Keeps every LoggingLevel name except those equal to the descriptions of Verbose and
        /// Custom. Verbose is offered instead through AllLogs.
        /// </summary>
        private static string[] GetLoggingLevelOptions()
        {
            return Enum.GetNames(typeof(LoggingLevel))
                .Where(loglevel =>
                    loglevel != EnumProcessor.GetDescription(LoggingLevel.Verbose) && loglevel != EnumProcessor.GetDescription(LoggingLevel.Custom))
                .ToArray();
        }

        /// <summary>
        /// Called from outside to share an agent-wide flag; it only recomputes whether the agent
        /// group is enabled and does not touch Settings or the dirty flag.
        /// </summary>
        public void HandleAgentSettings(bool isAgentEnabled)
        {
            _AgentChecked = isAgentEnabled;
            groupBoxAgentConfig.Enabled = _EnableAgentSettings;
        }

        /// <summary>
        /// The error provider never blinks and is used only for the agent name. The port, timeout
        /// and ping-delay handlers are attached in InitializeComponent rather than here.
        /// </summary>
        private void InitializeEventHandlers()
        {
            _ErrorProvider = new ErrorProvider();
            _ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            numericUpDownConcurrentPipelines.ValueChanged += NumericUpDownConcurrentPipelines_ValueChanged;
            numericUpDownNonPaginatedPipelineCapacity.ValueChanged += NumericUpDownNonPaginatedPipelineCapacity_ValueChanged;
            numericUpDownPaginatedCacheCapacity.ValueChanged += NumericUpDownPaginatedCacheCapacity_ValueChanged;
            numericUpDownNonPaginatedCacheTime.ValueChanged += NumericUpDownNonPaginatedCacheTime_ValueChanged;
            numericUpDownPaginatedCacheTime.ValueChanged += NumericUpDownPaginatedCacheTime_ValueChanged;
            comboBoxProcessorLogs.SelectedIndexChanged += ComboBoxProcessorLogs_SelectedIndexChanged;
            comboBoxValidatorLog.SelectedIndexChanged += ComboBoxValidatorLog_SelectedIndexChanged;
            numericUpDownPurgeEventLogsAfter.ValueChanged += NumericUpDownPurgeEventLogsAfter_ValueChanged;
            checkBoxFileDownload.CheckedChanged += CheckBoxFileDownload_CheckedChanged;
            checkBoxFileUpload.CheckedChanged += CheckBoxFileUpload_CheckedChanged;
            filePathTextBoxAndButtonControl1.FilePathChanged += FilePathTextBoxAndButtonControl1_FilePathChanged;
            // Settings.FileUploadDirectory is written only by the FilePathChanged handler; the
            // TextChanged handler validates the text and rebuilds the FilePath.
            filePathTextBoxAndButtonControl1.textBoxFilePath.TextChanged += TextBoxFilePath_TextChanged;
            selmerelNumericUpDownFileExpiry.ValueChanged += SelmerelNumericUpDownFileExpiry_ValueChanged;
            selmerelNumericUpDownPurgeFrequency.ValueChanged += SelmerelNumericUpDownPurgeFrequency_ValueChanged;
            checkBoxEnableAgent.CheckedChanged += CheckBoxEnableAgent_CheckedChanged;

            textBoxServer.TextChanged += TextBoxServerUrl_TextChanged;
            textBoxAgentName.TextChanged += TextBoxAgentName_TextChanged;
            buttonTestConnection.Click += ButtonTestConnection_Click;
        }

        /// <summary>
        /// The designer limits this value to 10–1440 minutes, so the int cast never truncates.
        /// </summary>
        private void SelmerelNumericUpDownPurgeFrequency_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.FileUploadSettings.FilePurgeFrequencyMinutes = (int)selmerelNumericUpDownPurgeFrequency.Value;
            _IsDirty = true;
        }

        /// <summary>
        /// An empty server box throws before any network call, and any exception from either step
        /// is shown in an error box instead of propagating.
        /// </summary>
        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            try
            {
                ValidateBaseUrl();
                TestConnection();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Tests the agent properties as currently edited, including changes not yet saved. Only an
        /// HTTP 200 result counts as success; any other status shows the failure message, and
        /// exceptions go to the caller.
        /// </summary>
        private void TestConnection()
        {
            ServiceHelper agentServiceHelper = new ServiceHelper(Settings.AgentProperties);
            agentServiceHelper.Configure();
            if (agentServiceHelper.ConnectionEstablished() == HttpStatusCode.OK)
            {
                InfoBox.Show(Messages.ConnectionSuccessful.Text);
                return;
            }

            InfoBox.ShowError(Messages.ConnectionCouldNotBeEstablished.Text);
        }

        /// <summary>
        /// Checks the server text box rather than the stored URL, which still holds ":port" when
        /// the box is empty.
        /// </summary>
        private void ValidateBaseUrl()
        {
            if (string.IsNullOrEmpty(textBoxServer.Text))
            {
                throw new Exception(Messages.ServerUrlCannotBeEmpty.Text);
            }
        }

        /// <summary>
        /// The name is saved even when validation fails; the result only drives the error marker
        /// next to the box.
        /// </summary>
        private void TextBoxAgentName_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _ServiceNameIsValid = ValidateServiceName();
            Settings.AgentProperties.ServiceName = textBoxAgentName.Text;
            _IsDirty = true;
        }

        /// <summary>
        /// All returns true for an empty string, so an empty name passes. Any other character that
        /// is not a letter or digit, such as "my-agent", fails. Clear removes every error this
        /// provider shows, which here is only the agent-name error.
        /// </summary>
        private bool ValidateServiceName()
        {
            if (!textBoxAgentName.Text.All(char.IsLetterOrDigit))
            {
                _ErrorProvider.SetError(textBoxAgentName, Strings.InvalidServiceName);
                return false;
            }

            _ErrorProvider.Clear();
            return true;
        }

        /// <summary>
        /// Rebuilds the stored endpoint from the new server text and the current _Port.
        /// </summary>
        private void TextBoxServerUrl_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _Server = textBoxServer.Text;
            UpdateServerUri();
            UpdateServerUriLabel();
            _IsDirty = true;
        }

        private void UpdateServerUri()
        {
            Settings.AgentProperties.EndpointBaseUrl = _Server + ":" + _Port;
        }

        /// <summary>
        /// Shows nothing while the server box is empty, even though the stored endpoint then still
        /// contains ":port".
        /// </summary>
        private void UpdateServerUriLabel()
        {
            labelServerURI.Text = string.IsNullOrEmpty(textBoxServer.Text) ? string.Empty : Settings.AgentProperties.EndpointBaseUrl;
        }

        private void CheckBoxEnableAgent_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The checkbox value feeds _EnableAgentSettings, so the agent group is re-evaluated
            // immediately.
            Settings.AllowAgentToProcessRequest = checkBoxEnableAgent.Checked;
            groupBoxAgentConfig.Enabled = _EnableAgentSettings;
            _IsDirty = true;
        }

        private void SelmerelNumericUpDownFileExpiry_ValueChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.FileUploadSettings.FileExirationHours = (int)selmerelNumericUpDownFileExpiry.Value;
            _IsDirty = true;
        }

        /// <summary>
        /// True if any character of the typed path appears in FilePath's invalid-character set.
        /// </summary>
        private bool _IsPathInvalid
        {
            get { return filePathTextBoxAndButtonControl1.textBoxFilePath.Text.Any(chr => FilePath.GetInvalidPathChars().Contains(chr) ); }
        }

        /// <summary>
        /// For invalid text a validation message is shown and FilePath is cleared, but the typed
        /// text stays in the box. Otherwise a new FilePath is built from the text. Either way the
        /// editor is marked dirty.
        /// </summary>
        private void TextBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (_IsPathInvalid)
            {
                InfoBox.ShowValidation(LocalizedStrings.Strings.InvalidCharactersInServerDirectoryPath);
                filePathTextBoxAndButtonControl1.FilePath = null;
            }
            else
            {
                var filePath = new FilePath();
                filePath.SetPath(filePathTextBoxAndButtonControl1.textBoxFilePath.Text, true);
                filePathTextBoxAndButtonControl1.FilePath = filePath;
            }

            _IsDirty = true;
        }

        private void NumericUpDownPurgeEventLogsAfter_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.LogAndTraceSettings.PurgeEventLogsAfter = (int)numericUpDownPurgeEventLogsAfter.Value;
            _IsDirty = true;
        }

        /// <summary>
        /// The selected text is converted back through StringToLogLevel, so AllLogs is stored as
        /// Verbose.
        /// </summary>
        private void ComboBoxValidatorLog_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.LogAndTraceSettings.RequestValidatorLogs = StringToLogLevel(comboBoxValidatorLog.SelectedItem.ToString());
            _IsDirty = true;
        }

        private void ComboBoxProcessorLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.LogAndTraceSettings.ProcessorLogs = StringToLogLevel(comboBoxProcessorLogs.SelectedItem.ToString());
            _IsDirty = true;
        }

        /// <summary>
        /// AllLogs maps back to LoggingLevel.Verbose. Every other entry is parsed as an enum name, so a
        /// display text that differs from the name would not round-trip.
        /// </summary>
        private LoggingLevel StringToLogLevel(string logItem)
        {
            if (logItem == AllLogs)
            {
                return LoggingLevel.Verbose;
            }

            return (LoggingLevel)EnumProcessor.Parse(typeof(LoggingLevel), logItem);
        }

        /// <summary>
        /// Inverse of StringToLogLevel: Verbose becomes AllLogs, and any other level becomes its
        /// enum description.
        /// </summary>
        private string LogLevelToString(LoggingLevel loggingLevel)
        {
            if (loggingLevel == LoggingLevel.Verbose)
            {
                return AllLogs;
            }

            return EnumProcessor.GetDescription(loggingLevel);
        }

        /// <summary>
        /// Stores the UNC form of the selected directory rather than the raw typed text.
        /// </summary>
        private void FilePathTextBoxAndButtonControl1_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.FileUploadSettings.FileUploadDirectory = filePathTextBoxAndButtonControl1.FilePath.UncPath;
            _IsDirty = true;
        }

        private void CheckBoxFileUpload_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.FileUploadSettings.EnableUpload = checkBoxFileUpload.Checked;
            _IsDirty = true;
        }

        private void CheckBoxFileDownload_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.FileUploadSettings.EnableDownload = checkBoxFileDownload.Checked;
            _IsDirty = true;
        }

        private void NumericUpDownNonPaginatedPipelineCapacity_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.CachePolicy.NonPaginatedPipelineCapacity = (int)numericUpDownNonPaginatedPipelineCapacity.Value;
            _IsDirty = true;
        }

        private void NumericUpDownNonPaginatedCacheTime_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.CachePolicy.TimeToLiveNonPagintatedPipeline = (int)numericUpDownNonPaginatedCacheTime.Value;
            _IsDirty = true;
        }

        private void NumericUpDownPaginatedCacheTime_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.CachePolicy.TimeToLivePaginatedPipeline = (int)numericUpDownPaginatedCacheTime.Value;
            _IsDirty = true;
        }

        private void NumericUpDownPaginatedCacheCapacity_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.CachePolicy.PaginatedPipelineCapacity = (int)numericUpDownPaginatedCacheCapacity.Value;
            _IsDirty = true;
        }

        private void NumericUpDownConcurrentPipelines_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.MaxConcurrentPipelines = (int)numericUpDownConcurrentPipelines.Value;
            _IsDirty = true;
        }

        private void numericUpDownPort_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            _Port = (int)numericUpDownPort.Value;
            UpdateServerUri();
            UpdateServerUriLabel();
            _IsDirty = true;
        }

        /// <summary>
        /// The designer allows 0–86400 for this value.
        /// </summary>
        private void numericUpDownTimeout_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.AgentProperties.SecondsToWaitForResponse = (int)numericUpDownTimeout.Value;
            _IsDirty = true;
        }

        /// <summary>
        /// The designer allows 0–600000 for this value.
        /// </summary>
        private void numericUpDownPingDelay_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            Settings.AgentProperties.PingDelay = (int)numericUpDownPingDelay.Value;
            _IsDirty = true;
        }

        private int GetPort()
        {
            if (string.IsNullOrEmpty(Settings.AgentProperties.EndpointBaseUrl))
            {
                return ServerConstants.ServiceDefaultPortNumberDataServices;
            }
            return Int32.TryParse(Settings.AgentProperties.EndpointBaseUrl.Split(":").Last(), out int port) ? port : 0;
        }

        private string GetServer()
        {
            if (string.IsNullOrEmpty(Settings.AgentProperties.EndpointBaseUrl))
            {
                return string.Empty;
            }

            var urlComponents = Settings.AgentProperties.EndpointBaseUrl.Split(":")[..^1];

            return string.Concat(urlComponents.Select(urlComps => ":" + urlComps))[1..];
        }

        /// <summary>
        /// Each info icon gets its localized tooltip; these texts do not depend on Settings, so
        /// they are set once at construction.
        /// </summary>
        private void SetInfoBoxTexts()
        {
            InfoIconMaxCCPipelines.SetToolTipText(LocalizableControls.MaxConcurrentApiPipelines);
            InfoIconNPPCacheCap.SetToolTipText(LocalizableControls.NonPaginatedPipelineCacheCapacity);
            InfoIconNPCacheTTL.SetToolTipText(LocalizableControls.NonPaginatedAPICacheTTL);
            InfoIconPPCacheCap.SetToolTipText(LocalizableControls.PaginatedPipelineCacheCapacity);
            InfoIconPCacheTTL.SetToolTipText(LocalizableControls.PaginatedAPICacheTTL);
            InfoIconReqValidatorLogs.SetToolTipText(LocalizableControls.RequestValidatorLogsInfo);
            InfoIconProcessorLogs.SetToolTipText(LocalizableControls.ProcessorLogsInfo);
            InfoIconFileUploads.SetToolTipText(LocalizableControls.EnableFileUploads);
            InfoIconFileDownloads.SetToolTipText(LocalizableControls.EnableFileDownloads);
            InfoIconAgentCheckbox.SetToolTipText(LocalizableControls.ActAsARelay);
            InfoIconAgentServerName.SetToolTipText(LocalizableControls.AgentName);
            InfoIconRelayServerURI.SetToolTipText(LocalizableControls.RelayServerURI);
            InfoIconPort.SetToolTipText(LocalizableControls.AgentPort);
            InfoIconTimeout.SetToolTipText(LocalizableControls.AgentIdleTimeout);
            InfoIconPingDelay.SetToolTipText(LocalizableControls.AgentPingDelay);
        }

        /// <summary>
        /// Disposes the designer container before handing over to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The ranges set here bound every value the handlers can write:
        /// concurrent pipelines 1–1000, cache capacities 10–1000, cache time-to-live values from
        /// 1000 up to 10000 or 60000, and port 0–65535 starting at 9261.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            InfoIconPPCacheCap = new InfoIcon();
            numericUpDownPaginatedCacheCapacity = new SelmerelNumericUpDown();
            label5 = new Label();
            InfoIconNPPCacheCap = new InfoIcon();
            InfoIconNPCacheTTL = new InfoIcon();
            InfoIconPCacheTTL = new InfoIcon();
            InfoIconMaxCCPipelines = new InfoIcon();
            numericUpDownPaginatedCacheTime = new SelmerelNumericUpDown();
            labelPaginatedApiCache = new Label();
            numericUpDownNonPaginatedPipelineCapacity = new SelmerelNumericUpDown();
            labelMaxAPIPipelines = new Label();
            numericUpDownNonPaginatedCacheTime = new SelmerelNumericUpDown();
            labelNonPaginatedApiCache = new Label();
            numericUpDownConcurrentPipelines = new SelmerelNumericUpDown();
            labelApiPipeline = new Label();
            groupBox2 = new GroupBox();
            label4 = new Label();
            label3 = new Label();
            InfoIconProcessorLogs = new InfoIcon();
            InfoIconReqValidatorLogs = new InfoIcon();
            labelDays = new Label();
            comboBoxProcessorLogs = new EnumComboBox();
            comboBoxValidatorLog = new EnumComboBox();
            numericUpDownPurgeEventLogsAfter = new SelmerelNumericUpDown();
            labelPurge = new Label();
            groupBox3 = new GroupBox();
            label10 = new Label();
            selmerelNumericUpDownPurgeFrequency = new SelmerelNumericUpDown();
            label15 = new Label();
            label2 = new Label();
            selmerelNumericUpDownFileExpiry = new SelmerelNumericUpDown();
            label6 = new Label();
            label1 = new Label();
            filePathTextBoxAndButtonControl1 = new FilePathTextBoxAndButtonControl();
            InfoIconFileDownloads = new InfoIcon();
            InfoIconFileUploads = new InfoIcon();
            checkBoxFileDownload = new CheckBox();
            checkBoxFileUpload = new CheckBox();
            groupBoxServiceType = new GroupBox();
            InfoIconAgentCheckbox = new InfoIcon();
            checkBoxEnableAgent = new CheckBox();
            groupBoxAgentConfig = new GroupBox();
            buttonTestConnection = new Button();
            label14 = new Label();
            label13 = new Label();
            InfoIconTimeout = new InfoIcon();
            InfoIconPingDelay = new InfoIcon();
            numericUpDownTimeout = new SelmerelNumericUpDown();
            label12 = new Label();
            numericUpDownPingDelay = new SelmerelNumericUpDown();
            label11 = new Label();
            labelServerURI = new Label();
            numericUpDownPort = new SelmerelNumericUpDown();
            InfoIconPort = new InfoIcon();
            label9 = new Label();
            InfoIconRelayServerURI = new InfoIcon();
            InfoIconAgentServerName = new InfoIcon();
            textBoxServer = new TextBox();
            label7 = new Label();
            textBoxAgentName = new TextBox();
            label8 = new Label();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)InfoIconPPCacheCap).BeginInit();
            ((ISupportInitialize)numericUpDownPaginatedCacheCapacity).BeginInit();
            ((ISupportInitialize)InfoIconNPPCacheCap).BeginInit();
            ((ISupportInitialize)InfoIconNPCacheTTL).BeginInit();
            ((ISupportInitialize)InfoIconPCacheTTL).BeginInit();
            ((ISupportInitialize)InfoIconMaxCCPipelines).BeginInit();
            ((ISupportInitialize)numericUpDownPaginatedCacheTime).BeginInit();
            ((ISupportInitialize)numericUpDownNonPaginatedPipelineCapacity).BeginInit();
            ((ISupportInitialize)numericUpDownNonPaginatedCacheTime).BeginInit();
            ((ISupportInitialize)numericUpDownConcurrentPipelines).BeginInit();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)InfoIconProcessorLogs).BeginInit();
            ((ISupportInitialize)InfoIconReqValidatorLogs).BeginInit();
            ((ISupportInitialize)numericUpDownPurgeEventLogsAfter).BeginInit();
            groupBox3.SuspendLayout();
            ((ISupportInitialize)selmerelNumericUpDownPurgeFrequency).BeginInit();
            ((ISupportInitialize)selmerelNumericUpDownFileExpiry).BeginInit();
            ((ISupportInitialize)InfoIconFileDownloads).BeginInit();
            ((ISupportInitialize)InfoIconFileUploads).BeginInit();
            groupBoxServiceType.SuspendLayout();
            ((ISupportInitialize)InfoIconAgentCheckbox).BeginInit();
            groupBoxAgentConfig.SuspendLayout();
            ((ISupportInitialize)InfoIconTimeout).BeginInit();
            ((ISupportInitialize)InfoIconPingDelay).BeginInit();
            ((ISupportInitialize)numericUpDownTimeout).BeginInit();
            ((ISupportInitialize)numericUpDownPingDelay).BeginInit();
            ((ISupportInitialize)numericUpDownPort).BeginInit();
            ((ISupportInitialize)InfoIconPort).BeginInit();
            ((ISupportInitialize)InfoIconRelayServerURI).BeginInit();
            ((ISupportInitialize)InfoIconAgentServerName).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(InfoIconPPCacheCap);
            groupBox1.Controls.Add(numericUpDownPaginatedCacheCapacity);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(InfoIconNPPCacheCap);
            groupBox1.Controls.Add(InfoIconNPCacheTTL);
            groupBox1.Controls.Add(InfoIconPCacheTTL);
            groupBox1.Controls.Add(InfoIconMaxCCPipelines);
            groupBox1.Controls.Add(numericUpDownPaginatedCacheTime);
            groupBox1.Controls.Add(labelPaginatedApiCache);
            groupBox1.Controls.Add(numericUpDownNonPaginatedPipelineCapacity);
            groupBox1.Controls.Add(labelMaxAPIPipelines);
            groupBox1.Controls.Add(numericUpDownNonPaginatedCacheTime);
            groupBox1.Controls.Add(labelNonPaginatedApiCache);
            groupBox1.Controls.Add(numericUpDownConcurrentPipelines);
            groupBox1.Controls.Add(labelApiPipeline);
            groupBox1.Location = new Point(13, 18);
            groupBox1.Margin = new Padding(3, 4, 3, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(3, 4, 3, 4);
            groupBox1.Size = new Size(594, 285);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = LocalizableControls.RuntimeCaching;
            // 
            // InfoIconPPCacheCap
            // 
            InfoIconPPCacheCap.Location = new Point(430, 189);
            InfoIconPPCacheCap.Margin = new Padding(3, 4, 3, 4);
            InfoIconPPCacheCap.Name = "InfoIconPPCacheCap";
            InfoIconPPCacheCap.Size = new Size(24, 28);
            InfoIconPPCacheCap.TabIndex = 15;
            InfoIconPPCacheCap.TabStop = false;
            // 
            // numericUpDownPaginatedCacheCapacity
            // 
            numericUpDownPaginatedCacheCapacity.Location = new Point(304, 186);
            numericUpDownPaginatedCacheCapacity.Margin = new Padding(3, 4, 3, 4);
            numericUpDownPaginatedCacheCapacity.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDownPaginatedCacheCapacity.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            numericUpDownPaginatedCacheCapacity.Name = "numericUpDownPaginatedCacheCapacity";
            numericUpDownPaginatedCacheCapacity.Size = new Size(120, 27);
            numericUpDownPaginatedCacheCapacity.TabIndex = 14;
            numericUpDownPaginatedCacheCapacity.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(6, 190);
            label5.Name = "label5";
            label5.Size = new Size(244, 20);
            label5.TabIndex = 13;
            label5.Text = LocalizableControls.CacheCapacityPaginated;
            // 
            // InfoIconNPPCacheCap
            // 
            InfoIconNPPCacheCap.Location = new Point(431, 94);
            InfoIconNPPCacheCap.Margin = new Padding(3, 4, 3, 4);
            InfoIconNPPCacheCap.Name = "InfoIconNPPCacheCap";
            InfoIconNPPCacheCap.Size = new Size(24, 28);
            InfoIconNPPCacheCap.TabIndex = 12;
            InfoIconNPPCacheCap.TabStop = false;
            // 
            // InfoIconNPCacheTTL
            // 
            InfoIconNPCacheTTL.Location = new Point(431, 141);
            InfoIconNPCacheTTL.Margin = new Padding(3, 4, 3, 4);
            InfoIconNPCacheTTL.Name = "InfoIconNPCacheTTL";
            InfoIconNPCacheTTL.Size = new Size(24, 28);
            InfoIconNPCacheTTL.TabIndex = 11;
            InfoIconNPCacheTTL.TabStop = false;
            // 
            // InfoIconPCacheTTL
            // 
            InfoIconPCacheTTL.Location = new Point(431, 236);
            InfoIconPCacheTTL.Margin = new Padding(3, 4, 3, 4);
            InfoIconPCacheTTL.Name = "InfoIconPCacheTTL";
            InfoIconPCacheTTL.Size = new Size(24, 28);
            InfoIconPCacheTTL.TabIndex = 10;
            InfoIconPCacheTTL.TabStop = false;
            // 
            // InfoIconMaxCCPipelines
            // 
            InfoIconMaxCCPipelines.Location = new Point(431, 47);
            InfoIconMaxCCPipelines.Margin = new Padding(3, 4, 3, 4);
            InfoIconMaxCCPipelines.Name = "InfoIconMaxCCPipelines";
            InfoIconMaxCCPipelines.Size = new Size(24, 28);
            InfoIconMaxCCPipelines.TabIndex = 8;
            InfoIconMaxCCPipelines.TabStop = false;
            // 
            // numericUpDownPaginatedCacheTime
            // 
            numericUpDownPaginatedCacheTime.Location = new Point(305, 234);
            numericUpDownPaginatedCacheTime.Margin = new Padding(3, 4, 3, 4);
            numericUpDownPaginatedCacheTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDownPaginatedCacheTime.Minimum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDownPaginatedCacheTime.Name = "numericUpDownPaginatedCacheTime";
            numericUpDownPaginatedCacheTime.Size = new Size(120, 27);
            numericUpDownPaginatedCacheTime.TabIndex = 7;
            numericUpDownPaginatedCacheTime.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // labelPaginatedApiCache
            // 
            labelPaginatedApiCache.AutoSize = true;
            labelPaginatedApiCache.Location = new Point(7, 238);
            labelPaginatedApiCache.Name = "labelPaginatedApiCache";
            labelPaginatedApiCache.Size = new Size(266, 20);
            labelPaginatedApiCache.TabIndex = 6;
            labelPaginatedApiCache.Text = LocalizableControls.TtlPaginatedApi;
            // 
            // numericUpDownNonPaginatedPipelineCapacity
            // 
            numericUpDownNonPaginatedPipelineCapacity.Location = new Point(305, 91);
            numericUpDownNonPaginatedPipelineCapacity.Margin = new Padding(3, 4, 3, 4);
            numericUpDownNonPaginatedPipelineCapacity.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDownNonPaginatedPipelineCapacity.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            numericUpDownNonPaginatedPipelineCapacity.Name = "numericUpDownNonPaginatedPipelineCapacity";
            numericUpDownNonPaginatedPipelineCapacity.Size = new Size(120, 27);
            numericUpDownNonPaginatedPipelineCapacity.TabIndex = 5;
            numericUpDownNonPaginatedPipelineCapacity.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // labelMaxAPIPipelines
            // 
            labelMaxAPIPipelines.AutoSize = true;
            labelMaxAPIPipelines.Location = new Point(7, 95);
            labelMaxAPIPipelines.Name = "labelMaxAPIPipelines";
            labelMaxAPIPipelines.Size = new Size(278, 20);
            labelMaxAPIPipelines.TabIndex = 4;
            labelMaxAPIPipelines.Text = LocalizableControls.NonPaginatedCacheCapacity;
            // 
            // numericUpDownNonPaginatedCacheTime
            // 
            numericUpDownNonPaginatedCacheTime.Location = new Point(304, 139);
            numericUpDownNonPaginatedCacheTime.Margin = new Padding(3, 4, 3, 4);
            numericUpDownNonPaginatedCacheTime.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            numericUpDownNonPaginatedCacheTime.Minimum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDownNonPaginatedCacheTime.Name = "numericUpDownNonPaginatedCacheTime";
            numericUpDownNonPaginatedCacheTime.Size = new Size(120, 27);
            numericUpDownNonPaginatedCacheTime.TabIndex = 3;
            numericUpDownNonPaginatedCacheTime.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // labelNonPaginatedApiCache
            // 
            labelNonPaginatedApiCache.AutoSize = true;
            labelNonPaginatedApiCache.Location = new Point(6, 142);
            labelNonPaginatedApiCache.Name = "labelNonPaginatedApiCache";
            labelNonPaginatedApiCache.Size = new Size(302, 20);
            labelNonPaginatedApiCache.TabIndex = 2;
            labelNonPaginatedApiCache.Text = LocalizableControls.TtlNonPaginatedPipeline;
            // 
            // numericUpDownConcurrentPipelines
            // 
            numericUpDownConcurrentPipelines.Location = new Point(305, 44);
            numericUpDownConcurrentPipelines.Margin = new Padding(3, 4, 3, 4);
            numericUpDownConcurrentPipelines.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDownConcurrentPipelines.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDownConcurrentPipelines.Name = "numericUpDownConcurrentPipelines";
            numericUpDownConcurrentPipelines.Size = new Size(120, 27);
            numericUpDownConcurrentPipelines.TabIndex = 1;
            numericUpDownConcurrentPipelines.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelApiPipeline
            // 
            labelApiPipeline.AutoSize = true;
            labelApiPipeline.Location = new Point(7, 48);
            labelApiPipeline.Name = "labelApiPipeline";
            labelApiPipeline.Size = new Size(205, 20);
            labelApiPipeline.TabIndex = 0;
            labelApiPipeline.Text = LocalizableControls.MaxConcurrentPipelines;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(InfoIconProcessorLogs);
            groupBox2.Controls.Add(InfoIconReqValidatorLogs);
            groupBox2.Controls.Add(labelDays);
            groupBox2.Controls.Add(comboBoxProcessorLogs);
            groupBox2.Controls.Add(comboBoxValidatorLog);
            groupBox2.Controls.Add(numericUpDownPurgeEventLogsAfter);
            groupBox2.Controls.Add(labelPurge);
            groupBox2.Location = new Point(13, 310);
            groupBox2.Margin = new Padding(3, 4, 3, 4);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(3, 4, 3, 4);
            groupBox2.Size = new Size(594, 172);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = LocalizableControls.RuntimeTracing;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(7, 82);
            label4.Name = "label4";
            label4.Size = new Size(110, 20);
            label4.TabIndex = 18;
            label4.Text = LocalizableControls.ProcessorTraces;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(7, 35);
            label3.Name = "label3";
            label3.Size = new Size(164, 20);
            label3.TabIndex = 17;
            label3.Text = LocalizableControls.RequestValidatorTraces;
            // 
            // InfoIconProcessorLogs
            // 
            InfoIconProcessorLogs.Location = new Point(431, 80);
            InfoIconProcessorLogs.Margin = new Padding(3, 4, 3, 4);
            InfoIconProcessorLogs.Name = "InfoIconProcessorLogs";
            InfoIconProcessorLogs.Size = new Size(24, 30);
            InfoIconProcessorLogs.TabIndex = 15;
            InfoIconProcessorLogs.TabStop = false;
            // 
            // InfoIconReqValidatorLogs
            // 
            InfoIconReqValidatorLogs.Location = new Point(431, 32);
            InfoIconReqValidatorLogs.Margin = new Padding(3, 4, 3, 4);
            InfoIconReqValidatorLogs.Name = "InfoIconReqValidatorLogs";
            InfoIconReqValidatorLogs.Size = new Size(24, 30);
            InfoIconReqValidatorLogs.TabIndex = 14;
            InfoIconReqValidatorLogs.TabStop = false;
            // 
            // labelDays
            // 
            labelDays.AutoSize = true;
            labelDays.Location = new Point(432, 130);
            labelDays.Name = "labelDays";
            labelDays.Size = new Size(51, 20);
            labelDays.TabIndex = 13;
            labelDays.Text = LocalizableControls.Days;
            // 
            // comboBoxProcessorLogs
            // 
            comboBoxProcessorLogs.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxProcessorLogs.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxProcessorLogs.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxProcessorLogs.FormattingEnabled = true;
            comboBoxProcessorLogs.Location = new Point(305, 78);
            comboBoxProcessorLogs.Margin = new Padding(3, 4, 3, 4);
            comboBoxProcessorLogs.Name = "comboBoxProcessorLogs";
            comboBoxProcessorLogs.Size = new Size(121, 28);
            comboBoxProcessorLogs.TabIndex = 12;
            // 
            // comboBoxValidatorLog
            // 
            comboBoxValidatorLog.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBoxValidatorLog.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBoxValidatorLog.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxValidatorLog.FormattingEnabled = true;
            comboBoxValidatorLog.Location = new Point(305, 30);
            comboBoxValidatorLog.Margin = new Padding(3, 4, 3, 4);
            comboBoxValidatorLog.Name = "comboBoxValidatorLog";
            comboBoxValidatorLog.Size = new Size(121, 28);
            comboBoxValidatorLog.TabIndex = 11;
            // 
            // numericUpDownPurgeEventLogsAfter
            // 
            numericUpDownPurgeEventLogsAfter.Location = new Point(305, 126);
            numericUpDownPurgeEventLogsAfter.Margin = new Padding(3, 4, 3, 4);
            numericUpDownPurgeEventLogsAfter.Name = "numericUpDownPurgeEventLogsAfter";
            numericUpDownPurgeEventLogsAfter.Size = new Size(121, 27);
            numericUpDownPurgeEventLogsAfter.TabIndex = 9;
            // 
            // labelPurge
            // 
            labelPurge.AutoSize = true;
            labelPurge.Location = new Point(7, 130);
            labelPurge.Name = "labelPurge";
            labelPurge.Size = new Size(162, 20);
            labelPurge.TabIndex = 8;
            labelPurge.Text = LocalizableControls.PurgeApiRuntimeTracesAfter;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label10);
            groupBox3.Controls.Add(selmerelNumericUpDownPurgeFrequency);
            groupBox3.Controls.Add(label15);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(selmerelNumericUpDownFileExpiry);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(filePathTextBoxAndButtonControl1);
            groupBox3.Controls.Add(InfoIconFileDownloads);
            groupBox3.Controls.Add(InfoIconFileUploads);
            groupBox3.Controls.Add(checkBoxFileDownload);
            groupBox3.Controls.Add(checkBoxFileUpload);
            groupBox3.Location = new Point(13, 490);
            groupBox3.Margin = new Padding(3, 4, 3, 4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(3, 4, 3, 4);
            groupBox3.Size = new Size(594, 289);
            groupBox3.TabIndex = 4;
            groupBox3.TabStop = false;
            groupBox3.Text = LocalizableControls.ApiFileInfoConfig;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(432, 175);
            label10.Name = "label10";
            label10.Size = new Size(71, 20);
            label10.TabIndex = 25;
            label10.Text = LocalizableControls.Minutes;
            // 
            // selmerelNumericUpDownPurgeFrequency
            // 
            selmerelNumericUpDownPurgeFrequency.Location = new Point(305, 170);
            selmerelNumericUpDownPurgeFrequency.Margin = new Padding(3, 4, 3, 4);
            selmerelNumericUpDownPurgeFrequency.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            selmerelNumericUpDownPurgeFrequency.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            selmerelNumericUpDownPurgeFrequency.Name = "selmerelNumericUpDownPurgeFrequency";
            selmerelNumericUpDownPurgeFrequency.Size = new Size(121, 27);
            selmerelNumericUpDownPurgeFrequency.TabIndex = 24;
            selmerelNumericUpDownPurgeFrequency.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(7, 173);
            label15.Name = "label15";
            label15.Size = new Size(224, 20);
            label15.TabIndex = 23;
            label15.Text = LocalizableControls.DirectoryPurge;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(432, 136);
            label2.Name = "label2";
            label2.Size = new Size(58, 20);
            label2.TabIndex = 22;
            label2.Text = LocalizableControls.Hours;
            // 
            // selmerelNumericUpDownFileExpiry
            // 
            selmerelNumericUpDownFileExpiry.Location = new Point(305, 133);
            selmerelNumericUpDownFileExpiry.Margin = new Padding(3, 4, 3, 4);
            selmerelNumericUpDownFileExpiry.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            selmerelNumericUpDownFileExpiry.Name = "selmerelNumericUpDownFileExpiry";
            selmerelNumericUpDownFileExpiry.Size = new Size(121, 27);
            selmerelNumericUpDownFileExpiry.TabIndex = 21;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(7, 136);
            label6.Name = "label6";
            label6.Size = new Size(143, 20);
            label6.TabIndex = 20;
            label6.Text = LocalizableControls.FileExpTime;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(7, 210);
            label1.Name = "label1";
            label1.Size = new Size(145, 20);
            label1.TabIndex = 13;
            label1.Text = LocalizableControls.ServerFileDirec;
            // 
            // filePathTextBoxAndButtonControl1
            // 
            filePathTextBoxAndButtonControl1.AllowFileEdit = true;
            filePathTextBoxAndButtonControl1.AllowSkinning = true;
            filePathTextBoxAndButtonControl1.ApplyControlFormatting = false;
            filePathTextBoxAndButtonControl1.BackColor = SystemColors.ControlLightLight;
            filePathTextBoxAndButtonControl1.DesignerContext = null;
            filePathTextBoxAndButtonControl1.FileContext = null;
            filePathTextBoxAndButtonControl1.FileTypes = new FileType[] { FileType.Directory };
            filePathTextBoxAndButtonControl1.FileUsage = FileUsage.Read;
            filePathTextBoxAndButtonControl1.IsDirectory = true;
            filePathTextBoxAndButtonControl1.Location = new Point(166, 211);
            filePathTextBoxAndButtonControl1.Margin = new Padding(4, 5, 4, 5);
            filePathTextBoxAndButtonControl1.Name = "filePathTextBoxAndButtonControl1";
            filePathTextBoxAndButtonControl1.OverrideLocalRestriction = false;
            filePathTextBoxAndButtonControl1.Size = new Size(421, 61);
            filePathTextBoxAndButtonControl1.SuspendFocusBasedNotification = false;
            filePathTextBoxAndButtonControl1.TabIndex = 19;
            // 
            // InfoIconFileDownloads
            // 
            InfoIconFileDownloads.Location = new Point(185, 94);
            InfoIconFileDownloads.Margin = new Padding(3, 4, 3, 4);
            InfoIconFileDownloads.Name = "InfoIconFileDownloads";
            InfoIconFileDownloads.Size = new Size(24, 30);
            InfoIconFileDownloads.TabIndex = 18;
            InfoIconFileDownloads.TabStop = false;
            // 
            // InfoIconFileUploads
            // 
            InfoIconFileUploads.Location = new Point(185, 44);
            InfoIconFileUploads.Margin = new Padding(3, 4, 3, 4);
            InfoIconFileUploads.Name = "InfoIconFileUploads";
            InfoIconFileUploads.Size = new Size(24, 30);
            InfoIconFileUploads.TabIndex = 17;
            InfoIconFileUploads.TabStop = false;
            // 
            // checkBoxFileDownload
            // 
            checkBoxFileDownload.AutoSize = true;
            checkBoxFileDownload.Location = new Point(10, 91);
            checkBoxFileDownload.Margin = new Padding(3, 4, 3, 4);
            checkBoxFileDownload.Name = "checkBoxFileDownload";
            checkBoxFileDownload.Size = new Size(182, 24);
            checkBoxFileDownload.TabIndex = 16;
            checkBoxFileDownload.Text = LocalizableControls.EnableDownloads;
            checkBoxFileDownload.UseVisualStyleBackColor = true;
            // 
            // checkBoxFileUpload
            // 
            checkBoxFileUpload.AutoSize = true;
            checkBoxFileUpload.Location = new Point(10, 41);
            checkBoxFileUpload.Margin = new Padding(3, 4, 3, 4);
            checkBoxFileUpload.Name = "checkBoxFileUpload";
            checkBoxFileUpload.Size = new Size(162, 24);
            checkBoxFileUpload.TabIndex = 15;
            checkBoxFileUpload.Text = LocalizableControls.EnableUploads;
            checkBoxFileUpload.UseVisualStyleBackColor = true;
            // 
            // groupBoxServiceType
            // 
            groupBoxServiceType.Controls.Add(InfoIconAgentCheckbox);
            groupBoxServiceType.Controls.Add(checkBoxEnableAgent);
            groupBoxServiceType.Location = new Point(13, 787);
            groupBoxServiceType.Margin = new Padding(3, 4, 3, 4);
            groupBoxServiceType.Name = "groupBoxServiceType";
            groupBoxServiceType.Padding = new Padding(3, 4, 3, 4);
            groupBoxServiceType.Size = new Size(594, 75);
            groupBoxServiceType.TabIndex = 5;
            groupBoxServiceType.TabStop = false;
            groupBoxServiceType.Text = LocalizableControls.ServerTypeConfig;
            // 
            // InfoIconAgentCheckbox
            // 
            InfoIconAgentCheckbox.Location = new Point(249, 34);
            InfoIconAgentCheckbox.Name = "InfoIconAgentCheckbox";
            InfoIconAgentCheckbox.Size = new Size(24, 30);
            InfoIconAgentCheckbox.TabIndex = 0;
            InfoIconAgentCheckbox.TabStop = false;
            // 
            // checkBoxEnableAgent
            // 
            checkBoxEnableAgent.AutoSize = true;
            checkBoxEnableAgent.Location = new Point(10, 34);
            checkBoxEnableAgent.Margin = new Padding(3, 4, 3, 4);
            checkBoxEnableAgent.Name = "checkBoxEnableAgent";
            checkBoxEnableAgent.Size = new Size(235, 24);
            checkBoxEnableAgent.TabIndex = 0;
            checkBoxEnableAgent.Text = LocalizableControls.ActAsRely;
            checkBoxEnableAgent.UseVisualStyleBackColor = true;
            // 
            // groupBoxAgentConfig
            // 
            groupBoxAgentConfig.Controls.Add(buttonTestConnection);
            groupBoxAgentConfig.Controls.Add(label14);
            groupBoxAgentConfig.Controls.Add(label13);
            groupBoxAgentConfig.Controls.Add(InfoIconTimeout);
            groupBoxAgentConfig.Controls.Add(InfoIconPingDelay);
            groupBoxAgentConfig.Controls.Add(numericUpDownTimeout);
            groupBoxAgentConfig.Controls.Add(label12);
            groupBoxAgentConfig.Controls.Add(numericUpDownPingDelay);
            groupBoxAgentConfig.Controls.Add(label11);
            groupBoxAgentConfig.Controls.Add(labelServerURI);
            groupBoxAgentConfig.Controls.Add(numericUpDownPort);
            groupBoxAgentConfig.Controls.Add(InfoIconPort);
            groupBoxAgentConfig.Controls.Add(label9);
            groupBoxAgentConfig.Controls.Add(InfoIconRelayServerURI);
            groupBoxAgentConfig.Controls.Add(InfoIconAgentServerName);
            groupBoxAgentConfig.Controls.Add(textBoxServer);
            groupBoxAgentConfig.Controls.Add(label7);
            groupBoxAgentConfig.Controls.Add(textBoxAgentName);
            groupBoxAgentConfig.Controls.Add(label8);
            groupBoxAgentConfig.Location = new Point(13, 870);
            groupBoxAgentConfig.Margin = new Padding(3, 4, 3, 4);
            groupBoxAgentConfig.Name = "groupBoxAgentConfig";
            groupBoxAgentConfig.Padding = new Padding(3, 4, 3, 4);
            groupBoxAgentConfig.Size = new Size(594, 265);
            groupBoxAgentConfig.TabIndex = 25;
            groupBoxAgentConfig.TabStop = false;
            groupBoxAgentConfig.Text = LocalizableControls.ConfigAgent;
            // 
            // buttonTestConnection
            // 
            buttonTestConnection.Location = new Point(460, 204);
            buttonTestConnection.Margin = new Padding(3, 4, 3, 4);
            buttonTestConnection.Name = "buttonTestConnection";
            buttonTestConnection.Size = new Size(121, 34);
            buttonTestConnection.TabIndex = 41;
            buttonTestConnection.Text = LocalizableControls.TestConnection;
            buttonTestConnection.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(230, 216);
            label14.Name = "label14";
            label14.Size = new Size(101, 20);
            label14.TabIndex = 40;
            label14.Text = LocalizableControls.MilliSeconds;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(230, 181);
            label13.Name = "label13";
            label13.Size = new Size(101, 20);
            label13.TabIndex = 39;
            label13.Text = LocalizableControls.MilliSeconds;
            // 
            // InfoIconTimeout
            // 
            InfoIconTimeout.Location = new Point(334, 180);
            InfoIconTimeout.Margin = new Padding(3, 4, 3, 4);
            InfoIconTimeout.Name = "InfoIconTimeout";
            InfoIconTimeout.Size = new Size(24, 30);
            InfoIconTimeout.TabIndex = 38;
            InfoIconTimeout.TabStop = false;
            // 
            // InfoIconPingDelay
            // 
            InfoIconPingDelay.Location = new Point(334, 215);
            InfoIconPingDelay.Margin = new Padding(3, 4, 3, 4);
            InfoIconPingDelay.Name = "InfoIconPingDelay";
            InfoIconPingDelay.Size = new Size(24, 30);
            InfoIconPingDelay.TabIndex = 37;
            InfoIconPingDelay.TabStop = false;
            // 
            // numericUpDownTimeout
            // 
            numericUpDownTimeout.Location = new Point(107, 174);
            numericUpDownTimeout.Margin = new Padding(3, 4, 3, 4);
            numericUpDownTimeout.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            numericUpDownTimeout.Name = "numericUpDownTimeout";
            numericUpDownTimeout.Size = new Size(120, 27);
            numericUpDownTimeout.TabIndex = 36;
            numericUpDownTimeout.ValueChanged += numericUpDownTimeout_ValueChanged;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(10, 175);
            label12.Name = "label12";
            label12.Size = new Size(67, 20);
            label12.TabIndex = 35;
            label12.Text = "Timeout:";
            // 
            // numericUpDownPingDelay
            // 
            numericUpDownPingDelay.Location = new Point(107, 209);
            numericUpDownPingDelay.Margin = new Padding(3, 4, 3, 4);
            numericUpDownPingDelay.Maximum = new decimal(new int[] { 600000, 0, 0, 0 });
            numericUpDownPingDelay.Name = "numericUpDownPingDelay";
            numericUpDownPingDelay.Size = new Size(120, 27);
            numericUpDownPingDelay.TabIndex = 34;
            numericUpDownPingDelay.ValueChanged += numericUpDownPingDelay_ValueChanged;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(10, 210);
            label11.Name = "label11";
            label11.Size = new Size(83, 20);
            label11.TabIndex = 33;
            label11.Text = LocalizableControls.PingDelay;
            // 
            // labelServerURI
            // 
            labelServerURI.AutoSize = true;
            labelServerURI.Location = new Point(104, 109);
            labelServerURI.Name = "labelServerURI";
            labelServerURI.Size = new Size(18, 20);
            labelServerURI.TabIndex = 32;
            labelServerURI.Text = LocalizableControls.Dots;
            // 
            // numericUpDownPort
            // 
            numericUpDownPort.Location = new Point(107, 139);
            numericUpDownPort.Margin = new Padding(3, 4, 3, 4);
            numericUpDownPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            numericUpDownPort.Name = "numericUpDownPort";
            numericUpDownPort.Size = new Size(120, 27);
            numericUpDownPort.TabIndex = 30;
            numericUpDownPort.Value = new decimal(new int[] { 9261, 0, 0, 0 });
            numericUpDownPort.ValueChanged += numericUpDownPort_ValueChanged;
            // 
            // InfoIconPort
            // 
            InfoIconPort.Location = new Point(233, 142);
            InfoIconPort.Margin = new Padding(3, 4, 3, 4);
            InfoIconPort.Name = "InfoIconPort";
            InfoIconPort.Size = new Size(24, 30);
            InfoIconPort.TabIndex = 29;
            InfoIconPort.TabStop = false;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(10, 140);
            label9.Name = "label9";
            label9.Size = new Size(38, 20);
            label9.TabIndex = 27;
            label9.Text = LocalizableControls.Port;
            // 
            // InfoIconRelayServerURI
            // 
            InfoIconRelayServerURI.Location = new Point(557, 66);
            InfoIconRelayServerURI.Margin = new Padding(3, 4, 3, 4);
            InfoIconRelayServerURI.Name = "InfoIconRelayServerURI";
            InfoIconRelayServerURI.Size = new Size(24, 30);
            InfoIconRelayServerURI.TabIndex = 26;
            InfoIconRelayServerURI.TabStop = false;
            // 
            // InfoIconAgentServerName
            // 
            InfoIconAgentServerName.Location = new Point(557, 32);
            InfoIconAgentServerName.Margin = new Padding(3, 4, 3, 4);
            InfoIconAgentServerName.Name = "InfoIconAgentServerName";
            InfoIconAgentServerName.Size = new Size(24, 30);
            InfoIconAgentServerName.TabIndex = 25;
            InfoIconAgentServerName.TabStop = false;
            // 
            // textBoxServer
            // 
            textBoxServer.Location = new Point(157, 69);
            textBoxServer.Margin = new Padding(3, 4, 3, 4);
            textBoxServer.Name = "textBoxServer";
            textBoxServer.Size = new Size(394, 27);
            textBoxServer.TabIndex = 4;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(10, 39);
            label7.Name = "label7";
            label7.Size = new Size(141, 20);
            label7.TabIndex = 1;
            label7.Text = LocalizableControls.AgentServerName;
            // 
            // textBoxAgentName
            // 
            textBoxAgentName.Location = new Point(157, 34);
            textBoxAgentName.Margin = new Padding(3, 4, 3, 4);
            textBoxAgentName.Name = "textBoxAgentName";
            textBoxAgentName.Size = new Size(394, 27);
            textBoxAgentName.TabIndex = 3;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(10, 73);
            label8.Name = "label8";
            label8.Size = new Size(120, 20);
            label8.TabIndex = 2;
            label8.Text = LocalizableControls.RelayServerUrl;
            // 
            // PublishingServerProfileEditor
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            Controls.Add(groupBoxAgentConfig);
            Controls.Add(groupBoxServiceType);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Margin = new Padding(4, 6, 4, 6);
            Name = "PublishingServerProfileEditor";
            Size = new Size(620, 1185);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)InfoIconPPCacheCap).EndInit();
            ((ISupportInitialize)numericUpDownPaginatedCacheCapacity).EndInit();
            ((ISupportInitialize)InfoIconNPPCacheCap).EndInit();
            ((ISupportInitialize)InfoIconNPCacheTTL).EndInit();
            ((ISupportInitialize)InfoIconPCacheTTL).EndInit();
            ((ISupportInitialize)InfoIconMaxCCPipelines).EndInit();
            ((ISupportInitialize)numericUpDownPaginatedCacheTime).EndInit();
            ((ISupportInitialize)numericUpDownNonPaginatedPipelineCapacity).EndInit();
            ((ISupportInitialize)numericUpDownNonPaginatedCacheTime).EndInit();
            ((ISupportInitialize)numericUpDownConcurrentPipelines).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)InfoIconProcessorLogs).EndInit();
            ((ISupportInitialize)InfoIconReqValidatorLogs).EndInit();
            ((ISupportInitialize)numericUpDownPurgeEventLogsAfter).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((ISupportInitialize)selmerelNumericUpDownPurgeFrequency).EndInit();
            ((ISupportInitialize)selmerelNumericUpDownFileExpiry).EndInit();
            ((ISupportInitialize)InfoIconFileDownloads).EndInit();
            ((ISupportInitialize)InfoIconFileUploads).EndInit();
            groupBoxServiceType.ResumeLayout(false);
            groupBoxServiceType.PerformLayout();
            ((ISupportInitialize)InfoIconAgentCheckbox).EndInit();
            groupBoxAgentConfig.ResumeLayout(false);
            groupBoxAgentConfig.PerformLayout();
            ((ISupportInitialize)InfoIconTimeout).EndInit();
            ((ISupportInitialize)InfoIconPingDelay).EndInit();
            ((ISupportInitialize)numericUpDownTimeout).EndInit();
            ((ISupportInitialize)numericUpDownPingDelay).EndInit();
            ((ISupportInitialize)numericUpDownPort).EndInit();
            ((ISupportInitialize)InfoIconPort).EndInit();
            ((ISupportInitialize)InfoIconRelayServerURI).EndInit();
            ((ISupportInitialize)InfoIconAgentServerName).EndInit();
            ResumeLayout(false);
        }
    }
}
