/*
 * Wizard page that edits the file path of a document metadata item through a file picker limited
 * to PDF and Word files. The path flows both ways: OnActionChanged copies the item's FilePath into
 * the picker, and the picker's FilePathChanged event writes each new path back to the item.
 * LocalizeStrings then replaces the designer's English label texts with localized ones.
 */
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Document Metadata Transformation Properties", ImageName = "MapPage", Tooltip = "Document Metadata  Transformation Properties")]
    public class WizardPageDocumentMetadata : WizardPageBase
    {
        protected FileTextBoxWithButtonControl fileTextBoxWithButton;

        public WizardPageDocumentMetadata()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, so events raised while the designer code
            // configures the picker do not reach this handler.
            fileTextBoxWithButton.FilePathChanged += fileTextBoxWithButton_FilePathChanged;
        }

        void fileTextBoxWithButton_FilePathChanged(object sender, EventArgs e)
        {
            (ItemData as DataflowItemDataDocumentMetadata).FilePath = fileTextBoxWithButton.FilePath;
        }


        protected override void OnActionChanged()
        {
            var action = ItemData as DataflowItemDataDocumentMetadata;
            if (action == null)
                return;

            fileTextBoxWithButton.FilePath = action.FilePath;
        }

        private void InitializeComponent()
        {
            fileTextBoxWithButton = new FileTextBoxWithButtonControl();
            SuspendLayout();
            fileTextBoxWithButton.AllowSkinning = true;
            fileTextBoxWithButton.BackColor = SystemColors.Window;
            fileTextBoxWithButton.Description = "File Location";
            fileTextBoxWithButton.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxWithButton.Dock = DockStyle.Top;
            fileTextBoxWithButton.FilePathLabelText = "File Path:";
            fileTextBoxWithButton.FileTypes = FileTypes.Pdf | FileTypes.Word;
            fileTextBoxWithButton.FileUsage = default(FileUsage);
            fileTextBoxWithButton.IsDirectory = false;
            fileTextBoxWithButton.Location = new Point(0, 0);
            fileTextBoxWithButton.Name = "fileTextBoxWithButton";
            fileTextBoxWithButton.Size = new Size(529, 68);
            fileTextBoxWithButton.TabIndex = 2;
            fileTextBoxWithButton.TabStop = false;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(fileTextBoxWithButton);
            Name = "WizardPageDocumentMetadata";
            ResumeLayout(false);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            fileTextBoxWithButton.Description = Localization.Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_Description;
            fileTextBoxWithButton.DirectoryDefaultTag = Localization.Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_DirectoryDefaultTag;
            fileTextBoxWithButton.FilePathLabelText = Localization.Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_FilePathLabelText;
        }
    }
}
