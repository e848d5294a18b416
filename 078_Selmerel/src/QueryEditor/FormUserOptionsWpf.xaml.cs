/*
 * An options dialog that loads options from the application init file when the window loads, shows
 * them in its controls and writes each user edit straight back into the same options object. OK
 * rereads the init file, replaces only its options with the edited object and saves it. The flag
 * _changeByProgram stays set while RefreshView fills the controls, so change handlers that check
 * it do not write values back during loading. The flag _suspended guards SetIntegerField against
 * its own text reset. Handlers are attached in the constructor and detached on Unloaded, and the
 * product and deployment flags hide some controls before the dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FormUserOptionsWpf : OKCancelDialogFormWPF
    {
        #region Local Variables

        /// <summary>
        /// Set only for the duration of RefreshView.
        /// </summary>
        private bool _changeByProgram;

        /// <summary>
        /// Fresh defaults until Options is assigned. The integer options are passed by ref into
        /// SetIntegerField, which needs them to be fields, so edits land directly in this object.
        /// </summary>
        private DMOptions _options = new DMOptions();
        /// <summary>
        /// Set while SetIntegerField rewrites a box's text, so the TextChanged raised by that
        /// rewrite is ignored.
        /// </summary>
        private bool _suspended;

        #endregion

        #region Constructor

        public FormUserOptionsWpf()
        {
            InitializeComponent();
            InitializeEventHandlers();
            SetVisibility();
        }

        /// <summary>
        /// The checks are independent: Express removes the client-startup tab and the
        /// instrumentation box, the send-usage button shows only when the QA/debug/instrumentation
        /// flag is on, and a cloud deployment hides the whole usage, log-path and instrumentation
        /// group.
        /// </summary>
        private void SetVisibility()
        {
            if (JaldaLinContext.ProductType == ProductType.Express)
            {
                tabControl1.Items.Remove(tabPageClientStartup);
                checkBoxInstrumentation.Visibility = Visibility.Collapsed;
            }

            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                buttonSendUsage.Visibility = Visibility.Collapsed;
            }

            if (JaldaLinContext.IsCloudDeployment)
            {
                checkBoxSendUsageData.Visibility = Visibility.Collapsed;
                filePathGroupBox.Visibility = Visibility.Collapsed;
                buttonSendUsage.Visibility = Visibility.Collapsed;
                checkBoxInstrumentation.Visibility = Visibility.Collapsed;
                tabControl1.Items.Remove(tabPageClientStartup);
            }
        }

        /// <summary>
        /// Check boxes and radio buttons use Click rather than Checked, so assigning IsChecked in
        /// code does not raise these handlers; only user clicks do. Every subscription listed here
        /// except Loaded and Unloaded is removed in OnUnloaded, so the two lists must be kept in
        /// step.
        /// </summary>
        private void InitializeEventHandlers()
        {
            textBoxNumberOfRecords.TextChanged += textBoxNumberOfRecords_TextChanged;
            textBoxNumberOfRecords.LostFocus += textBoxNumberOfRecords_Validating;
            textBoxMaxResultRows.LostFocus += textBoxMaxResultRows_Validating;
            fileTextBoxWithButtonControlStagingDir.FilePathChanged += fileTextBoxWithButtonControlStagingDir_FilePathChanged;
            checkBoxInstrumentation.Click += CheckBoxInstrumentation_CheckedChanged;
            checkBoxAutoConnectServer.Click += CheckBoxAutoConnectServer_CheckedChanged;
            textBoxBTAccess.TextChanged += textBoxBTAccess_TextChanged;
            textBoxBTDb2.TextChanged += textBoxBTDb2_TextChanged;
            textBoxBTOracle.TextChanged += textBoxBTOracle_TextChanged;
            textBoxBTSqlServer.TextChanged += textBoxBTSqlServer_TextChanged;
            textBoxBTSybase.TextChanged += textBoxBTSybase_TextChanged;
            radioButtonEntireFile.Click += radioButtonEntireFile_CheckedChanged;
            radioButtonNumberOfRecords.Click += radioButtonNumberOfRecords_CheckedChanged;
            checkBoxSendUsageData.Click += checkBoxSendUsageData_CheckedChanged;
            buttonSendUsage.Click += buttonSendUsage_Click;
            textBoxMaxResultRows.TextChanged += textBoxMaxResultRows_TextChanged;
            Loaded += UserOptions_Load;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxNumberOfRecords.TextChanged -= textBoxNumberOfRecords_TextChanged;
            textBoxNumberOfRecords.LostFocus -= textBoxNumberOfRecords_Validating;
            textBoxMaxResultRows.LostFocus -= textBoxMaxResultRows_Validating;
            fileTextBoxWithButtonControlStagingDir.FilePathChanged -= fileTextBoxWithButtonControlStagingDir_FilePathChanged;
            checkBoxInstrumentation.Click -= CheckBoxInstrumentation_CheckedChanged;
            checkBoxAutoConnectServer.Click -= CheckBoxAutoConnectServer_CheckedChanged;
            textBoxBTAccess.TextChanged -= textBoxBTAccess_TextChanged;
            textBoxBTDb2.TextChanged -= textBoxBTDb2_TextChanged;
            textBoxBTOracle.TextChanged -= textBoxBTOracle_TextChanged;
            textBoxBTSqlServer.TextChanged -= textBoxBTSqlServer_TextChanged;
            textBoxBTSybase.TextChanged -= textBoxBTSybase_TextChanged;
            radioButtonEntireFile.Click -= radioButtonEntireFile_CheckedChanged;
            radioButtonNumberOfRecords.Click -= radioButtonNumberOfRecords_CheckedChanged;
            checkBoxSendUsageData.Click -= checkBoxSendUsageData_CheckedChanged;
            buttonSendUsage.Click -= buttonSendUsage_Click;
            textBoxMaxResultRows.TextChanged -= textBoxMaxResultRows_TextChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Assigning a new object refreshes every control from it. Handlers then modify this same
        /// instance, so a caller's object is edited in place.
        /// </summary>
        [Browsable(false)]
        public DMOptions Options
        {
            get => _options;
            set
            {
                _options = value;
                RefreshView();
            }
        }

        #endregion

        #region Event Handler

        private void fileTextBoxWithButtonControlStagingDir_FilePathChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            // Stores the UncPath form of the chosen path rather than the text shown.
            Options.LogFilePath = fileTextBoxWithButtonControlStagingDir.FilePath.UncPath;
        }

        private void CheckBoxInstrumentation_CheckedChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            // An indeterminate (null) check state is stored as false.
            Options.InstrumentationOn = checkBoxInstrumentation.IsChecked ?? false;
        }

        /// <summary>
        /// If reading fails with CPException, the error is shown and the default options stay in
        /// place. Other exception types are not caught here.
        /// </summary>
        private void UserOptions_Load(object sender, EventArgs e)
        {
            var persister = new DMInitFilePersister();
            try
            {
                var init = persister.Read(Common.GetApplicationInitFilePath());
                Options = init.Options;
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(this, ex);
            }
        }

        private void textBoxMaxResultRows_Validating(object sender, RoutedEventArgs e)
        {
            // The result is not used: this only shows a message, and the value already stored by
            // TextChanged stays as it is.
            IsValidInteger(textBoxMaxResultRows.Text);
        }

        private void textBoxNumberOfRecords_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            // Text that does not parse is replaced by the stored count, and the count is
            // unchanged.
            SetIntegerField((TextBox) sender, ref _options.RecordsToScanForImport);
        }

        private void textBoxNumberOfRecords_Validating(object sender, RoutedEventArgs e)
        {
            // When the whole file is scanned, the count box is not validated at all.
            if (Options.ScanEntireFile)
                return;
            if (IsValidInteger(textBoxNumberOfRecords.Text))
                Options.RecordsToScanForImport = Convert.ToInt32(textBoxNumberOfRecords.Text);
        }

        /// <summary>
        /// Null or empty input returns false without a message. Otherwise the trimmed text must
        /// pass the integer type check and be above zero. Because || short-circuits, Convert only
        /// runs on text that passed the type check. For example, "0" or "-3" shows the message and
        /// returns false, while " 12 " returns true.
        /// </summary>
        private bool IsValidInteger(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            value = value.Trim();
            var type = TypeExtensionMethods.GetSystemType(DataType.Integer);
            if (!ValueConverter.IsValueValidForType(value, type, false) || Convert.ToInt32(value) <= 0)
            {
                InfoBoxWPF.ShowValidation(this, Messages.InvalidValue_PleaseEnterAValidPositiveInteger.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The radio buttons are both set explicitly rather than relying on grouping. With
        /// ScanEntireFile set, the count box is emptied and the stored count is kept in the options
        /// object.
        /// </summary>
        private void RefreshView()
        {
            _changeByProgram = true;
            textBoxMaxResultRows.Text = Options.MaxResultRows.ToString();
            textBoxBTAccess.Text = Options.MSAccessBatchTerminator;
            textBoxBTDb2.Text = Options.Db2BatchTerminator;
            textBoxBTOracle.Text = Options.OracleBatchTerminator;
            textBoxBTSqlServer.Text = Options.SqlServerBatchTerminator;
            textBoxBTSybase.Text = Options.SybaseBatchTerminator;
            checkBoxInstrumentation.IsChecked = Options.InstrumentationOn;
            if (Options.ScanEntireFile)
            {
                radioButtonEntireFile.IsChecked = true;
                textBoxNumberOfRecords.Text = string.Empty;
                radioButtonNumberOfRecords.IsChecked = false;
            }
            else
            {
                radioButtonEntireFile.IsChecked = false;
                radioButtonNumberOfRecords.IsChecked = true;
                textBoxNumberOfRecords.Text = Options.RecordsToScanForImport.ToString();
            }
            var fileDirectory = new FilePath();
            fileDirectory.SetPath(Options.LogFilePath, true);
            fileTextBoxWithButtonControlStagingDir.FilePath = fileDirectory;
            var highPerformancePath = new FilePath();
            highPerformancePath.SetPath(Options.SystemFilePath, true);
            checkBoxSendUsageData.IsChecked = Options.SendUsageData;
            checkBoxAutoConnectServer.IsChecked = Options.AutoConnectToServer;
            // Cleared only after the last control is assigned, so user edits are written back from
            // here on.
            _changeByProgram = false;
        }

        /// <summary>
        /// Stores the raw text as typed, including an empty string. The other terminator handlers
        /// below do the same for their own database.
        /// </summary>
        private void textBoxBTSqlServer_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            Options.SqlServerBatchTerminator = textBoxBTSqlServer.Text;
        }

        private void textBoxBTOracle_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            Options.OracleBatchTerminator = textBoxBTOracle.Text;
        }

        private void textBoxBTDb2_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            Options.Db2BatchTerminator = textBoxBTDb2.Text;
        }

        private void textBoxBTSybase_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            Options.SybaseBatchTerminator = textBoxBTSybase.Text;
        }

        private void textBoxBTAccess_TextChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            Options.MSAccessBatchTerminator = textBoxBTAccess.Text;
        }

        private void radioButtonEntireFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            // This option and the count-box text are updated together, so choosing the whole file
            // clears the count box.
            Options.ScanEntireFile = radioButtonEntireFile.IsChecked ?? false;
            if (radioButtonEntireFile.IsChecked ?? false)
                textBoxNumberOfRecords.Text = string.Empty;
        }

        private void radioButtonNumberOfRecords_CheckedChanged(object sender, EventArgs e)
        {
            if (_changeByProgram)
                return;

            // Checking this button turns ScanEntireFile off and refills the box with the stored
            // count, which TextChanged parses back to the same number.
            Options.ScanEntireFile = radioButtonNumberOfRecords.IsChecked == false;
            textBoxNumberOfRecords.Text = Options.RecordsToScanForImport.ToString();
        }

        private void textBoxMaxResultRows_TextChanged(object sender, EventArgs e)
        {
            // This handler does not check _changeByProgram. During RefreshView it parses the
            // number just written, so the stored value does not change.
            SetIntegerField((TextBox)sender, ref _options.MaxResultRows);
        }

        /// <summary>
        /// The ref parameter writes directly into the options field. On a failed parse the box is
        /// set back to the current field value, with _suspended guarding the TextChanged that this
        /// causes. For example, with the field at 100, typing "10a" restores "100". Zero and
        /// negative numbers parse and are stored; positivity is checked only by IsValidInteger.
        /// </summary>
        private void SetIntegerField(TextBox box, ref int integerField)
        {
            if (_suspended)
                return;
            int temp;
            if (!int.TryParse(box.Text, out temp))
            {
                _suspended = true;
                box.Text = integerField.ToString();
                _suspended = false;
                return;
            }
            integerField = temp;
        }

        private void checkBoxSendUsageData_CheckedChanged(object sender, EventArgs e)
        {
            // Either flag skips the write, leaving the stored value untouched.
            if (_suspended || _changeByProgram)
                return;

            Options.SendUsageData = checkBoxSendUsageData.IsChecked ?? false;
        }

        private void CheckBoxAutoConnectServer_CheckedChanged(object sender, EventArgs e)
        {
            if (_suspended || _changeByProgram)
                return;

            Options.AutoConnectToServer = checkBoxAutoConnectServer.IsChecked ?? false;
        }


        private void buttonSendUsage_Click(object sender, EventArgs e)
        {
            UsageTracker.ForceSend();
        }

        /// <summary>
        /// Rereading the init file keeps its other contents, so only Options is replaced. The base
        /// OK handler and UserOptions.Refresh run only after Save returns, so a CPException shows
        /// the error and skips both.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                DMInitFilePersister persister = new DMInitFilePersister();
                var init = persister.Read(Common.GetApplicationInitFilePath());
                init.Options = Options;

                persister.Save(init, Common.GetApplicationInitFilePath());
                base.bitmapButtonOK_Click(sender, e);
                UserOptions.Refresh();
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion

        #region Localization

        /// <summary>
        /// Base strings are set first. The instrumentation caption reuses a resource belonging to
        /// another control.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            tabPageTransfer.Header = Localization.Localizable.Controls.FormUserOptions_tabPageTransfer_Text;
            checkBoxSendUsageData.Content = Localization.Localizable.Controls.FormUserOptions_checkBoxSendUsageData_Text;
            fileTextBoxWithButtonControlStagingDir.DirectoryDefaultTag = Localization.Localizable.Controls.FormUserOptions_fileTextBoxWithButtonControlStagingDir_DirectoryDefaultTag;

            groupBoxImportFromFile.Header = Localization.Localizable.Controls.FormUserOptions_groupBoxImportFromFile_Text;
            radioButtonEntireFile.Content = Localization.Localizable.Controls.FormUserOptions_radioButtonEntireFile_Text;
            label8.Content = Localization.Localizable.Controls.FormUserOptions_label8_Text;

            tabPageQuery.Header = Localization.Localizable.Controls.FormUserOptions_tabPageQuery_Text;

            groupBoxBatchTerminators.Header = Localization.Localizable.Controls.FormUserOptions_groupBoxBatchTerminators_Text;
            label6.Content = Localization.Localizable.Controls.FormUserOptions_label6_Text;
            label5.Content = Localization.Localizable.Controls.FormUserOptions_label5_Text;
            label4.Content = Localization.Localizable.Controls.FormUserOptions_label4_Text;
            label3.Content = Localization.Localizable.Controls.FormUserOptions_label3_Text;
            label2.Content = Localization.Localizable.Controls.FormUserOptions_label2_Text;

            groupBoxGeneral.Header = Localization.Localizable.Controls.FormUserOptions_groupBoxGeneral_Text;
            labelMaxResultRows.Content = Localization.Localizable.Controls.FormUserOptions_labelMaxResultRows_Text;

            Title = Localization.Localizable.Controls.FormUserOptions_Text;
            checkBoxInstrumentation.Content = Localization.Localizable.Controls.ServerConnectionPropertiesControl_checkBoxInstrumentation_Text;
            tabPageClientStartup.Header = Localization.Localizable.Controls.FormUserOptions_tabPageClientStartup_Text;
            checkBoxAutoConnectServer.Content = Localization.Localizable.Controls.FormUserOptions_checkBoxAutoConnectServer_Text;
        }

        #endregion
    }
}
