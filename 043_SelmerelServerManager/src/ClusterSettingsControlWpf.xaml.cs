/*
 * Loads the cluster settings from the server and lets the user edit them across several tabs.
 * Loading keeps two objects, the instance being edited and a baseline copy made by XML
 * serialization, and RefreshView hands the edited instance (or parts of it) to each tab's child
 * control. CanClose compares the two as XML to decide whether to offer a save. Each save checks
 * the name, runs the OAuth controller's pre-save action, stores the settings, deploys API
 * dashboard graphs and then takes a new baseline. A save request raised by the OAuth controller
 * runs the async save and reloads the settings only if the save succeeded.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using static Selmerel.BaseControls.OAuthEventController;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ClusterSettingsControlWpf.xaml
    /// </summary>
    public partial class ClusterSettingsControlWpf : BaseControl_WPF
    {
        public ClusterSettingsControlWpf()
        {
            InitializeComponent();
            // Imported mappings replace the whole mapping list on the edited settings, so CanClose
            // counts an import as a change.
            ServerPathMappingControl1.OnPathMappingImported += serverPathMappings => RepositoryProperties.ServerPathMappings = serverPathMappings;
            AssignEvents();
            // Cloud deployments never show the authentication mode tab.
            if (JaldaLinContext.IsCloudDeployment)
            {
                TabPageAuthenticationMode.Visibility = Visibility.Collapsed;
            }
            // The two Python tabs stay visible only for QA or experimental packages that also
            // license ModuleAiFlow, because either check below can collapse them.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental is false)
            {
                TabPagePythonConnection.Visibility = TabPagePythonEnvironment.Visibility = Visibility.Collapsed;
            }

            // Without the ModuleAiFlow license the API config tab is hidden as well, whatever the
            // package type.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow") is false)
            {
                TabPagePythonConnection.Visibility = TabPagePythonEnvironment.Visibility = Visibility.Collapsed;
                TabPageApiConfig.Visibility = Visibility.Collapsed;
            }
        }

        public new ClusterInfo ClusterInfo { get; set; }

        /// <summary>
        /// Null whenever CurrentInstance is null or is not a ClusterSettings, because of the `as`
        /// cast.
        /// </summary>
        private ClusterSettings RepositoryProperties => CurrentInstance as ClusterSettings;

        private void AssignEvents()
        {
            TabControl.SelectionChanged += TabControl_Selected;
            _oAuthEventController.OnSaveClusterSettings += OAuthEventControllerSaveClusterSettings;
        }

        /// <summary>
        /// True only when the server properties control exists, reports a modified deployment, and
        /// the deployment directory path is not blank.
        /// </summary>
        private bool CheckIfDeploymentChanged() 
        {
            return (ServerPropertiesControl != null 
                    && ServerPropertiesControl.IsDeploymentModified 
                    && !string.IsNullOrWhiteSpace(RepositoryProperties.DeploymentDirectory.Path));
        }
        
        /// <summary>
        /// Baseline for change detection in CanClose; it is replaced after every successful save
        /// and on every load.
        /// </summary>
        private ClusterSettings OriginalSettings;
        private readonly OAuthEventController _oAuthEventController = OAuthEventController.GetCurrentInstance();

        /// <summary>
        /// An event handler, so it is async void; a failed save returns before the reload, which
        /// keeps the user's unsaved edits on screen.
        /// </summary>
        private async void OAuthEventControllerSaveClusterSettings()
        {
           var isSetSuccess =  await SaveAsync();
           if (!isSetSuccess) return;
           await ShowRepositoryPropertiesAsync();
        }


        /// <summary>
        /// In this async path the loaded object itself becomes the edited instance and the baseline
        /// is a clone, the reverse of ShowRepositoryProperties.
        /// </summary>
        public async Task ShowRepositoryPropertiesAsync()
        {
            try
            {
                var repository = await ServerAsync.LoadClusterSettingsAsync();
                CurrentInstance = repository;

                if (CurrentInstance == null)
                {
                    // With no settings on the server the edited instance stays null and the
                    // baseline is an empty object; CanClose then returns true straight away.
                    OriginalSettings = new ClusterSettings();
                    return;
                }
                
                // The clone keeps later edits to CurrentInstance from changing the baseline.
                OriginalSettings = XmlConverter.CloneWithXmlSerialization((ClusterSettings)CurrentInstance, false);
            }
            catch (ServerException exc)
            {
                Selmerel.WindowsControls.InfoBoxWPF.ShowError(exc);
                // The tabs are disabled only when nothing was ever loaded; settings from an
                // earlier load stay editable after a failed reload.
                if (CurrentInstance == null)
                {
                    TabControl.IsEnabled = false;
                }
            }
        }
        

        public void ShowRepositoryProperties()
        {
            try
            {
                // In this synchronous path the loaded object is kept as the baseline and the user
                // edits a clone of it.
                OriginalSettings = Server.LoadClusterSettings();
                if (OriginalSettings is null)
                {
                    // The baseline stays null here, so CanClose prompts for any edit of this fresh
                    // object, even an unchanged one.
                    CurrentInstance = new ClusterSettings();
                }
                else
                {
                    CurrentInstance = XmlConverter.CloneWithXmlSerialization(OriginalSettings, false);
                }
            }
            catch (ServerException exc)
            {
                Selmerel.WindowsControls.InfoBoxWPF.ShowError(exc);
                if (CurrentInstance == null)
                {
                    TabControl.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// Mail setup and path mapping controls receive sub-objects, null when no settings are
        /// loaded; every other tab receives the whole settings object.
        /// </summary>
        protected override void RefreshView()
        {
            // Mail Setup Tab
            MailSetupControl.MailSetup = RepositoryProperties?.MailSetup;

            // Server Properties Tab
            ServerPropertiesControl.CurrentInstance = RepositoryProperties;

            // Path Mapping Tab
            ServerPathMappingControl1.CurrentInstance = RepositoryProperties?.ServerPathMappings;

            // Authentication Mode Tab
            AuthenticationModesControl.CurrentInstance = RepositoryProperties;

            PythonConnectionControl.CurrentInstance = RepositoryProperties;

            (ApiConfigControl.CurrentInstance) = RepositoryProperties;

            PythonEnvironmentSetupControl.CurrentInstance = RepositoryProperties;
            
            RuntimeAdvanceConfigControl.CurrentInstance = RepositoryProperties;
        }

        /// <summary>
        /// Returning true allows closing. After a Yes answer the result of Save decides, so a
        /// failed save keeps the control open; a No answer closes and discards the edits.
        /// </summary>
        public bool CanClose()
        {
            if (RepositoryProperties == null) 
            {
                return true;
            }

            if (OriginalSettings != null && XmlConverter.GetXml(OriginalSettings) == XmlConverter.GetXml(RepositoryProperties))
            {
                return true;
            }

            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.YouHaveMadeChangesToTheClusterSettingsDoYouWantToSaveYourChanges.Text)
                is MessageBoxResult.Yes)
            {
                return Save();
            }

            return true;
        }

        /// <summary>
        /// An empty name stops the save before anything is sent to the server. A ServerException
        /// from either server call returns false and leaves the baseline unchanged.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(RepositoryProperties.Name))
                {
                    InfoBoxWPF.ShowValidation(this, Localizable.Messages.PleaseProvideAValidClusterNameAndTryAgain.Text);
                    return false;
                }
                _oAuthEventController.PerformPreSavePrerequisiteAction();
                // The awaits resume on the calling UI thread, so the error dialog below can be
                // shown directly.
                await ServerAsync.SaveClusterSettingsAsync(RepositoryProperties);
                await ServerAsync.DeployApiDashboardGraphsAsync();
                // The baseline is refreshed only after both calls succeed, so a later CanClose
                // sees no pending changes.
                OriginalSettings = XmlConverter.CloneWithXmlSerialization(RepositoryProperties, false);
                return true;
            }
            catch (ServerException exc)
            {
                Selmerel.WindowsControls.InfoBoxWPF.ShowError(exc);
                return false;
            }
        }

        /// <summary>
        /// The synchronous variant runs the same checks in the same order but starts graph
        /// deployment on the thread pool without waiting for it.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (string.IsNullOrEmpty(RepositoryProperties.Name))
                {
                    InfoBoxWPF.ShowValidation(this, Localizable.Messages.PleaseProvideAValidClusterNameAndTryAgain.Text);
                    return false;
                }
                _oAuthEventController.PerformPreSavePrerequisiteAction();
                Server.SaveClusterSettings(RepositoryProperties);
                // The task is not awaited, so deployment errors never reach the catch block below
                // and do not change the returned result.
                System.Threading.Tasks.Task.Run(() => Server.DeployApiDashboardGraphs());
                OriginalSettings = XmlConverter.CloneWithXmlSerialization(RepositoryProperties, false);
                return true;
            }
            catch (ServerException exc)
            {
                Selmerel.WindowsControls.InfoBoxWPF.ShowError(exc);
                return false;
            }
        }

        /// <summary>
        /// Tabs are recognised by header; only selecting the authentication mode tab triggers work,
        /// and any exception from it is shown in a dialog.
        /// </summary>
        private void TabControl_Selected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var tabControl = sender as TabControl;
                if(tabControl == null) return;
                var item = tabControl.SelectedItem as TabItem;
                if(item == null) return;
                // Header objects are compared with Equals, so this depends on the headers staying
                // equal to those of the tab page fields.
                if (item.Header.Equals(TabPageAuthenticationMode.Header))
                {
                    AuthenticationModesControl.SetControlVisible();
                    
                }
            }
            catch (Exception exc)
            {
                InfoBoxWPF.ShowError(exc);
            }
        }

        /// <summary>
        /// After the base localization, replaces the headers of the mail setup and general tabs
        /// with localized text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            TabPageMailSetup.Header = Localizable.Controls.ClusterSettingsControl_tabPageMailSetup_Text;
            TabPageGeneral.Header = Localizable.Controls.ClusterSettingsControl_tabPageGeneral_Text;
        }

    }
}
