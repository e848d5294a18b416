using System;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;

/// <summary>
///     Interaction logic for ReportMiningSourceEditorWPF.xaml
/// </summary>
public partial class ReportMiningSourceEditorWPF 
{
    #region Properties

    /// <summary>
    /// The file exposed to the base class is the report definition, not the report location.
    /// </summary>
    public override FilePath FilePath
    {
        get => FileTextBoxWithButtonControlReportDefinition.FilePath;
        set => FileTextBoxWithButtonControlReportDefinition.FilePath = value;
    }

    public override FileUsage FileUsage => FileTextBoxWithButtonControlReportDefinition.FileUsage;

    /// <summary>
    ///     Controlled by this editor
    /// </summary>
    private DataflowItemDataUd CurrentInstance => (DataflowItemDataUd)Action;
    #endregion Properties

    #region Eventhandlers

    /// <summary>
    ///     Handles the FilePathChanged event of the FilePathWithTextBoxReportDefinition control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void FilePathWithTextBoxReportDefinition_FilePathChanged (object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // Wrapped as a SharedResourceFilePath before it is stored on the item.
        CurrentInstance.ReportMiningDefinitionFilePath =
            new SharedResourceFilePath (FileTextBoxWithButtonControlReportDefinition.FilePath);

        // The layout is reloaded whenever the definition changes. As in RefreshView, null is
        // passed when there is no designer context.
        CurrentInstance.LoadLayout (this.DesignerContext?.DocumentContext);
    }

    /// <summary>
    ///     Handles the FilePathChanged event of the FileTextBoxReportLocation control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void FileTextBoxReportLocation_FilePathChanged (object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // The report location is stored as its UNC string.
        CurrentInstance.FilePath = FileTextBoxWithButtonControlReportLocation.FilePath.UncPath;
    }
    #endregion Eventhandlers

    #region Public Methods

    /// <summary>
    ///     Refreshes the view from the model
    /// </summary>
    protected override void RefreshView ()
    {
        _ModifiedByRefresh = true;

        // The location is built with SetPath from the stored string.
        var filePath = new FilePath();
        filePath.SetPath (CurrentInstance.FilePath, true);
        FileTextBoxWithButtonControlReportLocation.FilePath = filePath;
            
        FileTextBoxWithButtonControlReportDefinition.FilePath = CurrentInstance.ReportMiningDefinitionFilePath;
        // LoadLayout runs under the refresh guard, so any path events it causes do not write back
        // into the item.
        CurrentInstance.LoadLayout (this.DesignerContext?.DocumentContext);
        this.FileTextBoxWithButtonControlReportDefinition.FileContextProvider = this.DesignerContext;
        this.FileTextBoxWithButtonControlReportLocation.FileContextProvider   = this.DesignerContext;
        // Cleared only after both FileContextProvider assignments, so changes they cause are not
        // written back.
        _ModifiedByRefresh                                                    = false;
    }

    /// <summary>
    ///     Applies localization
    /// </summary>
    protected override void LocalizeStrings ()
    {
        base.LocalizeStrings ();
        this.FileTextBoxWithButtonControlReportLocation.Description           
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_Description;
        
        this.FileTextBoxWithButtonControlReportLocation.DirectoryDefaultTag
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_DirectoryDefaultTag;
        
        this.FileTextBoxWithButtonControlReportLocation.FilePathLabelText      
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportLocation_FilePathLabelText;
        
        this.FileTextBoxWithButtonControlReportDefinition.Description           
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_Description;
        
        this.FileTextBoxWithButtonControlReportDefinition.DirectoryDefaultTag         
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_DirectoryDefaultTag;
        
        this.FileTextBoxWithButtonControlReportDefinition.FilePathLabelText    
            = Localizable.Controls.ReportMiningSourceEditor_FileTextBoxWithButtonControlReportDefinition_FilePathLabelText;
    }

    #endregion Public Methods
}
