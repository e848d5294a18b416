/*
 * Edits which pack file a DataflowItemDataSubflow runs, through a path box with a browse button.
 * RefreshView limits the picker to pack files and loads SubflowFilePath under _ModifiedByRefresh,
 * so the resulting FilePathChanged is ignored. Later path changes by the user are wrapped into a
 * new SharedResourceFilePath and stored at once.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.TransferControls
{
    internal class SubflowEditorControl : BaseDataFlowItemEditorControl
    {
        protected WindowsControls.FileTextBoxAndButton filePathWithButtonFileLocation;
        private System.Windows.Forms.GroupBox groupBoxJobInfo;

        public SubflowEditorControl()
        {
            InitializeComponent();
            filePathWithButtonFileLocation.FilePathChanged += filePathWithButtonFileLocation_FilePathChanged;
        }

        private DataflowItemDataSubflow CurrentInstance => (DataflowItemDataSubflow)Action;
        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            // The file filter is reapplied on every refresh before the path is loaded.
            filePathWithButtonFileLocation.FileTypes = FileTypes.Pack;
            filePathWithButtonFileLocation.FilePath = CurrentInstance.SubflowFilePath;
            _ModifiedByRefresh = false;
        }

        private void filePathWithButtonFileLocation_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // A fresh wrapper is built from the box's current text on each change; nothing is kept
            // from the previous path object.
            CurrentInstance.SubflowFilePath = new SharedResourceFilePath(filePathWithButtonFileLocation.FilePath);
        }

        private void InitializeComponent()
        {
			this.groupBoxJobInfo = new System.Windows.Forms.GroupBox();
			this.filePathWithButtonFileLocation = new Selmerel.WindowsControls.FileTextBoxAndButton();
			this.groupBoxJobInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxJobInfo
			// 
			this.groupBoxJobInfo.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxJobInfo.Controls.Add(this.filePathWithButtonFileLocation);
			this.groupBoxJobInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxJobInfo.Location = new System.Drawing.Point(0, 0);
			this.groupBoxJobInfo.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxJobInfo.Name = "groupBoxJobInfo";
			this.groupBoxJobInfo.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxJobInfo.Size = new System.Drawing.Size(604, 99);
			this.groupBoxJobInfo.TabIndex = 2;
			this.groupBoxJobInfo.TabStop = false;
			this.groupBoxJobInfo.Text = "Subflow  Info";
			// 
			// filePathWithButtonFileLocation
			// 
			this.filePathWithButtonFileLocation.AllowSkinning = true;
			this.filePathWithButtonFileLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.filePathWithButtonFileLocation.ApplyControlFormatting = false;
			this.filePathWithButtonFileLocation.BackColor = System.Drawing.SystemColors.Window;
			this.filePathWithButtonFileLocation.DirectoryDefaultTag = "GeneralDirectory";
			this.filePathWithButtonFileLocation.FilePathLabelText = "Path";
			this.filePathWithButtonFileLocation.FileTypes = ((Selmerel.Core.FileTypes)(8));
			this.filePathWithButtonFileLocation.FileUsage = Selmerel.Core.FileUsage.None;
			this.filePathWithButtonFileLocation.IsDirectory = false;
			this.filePathWithButtonFileLocation.Location = new System.Drawing.Point(8, 24);
			this.filePathWithButtonFileLocation.Margin = new System.Windows.Forms.Padding(5);
			this.filePathWithButtonFileLocation.Name = "filePathWithButtonFileLocation";
			this.filePathWithButtonFileLocation.Size = new System.Drawing.Size(588, 66);
			this.filePathWithButtonFileLocation.TabIndex = 11;
			// 
			// SubflowEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Controls.Add(this.groupBoxJobInfo);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "SubflowEditorControl";
			this.Size = new System.Drawing.Size(604, 306);
			this.groupBoxJobInfo.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        /// <summary>
        /// Besides the captions, the directory default tag is also taken from localized resources,
        /// replacing the value set in InitializeComponent.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxJobInfo.Text = Localization.Localizable.Controls.SubflowEditorControl_groupBoxJobInfo_Text;
            filePathWithButtonFileLocation.DirectoryDefaultTag = Localization.Localizable.Controls.SubflowEditorControl_filePathWithButtonFileLocation_DirectoryDefaultTag;
            filePathWithButtonFileLocation.FilePathLabelText = Localization.Localizable.Controls.SubflowEditorControl_filePathWithButtonFileLocation_FilePathLabelText;
        }
    }
}
