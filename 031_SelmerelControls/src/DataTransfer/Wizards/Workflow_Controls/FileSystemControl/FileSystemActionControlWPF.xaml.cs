/*
 * Hosts the editor for one file-system workflow step: a combo box picks the task kind, and a panel
 * below it shows a task-specific options control. The constructor binds the combo to the
 * FileTaskType enum. When the user picks a kind, it is written into the step data and RefreshView
 * runs, which re-syncs the combo and rebuilds the panel. Each options control is built around the
 * same step object and designer context, so edits made in it land on that step directly.
 */
using System.Windows;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionControlWPF : FlowActionControlBaseWPF
    {
        public FileSystemActionControlWPF()
        {
            InitializeComponent();
            comboBoxActionType.EnumType = typeof(FileTaskType);
            comboBoxActionType.SelectionChanged += comboBoxActionType_SelectedIndexChanged;
        }

        /// <summary>
        /// Casts the base action, so reads give null when the assigned action does not implement
        /// IFlowItemDataFileSystem.
        /// </summary>
        public IFlowItemDataFileSystem Action
        {
            get
            {
                return base.Action as IFlowItemDataFileSystem;
            }
            set
            {
                base.Action = value;

            }
        }

        /// <summary>
        /// Set only while RefreshView pushes the value into the combo, so the selection event this
        /// raises is ignored instead of writing back and calling RefreshView again.
        /// </summary>
        private bool _IsChangingProgramatically = false;

        private void comboBoxActionType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_IsChangingProgramatically)
                return;

            Action.FileTaskType = (FileTaskType)comboBoxActionType.CurrentEnumValue;

            RefreshView();
        }

        protected override void RefreshView()
        {
            try
            {
                _IsChangingProgramatically = true;
                comboBoxActionType.CurrentEnumValue = Action.FileTaskType;

                SetOptionsControl();
            }
            finally
            {
                // Reset in finally so that a failure while building the options control does not
                // leave later user selections ignored.
                _IsChangingProgramatically = false;
            }

        }

        private void SetOptionsControl()
        {
            // The panel holds a single options control, so clearing first drops the control for
            // the previous task kind before the new one is added.
            panelActionContainer.Children.Clear();
            panelActionContainer.Children.Add(GetOptionsControls(Action.FileTaskType));
        }

        private BaseUserControlWPF GetOptionsControls(FileTaskType fileTaskType)
        {
            switch (fileTaskType)
            {
                case FileTaskType.FileCopy:
                    return new FileSystemActionCopyFileControlWPF(Action, DesignerContext);

                case FileTaskType.FileDelete:
                    return new FileSystemActionDeleteFileControlWPF(Action, DesignerContext);

                case FileTaskType.FileMove:
                    return new FileSystemActionMoveFileControlWPF(Action, DesignerContext);

                case FileTaskType.FileRename:
                    return new FileSystemActionFileRenameControlWPF(Action, DesignerContext);

                case FileTaskType.DirectoryDelete:
                    return new FileSystemActionDirectoryDeleteControlWPF(Action, DesignerContext);

                case FileTaskType.DirectoryMove:
                    return new FileSystemActionDirectoryMoveControlWPF(Action, DesignerContext);

                // CopyDirectory shares the directory move control, which shows a source
                // directory and a destination.
                case FileTaskType.CopyDirectory:
                    return new FileSystemActionDirectoryMoveControlWPF(Action, DesignerContext);

                default:
                    return null;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Content = Localizable.Controls.FileSystemActionControl_label1_Text;
        }
    }
}
