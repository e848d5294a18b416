/*
 * Edits a file-copy step. The source file and destination directory come from a nested
 * source-and-destination control, while this control owns only the flag for failing when no source
 * files match. The step object lives in the nested control, and this control reads and writes the
 * flag on that object.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionCopyFileControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionCopyFileControlWPF : BaseUserControlWPF
    {
        public FileSystemActionCopyFileControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionInvolvingDestinationControlWPF.fileSystemActionFileActionControlWPF.groupBoxSource.Header = Localizable.Strings.SourceFile1;
            fileSystemActionInvolvingDestinationControlWPF.groupBoxDestination.Header = Localizable.Strings.DestinationDirectory;

            // The destination picker selects a directory, which matches the header text set above.
            fileSystemActionInvolvingDestinationControlWPF.fileTextBoxAndButtonDestination.IsDirectory = true;
            fileSystemActionInvolvingDestinationControlWPF.DesignerContext = context;
            // Click fires only on user interaction, so setting IsChecked in RefreshView does not
            // write the flag back to the step.
            checkBoxErrorIfNoSourceFound.Click += checkBoxErrorIfNoSourceFound_CheckedChanged;
            Action = action;
        }

        public IFlowItemDataFileSystem Action
        {
            get
            {
                return fileSystemActionInvolvingDestinationControlWPF.Action;
            }
            set
            {
                // Assigned to the nested control first so that RefreshView reads the same object.
                // A null action is stored there but leaves the checkbox as it was.
                fileSystemActionInvolvingDestinationControlWPF.Action = value;
                if (value != null)
                {
                    RefreshView();
                }

            }
        }

        protected void RefreshView()
        {
            checkBoxErrorIfNoSourceFound.IsChecked = Action.ErrorIfNoSourceFilesFound;
        }

        private void checkBoxErrorIfNoSourceFound_CheckedChanged(object sender, System.EventArgs e)
        {
            // An indeterminate (null) check state is stored as false.
            Action.ErrorIfNoSourceFilesFound = checkBoxErrorIfNoSourceFound.IsChecked.GetValueOrDefault();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxErrorIfNoSourceFound.Content = Localizable.Controls.FileSystemActionCopyFileControl_checkBoxErrorIfNoSourceFound_Text;
        }
    }
}
