using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destinations;

/// <summary>
///     Interaction logic for PdfFormControlDestWPF.xaml
/// </summary>
public partial class PdfFormControlDestWPF : FlowActionControlBaseWPF, ISupportFileItemData
{
    #region Fields

    /// <summary>
    ///     Indicates whether refresh is underway
    /// </summary>
    bool _Refreshing;

    #endregion Fields

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="PdfFormControlDestWPF" />
    ///     class
    /// </summary>
    public PdfFormControlDestWPF ()
    {
        InitializeComponent ();
        // set up event handlers
        fileTextBoxWithButtonControlSampleFile.FileTextBoxControl.FilePathChanged += fileTextBoxWithButtonControlSampleFile_FilePathChanged;
        // PasswordBox raises PasswordChanged, not TextChanged, so the password is written back
        // through this event.
        textBoxOwnerPwd.PasswordChanged                                            += textBoxOwnerPwd_TextChanged;
        // Click fires only when the user toggles the box, not when OnActionChanged sets IsChecked
        // in code.
        checkBoxUseUtf8Encoding.Click                                              += checkBoxUseUtf8Encoding_CheckedChanged;
        // OnActionChanged assigns this again each time an action is loaded.
        this.fileTextBoxWithButtonControlSampleFile.FileContextProvider            = DesignerContext;
        this.fileTextBoxWithButtonControlSampleFile.FileTypes                      = new[] { FileType.Pdf };
        this.fileTextBoxWithButtonControlSampleFile.Description                    = "File Location";
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Null when Action is not a DataflowItemDataDestPdfForm. The handlers and OnActionChanged use
    /// it without a check, so this control expects only that type.
    /// </summary>
    public DataflowItemDataDestPdfForm CurrentInstance
    {
        get => Action as DataflowItemDataDestPdfForm;
        set => Action = value;
    }

    /// <summary>
    ///     Implements ISupportFileItemData.FileUsage
    /// </summary>
    public override FileUsage FileUsage => fileTextBoxWithButtonControlSampleFile.FileUsage;

    /// <summary>
    ///     Implements ISupportFileItemData to query back
    ///     the FilePath
    /// </summary>
    public override FilePath FilePath
    {
        get => fileTextBoxWithButtonControlSampleFile.FilePath;
        set => fileTextBoxWithButtonControlSampleFile.FilePath = value;
    }

    #endregion Properties

    #region Private methods

    /// <summary>
    ///     Handles the FilePathChanged event of the fileTextBoxWithButtonControlSampleFile control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void fileTextBoxWithButtonControlSampleFile_FilePathChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // The item stores the path as its UNC string, not as a FilePath object.
        CurrentInstance.FilePath = fileTextBoxWithButtonControlSampleFile.FilePath.UncPath;
    }

    /// <summary>
    ///     Refreshes the view
    /// </summary>
    protected override void OnActionChanged ()
    {
        // Set before the controls are filled so that their change handlers return early instead of
        // writing the loaded values back into the item.
        _Refreshing = true;
        base.OnActionChanged ();
        fileTextBoxWithButtonControlSampleFile.FilePath            = new FilePath (CurrentInstance.FilePath, true);
        fileTextBoxWithButtonControlSampleFile.FileContextProvider = DesignerContext;
        checkBoxUseUtf8Encoding.IsChecked                          = CurrentInstance.UseUtf8Encoding;
        // Setting Password raises PasswordChanged, which the _Refreshing guard makes a no-op here.
        textBoxOwnerPwd.Password                                   = CurrentInstance.OwnerPassword.Value;
        _Refreshing                                                = false;
    }

    /// <summary>
    ///     Handles the PasswordChanged event of the textBoxOwnerPwd control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void textBoxOwnerPwd_TextChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        CurrentInstance.OwnerPassword.Value = textBoxOwnerPwd.Password;
    }

    /// <summary>
    ///     Handles the CheckedChanged event of the checkBoxUseUtf8Encoding control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void checkBoxUseUtf8Encoding_CheckedChanged (object sender, EventArgs e)
    {
        if (_Refreshing)
            return;

        // IsChecked is a nullable bool; an indeterminate (null) state is stored as false.
        CurrentInstance.UseUtf8Encoding = checkBoxUseUtf8Encoding.IsChecked.GetValueOrDefault ();
    }

    #endregion Private methods
}
