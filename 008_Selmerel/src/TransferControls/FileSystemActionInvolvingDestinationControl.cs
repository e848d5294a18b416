/*
 * Adds a destination path picker and an overwrite check box beneath the inherited source picker,
 * for file-system items that have both a source and a destination. Each edit in either control is
 * written directly into the item's DestinationPath or OverwriteDestination. RefreshView reads both
 * values back after the base class has shown the source. The DesignerContext override keeps both
 * pickers on the same context.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class FileSystemActionInvolvingDestinationControl : FileSystemActionFileActionControl
    {
        private System.ComponentModel.IContainer components;
        protected GroupBox groupBoxDestination;
        private CheckBox checkBoxOverwriteDestination;
        private Panel panel1;
        protected FilePathTextBoxAndButtonWithCloudControl fileTextBoxAndButtonDestination;

        public override DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }
            set
            {

                _DesignerContext = value;
                fileTextBoxAndButtonSource.DesignerContext = _DesignerContext;
                fileTextBoxAndButtonDestination.DesignerContext = _DesignerContext;
            }
        }

        /// <summary>
        /// Runs after the base constructor, so the inherited source picker already exists and
        /// already has its FilePathChanged handler from the base Init.
        /// </summary>
        public FileSystemActionInvolvingDestinationControl()
        {
            InitializeComponent();
            fileTextBoxAndButtonDestination.FilePathChanged += fileTextBoxAndButtonDestination_FilePathChanged;
            checkBoxOverwriteDestination.CheckedChanged += checkBoxOverwriteDestination_CheckedChanged;
            fileTextBoxAndButtonDestination.FileTypes = FileTypes.All;
            fileTextBoxAndButtonSource.FileTypes = FileTypes.All;
        }

        private void fileTextBoxAndButtonDestination_FilePathChanged(object sender, EventArgs e)
        {
            Action.DestinationPath = fileTextBoxAndButtonDestination.FilePath;
        }

        /// <summary>
        /// Calls the base first, so the source is shown before the destination and the overwrite
        /// flag.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            fileTextBoxAndButtonDestination.FilePath = Action.DestinationPath;
            checkBoxOverwriteDestination.Checked = Action.OverwriteDestination;
        }

        private void checkBoxOverwriteDestination_CheckedChanged(object sender, EventArgs e)
        {
            Action.OverwriteDestination = checkBoxOverwriteDestination.Checked;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxDestination.Text = Localizable.Controls.FileSystemActionInvolvingDestinationControl_groupBoxDestination_Text;
            fileTextBoxAndButtonDestination.DirectoryDefaultTag = Localizable.Controls.FileSystemActionInvolvingDestinationControl_fileTextBoxAndButtonDestination_DirectoryDefaultTag;
            fileTextBoxAndButtonDestination.FilePathLabelText = Localizable.Controls.FileSystemActionInvolvingDestinationControl_fileTextBoxAndButtonDestination_FilePathLabelText;
            checkBoxOverwriteDestination.Text = Localizable.Controls.FileSystemActionInvolvingDestinationControl_checkBoxOverwriteDestination_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adjusts the inherited source group and picker rather than creating them. Each
        /// SetChildIndex call moves a control to the front. The result is the destination group
        /// frontmost, the source group next, and the filled panel holding the check box behind
        /// both.
        /// </summary>
        private void InitializeComponent()
        {
            groupBoxDestination = new GroupBox();
            fileTextBoxAndButtonDestination = new FilePathTextBoxAndButtonWithCloudControl();
            checkBoxOverwriteDestination = new CheckBox();
            panel1 = new Panel();
            groupBoxSource.SuspendLayout();
            groupBoxDestination.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxSource
            // 
            groupBoxSource.Margin = new Padding(5);
            groupBoxSource.Padding = new Padding(5);
            groupBoxSource.Size = new System.Drawing.Size(715, 104);
            // 
            // fileTextBoxAndButtonSource
            // 
            fileTextBoxAndButtonSource.Location = new System.Drawing.Point(5, 20);
            fileTextBoxAndButtonSource.Margin = new Padding(9, 7, 9, 7);
            fileTextBoxAndButtonSource.Size = new System.Drawing.Size(705, 79);
            // 
            // groupBoxDestination
            // 
            groupBoxDestination.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxDestination.Controls.Add(fileTextBoxAndButtonDestination);
            groupBoxDestination.Location = new System.Drawing.Point(5, 102);
            groupBoxDestination.Margin = new Padding(4);
            groupBoxDestination.Name = "groupBoxDestination";
            groupBoxDestination.Padding = new Padding(4);
            groupBoxDestination.Size = new System.Drawing.Size(713, 105);
            groupBoxDestination.TabIndex = 1;
            groupBoxDestination.TabStop = false;
            groupBoxDestination.Text = "Destination File or Directory";
            // 
            // fileTextBoxAndButtonDestination
            // 
            fileTextBoxAndButtonDestination.AllowSkinning = true;
            fileTextBoxAndButtonDestination.ApplyControlFormatting = false;
            fileTextBoxAndButtonDestination.Description = "File Location";
            fileTextBoxAndButtonDestination.DesignerContext = null;
            fileTextBoxAndButtonDestination.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxAndButtonDestination.Dock = DockStyle.Fill;
            fileTextBoxAndButtonDestination.FilePathLabelText = "File Path:";
            fileTextBoxAndButtonDestination.FileUsage = default(FileUsage);
            fileTextBoxAndButtonDestination.IsDirectory = false;
            fileTextBoxAndButtonDestination.Location = new System.Drawing.Point(4, 19);
            fileTextBoxAndButtonDestination.Margin = new Padding(7, 6, 7, 6);
            fileTextBoxAndButtonDestination.Name = "fileTextBoxAndButtonDestination";
            fileTextBoxAndButtonDestination.Size = new System.Drawing.Size(705, 82);
            fileTextBoxAndButtonDestination.TabIndex = 0;
            // 
            // checkBoxOverwriteDestination
            // 
            checkBoxOverwriteDestination.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            checkBoxOverwriteDestination.AutoEllipsis = true;
            checkBoxOverwriteDestination.Location = new System.Drawing.Point(13, 236);
            checkBoxOverwriteDestination.Margin = new Padding(4);
            checkBoxOverwriteDestination.Name = "checkBoxOverwriteDestination";
            checkBoxOverwriteDestination.Size = new System.Drawing.Size(383, 21);
            checkBoxOverwriteDestination.TabIndex = 2;
            checkBoxOverwriteDestination.Text = "Overwrite Destination";
            checkBoxOverwriteDestination.UseVisualStyleBackColor = true;
            checkBoxOverwriteDestination.CheckedChanged += checkBoxOverwriteDestination_CheckedChanged;
            // 
            // panel1
            // 
            panel1.Controls.Add(checkBoxOverwriteDestination);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new Padding(4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(723, 356);
            panel1.TabIndex = 3;
            // 
            // FileSystemActionInvolvingDestinationControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxDestination);
            Controls.Add(panel1);
            Margin = new Padding(5);
            Name = "FileSystemActionInvolvingDestinationControl";
            Size = new System.Drawing.Size(723, 356);
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(groupBoxSource, 0);
            Controls.SetChildIndex(groupBoxDestination, 0);
            groupBoxSource.ResumeLayout(false);
            groupBoxDestination.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
