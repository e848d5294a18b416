/*
 * Edits the delimited-file writer options of the dataflow destination held in `Action`, for an ATL
 * write-to-delimited command, through an embedded file control, an append check box and field and
 * record delimiter combo boxes. The constructor hides the dataset and browse-path parts of the
 * embedded control, wires the handlers and sets the delimited file types. RefreshView then binds
 * the destination to the embedded control, fills a default path and copies the stored options into
 * the controls. It holds `_ChangingProgrammatically` true meanwhile, so the handlers do not write
 * those values straight back. After that, user edits flow through the handlers into
 * `DelimitedItemDataWriterOptions`, and path changes reported by the embedded control are copied
 * onto the destination's `FilePath`.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF
{
    /// <summary>
    /// It should be used only for ATL Commands flows. This should not be used anywhere else within the application.
    /// </summary>
    public partial class WriteDelimitedSettingsControlWPF
    {
        /// <summary>
        /// Raised after every user selection in the field delimiter combo box, even when the stored
        /// delimiter was left unchanged because it differed only in case.
        /// </summary>
        public EventHandler<EventArgs> OnFieldDelimiterChange;
        /// <summary>
        /// Raised after every user selection in the record delimiter combo box, whether or not the
        /// stored value changed.
        /// </summary>
        public EventHandler<EventArgs> OnRecordDelimiterChange;
        public AtlCommandInfo CommandInfo { get; set; } = AtlCommandInfo.Null;
        /// <summary>
        /// True only while RefreshView fills the controls; the change handlers return early while
        /// it is set, so values loaded from the options are not written back as user edits.
        /// </summary>
        private bool _ChangingProgrammatically;
        public FilePath FilePath
        {
            // When no resolved path exists, a fresh empty `FilePath` is returned but not stored in
            // the options.
            get => DelimitedItemDataWriterOptions.FilePathResolved ?? new FilePath(string.Empty, true);
            set => DelimitedItemDataWriterOptions.FilePathResolved = value;
        }

        public string RecordDelimiter
        {
            get => DelimitedItemDataWriterOptions.RecordDelimiter ?? string.Empty;
            set => DelimitedItemDataWriterOptions.RecordDelimiter = value;
        }

        public string FieldDelimiter
        {
            get => DelimitedItemDataWriterOptions.FieldDelimiter ?? string.Empty;
            set => DelimitedItemDataWriterOptions.FieldDelimiter = value;
        }

        public DataflowItemDataDestinationDelimited DataflowItemDataDestinationDelimited => Action as DataflowItemDataDestinationDelimited;

        /// <summary>
        /// Resolves to the destination layout's writer options. If there is no delimited
        /// destination, or its options are not delimited ones, a new unattached
        /// `DelimitedWriterOptions` is built on each access.
        /// </summary>
        public DelimitedWriterOptions DelimitedItemDataWriterOptions => ((
                DataflowItemDataWithLayout)DataflowItemDataDestinationDelimited)?.Layout.WriterOptions as DelimitedWriterOptions ??
                new DelimitedWriterOptions();

        /// <summary>
        /// Evaluates to the text "ExportDirectoryTag", which is the key passed to
        /// `DefaultManager.GetDefault`.
        /// </summary>
        private string ExportDirectoryTag => nameof(ExportDirectoryTag);

        public WriteDelimitedSettingsControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            RemoveControls();
            this.LocalizeStrings();
            SetEventsToControls();
            SetFileTextBoxProperties();
            SetPictureBoxImage();
        }

        private void SetEventsToControls()
        {
            AppendToFileCheckBox.Click += AppendToFileCheckBox_CheckedChanged;
            FieldDelimitersComboBox.SelectionChanged += FieldDelimitersComboBox_TextChanged;
            RecordDelimitersComboBox.SelectionChanged += RecordDelimitersComboBox_TextChanged;
            Loaded += ChangeCurrentSelectedControl;
            DataPrepReadFromFileControl.CurrentFilePathChanged += CurrentFilePathChanged;
        }

        /// <summary>
        /// The path is always copied to the destination, but validation is skipped when the
        /// embedded control reports that the change came from its own refresh.
        /// </summary>
        private void CurrentFilePathChanged(object sender, EventArgs e)
        {
            SetFilePathToItemData();

            if (DataPrepReadFromFileControl.ModifiedByRefresh)
            {
                return;
            }

            ValidateDelimitedDestinationPath();
        }

        private void AppendToFileCheckBox_CheckedChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // A null (indeterminate) check state is stored as false.
            DelimitedItemDataWriterOptions.Append = AppendToFileCheckBox.IsChecked ?? default;
        }

        /// <summary>
        /// Options are copied into the controls only after the embedded file control has been bound
        /// to the destination and rebuilt; the flag covers the whole sequence.
        /// </summary>
        protected override void RefreshView()
        {
            _ChangingProgrammatically = true;
            InitializeReadFileControl();
            SetDelimitedWriterOptions();
            SetFileTextBoxProperties();
            _ChangingProgrammatically = false;
        }

        private void ChangeCurrentSelectedControl(object sender, RoutedEventArgs routedEventArgs)
        {
            DataPrepReadFromFileControl.ReadGroupBox.Focus();
        }

        private void FieldDelimitersComboBox_TextChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // A `ComboControlItem` supplies its `Name`, a plain string item is used as is, and no
            // selection or any other item type falls back to the typed text.
            string newFieldDelimiter = FieldDelimitersComboBox.SelectedItem switch
            {
                ComboControlItem comboItem => comboItem.Name,
                string value => value,
                _ => FieldDelimitersComboBox.Text
            };

            // The comparison ignores case, so changing "TAB" to "tab" leaves the stored delimiter
            // as it was.
            if (AreTheTwoStringsDifferent(FieldDelimiter, newFieldDelimiter))
            {
                FieldDelimiter = newFieldDelimiter;
            }

            OnFieldDelimiterChange?.Invoke(this, EventArgs.Empty);
        }

        private void RecordDelimitersComboBox_TextChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // A selected item is cast to string, so any non-string item throws
            // InvalidCastException; with no selection the typed text is used.
            var newRecordDelimiter = RecordDelimitersComboBox.SelectedItem == null ? RecordDelimitersComboBox.Text : (string) RecordDelimitersComboBox.SelectedItem;

            if (AreTheTwoStringsDifferent(RecordDelimiter, newRecordDelimiter))
            {
                RecordDelimiter = newRecordDelimiter;
            }

            OnRecordDelimiterChange?.Invoke(this, EventArgs.Empty);
        }
        private void FilePathLocationChanged(object sender, EventArgs e)
        {
            SetFilePathToItemData();
        }

        private void SetPictureBoxImage()
        {
            FieldDelimiterInfoIcon.SetToolTipText("(Select an item from the list or enter a field delimiter)");
            FieldDelimiterInfoIcon.ShowIcon();
        }

        private void SetFileTextBoxProperties()
        {
            var filteredFileType = FileTypeGroups.GetGroup(FileTypeGroupType.DelimitedFiles);
            var fileTypes = filteredFileType.FileTypeList;
            DataPrepReadFromFileControl.FileTypes = fileTypes;
            DataPrepReadFromFileControl.PriorityFileType = FileType.Delimited;
            DataPrepReadFromFileControl.FileUsage = FileUsage.Read;
        }

        private void SetDelimitedWriterOptions()
        {
            UpdateUncPathForWriter();
            SetControlPropertiesViaWriter();
        }

        private void UpdateUncPathForWriter()
        {
            var writerOptions = DelimitedItemDataWriterOptions;
            // Unlike the `FilePath` getter, `??=` stores the new empty `FilePath` in the options,
            // so the default path set below is kept.
            var filePath = writerOptions.FilePathResolved ??= new FilePath(string.Empty, true);

            // Only an empty UNC path is replaced; an existing path is left untouched.
            if (string.IsNullOrEmpty(filePath.UncPath))
            {
                filePath.SetPath(GetDefaultDestinationFileName(), true);
            }
        }

        private void SetControlPropertiesViaWriter()
        {
            var fieldDelimiter = DelimitedItemDataWriterOptions.FieldDelimiter;
            var recordDelimiter = DelimitedItemDataWriterOptions.RecordDelimiter;
            var appendToFile = DelimitedItemDataWriterOptions.Append;

            AppendToFileCheckBox.IsChecked = appendToFile;
            // The no-delimiter choice is enabled before the value is assigned, so an empty record
            // delimiter can be shown.
            RecordDelimitersComboBox.HasNoDelimiterOption = true;
            RecordDelimitersComboBox.Delimiter = GetRecordDelimiter(recordDelimiter);
            FieldDelimitersComboBox.Delimiter = fieldDelimiter;
        }

        private string GetDefaultDestinationFileName()
        {
            var defaultExportDirectory = DefaultManager.GetDefault(ExportDirectoryTag);

            // An export directory default of "D:\Out" becomes "D:\Out\"; with no default the path
            // falls back to the drive root.
            return string.IsNullOrEmpty(defaultExportDirectory) ? @"C:\" : defaultExportDirectory + @"\";
        }

        /// <summary>
        /// The layout stores an empty record delimiter as the two-character text of two double
        /// quotes; that value is mapped to an empty string for the combo box, and every other value
        /// passes through unchanged.
        /// </summary>
        private string GetRecordDelimiter(string layoutRecordDelimiter)
        {
            const string emptyDelimiterConstant = "\"\"";

            if (layoutRecordDelimiter == emptyDelimiterConstant)
            {
                return string.Empty;
            }

            return layoutRecordDelimiter;
        }

        /// <summary>
        /// The embedded read control expects a read command, so the write command's `FileInfo` is
        /// wrapped in an `AtlReadFromFile`. Without a write-to-delimited command, a placeholder
        /// with an empty identifier expression is used instead. Dataset, named datasets and
        /// variables are carried over from `CommandInfo` in both cases.
        /// </summary>
        private AtlCommandInfo BuildCommandInfoFromAtlReadFromFile()
        {
            if (CommandInfo.Command is AtlWriteToDelimited writeAtlCommandInfoFile)
            {
                var fileInfo = writeAtlCommandInfoFile.FileInfo;
                return new AtlCommandInfo(new AtlReadFromFile(fileInfo), CommandInfo.Dataset, CommandInfo.NamedDatasets, CommandInfo.Variables);
            }

            var readAtlFileInfo = new AtlReadFromFile(new AtlDelimitedFileInfo(new AtlExpression(new AeIdentifier(string.Empty))));
            return new AtlCommandInfo(readAtlFileInfo, CommandInfo.Dataset, CommandInfo.NamedDatasets, CommandInfo.Variables);
        }

        private void RemoveControls()
        {
            DataPrepReadFromFileControl.SetDatasetVisibility(Visibility.Collapsed);
            DataPrepReadFromFileControl.SetBrowsePathVisibility(Visibility.Collapsed);
        }

        public void SetCloudControl(DesignerContext context)
        {
            DataPrepReadFromFileControl.DesignerContext = context;
        }

        /// <summary>
        /// Hands the destination item data to the embedded control as external data and rebuilds it
        /// with the derived read command, so the control shows and edits the destination's file.
        /// </summary>
        private void InitializeReadFileControl()
        {
            DataPrepReadFromFileControl.FilePathLocationChanged += FilePathLocationChanged;
            DataPrepReadFromFileControl.ShouldAcceptExternalItemData = true;
            DataPrepReadFromFileControl.ExternalItemData = DataflowItemDataDestinationDelimited;
            DataPrepReadFromFileControl.CommandInfo = BuildCommandInfoFromAtlReadFromFile();
            DataPrepReadFromFileControl.BuildReadControl();
        }

        private void SetFilePathToItemData()
        {
            // Without a delimited destination there is nothing to receive the path.
            if (DataflowItemDataDestinationDelimited == null)
            {
                return;
            }

            DataflowItemDataDestinationDelimited.FilePath = DataPrepReadFromFileControl.GetCurrentFilePathFromControl();
        }
  
        private static bool AreTheTwoStringsDifferent(string strA, string strB)
        {
            // Ordinal comparison that ignores case; two nulls count as equal.
            return string.Compare(strA, strB, StringComparison.OrdinalIgnoreCase) != 0;
        }
        
        public bool ValidateDelimitedDestinationPath()
        {
            return true;
        }

        private void SetDelimiters()
        {
            FieldDelimiter = FieldDelimitersComboBox.Text;
            RecordDelimiter = RecordDelimitersComboBox.Text;
        }

        private bool ExtensionMatch(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            var extensionWithoutDot = extension.ToLower().Substring(1);
            var txtExtension = FileType.Delimited.ToString().ToLower();
            var datExtension = FileType.Dat.ToString().ToLower();

            return extensionWithoutDot == txtExtension || extensionWithoutDot == datExtension;
        }
    }
}
