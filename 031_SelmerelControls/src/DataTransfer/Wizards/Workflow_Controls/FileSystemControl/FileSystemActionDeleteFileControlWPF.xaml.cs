/*
 * Edits a file-delete step. The nested source control picks the file to remove and keeps the step
 * object, and this control maps the no-source-found error flag between that step and a checkbox.
 * The wiring matches the copy control, without a destination.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionDeleteFileControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionDeleteFileControlWPF : BaseUserControlWPF
    {
        public FileSystemActionDeleteFileControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionFileActionControl.groupBoxSource.Header = Localizable.Strings.FileToDelete;
            fileSystemActionFileActionControl.DesignerContext = context;
            // Subscribed to Click rather than to check-state changes, so the programmatic update
            // in RefreshView is not echoed back into the step.
            checkBoxErrorIfNoSourceFound.Click += checkBoxErrorIfNoSourceFound_CheckedChanged;
            Action = action;
        }

        public IFlowItemDataFileSystem Action
        {
            get
            {
                return fileSystemActionFileActionControl.Action;
            }
            set
            {
                // The step is held by the nested control. A null value is passed on to it but
                // skips the refresh.
                fileSystemActionFileActionControl.Action = value;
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
            // GetValueOrDefault turns an indeterminate checkbox state into false.
            Action.ErrorIfNoSourceFilesFound = checkBoxErrorIfNoSourceFound.IsChecked.GetValueOrDefault();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxErrorIfNoSourceFound.Content = Localizable.Controls.FileSystemActionCopyFileControl_checkBoxErrorIfNoSourceFound_Text;
        }
    }
}
