/*
 * Edits the source of a dataprep dataflow item through one file-picker text box that is limited to
 * reading a single Dp file. When the user changes the path, it is stored on the item as a resolved
 * shared-resource path. The item then reloads its layout, and the view is refreshed from the item.
 * RefreshView writes back into the same text box, so it sets _ModifiedByRefresh around those
 * writes. The change handler ignores events while that flag is set; otherwise each refresh would
 * store the path again and reload the layout.
 */
using System;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for DataprepSourceEditorWPF.xaml
/// </summary>
public partial class DataprepSourceEditorWPF
{
    public DataprepSourceEditorWPF()
    {
        InitializeComponent();
        
        // These four settings limit the picker to one existing file of the Dp type, opened for
        // reading; the FileUsage override below reports this same value.
        FileTextBoxDataprepFile.FileTypes = new[] { FileType.Dp };
        FileTextBoxDataprepFile.PriorityFileType = FileType.Dp;
        FileTextBoxDataprepFile.FileUsage = FileUsage.Read;
        FileTextBoxDataprepFile.IsDirectory = false;
        FileTextBoxDataprepFile.FilePathChanged += FilePathWithTextBoxReportDefinition_FilePathChanged;
    }

    public override FilePath FilePath
    {
        get { return FileTextBoxDataprepFile.FilePath; }
        set { FileTextBoxDataprepFile.FilePath = value; }
    }

    public override FileUsage FileUsage => FileTextBoxDataprepFile.FileUsage;
    
    /// <summary>
    /// Reads Action as dataprep item data; the as cast gives null for any other item type.
    /// </summary>
    private DataflowItemDataDataprep CurrentInstance => Action as DataflowItemDataDataprep;

    private void FilePathWithTextBoxReportDefinition_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        CurrentInstance.FilePathResolved = new SharedResourceFilePath(FileTextBoxDataprepFile.FilePath);
        
        LoadLayout();
    }
    
    private void LoadLayout()
    {
        // RefreshView runs only after the layout loads successfully; if the load fails, the
        // exception is shown to the user instead.
        try
        {
            CurrentInstance.LoadLayout();
            RefreshView();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        new FilePath().SetPath(CurrentInstance.FilePath, true);
        FileTextBoxDataprepFile.FilePath = CurrentInstance.FilePathResolved;
        FileTextBoxDataprepFile.FileContextProvider = DesignerContext;
        _ModifiedByRefresh = false;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        FileTextBoxDataprepFile.Description = Localizable.Controls.Dataprep_FilePath;
        FileTextBoxDataprepFile.DirectoryDefaultTag =
            Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_DirectoryDefaultTag;
        FileTextBoxDataprepFile.FilePathLabelText =
            Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_FilePathLabelText;
    }
}
