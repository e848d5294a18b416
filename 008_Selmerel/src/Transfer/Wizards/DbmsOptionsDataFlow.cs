/*
 * A WinForms panel that edits a DbWriterOptionsWithTable for a database write step: its load mode,
 * batch sizes, commit and transaction settings, null handling, bulk-copy flags, file paths and
 * parallel writers. Assigning Options runs RefreshView, which copies every stored value into the
 * controls while _Refreshing is true. The provider from Options.DbInfo.GetProvider() decides which
 * controls are enabled or visible. After that, each control event writes straight back into
 * Options, and the load-mode radios go through HandleUserChangedLoadOption, which resets batch
 * sizes and recomputes which controls are shown. DesignerContext and DisableTransactionOptions are
 * only read during a refresh, so they must be set before Options is assigned.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// User control that edits one shared options object in place; no copy is kept, so every user
    /// change is visible to whoever holds the same Options instance.
    /// </summary>
    public class DbmsOptionsDataFlow : BaseUserControl
    {
        #region Variables and Constructor

        /// <summary>
        /// Backing store for Options; stays null until a caller assigns one, and RefreshView does
        /// nothing while it is null.
        /// </summary>
        DbWriterOptionsWithTable _Options;
        /// <summary>
        /// True only while RefreshView runs; every event handler returns early when it is set, so
        /// programmatic control updates during a refresh are not written back into Options.
        /// </summary>
        bool _Refreshing;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbWriterOptionsWithTable Options
        {
            get { return _Options; }
            set
            {
                // Stored before the refresh because RefreshView and all its helpers read through
                // the Options property; assigning null skips the refresh and leaves the controls
                // as they were.
                _Options = value;
                RefreshView();
            }
        }

        public DbmsOptionsDataFlow()
        {
            // Must run first: the handlers below attach to controls that InitializeComponent
            // creates. Some handlers, such as those for constraint-based write, check-for-null and
            // parallel writes, are wired inside InitializeComponent instead.
            this.InitializeComponent();

            this.checkBoxPreserveSystemGeneratedKeys.CheckedChanged += checkBoxPreserveSystemGeneratedKeys_CheckedChanged;
            // Both ValueChanged and TextChanged go to the same handler, which reads Value; the
            // same pairing is used for the SQL*Loader and array-insert batch boxes.
            this.numericUpDownBulkInsertBatchSize.ValueChanged += numericUpDownBulkInsertBatchSize_ValueChanged;
            this.numericUpDownBulkInsertBatchSize.TextChanged += numericUpDownBulkInsertBatchSize_ValueChanged;
            this.numericUpDownSqlLoaderBatchSize.ValueChanged += NumericUpDownSqlLoaderBatchSize_ValueChanged;
            this.numericUpDownSqlLoaderBatchSize.TextChanged += NumericUpDownSqlLoaderBatchSize_ValueChanged;
            this.checkBoxOracleDirectLoad.CheckedChanged += CheckBoxOracleDirectLoad_CheckedChanged;
            this.flagEnumListBox.ItemCheck += flagEnumListBox_ItemCheck;
            this.numericUpDownParallelWriterCount.TextChanged += numericUpDownParallelWriterCount_TextChanged;
            this.checkBoxNullToEmptyString.CheckedChanged += checkBoxNullToEmptyString_CheckedChanged;
            this.checkBoxNullNumericToZeros.CheckedChanged += checkBoxNullNumericToZeros_CheckedChanged;
            this.checkBoxUseTransaction.CheckedChanged += checkBoxUseTransaction_CheckedChanged;
            this.checkBoxSqlLoaderLog.CheckedChanged += CheckBoxSqlLoaderLog_CheckedChanged;
            this.radioButtonCommitAtTheEnd.CheckedChanged += radioButtonCommitAtTheEnd_CheckedChanged;
            this.radioButtonConditionalCOmmit.CheckedChanged += radioButtonConditionalCOmmit_CheckedChanged;
            this.radioButtonArrayInsert.CheckedChanged += this.radioButtonArrayInsert_CheckedChanged;
            this.numericUpDownArrayInsertBatchSize.ValueChanged +=numericUpDownArrayInsertBatchSize_ValueChanged;
            this.numericUpDownArrayInsertBatchSize.TextChanged +=numericUpDownArrayInsertBatchSize_ValueChanged;           
            this.checkBoxEnableDisableIndexes.CheckedChanged += this.checkboxEnableDisableIndexes_CheckedChanged;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathChanged += this.FileTextBoxAndButtonBulkLoadTempFilePath_FilePathChanged;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.FilePathChanged += this.FileTextBoxAndButtonBulkLoadServerFilePath_FilePathChanged;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePathChanged += this.FilePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath_FilePathChanged;
            this.enumComboBoxBulkLoadDataFormat.SelectedValueChanged += this.EnumComboBoxBulkLoadDataFormat_SelectedValueChanged;
            this.radioButtonSqlLoader.CheckedChanged += RadioButtonSqlLoader_CheckedChanged;           
            // Widens the SQL*Loader log path box and gives it the same one-pixel height trim that
            // the two bulk-load path boxes get below.
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.fileTextBoxControl.filePathTextboxAndButton.Width = 400;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.fileTextBoxControl.Height = filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.fileTextBoxControl.Height - 1;
            
            //// This is added because by default in exception properties the filepath textbobx controls have an extra border at the bottom that distorts the view a bit
            fileTextBoxAndButtonBulkLoadCleintFilePath.fileTextBoxControl.Height = fileTextBoxAndButtonBulkLoadCleintFilePath.fileTextBoxControl.Height - 1;
            fileTextBoxAndButtonBulkLoadServerFilePath.fileTextBoxControl.Height = fileTextBoxAndButtonBulkLoadServerFilePath.fileTextBoxControl.Height - 1;
        }        
        #endregion

        #region Interface and Methods


        /// <summary>
        /// Only consumer here is RefreshOptimizationOptions, which copies it into the two bulk-load
        /// path boxes, so it must be set before Options to take effect.
        /// </summary>
        public DesignerContext DesignerContext { get; set; }

        bool disableTransactionOptions;
        /// <summary>
        /// Read only by RefreshCommitOptions; when true the transaction checkbox and both commit
        /// radios are disabled whatever the provider supports.
        /// </summary>
        public bool DisableTransactionOptions
        {
            get { return disableTransactionOptions; }
            set { disableTransactionOptions = value; }
        }

        bool enableSystemGeneratedKeyOption;
        public bool EnableSystemGeneratedKeyOption
        {
            get { return enableSystemGeneratedKeyOption; }
            set { enableSystemGeneratedKeyOption = value; }
        }

        /// <summary>
        /// Refresh order matters: commit options before the rest, optimization options before
        /// ShowHideOptions, and the provider-dependent index checkbox last. Nothing here clears
        /// _Refreshing if a helper throws.
        /// </summary>
        void RefreshView()
        {
            if (this.Options == null) return;
            _Refreshing = true;                  
            RefreshInsertUpdateOptions();
            RefreshCommitOptions();
            RefreshSystemGeneratedKeyOption();
            RefreshOptimizationOptions();
            RefreshNullOptions();
            // Must run after RefreshOptimizationOptions, because it replaces the visibility that
            // method set on the two bulk-load path boxes from the provider interface. They are
            // shown only for Delimited with an insert mode other than single record.
            ShowHideOptions();

            checkBoxConstraintBasedWrite.Checked = Options.UseConstraintBasedWrite;
            checkBoxCheckFieldLengths.Checked = Options.CheckFieldLengths;
            // Enabled state comes from the provider; the stored DisableIndexesDuringLoad is loaded
            // into the checkbox only when the provider supports it, otherwise the checkbox keeps
            // its previous checked state.
            checkBoxEnableDisableIndexes.Enabled = Options.DbInfo.GetProvider().SupportsEnableDisableIndexes;

            if (checkBoxEnableDisableIndexes.Enabled)
                this.checkBoxEnableDisableIndexes.Checked = this.Options.DisableIndexesDuringLoad;

            _Refreshing = false;
        }

        /// <summary>
        /// Copies the three null-handling flags into their checkboxes; their change handlers are
        /// blocked by _Refreshing.
        /// </summary>
        private void RefreshNullOptions()
        {
            this.checkBoxCheckForNull.Checked = Options.CheckForNulls;
            this.checkBoxNullToEmptyString.Checked = Options.WriteNullStringAsEmptyString;
            this.checkBoxNullNumericToZeros.Checked = Options.WriteNullNumericValuesAsZeros;
        }

        /// <summary>
        /// Sets which load modes the provider allows, selects the radio for the stored
        /// InsertOptions, and loads the stats, bulk-load path, data format and parallel-writer
        /// settings. It can also change Options itself: see the SingleInsert fallback below.
        /// </summary>
        void RefreshOptimizationOptions()
        {        
            var arrayInsertSupported = Options.DbInfo.GetProvider().SupportsArrayInsert;
            var arrayBatchSizeSupported = Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize;

            radioButtonArrayInsert.Enabled = arrayInsertSupported;
            numericUpDownArrayInsertBatchSize.Enabled = arrayBatchSizeSupported;
            numericUpDownArrayInsertBatchSize.Enabled = radioButtonArrayInsert.Enabled = arrayInsertSupported;

            var bulkCopySupported = Options.DbInfo.GetProvider().SupportsBulkInsert;
            radioButtonBulkInsert.Enabled = radioButtonBUlkInsertWithAllRecordsInBatch.Enabled = bulkCopySupported;

            var sQLLoaderSupported = Options.DbInfo.GetProvider().SupportsSQlLoader;

            radioButtonSqlLoader.Visible = numericUpDownSqlLoaderBatchSize.Visible = this.checkBoxOracleDirectLoad.Visible = this.labelOracleConventionalLoadWarning.Visible = sQLLoaderSupported;

            this.checkBoxOracleDirectLoad.Visible = this.labelOracleConventionalLoadWarning.Visible = sQLLoaderSupported;

            // This writes to the model during a refresh: with neither bulk nor array insert
            // available, InsertOptions becomes SingleInsert whatever was stored before. Only these
            // two flags are tested, so a stored SQLLoader mode is replaced as well.
            if (!bulkCopySupported && !arrayInsertSupported)
                Options.InsertOptions = InsertOptions.SingleInsert;

            // Both batch boxes start disabled; the switch below enables only the one that belongs
            // to the stored mode.
            numericUpDownBulkInsertBatchSize.Enabled = numericUpDownArrayInsertBatchSize.Enabled = false;

            checkBoxGenerateStats.Checked = this.Options.RunGenerateStatistics;
            switch (Options.InsertOptions)
            {
                case InsertOptions.SingleInsert:
                    radioButtonSingelInsert.Checked = true;
                    break;
                case InsertOptions.BulkInsert:

                    numericUpDownBulkInsertBatchSize.Enabled = true;

                    // int.MaxValue marks "all records in one batch". For example, a stored size of
                    // 10000 selects the batch-size radio, and a stored size of int.MaxValue
                    // selects the all-records radio instead.
                    if (this.Options.BulkInsertBatchSize != int.MaxValue)
                    {
                        radioButtonBulkInsert.Checked = true;
                    }
                    else
                    {
                        radioButtonBUlkInsertWithAllRecordsInBatch.Checked = true;
                    }

                    break;
                case InsertOptions.ArrayInsert:

                    numericUpDownArrayInsertBatchSize.Enabled = true;

                    radioButtonArrayInsert.Checked = true;

                    break;
                case InsertOptions.SQLLoader:
                    radioButtonSqlLoader.Checked = true;
                    // Called before the log checkbox and path are loaded so their visibility
                    // already reflects the SQLLoader mode.
                    SetSQLLoaderLogState();
                    checkBoxSqlLoaderLog.Checked = this.Options.LogSQLLoaderErrors;
                    filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePath = this.Options.SQLLoaderLogFilePath;
                    numericUpDownSqlLoaderBatchSize.Value = this.Options.SQLLoaderBatchSize;
                    checkBoxOracleDirectLoad.Checked = Options.DirectLoad;
                    break;
            }

            // Shows the bulk-copy group and the batch box that fit the stored mode; the same
            // method runs again after each user change of load mode.
            this.HandleOptionsAvailabilityOnUserChangedInsertOptions();

                       
            // Runs for every mode, so the log checkbox is hidden whenever the mode is not
            // SQLLoader.
            this.SetSQLLoaderLogState();

            // Hiding the GrenerateStats functioanlity for Oracle
            if (Options.DbInfo.GetProvider().ProviderType == Core.DataProviderType.Oracle)
            {
                checkBoxGenerateStats.Visible = false;
            }

            if (Options.DbInfo.GetProvider().ProviderType == Core.DataProviderType.OData)
            {
                checkBoxGenerateStats.Visible = false;
            }

            // Show/Hide the BulkInsertServerPath textbox (For file loading)
            bool requiresClientServerPAths = Options.DbInfo.GetProvider() is IRequiresBulkLoadClientAndServerFilePaths;

            fileTextBoxAndButtonBulkLoadCleintFilePath.Visible = fileTextBoxAndButtonBulkLoadServerFilePath.Visible = requiresClientServerPAths;

            if (requiresClientServerPAths)
            {
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.DesignerContext = this.DesignerContext;
                // A null stored path leaves the box text unchanged instead of clearing it.
                if (Options.TempFileForBulkInsertClientPath != null) fileTextBoxAndButtonBulkLoadCleintFilePath.FilePath = this.Options.TempFileForBulkInsertClientPath;
                this.fileTextBoxAndButtonBulkLoadServerFilePath.DesignerContext = this.DesignerContext;
                if (Options.TempFileForBulkInsertServerPath != null) fileTextBoxAndButtonBulkLoadServerFilePath.FilePath = this.Options.TempFileForBulkInsertServerPath;
            }

            // Show all the supported bulk loading formats for specific provider
            var supportsMultipleBulkLoadformats = Options.DbInfo.GetProvider() is ISupportsMultipleBulkLoadFormats &&
                                                    Options.DbInfo.GetProvider().ProviderType != Core.DataProviderType.SQLDatabase;

            enumComboBoxBulkLoadDataFormat.Visible = labelBulkLoadDAtaFormat.Visible = supportsMultipleBulkLoadformats;

            if (supportsMultipleBulkLoadformats)
            {
                // EnumType must be assigned before EnumFilter and CurrentEnumValue, which both
                // work on values of that enum.
                this.enumComboBoxBulkLoadDataFormat.EnumType = typeof(BulkLoadDataFormat);

                var _options = Options.DbInfo.GetProvider() as ISupportsMultipleBulkLoadFormats;
                // Default is filtered out so it cannot be picked from the list. ConvertAll boxes each
                // remaining value to object for the filter.
                this.enumComboBoxBulkLoadDataFormat.EnumFilter =
                    _options.SupportedFormats
                    .Where(s => s != BulkLoadDataFormat.Default)
                    .ToList()
                    .ConvertAll(ConvertBulkLoadFormatTypeToObject);

                enumComboBoxBulkLoadDataFormat.CurrentEnumValue = Options.BulkLoadDataFormat;
            }
            else
            {
                // With no format combo in the bulk-copy group, the flag list is docked to fill the
                // group.
                this.flagEnumListBox.Dock = DockStyle.Fill;
            }

            // When the provider lacks parallel writes, the checkbox, writer count and its label
            // are hidden, and the early return skips loading the stored parallel settings.
            if(!Options.DbInfo.GetProvider().SupportsParallelWrites)
            {
                checkBoxParallelWrites.Visible = numericUpDownParallelWriterCount.Visible = label1.Visible = false;
                return;
            }

            checkBoxParallelWrites.Checked = Options.UseParallelWrites;
            numericUpDownParallelWriterCount.Value = Options.ParallelWriterCount;
            // The writer count can only be edited while parallel writes are on;
            // checkBoxParallelWrites_CheckedChanged keeps this in step afterwards.
            numericUpDownParallelWriterCount.Enabled = Options.UseParallelWrites;
        }

        /// <summary>
        /// Passed to List.ConvertAll as the converter; it returns the enum value boxed as object so
        /// the filter list can hold it.
        /// </summary>
        private object ConvertBulkLoadFormatTypeToObject(BulkLoadDataFormat bulkLoadFormatType)
        {
            return bulkLoadFormatType;
        }

        /// <summary>
        /// Shows the controls for the current Options.InsertOptions. It first hides the bulk batch
        /// box, the array-size label and the bulk-copy group, and then shows only what the mode
        /// needs. Used both by the refresh and by user mode changes.
        /// </summary>
        private void HandleOptionsAvailabilityOnUserChangedInsertOptions()
        {
            numericUpDownBulkInsertBatchSize.Visible = false;
            labelArrayInsertBatchSize.Visible = false;
            this.groupBoxBulkCopyOptions.Visible = false;

            switch (Options.InsertOptions)
            {
                case InsertOptions.SingleInsert:
                    break;
                case InsertOptions.BulkInsert:

                    this.groupBoxBulkCopyOptions.Visible = true;

                    Type flagEnumType = null;

                    // Bulk-copy flags are offered only when the license package name is not
                    // "Community"; otherwise flagEnumType stays null and the group stays hidden.
                    if (JaldaLinContext.LicenseManager.CurrentPackage.PackageName != "Community")
                    {
                        flagEnumType = GetEnumTYpe();
                    }
                    groupBoxBulkCopyOptions.Visible = flagEnumType != null;

                    if (flagEnumType != null)
                    {
                        // Enum.ToObject turns the stored numeric BulkCopyOptions into a value of
                        // the flag enum so the list box can check the matching items.
                        flagEnumListBox.EnumValue = (Enum)Enum.ToObject(flagEnumType, Options.BulkCopyOptions);
                    }

                    // The batch box is shown and loaded only for a real size; with the
                    // int.MaxValue "one batch" marker it stays hidden.
                    if (Options.BulkInsertBatchSize != int.MaxValue)
                    {
                        numericUpDownBulkInsertBatchSize.Visible = true;
                        numericUpDownBulkInsertBatchSize.Value = Options.BulkInsertBatchSize;
                    }

                    break;
                case InsertOptions.ArrayInsert:

                    groupBoxBulkCopyOptions.Visible = false;
                    // Array insert shares BulkInsertBatchSize with bulk insert; the size box and
                    // its label are shown only if the provider supports an array batch size.
                    numericUpDownArrayInsertBatchSize.Visible = labelArrayInsertBatchSize.Visible = Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize;
                    numericUpDownArrayInsertBatchSize.Value = Options.BulkInsertBatchSize;
                    break;
                case InsertOptions.SQLLoader:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Always returns SqlBulkCopyOptions, so the flag list offers that enum's members
        /// regardless of provider.
        /// </summary>
        private Type GetEnumTYpe()
        {
            return typeof(System.Data.SqlClient.SqlBulkCopyOptions);
        }

        /// <summary>
        /// Enables the preserve-keys checkbox from provider support;
        /// RefreshSystemGeneratedKeyOption later loads its checked state.
        /// </summary>
        void RefreshInsertUpdateOptions()
        {
            checkBoxPreserveSystemGeneratedKeys.Enabled = Options.DbInfo.GetProvider().SupportsSystemGeneratedKeys;
        }

        void RefreshCommitOptions()
        {
            // When transactions are blocked by the caller or unsupported by the provider, the
            // controls are only disabled and their checked states are not loaded from Options.
            if (DisableTransactionOptions || !Options.DbInfo.GetProvider().SupportsTransactions)
            {
                checkBoxUseTransaction.Enabled = radioButtonCommitAtTheEnd.Enabled = radioButtonConditionalCOmmit.Enabled = false;
            }
            else
            {
                checkBoxUseTransaction.Checked = Options.UseTransactions;
                // Must come before the two assignments below, which test Enabled. For example,
                // with UseTransactions false both radios are disabled, so both end unchecked
                // whatever TransactionCommitAction holds.
                SetTransactionOptionsState();
                radioButtonCommitAtTheEnd.Checked = radioButtonCommitAtTheEnd.Enabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
                radioButtonConditionalCOmmit.Checked = radioButtonConditionalCOmmit.Enabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
            }
        }

        void RefreshSystemGeneratedKeyOption()
        {
            checkBoxPreserveSystemGeneratedKeys.Enabled = Options.DbInfo.GetProvider().SupportsSystemGeneratedKeys;
            checkBoxPreserveSystemGeneratedKeys.Checked = Options.PreserveSystemGeneratedIds;
        }

        /// <summary>
        /// Sets the final visibility of the two bulk-load path boxes. For example, Delimited with
        /// BulkInsert shows both boxes, while Delimited with SingleInsert, or any other format,
        /// hides them.
        /// </summary>
        void ShowHideOptions()
        {
            if (Options.BulkLoadDataFormat == BulkLoadDataFormat.Delimited && Options.InsertOptions != InsertOptions.SingleInsert)
            {
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.Visible = true;
                this.fileTextBoxAndButtonBulkLoadServerFilePath.Visible = true;
                
                // Localized texts are reapplied each time the boxes are shown, giving the same
                // values as LocalizeStrings.
                this.fileTextBoxAndButtonBulkLoadServerFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_Description;
                this.fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_DirectoryDefaultTag;
                this.fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_FilePathLabelText;
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_Description;
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_DirectoryDefaultTag;
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_FilePathLabelText;

            }
            else
            {
                this.fileTextBoxAndButtonBulkLoadCleintFilePath.Visible = false;
                this.fileTextBoxAndButtonBulkLoadServerFilePath.Visible = false;               
            }


        }

        #endregion

        #region Events
        /// <summary>
        /// Like every handler below, it returns while _Refreshing is true and otherwise copies one
        /// control value into Options.
        /// </summary>
        private void checkBoxPreserveSystemGeneratedKeys_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.PreserveSystemGeneratedIds = checkBoxPreserveSystemGeneratedKeys.Checked;
        }

        private void flagEnumListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_Refreshing) return;
            var checkedListItems = this.flagEnumListBox.CheckedItems;
            // Stores the combined flag value that the list box reports, as a number, in
            // BulkCopyOptions.
            Options.BulkCopyOptions = this.flagEnumListBox.GetCurrentValue();
        }

        private void numericUpDownBulkInsertBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // Clamped one below int.MaxValue so a typed value can never store the "all records in
            // one batch" marker. For example, 3,000,000,000 is stored as 2,147,483,646.
            Options.BulkInsertBatchSize = Convert.ToInt32(Math.Min(numericUpDownBulkInsertBatchSize.Value, int.MaxValue - 1));
        }

        private void NumericUpDownSqlLoaderBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // The Math.Min clamp keeps Convert.ToInt32 within int range when the box holds a
            // larger value.
            Options.SQLLoaderBatchSize = Convert.ToInt32(Math.Min(numericUpDownSqlLoaderBatchSize.Value, int.MaxValue));
        }

        private void CheckBoxOracleDirectLoad_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            this.Options.DirectLoad = this.checkBoxOracleDirectLoad.Checked;
        }

        private void numericUpDownArrayInsertBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // Writes to BulkInsertBatchSize, the same field the bulk batch box uses, clamped at
            // int.MaxValue so Convert.ToInt32 stays in range.
            Options.BulkInsertBatchSize = Convert.ToInt32(Math.Min(numericUpDownArrayInsertBatchSize.Value, int.MaxValue));
        }

        private void checkBoxConstraintBasedWrite_CheckedChanged(object sender, EventArgs e)
        {
            if(_Refreshing) return;
            Options.UseConstraintBasedWrite = checkBoxConstraintBasedWrite.Checked;

            // Forcing the all-records radio on unchecks the previously checked radio in the same
            // group box, and that radio's handler runs HandleUserChangedLoadOption, which then
            // stores BulkInsert with int.MaxValue.
            if (Options.UseConstraintBasedWrite)
            {
                radioButtonBUlkInsertWithAllRecordsInBatch.Checked = true;
            }
            else
            {
                radioButtonBUlkInsertWithAllRecordsInBatch.Checked = false;
            }

            // When constraint-based write is turned off, checking the single-record radio runs its
            // handler, which stores SingleInsert. When it is turned on, that radio is
            // unchecked and disabled so it cannot be picked again.
            radioButtonSingelInsert.Enabled = radioButtonSingelInsert.Checked = !Options.UseConstraintBasedWrite;
        }

        private void checkBoxNullNumericToZeros_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.WriteNullNumericValuesAsZeros = checkBoxNullNumericToZeros.Checked;
        }

        private void checkBoxCheckForNull_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.CheckForNulls = checkBoxCheckForNull.Checked;
        }

        private void checkBoxNullToEmptyString_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.WriteNullStringAsEmptyString = checkBoxNullToEmptyString.Checked;
        }

        private void radioButtonConditionalCOmmit_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // Both commit radios derive the action from the conditional radio alone, so whichever
            // of the pair raises the event, the stored action matches the conditional radio's
            // final state.
            if (radioButtonConditionalCOmmit.Checked)
            {
                Options.TransactionCommitAction = TransactionCommitAction.CommitAtEndIfNoRecordErrors;
            }
            else
            {
                Options.TransactionCommitAction = TransactionCommitAction.CommitAtEnd;
            }
        }

        private void radioButtonCommitAtTheEnd_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // Reads the conditional radio, not this one, so this handler stores the same result as
            // radioButtonConditionalCOmmit_CheckedChanged.
            if (radioButtonConditionalCOmmit.Checked)
            {
                Options.TransactionCommitAction = TransactionCommitAction.CommitAtEndIfNoRecordErrors;
            }
            else
            {
                Options.TransactionCommitAction = TransactionCommitAction.CommitAtEnd;
            }
        }

        private void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // Stores the flag first, then enables or disables the commit radios and rechecks them
            // from the stored TransactionCommitAction, using the same rule as
            // RefreshCommitOptions.
            Options.UseTransactions = checkBoxUseTransaction.Checked;
            SetTransactionOptionsState();
            radioButtonCommitAtTheEnd.Checked = radioButtonCommitAtTheEnd.Enabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
            radioButtonConditionalCOmmit.Checked = radioButtonConditionalCOmmit.Enabled && Options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
        }

        private void CheckBoxSqlLoaderLog_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            this.Options.LogSQLLoaderErrors = this.checkBoxSqlLoaderLog.Checked;
            // Re-runs the visibility rule so the log path box appears or disappears with the
            // checkbox.
            this.SetSQLLoaderLogState();
        }

        /// <summary>
        /// The log path box follows LogSQLLoaderErrors and the log checkbox follows the SQLLoader
        /// mode. Each call also resets the path box description and fixes its size at 482 by 70.
        /// Called from the refresh, the log toggle and every load-mode change.
        /// </summary>
        void SetSQLLoaderLogState()
        {
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Visible = Options.LogSQLLoaderErrors;
            this.checkBoxSqlLoaderLog.Visible = this.Options.InsertOptions == InsertOptions.SQLLoader;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = Localizable.Controls.DbmsOptionsDataflow_FileTextBoxSQLLoaderLogFilePath;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Size = new System.Drawing.Size(482, 70);
        }

        /// <summary>
        /// Commit radios can be used only while UseTransactions is on.
        /// </summary>
        void SetTransactionOptionsState()
        {
            radioButtonCommitAtTheEnd.Enabled = Options.UseTransactions;
            radioButtonConditionalCOmmit.Enabled = Options.UseTransactions;
        }

        private void radioButtonSingelInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            HandleUserChangedLoadOption();
        }

        private void radioButtonBulkInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            HandleUserChangedLoadOption();
            

        }

        private void radioButtonArrayInsert_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            HandleUserChangedLoadOption();
        }        

        private void RadioButtonSqlLoader_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // Unchecking also raises CheckedChanged. Only the checked state shows the warning, and
            // both states update Options.
            if (this.radioButtonSqlLoader.Checked)
            {
                // The warning appears only when a current server URI is set. An empty SQL*Loader
                // UNC path, or a null from either ?. step, makes IsNullOrEmpty true and shows it.
                if(!string.IsNullOrEmpty(JaldaLinContext.Servers.CurrentServerUri))
                {
                    if(string.IsNullOrEmpty(JaldaLinContext.Servers.Current?.LoadServerConnectProperties()?.SQLLoaderPath.UncPath))
                        InfoBox.ShowWarning(this, Localizable.Messages.OracleSQLLoaderPathMissing.Text);
                }
            }
            this.HandleUserChangedLoadOption();
        }

        private void checkBoxGenerateStats_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            this.Options.RunGenerateStatistics = this.checkBoxGenerateStats.Checked;
        }

        /// <summary>
        /// Maps the checked load radio to InsertOptions, testing bulk, array, all-records,
        /// SQL*Loader and single in that order. Bulk gives BulkInsert with size 10000 and no copy
        /// flags, array gives ArrayInsert with 10000, and all-records gives BulkInsert with
        /// int.MaxValue. Any size the user typed before is replaced. The visibility and enabling
        /// then follow from the new mode.
        /// </summary>
        void HandleUserChangedLoadOption()
        {
            if (_Refreshing) return;
            if (radioButtonBulkInsert.Checked)
            {
                Options.InsertOptions = InsertOptions.BulkInsert;
                Options.BulkInsertBatchSize = 10000;
                Options.BulkCopyOptions = 0;
            }
            else if (radioButtonArrayInsert.Checked)
            {
                Options.InsertOptions = InsertOptions.ArrayInsert;
                Options.BulkInsertBatchSize = 10000;
            }
            else if (radioButtonBUlkInsertWithAllRecordsInBatch.Checked)
            {
                Options.InsertOptions = InsertOptions.BulkInsert;
                Options.BulkInsertBatchSize = int.MaxValue;
            }
            else if (radioButtonSqlLoader.Checked)
            {
                Options.InsertOptions = InsertOptions.SQLLoader;
                this.SetSQLLoaderLogState();
            }
            else if (radioButtonSingelInsert.Checked)
            {
                Options.InsertOptions = InsertOptions.SingleInsert;
            }

            this.HandleOptionsAvailabilityOnUserChangedInsertOptions();

            // Only the batch box of the chosen mode stays editable; the array box also needs
            // provider support for an array batch size.
            numericUpDownBulkInsertBatchSize.Enabled = Options.InsertOptions == InsertOptions.BulkInsert;
            numericUpDownArrayInsertBatchSize.Enabled = Options.InsertOptions == InsertOptions.ArrayInsert && Options.DbInfo.GetProvider().SupportsArrayInsertBatchSize;

            SetSQLLoaderLogState();

            // Runs last so the bulk-load path boxes reflect the new mode, for example hidden after
            // switching to single insert.
            this.ShowHideOptions();
        }

        private void checkBoxParallelWrites_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            Options.UseParallelWrites = checkBoxParallelWrites.Checked;
            // Keeps the writer count editable only while parallel writes are on.
            numericUpDownParallelWriterCount.Enabled = Options.UseParallelWrites;
        }

        private void numericUpDownParallelWriterCount_ValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            // The box maximum of 1000000 fits in int, so the cast cannot overflow; the TextChanged
            // handler below stores the same value.
            Options.ParallelWriterCount = (int)numericUpDownParallelWriterCount.Value;
        }

        private void numericUpDownParallelWriterCount_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;

            Options.ParallelWriterCount = Convert.ToInt32(numericUpDownParallelWriterCount.Value);
        }

        private void checkBoxCheckFieldLengths_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.CheckFieldLengths = checkBoxCheckFieldLengths.Checked;
        }

        private void checkboxEnableDisableIndexes_CheckedChanged(object sender, EventArgs e)
        {
            if(_Refreshing) return;
            this.Options.DisableIndexesDuringLoad = checkBoxEnableDisableIndexes.Checked;
        }

        private void FileTextBoxAndButtonBulkLoadTempFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // Client and server bulk-load paths are stored as typed; no check is made here that
            // they are set.
            Options.TempFileForBulkInsertClientPath = this.fileTextBoxAndButtonBulkLoadCleintFilePath.FilePath;
        }

        private void FileTextBoxAndButtonBulkLoadServerFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            Options.TempFileForBulkInsertServerPath = this.fileTextBoxAndButtonBulkLoadServerFilePath.FilePath;
        }

        private void FilePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            this.Options.SQLLoaderLogFilePath = this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePath;
        }

        private void EnumComboBoxBulkLoadDataFormat_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            // After storing the new format, the bulk-load path boxes are shown or hidden again,
            // because they depend on the format being Delimited.
            Options.BulkLoadDataFormat = (BulkLoadDataFormat)enumComboBoxBulkLoadDataFormat.CurrentEnumValue;
            this.ShowHideOptions();
        }

        #region Localization

        /// <summary>
        /// Base localization runs first, then each caption set by InitializeComponent is replaced
        /// with its localized text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxCommitOptions.Text = Localizable.Controls.DbmsOptionsDataFlow_groupBoxCommitOptions_Text;
            checkBoxEnableDisableIndexes.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxEnableDisableIndexes_Text;
            checkBoxCheckFieldLengths.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxCheckFieldLengths_Text;
            checkBoxConstraintBasedWrite.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxConstraintBasedWrite_Text;
            checkBoxCheckForNull.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxCheckForNull_Text;
            checkBoxUseTransaction.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxUseTransaction_Text;
            radioButtonCommitAtTheEnd.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonCommitAtTheEnd_Text;
            radioButtonConditionalCOmmit.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonConditionalCOmmit_Text;
            checkBoxNullNumericToZeros.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxNullNumericToZeros_Text;
            checkBoxNullToEmptyString.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxNullToEmptyString_Text;
            checkBoxPreserveSystemGeneratedKeys.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxPreserveSystemGeneratedKeys_Text;
            groupBoxLoadOptions.Text = Localizable.Controls.DbmsOptionsDataFlow_groupBoxLoadOptions_Text;
            fileTextBoxAndButtonBulkLoadServerFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_Description;
            fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_DirectoryDefaultTag;
            fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadServerFilePath_FilePathLabelText;
            groupBoxBulkCopyOptions.Text = Localizable.Controls.DbmsOptionsDataFlow_groupBoxBulkCopyOptions_Text;
            labelBulkLoadDAtaFormat.Text = Localizable.Controls.DbmsOptionsDataFlow_labelBulkLoadDAtaFormat_Text;
            fileTextBoxAndButtonBulkLoadCleintFilePath.Description = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_Description;
            fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_DirectoryDefaultTag;
            fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = Localizable.Controls.DbmsOptionsDataFlow_fileTextBoxAndButtonBulkLoadCleintFilePath_FilePathLabelText;
            radioButtonArrayInsert.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonArrayInsert_Text;
            labelArrayInsertBatchSize.Text = Localizable.Controls.DbmsOptionsDataFlow_labelArrayInsertBatchSize_Text;
            label1.Text = Localizable.Controls.DbmsOptionsDataFlow_label1_Text;
            checkBoxParallelWrites.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxParallelWrites_Text;
            checkBoxGenerateStats.Text = Localizable.Controls.DbmsOptionsDataFlow_checkBoxGenerateStats_Text;
            radioButtonBUlkInsertWithAllRecordsInBatch.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonBUlkInsertWithAllRecordsInBatch_Text;
            radioButtonBulkInsert.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonBulkInsert_Text;
            radioButtonSingelInsert.Text = Localizable.Controls.DbmsOptionsDataFlow_radioButtonSingelInsert_Text;
            radioButtonSqlLoader.Text = Localizable.Controls.DbmsOptionsDataflow_radioButtonSQLLoader;
            checkBoxSqlLoaderLog.Text = Localizable.Controls.DbmsOptionsDataflow_checkBoxLogSQLLoader;
            checkBoxOracleDirectLoad.Text = Localizable.Controls.DbmsOptionsDataflow_checkBoxOracleDirectLoad_Text;
            labelOracleConventionalLoadWarning.Text = Localizable.Controls.DbmsOptionsDataflow_labelOracleConventionalLoadWarning_Text;
            filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = Localizable.Controls.DbmsOptionsDataflow_FileTextBoxSQLLoaderLogFilePath;
        }

        #endregion

        #region Windows Form Designer Generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the managed container is disposed, and only when called with disposing true;
            // components may be null.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The three top-level group boxes are added load,
        /// parallel, then commit, so by WinForms docking order the commit box sits at the top,
        /// parallel options below it, and the load options fill the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxCommitOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableDisableIndexes = new System.Windows.Forms.CheckBox();
            this.checkBoxCheckFieldLengths = new System.Windows.Forms.CheckBox();
            this.checkBoxConstraintBasedWrite = new System.Windows.Forms.CheckBox();
            this.checkBoxCheckForNull = new System.Windows.Forms.CheckBox();
            this.checkBoxUseTransaction = new System.Windows.Forms.CheckBox();
            this.radioButtonCommitAtTheEnd = new System.Windows.Forms.RadioButton();
            this.radioButtonConditionalCOmmit = new System.Windows.Forms.RadioButton();
            this.checkBoxNullNumericToZeros = new System.Windows.Forms.CheckBox();
            this.checkBoxNullToEmptyString = new System.Windows.Forms.CheckBox();
            this.checkBoxPreserveSystemGeneratedKeys = new System.Windows.Forms.CheckBox();
            this.groupBoxLoadOptions = new System.Windows.Forms.GroupBox();
            this.labelArrayInsertBatchSize = new System.Windows.Forms.Label();
            this.labelOracleConventionalLoadWarning = new System.Windows.Forms.Label();
            this.checkBoxOracleDirectLoad = new System.Windows.Forms.CheckBox();
            this.checkBoxSqlLoaderLog = new System.Windows.Forms.CheckBox();
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath = new Selmerel.WindowsControls.FileTextBoxWithButtonControl();
            this.numericUpDownSqlLoaderBatchSize = new System.Windows.Forms.NumericUpDown();
            this.radioButtonSqlLoader = new System.Windows.Forms.RadioButton();
            this.fileTextBoxAndButtonBulkLoadServerFilePath = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.groupBoxBulkCopyOptions = new System.Windows.Forms.GroupBox();
            this.labelBulkLoadDAtaFormat = new System.Windows.Forms.Label();
            this.enumComboBoxBulkLoadDataFormat = new Selmerel.WindowsControls.EnumComboBox();
            this.flagEnumListBox = new Selmerel.WindowsControls.FlagEnumListBox();
            this.fileTextBoxAndButtonBulkLoadCleintFilePath = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
            this.numericUpDownArrayInsertBatchSize = new System.Windows.Forms.NumericUpDown();
            this.radioButtonArrayInsert = new System.Windows.Forms.RadioButton();
            this.numericUpDownParallelWriterCount = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxParallelWrites = new System.Windows.Forms.CheckBox();
            this.checkBoxGenerateStats = new System.Windows.Forms.CheckBox();
            this.radioButtonBUlkInsertWithAllRecordsInBatch = new System.Windows.Forms.RadioButton();
            this.radioButtonBulkInsert = new System.Windows.Forms.RadioButton();
            this.numericUpDownBulkInsertBatchSize = new System.Windows.Forms.NumericUpDown();
            this.radioButtonSingelInsert = new System.Windows.Forms.RadioButton();
            this.groupBoxParallelLoadOptions = new System.Windows.Forms.GroupBox();
            this.groupBoxCommitOptions.SuspendLayout();
            this.groupBoxLoadOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlLoaderBatchSize)).BeginInit();
            this.groupBoxBulkCopyOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownArrayInsertBatchSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownParallelWriterCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBulkInsertBatchSize)).BeginInit();
            this.groupBoxParallelLoadOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxCommitOptions
            // 
            this.groupBoxCommitOptions.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxEnableDisableIndexes);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxCheckFieldLengths);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxConstraintBasedWrite);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxCheckForNull);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxUseTransaction);
            this.groupBoxCommitOptions.Controls.Add(this.radioButtonCommitAtTheEnd);
            this.groupBoxCommitOptions.Controls.Add(this.radioButtonConditionalCOmmit);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxNullNumericToZeros);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxNullToEmptyString);
            this.groupBoxCommitOptions.Controls.Add(this.checkBoxPreserveSystemGeneratedKeys);
            this.groupBoxCommitOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxCommitOptions.Location = new System.Drawing.Point(0, 0);
            this.groupBoxCommitOptions.Name = "groupBoxCommitOptions";
            this.groupBoxCommitOptions.Size = new System.Drawing.Size(907, 133);
            this.groupBoxCommitOptions.TabIndex = 2;
            this.groupBoxCommitOptions.TabStop = false;
            this.groupBoxCommitOptions.Text = "Database  Options";
            // 
            // checkBoxEnableDisableIndexes
            // 
            this.checkBoxEnableDisableIndexes.AutoSize = true;
            this.checkBoxEnableDisableIndexes.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxEnableDisableIndexes.Location = new System.Drawing.Point(360, 108);
            this.checkBoxEnableDisableIndexes.Name = "checkBoxEnableDisableIndexes";
            this.checkBoxEnableDisableIndexes.Size = new System.Drawing.Size(155, 17);
            this.checkBoxEnableDisableIndexes.TabIndex = 17;
            this.checkBoxEnableDisableIndexes.Text = "Disable indexes during load";
            this.checkBoxEnableDisableIndexes.UseVisualStyleBackColor = false;
            // 
            // checkBoxCheckFieldLengths
            // 
            this.checkBoxCheckFieldLengths.AutoSize = true;
            this.checkBoxCheckFieldLengths.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxCheckFieldLengths.Location = new System.Drawing.Point(360, 16);
            this.checkBoxCheckFieldLengths.Name = "checkBoxCheckFieldLengths";
            this.checkBoxCheckFieldLengths.Size = new System.Drawing.Size(116, 17);
            this.checkBoxCheckFieldLengths.TabIndex = 16;
            this.checkBoxCheckFieldLengths.Text = "Check field lengths";
            this.checkBoxCheckFieldLengths.UseVisualStyleBackColor = false;
            this.checkBoxCheckFieldLengths.CheckedChanged += new System.EventHandler(this.checkBoxCheckFieldLengths_CheckedChanged);
            // 
            // checkBoxConstraintBasedWrite
            // 
            this.checkBoxConstraintBasedWrite.AutoSize = true;
            this.checkBoxConstraintBasedWrite.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxConstraintBasedWrite.Location = new System.Drawing.Point(13, 16);
            this.checkBoxConstraintBasedWrite.Name = "checkBoxConstraintBasedWrite";
            this.checkBoxConstraintBasedWrite.Size = new System.Drawing.Size(151, 17);
            this.checkBoxConstraintBasedWrite.TabIndex = 15;
            this.checkBoxConstraintBasedWrite.Text = "Use constraint based write";
            this.checkBoxConstraintBasedWrite.UseVisualStyleBackColor = false;
            this.checkBoxConstraintBasedWrite.CheckedChanged += new System.EventHandler(this.checkBoxConstraintBasedWrite_CheckedChanged);
            // 
            // checkBoxCheckForNull
            // 
            this.checkBoxCheckForNull.AutoSize = true;
            this.checkBoxCheckForNull.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxCheckForNull.Location = new System.Drawing.Point(360, 39);
            this.checkBoxCheckForNull.Name = "checkBoxCheckForNull";
            this.checkBoxCheckForNull.Size = new System.Drawing.Size(125, 17);
            this.checkBoxCheckForNull.TabIndex = 14;
            this.checkBoxCheckForNull.Text = "Check for null values";
            this.checkBoxCheckForNull.UseVisualStyleBackColor = false;
            this.checkBoxCheckForNull.CheckedChanged += new System.EventHandler(this.checkBoxCheckForNull_CheckedChanged);
            // 
            // checkBoxUseTransaction
            // 
            this.checkBoxUseTransaction.AutoSize = true;
            this.checkBoxUseTransaction.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxUseTransaction.Location = new System.Drawing.Point(13, 56);
            this.checkBoxUseTransaction.Name = "checkBoxUseTransaction";
            this.checkBoxUseTransaction.Size = new System.Drawing.Size(100, 17);
            this.checkBoxUseTransaction.TabIndex = 11;
            this.checkBoxUseTransaction.Text = "Use transaction";
            this.checkBoxUseTransaction.UseVisualStyleBackColor = false;
            // 
            // radioButtonCommitAtTheEnd
            // 
            this.radioButtonCommitAtTheEnd.AutoSize = true;
            this.radioButtonCommitAtTheEnd.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonCommitAtTheEnd.Location = new System.Drawing.Point(35, 73);
            this.radioButtonCommitAtTheEnd.Name = "radioButtonCommitAtTheEnd";
            this.radioButtonCommitAtTheEnd.Size = new System.Drawing.Size(218, 17);
            this.radioButtonCommitAtTheEnd.TabIndex = 12;
            this.radioButtonCommitAtTheEnd.TabStop = true;
            this.radioButtonCommitAtTheEnd.Text = "Always commit transaction on completion";
            this.radioButtonCommitAtTheEnd.UseVisualStyleBackColor = false;
            // 
            // radioButtonConditionalCOmmit
            // 
            this.radioButtonConditionalCOmmit.AutoSize = true;
            this.radioButtonConditionalCOmmit.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonConditionalCOmmit.Location = new System.Drawing.Point(35, 91);
            this.radioButtonConditionalCOmmit.Name = "radioButtonConditionalCOmmit";
            this.radioButtonConditionalCOmmit.Size = new System.Drawing.Size(169, 17);
            this.radioButtonConditionalCOmmit.TabIndex = 13;
            this.radioButtonConditionalCOmmit.TabStop = true;
            this.radioButtonConditionalCOmmit.Text = "Rollback if there are any errors";
            this.radioButtonConditionalCOmmit.UseVisualStyleBackColor = false;
            // 
            // checkBoxNullNumericToZeros
            // 
            this.checkBoxNullNumericToZeros.AutoSize = true;
            this.checkBoxNullNumericToZeros.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxNullNumericToZeros.Location = new System.Drawing.Point(360, 85);
            this.checkBoxNullNumericToZeros.Name = "checkBoxNullNumericToZeros";
            this.checkBoxNullNumericToZeros.Size = new System.Drawing.Size(186, 17);
            this.checkBoxNullNumericToZeros.TabIndex = 10;
            this.checkBoxNullNumericToZeros.Text = "Write null numeric values as zeros";
            this.checkBoxNullNumericToZeros.UseVisualStyleBackColor = false;
            // 
            // checkBoxNullToEmptyString
            // 
            this.checkBoxNullToEmptyString.AutoSize = true;
            this.checkBoxNullToEmptyString.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxNullToEmptyString.Location = new System.Drawing.Point(360, 62);
            this.checkBoxNullToEmptyString.Name = "checkBoxNullToEmptyString";
            this.checkBoxNullToEmptyString.Size = new System.Drawing.Size(200, 17);
            this.checkBoxNullToEmptyString.TabIndex = 9;
            this.checkBoxNullToEmptyString.Text = "Write null string as zero length strings";
            this.checkBoxNullToEmptyString.UseVisualStyleBackColor = false;
            // 
            // checkBoxPreserveSystemGeneratedKeys
            // 
            this.checkBoxPreserveSystemGeneratedKeys.AutoSize = true;
            this.checkBoxPreserveSystemGeneratedKeys.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxPreserveSystemGeneratedKeys.Location = new System.Drawing.Point(13, 36);
            this.checkBoxPreserveSystemGeneratedKeys.Name = "checkBoxPreserveSystemGeneratedKeys";
            this.checkBoxPreserveSystemGeneratedKeys.Size = new System.Drawing.Size(211, 17);
            this.checkBoxPreserveSystemGeneratedKeys.TabIndex = 0;
            this.checkBoxPreserveSystemGeneratedKeys.Text = "Preserve system generated key values ";
            this.checkBoxPreserveSystemGeneratedKeys.UseVisualStyleBackColor = false;
            // 
            // groupBoxLoadOptions
            // 
            this.groupBoxLoadOptions.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxLoadOptions.Controls.Add(this.labelArrayInsertBatchSize);
            this.groupBoxLoadOptions.Controls.Add(this.labelOracleConventionalLoadWarning);
            this.groupBoxLoadOptions.Controls.Add(this.checkBoxOracleDirectLoad);
            this.groupBoxLoadOptions.Controls.Add(this.checkBoxSqlLoaderLog);
            this.groupBoxLoadOptions.Controls.Add(this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath);
            this.groupBoxLoadOptions.Controls.Add(this.numericUpDownSqlLoaderBatchSize);
            this.groupBoxLoadOptions.Controls.Add(this.radioButtonSqlLoader);
            this.groupBoxLoadOptions.Controls.Add(this.fileTextBoxAndButtonBulkLoadServerFilePath);
            this.groupBoxLoadOptions.Controls.Add(this.groupBoxBulkCopyOptions);
            this.groupBoxLoadOptions.Controls.Add(this.fileTextBoxAndButtonBulkLoadCleintFilePath);
            this.groupBoxLoadOptions.Controls.Add(this.numericUpDownArrayInsertBatchSize);
            this.groupBoxLoadOptions.Controls.Add(this.radioButtonArrayInsert);
            this.groupBoxLoadOptions.Controls.Add(this.checkBoxGenerateStats);
            this.groupBoxLoadOptions.Controls.Add(this.radioButtonBUlkInsertWithAllRecordsInBatch);
            this.groupBoxLoadOptions.Controls.Add(this.radioButtonBulkInsert);
            this.groupBoxLoadOptions.Controls.Add(this.numericUpDownBulkInsertBatchSize);
            this.groupBoxLoadOptions.Controls.Add(this.radioButtonSingelInsert);
            this.groupBoxLoadOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLoadOptions.Location = new System.Drawing.Point(0, 180);
            this.groupBoxLoadOptions.Name = "groupBoxLoadOptions";
            this.groupBoxLoadOptions.Size = new System.Drawing.Size(907, 415);
            this.groupBoxLoadOptions.TabIndex = 0;
            this.groupBoxLoadOptions.TabStop = false;
            this.groupBoxLoadOptions.Text = "Data Load Options";
            // 
            // labelArrayInsertBatchSize
            // 
            this.labelArrayInsertBatchSize.AutoSize = true;
            this.labelArrayInsertBatchSize.BackColor = System.Drawing.SystemColors.Window;
            this.labelArrayInsertBatchSize.Location = new System.Drawing.Point(84, 68);
            this.labelArrayInsertBatchSize.Name = "labelArrayInsertBatchSize";
            this.labelArrayInsertBatchSize.Size = new System.Drawing.Size(83, 13);
            this.labelArrayInsertBatchSize.TabIndex = 39;
            this.labelArrayInsertBatchSize.Text = " with batch size:";
            // 
            // labelOracleConventionalLoadWarning
            // 
            this.labelOracleConventionalLoadWarning.AutoEllipsis = true;
            this.labelOracleConventionalLoadWarning.BackColor = System.Drawing.SystemColors.Window;
            this.labelOracleConventionalLoadWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOracleConventionalLoadWarning.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelOracleConventionalLoadWarning.Location = new System.Drawing.Point(118, 140);
            this.labelOracleConventionalLoadWarning.Name = "labelOracleConventionalLoadWarning";
            this.labelOracleConventionalLoadWarning.Size = new System.Drawing.Size(196, 13);
            this.labelOracleConventionalLoadWarning.TabIndex = 37;
            this.labelOracleConventionalLoadWarning.Text = "( Conventional load is used by default)";
            // 
            // checkBoxOracleDirectLoad
            // 
            this.checkBoxOracleDirectLoad.AutoSize = true;
            this.checkBoxOracleDirectLoad.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOracleDirectLoad.Location = new System.Drawing.Point(13, 138);
            this.checkBoxOracleDirectLoad.Name = "checkBoxOracleDirectLoad";
            this.checkBoxOracleDirectLoad.Size = new System.Drawing.Size(103, 17);
            this.checkBoxOracleDirectLoad.TabIndex = 36;
            this.checkBoxOracleDirectLoad.Text = "Use Direct Load";
            this.checkBoxOracleDirectLoad.UseVisualStyleBackColor = false;
            // 
            // checkBoxSqlLoaderLog
            // 
            this.checkBoxSqlLoaderLog.AutoSize = true;
            this.checkBoxSqlLoaderLog.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxSqlLoaderLog.Location = new System.Drawing.Point(13, 183);
            this.checkBoxSqlLoaderLog.Name = "checkBoxSqlLoaderLog";
            this.checkBoxSqlLoaderLog.Size = new System.Drawing.Size(139, 17);
            this.checkBoxSqlLoaderLog.TabIndex = 35;
            this.checkBoxSqlLoaderLog.Text = "Create SQL*Loader Log";
            this.checkBoxSqlLoaderLog.UseVisualStyleBackColor = false;
            // 
            // filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath
            // 
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.AllowFileEdit = true;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.AllowSkinning = true;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.ApplyControlFormatting = false;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.BackColor = System.Drawing.SystemColors.Window;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Description = "Please specify a local log file location on Lorlavia server";
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.DesignerContext = null;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.DirectoryDefaultTag = "GeneralDirectory";
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileContext = null;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FilePathLabelText = "File Path:";
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileTypes = ((Selmerel.Core.FileTypes)(8L));
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.FileUsage = Selmerel.Core.FileUsage.None;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.IsDirectory = true;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Location = new System.Drawing.Point(13, 216);
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Margin = new System.Windows.Forms.Padding(21, 17, 21, 17);
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Name = "filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath";
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.Size = new System.Drawing.Size(556, 54);
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.SuspendFocusBasedNotification = false;
            this.filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath.TabIndex = 34;
            // 
            // numericUpDownSqlLoaderBatchSize
            // 
            this.numericUpDownSqlLoaderBatchSize.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownSqlLoaderBatchSize.Location = new System.Drawing.Point(224, 110);
            this.numericUpDownSqlLoaderBatchSize.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.numericUpDownSqlLoaderBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownSqlLoaderBatchSize.Name = "numericUpDownSqlLoaderBatchSize";
            this.numericUpDownSqlLoaderBatchSize.Size = new System.Drawing.Size(59, 20);
            this.numericUpDownSqlLoaderBatchSize.TabIndex = 32;
            this.numericUpDownSqlLoaderBatchSize.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // radioButtonSqlLoader
            // 
            this.radioButtonSqlLoader.AutoEllipsis = true;
            this.radioButtonSqlLoader.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSqlLoader.Location = new System.Drawing.Point(13, 110);
            this.radioButtonSqlLoader.Margin = new System.Windows.Forms.Padding(1);
            this.radioButtonSqlLoader.Name = "radioButtonSqlLoader";
            this.radioButtonSqlLoader.Size = new System.Drawing.Size(209, 17);
            this.radioButtonSqlLoader.TabIndex = 31;
            this.radioButtonSqlLoader.TabStop = true;
            this.radioButtonSqlLoader.Text = "Oracle SQL*Loader with Batch Size:";
            this.radioButtonSqlLoader.UseVisualStyleBackColor = false;
            // 
            // fileTextBoxAndButtonBulkLoadServerFilePath
            // 
            this.fileTextBoxAndButtonBulkLoadServerFilePath.AllowFileEdit = true;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.AllowSkinning = true;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.Description = "Bulk Load Server File Location";
            this.fileTextBoxAndButtonBulkLoadServerFilePath.DesignerContext = null;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonBulkLoadServerFilePath.FileContext = null;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.FilePathLabelText = "File Path:";
            this.fileTextBoxAndButtonBulkLoadServerFilePath.FileTypes = ((Selmerel.Core.FileTypes)(8L));
            this.fileTextBoxAndButtonBulkLoadServerFilePath.FileUsage = Selmerel.Core.FileUsage.None;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.IsDirectory = true;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.Location = new System.Drawing.Point(13, 252);
            this.fileTextBoxAndButtonBulkLoadServerFilePath.Margin = new System.Windows.Forms.Padding(21, 17, 21, 17);
            this.fileTextBoxAndButtonBulkLoadServerFilePath.Name = "fileTextBoxAndButtonBulkLoadServerFilePath";
            this.fileTextBoxAndButtonBulkLoadServerFilePath.Size = new System.Drawing.Size(556, 54);
            this.fileTextBoxAndButtonBulkLoadServerFilePath.SuspendFocusBasedNotification = false;
            this.fileTextBoxAndButtonBulkLoadServerFilePath.TabIndex = 30;
            // 
            // groupBoxBulkCopyOptions
            // 
            this.groupBoxBulkCopyOptions.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxBulkCopyOptions.Controls.Add(this.labelBulkLoadDAtaFormat);
            this.groupBoxBulkCopyOptions.Controls.Add(this.enumComboBoxBulkLoadDataFormat);
            this.groupBoxBulkCopyOptions.Controls.Add(this.flagEnumListBox);
            this.groupBoxBulkCopyOptions.Location = new System.Drawing.Point(351, 13);
            this.groupBoxBulkCopyOptions.Name = "groupBoxBulkCopyOptions";
            this.groupBoxBulkCopyOptions.Size = new System.Drawing.Size(257, 165);
            this.groupBoxBulkCopyOptions.TabIndex = 29;
            this.groupBoxBulkCopyOptions.TabStop = false;
            this.groupBoxBulkCopyOptions.Text = "Bulk Copy Options";
            // 
            // labelBulkLoadDAtaFormat
            // 
            this.labelBulkLoadDAtaFormat.BackColor = System.Drawing.SystemColors.Window;
            this.labelBulkLoadDAtaFormat.Location = new System.Drawing.Point(6, 137);
            this.labelBulkLoadDAtaFormat.Name = "labelBulkLoadDAtaFormat";
            this.labelBulkLoadDAtaFormat.Size = new System.Drawing.Size(113, 13);
            this.labelBulkLoadDAtaFormat.TabIndex = 5;
            this.labelBulkLoadDAtaFormat.Text = "Bulk Load Data Format:";
            // 
            // enumComboBoxBulkLoadDataFormat
            // 
            this.enumComboBoxBulkLoadDataFormat.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxBulkLoadDataFormat.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxBulkLoadDataFormat.BackColor = System.Drawing.SystemColors.Window;
            this.enumComboBoxBulkLoadDataFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxBulkLoadDataFormat.FormattingEnabled = true;
            this.enumComboBoxBulkLoadDataFormat.Location = new System.Drawing.Point(125, 134);
            this.enumComboBoxBulkLoadDataFormat.Name = "enumComboBoxBulkLoadDataFormat";
            this.enumComboBoxBulkLoadDataFormat.Size = new System.Drawing.Size(121, 21);
            this.enumComboBoxBulkLoadDataFormat.TabIndex = 4;
            // 
            // flagEnumListBox
            // 
            this.flagEnumListBox.BackColor = System.Drawing.SystemColors.Window;
            this.flagEnumListBox.CheckOnClick = true;
            this.flagEnumListBox.FormattingEnabled = true;
            this.flagEnumListBox.Location = new System.Drawing.Point(6, 19);
            this.flagEnumListBox.Name = "flagEnumListBox";
            this.flagEnumListBox.Size = new System.Drawing.Size(240, 109);
            this.flagEnumListBox.TabIndex = 3;
            // 
            // fileTextBoxAndButtonBulkLoadCleintFilePath
            // 
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.AllowFileEdit = true;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.AllowSkinning = true;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.Description = "Bulk Load Client File Location";
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.DesignerContext = null;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.FileContext = null;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.FilePathLabelText = "File Path:";
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.FileTypes = ((Selmerel.Core.FileTypes)(8L));
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.FileUsage = Selmerel.Core.FileUsage.None;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.IsDirectory = true;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.Location = new System.Drawing.Point(13, 192);
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.Margin = new System.Windows.Forms.Padding(21, 17, 21, 17);
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.Name = "fileTextBoxAndButtonBulkLoadCleintFilePath";
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.Size = new System.Drawing.Size(556, 54);
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.SuspendFocusBasedNotification = false;
            this.fileTextBoxAndButtonBulkLoadCleintFilePath.TabIndex = 28;
            // 
            // numericUpDownArrayInsertBatchSize
            // 
            this.numericUpDownArrayInsertBatchSize.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownArrayInsertBatchSize.Location = new System.Drawing.Point(224, 66);
            this.numericUpDownArrayInsertBatchSize.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.numericUpDownArrayInsertBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownArrayInsertBatchSize.Name = "numericUpDownArrayInsertBatchSize";
            this.numericUpDownArrayInsertBatchSize.Size = new System.Drawing.Size(59, 20);
            this.numericUpDownArrayInsertBatchSize.TabIndex = 26;
            this.numericUpDownArrayInsertBatchSize.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // radioButtonArrayInsert
            // 
            this.radioButtonArrayInsert.AutoEllipsis = true;
            this.radioButtonArrayInsert.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonArrayInsert.Location = new System.Drawing.Point(13, 66);
            this.radioButtonArrayInsert.Name = "radioButtonArrayInsert";
            this.radioButtonArrayInsert.Size = new System.Drawing.Size(205, 17);
            this.radioButtonArrayInsert.TabIndex = 25;
            this.radioButtonArrayInsert.TabStop = true;
            this.radioButtonArrayInsert.Text = "Array insert";
            this.radioButtonArrayInsert.UseVisualStyleBackColor = false;
            // 
            // numericUpDownParallelWriterCount
            // 
            this.numericUpDownParallelWriterCount.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownParallelWriterCount.Location = new System.Drawing.Point(224, 19);
            this.numericUpDownParallelWriterCount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDownParallelWriterCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownParallelWriterCount.Name = "numericUpDownParallelWriterCount";
            this.numericUpDownParallelWriterCount.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownParallelWriterCount.TabIndex = 21;
            this.numericUpDownParallelWriterCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownParallelWriterCount.ValueChanged += new System.EventHandler(this.numericUpDownParallelWriterCount_ValueChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(287, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Writers";
            // 
            // checkBoxParallelWrites
            // 
            this.checkBoxParallelWrites.AutoEllipsis = true;
            this.checkBoxParallelWrites.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxParallelWrites.Location = new System.Drawing.Point(13, 19);
            this.checkBoxParallelWrites.Name = "checkBoxParallelWrites";
            this.checkBoxParallelWrites.Size = new System.Drawing.Size(205, 17);
            this.checkBoxParallelWrites.TabIndex = 19;
            this.checkBoxParallelWrites.Text = "Use parallel writing with ";
            this.checkBoxParallelWrites.UseVisualStyleBackColor = false;
            this.checkBoxParallelWrites.CheckedChanged += new System.EventHandler(this.checkBoxParallelWrites_CheckedChanged);
            // 
            // checkBoxGenerateStats
            // 
            this.checkBoxGenerateStats.AutoSize = true;
            this.checkBoxGenerateStats.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxGenerateStats.Location = new System.Drawing.Point(13, 193);
            this.checkBoxGenerateStats.Name = "checkBoxGenerateStats";
            this.checkBoxGenerateStats.Size = new System.Drawing.Size(160, 17);
            this.checkBoxGenerateStats.TabIndex = 18;
            this.checkBoxGenerateStats.Text = "Generate statistics after load";
            this.checkBoxGenerateStats.UseVisualStyleBackColor = false;
            this.checkBoxGenerateStats.Visible = false;
            this.checkBoxGenerateStats.CheckedChanged += new System.EventHandler(this.checkBoxGenerateStats_CheckedChanged);
            // 
            // radioButtonBUlkInsertWithAllRecordsInBatch
            // 
            this.radioButtonBUlkInsertWithAllRecordsInBatch.AutoSize = true;
            this.radioButtonBUlkInsertWithAllRecordsInBatch.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonBUlkInsertWithAllRecordsInBatch.Location = new System.Drawing.Point(13, 43);
            this.radioButtonBUlkInsertWithAllRecordsInBatch.Name = "radioButtonBUlkInsertWithAllRecordsInBatch";
            this.radioButtonBUlkInsertWithAllRecordsInBatch.Size = new System.Drawing.Size(209, 17);
            this.radioButtonBUlkInsertWithAllRecordsInBatch.TabIndex = 16;
            this.radioButtonBUlkInsertWithAllRecordsInBatch.TabStop = true;
            this.radioButtonBUlkInsertWithAllRecordsInBatch.Text = "Bulk insert with all records in one batch";
            this.radioButtonBUlkInsertWithAllRecordsInBatch.UseVisualStyleBackColor = false;
            // 
            // radioButtonBulkInsert
            // 
            this.radioButtonBulkInsert.AutoEllipsis = true;
            this.radioButtonBulkInsert.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonBulkInsert.Location = new System.Drawing.Point(13, 20);
            this.radioButtonBulkInsert.Name = "radioButtonBulkInsert";
            this.radioButtonBulkInsert.Size = new System.Drawing.Size(205, 17);
            this.radioButtonBulkInsert.TabIndex = 10;
            this.radioButtonBulkInsert.TabStop = true;
            this.radioButtonBulkInsert.Text = "Bulk insert with batch size:";
            this.radioButtonBulkInsert.UseVisualStyleBackColor = false;
            this.radioButtonBulkInsert.CheckedChanged += new System.EventHandler(this.radioButtonBulkInsert_CheckedChanged);
            // 
            // numericUpDownBulkInsertBatchSize
            // 
            this.numericUpDownBulkInsertBatchSize.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownBulkInsertBatchSize.Location = new System.Drawing.Point(224, 20);
            this.numericUpDownBulkInsertBatchSize.Maximum = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this.numericUpDownBulkInsertBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBulkInsertBatchSize.Name = "numericUpDownBulkInsertBatchSize";
            this.numericUpDownBulkInsertBatchSize.Size = new System.Drawing.Size(59, 20);
            this.numericUpDownBulkInsertBatchSize.TabIndex = 1;
            this.numericUpDownBulkInsertBatchSize.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // radioButtonSingelInsert
            // 
            this.radioButtonSingelInsert.AutoSize = true;
            this.radioButtonSingelInsert.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSingelInsert.Location = new System.Drawing.Point(13, 89);
            this.radioButtonSingelInsert.Name = "radioButtonSingelInsert";
            this.radioButtonSingelInsert.Size = new System.Drawing.Size(135, 17);
            this.radioButtonSingelInsert.TabIndex = 9;
            this.radioButtonSingelInsert.TabStop = true;
            this.radioButtonSingelInsert.Text = "Use single record insert";
            this.radioButtonSingelInsert.UseVisualStyleBackColor = false;
            this.radioButtonSingelInsert.CheckedChanged += new System.EventHandler(this.radioButtonSingelInsert_CheckedChanged);
            // 
            // groupBoxParallelLoadOptions
            // 
            this.groupBoxParallelLoadOptions.Controls.Add(this.checkBoxParallelWrites);
            this.groupBoxParallelLoadOptions.Controls.Add(this.label1);
            this.groupBoxParallelLoadOptions.Controls.Add(this.numericUpDownParallelWriterCount);
            this.groupBoxParallelLoadOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxParallelLoadOptions.Location = new System.Drawing.Point(0, 133);
            this.groupBoxParallelLoadOptions.Name = "groupBoxParallelLoadOptions";
            this.groupBoxParallelLoadOptions.Size = new System.Drawing.Size(907, 47);
            this.groupBoxParallelLoadOptions.TabIndex = 3;
            this.groupBoxParallelLoadOptions.TabStop = false;
            this.groupBoxParallelLoadOptions.Text = "Parallel Load Options";
            // 
            // DbmsOptionsDataFlow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxLoadOptions);
            this.Controls.Add(this.groupBoxParallelLoadOptions);
            this.Controls.Add(this.groupBoxCommitOptions);
            this.Name = "DbmsOptionsDataFlow";
            this.Size = new System.Drawing.Size(907, 595);
            this.groupBoxCommitOptions.ResumeLayout(false);
            this.groupBoxCommitOptions.PerformLayout();
            this.groupBoxLoadOptions.ResumeLayout(false);
            this.groupBoxLoadOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlLoaderBatchSize)).EndInit();
            this.groupBoxBulkCopyOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownArrayInsertBatchSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownParallelWriterCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBulkInsertBatchSize)).EndInit();
            this.groupBoxParallelLoadOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container that Dispose releases; nothing in the shown layout code assigns it, so it can
        /// be null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxCommitOptions;
        private System.Windows.Forms.CheckBox checkBoxPreserveSystemGeneratedKeys;
        private System.Windows.Forms.GroupBox groupBoxLoadOptions;
        private System.Windows.Forms.NumericUpDown numericUpDownBulkInsertBatchSize;
        /// <summary>
        /// Shows the members of the type returned by GetEnumTYpe and reports their combined value
        /// for BulkCopyOptions.
        /// </summary>
        private Selmerel.WindowsControls.FlagEnumListBox flagEnumListBox;
        private System.Windows.Forms.RadioButton radioButtonBulkInsert;
        private System.Windows.Forms.RadioButton radioButtonSingelInsert;
        /// <summary>
        /// Selecting this radio stores BulkInsertBatchSize as int.MaxValue; the refresh selects it
        /// whenever that marker is stored.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonBUlkInsertWithAllRecordsInBatch;
        private System.Windows.Forms.CheckBox checkBoxNullNumericToZeros;
        private System.Windows.Forms.CheckBox checkBoxNullToEmptyString;
        private System.Windows.Forms.CheckBox checkBoxUseTransaction;
        private System.Windows.Forms.RadioButton radioButtonCommitAtTheEnd;
        private System.Windows.Forms.RadioButton radioButtonConditionalCOmmit;
        private System.Windows.Forms.CheckBox checkBoxGenerateStats;
        private System.Windows.Forms.NumericUpDown numericUpDownParallelWriterCount;
        /// <summary>
        /// Caption next to the parallel writer count; it is hidden together with that count when
        /// the provider lacks parallel writes.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxParallelWrites;
        private System.Windows.Forms.CheckBox checkBoxCheckForNull;
        private System.Windows.Forms.CheckBox checkBoxConstraintBasedWrite;
        /// <summary>
        /// Edits the same BulkInsertBatchSize as numericUpDownBulkInsertBatchSize, but only in
        /// array insert mode.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownArrayInsertBatchSize;
        private System.Windows.Forms.RadioButton radioButtonArrayInsert;
        private System.Windows.Forms.CheckBox checkBoxCheckFieldLengths;
        private System.Windows.Forms.CheckBox checkBoxEnableDisableIndexes;
        private Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl fileTextBoxAndButtonBulkLoadCleintFilePath;
        private System.Windows.Forms.GroupBox groupBoxBulkCopyOptions;
        private System.Windows.Forms.Label labelBulkLoadDAtaFormat;
        private Selmerel.WindowsControls.EnumComboBox enumComboBoxBulkLoadDataFormat;
        private Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl fileTextBoxAndButtonBulkLoadServerFilePath;
        private System.Windows.Forms.RadioButton radioButtonSqlLoader;
        private System.Windows.Forms.CheckBox checkBoxSqlLoaderLog;
        /// <summary>
        /// Log path editor for SQL*Loader; its visibility follows LogSQLLoaderErrors through
        /// SetSQLLoaderLogState.
        /// </summary>
        private Selmerel.WindowsControls.FileTextBoxWithButtonControl filePathTextBoxAndButtonWithCloudControlSqlLoaderLogFlePath;
        private System.Windows.Forms.NumericUpDown numericUpDownSqlLoaderBatchSize;
        private System.Windows.Forms.CheckBox checkBoxOracleDirectLoad;
        private System.Windows.Forms.Label labelOracleConventionalLoadWarning;
        private System.Windows.Forms.Label labelArrayInsertBatchSize;
        private System.Windows.Forms.GroupBox groupBoxParallelLoadOptions;
        #endregion
        #endregion
    }
}
