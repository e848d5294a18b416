/*
 * An editor control that binds one PublishingProperties object to form fields for pipeline
 * caching, log levels, file transfer, the agent endpoint and the developer portal link. Assigning
 * Settings detaches all handlers, enables the grid only for a non-null object, re-attaches the
 * handlers and copies every value into the controls. RefreshView raises _ModifiedByRefresh while
 * it fills the controls, so the change handlers ignore those programmatic edits. After that, each
 * value-change handler writes its control back into Settings and sets _IsDirty, which the host
 * reads with IsDirty and clears with ResetDirtyStatus. The agent EndpointBaseUrl is edited as two
 * parts, a server text and a port number, and rebuilt as "server:port" whenever either changes.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using QuaneniaSoftware.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using RestSharp;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ServerManager;
public partial class PublishingServerProfileEditorWpf : BaseUserControlWPF
{
    /// <summary>
    /// Backing field for Settings. The setter must go through OnInstanceChanged so that handlers
    /// and controls follow the new object.
    /// </summary>
    private PublishingProperties _Settings;
    public PublishingProperties Settings
    {
        get => _Settings;
        set
        {
            _Settings = value;
            OnInstanceChanged();
        }
    }


    /// <summary>
    /// Set only while RefreshView runs. Every change handler returns at once while it is true, so
    /// filling the controls neither writes back into Settings nor marks the profile dirty.
    /// </summary>
    private bool _ModifiedByRefresh;
    private bool _IsDirty;
    private bool _ServiceNameIsValid;
    /// <summary>
    /// _Port and _Server hold the two halves of EndpointBaseUrl. UpdateServerUri joins them, so a
    /// change to either one keeps the other's last value.
    /// </summary>
    private int _Port;
    /// <summary>
    /// The combo entry shown in place of LoggingLevel.Verbose. StringToLogLevel and
    /// LogLevelToString translate between the two.
    /// </summary>
    private const string AllLogs = "All";
    /// <summary>
    /// RefreshView compares this to the default profile name and disables the whole control on a
    /// match. It must therefore be set before Settings is assigned to affect that refresh.
    /// </summary>
    private string _ProfileName = string.Empty;
    private string _Server = string.Empty;

    /// <summary>
    /// Combo items and tooltips are filled once here. Change handlers are attached only later, when
    /// a non-null Settings is assigned.
    /// </summary>
    public PublishingServerProfileEditorWpf()
    {
        InitializeComponent();
        FillLogComboBoxes();
        SetInfoBoxTexts();
    }

    private void OnInstanceChanged()
    {
        // Handlers are removed first so that assigning Settings again does not subscribe them
        // twice. Removing a handler that was never added is a no-op for C# events.
        DetachEventHandlers();

        MainGrid.IsEnabled = Settings != null;

        if (Settings != null)
        {
            // Handlers are attached before RefreshView runs. The _ModifiedByRefresh flag keeps the
            // control updates that follow from reaching Settings.
            InitializeEventHandlers();
            RefreshView();
        }
    }

    public void SetProfileName(string name)
    {
        _ProfileName = name;
    }

    public bool IsDirty()
    {
        return _IsDirty;
    }

    public void ResetDirtyStatus()
    {
        _IsDirty = false;
    }

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;

        NumericUpDownConcurrentPipelines.Value = Settings.MaxConcurrentPipelines;
        NumericUpDownNonPaginatedPipelineCapacity.Value = Settings.CachePolicy.NonPaginatedPipelineCapacity;
        NumericUpDownNonPaginatedCacheTime.Value = Settings.CachePolicy.TimeToLiveNonPagintatedPipeline;
        NumericUpDownPaginatedCacheCapacity.Value = Settings.CachePolicy.PaginatedPipelineCapacity;
        NumericUpDownPaginatedCacheTime.Value = Settings.CachePolicy.TimeToLivePaginatedPipeline;

        // SelectedItem is set to a string. It only selects something when that string equals one
        // of the items added in FillLogComboBoxes.
        ComboBoxValidatorLog.SelectedItem = LogLevelToString(Settings.LogAndTraceSettings.RequestValidatorLogs);
        ComboBoxProcessorLogs.SelectedItem = LogLevelToString(Settings.LogAndTraceSettings.ProcessorLogs);
        NumericUpDownPurgeEventLogsAfter.Value = Settings.LogAndTraceSettings.PurgeEventLogsAfter;

        SelmerelNumericUpDownPurgeFrequency.Value = Settings.FileUploadSettings.FilePurgeFrequencyMinutes;
        CheckBoxFileDownload.IsChecked = Settings.FileUploadSettings.EnableDownload;
        CheckBoxFileUpload.IsChecked = Settings.FileUploadSettings.EnableUpload;
        FilePathTextBoxAndButtonControl1.FilePath = new FilePath(Settings.FileUploadSettings.FileUploadDirectory, true);
        SelmerelNumericUpDownFileExpiry.Value = Settings.FileUploadSettings.FileExirationHours;

        CheckBoxEnableAgent.IsChecked = Settings.AllowAgentToProcessRequest;
        TextBoxAgentName.Text = Settings.AgentProperties.ServiceName;
        // This shows the full stored URL briefly. The assignment further down replaces it with
        // only the server part.
        TextBoxServer.Text = Settings.AgentProperties.EndpointBaseUrl;
        GroupBoxAgentConfig.IsEnabled = CheckBoxEnableAgent.IsChecked.GetValueOrDefault()!;
        NumericUpDownTimeout.Value = Settings.AgentProperties.SecondsToWaitForResponse;
        NumericUpDownPingDelay.Value = Settings.AgentProperties.PingDelay;

        TextBoxDevPortalLink.Text = Settings.DeveloperPortalUrl;
        TextBoxServer.Text = _Server = GetServer();
        NumericUpDownPort.Value = _Port = GetPort();
        // Runs after _Server and _Port are set, because the label reads the text box and the
        // stored URL.
        UpdateServerUriLabel();

        _ModifiedByRefresh = false;

        // The control stays disabled while the default server profile is being shown, whatever the
        // Settings contents.
        IsEnabled = _ProfileName != @Localizable.Strings.DefaultServerProfileName;
    }

    /// <summary>
    /// Both combos get the same list: "All" first, then the level names from
    /// GetLoggingLevelOptions.
    /// </summary>
    private void FillLogComboBoxes()
    {
        ComboBoxProcessorLogs.Items.Add(AllLogs);

        foreach (var logLevel in GetLoggingLevelOptions())
        {
            ComboBoxProcessorLogs.Items.Add(logLevel);
        }

        ComboBoxValidatorLog.Items.Add(AllLogs);

        foreach (var logLevel in GetLoggingLevelOptions())
        {
            ComboBoxValidatorLog.Items.Add(logLevel);
        }
    }

    private static string[] GetLoggingLevelOptions()
    {
        // Enum names are compared with descriptions, so Verbose and Off are excluded only while
        // their descriptions equal their names. Verbose is offered instead as the "All" entry.
        return Enum.GetNames(typeof(LoggingLevel)).Where(loglevel =>
                loglevel != LoggingLevel.Verbose.GetDescription() &&
                loglevel != LoggingLevel.Off.GetDescription())
            .ToArray();
    }

    /// <summary>
    /// Toggles GroupBoxServiceType only. GroupBoxAgentConfig is driven by the enable-agent checkbox
    /// instead.
    /// </summary>
    public void HandleAgentSettings(bool isAgentEnabled)
    {
        GroupBoxServiceType.IsEnabled = isAgentEnabled;
    }

    #region Event Handlers

    /// <summary>
    /// The list here is mirrored one-to-one in OnUnloaded, so any handler added here must also be
    /// removed there. Checkboxes use Click, so setting IsChecked in code does not trigger their
    /// handlers.
    /// </summary>
    private void InitializeEventHandlers()
    {
        NumericUpDownConcurrentPipelines.ValueChanged += NumericUpDownConcurrentPipelines_ValueChanged;
        NumericUpDownNonPaginatedPipelineCapacity.ValueChanged +=
            NumericUpDownNonPaginatedPipelineCapacity_ValueChanged;
        NumericUpDownPaginatedCacheCapacity.ValueChanged += NumericUpDownPaginatedCacheCapacity_ValueChanged;
        NumericUpDownNonPaginatedCacheTime.ValueChanged += NumericUpDownNonPaginatedCacheTime_ValueChanged;
        NumericUpDownPaginatedCacheTime.ValueChanged += NumericUpDownPaginatedCacheTime_ValueChanged;

        ComboBoxProcessorLogs.SelectionChanged += ComboBoxProcessorLogs_SelectedIndexChanged;
        ComboBoxValidatorLog.SelectionChanged += ComboBoxValidatorLog_SelectedIndexChanged;
        NumericUpDownPurgeEventLogsAfter.ValueChanged += NumericUpDownPurgeEventLogsAfter_ValueChanged;

        SelmerelNumericUpDownPurgeFrequency.ValueChanged += SelmerelNumericUpDownPurgeFrequency_ValueChanged;
        CheckBoxFileDownload.Click += CheckBoxFileDownload_CheckedChanged;
        CheckBoxFileUpload.Click += CheckBoxFileUpload_CheckedChanged;
        FilePathTextBoxAndButtonControl1.FilePathChanged += FilePathTextBoxAndButtonControl1_FilePathChanged;
        SelmerelNumericUpDownFileExpiry.ValueChanged += SelmerelNumericUpDownFileExpiry_ValueChanged;

        CheckBoxEnableAgent.Click += CheckBoxEnableAgent_CheckedChanged;
        TextBoxServer.TextChanged += TextBoxServerUrl_TextChanged;
        TextBoxAgentName.TextChanged += TextBoxAgentName_TextChanged;
        ButtonTestConnection.Click += ButtonTestConnection_Click;
        TextBoxDevPortalLink.TextChanged += TextBoxDevPortalLink_TextChanged;
        ButtonTestDevPortal.Click += ButtonTestDevPortal_Click;
        NumericUpDownPort.ValueChanged += numericUpDownPort_ValueChanged;
        NumericUpDownTimeout.ValueChanged += numericUpDownTimeout_ValueChanged;
        NumericUpDownPingDelay.ValueChanged += numericUpDownPingDelay_ValueChanged;
    }

    /// <summary>
    /// Removes every handler that InitializeEventHandlers adds. It also serves as the shared detach
    /// path for DetachEventHandlers and the finalizer.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        NumericUpDownConcurrentPipelines.ValueChanged -= NumericUpDownConcurrentPipelines_ValueChanged;
        NumericUpDownNonPaginatedPipelineCapacity.ValueChanged -=
            NumericUpDownNonPaginatedPipelineCapacity_ValueChanged;
        NumericUpDownPaginatedCacheCapacity.ValueChanged -= NumericUpDownPaginatedCacheCapacity_ValueChanged;
        NumericUpDownNonPaginatedCacheTime.ValueChanged -= NumericUpDownNonPaginatedCacheTime_ValueChanged;
        NumericUpDownPaginatedCacheTime.ValueChanged -= NumericUpDownPaginatedCacheTime_ValueChanged;

        ComboBoxProcessorLogs.SelectionChanged -= ComboBoxProcessorLogs_SelectedIndexChanged;
        ComboBoxValidatorLog.SelectionChanged -= ComboBoxValidatorLog_SelectedIndexChanged;
        NumericUpDownPurgeEventLogsAfter.ValueChanged -= NumericUpDownPurgeEventLogsAfter_ValueChanged;

        SelmerelNumericUpDownPurgeFrequency.ValueChanged -= SelmerelNumericUpDownPurgeFrequency_ValueChanged;
        CheckBoxFileDownload.Click -= CheckBoxFileDownload_CheckedChanged;
        CheckBoxFileUpload.Click -= CheckBoxFileUpload_CheckedChanged;
        FilePathTextBoxAndButtonControl1.FilePathChanged -= FilePathTextBoxAndButtonControl1_FilePathChanged;
        SelmerelNumericUpDownFileExpiry.ValueChanged -= SelmerelNumericUpDownFileExpiry_ValueChanged;

        CheckBoxEnableAgent.Click -= CheckBoxEnableAgent_CheckedChanged;
        TextBoxServer.TextChanged -= TextBoxServerUrl_TextChanged;
        TextBoxAgentName.TextChanged -= TextBoxAgentName_TextChanged;
        ButtonTestConnection.Click -= ButtonTestConnection_Click;
        TextBoxDevPortalLink.TextChanged -= TextBoxDevPortalLink_TextChanged;
        ButtonTestDevPortal.Click -= ButtonTestDevPortal_Click;
        NumericUpDownPort.ValueChanged -= numericUpDownPort_ValueChanged;
        NumericUpDownTimeout.ValueChanged -= numericUpDownTimeout_ValueChanged;
        NumericUpDownPingDelay.ValueChanged -= numericUpDownPingDelay_ValueChanged;
    }

    /// <summary>
    /// Errors from either step are shown in an error box and not rethrown. A failed test therefore
    /// leaves Settings and the dirty flag untouched.
    /// </summary>
    private void ButtonTestDevPortal_Click(object sender, EventArgs e)
    {
        try
        {
            ValidateDevPortalUrl();
            TestDevPortalConnection();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    private void TextBoxDevPortalLink_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        Settings.DeveloperPortalUrl = TextBoxDevPortalLink.Text;
        _IsDirty = true;
    }
    private void SelmerelNumericUpDownPurgeFrequency_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // A null Value leaves the stored minutes unchanged, but the profile is still marked dirty.
        // The same pattern applies to every numeric handler below.
        if (SelmerelNumericUpDownPurgeFrequency.Value != null)
            Settings.FileUploadSettings.FilePurgeFrequencyMinutes = (int)SelmerelNumericUpDownPurgeFrequency.Value.Value;
        _IsDirty = true;
    }


    private void ButtonTestConnection_Click(object sender, EventArgs e)
    {
        try
        {
            ValidateBaseUrl();
            TestConnection();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// This only rejects null or empty text. The URL format is not checked here.
    /// </summary>
    private void ValidateDevPortalUrl()
    {
        if (string.IsNullOrEmpty(TextBoxDevPortalLink.Text))
        {
            throw new Exception(Localizable.Messages.ServerUrlCannotBeEmpty.Text);
        }
    }

    private void TestDevPortalConnection()
    {
        // The client uses the text box value directly rather than Settings. It sends a GET with an
        // empty resource, so the request goes to the base URL itself.
        var client = new RestClient(TextBoxDevPortalLink.Text);
        var request = new RestRequest(string.Empty, Method.Get);

        var response = client.Execute(request);

        // Only status 200 counts as success. Any other status code shows the could-not-connect
        // message.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            InfoBoxWPF.Show(Localizable.Messages.ConnectionSuccessful.Text);
            return;
        }

        InfoBoxWPF.ShowError(Localizable.Messages.ConnectionCouldNotBeEstablished.Text);
    }

    /// <summary>
    /// This tests the endpoint stored in Settings.AgentProperties, which the server and port
    /// handlers keep current. Configure is called before ConnectionEstablished is queried.
    /// </summary>
    private void TestConnection()
    {
        var helper = new ServiceHelper(JaldaLinContext.GetInstance(TenantContext.TenantName),
            Settings.AgentProperties);

        helper.Configure();
        var connectionState = helper.ConnectionEstablished();

        if (connectionState == HttpStatusCode.OK)
        {
            InfoBoxWPF.Show(Localizable.Messages.ConnectionSuccessful.Text);
            return;
        }

        InfoBoxWPF.ShowError(Localizable.Messages.ConnectionCouldNotBeEstablished.Text);
    }

    /// <summary>
    /// Checks only the server text; the port is not validated.
    /// </summary>
    private void ValidateBaseUrl()
    {
        if (string.IsNullOrEmpty(TextBoxServer.Text))
        {
            throw new Exception(Localizable.Messages.ServerUrlCannotBeEmpty.Text);
        }
    }

    private void TextBoxAgentName_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // The name is stored even when validation fails, and the result only drives the error
        // icon. An empty name passes because All is true for an empty sequence; "my-svc" fails
        // because of the '-'.
        _ServiceNameIsValid = ValidateServiceName();
        Settings.AgentProperties.ServiceName = TextBoxAgentName.Text;
        _IsDirty = true;
    }

    private bool ValidateServiceName()
    {
        if (!TextBoxAgentName.Text.All(char.IsLetterOrDigit))
        {
            ErrorProvider.SetToolTipErrorText(Localizable.Strings.InvalidServiceName);
            ErrorProvider.Visibility = Visibility.Visible;
            return false;
        }

        ErrorProvider.Visibility = Visibility.Hidden;
        return true;
    }

    private void TextBoxServerUrl_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        _Server = TextBoxServer.Text;
        UpdateServerUri();
        UpdateServerUriLabel();
        _IsDirty = true;
    }

    private void UpdateServerUri()
    {
        // The parts are joined as they are. An empty server with port 8080 stores ":8080".
        Settings.AgentProperties.EndpointBaseUrl = _Server + ":" + _Port;
    }

    private void UpdateServerUriLabel()
    {
        // While the server box is empty the label stays blank, even though the stored URL then
        // holds ":port".
        LabelServerUri.Content = string.IsNullOrEmpty(TextBoxServer.Text) ? string.Empty : Settings.AgentProperties.EndpointBaseUrl;
    }

    private void CheckBoxEnableAgent_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // Stores the flag and enables or disables the agent fields together, treating a null
        // IsChecked as false.
        Settings.AllowAgentToProcessRequest = CheckBoxEnableAgent.IsChecked.GetValueOrDefault();
        GroupBoxAgentConfig.IsEnabled = CheckBoxEnableAgent.IsChecked.GetValueOrDefault();
        _IsDirty = true;
    }

    private void SelmerelNumericUpDownFileExpiry_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (SelmerelNumericUpDownFileExpiry.Value != null)
            Settings.FileUploadSettings.FileExirationHours = (int)SelmerelNumericUpDownFileExpiry.Value.Value;
        _IsDirty = true;
    }

    /// <summary>
    /// True when any character of the UNC path appears in FilePath.GetInvalidPathChars().
    /// </summary>
    private bool _IsPathInvalid =>
        FilePathTextBoxAndButtonControl1.FilePath.UncPath.Any(chr => FilePath.GetInvalidPathChars().Contains(chr));

    private void NumericUpDownPurgeEventLogsAfter_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownPurgeEventLogsAfter.Value != null)
            Settings.LogAndTraceSettings.PurgeEventLogsAfter = (int)NumericUpDownPurgeEventLogsAfter.Value.Value;
        _IsDirty = true;
    }

    private void ComboBoxValidatorLog_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // SelectedItem holds one of the strings from FillLogComboBoxes, so StringToLogLevel can
        // map it back to a level.
        Settings.LogAndTraceSettings.RequestValidatorLogs =
            StringToLogLevel(ComboBoxValidatorLog.SelectedItem.ToString());
        _IsDirty = true;
    }

    private void ComboBoxProcessorLogs_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        Settings.LogAndTraceSettings.ProcessorLogs = StringToLogLevel(ComboBoxProcessorLogs.SelectedItem.ToString());
        _IsDirty = true;
    }

    private LoggingLevel StringToLogLevel(string logItem)
    {
        // The "All" entry stands for Verbose, so all logs are kept. Verbose itself is not listed as an
        // option.
        if (logItem == AllLogs) return LoggingLevel.Verbose;
        // Every item other than "All" is an enum name taken from GetLoggingLevelOptions, so it is
        // parsed back by name.
        return (LoggingLevel)EnumProcessor.Parse(typeof(LoggingLevel), logItem);
    }

    private string LogLevelToString(LoggingLevel loggingLevel)
    {
        // This is the reverse of StringToLogLevel. Verbose shows as "All", and every other level
        // shows by its description, which must match an item added in FillLogComboBoxes.
        return loggingLevel == LoggingLevel.Verbose ? AllLogs : loggingLevel.GetDescription();
    }

    private void FilePathTextBoxAndButtonControl1_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        // An invalid path is reported and cleared from the control. The null check below then
        // keeps the previous FileUploadDirectory in Settings, while the profile is still marked
        // dirty.
        if (_IsPathInvalid)
        {
            InfoBoxWPF.ShowValidation(Localizable.LocalizedStrings.Strings.InvalidCharactersInServerDirectoryPath);
            FilePathTextBoxAndButtonControl1.FilePath = null;
        }

        if (FilePathTextBoxAndButtonControl1.FilePath != null)
            Settings.FileUploadSettings.FileUploadDirectory = FilePathTextBoxAndButtonControl1.FilePath.UncPath;
        _IsDirty = true;
    }


    private void CheckBoxFileUpload_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        Settings.FileUploadSettings.EnableUpload = CheckBoxFileUpload.IsChecked.GetValueOrDefault();
        _IsDirty = true;
    }

    private void CheckBoxFileDownload_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        Settings.FileUploadSettings.EnableDownload = CheckBoxFileDownload.IsChecked.GetValueOrDefault();
        _IsDirty = true;
    }

    private void NumericUpDownNonPaginatedPipelineCapacity_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownNonPaginatedPipelineCapacity.Value != null)
            Settings.CachePolicy.NonPaginatedPipelineCapacity = (int)NumericUpDownNonPaginatedPipelineCapacity.Value.Value;
        _IsDirty = true;
    }

    private void NumericUpDownNonPaginatedCacheTime_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownNonPaginatedCacheTime.Value != null)
            Settings.CachePolicy.TimeToLiveNonPagintatedPipeline = (int)NumericUpDownNonPaginatedCacheTime.Value.Value;
        _IsDirty = true;
    }


    private void NumericUpDownPaginatedCacheTime_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownPaginatedCacheTime.Value != null)
            Settings.CachePolicy.TimeToLivePaginatedPipeline = (int)NumericUpDownPaginatedCacheTime.Value.Value;
        _IsDirty = true;
    }

    private void NumericUpDownPaginatedCacheCapacity_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownPaginatedCacheCapacity.Value != null)
            Settings.CachePolicy.PaginatedPipelineCapacity = (int)NumericUpDownPaginatedCacheCapacity.Value.Value;
        _IsDirty = true;
    }

    private void NumericUpDownConcurrentPipelines_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownConcurrentPipelines.Value != null)
            Settings.MaxConcurrentPipelines = (int)NumericUpDownConcurrentPipelines.Value.Value;
        _IsDirty = true;
    }

    private void numericUpDownPort_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownPort.Value != null)
            _Port = (int)NumericUpDownPort.Value.Value;
        UpdateServerUri();
        UpdateServerUriLabel();
        _IsDirty = true;
    }

    private void numericUpDownTimeout_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownTimeout.Value != null)
            Settings.AgentProperties.SecondsToWaitForResponse = (int)NumericUpDownTimeout.Value.Value;
        _IsDirty = true;
    }


    private void numericUpDownPingDelay_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;

        if (NumericUpDownPingDelay.Value != null)
            Settings.AgentProperties.PingDelay = (int)NumericUpDownPingDelay.Value.Value;
        _IsDirty = true;
    }

    private int GetPort()
    {
        if (string.IsNullOrEmpty(Settings.AgentProperties.EndpointBaseUrl))
        {
            return ServerConstants.ServiceDefaultPortNumberDataServices;
        }

        return int.TryParse(Settings.AgentProperties.EndpointBaseUrl.Split(":").Last(), out var port)
            ? port
            : 0;
    }

    private string GetServer()
    {
        return string.IsNullOrEmpty(Settings.AgentProperties.EndpointBaseUrl)
            ? string.Empty
            : string.Concat(Settings.AgentProperties.EndpointBaseUrl.Split(":").Take(..^1)
                .Select(urlComps => @":" + urlComps))[1..];
    }

    /// <summary>
    /// Attaches the localized help text to each info icon next to its field.
    /// </summary>
    private void SetInfoBoxTexts()
    {
        InfoIconMaxCcPipelines.SetToolTipText(Localizable.Controls.MaxConcurrentApiPipelines);

        InfoIconNpCacheCap.SetToolTipText(Localizable.Controls.NonPaginatedPipelineCacheCapacity);

        InfoIconNpCacheTtl.SetToolTipText(Localizable.Controls.NonPaginatedAPICacheTTL);

        InfoIconPpCacheCap.SetToolTipText(Localizable.Controls.PaginatedPipelineCacheCapacity);

        InfoIconPCacheTtl.SetToolTipText(Localizable.Controls.PaginatedAPICacheTTL);

        InfoIconReqValidatorLogs.SetToolTipText(Localizable.Controls.RequestValidatorLogsInfo);

        InfoIconProcessorLogs.SetToolTipText(Localizable.Controls.ProcessorLogsInfo);

        InfoIconFileUploads.SetToolTipText(Localizable.Controls.EnableFileUploads);

        InfoIconFileDownloads.SetToolTipText(Localizable.Controls.EnableFileDownloads);

        InfoIconAgentServerName.SetToolTipText(Localizable.Controls.AgentName);
        InfoIconRelayServerUri.SetToolTipText(Localizable.Controls.RelayServerURI);
        InfoIconPort.SetToolTipText(Localizable.Controls.AgentPort);
        InfoIconTimeout.SetToolTipText(Localizable.Controls.AgentIdleTimeout);
        InfoIconPingDelay.SetToolTipText(Localizable.Controls.AgentPingDelay);
    }

    /// <summary>
    /// Detaches the control handlers through the same path as OnUnloaded.
    /// </summary>
    ~PublishingServerProfileEditorWpf()
    {
        OnUnloaded(this, new());
    }

    /// <summary>
    /// Passes a new RoutedEventArgs only to fit the OnUnloaded signature. OnUnloaded reads neither
    /// argument.
    /// </summary>
    private void DetachEventHandlers()
    {
        OnUnloaded(this, new());
    }
    #endregion Event Handlers
}
