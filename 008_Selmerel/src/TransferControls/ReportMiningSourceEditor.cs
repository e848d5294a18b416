/*
 * Edits a dataflow source item that reads a report file and a report model file, through two
 * file-path pickers. RefreshView copies the item's stored paths into the pickers, and each
 * picker's FilePathChanged handler copies a user's edit back to the item. The shared
 * _ModifiedByRefresh flag stops the handlers from writing back while RefreshView itself is setting
 * the pickers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class ReportMiningSourceEditor : BaseDataFlowItemEditorControl
    {
        protected FilePathTextBoxAndButtonWithCloudControl FileTextBoxWithButtonControlReportDefinition;
        protected FilePathTextBoxAndButtonWithCloudControl FileTextBoxWithButtonControlReportLocation;

        public ReportMiningSourceEditor()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the Report filter set there and lets
            // the location picker accept every file type.
            FileTextBoxWithButtonControlReportLocation.FileTypes = FileTypes.All;
            FileTextBoxWithButtonControlReportLocation.FilePathChanged += FileTextBoxReportLocation_FilePathChanged;

            FileTextBoxWithButtonControlReportDefinition.FilePathChanged += FilePathWithTextBoxReportDefinition_FilePathChanged;
        }

        /// <summary>
        /// Null when Action is not a DataflowItemDataUd; the handlers and RefreshView use it
        /// without a check, so they expect that type.
        /// </summary>
        DataflowItemDataUd CurrentInstance => Action as DataflowItemDataUd;

        void FilePathWithTextBoxReportDefinition_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.ReportMiningDefinitionFilePath = new SharedResourceFilePath(FileTextBoxWithButtonControlReportDefinition.FilePath);
        }

        void FileTextBoxReportLocation_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The location is stored as a plain UNC path string, while the definition keeps a
            // SharedResourceFilePath object.
            CurrentInstance.FilePath = FileTextBoxWithButtonControlReportLocation.FilePath.UncPath;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            // Rebuilds a FilePath object from the stored string, because the picker takes a
            // FilePath rather than text.
            var tempFilePath = new FilePath();
            tempFilePath.SetPath(CurrentInstance.FilePath, fillClassFields: true);

            FileTextBoxWithButtonControlReportLocation.FilePath = tempFilePath;
            FileTextBoxWithButtonControlReportDefinition.FilePath = CurrentInstance.ReportMiningDefinitionFilePath;

            // Both pickers are handed the editor's current designer context on every refresh.
            FileTextBoxWithButtonControlReportDefinition.DesignerContext = DesignerContext;
            FileTextBoxWithButtonControlReportLocation.DesignerContext = DesignerContext;

            _ModifiedByRefresh = false;
        }

        void InitializeComponent()
        {
            FileTextBoxWithButtonControlReportLocation = new FilePathTextBoxAndButtonWithCloudControl();
            FileTextBoxWithButtonControlReportDefinition = new FilePathTextBoxAndButtonWithCloudControl();
            SuspendLayout();
            //
            // FileTextBoxWithButtonControlReportLocation
            //
            FileTextBoxWithButtonControlReportLocation.AllowSkinning = true;
            FileTextBoxWithButtonControlReportLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FileTextBoxWithButtonControlReportLocation.ApplyControlFormatting = false;
            FileTextBoxWithButtonControlReportLocation.BackColor = SystemColors.Window;
            FileTextBoxWithButtonControlReportLocation.Description = "Report Location";
            FileTextBoxWithButtonControlReportLocation.DirectoryDefaultTag = "GeneralDirectory";
            FileTextBoxWithButtonControlReportLocation.FilePathLabelText = "File Path:";
            FileTextBoxWithButtonControlReportLocation.FileTypes = FileTypes.Report;
            FileTextBoxWithButtonControlReportLocation.FileUsage = FileUsage.Read;
            FileTextBoxWithButtonControlReportLocation.IsDirectory = false;
            FileTextBoxWithButtonControlReportLocation.Location = new Point(1, -1);
            FileTextBoxWithButtonControlReportLocation.Name = "FileTextBoxWithButtonControlReportLocation";
            FileTextBoxWithButtonControlReportLocation.Size = new Size(687, 68);
            FileTextBoxWithButtonControlReportLocation.TabIndex = 8;
            //
            // FileTextBoxWithButtonControlReportDefinition
            //
            FileTextBoxWithButtonControlReportDefinition.AllowSkinning = true;
            FileTextBoxWithButtonControlReportDefinition.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FileTextBoxWithButtonControlReportDefinition.ApplyControlFormatting = false;
            FileTextBoxWithButtonControlReportDefinition.BackColor = SystemColors.Window;
            FileTextBoxWithButtonControlReportDefinition.Description = "Report Model Location";
            FileTextBoxWithButtonControlReportDefinition.DirectoryDefaultTag = "GeneralDirectory";
            FileTextBoxWithButtonControlReportDefinition.FilePathLabelText = "File Path:";
            FileTextBoxWithButtonControlReportDefinition.FileTypes = FileTypes.ReportModel;
            FileTextBoxWithButtonControlReportDefinition.FileUsage = FileUsage.Read;
            FileTextBoxWithButtonControlReportDefinition.IsDirectory = false;
            FileTextBoxWithButtonControlReportDefinition.Location = new Point(1, 73);
            FileTextBoxWithButtonControlReportDefinition.Name = "FileTextBoxWithButtonControlReportDefinition";
            FileTextBoxWithButtonControlReportDefinition.Size = new Size(687, 68);
            FileTextBoxWithButtonControlReportDefinition.TabIndex = 9;
            //
            // ReportMiningSourceEditor
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(FileTextBoxWithButtonControlReportDefinition);
            Controls.Add(FileTextBoxWithButtonControlReportLocation);
            Name = "ReportMiningSourceEditor";
            Size = new Size(691, 431);
            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the designer's literal captions with localized text after the base class
        /// localizes its own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            FileTextBoxWithButtonControlReportLocation.Description = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_Description;
            FileTextBoxWithButtonControlReportLocation.DirectoryDefaultTag = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_DirectoryDefaultTag;
            FileTextBoxWithButtonControlReportLocation.FilePathLabelText = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_FilePathLabelText;
            FileTextBoxWithButtonControlReportDefinition.Description = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_Description;
            FileTextBoxWithButtonControlReportDefinition.DirectoryDefaultTag = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_DirectoryDefaultTag;
            FileTextBoxWithButtonControlReportDefinition.FilePathLabelText = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_FilePathLabelText;
        }
    }
}
