using System;
using System.IO;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;

/// <summary>
///     Interaction logic for FileSystemSourceEditControl.xaml
/// </summary>
public partial class FileSystemSourceEditControlWPF  
{
    #region Fields

    /// <summary>
    ///     Indicates whether refresh is underway
    /// </summary>
    bool _Refreshing;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Parameterless form for XAML; both check boxes are shown and enabled.
    /// </summary>
    public FileSystemSourceEditControlWPF()
        :
        this (true, true)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="FileSystemSourceEditControlWPF" />
    ///     class
    /// </summary>
    public FileSystemSourceEditControlWPF (bool enableLookInSubdirectories = true, bool enableIncludeDirectories = true)
    {
        InitializeComponent ();

        //Parameterized constructor for setting up visibility of controls
        textBoxFilter.TextChanged                            += textBoxFilter_TextChanged;
        filePathTextBoxAndButtonWithCloudControl1.FilePathChanged += fileTextBoxAndButtonDirectory_FilePathChanged;
        // The picker selects a folder, not a file; the item keeps it as the folder to search.
        filePathTextBoxAndButtonWithCloudControl1.IsDirectory = true;
        checkBoxLookInSubdirectories.Click                   += checkBoxLookInSubdirectories_CheckedChanged;
        checkBoxIncludeDirectories.Click                     += CheckBoxIncludeDirectories_CheckedChanged;
        checkBoxLookInSubdirectories.IsEnabled               = enableLookInSubdirectories;
        // Hidden rather than Collapsed keeps the grid row's space, so the layout does not shift
        // when a box is turned off.
        checkBoxLookInSubdirectories.Visibility              = enableLookInSubdirectories ? Visibility.Visible : Visibility.Hidden;
        checkBoxIncludeDirectories.IsEnabled                 = enableIncludeDirectories;
        // Hidden, not Collapsed, so the row keeps its height.
        checkBoxIncludeDirectories.Visibility                = enableIncludeDirectories ? Visibility.Visible : Visibility.Hidden;
    }

    #endregion Constructors

    #region Private properties

    /// <summary>
    ///     Datasource dataflow item
    /// </summary>
    private ISupportsFileSystemActions FileSystem => (ISupportsFileSystemActions)Action;

    #endregion Private properties

    #region Public properties

    public override FilePath FilePath
    {
        get => filePathTextBoxAndButtonWithCloudControl1.FilePath;
        set => filePathTextBoxAndButtonWithCloudControl1.FilePath = value;
    }

    public override FileUsage FileUsage => filePathTextBoxAndButtonWithCloudControl1.FileUsage;

    /// <summary>
    /// Read from the item rather than from textBoxFilter. Outside RefreshView, the TextChanged
    /// handler keeps the two equal.
    /// </summary>
    public string Filter => FileSystem.Filter;

    public bool IncludeSubDirectories => FileSystem.SearchInSubdirectories;

    /// <summary>
    ///     Gets the parent directory of the item being edited
    /// </summary>
    public FilePath ParentDirectory => FileSystem.FilePathResolved;

    #endregion Public properties

    #region Private methods

    /// <summary>
    ///     Handles the CheckedChanged event of the checkBoxIncludeDirectories control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void CheckBoxIncludeDirectories_CheckedChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        FileSystem.ShowDirectories = checkBoxIncludeDirectories.IsChecked.GetValueOrDefault ();
    }

    /// <summary>
    ///     Handles the CheckedChanged event of the checkBoxLookInSubdirectories control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void checkBoxLookInSubdirectories_CheckedChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        FileSystem.SearchInSubdirectories = checkBoxLookInSubdirectories.IsChecked.GetValueOrDefault ();
    }

    /// <summary>
    ///     Handles the FilePathChanged event of the fileTextBoxAndButtonDirectory control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void fileTextBoxAndButtonDirectory_FilePathChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // Unlike the PDF panels, this stores the FilePath object itself, not its UNC string.
        FileSystem.FilePathResolved = filePathTextBoxAndButtonWithCloudControl1.FilePath;
    }
    /// <summary>
    ///     Handles the TextChanged event of the textBoxFilter control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void textBoxFilter_TextChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // An empty box is stored as an empty filter.
        FileSystem.Filter = textBoxFilter.Text;
    }

    #endregion Private methods

    #region Protected methods

    /// <summary>
    ///     Refreshes the view
    /// </summary>
    protected override void RefreshView ()
    {
        // While true, every change handler returns early, so loading the controls does not write
        // back into the item.
        _Refreshing                                                = true;
        textBoxFilter.Text                                         = FileSystem.Filter;
        filePathTextBoxAndButtonWithCloudControl1.FilePath         = FileSystem.FilePathResolved;
        checkBoxLookInSubdirectories.IsChecked                     = FileSystem.SearchInSubdirectories;
        checkBoxIncludeDirectories.IsChecked                       = FileSystem.ShowDirectories;
        _Refreshing                                                = false;
        // Set after the guard is cleared, so any FilePathChanged this raises reaches the handler
        // and is written to the item.
        filePathTextBoxAndButtonWithCloudControl1.FileContextProvider = DesignerContext;
    }
    /// <summary>
    /// Returns false when no path is set. Otherwise the path text must be well formed and the
    /// folder must exist.
    /// </summary>
    public bool ValidateFilePath()
    {
        if (FilePath == null)
            return false;  
        // Because of the && short-circuit, DirectoryExists is only called on a path that passed
        // the format check.
        return Common.IsFilePathValid(FilePath.Path) && FilePath.DirectoryExists(false);
    }

    /// <summary>
    ///     Applies localization
    /// </summary>
    protected override void LocalizeStrings ()
    {
        base.LocalizeStrings ();
        groupBoxSource.Header                                      = Localizable.Controls.FileSystemSourceEditControl_groupBoxSource_Text;
        label1.Content                                             = Localizable.Controls.FileSystemSourceEditControl_label1_Text;

        filePathTextBoxAndButtonWithCloudControl1.DirectoryDefaultTag         
            = Localizable.Controls.FileSystemSourceEditControl_fileTextBoxAndButtonDirectory_DirectoryDefaultTag;

        filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText           
            = Localizable.Controls.FileSystemSourceEditControl_fileTextBoxAndButtonDirectory_FilePathLabelText;

        checkBoxLookInSubdirectories.Content                       
            = Localizable.Controls.FileSystemSourceEditControl_checkBoxLookInSubdirectories_Text;
        
        checkBoxIncludeDirectories.Content                         
            = Localizable.Controls.FileSystemSourceEditControl_checkBoxIncludeDirectories_Text;

        // Runs last so that the bulk Excel texts replace the generic ones assigned above.
        if (FileSystem is DataModelItemDataBulkExcelSource) SetStringsForBulkExcel();
    }

    private void SetStringsForBulkExcel()
    {
        checkBoxLookInSubdirectories.Content       = Localizable.Controls.FileSystemSourceEditControl_checkBoxLookForFilesInSubdirectories_Text;
        // For bulk Excel sources the picker shows no description.
        filePathTextBoxAndButtonWithCloudControl1.Description = string.Empty;
        label1.Content                             = Localizable.Controls.FileSystemSourceEditControl_FileFilter;
    }

    #endregion Protected methods
}
