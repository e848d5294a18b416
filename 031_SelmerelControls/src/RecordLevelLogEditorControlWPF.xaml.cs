/*
 * Edits a record-level logging item: its log level, the error count after which to stop, the log
 * file path, and whether date and time are appended to the file name. RefreshView fills the
 * controls from the item while _ModifiedByRefresh is set, and each change handler returns early
 * while that flag is on. Otherwise the handlers write the control's value straight into the item.
 * Handlers are attached on Loaded and detached on Unloaded, so edits reach the item only while the
 * control is loaded. The file picker gets its file context from DesignerContext, both when that
 * context is assigned and on each refresh.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for RecordLevelLogEditorControlWPF.xaml
    /// </summary>
    public partial class RecordLevelLogEditorControlWPF : FlowActionControlBaseWPF
    {
        /// <summary>
        /// Set only inside RefreshView. It stops the handlers from treating values loaded from the
        /// item as user edits.
        /// </summary>
        private bool _ModifiedByRefresh = false;

        public RecordLevelLogEditorControlWPF()
        {
            InitializeComponent();
            // Limits the file picker to logging file types.
            filePathTextBoxAndButtonWithCloudControl1.FileTypes = [FileType.LOGGING];

            // Pairing Loaded with Unloaded means each load adds exactly one subscription per
            // control, even if the control is unloaded and loaded again.
            Loaded += RecordLevelLogEditorControlWPF_Loaded;
            Unloaded += RecordLevelLogEditorControlWPF_Unloaded;
        }                

        private void RecordLevelLogEditorControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            this.comboBox1.SelectionChanged += comboBox1_SelectedIndexChanged;
            this.numericUpDown1.ValueChanged += this.NumericUpDown1_ValueChanged;
            this.filePathTextBoxAndButtonWithCloudControl1.FilePathChanged += this.fileTextBoxAndButton_FilePathChanged;
            this.checkBoxAutoAppend.Click += this.checkBoxAutoAppend_CheckedChanged;
        }

        private void RecordLevelLogEditorControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            this.comboBox1.SelectionChanged -= comboBox1_SelectedIndexChanged;
            this.numericUpDown1.ValueChanged -= this.NumericUpDown1_ValueChanged;
            this.filePathTextBoxAndButtonWithCloudControl1.FilePathChanged -= this.fileTextBoxAndButton_FilePathChanged;
            this.checkBoxAutoAppend.Click -= this.checkBoxAutoAppend_CheckedChanged;
        }

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                // The base setter always runs. The picker is only updated for a non-null context,
                // so assigning null leaves its previous provider in place.
                base.DesignerContext = value;

                if (value == null) return;
                filePathTextBoxAndButtonWithCloudControl1.FileContextProvider = value;
            }
        }

        /// <summary>
        /// The "as" cast yields null when Action is of another type, so the handlers and
        /// RefreshView rely on Action being a record-level log item.
        /// </summary>
        DataflowItemDataRecordLevelLog CurrentInstance => Action as DataflowItemDataRecordLevelLog;

        private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The picker's raw path is wrapped in a new SharedResourceFilePath on every change,
            // replacing the item's previous path object.
            CurrentInstance.FilePath = new SharedResourceFilePath(filePathTextBoxAndButtonWithCloudControl1.FilePath);
        }

        private void NumericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The spinner's nullable Value is unwrapped with .Value.
            CurrentInstance.StopAfterErrorCount = numericUpDown1.Value.Value;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The combo reports the selection as an object, which is cast back to LogLevelType.
            CurrentInstance.LogLevel = (LogLevelType)comboBox1.CurrentEnumValue;
        }    

        /// <summary>
        /// Subscribed to Click rather than Checked, so it reacts to user clicks and not to
        /// IsChecked being set in code.
        /// </summary>
        private void checkBoxAutoAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.AppendDateTimeToFileName = checkBoxAutoAppend.IsChecked.Value;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            _ModifiedByRefresh = true;

            // Reassigned on every refresh, so the picker follows the current DesignerContext even
            // if it was set before the picker existed.
            filePathTextBoxAndButtonWithCloudControl1.FileContextProvider = DesignerContext;

            // The enum type is set before the filter and the current value, because both refer to
            // its members. The filter limits the choices to five levels.
            comboBox1.EnumType = typeof(LogLevelType);
            comboBox1.EnumFilter = new List<object>()
            {
                LogLevelType.Statistics, LogLevelType.Warning, LogLevelType.Debug, LogLevelType.Information, LogLevelType.Error
            };

            comboBox1.CurrentEnumValue = CurrentInstance.LogLevel;
            numericUpDown1.Value = CurrentInstance.StopAfterErrorCount;

            filePathTextBoxAndButtonWithCloudControl1.FilePath = CurrentInstance.FilePath;
            checkBoxAutoAppend.IsChecked = CurrentInstance.AppendDateTimeToFileName;

            // Cleared only after every control has been loaded from the item.
            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBox.Header = Localizable.Controls.RecordLevelLogEditorControl_groupBox_Text;
            filePathTextBoxAndButtonWithCloudControl1.DirectoryDefaultTag = Localizable.Controls.RecordLevelLogEditorControl_fileTextBoxAndButton_DirectoryDefaultTag;
            filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText = Localizable.Controls.RecordLevelLogEditorControl_fileTextBoxAndButton_FilePathLabelText;
            label3.Content = Localizable.Controls.RecordLevelLogEditorControl_label3_Text;
            label2.Content = Localizable.Controls.RecordLevelLogEditorControl_label2_Text;
            label1.Content = Localizable.Controls.RecordLevelLogEditorControl_label1_Text;
            checkBoxAutoAppend.Content = Localizable.Controls.RecordLevelLogEditorControl_checkBoxAutoAppend_Text;
        }
    }
}
