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
///     Interaction logic for PdfFormControlSourceWPF.xaml
/// </summary>
public partial class PdfFormControlSourceWPF : FlowActionControlBaseWPF
{
    #region Fields

    /// <summary>
    ///     Indicates whether refresh is underway
    /// </summary>
    bool _Refreshing;

    #endregion Fields

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="PdfFormControlSourceWPF" />
    ///     class
    /// </summary>
    public PdfFormControlSourceWPF ()
    {
        InitializeComponent ();
        // set up event handlers
        fileTextBoxWithButtonControlSampleFile.FilePathChanged        += fileTextBoxWithButtonControlSampleFile_FilePathChanged;
        // PasswordBox raises PasswordChanged, not TextChanged, so the password is written back
        // through this event.
        textBoxOwnerPwd.PasswordChanged                               += textBoxOwnerPwd_TextChanged;
        // Click fires only on a user toggle, not when OnActionChanged sets IsChecked.
        checkBoxUseUtf8Encoding.Click                                 += checkBoxUseUtf8Encoding_CheckedChanged;
        fileTextBoxWithButtonControlSampleFile.FileContextProvider    =  DesignerContext;
        fileTextBoxWithButtonControlSampleFile.FileTypes              =  [FileType.Pdf];
        fileTextBoxWithButtonControlSampleFile.Description            =  "File Location";
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Null when Action is not a DataflowItemDataSourcePdfForm. The members below dereference it
    /// unchecked, so only that type is expected.
    /// </summary>
    public DataflowItemDataSourcePdfForm CurrentInstance
    {
        get => Action as DataflowItemDataSourcePdfForm;
        set => Action = value;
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

        // The item stores the UNC string of the path.
        CurrentInstance.FilePath = fileTextBoxWithButtonControlSampleFile.FilePath.UncPath;
    }

    /// <summary>
    ///     Refreshes the view
    /// </summary>
    protected override void OnActionChanged ()
    {
        // Keeps the change handlers from copying values back into the item while the controls are
        // loaded from it.
        _Refreshing = true;
        base.OnActionChanged ();
        fileTextBoxWithButtonControlSampleFile.FilePath            = new FilePath (CurrentInstance.FilePath, true);
        fileTextBoxWithButtonControlSampleFile.FileContextProvider = DesignerContext;
        checkBoxUseUtf8Encoding.IsChecked                          = CurrentInstance.UseUtf8Encoding;
        // Setting Password raises PasswordChanged, which returns early while _Refreshing is true.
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

        // An indeterminate (null) IsChecked is stored as false.
        CurrentInstance.UseUtf8Encoding = checkBoxUseUtf8Encoding.IsChecked.GetValueOrDefault ();
    }

    #endregion Private methods
}
