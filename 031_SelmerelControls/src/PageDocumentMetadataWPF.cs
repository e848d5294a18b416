/*
 * Lets the user pick a PDF file to read for a document-metadata dataflow item. The constructor
 * configures the file picker, its FilePathChanged handler stores the picked path on the item, and
 * RefreshView copies the item's path back into the picker.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for PageDocumentMetadataWPF.xaml
/// </summary>
public partial class PageDocumentMetadataWPF : BaseDataFlowItemEditorControlWPF
{
    public PageDocumentMetadataWPF()
    {
        InitializeComponent();
        // LocalizeStrings replaces these literal texts with localized ones.
        fileTextBoxWithButton.AllowSkinning = true;
        fileTextBoxWithButton.Description = "File Location";
        fileTextBoxWithButton.DirectoryDefaultTag = "GeneralDirectory";
        fileTextBoxWithButton.FilePathLabelText = "File Path:";
        // Only PDF files are offered, opened for reading.
        fileTextBoxWithButton.FileTypes = [FileType.Pdf];
        fileTextBoxWithButton.FileUsage = FileUsage.Read;
        fileTextBoxWithButton.IsDirectory = false;
        fileTextBoxWithButton.TabIndex = 2;
        fileTextBoxWithButton.FilePathChanged += fileTextBoxWithButton_FilePathChanged;
    }

    private void fileTextBoxWithButton_FilePathChanged(object sender, EventArgs e)
    {
        ItemData.FilePath = fileTextBoxWithButton.FilePath;
    }
    /// <summary>
    /// Direct cast: an Action of another type throws here, while a null Action yields null.
    /// </summary>
    private DataflowItemDataDocumentMetadata ItemData => (DataflowItemDataDocumentMetadata)Action;

    protected override void RefreshView()
    {
        var instance=ItemData;
        // Nothing is shown while no item is attached.
        if (instance is null) return;
        fileTextBoxWithButton.FilePath = instance.FilePath;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        fileTextBoxWithButton.Description = Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_Description;
        fileTextBoxWithButton.DirectoryDefaultTag = Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_DirectoryDefaultTag;
        fileTextBoxWithButton.FilePathLabelText = Localizable.Controls.WizardPageDocumentMetadata_fileTextBoxWithButton_FilePathLabelText;
    }
}
