/*
 * Provides an editor for server connection settings: port, temp directory, SQL loader path,
 * compression, instrumentation, purge settings, server profile, repository and vector database
 * connections, a certificate, and R/Python package installs. RefreshView copies two model objects,
 * ServerConnectionPropertiesGeneral and ServerConnectionProperties, into the controls while
 * _ModifiedByRefresh is raised, so the change handlers ignore those programmatic writes. Each user
 * edit then goes back into the matching model property and sets AnyChanges, and Save or SaveAsync
 * pushes the models to the server. A one-second DispatcherTimer polls the server for
 * package-script progress while a run flag is set. Handlers are attached on Loaded and removed on
 * Unloaded.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using CertificateSettings = Selmerel.Core.CertificateSettings;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.ServerManager
{
    public partial class ServerConnectionPropertiesControl2WPF
    {
        // Inside Selmerel.ServerManager the name Controls means the namespace; the strings are Localizable.Controls.
        private static Selmerel.Localization.LocControls Controls => Selmerel.Localization.Localizable.Controls;
        /// <summary>
        /// Dirty flag set by every handler that writes a user edit into a model. It is cleared by
        /// RefreshView and after a successful save, including the diagnostic options control's
        /// flag.
        /// </summary>
        public bool AnyChanges = false;
        /// <summary>
        /// True while values are being pushed into controls, so every change handler returns at its
        /// first line. SetFlags raises it and RefreshView clears it. textBoxPortNumber_TextChanged
        /// also raises it briefly around its own rewrite of the text.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// When false, FillProfiles returns without asking the server, so the profile combo is left
        /// as it is.
        /// </summary>
        public bool IsClusterConfigured { get; set; }
        /// <summary>
        /// Polling timer created by SetTimer. Its ticks do nothing unless RScriptRunning or
        /// PyScriptRunning is set.
        /// </summary>
        DispatcherTimer timer1;
        /// <summary>
        /// Set when the user picks a new Python path. The next poll of a running Python script
        /// consumes it to lock the path picker.
        /// </summary>
        private bool PyExeFilePathChanged;
        private bool PyScriptRunning;
        /// <summary>
        /// R counterpart of PyExeFilePathChanged, consumed by HandleRScriptRunning.
        /// </summary>
        private bool RExeFilePathChanged;
        private bool RScriptRunning;
        /// <summary>
        /// Repository database connection edited through ButtonDbInfo_Click and saved with the
        /// other properties. FillData shows "..." when it is null.
        /// </summary>
        public DatabaseInfo ServerDbInfo { get; set; }
        /// <summary>
        /// Vector database connection. RefreshView fetches it from the server on demand while it is
        /// null, and ButtonVectorDbInfo_Click saves it to the server as soon as it is picked.
        /// </summary>
        public DatabaseInfo VectorDbInfo { get; set; }
        /// <summary>
        /// Gates SetRFlags in FillDataAndSetFlags.
        /// </summary>
        private bool ShouldDisplayGeneralPros => JaldaLinContext.Client.AllowTenantAdministration;
        /// <summary>
        /// Held for the whole certificate apply, including the confirmation prompt and the save.
        /// </summary>
        private readonly object _Locker = new object();
        /// <summary>
        /// Last profile name the user selected in the combo. ComboBoxProfile_DropDownClosed uses it
        /// to restore a selection when the model's profile is blank.
        /// </summary>
        private string CurrentServerProfile = string.Empty;

        /// <summary>
        /// In design mode only InitializeComponent runs. Everything after it reads the runtime
        /// context or wires handlers.
        /// </summary>
        public ServerConnectionPropertiesControl2WPF()
        {
            InitializeComponent();

            if (DesignMode) return;

            SetDefaultControlFlags();

            //attach events
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            SetTimer();

            // Cloud deployments hide the port, temp-file, repository DB and vector DB panels.
            // Their values are still filled and saved.
            stackPanelPortNumber.Visibility =
                JaldaLinContext.IsCloudDeployment ? Visibility.Collapsed : Visibility.Visible;

            groupBoxServerTempFile.Visibility =
                JaldaLinContext.IsCloudDeployment ? Visibility.Collapsed : Visibility.Visible;

            dbInfoPanel.Visibility =
                JaldaLinContext.IsCloudDeployment ? Visibility.Collapsed : Visibility.Visible;

            vectorDbInfoPanel.Visibility =
                JaldaLinContext.IsCloudDeployment ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnUnloaded, so a control that is loaded
        /// again gets no duplicate handlers. Add and remove them in pairs.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            comboBoxProfile.DropDownOpened += ComboBoxProfile_DropDown;
            comboBoxProfile.DropDownClosed += ComboBoxProfile_DropDownClosed;
            fileTextBoxWithButtonControlServerTempFile.FilePathChanged += filePathTextBoxAndButtonControlTempFileDir_FilePathChanged;
            checkBoxInstrumentation.Click += CheckBoxInstrumentation_CheckedChanged;
            // The temp-directory control gets a second handler here. That handler copies the SQL
            // loader control's path into SQLLoaderPath.
            fileTextBoxWithButtonControlServerTempFile.FilePathChanged += FileTextBoxWithButtonControl_FilePathChanged;
            checkBoxCompressResponse.Click += CheckBoxCompressResponse_CheckedChanged;
            checkBoxEnableXmlCompressionInRepo.Click += CheckBoxEnableXmlCompressionInRepoCheckedChanged;
            buttonApplyCertificateSettings.Click += ButtonApplyCertificateSettings_Click;
            numericUpDownMaximumVisualizationRecords.ValueChanged += NumericUpDownMaximumVisualizationRecords_ValueChanged;
            // Both typed text and value changes are checked against the 500000 record cap.
            numericUpDownMaximumVisualizationRecords.TextInput += NumericUpDownMaximumVisualizationRecords_TextChanged;
            packageInstallControl.PyExeFilePathChanged += FileTextBoxWithButtonControlPyExe_FilePathChanged;
            packageInstallControl.RExeFilePathChanged += FileTextBoxWithButtonControlRExe_FilePathChanged;
            packageInstallControl.PyButtonClicked += ButtonPyInstall_Click;
            packageInstallControl.RButtonClicked += ButtonRInstall_Click;
            numericUpDownPurgeWindowStartHour.ValueChanged += numericUpDownPurgeWindowStartHour_ValueChanged;
            numericUpDownPurgeWindowEndHour.ValueChanged += numericUpDownPurgeWindowEndHour_ValueChanged;
            numericUpDownPurgeCommandTimeoutSeconds.ValueChanged += numericUpDownPurgeCommandTimeoutSeconds_ValueChanged;
            numericUpDownPurgeChunkSize.ValueChanged += numericUpDownPurgeChunkSize_ValueChanged;
            comboBoxProfile.SelectionChanged += comboBoxProfile_SelectedIndexChanged;
            textBoxPortNumber.TextChanged += textBoxPortNumber_TextChanged;

            buttonDbInfo.Click += ButtonDbInfo_Click;
            buttonVectorDbInfo.Click += ButtonVectorDbInfo_Click;
        }

        /// <summary>
        /// Mirror of OnLoaded. Every line must undo exactly one subscription made there.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            comboBoxProfile.DropDownOpened -= ComboBoxProfile_DropDown;
            comboBoxProfile.DropDownClosed -= ComboBoxProfile_DropDownClosed;
            fileTextBoxWithButtonControlServerTempFile.FilePathChanged -= filePathTextBoxAndButtonControlTempFileDir_FilePathChanged;
            checkBoxInstrumentation.Click -= CheckBoxInstrumentation_CheckedChanged;
            fileTextBoxWithButtonControlServerTempFile.FilePathChanged -= FileTextBoxWithButtonControl_FilePathChanged;
            checkBoxCompressResponse.Click -= CheckBoxCompressResponse_CheckedChanged;
            checkBoxEnableXmlCompressionInRepo.Click -= CheckBoxEnableXmlCompressionInRepoCheckedChanged;
            buttonApplyCertificateSettings.Click -= ButtonApplyCertificateSettings_Click;
            numericUpDownMaximumVisualizationRecords.ValueChanged -= NumericUpDownMaximumVisualizationRecords_ValueChanged;
            numericUpDownMaximumVisualizationRecords.TextInput -= NumericUpDownMaximumVisualizationRecords_TextChanged;
            packageInstallControl.PyExeFilePathChanged -= FileTextBoxWithButtonControlPyExe_FilePathChanged;
            packageInstallControl.RExeFilePathChanged -= FileTextBoxWithButtonControlRExe_FilePathChanged;
            packageInstallControl.PyButtonClicked -= ButtonPyInstall_Click;
            packageInstallControl.RButtonClicked -= ButtonRInstall_Click;
            numericUpDownPurgeWindowStartHour.ValueChanged -= numericUpDownPurgeWindowStartHour_ValueChanged;
            numericUpDownPurgeWindowEndHour.ValueChanged -= numericUpDownPurgeWindowEndHour_ValueChanged;
            numericUpDownPurgeCommandTimeoutSeconds.ValueChanged -= numericUpDownPurgeCommandTimeoutSeconds_ValueChanged;
            numericUpDownPurgeChunkSize.ValueChanged -= numericUpDownPurgeChunkSize_ValueChanged;
            comboBoxProfile.SelectionChanged -= comboBoxProfile_SelectedIndexChanged;
            textBoxPortNumber.TextChanged -= textBoxPortNumber_TextChanged;

            buttonDbInfo.Click -= ButtonDbInfo_Click;
            buttonVectorDbInfo.Click -= ButtonVectorDbInfo_Click;
        }

        /// <summary>
        /// Null whenever CurrentInstance is not a ServerConnectPropertiesGeneral. RefreshView and
        /// every edit handler check for that and do nothing.
        /// </summary>
        private ServerConnectPropertiesGeneral
            ServerConnectionPropertiesGeneral => CurrentInstance as ServerConnectPropertiesGeneral;
        /// <summary>
        /// Holds the profile name and ConfigParameters (instrumentation, XML compression, purge
        /// settings). FillData and the handlers dereference it without a null check.
        /// </summary>
        public ServerConnectProperties ServerConnectionProperties { get; set; }

        /// <summary>
        /// Sets up the pickers. The certificate picker accepts only .pfx files, not directories.
        /// The temp-directory and SQL loader pickers select directories, and only the temp one
        /// overrides the local restriction. The package install panel is shown only when the
        /// licensed package is QA or experimental.
        /// </summary>
        private void SetDefaultControlFlags()
        {
            this.certificateTextbox.OverrideLocalRestriction = true;
            this.certificateTextbox.AllowFileEdit = false;
            this.certificateTextbox.IsDirectory = false;
            this.certificateTextbox.FileTypes = new Core.FileType[] { Core.FileType.Pfx };

            this.fileTextBoxWithButtonControlServerTempFile.OverrideLocalRestriction = true;
            this.fileTextBoxWithButtonControlServerTempFile.AllowFileEdit = false;
            this.fileTextBoxWithButtonControlServerTempFile.IsDirectory = true;
            this.fileTextBoxWithButtonControlServerTempFile.FileTypes = new Core.FileType[] { Core.FileType.All };
            this.fileTextBoxWithButtonControlServerTempFile.FileUsage = Core.FileUsage.CadenceSettingsAddressFields;

            this.fileTextBoxWithButtonControlOracelSQLLoaderLocation.AllowFileEdit = false;
            this.fileTextBoxWithButtonControlOracelSQLLoaderLocation.OverrideLocalRestriction = false;
            this.fileTextBoxWithButtonControlOracelSQLLoaderLocation.IsDirectory = true;
            this.fileTextBoxWithButtonControlOracelSQLLoaderLocation.FileTypes = new Core.FileType[] { Core.FileType.All };
            this.fileTextBoxWithButtonControlOracelSQLLoaderLocation.FileUsage = Core.FileUsage.CadenceSettingsAddressFields;
            this.packageInstallControl.Visibility = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Ticks every second on the UI thread for the control's lifetime. The timer is never
        /// stopped here.
        /// </summary>
        private void SetTimer()
        {
            timer1 = new DispatcherTimer();
            timer1.Interval = TimeSpan.FromSeconds(1.0);
            timer1.Start();
            timer1.Tick += Timer1_Tick;
        }

        /// <summary>
        /// A Completed execution shows the text as plain information. Any other execution type
        /// wraps it as the inner RScriptException of a generic package-install error.
        /// </summary>
        private void ShowPackageInstallMessage(string message, string caption, ExecutionType executionType)
        {
            if (executionType == ExecutionType.Completed)
            {
                InfoBoxWPF.ShowMessage(message, caption);
                return;
            }

            InfoBoxWPF.ShowError(new Exception(Messages.PackageInstallationGeneratedError.Text,
                new RScriptException(message)));
        }

        /// <summary>
        /// Polls R before Python. An exception from either, such as progress text that does not
        /// parse, is shown, and in that case the Python poll is skipped for that tick.
        /// </summary>
        private void Timer1_Tick(object sender, System.EventArgs e)
        {
            try
            {
                HandleRScriptRunning();
                HandlePyScriptRunning();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Runs only while a Python install is active. After a path change it locks the path picker
        /// and install button once, then clears the flag so later ticks skip that step.
        /// </summary>
        private void HandlePyScriptRunning()
        {
            if (!PyScriptRunning) return;

            if (PyExeFilePathChanged)
            {
                packageInstallControl.SetFileTextBoxAndButtonPyExeEnabled(false);
                packageInstallControl.SetButtonPyEnabled(false);
                PyExeFilePathChanged = false;
            }

            // A non-InProgress result is handed to HandleScriptError. That method resets the
            // Python state only when there is error text.
            var res = Server.GetPyProgress("Packages.py");
            if (res.executionType != ExecutionType.InProgress)
            {
                HandleScriptError(res.ErrorString, res.executionType);
            }

            // The progress text is parsed as a double and truncated, so "42.7" shows as a bar
            // value of 42 and the label "42%".
            packageInstallControl.ProgressBarPyValue = (int)double.Parse(res.OutputString);
            packageInstallControl.LabelPy = $"{packageInstallControl.ProgressBarPyValue}%";
        }

        /// <summary>
        /// Same polling as for Python, but any finished result (non-InProgress) always stops the
        /// run. It shows the error text if there is any, then clears RScriptRunning, re-enables the
        /// R controls and blanks the bar and label.
        /// </summary>
        private void HandleRScriptRunning()
        {
            if (!RScriptRunning) return;

            if (RExeFilePathChanged)
            {
                packageInstallControl.SetFileTextBoxAndButtonRExeEnabled(false);
                packageInstallControl.SetButtonREnabled(false);
                RExeFilePathChanged = false;
            }

            var res = Server.GetRProgress("Packages.R");

            if (res.executionType != ExecutionType.InProgress)
            {
                if (!string.IsNullOrEmpty(res.ErrorString))
                {
                    HandleScriptError(res.ErrorString, res.executionType);
                }

                RScriptRunning = false;
                packageInstallControl.SetButtonREnabled(true);
                packageInstallControl.SetFileTextBoxAndButtonRExeEnabled(true);
                packageInstallControl.ProgressBarRValue = 0;
                packageInstallControl.LabelR = string.Empty;
                return;
            }

            packageInstallControl.ProgressBarRValue = (int)double.Parse(res.OutputString);
            packageInstallControl.LabelR = $"{packageInstallControl.ProgressBarRValue}%";
        }

        /// <summary>
        /// Starts the Python package script on the server. Only an InProgress reply sets
        /// PyScriptRunning, which the timer then polls. Any other reply goes to HandleScriptError
        /// and leaves the flag unset.
        /// </summary>
        private void ButtonPyInstall_Click(object sender, EventArgs e)
        {
            var res = Server.RunPyScript("Packages.py");
            if (res.executionType != ExecutionType.InProgress)
            {
                HandleScriptError(res.ErrorString, res.executionType);
                return;
            }

            PyScriptRunning = true;
            packageInstallControl.SetButtonPyEnabled(false);
            packageInstallControl.SetFileTextBoxAndButtonPyExeEnabled(false);
        }

        /// <summary>
        /// Returns at once on null or empty text. Otherwise it shows the message under the Python
        /// install title and resets the Python run flag, controls, bar and label.
        /// </summary>
        private void HandleScriptError(string resErrorString, ExecutionType resExecutionType)
        {
            if (string.IsNullOrEmpty(resErrorString)) return;

            ShowPackageInstallMessage(resErrorString, Messages.PyScriptPackageInstallationTitle.Text, resExecutionType);
            PyScriptRunning = false;
            packageInstallControl.SetButtonPyEnabled(true);
            packageInstallControl.SetFileTextBoxAndButtonPyExeEnabled(true);
            packageInstallControl.ProgressBarPyValue = 0;
            packageInstallControl.LabelPy = string.Empty;
        }


        /// <summary>
        /// Starts the R package script. A reply other than InProgress clears the R run state and
        /// re-enables its controls. InProgress sets RScriptRunning so the one-second timer starts
        /// polling.
        /// </summary>
        private void ButtonRInstall_Click(object sender, EventArgs e)
        {
            var res = Server.RunRScript("Packages.R");

            if (res.executionType != ExecutionType.InProgress)
            {
                RScriptRunning = false;
                packageInstallControl.SetButtonREnabled(true);
                packageInstallControl.SetFileTextBoxAndButtonRExeEnabled(true);
                packageInstallControl.ProgressBarRValue = 0;
                packageInstallControl.LabelR = string.Empty;
                return;
            }

            RScriptRunning = true;
            packageInstallControl.SetFileTextBoxAndButtonRExeEnabled(false);
        }

        /// <summary>
        /// Stores the new R directory on the general model and enables the R install button.
        /// RExeFilePathChanged makes the next poll of a running R script lock the picker again.
        /// </summary>
        private void FileTextBoxWithButtonControlRExe_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionPropertiesGeneral.RExeDirectory = packageInstallControl.FilePathRExe;
            packageInstallControl.SetButtonREnabled(true);
            RExeFilePathChanged = true;
            AnyChanges = true;
        }

        /// <summary>
        /// Python counterpart of the R path handler.
        /// </summary>
        private void FileTextBoxWithButtonControlPyExe_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionPropertiesGeneral.PyExeDirectory = packageInstallControl.FilePathPyExe;
            packageInstallControl.SetButtonPyEnabled(true);
            PyExeFilePathChanged = true;
            AnyChanges = true;
        }

        /// <summary>
        /// Does nothing if validation fails or the user declines the restart prompt. Otherwise it
        /// sends the certificate path and password, then calls Save, which also saves every other
        /// pending property edit.
        /// </summary>
        private void ButtonApplyCertificateSettings_Click(object sender, EventArgs e)
        {
            lock (_Locker)
            {
                if (IsCertificateSettingsInValid())
                {
                    return;
                }

                var certificateSettings = new CertificateSettings { fileName = certificateTextbox.FilePath.Path, password = textBoxCertificatePassword.Password };

                Server.SetCertificateSetting(certificateSettings);

                Save();
            }
        }

        /// <summary>
        /// Returns true to cancel. Empty path or password shows a fill-in message before any
        /// prompt. Answering No to the server-restart warning also cancels. Only a confirmed prompt
        /// returns false.
        /// </summary>
        private bool IsCertificateSettingsInValid()
        {
            if (string.IsNullOrEmpty(certificateTextbox.FilePath.Path)
                || string.IsNullOrEmpty(textBoxCertificatePassword.Password))
            {
                InfoBoxWPF.ShowMessage(Messages.PleaseFillTheInformationBeforApplyingChanges.Text);
                return true;
            }

            var proceedWithPwdChangeResult = InfoBoxWPF.ShowYesNo(Messages
                .ThisactionwillresultinarebootoftheserverandanyrunningjobswillbeterminatedDoyouwishtocontinue.Text);

            if (proceedWithPwdChangeResult == MessageBoxResult.No)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only clamps values above 500000 back to 500000 and sets or clears the limit tooltip.
        /// Storing the value is left to the ValueChanged handler.
        /// </summary>
        private void NumericUpDownMaximumVisualizationRecords_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            var value = numericUpDownMaximumVisualizationRecords.Value;
            const double maximumRecords = 500000;

            if (value > maximumRecords)
            {
                ToolTipService.SetToolTip(numericUpDownMaximumVisualizationRecords,
                    string.Format(Messages.VisualizationRecordsLimit.Text, 500000));

                numericUpDownMaximumVisualizationRecords.Value = 500000;
                return;
            }

            ToolTipService.SetToolTip(numericUpDownMaximumVisualizationRecords, null);
        }

        /// <summary>
        /// Clamps at 500000 in the same way, then writes the (possibly clamped) value to
        /// PlotsRecordLimit as an int. For example, 600000 becomes 500000 in both the control and
        /// the model.
        /// </summary>
        private void NumericUpDownMaximumVisualizationRecords_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            var value = numericUpDownMaximumVisualizationRecords.Value;
            const double maximumRecords = 500000;

            if (value > maximumRecords)
            {
                ToolTipService.SetToolTip(numericUpDownMaximumVisualizationRecords,
                    string.Format(Messages.VisualizationRecordsLimit.Text, 500000));

                numericUpDownMaximumVisualizationRecords.Value = 500000;
            }
            else
            {
                ToolTipService.SetToolTip(numericUpDownMaximumVisualizationRecords, null);
            }
            ServerConnectionPropertiesGeneral.PlotsRecordLimit = (int)numericUpDownMaximumVisualizationRecords.Value;
        }

        /// <summary>
        /// Reloads the profile list from the server every time the drop-down opens.
        /// </summary>
        private async void ComboBoxProfile_DropDown(object sender, EventArgs e)
        {
            await AsyncHelpers.Start(FillProfiles);
        }

        /// <summary>
        /// Acts only when the model has no profile and the list has items. It picks the remembered
        /// CurrentServerProfile if there is one, otherwise the first item, and writes that name to
        /// the model. For example, with items A and B and nothing remembered, the profile becomes
        /// A.
        /// </summary>
        private void ComboBoxProfile_DropDownClosed(object sender, EventArgs e)
        {
            if (ServerConnectionProperties != null && string.IsNullOrWhiteSpace(ServerConnectionProperties.ServerProfile))
            {
                if (comboBoxProfile?.Items?.Count > 0)
                {
                    if (!string.IsNullOrWhiteSpace(CurrentServerProfile))
                    {
                        comboBoxProfile.SelectedItem = CurrentServerProfile;
                    }
                    else
                    {
                        comboBoxProfile.SelectedIndex = 0; // Sets the first item as the default
                    }

                    ServerConnectionProperties.ServerProfile = comboBoxProfile.SelectedItem.ToString();
                }
            }
        }

        /// <summary>
        /// Opens the connection dialog seeded with ServerDbInfo and limited to repository
        /// providers. On OK the chosen connection replaces ServerDbInfo. The field is not saved to
        /// the server until Save runs.
        /// </summary>
        private void ButtonDbInfo_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null)
            {
                return;
            }

            var dataSource = new Persistence.DataSource(ServerDbInfo);

            var dialog = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders().ToList(),
                MruTag = DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                ShowSchema = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                CurrentInstance = dataSource,
            };

            dialog.LoadRecentItems();

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The new info is stored before the Enterprise check because IsClusterDbConfigured
            // reads ServerDbInfo. When the check fails, only the label update and AnyChanges are
            // skipped.
            ServerDbInfo = dialog.CurrentInstance.DatabaseInfo;
            if (JaldaLinContext.ProductType == ProductType.Enterprise && !IsClusterDbConfigured())
            {
                InfoBoxWPF.ShowValidation(
                    Messages.ThisDatabaseDoesNotAppearToHaveAClusterDatabase_PleaseBuildTheClusterDatabaseUsingTheCommandUnderServerTopMenuItemAndTryAgain.Text);
                return;
            }

            labelDbInfoDetail.Content = ServerDbInfo.ToString();
            AnyChanges = true;
        }

        /// <summary>
        /// Returns true only if the database info is present and valid and a schema for a
        /// ClusterSettings table can be read. A null or invalid info, a null schema result or any
        /// exception gives false.
        /// </summary>
        public bool IsClusterDbConfigured()
        {
            var db = ServerDbInfo;

            if (db == null || !db.IsValid(false))
            {
                return false;
            }

            var res = true;
            Table tbl = null;

            try
            {
                var provider = db.GetProvider();
                // An MS Access source with no schema uses "dbo". Any other blank schema falls back
                // to the provider's default schema for this database.
                var schema = string.IsNullOrEmpty(db.Schema) && db.DataProvider == DataProviderType.MSAccess ? "dbo" : db.Schema;
                schema = string.IsNullOrWhiteSpace(schema) ? db.GetProvider().GetDefaultSchema(db) : schema;

                tbl = provider.GetTableSchema(new TableInfo("ClusterSettings", schema, db.Database), db);
            }
            catch (Exception)
            {
                return false;
            }

            if (tbl == null)
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// The model values are written to the controls while _ModifiedByRefresh is true, then the
        /// flag and AnyChanges are cleared. The record limit is set inside that window, so it does
        /// not count as a user edit.
        /// </summary>
        protected override void RefreshView()
        {
            if (ServerConnectionPropertiesGeneral == null) return;

            FillDataAndSetFlags();
            numericUpDownMaximumVisualizationRecords.Value = ServerConnectionPropertiesGeneral.PlotsRecordLimit;

            _ModifiedByRefresh = false;
            AnyChanges = false;

            // if not loaded as yet, try loading on demand
            if (VectorDbInfo == null && !IsServerDown())
            {
                var newTask = AsyncHelpers.Start(async () => {
                    try
                    {
                        VectorDbInfo = await ServerAsync.LoadVectorDatabaseInfoAsync();

                        if (Dispatcher.CheckAccess())
                        {
                            labelVectorDbInfoDetail.Content = VectorDbInfo?.ToString() ?? "...";
                        }
                        else
                        {
                            await Dispatcher.InvokeAsync(() =>
                            {
                                labelVectorDbInfoDetail.Content = VectorDbInfo?.ToString() ?? "...";
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleServerException(ex);
                    }
                });

                newTask.ContinueWith((t) =>
                {
                    if (t.Exception != null)
                    {
                        InfoBoxWPF.ShowError(t.Exception);
                    }
                },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// SetFlags must run first so the writes in FillData do not trigger the edit handlers. The
        /// profile fetch is started without awaiting, so it can finish after FillData and after
        /// RefreshView has cleared the flag. Its faults are shown on the UI thread.
        /// </summary>
        private void FillDataAndSetFlags()
        {
            SetFlags();

            var profileTask = AsyncHelpers.Start(FillProfiles);

            profileTask.ContinueWith((t) =>
            {
                if (t.Exception != null)
                {
                    InfoBoxWPF.ShowError(t.Exception);
                }
            },
            CancellationToken.None,
            TaskContinuationOptions.OnlyOnFaulted,
            TaskScheduler.FromCurrentSynchronizationContext());

            FillData();
            DisableComponentsIfServerDown();

            if (ShouldDisplayGeneralPros)
            {
                SetRFlags();
            }
        }

        /// <summary>
        /// Enables the R install button only when the R directory has a UNC path. If the server
        /// reports Packages.R still in progress, for example from an earlier session, it resumes
        /// polling and locks the R controls.
        /// </summary>
        private void SetRFlags()
        {
            packageInstallControl.SetButtonREnabled(!string.IsNullOrEmpty(ServerConnectionPropertiesGeneral.RExeDirectory.UncPath));
            var res = Server.GetRProgress("Packages.R");

            if (res.executionType == ExecutionType.InProgress)
            {
                RScriptRunning = true;
                packageInstallControl.SetButtonREnabled(false);
                packageInstallControl.SetFileTextBoxAndButtonRExeEnabled(false);
            }
        }

        /// <summary>
        /// Only disables controls. Nothing here re-enables them when a later refresh finds the
        /// server up.
        /// </summary>
        private void DisableComponentsIfServerDown()
        {
            if (IsServerDown())
            {
                comboBoxProfile.IsEnabled = false;
                fileTextBoxWithButtonControlServerTempFile.IsEnabled = false;
                fileTextBoxWithButtonControlOracelSQLLoaderLocation.IsEnabled = false;
                checkBoxCompressResponse.IsEnabled = false;
                checkBoxEnableXmlCompressionInRepo.IsEnabled = false;
                checkBoxInstrumentation.IsEnabled = false;
                numericUpDownPurgeChunkSize.IsEnabled = false;
                numericUpDownPurgeCommandTimeoutSeconds.IsEnabled = false;
                numericUpDownPurgeWindowStartHour.IsEnabled = false;
                numericUpDownPurgeWindowEndHour.IsEnabled = false;
            }
        }

        /// <summary>
        /// Copies the model values into the controls. It needs ServerConnectionProperties and its
        /// ConfigParameters in addition to the general object that RefreshView checks.
        /// </summary>
        private void FillData()
        {
            textBoxPortNumber.Text = ServerConnectionPropertiesGeneral.Port.ToString();
            fileTextBoxWithButtonControlServerTempFile.FilePath = ServerConnectionPropertiesGeneral.TempFileDirectory;
            fileTextBoxWithButtonControlOracelSQLLoaderLocation.FilePath = ServerConnectionPropertiesGeneral.SQLLoaderPath;

            serverDiagnosticOptionsControl.DiagnosticOptions = ServerConnectionPropertiesGeneral.DiagnosticOptions;

            checkBoxInstrumentation.IsChecked = ServerConnectionProperties.ConfigParameters.InstrumentationOn;
            checkBoxCompressResponse.IsChecked = ServerConnectionPropertiesGeneral.CompressResponse;
            checkBoxEnableXmlCompressionInRepo.IsChecked =
                ServerConnectionProperties.ConfigParameters.EnableRepoXmlDataCompression;

            numericUpDownPurgeChunkSize.Value = ServerConnectionProperties.ConfigParameters.PurgeChunkSize;
            numericUpDownPurgeCommandTimeoutSeconds.Value =
                ServerConnectionProperties.ConfigParameters.PurgeCommandTimeoutSeconds;
            numericUpDownPurgeWindowStartHour.Value = ServerConnectionProperties.ConfigParameters.PurgeWindowStartHour;
            numericUpDownPurgeWindowEndHour.Value = ServerConnectionProperties.ConfigParameters.PurgeWindowEndHour;

            packageInstallControl.FilePathRExe = ServerConnectionPropertiesGeneral.RExeDirectory;
            packageInstallControl.FilePathPyExe = ServerConnectionPropertiesGeneral.PyExeDirectory;

            // "..." stands in for a connection that is not yet known.
            labelDbInfoDetail.Content = ServerDbInfo?.ToString() ?? "...";
            labelVectorDbInfoDetail.Content = VectorDbInfo?.ToString() ?? "...";
        }

        /// <summary>
        /// Raises the refresh guard and clears both path-changed markers. This runs at the start of
        /// every refresh.
        /// </summary>
        private void SetFlags()
        {
            _ModifiedByRefresh = true;
            RExeFilePathChanged = false;
            PyExeFilePathChanged = false;
        }

        /// <summary>
        /// Skips the server call when no cluster is configured. Otherwise it fetches the profiles
        /// and fills the combo on the UI thread, calling it directly when already on it. Server
        /// errors are passed to HandleServerException instead of being thrown.
        /// </summary>
        private async Task FillProfiles()
        {
            try
            {
                if (!IsClusterConfigured)
                {
                    return;
                }

                var profiles = await ServerAsync.GetServerProfilesAsync();

                if (Dispatcher.CheckAccess())
                {
                    FillProfileCombo(profiles);
                }
                else
                {
                    await Dispatcher.InvokeAsync(() =>
                    {
                        FillProfileCombo(profiles);
                    });
                }
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }

        /// <summary>
        /// Clears first so repeated fetches do not duplicate names. A null array leaves the list
        /// empty. After filling, the model's profile name is selected by value.
        /// </summary>
        private void FillProfileCombo(ServerProfile[] profiles)
        {
            comboBoxProfile.Items.Clear();

            if (profiles == null)
            {
                return;
            }

            foreach (var profile in profiles)
            {
                comboBoxProfile.Items.Add(profile.Name);
            }

            comboBoxProfile.SelectedItem = ServerConnectionProperties.ServerProfile;
        }

        /// <summary>
        /// A null IsChecked counts as unchecked. At save time this value is compared with the
        /// client's current compression setting.
        /// </summary>
        private void CheckBoxCompressResponse_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            ServerConnectionPropertiesGeneral.CompressResponse = checkBoxCompressResponse.IsChecked ?? false;
            AnyChanges = true;
        }

        /// <summary>
        /// Writes to ConfigParameters on ServerConnectionProperties, although the guard checks the
        /// general object.
        /// </summary>
        private void CheckBoxEnableXmlCompressionInRepoCheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            ServerConnectionProperties.ConfigParameters.EnableRepoXmlDataCompression =
                checkBoxEnableXmlCompressionInRepo.IsChecked ?? false;
            AnyChanges = true;
        }

        private void CheckBoxInstrumentation_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            ServerConnectionProperties.ConfigParameters.InstrumentationOn = checkBoxInstrumentation.IsChecked ?? false;
            AnyChanges = true;
        }

        /// <summary>
        /// Reselecting the profile already in the model does nothing and does not mark changes. A
        /// cleared selection empties the model's profile but keeps CurrentServerProfile, so
        /// DropDownClosed can restore it.
        /// </summary>
        private void comboBoxProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            if (comboBoxProfile.SelectedItem != null)
            {
                if (ServerConnectionProperties.ServerProfile == comboBoxProfile.SelectedItem.ToString())
                {
                    return;
                }

                ServerConnectionProperties.ServerProfile = comboBoxProfile.SelectedItem.ToString();
                CurrentServerProfile = ServerConnectionProperties.ServerProfile;
            }
            else
            {
                ServerConnectionProperties.ServerProfile = string.Empty;
            }

            AnyChanges = true;
        }

        /// <summary>
        /// Writes the chosen temp directory back to the general model.
        /// </summary>
        private void filePathTextBoxAndButtonControlTempFileDir_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionPropertiesGeneral.TempFileDirectory = fileTextBoxWithButtonControlServerTempFile.FilePath;
            AnyChanges = true;
        }

        /// <summary>
        /// Also subscribed to the temp-directory control's FilePathChanged. It copies the SQL
        /// loader control's current path into SQLLoaderPath.
        /// </summary>
        private void FileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionPropertiesGeneral.SQLLoaderPath =
                fileTextBoxWithButtonControlOracelSQLLoaderLocation.FilePath;
            AnyChanges = true;
        }

        /// <summary>
        /// An empty box sets the port to 0. Non-digit characters are stripped: "80a" is rebuilt
        /// from the original text without the 'a', giving "80". The guard flag is raised around
        /// each rewrite so the nested TextChanged returns early. The digits are then converted. A
        /// value too large for an int is caught as OverflowException and shown, and the model keeps
        /// its previous port.
        /// </summary>
        private void textBoxPortNumber_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;

            try
            {
                if (string.IsNullOrEmpty(textBoxPortNumber.Text))
                {
                    ServerConnectionPropertiesGeneral.Port = 0;
                }

                var oldValue = textBoxPortNumber.Text;
                var characters = textBoxPortNumber.Text.ToCharArray();
                for (var index = 0; index < characters.Length; index++)
                {
                    if (!char.IsDigit(characters[index]))
                    {
                        _ModifiedByRefresh = true;
                        textBoxPortNumber.Text = oldValue.Remove(index, 1);
                        _ModifiedByRefresh = false;
                    }
                }

                if (string.IsNullOrEmpty(textBoxPortNumber.Text))
                {
                    ServerConnectionPropertiesGeneral.Port = 0;
                }
                else
                {
                    ServerConnectionPropertiesGeneral.Port = Convert.ToInt32(textBoxPortNumber.Text);
                }

                AnyChanges = true;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Value is nullable here and is cast to int, so any fraction is truncated. The same
        /// applies to the other purge fields below.
        /// </summary>
        private void numericUpDownPurgeChunkSize_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionProperties.ConfigParameters.PurgeChunkSize = (int)numericUpDownPurgeChunkSize.Value.Value;
            AnyChanges = true;
        }

        private void numericUpDownPurgeCommandTimeoutSeconds_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionProperties.ConfigParameters.PurgeCommandTimeoutSeconds =
                (int)numericUpDownPurgeCommandTimeoutSeconds.Value.Value;
            AnyChanges = true;
        }

        private void numericUpDownPurgeWindowStartHour_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionProperties.ConfigParameters.PurgeWindowStartHour =
                (int)numericUpDownPurgeWindowStartHour.Value.Value;
            AnyChanges = true;
        }

        private void numericUpDownPurgeWindowEndHour_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null) return;
            ServerConnectionProperties.ConfigParameters.PurgeWindowEndHour =
                (int)numericUpDownPurgeWindowEndHour.Value.Value;
            AnyChanges = true;
        }

        /// <summary>
        /// Returns false only for a ServerException, after showing it. Any other exception
        /// propagates to the caller.
        /// </summary>
        internal async Task<bool> SaveAsync()
        {
            try
            {
                await SaveServerPropertiesAsync();
                return true;
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Synchronous twin of SaveAsync with the same error rule.
        /// </summary>
        internal bool Save()
        {
            try
            {
                SaveServerProperties();
                return true;
            }
            catch (ServerException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Saves both property objects synchronously. The repository and vector DB saves are
        /// started without being awaited, and the vector DB is saved only when valid. The
        /// connectivity check is told to save server properties only when compression differs from
        /// the client's current setting, which is updated first. The success message is then shown
        /// and both dirty flags are cleared.
        /// </summary>
        private void SaveServerProperties()
        {
            Server.SaveServerConnectProperties(ServerConnectionProperties);
            Server.SaveServerConnectPropertiesGeneral(ServerConnectionPropertiesGeneral);
            var task = ServerAsync.SaveServerDatabaseInfoAsync(ServerDbInfo);
            if (VectorDbInfo != null && VectorDbInfo.IsValid(false))
            {
                var vectorTask = ServerAsync.SaveVectorDatabaseInfoAsync(VectorDbInfo);
            }

            bool saveServerProps = Selmerel.Core.JaldaLinContext.Client.Servers.Compressed != ServerConnectionPropertiesGeneral.CompressResponse;
            Selmerel.Core.JaldaLinContext.Client.Servers.Compressed = ServerConnectionPropertiesGeneral.CompressResponse;
            Selmerel.Core.JaldaLinContext.Client.Servers.CheckConnectivity(saveServerProps);
            InfoBoxWPF.ShowMessage(Messages.YourChangesHaveBeenSaved.Text);
            serverDiagnosticOptionsControl.AnyChanges = AnyChanges = false;
        }

        /// <summary>
        /// Copies the diagnostic options onto ServerConnectionProperties before saving. Then it
        /// awaits each save in turn: connection properties, general properties, repository DB, then
        /// the vector DB if valid. A failure stops the remaining steps, and the exception reaches
        /// SaveAsync.
        /// </summary>
        private async Task SaveServerPropertiesAsync()
        {
            ServerConnectionProperties.DiagnosticOptions = ServerConnectionPropertiesGeneral.DiagnosticOptions;

            await ServerAsync.SaveServerConnectPropertiesAsync(ServerConnectionProperties);
            await ServerAsync.SaveServerConnectPropertiesGeneralAsync(ServerConnectionPropertiesGeneral);
            await ServerAsync.SaveServerDatabaseInfoAsync(ServerDbInfo);
            if (VectorDbInfo != null && VectorDbInfo.IsValid(false))
            {
                await ServerAsync.SaveVectorDatabaseInfoAsync(VectorDbInfo);
            }

            bool saveServerProps = JaldaLinContext.Client.Servers.Compressed != ServerConnectionPropertiesGeneral.CompressResponse;
            JaldaLinContext.Client.Servers.Compressed = ServerConnectionPropertiesGeneral.CompressResponse;
            JaldaLinContext.Client.Servers.CheckConnectivity(saveServerProps);
            InfoBoxWPF.ShowMessage(Messages.YourChangesHaveBeenSaved.Text);
            serverDiagnosticOptionsControl.AnyChanges = AnyChanges = false;
        }

        /// <summary>
        /// A null anywhere along the current-server chain, including the server name, counts as
        /// down.
        /// </summary>
        protected bool IsServerDown() => JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;

        /// <summary>
        /// Applies the localized labels. The vector DB label is a fixed English string.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxServerTempFile.Header =
                Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControl_Description;
            fileTextBoxWithButtonControlServerTempFile.DirectoryDefaultTag =
                Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControl_DirectoryDefaultTag;
            fileTextBoxWithButtonControlServerTempFile.FilePathLabelText =
                Controls.ServerConnectionPropertiesControl_fileTextBoxWithButtonControl_FilePathLabelText;
            labelProfile.Content = Controls.ServerConnectionPropertiesControl_label3_Text;
            labelPortNumber.Content = Controls.ServerConnectionPropertiesControl_label2_Text;
            labelInstrumentationWarningMessage.Content =
                Controls.ServerConnectionPropertiesControl_label8_Text;
            checkBoxInstrumentation.Content = Controls.ServerConnectionPropertiesControl_checkBoxInstrumentation_Text;
            groupBoxDiagnostic.Header = Controls.ServerConnectionPropertiesControl_diagnosticOptionsGroupBox_Text;

            groupBoxOracleSqlLoaderLocation.Header = Controls.ServerConnectionPropertiesControlSqlOracleLoaderLocation;

            labelServerDbInfo.Content = Controls.ServerConnectionPropertiesControl_labelServerDbInfo_Text;
            labelVectorDbInfo.Content = "Vector Db Info:";
        }

        /// <summary>
        /// Opens the connection dialog for vector providers, seeded with an empty DatabaseInfo when
        /// none is known. Unlike the repository connection, an accepted choice is saved to the
        /// server at once through HandleVectorDbUpdation. On an exception the label is not updated
        /// and AnyChanges stays as it was.
        /// </summary>
        private async void ButtonVectorDbInfo_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh || ServerConnectionPropertiesGeneral == null)
            {
                return;
            }

            var dataSource = new Persistence.DataSource(VectorDbInfo ?? new DatabaseInfo());

            var dialog = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = JaldaLinContext.Client.DbProviders.GetVectorDbProviders().ToList(),
                MruTag = DefaultManager.ConnectionMru, // reusing the same mru as 'repository'
                AskForDatabaseName = true,
                ShowSchema = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                CurrentInstance = dataSource,
            };

            dialog.LoadRecentItems();

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            VectorDbInfo = dialog.CurrentInstance.DatabaseInfo;

            try
            {
                await HandleVectorDbUpdation();
            }

            catch (Exception ex)
            {
                InfoBoxWPF.ShowError($"Error saving Vector DB configuration: {ex.Message}");
                return;
            }

            labelVectorDbInfoDetail.Content = VectorDbInfo?.ToString() ?? "...";

            AnyChanges = true;
        }

        /// <summary>
        /// Does nothing for a null or invalid connection. A failed save shows a warning and stops.
        /// After a successful save, a missing vector database is reported only for the Enterprise
        /// product type.
        /// </summary>
        private async Task HandleVectorDbUpdation()
        {
            if (VectorDbInfo != null && VectorDbInfo.IsValid(false))
            {
                var saveSucceeded = await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(VectorDbInfo);

                if (!saveSucceeded)
                {
                    InfoBoxWPF.ShowWarning("Failed to save Vector DB configuration.");
                    return;
                }

                var vectorDbConfigured = await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
                if (!vectorDbConfigured && JaldaLinContext.ProductType == ProductType.Enterprise)
                {
                    InfoBoxWPF.ShowValidation(
                        Messages.ThisDatabaseDoesNotAppearToHaveAVectorDatabase_PleaseBuildTheVectorDatabaseUsingTheCommandUnderServerTopMenuItemAndTryAgain.Text);
                }
            }
        }
    }
}
