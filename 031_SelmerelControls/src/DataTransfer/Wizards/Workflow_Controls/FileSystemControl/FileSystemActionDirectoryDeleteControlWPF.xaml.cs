/*
 * Shows the directory-delete options by reusing the single-path source control. It switches that
 * control's picker to directories, hides its label, and hands it the step and designer context; no
 * state of its own is kept.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionDirectoryDeleteControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionDirectoryDeleteControlWPF : BaseUserControlWPF
    {
        public FileSystemActionDirectoryDeleteControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionFileActionControlWPF.groupBoxSource.Header = Localizable.Strings.DirectoryToDelete;
            // Directory mode makes the source picker select folders rather than files.
            fileSystemActionFileActionControlWPF.fileTextBoxAndButtonSource.IsDirectory = true;
            fileSystemActionFileActionControlWPF.ShowLabel = false;
            fileSystemActionFileActionControlWPF.Action = action;
            fileSystemActionFileActionControlWPF.DesignerContext = context;
            
        }
    }
}
