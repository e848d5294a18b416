/*
 * Edits the source path of a file-system flow item through a single path picker inside a group
 * box. Assigning Action pushes the item's SourcePath into the picker through the virtual
 * RefreshView. The picker's FilePathChanged event writes the chosen path back into the item, so
 * the control and the item share one live object. Subclasses extend this by overriding RefreshView
 * and DesignerContext and by reusing the protected group box and picker, which exist once this
 * base constructor has run.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FileSystemActionFileActionControl : BaseUserControl
    {
        protected bool IsChangedProgrammatically;
        private IFlowItemDataFileSystem _Action;
        protected DesignerContext _DesignerContext;
        private System.ComponentModel.IContainer components;
        protected GroupBox groupBoxSource;
        protected FilePathTextBoxAndButtonWithCloudControl fileTextBoxAndButtonSource;

        /// <summary>
        /// Setting the context also hands it to the source picker, so browsing for a path uses the
        /// same context.
        /// </summary>
        public virtual DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }
            set
            {
                _DesignerContext = value;
                fileTextBoxAndButtonSource.DesignerContext = _DesignerContext;
            }
        }

        /// <summary>
        /// InitializeComponent must run before Init, because Init subscribes to and configures the
        /// picker that InitializeComponent creates.
        /// </summary>
        public FileSystemActionFileActionControl()
        {
            InitializeComponent();
            fileTextBoxAndButtonSource.DesignerContext = DesignerContext;
            Init();
        }

        public FileSystemActionFileActionControl(IFlowItemDataFileSystem action)
          : this()
        {
            Action = action;
        }

        /// <summary>
        /// Assigning null stores it without a refresh, so the picker keeps showing the previous
        /// path.
        /// </summary>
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
                    RefreshView();
            }
        }

        protected virtual void Init()
        {
            fileTextBoxAndButtonSource.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
            fileTextBoxAndButtonSource.FileTypes = FileTypes.All;
        }

        /// <summary>
        /// Writes the picker's path straight into the item, so Action must already be assigned by
        /// the time the user edits the path.
        /// </summary>
        private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
        {
            Action.SourcePath = fileTextBoxAndButtonSource.FilePath;
        }

        protected virtual void RefreshView()
        {
            fileTextBoxAndButtonSource.FilePath = Action.SourcePath;
        }

        /// <summary>
        /// Replaces the given control's path with a new FilePath that holds only the directory part
        /// of its current path.
        /// </summary>
        protected void ChangePathToDirectory(FileTextBoxAndButton filePathControl)
        {
            FilePath filePath = filePathControl.FilePath;
            FilePath filePath1 = new FilePath();
            filePath1.SetPath(FilePath.GetDirectoryName(filePath.Path, true), true);
            filePathControl.FilePath = filePath1;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxAndButtonSource.FilePathLabelText = Localizable.Controls.FileSystemActionFileActionControl_fileTextBoxAndButtonSource_FilePathLabelText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBoxSource = new GroupBox();
            fileTextBoxAndButtonSource = new FilePathTextBoxAndButtonWithCloudControl();
            groupBoxSource.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxSource
            // 
            groupBoxSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxSource.Controls.Add(fileTextBoxAndButtonSource);
            groupBoxSource.Location = new System.Drawing.Point(3, 3);
            groupBoxSource.Name = "groupBoxSource";
            groupBoxSource.Size = new System.Drawing.Size(351, 100);
            groupBoxSource.TabIndex = 0;
            groupBoxSource.TabStop = false;
            // 
            // fileTextBoxAndButtonSource
            // 
            fileTextBoxAndButtonSource.AllowSkinning = true;
            fileTextBoxAndButtonSource.ApplyControlFormatting = false;
            fileTextBoxAndButtonSource.Description = "File Location";
            fileTextBoxAndButtonSource.DesignerContext = null;
            fileTextBoxAndButtonSource.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxAndButtonSource.Dock = DockStyle.Fill;
            fileTextBoxAndButtonSource.FilePathLabelText = "File Path:";
            fileTextBoxAndButtonSource.FileUsage = default(FileUsage);
            fileTextBoxAndButtonSource.IsDirectory = false;
            fileTextBoxAndButtonSource.Location = new System.Drawing.Point(3, 16);
            fileTextBoxAndButtonSource.Name = "fileTextBoxAndButtonSource";
            fileTextBoxAndButtonSource.Size = new System.Drawing.Size(345, 81);
            fileTextBoxAndButtonSource.TabIndex = 0;
            // 
            // FileSystemActionFileActionControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxSource);
            Name = "FileSystemActionFileActionControl";
            Size = new System.Drawing.Size(357, 267);
            groupBoxSource.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
