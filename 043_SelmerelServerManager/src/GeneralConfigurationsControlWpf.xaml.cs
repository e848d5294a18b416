/*
 * Hosts the tabs for editing the server's general configurations and guards against losing unsaved
 * changes. Settings are loaded synchronously or asynchronously into CurrentInstance, with a second
 * copy in OriginalSettings as the baseline. RefreshView hands the loaded data to the API, LLM,
 * master prompt and Python environment child controls, so their edits land on the same object.
 * CanClose compares the instance with the baseline and offers to save. Both save paths run
 * GeneralConfigurationVerifier first and refresh the baseline only after the server call succeeds.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Infragistics.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using RestSharp;
using TextBox = System.Windows.Controls.TextBox;


namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for InProcGeneralSettingsControlWpf.xaml
    /// </summary>
    public partial class GeneralConfigurationsControlWpf : BaseControl_WPF
    {
        public GeneralConfigurationsControlWpf()
        {
            InitializeComponent();
            AssignEvents();

            // Without the ModuleAiFlow license the three AI-related tabs are hidden and the API
            // tab is selected, so no hidden tab stays active.
            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
            {
                TabPageLlmConfiguration.Visibility = Visibility.Collapsed;
                TabPageMasterPrompt.Visibility = Visibility.Collapsed;
                TabPagePythonEnvironment.Visibility = Visibility.Collapsed;
                TabControl.SelectedItem = TabPageApiConfig;
            }
        }

        /// <summary>
        /// Baseline that CanClose uses to detect edits; replaced by a clone after each successful
        /// save.
        /// </summary>
        private GeneralConfigurations OriginalSettings;

        public ClusterInfo ClusterInfo { get; set; }

        /// <summary>
        /// Null until a load sets CurrentInstance, which CanClose treats as nothing to save.
        /// </summary>
        private GeneralConfigurations GeneralConfigurations => CurrentInstance as GeneralConfigurations;

        private void AssignEvents()
        {
            TabControl.SelectionChanged += TabControl_Selected;
        }

        /// <summary>
        /// In this async path, CurrentInstance holds the loaded object and OriginalSettings holds a
        /// clone. When the load returns null, both are new empty GeneralConfigurations.
        /// </summary>
        public async Task ShowRepositoryPropertiesAsync()
        {
            try
            {
                var generalConfigurations = await ServerAsync.LoadGeneralConfigurationsAsync();

                CurrentInstance = generalConfigurations ?? new GeneralConfigurations();

                if (generalConfigurations == null)
                {
                    OriginalSettings = new GeneralConfigurations();
                }
                else
                {
                    OriginalSettings = (CurrentInstance as GeneralConfigurations).Clone();
                }
            }
            catch (Selmerel.Core.ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);

                // A failed reload keeps an earlier loaded instance editable; the tabs are disabled
                // only when nothing was ever loaded. Only ServerException is caught here, so other
                // exceptions reach the caller.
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
                // Unlike the async path, here OriginalSettings is the loaded object and
                // CurrentInstance the clone; if the load returns null the baseline stays null, so
                // CanClose skips its unmodified check and asks whenever an instance exists.
                OriginalSettings = Server.LoadGeneralConfigurations();
                if (OriginalSettings == null)
                {
                    CurrentInstance = new GeneralConfigurations();
                }
                else
                {
                    CurrentInstance = OriginalSettings.Clone();
                }
            }
            catch (Selmerel.Core.ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);

                if (CurrentInstance == null)
                {
                    TabControl.IsEnabled = false;
                }
            }
        }

        protected override void RefreshView()
        {
            ApiConfigControl.CurrentInstance = GeneralConfigurations;
            // The LLM control receives only the configuration list; the other three share the
            // whole object.
            LlmConfigurationControl.CurrentInstance = GeneralConfigurations.LlmConfigurations;
            MasterPromptSettingsControl.CurrentInstance = GeneralConfigurations;
            PythonEnvironmentSetupControl.CurrentInstance = GeneralConfigurations;
        }

        /// <summary>
        /// Returns true when the caller may close: nothing loaded, no changes, or the user declines
        /// to save. When the user agrees, the result is Save's, so a failed verification or server
        /// error keeps the control open.
        /// </summary>
        public bool CanClose()
        {
            if (GeneralConfigurations == null) return true;

            if (OriginalSettings != null && !GeneralConfigurations.IsModified(OriginalSettings))
            {
                return true;
            }

            if (InfoBoxWPF.ShowYesNo(Messages.YouHaveMadeChangesToTheAIConfigurationsDoYouWantToSaveYourChanges.Text) != MessageBoxResult.Yes)
                return true;

            return Save();
        }

        public async Task<bool> SaveAsync()
        {
            try
            {
                // Verification runs before any server call, so invalid data is never sent and the
                // old baseline is kept, leaving CanClose to report the edits again.
                var verifier = new GeneralConfigurationVerifier(GeneralConfigurations);
                verifier.Verify();

                if (verifier.Errors.Any())
                {
                    InfoBoxWPF.ShowError(verifier.Errors.MessagesText);
                    return false;
                }

                await ServerAsync.SaveGeneralConfigurationsAsync(GeneralConfigurations);
                // Cloning after the save makes the current values the new baseline, so an
                // immediate CanClose finds no changes.
                OriginalSettings = GeneralConfigurations.Clone();
                return true;
            }
            catch (Selmerel.Core.ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        public bool Save()
        {
            try
            {
	            // Same steps as SaveAsync but with the blocking server call; CanClose relies on
	            // this one.
	            var verifier = new GeneralConfigurationVerifier(GeneralConfigurations);
	            verifier.Verify();

	            if (verifier.Errors.Any())
	            {
		            InfoBoxWPF.ShowError(verifier.Errors.MessagesText);
		            return false;
	            }

                Server.SaveGeneralConfigurations(GeneralConfigurations);
                OriginalSettings = GeneralConfigurations.Clone();
                return true;
            }
            catch (Selmerel.Core.ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        private void TabControl_Selected(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var tab = TabControl.SelectedItem as TabItem;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }

    /// <summary>
    /// Collects every problem instead of stopping at the first, so the user sees them all in one
    /// message.
    /// </summary>
    internal class GeneralConfigurationVerifier : VerificationContext
    {
        private readonly GeneralConfigurations _configurations;

        public GeneralConfigurationVerifier(GeneralConfigurations configurations)
        {
            _configurations = configurations;
        }

        internal void Verify()
        {
            if (String.IsNullOrEmpty(_configurations.Name))
            {
                AddError(Selmerel.Localization.Localizable.Messages.PleaseProvideAValidClusterNameAndTryAgain.Text);
            }

            // Each configuration can add up to two errors; for example, one entry lacking both
            // provider and model plus an empty Name gives three errors.
            foreach (LlmConfiguration llmConfiguration in _configurations.LlmConfigurations)
            {
                if (string.IsNullOrEmpty(llmConfiguration.SelectedProvider))
                {
                    AddError("LLM configuration '{0}' does not have a provider selected.", llmConfiguration.Name);
                }

                if (string.IsNullOrEmpty(llmConfiguration.SelectedModel))
                {
                    AddError("LLM configuration '{0}' does not have a model selected.", llmConfiguration.Name);
                }
            }
        }
    }
}
