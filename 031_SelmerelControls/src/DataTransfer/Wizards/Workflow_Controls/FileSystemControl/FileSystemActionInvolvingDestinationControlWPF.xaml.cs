using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// The source picker of FileSystemActionFileActionControlWPF with a destination picker and an
    /// overwrite flag below it; the copy and move panels retitle the groups.
    /// </summary>
    public partial class FileSystemActionInvolvingDestinationControlWPF : BaseUserControlWPF
    {
        public FileSystemActionInvolvingDestinationControlWPF()
        {
            InitializeComponent();
            fileTextBoxAndButtonDestination.FilePathChanged += fileTextBoxAndButtonDestination_FilePathChanged;
            // Click fires only on user clicks, so RefreshView setting IsChecked does not write back.
            checkBoxOverwriteDestination.Click += checkBoxOverwriteDestination_Click;
            fileTextBoxAndButtonDestination.FileTypes = [FileType.All];
            fileSystemActionFileActionControlWPF.fileTextBoxAndButtonSource.FileTypes = [FileType.All];
        }

        /// <summary>
        /// Passed on to both pickers; the source control keeps its own picker in step.
        /// </summary>
        public DesignerContext DesignerContext
        {
            get => fileSystemActionFileActionControlWPF.DesignerContext;
            set
            {
                fileSystemActionFileActionControlWPF.DesignerContext = value;
                fileTextBoxAndButtonDestination.FileContextProvider = value;
            }
        }

        public IFlowItemDataFileSystem Action
        {
            get => fileSystemActionFileActionControlWPF.Action;
            set
            {
                // The source control loads the source path before the destination and the flag.
                fileSystemActionFileActionControlWPF.Action = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        private void RefreshView()
        {
            fileTextBoxAndButtonDestination.FilePath = Action.DestinationPath;
            checkBoxOverwriteDestination.IsChecked = Action.OverwriteDestination;
        }

        private void fileTextBoxAndButtonDestination_FilePathChanged(object sender, EventArgs e)
        {
            Action.DestinationPath = fileTextBoxAndButtonDestination.FilePath;
        }

        private void checkBoxOverwriteDestination_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Action.OverwriteDestination = checkBoxOverwriteDestination.IsChecked.GetValueOrDefault();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDestination.Header = Localizable.Controls.FileSystemActionInvolvingDestinationControl_groupBoxDestination_Text;
            fileTextBoxAndButtonDestination.DirectoryDefaultTag = Localizable.Controls.FileSystemActionInvolvingDestinationControl_fileTextBoxAndButtonDestination_DirectoryDefaultTag;
            fileTextBoxAndButtonDestination.FilePathLabelText = Localizable.Controls.FileSystemActionInvolvingDestinationControl_fileTextBoxAndButtonDestination_FilePathLabelText;
            checkBoxOverwriteDestination.Content = Localizable.Controls.FileSystemActionInvolvingDestinationControl_checkBoxOverwriteDestination_Text;
        }
    }
}
