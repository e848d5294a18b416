/*
 * Binds a DbWriterOptionsWithTable to a WPF panel of database writer settings, in both directions.
 * Assigning Options runs RefreshView, which copies each saved setting into its control and shows,
 * hides or disables controls according to what Options.DbInfo.GetProvider() reports it supports.
 * Going the other way, each control event handler writes one Options property, or, for the
 * insert-strategy radios, runs HandleUserChangedLoadOption, which resets batch defaults and reruns
 * the visibility helpers. The shared _Refreshing flag is held true for the whole of RefreshView,
 * and handlers return early while it is set, so loading controls never writes back into Options.
 * Handlers are subscribed in the constructor, removed on Unloaded and subscribed again on the next
 * Loaded; _HandlersDetached records which of these states the control is in.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.UIHelper;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Microsoft.Data.SqlClient;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;

namespace Selmerel.Controls
{
    /// <summary>
    /// Provides a WPF UI for Dbms options specific to Dataflow.
    /// </summary>
    
    public partial class DbmsOptionsDataFlowWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Backing store for Options. Apart from HandleUserChangedLoadOption, the handlers
        /// dereference it without a null check, so it must be assigned before any control event
        /// reaches a handler while _Refreshing is false.
        /// </summary>
        DbWriterOptionsWithTable _Options;
        /// <summary>
        /// Only ReaderOptions is read from this, to load and save the favor-local-layout checkbox.
        /// When it is null, or ReaderOptions is not a DbReaderOptions, that checkbox is neither
        /// loaded nor saved.
        /// </summary>
        DbLayout _DbLayout;
        /// <summary>
        /// True only between the start and end of RefreshView. Every handler checks it first, so
        /// the IsChecked, Value and FilePath assignments made during a refresh raise events that
        /// change nothing in Options.
        /// </summary>
        bool _Refreshing;
        /// <summary>
        /// Written into Options.BulkLoadFileEncoding by RefreshBulkLoadEncoding when a
        /// DataProviderType.Netezza provider has a null, empty or whitespace encoding.
        /// </summary>
        const string DefaultNetezzaBulkLoadEncoding = "us-ascii";

        /// <summary>
        /// Configures the three path pickers in code and leaves each one collapsed. Later code
        /// decides their visibility: SetSQLLoaderLogState for the log picker, and
        /// RefreshOptimizationOptions followed by ShowHideOptions for the two bulk-load pickers.
        /// </summary>
        public DbmsOptionsDataFlowWPF()
        {
            InitializeComponent();
            // Subscribed here because the first Loaded does nothing. The Unloaded handler removes
            // itself, and Loaded subscribes it again only after that has happened.
            Unloaded += DbmsOptionsDataFlowWPF_Unloaded;

            // Log-file picker in directory mode. Its fixed description below is replaced with
            // localized text by LocalizeStrings and again on each SetSQLLoaderLogState call.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.AllowFileEdit = true;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.AllowSkinning = true;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.ApplyControlFormatting = false;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = "Please specify a local log file location on Data Pipeline Builder server";
            // FileContextProvider stays null for the log picker. Only the two bulk-load pickers
            // get DesignerContext, in RefreshOptimizationOptions.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileContextProvider =  null;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.DirectoryDefaultTag = "GeneralDirectory";
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileContext = null;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePathLabelText = "File Path:";
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileTypes = new FileType[] {FileType.AllSupported};
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileUsage = FileUsage.Read;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.IsDirectory = true;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.SuspendFocusBasedNotification = false;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.TabIndex = 34;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Visibility = Visibility.Collapsed;

            // Server-side temp location picker. RefreshOptimizationOptions gives it
            // DesignerContext and a saved path when the provider needs client and server paths.
            fileTextBoxAndButtonBulkLoadServerFilePath.AllowFileEdit = true;
            fileTextBoxAndButtonBulkLoadServerFilePath.AllowSkinning = true;
            fileTextBoxAndButtonBulkLoadServerFilePath.ApplyControlFormatting = false;
            fileTextBoxAndButtonBulkLoadServerFilePath.Description = "Bulk Load Server File Location";
            fileTextBoxAndButtonBulkLoadServerFilePath.FileContextProvider = null;
            fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxAndButtonBulkLoadServerFilePath.FileContext = null;
            fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = "File Path:";
            fileTextBoxAndButtonBulkLoadServerFilePath.FileTypes = new FileType[] { FileType.AllSupported };
            fileTextBoxAndButtonBulkLoadServerFilePath.FileUsage = FileUsage.Read;
            fileTextBoxAndButtonBulkLoadServerFilePath.IsDirectory = true;
            fileTextBoxAndButtonBulkLoadServerFilePath.SuspendFocusBasedNotification = false;
            fileTextBoxAndButtonBulkLoadServerFilePath.Visibility = Visibility.Collapsed;

            // Client-side counterpart of the server picker. It is configured the same way and
            // shown or hidden together with it.
            fileTextBoxAndButtonBulkLoadCleintFilePath.AllowFileEdit = true;
            fileTextBoxAndButtonBulkLoadCleintFilePath.AllowSkinning = true;
            fileTextBoxAndButtonBulkLoadCleintFilePath.ApplyControlFormatting = false;
            fileTextBoxAndButtonBulkLoadCleintFilePath.Description = "Bulk Load Client File Location";
            fileTextBoxAndButtonBulkLoadCleintFilePath.FileContextProvider = null;
            fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxAndButtonBulkLoadCleintFilePath.FileContext = null;
            fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = "File Path:";
            fileTextBoxAndButtonBulkLoadCleintFilePath.FileTypes = new FileType[] { FileType.AllSupported };
            fileTextBoxAndButtonBulkLoadCleintFilePath.FileUsage = FileUsage.Read;
            fileTextBoxAndButtonBulkLoadCleintFilePath.IsDirectory = true;
            fileTextBoxAndButtonBulkLoadCleintFilePath.SuspendFocusBasedNotification = false;
            fileTextBoxAndButtonBulkLoadCleintFilePath.Visibility = Visibility.Collapsed;

            // Handlers are attached only after the pickers are configured, so none of the property
            // assignments above can reach a handler.
            AttachHandlers();
            // Loaded stays subscribed for the control's lifetime. It does work only when a
            // preceding Unloaded has set _HandlersDetached.
            Loaded += DbmsOptionsDataFlowWPF_Loaded;
        }

        /// <summary>
        /// Subscribes the control handlers. Called from the constructor and again on Loaded after
        /// an Unloaded has detached them.
        /// </summary>
        private void AttachHandlers()
        {
            // Each checkbox is hooked on both Checked and Unchecked. One handler therefore sees
            // both transitions and reads IsChecked.Value for the new state.
            checkBoxCheckFieldLengths.Checked += checkBoxCheckFieldLengths_CheckedChanged;
            checkBoxCheckFieldLengths.Unchecked += checkBoxCheckFieldLengths_CheckedChanged;

            checkBoxPreserveSystemGeneratedKeys.Checked += checkBoxPreserveSystemGeneratedKeys_CheckedChanged;
            checkBoxPreserveSystemGeneratedKeys.Unchecked += checkBoxPreserveSystemGeneratedKeys_CheckedChanged;

            numericUpDownBulkInsertBatchSize.ValueChanged += numericUpDownBulkInsertBatchSize_ValueChanged;
            numericUpDownSqlLoaderBatchSize.ValueChanged += NumericUpDownSqlLoaderBatchSize_ValueChanged;

            checkBoxOracleDirectLoad.Checked += CheckBoxOracleDirectLoad_CheckedChanged;
            checkBoxOracleDirectLoad.Unchecked += CheckBoxOracleDirectLoad_CheckedChanged;

            // The flag list raises SelectionChanged whenever a flag is toggled. The handler stores
            // the combined EnumValue rather than the single item that changed.
            flagEnumListBox.SelectionChanged += flagEnumListBox_ItemCheck;

            // The writer count goes to the _TextChanged handler. That handler converts with
            // Convert.ToInt32, so a cleared box is stored as 0.
            numericUpDownParallelWriterCount.ValueChanged += numericUpDownParallelWriterCount_TextChanged;

            checkBoxNullToEmptyString.Checked += checkBoxNullToEmptyString_CheckedChanged;
            checkBoxNullToEmptyString.Unchecked += checkBoxNullToEmptyString_CheckedChanged;

            checkBoxNullNumericToZeros.Checked += checkBoxNullNumericToZeros_CheckedChanged;
            checkBoxNullNumericToZeros.Unchecked += checkBoxNullNumericToZeros_CheckedChanged;

            checkBoxUseTransaction.Checked += checkBoxUseTransaction_CheckedChanged;
            checkBoxUseTransaction.Unchecked += checkBoxUseTransaction_CheckedChanged;

            checkBoxSqlLoaderLog.Checked += CheckBoxSqlLoaderLog_CheckedChanged;
            checkBoxSqlLoaderLog.Unchecked += CheckBoxSqlLoaderLog_CheckedChanged;

            radioButtonCommitAtTheEnd.Checked += radioButtonCommitAtTheEnd_CheckedChanged;
            radioButtonCommitAtTheEnd.Unchecked += radioButtonCommitAtTheEnd_CheckedChanged;

            radioButtonConditionalCOmmit.Checked += radioButtonConditionalCOmmit_CheckedChanged;
            radioButtonConditionalCOmmit.Unchecked += radioButtonConditionalCOmmit_CheckedChanged;

            radioButtonArrayInsert.Checked += radioButtonArrayInsert_CheckedChanged;
            radioButtonArrayInsert.Unchecked += radioButtonArrayInsert_CheckedChanged;
            numericUpDownArrayInsertBatchSize.ValueChanged += numericUpDownArrayInsertBatchSize_ValueChanged;

            // Both Checked and Unchecked are subscribed for the index checkbox, so
            // DisableIndexesDuringLoad follows its state.
            checkBoxEnableDisableIndexes.Checked += checkboxEnableDisableIndexes_CheckedChanged;
            checkBoxEnableDisableIndexes.Unchecked += checkboxEnableDisableIndexes_CheckedChanged;

            checkBoxGenerateStats.Checked += checkBoxGenerateStats_CheckedChanged;
            checkBoxGenerateStats.Unchecked += checkBoxGenerateStats_CheckedChanged;

            // The handler name says TempFilePath, but it writes
            // Options.TempFileForBulkInsertClientPath.
            fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathChanged += FileTextBoxAndButtonBulkLoadTempFilePath_FilePathChanged;
            fileTextBoxAndButtonBulkLoadServerFilePath.FilePathChanged += FileTextBoxAndButtonBulkLoadServerFilePath_FilePathChanged;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePathChanged += FilePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath_FilePathChanged;
            enumComboBoxBulkLoadDataFormat.SelectionChanged += EnumComboBoxBulkLoadDataFormat_SelectedValueChanged;

            // Hooked on both transitions, but the handler acts only when this radio becomes
            // checked.
            radioButtonSqlLoader.Checked += RadioButtonSqlLoader_CheckedChanged;
            radioButtonSqlLoader.Unchecked += RadioButtonSqlLoader_CheckedChanged;

            checkBoxConstraintBasedWrite.Checked += checkBoxConstraintBasedWrite_CheckedChanged;
            checkBoxConstraintBasedWrite.Unchecked += checkBoxConstraintBasedWrite_CheckedChanged;

            radioButtonBulkInsert.Checked += radioButtonBulkInsert_CheckedChanged;
            radioButtonBulkInsert.Unchecked += radioButtonBulkInsert_CheckedChanged;

            radioButtonBUlkInsertWithAllRecordsInBatch.Checked += radioButtonBUlkInsertWithAllRecordsInBatch_CheckedChanged;
            radioButtonBUlkInsertWithAllRecordsInBatch.Unchecked += radioButtonBUlkInsertWithAllRecordsInBatch_CheckedChanged;

            radioButtonSingelInsert.Checked += radioButtonSingelInsert_CheckedChanged;
            radioButtonSingelInsert.Unchecked += radioButtonSingelInsert_CheckedChanged;

            checkBoxParallelWrites.Checked += checkBoxParallelWrites_CheckedChanged;
            checkBoxParallelWrites.Unchecked += checkBoxParallelWrites_CheckedChanged;

            checkBoxFavorLocalLayout.Checked += CheckBoxFavorLocalLayout_CheckedChanged;
            checkBoxFavorLocalLayout.Unchecked += CheckBoxFavorLocalLayout_CheckedChanged;

            // The encoding combo's handler also ignores changes while groupBoxEncoding is hidden.
            comboBoxBulkLoadEncoding.SelectionChanged += ComboBoxBulkLoadEncoding_SelectionChanged;
        }

        /// <summary>
        /// False at construction because the constructor has already attached handlers. It becomes
        /// true only in the Unloaded handler and goes back to false in the Loaded handler.
        /// </summary>
        bool _HandlersDetached;

        private void DbmsOptionsDataFlowWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Without this guard the first Loaded would subscribe every handler a second time, and
            // each control event would then run its handler twice.
            if (!_HandlersDetached)
                return;

            _HandlersDetached = false;
            // Unloaded removed itself, so it is subscribed again here to pair the next unload with
            // this attach.
            Unloaded += DbmsOptionsDataFlowWPF_Unloaded;
            AttachHandlers();
        }

        /// <summary>
        /// Detaches every handler subscribed by AttachHandlers, then the Unloaded handler itself,
        /// so this runs once per subscription. The Loaded handler attaches them again.
        /// </summary>
        private void DbmsOptionsDataFlowWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            checkBoxCheckFieldLengths.Checked -= checkBoxCheckFieldLengths_CheckedChanged;
            checkBoxCheckFieldLengths.Unchecked -= checkBoxCheckFieldLengths_CheckedChanged;

            checkBoxPreserveSystemGeneratedKeys.Checked -= checkBoxPreserveSystemGeneratedKeys_CheckedChanged;
            checkBoxPreserveSystemGeneratedKeys.Unchecked -= checkBoxPreserveSystemGeneratedKeys_CheckedChanged;

            numericUpDownBulkInsertBatchSize.ValueChanged -= numericUpDownBulkInsertBatchSize_ValueChanged;
            numericUpDownSqlLoaderBatchSize.ValueChanged -= NumericUpDownSqlLoaderBatchSize_ValueChanged;

            checkBoxOracleDirectLoad.Checked -= CheckBoxOracleDirectLoad_CheckedChanged;
            checkBoxOracleDirectLoad.Unchecked -= CheckBoxOracleDirectLoad_CheckedChanged;

            flagEnumListBox.SelectionChanged -= flagEnumListBox_ItemCheck;

            numericUpDownParallelWriterCount.ValueChanged -= numericUpDownParallelWriterCount_TextChanged;

            checkBoxNullToEmptyString.Checked -= checkBoxNullToEmptyString_CheckedChanged;
            checkBoxNullToEmptyString.Unchecked -= checkBoxNullToEmptyString_CheckedChanged;

            checkBoxNullNumericToZeros.Checked -= checkBoxNullNumericToZeros_CheckedChanged;
            checkBoxNullNumericToZeros.Unchecked -= checkBoxNullNumericToZeros_CheckedChanged;

            checkBoxUseTransaction.Checked -= checkBoxUseTransaction_CheckedChanged;
            checkBoxUseTransaction.Unchecked -= checkBoxUseTransaction_CheckedChanged;

            checkBoxSqlLoaderLog.Checked -= CheckBoxSqlLoaderLog_CheckedChanged;
            checkBoxSqlLoaderLog.Unchecked -= CheckBoxSqlLoaderLog_CheckedChanged;

            radioButtonCommitAtTheEnd.Checked -= radioButtonCommitAtTheEnd_CheckedChanged;
            radioButtonCommitAtTheEnd.Unchecked -= radioButtonCommitAtTheEnd_CheckedChanged;

            radioButtonConditionalCOmmit.Checked -= radioButtonConditionalCOmmit_CheckedChanged;
            radioButtonConditionalCOmmit.Unchecked -= radioButtonConditionalCOmmit_CheckedChanged;

            radioButtonArrayInsert.Checked -= radioButtonArrayInsert_CheckedChanged;
            radioButtonArrayInsert.Unchecked -= radioButtonArrayInsert_CheckedChanged;

            radioButtonBUlkInsertWithAllRecordsInBatch.Checked -= radioButtonBUlkInsertWithAllRecordsInBatch_CheckedChanged;
            radioButtonBUlkInsertWithAllRecordsInBatch.Unchecked -= radioButtonBUlkInsertWithAllRecordsInBatch_CheckedChanged;

            radioButtonSingelInsert.Checked -= radioButtonSingelInsert_CheckedChanged;
            radioButtonSingelInsert.Unchecked -= radioButtonSingelInsert_CheckedChanged;

            numericUpDownArrayInsertBatchSize.ValueChanged -= numericUpDownArrayInsertBatchSize_ValueChanged;

            checkBoxEnableDisableIndexes.Checked -= checkboxEnableDisableIndexes_CheckedChanged;
            checkBoxEnableDisableIndexes.Unchecked -= checkboxEnableDisableIndexes_CheckedChanged;

            checkBoxGenerateStats.Checked -= checkBoxGenerateStats_CheckedChanged;
            checkBoxGenerateStats.Unchecked -= checkBoxGenerateStats_CheckedChanged;

            fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathChanged -= FileTextBoxAndButtonBulkLoadTempFilePath_FilePathChanged;
            fileTextBoxAndButtonBulkLoadServerFilePath.FilePathChanged -= FileTextBoxAndButtonBulkLoadServerFilePath_FilePathChanged;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePathChanged -= FilePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath_FilePathChanged;
            enumComboBoxBulkLoadDataFormat.SelectionChanged -= EnumComboBoxBulkLoadDataFormat_SelectedValueChanged;

            radioButtonSqlLoader.Checked -= RadioButtonSqlLoader_CheckedChanged;
            radioButtonSqlLoader.Unchecked -= RadioButtonSqlLoader_CheckedChanged;

            checkBoxConstraintBasedWrite.Checked -= checkBoxConstraintBasedWrite_CheckedChanged;
            checkBoxConstraintBasedWrite.Unchecked -= checkBoxConstraintBasedWrite_CheckedChanged;

            radioButtonBulkInsert.Checked -= radioButtonBulkInsert_CheckedChanged;
            radioButtonBulkInsert.Unchecked -= radioButtonBulkInsert_CheckedChanged;

            checkBoxParallelWrites.Checked -= checkBoxParallelWrites_CheckedChanged;
            checkBoxParallelWrites.Unchecked -= checkBoxParallelWrites_CheckedChanged;

            checkBoxFavorLocalLayout.Checked -= CheckBoxFavorLocalLayout_CheckedChanged;
            checkBoxFavorLocalLayout.Unchecked -= CheckBoxFavorLocalLayout_CheckedChanged;

            comboBoxBulkLoadEncoding.SelectionChanged -= ComboBoxBulkLoadEncoding_SelectionChanged;
            // Because the handler removes itself, a second Unloaded with no Loaded in between has
            // nothing to do. The flag then tells the next Loaded to reattach everything.
            Unloaded -= DbmsOptionsDataFlowWPF_Unloaded;
            _HandlersDetached = true;
        }

        /// <summary>
        /// Gets or sets the DB layout.
        /// </summary>
        /// <value>The db layout.</value>
        public DbLayout DbLayout
        {
            get => _DbLayout;
            set => _DbLayout = value;
        }

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbWriterOptionsWithTable Options
        {
            get => _Options;
            set
            {
                // Assigning a non-null value reloads every control immediately. Assigning null
                // only stores it, so the controls keep showing the previous options.
                _Options = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the designer context.
        /// </summary>
        /// <value>The designer context.</value>
        public DesignerContext DesignerContext
        {
            // Read during RefreshOptimizationOptions and handed to the two bulk-load pickers as
            // FileContextProvider. It must be set before Options for the first refresh to pass it
            // on.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether to disable transaction options.
        /// </summary>
        public bool DisableTransactionOptions
        {
            // Checked by RefreshCommitOptions on each refresh. When true, the commit controls are
            // disabled and their checked state is not reloaded from Options.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether system key option is enabled.
        /// </summary>
        public bool EnableSystemGeneratedKeyOption
        {
            get;
            set;
        }

        /// <summary>
        /// Updates the view.
        /// </summary>
        void RefreshView()
        {
            // Every sub-refresh below dereferences Options and Options.DbInfo, so a null Options
            // leaves the controls exactly as they were.
            if (Options == null)
            {
                return;
            }

            // Set before any control is touched, so the cascade of Checked, ValueChanged and
            // SelectionChanged events raised below returns without writing to Options.
            _Refreshing = true;

            // RefreshInsertUpdateOptions and RefreshSystemGeneratedKeyOption set the same
            // IsEnabled. Only the latter also loads the checked state.
            RefreshInsertUpdateOptions();
            // RefreshCommitOptions returns early when transactions are unavailable, but the steps
            // after it still run because each sub-refresh is a separate call.
            RefreshCommitOptions();
            RefreshSystemGeneratedKeyOption();
            // RefreshOptimizationOptions can itself write to Options: it resets InsertOptions when
            // the provider supports neither bulk nor array inserts. The steps that follow see that
            // reset value.
            RefreshOptimizationOptions();
            RefreshNullOptions();
            // ShowHideOptions runs after RefreshOptimizationOptions and can overwrite the
            // client/server path visibility it set. For non-Delimited formats, or
            // single-record inserts, the path pickers end up collapsed even when the provider
            // requires them.
            ShowHideOptions();
            // May store the default encoding into Options. The combo change this triggers is
            // ignored by the handler because _Refreshing is still true.
            RefreshBulkLoadEncoding();

            checkBoxConstraintBasedWrite.IsChecked = Options.UseConstraintBasedWrite;
            checkBoxCheckFieldLengths.IsChecked = Options.CheckFieldLengths;
            // Enabled state is settled before the check below. DisableIndexesDuringLoad is loaded
            // only when the provider supports enabling and disabling indexes, so a disabled
            // checkbox keeps whatever it showed before.
            checkBoxEnableDisableIndexes.IsEnabled = Options.DbInfo.GetProvider().SupportsEnableDisableIndexes;
            // The log path is loaded for every insert option here, not only inside the SQLLoader
            // case of RefreshOptimizationOptions.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePath = Options.SQLLoaderLogFilePath;

            if (checkBoxEnableDisableIndexes.IsEnabled)
                checkBoxEnableDisableIndexes.IsChecked = Options.DisableIndexesDuringLoad;
            // The pattern match handles a null DbLayout, a null ReaderOptions and a ReaderOptions
            // of another type in one test.
            if (DbLayout?.ReaderOptions is DbReaderOptions readerOptions)
                checkBoxFavorLocalLayout.IsChecked = readerOptions.FavorLocalLayout;

            // Cleared without try/finally, so the flag stays true only if something above throws.
            _Refreshing = false;
        }

        void RefreshNullOptions()
        {
            // Loads the three null-handling settings directly into their checkboxes, with no
            // provider check.
            checkBoxCheckForNull.IsChecked = Options.CheckForNulls;
            checkBoxNullToEmptyString.IsChecked = Options.WriteNullStringAsEmptyString;
            checkBoxNullNumericToZeros.IsChecked = Options.WriteNullNumericValuesAsZeros;
        }

        void RefreshOptimizationOptions()
        {
            // Capabilities are read once into locals because the enable logic, the insert-option
            // reset and later checks all depend on them.
            var supportsArrayInsert = Options.DbInfo.GetProvider().SupportsArrayInsert;
            var supportsArrayInsertBatchSize = Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize;
            radioButtonArrayInsert.IsEnabled = supportsArrayInsert;
            numericUpDownArrayInsertBatchSize.IsEnabled = supportsArrayInsertBatchSize;
            // The chained assignment gives both the array radio and its batch box the
            // SupportsArrayInsert value. The batch box is then disabled again below until the
            // switch enables it for ArrayInsert.
            numericUpDownArrayInsertBatchSize.IsEnabled = radioButtonArrayInsert.IsEnabled = supportsArrayInsert;

            var supportsBulkInsert = Options.DbInfo.GetProvider().SupportsBulkInsert;
            // The sized bulk radio and the all-records-in-one-batch radio are both enabled only
            // when the provider supports bulk insert.
            radioButtonBulkInsert.IsEnabled = radioButtonBUlkInsertWithAllRecordsInBatch.IsEnabled = supportsBulkInsert;

            // Visibility of the SQL loader controls is settled again by SetSQLLoaderLogState
            // below. That call collapses the direct-load checkbox and warning unless the insert
            // option is SQLLoader.
            radioButtonSqlLoader.Visibility = numericUpDownSqlLoaderBatchSize.Visibility = checkBoxOracleDirectLoad.Visibility = labelOracleConventionalLoadWarning.Visibility = 
                Options.DbInfo.GetProvider().SupportsSQlLoader ? Visibility.Visible : Visibility.Collapsed;
            checkBoxOracleDirectLoad.Visibility = labelOracleConventionalLoadWarning.Visibility = Options.DbInfo.GetProvider().SupportsSQlLoader ? Visibility.Visible : Visibility.Collapsed;

            // This writes into Options during a refresh. A saved bulk or array choice falls back
            // to single-record inserts when the provider supports neither, but SQLLoader is
            // also replaced in that case.
            if (!supportsBulkInsert && !supportsArrayInsert)
            {
                // reset the insert option if neither is supported
                Options.InsertOptions = InsertOptions.SingleInsert;
            }

            // Both batch boxes start disabled. The switch below re-enables only the one that
            // belongs to the saved strategy.
            numericUpDownBulkInsertBatchSize.IsEnabled = numericUpDownArrayInsertBatchSize.IsEnabled  = false;
            
            checkBoxGenerateStats.IsChecked = Options.RunGenerateStatistics;

            // Checking a radio here raises its handler, but the handler returns early because
            // _Refreshing is set. Each case therefore only mirrors Options into the controls.
            switch (Options.InsertOptions)
            {
                case InsertOptions.SingleInsert:
                    radioButtonSingelInsert.IsChecked = true;
                    break;
                case InsertOptions.BulkInsert:
                    numericUpDownBulkInsertBatchSize.IsEnabled = true;
                    // int.MaxValue is the marker for sending all records in one batch. Example:
                    // BulkInsert with a size of 10000 checks radioButtonBulkInsert, while
                    // BulkInsert with int.MaxValue checks
                    // radioButtonBUlkInsertWithAllRecordsInBatch.
                    if (Options.BulkInsertBatchSize != int.MaxValue)
                    {
                        radioButtonBulkInsert.IsChecked = true;
                    }
                    else
                    {
                        radioButtonBUlkInsertWithAllRecordsInBatch.IsChecked = true;
                    }

                    break;
                case InsertOptions.ArrayInsert:
                    numericUpDownArrayInsertBatchSize.IsEnabled = true;
                    radioButtonArrayInsert.IsChecked = true;
                    break;
                case InsertOptions.SQLLoader:
                    radioButtonSqlLoader.IsChecked = true;
                    // SetSQLLoaderLogState reads LogSQLLoaderErrors from Options, not from the
                    // checkbox, so calling it before the checkbox is loaded still gives the right
                    // log-path visibility.
                    SetSQLLoaderLogState();
                    checkBoxSqlLoaderLog.IsChecked = Options.LogSQLLoaderErrors;
                    filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePath = Options.SQLLoaderLogFilePath;
                    // The SQL loader batch size lives in its own property, SQLLoaderBatchSize,
                    // separate from BulkInsertBatchSize.
                    numericUpDownSqlLoaderBatchSize.Value = Options.SQLLoaderBatchSize;
                    checkBoxOracleDirectLoad.IsChecked = Options.DirectLoad;
                    break;
            }

            // Sets the visibility of the batch boxes and the bulk copy group for the saved
            // strategy, and loads the batch box values and bulk copy flags.
            HandleOptionsAvailabilityOnUserChangedInsertOptions();

            // Runs for every strategy, not only SQLLoader, so the loader checkboxes and warning
            // end up collapsed unless InsertOptions is SQLLoader.
            SetSQLLoaderLogState();

            // The statistics checkbox is never set back to Visible anywhere in this control. After
            // a DataProviderType.Netezza or DataProviderType.Redshift provider has been shown, it
            // stays hidden on this instance.
            if (Options.DbInfo.GetProvider().ProviderType == DataProviderType.Netezza)
            {
                checkBoxGenerateStats.Visibility = Visibility.Collapsed;
            }

            if (Options.DbInfo.GetProvider().ProviderType == DataProviderType.Redshift)
            {
                checkBoxGenerateStats.Visibility = Visibility.Collapsed;
            }

            // The as-cast gives null for providers that don't implement the interface, which
            // collapses both path pickers. ShowHideOptions, called after this method, can collapse
            // them again by format and strategy.
            var bulkProvider = Options.DbInfo?.GetProvider() as IRequiresBulkLoadClientAndServerFilePaths;
            fileTextBoxAndButtonBulkLoadCleintFilePath.Visibility = fileTextBoxAndButtonBulkLoadServerFilePath.Visibility = bulkProvider != null ? Visibility.Visible : Visibility.Collapsed;
            if (bulkProvider != null)
            {
                fileTextBoxAndButtonBulkLoadCleintFilePath.FileContextProvider = DesignerContext;
                // A null saved path is skipped rather than written, so the picker keeps whatever
                // path it held before.
                if (Options.TempFileForBulkInsertClientPath != null)
                    fileTextBoxAndButtonBulkLoadCleintFilePath.FilePath = Options.TempFileForBulkInsertClientPath;

                fileTextBoxAndButtonBulkLoadServerFilePath.FileContextProvider = DesignerContext;
                if (Options.TempFileForBulkInsertServerPath != null)
                    fileTextBoxAndButtonBulkLoadServerFilePath.FilePath = Options.TempFileForBulkInsertServerPath;
            }

            // The format combo is shown for providers that implement
            // ISupportsMultipleBulkLoadFormats, except those whose type is
            // DataProviderType.AzureSynapse.
            var multipleBulkLoaderProvider = Options.DbInfo?.GetProvider() as ISupportsMultipleBulkLoadFormats != null && Options.DbInfo.GetProvider().ProviderType != DataProviderType.AzureSynapse;
            enumComboBoxBulkLoadDataFormat.Visibility = labelBulkLoadDAtaFormat.Visibility = multipleBulkLoaderProvider ? Visibility.Visible : Visibility.Collapsed;
            if (multipleBulkLoaderProvider)
            {
                enumComboBoxBulkLoadDataFormat.EnumType = typeof(BulkLoadDataFormat);
                // Delimited is filtered out of the offered choices. CurrentEnumValue below is
                // still assigned the saved format, even when that format is Delimited.
                enumComboBoxBulkLoadDataFormat.EnumFilter = (((ISupportsMultipleBulkLoadFormats)Options.DbInfo.GetProvider()).SupportedFormats).Where(s => s != BulkLoadDataFormat.Delimited).ToList().ConvertAll(s => ConvertBulkLoadFormatTypeToObject(s));
                enumComboBoxBulkLoadDataFormat.CurrentEnumValue = Options.BulkLoadDataFormat;
            }

            // When parallel writes are unsupported, the controls and their group are collapsed.
            // Nothing here makes them Visible again, so switching this instance to a supporting
            // provider leaves them hidden.
            if (Options.DbInfo.GetProvider().SupportsParallelWrites)
            {
                checkBoxParallelWrites.IsChecked = Options.UseParallelWrites;
                numericUpDownParallelWriterCount.Value = Options.ParallelWriterCount;
                // The writer count is editable only while parallel writes are on. The checkbox
                // handler keeps this in step afterwards.
                numericUpDownParallelWriterCount.IsEnabled = Options.UseParallelWrites;
            }
            else
            {
                checkBoxParallelWrites.Visibility = numericUpDownParallelWriterCount.Visibility = label1.Visibility = groupBoxParallelLoadOptions.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the format as object, so ConvertAll builds the List&lt;object&gt; that
        /// EnumFilter is given.
        /// </summary>
        private object ConvertBulkLoadFormatTypeToObject(BulkLoadDataFormat bulkLoadFormatType)
        {
            return bulkLoadFormatType;
        }

        /// <summary>
        /// Collapses every strategy-specific control first, then shows only those that belong to
        /// Options.InsertOptions. SingleInsert and SQLLoader fall through the switch with all of
        /// them collapsed.
        /// </summary>
        void HandleOptionsAvailabilityOnUserChangedInsertOptions()
        {
            numericUpDownBulkInsertBatchSize.Visibility = Visibility.Collapsed;
            numericUpDownArrayInsertBatchSize.Visibility = labelArrayInsertBatchSize.Visibility = Visibility.Collapsed;
            groupBoxBulkCopyOptions.Visibility = Visibility.Collapsed;

            switch (Options.InsertOptions)
            {
                case InsertOptions.BulkInsert:
                    groupBoxBulkCopyOptions.Visibility = Visibility.Visible;

                    var enumType = GetEnumType();

                    // The visibility set just above is replaced here. The group stays visible only
                    // when GetEnumType finds a flags enum for the provider.
                    groupBoxBulkCopyOptions.Visibility = enumType != null ? Visibility.Visible : Visibility.Collapsed;
                    if (enumType != null)
                    {
                        // Enum.ToObject turns the stored int into a typed flags value so the list
                        // box can show each flag. flagEnumListBox_ItemCheck turns it back with an
                        // int cast.
                        flagEnumListBox.EnumValue = Enum.ToObject(enumType, Options.BulkCopyOptions);
                    }

                    // With all records in one batch (int.MaxValue), the size box stays collapsed
                    // and its Value is not assigned.
                    if (Options.BulkInsertBatchSize != int.MaxValue)
                    {
                        numericUpDownBulkInsertBatchSize.Visibility = Visibility.Visible;
                        // Outside a refresh, this assignment can raise ValueChanged, whose handler
                        // writes the same number back into BulkInsertBatchSize.
                        numericUpDownBulkInsertBatchSize.Value = Options.BulkInsertBatchSize;
                    }
                    break;
                case InsertOptions.ArrayInsert:
                    groupBoxBulkCopyOptions.Visibility = Visibility.Collapsed;
                    numericUpDownArrayInsertBatchSize.Visibility = labelArrayInsertBatchSize.Visibility = 
                        Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize ? Visibility.Visible : Visibility.Collapsed;
                    // Array inserts use BulkInsertBatchSize as their batch size.
                    // HandleUserChangedLoadOption seeds it with 10000 when the user switches to
                    // array insert.
                    numericUpDownArrayInsertBatchSize.Value = Options.BulkInsertBatchSize;
                    break;
            }
        }

        /// <summary>
        /// Returns concrete Enum type to construct a FlagListBox
        /// </summary>
        /// <returns></returns>
        Type GetEnumType()
        {
            // Tests DbInfo.DataProvider directly rather than the provider object. Any type other
            // than SqlServer returns null, which hides the bulk copy group.
            if (Options.DbInfo.DataProvider == DataProviderType.SqlServer)
            {
                return typeof(SqlBulkCopyOptions);
            }

            return null;
        }

        /// <summary>
        /// Refreshes the insert-update options displayed in the UI.
        /// </summary>
        void RefreshInsertUpdateOptions()
        {
            // Only the enabled state is set here. RefreshSystemGeneratedKeyOption loads the
            // checked state.
            checkBoxPreserveSystemGeneratedKeys.IsEnabled = Options.DbInfo.GetProvider().SupportsSystemGeneratedKeys;
        }

        /// <summary>
        /// Updates the commit options.
        /// </summary>
        void RefreshCommitOptions()
        {
            // On this path only IsEnabled is cleared. The checkboxes and radios keep whatever
            // checked state they last showed, and Options is not read.
            if (DisableTransactionOptions || !Options.DbInfo.GetProvider().SupportsTransactions)
            {
                radioButtonCommitAtTheEnd.IsEnabled = radioButtonConditionalCOmmit.IsEnabled = checkBoxUseTransaction.IsEnabled = false;
                return;
            }

            checkBoxUseTransaction.IsChecked = Options.UseTransactions;
            // SetTransactionOptionsState reads Options.UseTransactions, which matches the checkbox
            // just loaded.
            SetTransactionOptionsState();
            // A radio is checked only when it is enabled and matches. Example: UseTransactions
            // true with CommitAtEnd checks radioButtonCommitAtTheEnd only; UseTransactions false
            // leaves both radios unchecked while TransactionCommitAction keeps its stored value.
            radioButtonCommitAtTheEnd.IsChecked = radioButtonCommitAtTheEnd.IsEnabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
            radioButtonConditionalCOmmit.IsChecked = radioButtonConditionalCOmmit.IsEnabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
        }

        /// <summary>
        /// Refreshes the option to preserve system generated Ids.
        /// </summary>
        void RefreshSystemGeneratedKeyOption()
        {
            checkBoxPreserveSystemGeneratedKeys.IsEnabled = Options.DbInfo.GetProvider().SupportsSystemGeneratedKeys;
            // Loaded even when the checkbox is disabled, so an unsupported provider still shows
            // the stored flag, greyed out.
            checkBoxPreserveSystemGeneratedKeys.IsChecked = Options.PreserveSystemGeneratedIds;
        }

        /// <summary>
        /// Shows or hides controls from UI based on user selection.
        /// </summary>
        void ShowHideOptions()
        {
            // Temp file locations apply only to Delimited data written by a
            // non-single-record strategy. The descriptions are set again here with localized text,
            // replacing the constructor's fixed strings.
            if (Options.BulkLoadDataFormat == BulkLoadDataFormat.Delimited && Options.InsertOptions != InsertOptions.SingleInsert)
            {
                // The pickers are shown on format and strategy alone. For providers without
                // IRequiresBulkLoadClientAndServerFilePaths, this can show pickers that
                // RefreshOptimizationOptions collapsed.
                fileTextBoxAndButtonBulkLoadCleintFilePath.Visibility = Visibility.Visible;
                fileTextBoxAndButtonBulkLoadServerFilePath.Visibility = Visibility.Visible;

                fileTextBoxAndButtonBulkLoadServerFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_Description;
                fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_DirectoryDefaultTag;
                fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_FilePathLabelText;

                fileTextBoxAndButtonBulkLoadCleintFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_Description;
                fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_DirectoryDefaultTag;
                fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_FilePathLabelText;
            }
            else
            {
                // This branch also collapses the pickers for providers that require client and
                // server paths.
                fileTextBoxAndButtonBulkLoadCleintFilePath.Visibility = Visibility.Collapsed;
                fileTextBoxAndButtonBulkLoadServerFilePath.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Writes straight into the layout's reader options, not into Options.
        /// </summary>
        void CheckBoxFavorLocalLayout_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Like RefreshView, this leaves the reader options alone when DbLayout is not set.
            if (DbLayout?.ReaderOptions is DbReaderOptions readerOptions)
                readerOptions.FavorLocalLayout = checkBoxFavorLocalLayout.IsChecked.Value;
        }

        void checkBoxPreserveSystemGeneratedKeys_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // IsChecked is bool?. Reading .Value assumes a two-state checkbox, because a null
            // state would throw here and in the other handlers that do the same.
            Options.PreserveSystemGeneratedIds = checkBoxPreserveSystemGeneratedKeys.IsChecked.Value;
        }

        void flagEnumListBox_ItemCheck(object sender, SelectionChangedEventArgs e)
        {
            if (_Refreshing)
                return;

            // The int cast unboxes EnumValue. It relies on the flags enum having an int underlying
            // type, as SqlBulkCopyOptions does.
            Options.BulkCopyOptions = (int)flagEnumListBox.EnumValue;
        }

        void numericUpDownBulkInsertBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // A null Value is stored as 0, so clearing the box stores a batch size of 0. A size
            // above the int range is capped below int.MaxValue, which marks all-in-one-batch.
            Options.BulkInsertBatchSize = Convert.ToInt32(Math.Min(numericUpDownBulkInsertBatchSize.Value ?? 0, int.MaxValue - 1));
        }

        void NumericUpDownSqlLoaderBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // A null Value is stored as 0. Values above the int range are capped at int.MaxValue,
            // and Convert.ToInt32 rounds any fraction to the nearest integer, with ties going to
            // even.
            Options.SQLLoaderBatchSize = Convert.ToInt32(Math.Min(numericUpDownSqlLoaderBatchSize.Value ?? 0, int.MaxValue));
        }

        void CheckBoxOracleDirectLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.DirectLoad = checkBoxOracleDirectLoad.IsChecked.Value;
        }

        void numericUpDownArrayInsertBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The array box writes the same BulkInsertBatchSize as the bulk box. Unlike the bulk
            // handler, its cap is int.MaxValue itself.
            Options.BulkInsertBatchSize = Convert.ToInt32(Math.Min(numericUpDownArrayInsertBatchSize.Value ?? 0, int.MaxValue));
        }

        void checkBoxConstraintBasedWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The checkbox state is stored first. The radio changes below then raise their own
            // handlers, because _Refreshing is false here.
            Options.UseConstraintBasedWrite = checkBoxConstraintBasedWrite.IsChecked.Value;

            if (Options.UseConstraintBasedWrite)
            {
                // Checking the all-records-in-one-batch radio raises its handler, which runs
                // HandleUserChangedLoadOption. The strategy stored in Options comes from the first
                // checked radio that method finds.
                radioButtonBUlkInsertWithAllRecordsInBatch.IsChecked = true;
            }
            else
            {
                // Unchecking does not pick a strategy by itself. The single-insert radio checked
                // on the next statement raises its own handler.
                radioButtonBUlkInsertWithAllRecordsInBatch.IsChecked = false;
            }

            // The assignment expression evaluates to the new IsChecked, so single insert is
            // enabled exactly when it is checked. While constraint-based write is on, single
            // insert is unchecked and disabled.
            radioButtonSingelInsert.IsEnabled = (radioButtonSingelInsert.IsChecked = !Options.UseConstraintBasedWrite).Value;
        }

        void checkBoxNullNumericToZeros_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.WriteNullNumericValuesAsZeros = checkBoxNullNumericToZeros.IsChecked.Value;
        }

        void checkBoxCheckForNull_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.CheckForNulls = checkBoxCheckForNull.IsChecked.Value;
        }

        void checkBoxNullToEmptyString_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.WriteNullStringAsEmptyString = checkBoxNullToEmptyString.IsChecked.Value;
        }

        void radioButtonConditionalCOmmit_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Both commit radios derive the action from the conditional radio alone. Whichever one
            // fires, the result is CommitAtEndIfNoRecordErrors when conditional is checked and
            // CommitAtEnd otherwise, so the two handlers agree when the selection moves.
            Options.TransactionCommitAction = radioButtonConditionalCOmmit.IsChecked.Value ? TransactionCommitAction.CommitAtEndIfNoRecordErrors : TransactionCommitAction.CommitAtEnd;
        }

        void radioButtonCommitAtTheEnd_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.TransactionCommitAction = radioButtonConditionalCOmmit.IsChecked.Value ? TransactionCommitAction.CommitAtEndIfNoRecordErrors : TransactionCommitAction.CommitAtEnd;
        }

        void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Stored before SetTransactionOptionsState, which reads the flag from Options rather
            // than from the checkbox.
            Options.UseTransactions = checkBoxUseTransaction.IsChecked.Value;

            SetTransactionOptionsState();

            // These IsChecked assignments raise the commit radios' handlers, which rewrite
            // TransactionCommitAction from the conditional radio's new state.
            radioButtonCommitAtTheEnd.IsChecked = radioButtonCommitAtTheEnd.IsEnabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
            radioButtonConditionalCOmmit.IsChecked = radioButtonConditionalCOmmit.IsEnabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
        }

        private void CheckBoxSqlLoaderLog_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.LogSQLLoaderErrors = checkBoxSqlLoaderLog.IsChecked.Value;
            // Log-path visibility depends on LogSQLLoaderErrors, so it is recomputed after each
            // toggle.
            SetSQLLoaderLogState();
        }

        /// <summary>
        /// Shows the loader log and direct-load controls only for SQLLoader. The log path is
        /// shown when the provider supports a log path, whatever the insert option, or when logging
        /// is on and the log checkbox is visible.
        /// </summary>
        private void SetSQLLoaderLogState()
        {
            checkBoxOracleDirectLoad.Visibility = checkBoxSqlLoaderLog.Visibility = labelOracleConventionalLoadWarning.Visibility = 
                    Options.InsertOptions == InsertOptions.SQLLoader
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Visibility = Options.DbInfo.GetProvider().SupportsLogFilePath || (Options.LogSQLLoaderErrors && UIHelper.VisibilityToBoolConversion(checkBoxSqlLoaderLog.Visibility))
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Reapplied on every call, so the log picker shows localized text whichever path made
            // it visible.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = Localizable.Controls.DbmsOptionsDataflow_FileTextBoxSQLLoaderLogFilePath;
        }

        void SetTransactionOptionsState()
        {
            // Reads Options, so callers must store UseTransactions before calling. The radios'
            // checked state is handled by the callers.
            radioButtonCommitAtTheEnd.IsEnabled = Options.UseTransactions;
            radioButtonConditionalCOmmit.IsEnabled = Options.UseTransactions;
        }

        void radioButtonSingelInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Each strategy radio fires on both Checked and Unchecked, so one selection change can
            // run HandleUserChangedLoadOption more than once. Each run derives the same result
            // from whichever radio is checked.
            HandleUserChangedLoadOption();
        }

        void radioButtonBUlkInsertWithAllRecordsInBatch_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            HandleUserChangedLoadOption();
        }

        void radioButtonBulkInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            HandleUserChangedLoadOption();
        }

        void radioButtonArrayInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            HandleUserChangedLoadOption();
        }

        private void RadioButtonSqlLoader_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            if (radioButtonSqlLoader.IsChecked.Value)
            {
                // The path warning is shown only when a current server URI is set. It does not
                // block the switch: HandleUserChangedLoadOption runs either way.
                if (!string.IsNullOrEmpty(JaldaLinContext.Client.Servers.CurrentServerUri))
                {
                    // The ?. chain turns a null Current server, or a null properties result, into
                    // null, which counts as a missing path.
                    if (string.IsNullOrEmpty(JaldaLinContext.Client.Servers.Current?.LoadServerConnectPropertiesGeneral()?.SQLLoaderPath.UncPath))
                    {
                        InfoBoxWPF.ShowWarning(Localizable.Messages.OracleSQLLoaderPathMissing.Text);
                    }
                }
                HandleUserChangedLoadOption();
            }
        }

        void checkBoxGenerateStats_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.RunGenerateStatistics = checkBoxGenerateStats.IsChecked.Value;
        }

        void HandleUserChangedLoadOption()
        {
            // Also guards against a null Options, because constraint-based write and radio changes
            // can call this directly.
            if (_Refreshing || Options == null)
                return;

            // The else-if chain takes the first checked radio in this order: sized bulk, array,
            // all-in-one-batch, SQL loader, single. If none is checked, InsertOptions keeps its
            // previous value.
            if (radioButtonBulkInsert.IsChecked.Value)
            {
                Options.InsertOptions = InsertOptions.BulkInsert;
                // Each switch into sized bulk insert reseeds the size to 10000 and clears the bulk
                // copy flags to 0, discarding any edited values.
                Options.BulkInsertBatchSize = 10000;
                Options.BulkCopyOptions = 0;
            }
            else if (radioButtonArrayInsert.IsChecked.Value)
            {
                Options.InsertOptions = InsertOptions.ArrayInsert;
                // Array insert gets the same 10000 seed in BulkInsertBatchSize but keeps the
                // existing bulk copy flags.
                Options.BulkInsertBatchSize = 10000;
            }
            else if (radioButtonBUlkInsertWithAllRecordsInBatch.IsChecked.Value)
            {
                Options.InsertOptions = InsertOptions.BulkInsert;
                // int.MaxValue is the all-in-one-batch marker that RefreshOptimizationOptions and
                // HandleOptionsAvailabilityOnUserChangedInsertOptions read back.
                Options.BulkInsertBatchSize = Int32.MaxValue;
            }
            else if(radioButtonSqlLoader.IsChecked.Value)
            {
                Options.InsertOptions = InsertOptions.SQLLoader;
                SetSQLLoaderLogState();
            }
            else if (radioButtonSingelInsert.IsChecked.Value)
            {
                Options.InsertOptions = InsertOptions.SingleInsert;
            }

            // Shows the controls for the new strategy and loads the batch box values. Those Value
            // assignments can raise ValueChanged, which stores the same size again.
            HandleOptionsAvailabilityOnUserChangedInsertOptions();

            // Enabled state is recomputed here because RefreshOptimizationOptions sets it only
            // during a refresh.
            numericUpDownBulkInsertBatchSize.IsEnabled = Options.InsertOptions == InsertOptions.BulkInsert;
            numericUpDownArrayInsertBatchSize.IsEnabled = 
                Options.InsertOptions == InsertOptions.ArrayInsert
                && Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize;

            SetSQLLoaderLogState();

            // Temp path visibility depends on InsertOptions, so it is rechecked after the strategy
            // changes. Encoding visibility is rechecked the same way.
            ShowHideOptions();
            RefreshBulkLoadEncoding();
        }

        void checkBoxParallelWrites_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.UseParallelWrites = checkBoxParallelWrites.IsChecked.Value;
            // The writer count box follows the checkbox. A count entered while parallel writes are
            // off stays stored in Options.
            numericUpDownParallelWriterCount.IsEnabled = Options.UseParallelWrites;
        }

        void numericUpDownParallelWriterCount_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The explicit cast drops any fraction, and .Value.Value throws when the box is empty.
            Options.ParallelWriterCount = (int) numericUpDownParallelWriterCount.Value.Value;
        }

        void numericUpDownParallelWriterCount_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Convert.ToInt32 maps a null Value to 0 and rounds any fraction to the nearest
            // integer, with ties going to even.
            Options.ParallelWriterCount = Convert.ToInt32(numericUpDownParallelWriterCount.Value);
        }

        void checkBoxCheckFieldLengths_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.CheckFieldLengths = checkBoxCheckFieldLengths.IsChecked.Value;
        }

        void checkboxEnableDisableIndexes_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The checkbox is disabled for providers without index support, so this handler runs
            // only when the provider supports it.
            Options.DisableIndexesDuringLoad = checkBoxEnableDisableIndexes.IsChecked.Value;
        }

        void FileTextBoxAndButtonBulkLoadTempFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Stores whatever the picker holds, including an empty path.
            // RefreshOptimizationOptions skips reloading only when the stored value is null.
            Options.TempFileForBulkInsertClientPath = fileTextBoxAndButtonBulkLoadCleintFilePath.FilePath;
        }

        void FileTextBoxAndButtonBulkLoadServerFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            Options.TempFileForBulkInsertServerPath = fileTextBoxAndButtonBulkLoadServerFilePath.FilePath;
        }

        void FilePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The log path is stored whether or not loader logging is enabled.
            Options.SQLLoaderLogFilePath = filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePath;
        }

        void EnumComboBoxBulkLoadDataFormat_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // The cast assumes CurrentEnumValue holds a BulkLoadDataFormat, which
            // RefreshOptimizationOptions ensures by setting EnumType. ShowHideOptions runs next
            // because only Delimited shows the temp path pickers.
            Options.BulkLoadDataFormat = (BulkLoadDataFormat)enumComboBoxBulkLoadDataFormat.CurrentEnumValue;
            ShowHideOptions();
        }

        void RefreshBulkLoadEncoding()
        {
            // Called from RefreshView and HandleUserChangedLoadOption. The null-conditional chain
            // lets it run safely before any options or provider exist.
            if (Options?.DbInfo?.GetProvider() == null)
                return;

            var netezzaProvider = Options.DbInfo.GetProvider().ProviderType == DataProviderType.Netezza;
            // The encoding group is shown only for the DataProviderType.Netezza provider type. For
            // every other type, the method stops after hiding it.
            groupBoxEncoding.Visibility = netezzaProvider ? Visibility.Visible : Visibility.Collapsed;
            if (!netezzaProvider)
                return;

            // An empty or whitespace encoding is replaced in Options, not only in the combo. A
            // refresh therefore writes the default "us-ascii" into the saved options.
            if (string.IsNullOrWhiteSpace(Options.BulkLoadFileEncoding))
            {
                Options.BulkLoadFileEncoding = DefaultNetezzaBulkLoadEncoding;
            }

            // The comparison ignores case, so "US-ASCII" against "us-ascii" leaves the combo alone
            // and raises no SelectionChanged.
            if (!string.Equals(comboBoxBulkLoadEncoding.SelectedEncodingName, Options.BulkLoadFileEncoding, StringComparison.OrdinalIgnoreCase))
            {
                comboBoxBulkLoadEncoding.SelectedEncodingName = Options.BulkLoadFileEncoding;
            }
        }

        void ComboBoxBulkLoadEncoding_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while the group is hidden, so providers of other types never get an encoding
            // from the combo.
            if (_Refreshing || groupBoxEncoding.Visibility != Visibility.Visible)
                return;

            var encodingName = comboBoxBulkLoadEncoding.SelectedEncodingName;
            // A blank selection is not stored, so Options keeps its last non-blank encoding.
            if (!string.IsNullOrWhiteSpace(encodingName))
            {
                Options.BulkLoadFileEncoding = encodingName;
            }
        }

        protected override void LocalizeStrings()
        {
            // The base hook runs first, then this control's headers, labels and picker
            // descriptions are replaced with localized text.
            base.LocalizeStrings();
            groupBoxCommitOptions.Header = Localizable.Controls.DbmsOptionsDataFlow_groupBoxCommitOptions_Text;
            checkBoxEnableDisableIndexesText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxEnableDisableIndexes_Text;
            checkBoxCheckFieldLengthsText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxCheckFieldLengths_Text;
            checkBoxConstraintBasedWriteText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxConstraintBasedWrite_Text;
            checkBoxCheckForNullText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxCheckForNull_Text;
            checkBoxUseTransactionText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxUseTransaction_Text;
            radioButtonCommitAtTheEndText.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonCommitAtTheEnd_Text;
            radioButtonConditionalCOmmitText.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonConditionalCOmmit_Text;
            checkBoxNullNumericToZerosText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxNullNumericToZeros_Text;
            checkBoxNullToEmptyStringText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxNullToEmptyString_Text;
            checkBoxPreserveSystemGeneratedKeysText.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxPreserveSystemGeneratedKeys_Text;
            groupBoxLoadOptions.Header = Localizable.Controls.DbmsOptionsDataFlow_groupBoxLoadOptions_Text;

            // ShowHideOptions assigns these same localized picker strings again whenever it shows
            // the pickers.
            fileTextBoxAndButtonBulkLoadServerFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_Description;
            fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_DirectoryDefaultTag;
            fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_FilePathLabelText;

            groupBoxBulkCopyOptions.Header = Localizable.Controls.DbmsOptionsDataFlow_groupBoxBulkCopyOptions_Text;
            labelBulkLoadDAtaFormat.Content = Localizable.Controls.DbmsOptionsDataFlow_labelBulkLoadDAtaFormat_Text;

            fileTextBoxAndButtonBulkLoadCleintFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_Description;
            fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_DirectoryDefaultTag;
            fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_FilePathLabelText;

            radioButtonArrayInsert.Content = Localizable.Controls.DbmsOptionsDataFlow_radioButtonArrayInsert_Text;
            labelArrayInsertBatchSize.Content = Localizable.Controls.DbmsOptionsDataFlow_labelArrayInsertBatchSize_Text;
            label1.Content = Localizable.Controls.DbmsOptionsDataFlow_label1_Text;

            checkBoxParallelWrites.Content = Localizable.Controls.DbmsOptionsDataFlow_checkBoxParallelWrites_Text;
            checkBoxGenerateStats.Content = Localizable.Controls.DbmsOptionsDataFlow_checkBoxGenerateStats_Text;
            radioButtonBUlkInsertWithAllRecordsInBatch.Content = Localizable.Controls.DbmsOptionsDataFlow_radioButtonBUlkInsertWithAllRecordsInBatch_Text;
            radioButtonBulkInsert.Content = Localizable.Controls.DbmsOptionsDataFlow_radioButtonBulkInsert_Text;
            radioButtonSingelInsert.Content = Localizable.Controls.DbmsOptionsDataFlow_radioButtonSingelInsert_Text;

            radioButtonSqlLoader.Content = Localizable.Controls.DbmsOptionsDataflow_radioButtonSQLLoader;
            checkBoxSqlLoaderLog.Content = Localizable.Controls.DbmsOptionsDataflow_checkBoxLogSQLLoader;
            checkBoxOracleDirectLoad.Content = Localizable.Controls.DbmsOptionsDataflow_checkBoxOracleDirectLoad_Text;
            labelOracleConventionalLoadWarning.Content = Localizable.Controls.DbmsOptionsDataflow_labelOracleConventionalLoadWarning_Text;

            // SetSQLLoaderLogState also sets this description, so it survives both localization
            // and visibility changes.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = Localizable.Controls.DbmsOptionsDataflow_FileTextBoxSQLLoaderLogFilePath;
            groupBoxParallelLoadOptions.Header = Localizable.Controls.ParallelLoadOptions;
            groupBoxEncoding.Header = Localizable.Controls.DbmsOptionsDataFlow_groupBoxEncoding_Text;
            labelSelectEncoding.Content = Localizable.Controls.DbmsOptionsDataFlow_labelSelectEncoding_Text;
        }
    }
}
