/*
 * Builds the directory move options from the nested source-and-destination control, turning both
 * pickers into directory choosers and hiding the source label. The factory in the main control
 * also returns this control for directory copy, so changes here affect both tasks. All step data
 * stays in the nested control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionDirectoryMoveControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionDirectoryMoveControlWPF : BaseUserControlWPF
    {
        public FileSystemActionDirectoryMoveControlWPF(IFlowItemDataFileSystem action, DesignerContext context)
        {
            InitializeComponent();
            fileSystemActionInvolvingDestinationControl.fileSystemActionFileActionControlWPF.groupBoxSource.Header = Localizable.Strings.SourceDirectorydirectoryToBeMoved;
            fileSystemActionInvolvingDestinationControl.groupBoxDestination.Header = Localizable.Strings.DestinationDirectory;
            fileSystemActionInvolvingDestinationControl.fileTextBoxAndButtonDestination.IsDirectory = true;
            fileSystemActionInvolvingDestinationControl.fileSystemActionFileActionControlWPF.fileTextBoxAndButtonSource.IsDirectory = true;
            // ShowLabel false sets the label to Hidden, which keeps its space in the layout.
            fileSystemActionInvolvingDestinationControl.fileSystemActionFileActionControlWPF.ShowLabel = false;
            fileSystemActionInvolvingDestinationControl.Action = action;
            fileSystemActionInvolvingDestinationControl.DesignerContext = context;
        }
    }
}
