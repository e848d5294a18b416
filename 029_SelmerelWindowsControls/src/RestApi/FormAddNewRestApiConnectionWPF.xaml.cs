/*
 * Dialog that collects a name and a base URL for a new REST connection. On OK it validates both,
 * shows any messages beside the boxes and adds the connection to the project. The dialog stays
 * open if a check or the add fails. Editing a box clears its error, and editing the name box also
 * keeps ConnectionName as a valid-name form of the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls.RestApi;

/// <summary>
/// Interaction logic for FormAddNewRestApiConnectionWPF.xaml
/// </summary>
public partial class FormAddNewRestApiConnectionWPF : OKCancelDialogFormWPF
{
    public FormAddNewRestApiConnectionWPF()
    {
        InitializeComponent();
        textBoxBaseUrl.TextChanged += TextBoxBaseUrl_TextChanged;
    }

    /// <summary>
    /// Hides the base property and is set to OK only after the connection has been added.
    /// </summary>
    public new MessageBoxResult MessageBoxResult { get; set; }

    private void TextBoxBaseUrl_TextChanged(object sender, EventArgs e)
    {
        ErrorHandlerWPF.ResetError(textBoxBaseUrl);
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        string nameErrorMessage = RestNewConnectionHelper.VerifyConnName(textBoxConnectionName.Text);
        string urlErrorMessage = RestNewConnectionHelper.VerifyUrl(textBoxBaseUrl.Text);
        ErrorHandlerWPF.SetError(textBoxConnectionName, nameErrorMessage, false,true);
        ErrorHandlerWPF.SetError(textBoxBaseUrl, urlErrorMessage,false,true);
        // Short-circuits, so AddToProject runs only when both messages are blank. A false return
        // from it also keeps the dialog open.
        if (CannotAdd(nameErrorMessage, urlErrorMessage))
            return;

        MessageBoxResult = MessageBoxResult.OK;
        base.bitmapButtonOK_Click(sender, e);
    }

    private bool CannotAdd(string msgName, string msgUrl)
    {
        return !string.IsNullOrWhiteSpace(msgName) || 
               !string.IsNullOrWhiteSpace(msgUrl) ||
               !RestNewConnectionHelper.AddToProject(textBoxConnectionName.Text, textBoxBaseUrl.Text);
    }
    
    protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
    {
        base.bitmapButtonCancel_Click(sender, e);
    }

    private void textBoxConnectionName_TextChanged(object sender, EventArgs e)
    {
        // ConnectionName holds the output of Common.MakeValidName, while AddToProject receives the
        // raw box text.
        ConnectionName = Common.MakeValidName(textBoxConnectionName.Text);
        ErrorHandlerWPF.ResetError(textBoxConnectionName);
    }

    public string ConnectionName { get; private set; }
}
