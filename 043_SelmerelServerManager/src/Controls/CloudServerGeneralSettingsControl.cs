/*
 * Edits the cluster settings and general configurations of a server and decides whether unsaved
 * changes must be saved on close. The editable ClusterSettings lives in CurrentInstance and is
 * handed to the mail, server-properties, API and LLM child controls. OriginalSettings holds an
 * XML-serialization clone that serves as the baseline for change detection. Saving validates the
 * cluster name, runs the OAuth controller's pre-save action, stores both settings objects, deploys
 * the API dashboard graphs and then refreshes the baseline. The OAuth controller's save event
 * triggers the same save, followed by a reload.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls;

public partial class CloudServerGeneralSettingsControl
{
    /// <summary>
    /// Baseline snapshot: CanClose compares its XML with the current settings, so it is replaced
    /// after every successful save.
    /// </summary>
    private ClusterSettings OriginalSettings;
    private readonly OAuthEventController _oAuthEventController = OAuthEventController.GetCurrentInstance();
    /// <summary>
    /// Null until loaded; saving skips it while it is null.
    /// </summary>
    private GeneralConfigurations _generalConfigurations;

    public CloudServerGeneralSettingsControl()
    {   
        InitializeComponent();
        AssignEvents();  
        // Without the module license, the LLM, master prompt and API configuration tabs are
        // hidden.
        if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
        {
            TabPageLlmConfiguration.Visibility = Visibility.Collapsed;
            TabPageMasterPrompt.Visibility = Visibility.Collapsed;
            TabPageApiConfig.Visibility = Visibility.Collapsed;
        } 
    }

    public JobCountDTO JobCount
    {
        get { return _jobCount; }
        set
        {
            _jobCount = value;
            ServerPropertiesControl.JobCount = value;
        }
    }

    private Selmerel.Core.JobCountDTO _jobCount;

    /// <summary>
    /// Hides the base member. Assigning a non-null info refreshes the view before passing the info
    /// on, while assigning null only clears the child control.
    /// </summary>
    public new ServerInfo ServerInfo
    {
        get { return _ServerInfo; }
        set
        {
            _ServerInfo = value;

            if (_ServerInfo != null)
            {
                RefreshView();
                ServerPropertiesControl.ServerInfo = ServerInfo;
            }
            else
                ServerPropertiesControl.ServerInfo = null;
        }
    }

    private ServerInfo _ServerInfo;

    private ClusterSettings RepositoryProperties
    {
        // Null when CurrentInstance is not a ClusterSettings, including before anything is loaded.
        get { return CurrentInstance as ClusterSettings; }
    }

    private void AssignEvents()
    {
        _oAuthEventController.OnSaveClusterSettings += OAuthEventControllerSaveClusterSettings;
    }

    /// <summary>
    /// async void event handler: the settings are reloaded only when the save succeeded.
    /// </summary>
    private async void OAuthEventControllerSaveClusterSettings()
    {
        if (!await SaveAsync())
            return;

        await ShowRepositoryPropertiesAsync();
    }

    public async Task ShowRepositoryPropertiesAsync()
    {
        try
        {
            CurrentInstance = await ServerAsync.LoadClusterSettingsAsync();

            // The async load keeps the server copy as the editable instance and a clone as the
            // baseline.
            if (CurrentInstance == null)
                OriginalSettings = new ClusterSettings();
            else
                OriginalSettings = ((ClusterSettings)CurrentInstance).CloneWithXmlSerialization(false);
            
            _generalConfigurations = await ServerAsync.LoadGeneralConfigurationsAsync();
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
            // The tab control is disabled only when no settings were ever loaded, so settings from
            // an earlier load stay editable.
            if (CurrentInstance == null)
                TabControl.IsEnabled = false;
        }
    }

    public void ShowRepositoryProperties()
    {
        try
        {
            OriginalSettings = Server.LoadClusterSettings();

            // Unlike the async path, this makes the server copy the baseline and the clone the
            // editable instance, and it does not load general configurations.
            if (OriginalSettings == null)
                CurrentInstance = new ClusterSettings();
            else
                CurrentInstance = OriginalSettings.CloneWithXmlSerialization(false);
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
            if (CurrentInstance == null)
                TabControl.IsEnabled = false;
        }
    }

    /// <summary>
    /// async void: server load failures are reported to the user here.
    /// </summary>
    protected override async void RefreshView()
    {
        try
        {
            // Settings are loaded only if none are present, so a refresh after
            // ShowRepositoryProperties reuses them.
            if (CurrentInstance == null)
                CurrentInstance = await ServerAsync.LoadClusterSettingsAsync();

            MailSetupControl.MailSetup = RepositoryProperties?.MailSetup;
            ServerPropertiesControl.CurrentInstance = RepositoryProperties;
            ApiConfigControl.CurrentInstance = RepositoryProperties;
            LlmConfigurationControl.CurrentInstance = RepositoryProperties;
            
            // ??= loads the general configurations once and keeps later edits across refreshes.
            _generalConfigurations ??= await ServerAsync.LoadGeneralConfigurationsAsync();
            MasterPromptSettingsControl.CurrentInstance = _generalConfigurations;
            
            // An existing baseline is kept; a clone is made only when none was set.
            OriginalSettings ??= RepositoryProperties?.CloneWithXmlSerialization(false);
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
        }
    }

    public bool CanClose()
    {
        if (RepositoryProperties == null)
            return true;
        // Changes count when there is no baseline, when the XML forms differ, or when the event
        // verbosity was edited. Answering Yes returns the result of the save, so a failed save
        // yields false. Answering No restores the verbosity and allows closing.
        if (OriginalSettings == null || XmlConverter.GetXml(OriginalSettings) != XmlConverter.GetXml(RepositoryProperties) ||
            ServerPropertiesControl
                .HasEventVerbosityChanged())
        {
            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.YouHaveMadeChangesToTheGeneralSettingsDoYouWantToSaveYourChanges
                    .Text) ==
                MessageBoxResult.Yes)
                return Save();
            ServerPropertiesControl.RestoreEventVerbosity();
            return true;
        }

        return true;
    }

    public async Task<bool> SaveAsync()
    {
        try
        {
            if (string.IsNullOrEmpty(RepositoryProperties?.Name))
            {
                InfoBoxWPF.ShowValidation(this, Localizable.Messages.PleaseProvideAValidClusterNameAndTryAgain.Text);
                return false;
            }

            _oAuthEventController.PerformPreSavePrerequisiteAction();

            // The awaits resume on the UI thread, so the remaining lines may touch UI elements.
            await ServerAsync.SaveClusterSettingsAsync(RepositoryProperties);

            if (_generalConfigurations != null)
                await ServerAsync.SaveGeneralConfigurationsAsync(_generalConfigurations);

            await ServerAsync.DeployApiDashboardGraphsAsync();

            // Refreshing the baseline here means a later CanClose sees no changes.
            OriginalSettings = RepositoryProperties!.CloneWithXmlSerialization(false);

            return true;
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
            return false;
        }
    }

    public bool Save()
    {
        try
        {
            // CanClose reaches this only with settings loaded, because it returns early when they
            // are null.
            if (string.IsNullOrEmpty(RepositoryProperties.Name))
            {
                InfoBoxWPF.ShowValidation(this, Localizable.Messages.PleaseProvideAValidClusterNameAndTryAgain.Text);
                return false;
            }

            _oAuthEventController.PerformPreSavePrerequisiteAction();

            Server.SaveClusterSettings(RepositoryProperties);

            if (_generalConfigurations != null)
                Server.SaveGeneralConfigurations(_generalConfigurations);

            // The deployment runs on a thread-pool thread and is not awaited, so Save returns
            // before it finishes, and its exceptions are not caught by the handler below.
            Task.Run(() => Server.DeployApiDashboardGraphs());

            OriginalSettings = RepositoryProperties.CloneWithXmlSerialization(false);

            return true;
        }
        catch (ServerException se)
        {
            InfoBoxWPF.ShowError(se);
            return false;
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        TabPageMailSetup.Header = Localizable.Controls.ClusterSettingsControl_tabPageMailSetup_Text;
        TabPageGeneral.Header = Localizable.Controls.ClusterSettingsControl_tabPageGeneral_Text;
    }
}
