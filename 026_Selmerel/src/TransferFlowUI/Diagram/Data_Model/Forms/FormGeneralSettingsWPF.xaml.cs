/*
 * Dialog for editing a data model's sync settings: the source connection, the destination
 * connection and an optional CDC info directory. All edits go to an XML-serialized clone of the
 * settings passed in. Handlers are attached on Loaded and detached on Unloaded. RefreshControls
 * fills the controls while the _Refresh flag stops the path-change handler from writing back. Each
 * connection picker seeds its form from the current setting, may clear existing data model maps
 * after asking, stores the new connection and then raises OnChanged.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.TransferFlowUI.Diagram.Data_Model.Forms
{
    /// <summary>
    /// Interaction logic for FormGeneralSettingsWPF.xaml
    /// </summary>
    public partial class FormGeneralSettingsWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Creates the form without settings or handlers, so _TempSyncSettings stays null and the
        /// connection buttons are never wired.
        /// </summary>
        public FormGeneralSettingsWPF()
        {
            InitializeComponent();
        }

        public FormGeneralSettingsWPF(IFileContext fileContext, DataModelSyncSetting syncSettings)
        {
            InitializeComponent();
            // The event handlers are attached in OnLoaded rather than here, so none of them runs
            // while the constructor populates the controls.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Working on a clone means nothing this form edits reaches the caller's syncSettings
            // object.
            _TempSyncSettings = syncSettings.CloneWithXmlSerialization();
            if (fileContext != null)
            {
                filePathCdcInfoDirectory.FileContext = fileContext;
            }
            RefreshControls();
        }
        /// <summary>
        /// Raised after a connection is picked and stored, on both the source and destination
        /// paths.
        /// </summary>
        public event Action OnChanged;
        private readonly DataModelSyncSetting _TempSyncSettings;
        private string _connectionstring = string.Empty;
        /// <summary>
        /// True only while RefreshControls is writing into the controls.
        /// </summary>
        private bool _Refresh;

        public void RaiseChanged()
        {
            OnChanged?.Invoke();
        }


        void OnLoaded(object sender, RoutedEventArgs e)
        {
            ShowCustomButton = Visibility.Collapsed;
            filePathCdcInfoDirectory.FilePathChanged += FilePathCdcInfoDirectory_FilePathChanged;
            buttonSpecifySourceConnection.Click += buttonSpecifySourceConnection_Click;
            buttonSpecifyDestinationConnection.Click += buttonSpecifyDestinationConnection_Click;
        }

        /// <summary>
        /// Detaches exactly the handlers OnLoaded attached, so a later Loaded does not subscribe
        /// them twice.
        /// </summary>
        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            filePathCdcInfoDirectory.FilePathChanged -= FilePathCdcInfoDirectory_FilePathChanged;
            buttonSpecifySourceConnection.Click -= buttonSpecifySourceConnection_Click;
            buttonSpecifyDestinationConnection.Click -= buttonSpecifyDestinationConnection_Click;
        }

        /// <summary>
        /// The labels show each connection's GetDetail text, or nothing when that connection is
        /// null.
        /// </summary>
        private void RefreshControls()
        {
            _Refresh = true;
            if (_TempSyncSettings != null)
            {
                labelSourceConnection.Content = _TempSyncSettings.SourceConnectionInfo?.GetDetail();
                labelDestinationConnection.Content = _TempSyncSettings.DestinationConnectionInfo?.GetDetail();

                filePathCdcInfoDirectory.FilePath = _TempSyncSettings?.SourceOptions?.CdcInfoDirectory;
                filePathCdcInfoDirectory.IsDirectory = true;
            }
            _Refresh = false;
        }
   
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            lblDestinationDataModel.Content = Localizable.Controls.ChooseDestinationDatabase;
            lblSourceDataModel.Content = Localizable.Controls.ChooseSourceDatabase;
            groupBox1.Header = Localizable.Controls.labelSourceDataModel;
            groupBox2.Header = Localizable.Controls.labelDestinationDataModel;

            // The file-path control shows no label of its own. Its description joins the CDC
            // directory caption and the "optional" marker with a space, and its width is fixed at
            // 515.
            filePathCdcInfoDirectory.FilePathLabelText = "";
            filePathCdcInfoDirectory.Description = Localizable.Controls.labelCDCInfoDirectory + " "+ Localizable.Controls.Optional;
            filePathCdcInfoDirectory.RemoveLeftMargin = true;
            filePathCdcInfoDirectory.SetWidth = 515;
        }

        private void FilePathCdcInfoDirectory_FilePathChanged(object sender, EventArgs e)
        {
            // Ignores path changes made by RefreshControls itself, so loading values does not
            // count as a user edit.
            if (_Refresh) return;
            // Assumes _TempSyncSettings and its SourceOptions are non-null. This holds when the
            // form is built with settings.
            _TempSyncSettings.SourceOptions.CdcInfoDirectory = filePathCdcInfoDirectory.FilePath;
        }

        private void buttonSpecifySourceConnection_Click(object sender, EventArgs e)
        {
            // The picker tests the connection before closing, records recent items under the
            // connection MRU tag and asks for a database name.
            var form = new FormConnectionCollWPF();
            // Restricts the picker to the Adm provider, and only if
            // GetFilterForSupportedProviders includes it.
            form.DataProviderTypeFilter = global::Selmerel.Core.Common.GetFilterForSupportedProviders().Where(provider => provider == DataProviderType.Adm).ToList();
            form.TestConnectionBeforeClosing = true;
            form.MruTag = DefaultManager.ConnectionMru;
            form.LoadRecentItems();
            form.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            form.AskForDatabaseName = true;
            form.Topmost = true;


            DatabaseInfo dbInfo = null;

            if (_TempSyncSettings?.SourceConnectionInfo != null)
            {
                // The form receives a clone, so edits made inside the picker do not touch the
                // stored setting if the dialog is cancelled.
                dbInfo = _TempSyncSettings.SourceConnectionInfo.CloneWithXmlSerialization();
            }
            else
            {
                dbInfo = new DatabaseInfo()
                {
                    DataProvider = DataProviderType.Adm
                };
            }

            form.CurrentInstance = new DataSource(dbInfo);

            // ShowDialog returns a nullable bool; both null and false count as cancel and leave
            // everything unchanged.
            if (!form.ShowDialog().GetValueOrDefault()) return;

            var newDbInfo = form.CurrentInstance.DatabaseInfo;

            // The comparison uses detail strings. On the first pick the old value is null, which
            // never equals the new detail, so this branch is entered.
            if (_TempSyncSettings.SourceConnectionInfo?.GetDetail() != newDbInfo.GetDetail())
            {
                // Asks only when at least one entity is mapped. Answering No keeps the maps, but
                // the new connection is still stored below.
                if (_TempSyncSettings?.Entities?.Count > 0 && InfoBoxWPF.ShowYesNo(Localizable.Messages.SourceDataModelIsAlreadyMapped_DoYouWantToReplaceIt.Text) == MessageBoxResult.Yes)
                {
                    _TempSyncSettings.ClearDataModelMaps();
                }
            }

            // The detail string is written to the label and kept in _connectionstring in one
            // assignment.
            _connectionstring = (string)(labelSourceConnection.Content = form.CurrentInstance.DatabaseInfo.GetDetail());

            if (_TempSyncSettings != null)
            {
                _TempSyncSettings.SourceConnectionInfo = newDbInfo;
            }
            RaiseChanged();
        }

        /// <summary>
        /// Follows the same steps as the source picker but for the destination connection, and
        /// shows the same confirmation prompt before clearing maps.
        /// </summary>
        private void buttonSpecifyDestinationConnection_Click(object sender, EventArgs e)
        {
            var form = new FormConnectionCollWPF();
            form.DataProviderTypeFilter = global::Selmerel.Core.Common.GetFilterForSupportedProviders().Where(provider => provider == DataProviderType.Adm).ToList();
            form.TestConnectionBeforeClosing = true;
            form.MruTag = DefaultManager.ConnectionMru;
            form.LoadRecentItems();
            form.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            form.AskForDatabaseName = true;
            form.Topmost = true;


            DatabaseInfo dbInfo = null;

            if (_TempSyncSettings?.DestinationConnectionInfo != null)

            {
                dbInfo = _TempSyncSettings.DestinationConnectionInfo.CloneWithXmlSerialization();
            }
            else
            {
                dbInfo = new DatabaseInfo()
                {
                    DataProvider = DataProviderType.Adm
                };
            }

            form.CurrentInstance = new DataSource(dbInfo);

            if (!form.ShowDialog().GetValueOrDefault()) return;

            var newDbInfo = form.CurrentInstance.DatabaseInfo;

            if (_TempSyncSettings.DestinationConnectionInfo?.GetDetail() != newDbInfo.GetDetail())
            {
                if (_TempSyncSettings?.Entities?.Count > 0 && InfoBoxWPF.ShowYesNo(Localizable.Messages.SourceDataModelIsAlreadyMapped_DoYouWantToReplaceIt.Text) == MessageBoxResult.Yes)
                {
                    _TempSyncSettings.ClearDataModelMaps();
                }
            }

            _connectionstring = (string)(labelDestinationConnection.Content = form.CurrentInstance.DatabaseInfo.GetDetail());

            if (_TempSyncSettings != null)
            {
                _TempSyncSettings.DestinationConnectionInfo = newDbInfo;
            }

            RaiseChanged();
        }

        /// <summary>
        /// Adds nothing of its own; it passes straight to the base OK handling.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            base.bitmapButtonOK_Click(sender, e);
        }

    }
}
