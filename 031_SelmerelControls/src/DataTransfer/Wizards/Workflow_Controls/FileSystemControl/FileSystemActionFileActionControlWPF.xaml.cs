/*
 * Base source-path editor that the task controls embed. It holds the step object, shows the step's
 * SourcePath in a file picker and writes user edits back. The parameterless constructor builds the
 * XAML and then calls the virtual Init, which hooks the picker event. The step-taking constructor
 * chains to it, so Init always runs before the first refresh. Whenever a designer context is set,
 * it is forwarded to the picker as its file context provider.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl
{
    /// <summary>
    /// Interaction logic for FileSystemActionFileActionControlWPF.xaml
    /// </summary>
    public partial class FileSystemActionFileActionControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Backing store for Action. Null is allowed and simply skips the view refresh.
        /// </summary>
        private IFlowItemDataFileSystem _Action;
        protected DesignerContext _DesignerContext;
        protected bool IsChangedProgrammatically = false;

        public bool ShowLabel
        {
            get
            {
                return label1.Visibility == Visibility.Visible;
            }
            set
            {
                // Hidden rather than Collapsed keeps the label's space in the layout, and the
                // getter reports true only for Visible.
                label1.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }

        }
        public FileSystemActionFileActionControlWPF()
        {
            InitializeComponent();
            // The context field is still null at this point; the DesignerContext setter replaces
            // the provider once a context is assigned.
            fileTextBoxAndButtonSource.FileContextProvider = DesignerContext;
            Init();
        }

        public FileSystemActionFileActionControlWPF(IFlowItemDataFileSystem action) : this()
        {
            Action = action;
        }

        public virtual DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }
            set
            {
                _DesignerContext = value;
                fileTextBoxAndButtonSource.FileContextProvider = _DesignerContext;
            }
        }
        public IFlowItemDataFileSystem Action
        {
            get
            {
                return _Action;
            }
            set
            {
                _Action = value;
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Virtual and called from the base constructor, so an override runs before the derived
        /// constructor body has executed.
        /// </summary>
        protected virtual void Init()
        {
            fileTextBoxAndButtonSource.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
            fileTextBoxAndButtonSource.FileTypes = new[] { FileType.Directory };
        }

        private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
        {
            // Each path change in the picker is written straight onto the step's SourcePath.
            Action.SourcePath = fileTextBoxAndButtonSource.FilePath;
        }

        protected virtual void RefreshView()
        {
            fileTextBoxAndButtonSource.FilePath = Action.SourcePath;
        }

        protected void ChangePathToDirectory(FileTextBoxAndButtonWPF filePathControl)
        {
            // Builds a new FilePath from the directory part of the current path and puts it back
            // in the picker, rather than editing the existing object.
            FilePath path = filePathControl.FilePath;
            FilePath dirPath = new FilePath();
            dirPath.SetPath(FilePath.GetDirectoryName(path.Path, true), true);
            filePathControl.FilePath = dirPath;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxAndButtonSource.FilePathLabelText = Localizable.Controls.FileSystemActionFileActionControl_fileTextBoxAndButtonSource_FilePathLabelText;
            fileTextBoxAndButtonSource.Description = Localizable.Controls.FileOpenOptionsControl_fileTextBoxWithButtonControl_Description;
        }
    }
}
