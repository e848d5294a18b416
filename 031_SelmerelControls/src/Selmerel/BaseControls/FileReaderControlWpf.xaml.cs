/*
 * Lets the user pick the file that a DataflowItemDataFileToTextConverter reads, and edit its
 * reading options through the embedded readingOptions control. RefreshView copies the converter's
 * path and ReportOptions into the child controls with _modifiedByRefresh set, so the path-changed
 * handler ignores that echo. A path the user picks is written back to the converter before the
 * options panel is updated.
 */
using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.BaseControls
{
    public partial class FileReaderControlWpf : BaseDataFlowItemFileEditorControlWPF
    {
        private bool _modifiedByRefresh;

        /// <summary>
        /// Casts the inherited Action; if Action is a different non-null type this throws
        /// InvalidCastException.
        /// </summary>
        private DataflowItemDataFileToTextConverter CurrentInstance =>
            (DataflowItemDataFileToTextConverter)Action;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                fileTextBoxWithButtonControl.FileContextProvider = value;
            }
        }

        public override Selmerel.Core.FilePath FilePath
        {
            get => fileTextBoxWithButtonControl.FilePath;
            set => fileTextBoxWithButtonControl.FilePath = value;
        }

        public override FileUsage FileUsage => FileUsage.Read;

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;

            fileTextBoxWithButtonControl.FilePath = new FilePath(CurrentInstance.FilePath, true);

            readingOptions.ShowOptions(CurrentInstance.FilePath);
            readingOptions.Options= CurrentInstance.ReportOptions;

            _modifiedByRefresh = false;
        }

        private void FileTextBoxFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
                return;

            var path = fileTextBoxWithButtonControl.FilePath.Path;
            CurrentInstance.FilePath = path;
            // Options are assigned before ShowOptions so that, for Excel files, the worksheet
            // combo can select the converter's saved ExcelWorksheet.
            readingOptions.Options= CurrentInstance.ReportOptions;
            readingOptions.ShowOptions(path);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxWithButtonControl.Description=Localizable.Controls.WizardPageFile_fileTextBoxWithButtonControl_Description;
            fileTextBoxWithButtonControl.FilePathLabelText = Localizable.Controls.WizardPageFile_fileTextBoxWithButtonControl_FilePathLabelText;
        }
    }
}
