/*
 * Edits a record-level log dataflow item, reached by casting the base Action, through an embedded
 * file path control, a log level combo box, a stop-after count box and a checkbox. The constructor
 * wires handlers and applies defaults. RefreshView then binds the file control to the item and the
 * command's file info, and loads the item's level, count and flag into the controls. User edits
 * flow back into the item, with the count clamped to the numeric box's Minimum and Maximum. The
 * _ModifiedByRefresh and _ChangingProgrammatically flags keep handlers from writing back while
 * code sets values.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Parsers.Atl;
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead.ReadFromFileControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Localization;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF
{
    /// <summary>
    /// Interaction logic for WriteRecordLevelLogSettingsControlWPF.xaml
    /// </summary>
    public partial class WriteRecordLevelLogSettingsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        #region Properties

        /// <summary>
        /// RefreshView reads this through InitializeReadFileControl and
        /// BuildCommandInfoFromAtlReadFromFile, so it should be assigned before the view is
        /// refreshed.
        /// </summary>
        public AtlCommandInfo CommandInfo { get; set; } = AtlCommandInfo.Null;

        /// <summary>
        /// Null whenever Action is not a record-level log item. SetFilePathToItemData checks for
        /// that; the other handlers and SetCloudControl require Action to be such an item.
        /// </summary>
        private DataflowItemDataRecordLevelLog DataflowItemDataRecordLevelLog =>
            Action as DataflowItemDataRecordLevelLog;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                // A null context is not forwarded, so the embedded file control keeps whatever
                // context it had.
                if (value != null)
                {
                    DataPrepReadFromFileControl.DesignerContext = value;
                }
            }
        }

        #endregion Properties

        #region Main Methods


        public WriteRecordLevelLogSettingsControlWPF()
        {
            InitializeComponent();

            CustomInitialization();
        }

        void CustomInitialization()
        {
            // Raised while defaults are applied, so the checkbox and numeric box handlers do not
            // write these defaults into the item.
            _ModifiedByRefresh = true;

            RemoveControls();
            LocalizeStrings();

            SetEventsToControls();
            SetFileTextBoxProperties();
            SetEnumComboBox();

            _ModifiedByRefresh = false;
        }

        bool _ChangingProgrammatically;

        protected override void RefreshView()
        {
            // Suppresses the log level handler while the item's values are loaded into the
            // controls; the other handlers check _ModifiedByRefresh instead.
            _ChangingProgrammatically = true;

            base.RefreshView();
            // InitializeReadFileControl builds the file control from CommandInfo, then
            // SetCloudControl rebuilds it from a derived read command, so the derived command is
            // the last one assigned.
            InitializeReadFileControl();
            SetCloudControl();
            SetFileTextBoxProperties();

            _ChangingProgrammatically = false;
        }

        #endregion Main Methods

        #region Event Handling Methods

        void SetEventsToControls()
        {
            // Click is raised by user clicks, not by the IsChecked assignment in SetCloudControl.
            CreateNewFileCheckBox.Click += CreateNewFileCheckBox_CheckedChanged;
            LogLevelTypeEnumComboBox.SelectionChanged += LogLevelTypeEnumComboBox_SelectedIndexChanged;
            StopLoggingAfterSelmerelNumericBox.ValueChanged += StopLoggingAfterSelmerelNumericBox_ValueChanged;
            DataPrepReadFromFileControl.CurrentFilePathChanged += CurrentFilePathChanged;
        }

        private void CurrentFilePathChanged(object sender, EventArgs eventArgs)
        {
            SetFilePathToItemData();

            // The path is stored in the item even during the child's own refresh; only validation
            // is skipped then.
            if (DataPrepReadFromFileControl.ModifiedByRefresh) return;

            ValidateLogDestinationPath();
        }

        void CreateNewFileCheckBox_CheckedChanged(object sender, EventArgs eventArgs)
        {
            if (_ModifiedByRefresh) return;

            // An indeterminate (null) IsChecked is stored as false.
            DataflowItemDataRecordLevelLog.AppendDateTimeToFileName = CreateNewFileCheckBox.IsChecked.GetValueOrDefault();
        }

        void StopLoggingAfterSelmerelNumericBox_ValueChanged(object sender, EventArgs eventArgs)
        {
            if (_ModifiedByRefresh)
                return;

            // An emptied box leaves the stored count unchanged.
            if (!StopLoggingAfterSelmerelNumericBox.Value.HasValue)
                return;

            var newValue = (int)StopLoggingAfterSelmerelNumericBox.Value.Value;

            // With a Minimum of 1 and a Maximum of 100, for example, 0 is stored as 1 and 250 as
            // 100.
            int updatedValue = SubstituteOfValueOutOfRange(newValue);
            
            DataflowItemDataRecordLevelLog.StopAfterErrorCount = updatedValue;
        }

        private int SubstituteOfValueOutOfRange(int newValue)
        {
            bool isWithinRange = IsNewValueWithinRange(newValue);

            // The tooltip changes only for out-of-range values and names the bound the value
            // resets to.
            if (!isWithinRange)
                ShowToolTipWithPossibleRangeValues(newValue);

            return !isWithinRange
                ? ReplaceOutOfRangeValueAccordingly(newValue)
                : newValue;
        }

        private void LogLevelTypeEnumComboBox_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            if (_ChangingProgrammatically) return;

            // The combo box's EnumFilter limits this to Debug, Information, Warning or Error.
            DataflowItemDataRecordLevelLog.LogLevel = (LogLevelType)LogLevelTypeEnumComboBox.CurrentEnumValue;

        }

        private int ReplaceOutOfRangeValueAccordingly(int newValue)
        {
            // Callers pass only out-of-range values, and one that is not below Minimum must be
            // above Maximum, so the second branch needs no further test.
            return (IsNewValueLessThanMinimum(newValue)) ? (int)StopLoggingAfterSelmerelNumericBox.Minimum 
                : (int)StopLoggingAfterSelmerelNumericBox.Maximum;
        }

        private bool IsNewValueLessThanMinimum(int newValue) => 
            newValue < StopLoggingAfterSelmerelNumericBox.Minimum;

        private void ShowToolTipWithPossibleRangeValues(int newValue)
        {
            var description = IsNewValueLessThanMinimum(newValue) ?
                string.Format(Localizable.Messages.ValuePassedForNumericUpDownIsP0ThanP1AndResetsToP2.Text,
                "less", StopLoggingAfterSelmerelNumericBox.Minimum, "minimum")
              : string.Format(Localizable.Messages.ValuePassedForNumericUpDownIsP0ThanP1AndResetsToP2.Text,
                "greater", StopLoggingAfterSelmerelNumericBox.Maximum, "maximum");

            StopLoggingAfterSelmerelNumericBox.ToolTip = description;
        }

        private bool IsNewValueWithinRange(int newValue) =>
            newValue >= StopLoggingAfterSelmerelNumericBox.Minimum
                && newValue <= StopLoggingAfterSelmerelNumericBox.Maximum;


        /// <summary>
        /// Unlike CurrentFilePathChanged, this route stores the path without checking the child's
        /// refresh state or validating.
        /// </summary>
        void FilePathLocationChanged(object sender, EventArgs eventArgs) => SetFilePathToItemData();
        #endregion Event Handling Methods

        #region Settings Control Initialization Methods

        private void SetFileTextBoxProperties()
        {
            // Reapplied on each refresh after the file control has been rebuilt.
            DataPrepReadFromFileControl.FileTypes = FileTypeGroups.RecordLevelLogFile.FileTypeList;
            DataPrepReadFromFileControl.PriorityFileType = FileType.LOG;
            DataPrepReadFromFileControl.FileUsage = FileUsage.Write;
        }

        private void SetCloudControl()
        {
            // Replaces the CommandInfo set by InitializeReadFileControl with a read command
            // wrapping the log's file info, and rebuilds the control from it.
            DataPrepReadFromFileControl.CommandInfo = BuildCommandInfoFromAtlReadFromFile();
            DataPrepReadFromFileControl.BuildReadControl();
            DataPrepReadFromFileControl.DesignerContext = DesignerContext;
            LogLevelTypeEnumComboBox.EnumType = typeof(LogLevelType);
            LogLevelTypeEnumComboBox.EnumFilter = new List<object> { LogLevelType.Debug, LogLevelType.Information, LogLevelType.Warning, LogLevelType.Error };
            LogLevelTypeEnumComboBox.CurrentEnumValue = DataflowItemDataRecordLevelLog.LogLevel;
            // The stored count is clamped before display, and that clamping can also set the range
            // tooltip.
            StopLoggingAfterSelmerelNumericBox.Value = SubstituteOfValueOutOfRange(DataflowItemDataRecordLevelLog.StopAfterErrorCount);
            CreateNewFileCheckBox.IsChecked = DataflowItemDataRecordLevelLog.AppendDateTimeToFileName;
        }

        private AtlCommandInfo BuildCommandInfoFromAtlReadFromFile()
        {
            var rlLogInfo = CommandInfo.Command as AtlWriteToRecordLevelLog;
            // If CommandInfo holds no AtlWriteToRecordLevelLog, or its FileInfo is null, a new
            // record-level log file info with an empty identifier expression is used instead.
            var readCommand = new AtlReadFromFile(rlLogInfo?.FileInfo ??
                new AtlRecordLevelLogFileInfo(new AtlExpression(new AeIdentifier(string.Empty))));

            // Dataset, named datasets and variables carry over from CommandInfo unchanged.
            return new AtlCommandInfo(readCommand, CommandInfo.Dataset, CommandInfo.NamedDatasets, CommandInfo.Variables);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            DataPrepReadFromFileControl.Name = "FilePathTextBoxAndButtonControl";
            OptionsGroupBox.Header = "Options";
            StopLoggingAfterRecordsLabel.Content = "Records";
            StopLoggingAfterLabel.Content = "Stop Logging After:";
            LogLevelTypeLabel.Content = "Log Level Type";
            CreateNewFileCheckBox.Content = "Create a new file on each run";
        }

        private void SetEnumComboBox()
        {
            // Keeps the log level handler from writing this Information default into the item;
            // SetCloudControl later replaces it with the item's own level.
            _ChangingProgrammatically = true;
            LogLevelTypeEnumComboBox.EnumType = typeof(LogLevelType);
            LogLevelTypeEnumComboBox.EnumFilter = new List<object> { LogLevelType.Debug, LogLevelType.Information, LogLevelType.Warning, LogLevelType.Error };
            LogLevelTypeEnumComboBox.SelectedValue = LogLevelType.Information;
            _ChangingProgrammatically = false;
        }

        public void SetCloudContext(DesignerContext designerContext)
        {
            DataPrepReadFromFileControl.DesignerContext = designerContext;
        }

        #endregion Settings Control Initialization Methods

        #region Helper Methods

        private void RemoveControls()
        {
            // Collapses the dataset and browse-path parts, leaving the path entry for the log
            // destination.
            DataPrepReadFromFileControl.SetDatasetVisibility(Visibility.Collapsed);
            DataPrepReadFromFileControl.SetBrowsePathVisibility(Visibility.Collapsed);
        }

        private void InitializeReadFileControl()
        {
            DataPrepReadFromFileControl.FilePathLocationChanged += FilePathLocationChanged;
            DataPrepReadFromFileControl.ShouldAcceptExternalItemData = true;
            DataPrepReadFromFileControl.ExternalItemData = DataflowItemDataRecordLevelLog;
            DataPrepReadFromFileControl.CommandInfo = CommandInfo;
            DataPrepReadFromFileControl.BuildReadControl();
        }

        private void SetFilePathToItemData()
        {
            // Action may be unset or a different item type, which makes the cast null.
            if (DataflowItemDataRecordLevelLog == null)
            {
                return;
            }

            DataflowItemDataRecordLevelLog.FilePath = new SharedResourceFilePath(
                DataPrepReadFromFileControl.GetCurrentFilePathFromControl());
        }

        private void SetErrorProviderAttributes(ReadFromFileCloudConnectionControlWPF fileCloudConnectionControl)
        {
            var _ = fileCloudConnectionControl.FilePathAndCloudConnector;
        }

        public bool ValidateLogDestinationPath()
        {
            return true;
        }

        bool ExtensionMatch(string extension)
        {
            if (string.IsNullOrEmpty(extension)) return false;

            // Substring(1) drops a leading dot: ".LOG" becomes "log" and matches FileType.LOG,
            // while ".txt" does not. A one-character input becomes an empty string and does not
            // match.
            var fileExtension = extension.ToLower().Substring(1);
            var fileType = FileType.LOG.ToString().ToLower();

            return fileExtension == fileType;
        }

        #endregion Helper Methods
    }
}
