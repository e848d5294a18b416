/*
 * Hosts the AS2 tabs for the cluster settings. It loads ClusterSettings from the server into
 * CurrentInstance, keeps a second copy in OriginalSettings as the baseline, and hands the
 * settings' AS2Setup to the profile control, which edits that object in place. Saving validates
 * the profile, writes the AS2 files to the deployment directory, sends the settings to the server
 * and then resets the baseline. CanClose compares the baseline and the edited AS2Setup as XML to
 * decide whether to prompt.
 */
using QuaneniaSoftware.Windows.Controls.Docking;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using QuaneniaSoftware.Windows.Controls.Ribbon.Primitives;
using QuaneniaSoftware.Windows.Extensions;
using QuaneniaSoftware.Windows.Media.Animation;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.BaseControls.Common;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for AS2SetupControlWpf.xaml
    /// </summary>
    public partial class AS2SetupControlWpf : BaseControl_WPF
    {
        /// <summary>
        /// Baseline read by CanClose and replaced after each successful server save.
        /// </summary>
        private ClusterSettings OriginalSettings;
        public ClusterInfo ClusterInfo { get; set; }

        public AS2SetupControlWpf()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when CurrentInstance is not a ClusterSettings, including before anything is loaded.
        /// </summary>
        private ClusterSettings RepositoryProperties => CurrentInstance as ClusterSettings;

        public async Task ShowAS2PropertiesAsync()
        {
            try
            {
                var clusterDirectory = await ServerAsync.LoadClusterSettingsAsync();
                // CurrentInstance is assigned before the null check, so a missing settings object
                // leaves both it and RepositoryProperties null.
                CurrentInstance = clusterDirectory;

                if (CurrentInstance == null)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Strings.ClusterDirectoryNotDefined);
                }
                else
                {
                    // Here the loaded object is the one edited and the clone becomes the baseline;
                    // the synchronous loader does it the other way round.
                    OriginalSettings = XmlConverter.CloneWithXmlSerialization((ClusterSettings)CurrentInstance, false);
                }

                // Partners are filled whether or not settings were found, and only ServerException
                // is caught and shown.
                await partnerCertificateControl.FillPartners();
            }
            catch (ServerException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        public void ShowAS2Properties()
        {
            try
            {
                OriginalSettings = Server.LoadClusterSettings();


                if (OriginalSettings == null)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Strings.ClusterDirectoryNotDefined);
                }
                else
                {
                    // The loaded object stays as the baseline and the clone is what the view
                    // edits; this path does not fill partners.
                    CurrentInstance = XmlConverter.CloneWithXmlSerialization(OriginalSettings, false);
                }
            }
            catch (ServerException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        protected override void RefreshView()
        {
            // Passes the setup by reference, so the profile's edits land directly in
            // RepositoryProperties.
            as2ServerProfile.AS2Setup = RepositoryProperties.AS2Setup;
        }

        public bool CanClose()
        {
            // There is nothing to compare when no settings are loaded or every profile field is
            // blank.
            if (RepositoryProperties == null || !as2ServerProfile.IsDirty)
            {
				return true;
			}

			var oldAsXml = XmlConverter.GetXml(OriginalSettings.AS2Setup);
            var newAsXml = XmlConverter.GetXml(RepositoryProperties.AS2Setup);

            // Compares serialized text, so a change to any serialized property shows as a
            // difference.
            if (oldAsXml != newAsXml)
            {
                var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.YouhavemadechangestothecurrentserverprofileDoyouwanttosaveyourchanges.Text);
                if (result == MessageBoxResult.Yes)
                {
                    return Save();
                }
                else
                {
                    // Declining replaces the edited setup with a new empty one, and the method
                    // then still returns true.
                    RepositoryProperties.AS2Setup = new AS2Setup();
                }
            }

            return true;
        }

        public bool Save()
        {
            // Waits for the async save while the dispatcher keeps running; with the synchronous
            // flag the method only awaits the AS2 file save before the server call.
            Task<bool> saveTask = SaveInternalAsync(false);
            var frame = new DispatcherFrame();
            saveTask.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            System.Windows.Threading.Dispatcher.PushFrame(frame);
            // SaveInternalAsync catches every exception and returns false, so reading Result here
            // yields the flag instead of throwing.
            bool result = saveTask.Result;
            return result;
        }

        public async Task<bool> SaveAsync()
        {
            return await SaveInternalAsync(true);
        }

        private async Task<bool> SaveInternalAsync(bool isAsync)
        {
            try
            {
                // Validation failures show their own message and skip every save step.
                if (!ValidateSaveAsync())
                    return false;

                await SaveAS2Settings();
                // The baseline is refreshed only after the server save succeeds.
                var savedSettings = XmlConverter.CloneWithXmlSerialization(RepositoryProperties, false);

                // isAsync picks either the awaited server call with ConfigureAwait(false) or the
                // blocking Server.SaveClusterSettings; both set the same baseline afterwards.
                if (isAsync)
                {
                    // Perform asynchronous save
                    await ServerAsync.SaveClusterSettingsAsync(RepositoryProperties).ConfigureAwait(false);
                    OriginalSettings = savedSettings;
                    return true;
                }

                // Perform synchronous save
                Server.SaveClusterSettings(RepositoryProperties);
                OriginalSettings = savedSettings;
                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        private bool ValidateSaveAsync()
        {
            // A profile with every field blank skips the required-field and certificate checks.
            if (!as2ServerProfile.IsDirty)
                return true;

            if (as2ServerProfile.IsAnyFieldEmpty())
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.AllFieldsInAS2SetupRequired.Text);
                return false;
            }

            return as2ServerProfile.IsPasswordValid();
        }

        private async Task SaveAS2Settings()
        {
            try
            {
                // The file save is skipped when the settings have no AS2Setup. An IOException is
                // shown and the method returns normally, so the server save in SaveInternalAsync
                // still runs.
                if (RepositoryProperties.AS2Setup != null)
                {
                    await RepositoryProperties.AS2Setup.SaveToClusterDirectoryAsync(RepositoryProperties.DeploymentDirectory.Path);
                }
            }
            catch (IOException error)
            {
                InfoBoxWPF.ShowError(error);
                return;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.tabPageAS2Partners.Header = Localizable.Strings.AS2Partners;
            this.tabPageAS2Setup.Header = Localizable.Strings.AS2Setup;
        }
    }
}
