using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// File move panel: move takes a destination directory rather than a destination file path.
    /// </summary>
    public partial class FileSystemActionMoveFileControlWPF : BaseUserControlWPF
    {
        public FileSystemActionMoveFileControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionInvolvingDestinationControl.fileSystemActionFileActionControlWPF.groupBoxSource.Header = Localizable.Strings.SourceFile1;
            fileSystemActionInvolvingDestinationControl.groupBoxDestination.Header = Localizable.Strings.DestinationDirectory;
            fileSystemActionInvolvingDestinationControl.fileTextBoxAndButtonDestination.IsDirectory = true;
            fileSystemActionInvolvingDestinationControl.DesignerContext = context;
            fileSystemActionInvolvingDestinationControl.Action = action;
        }
    }
}
