/*
 * Edits a file-rename step. The nested source control picks the file, a text box supplies the new
 * name, and a checkbox carries the no-source-found error flag. The step object is held by the
 * nested control. Typed text is stored in the step's DestinationPath, and RefreshView shows only
 * its file-name part back.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionFileRenameControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionFileRenameControlWPF : BaseUserControlWPF
    {
        public FileSystemActionFileRenameControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionFileActionControlWPF.groupBoxSource.Header = Localizable.Strings.FileToBeRenamed;
            // Text changes are handled on every edit, so DestinationPath follows the box as the
            // user types.
            textBoxNewName.TextChanged += textBoxNewName_TextChanged;
            checkBoxErrorIfNoSourceFound.Click += checkBoxErrorIfNoSourceFound_CheckedChanged;
            fileSystemActionFileActionControlWPF.DesignerContext = context;
            Action = action;
        }

        public IFlowItemDataFileSystem Action
        {
            get
            {
                return fileSystemActionFileActionControlWPF.Action;
            }
            set
            {
                fileSystemActionFileActionControlWPF.Action = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        private void textBoxNewName_TextChanged(object sender, EventArgs e)
        {
            // A step created without a destination gets a fresh FilePath on the first edit, so
            // SetPath below always has an object to work on.
            if (Action.DestinationPath == null)
            {
                Action.DestinationPath = new FilePath();
            }
            Action.DestinationPath.SetPath(textBoxNewName.Text, true);
        }

        protected void RefreshView()
        {
            if (Action.DestinationPath != null)
            {
                // Only the file-name portion of the destination is shown; a missing destination
                // shows an empty box.
                textBoxNewName.Text = FilePath.GetFileName(Action.DestinationPath.Path);
            }
            else
            {
                textBoxNewName.Text = "";
            }
            checkBoxErrorIfNoSourceFound.IsChecked = Action.ErrorIfNoSourceFilesFound;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.FileSystemActionFileRenameControl_label1_Text;
            checkBoxErrorIfNoSourceFound.Content = Localizable.Controls.FileSystemActionCopyFileControl_checkBoxErrorIfNoSourceFound_Text;
        }

        private void checkBoxErrorIfNoSourceFound_CheckedChanged(object sender, System.EventArgs e)
        {
            // The handler is driven by Click, so only user clicks change the flag; an
            // indeterminate state is stored as false.
            Action.ErrorIfNoSourceFilesFound = checkBoxErrorIfNoSourceFound.IsChecked.GetValueOrDefault();
        }
    }
}
