/*
 * Dialog for choosing a shared REST connection and an API name. It also offers name and URL fields
 * for creating a connection when the list's new-connection entry is picked. The list control
 * raises OnApiConnectionChanged, and the handler enables or disables those fields and sets
 * IsNewConnection. On OK, VerifyConnection sets MessageBoxResult to OK or None. For a new
 * connection the fields are then validated and the connection is added. The dialog closes only if
 * MessageBoxResult is not None by then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls.RestApi;

/// <summary>
/// Interaction logic for FormRestApiConnPropertiesWPF.xaml
/// </summary>
public partial class FormRestApiConnPropertiesWPF : OKCancelDialogFormWPF
{
    /// <summary>
    /// Compared with the chosen list entry to tell the new-connection entry apart from a real
    /// connection.
    /// </summary>
    public const string STR_NEWCONNECTION = "<New Connection>";
    public FormRestApiConnPropertiesWPF()
    {
        InitializeComponent();
        apiSharedConnectionListControl.OnApiConnectionChanged += apiShareConnnection_OnApiConnectionChanged;
        textboxName.TextChanged += TextboxName_TextChanged;
        textBoxBaseUrl.TextChanged += TextBoxBaseUrl_TextChanged;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
    }
    
    public new MessageBoxResult MessageBoxResult { get; set; }
    public bool IsNewConnection { get; set; }
    /// <summary>
    /// Both fields mirror their text boxes. The TextChanged handlers keep them current and the OK
    /// path reads them.
    /// </summary>
    public string _NewConnectionName {get; set;} = string.Empty;
    public string _NewConnectionUrl {get; set;} = string.Empty;
    private string _apiConnection = string.Empty;
    /// <summary>
    /// The setter also pushes the value into the list control. The getter returns the field, which
    /// VerifyConnection refreshes from that control on OK.
    /// </summary>
    public string ApiConnection
    {
        get => _apiConnection;
        set 
        { 
            _apiConnection = value;
            apiSharedConnectionListControl.ApiSharedConnection = value;
        }
    }
    private string _ApiName = string.Empty;
    /// <summary>
    /// The getter returns the field filled by VerifyConnection from the list control. The setter
    /// writes only to the control.
    /// </summary>
    public string ApiName
    {
        get => _ApiName;
        set => apiSharedConnectionListControl.ApiName = value;
    }

    private void TextBoxBaseUrl_TextChanged(object sender, EventArgs e)
    {
        _NewConnectionUrl = textBoxBaseUrl.Text;
        // Clears the error only when text is present, so blanking the box leaves an earlier error
        // shown.
        if (!string.IsNullOrWhiteSpace(_NewConnectionUrl))
            ErrorHandlerWPF.SetError(textBoxBaseUrl, string.Empty);
    }

    private void TextboxName_TextChanged(object sender, EventArgs e)
    {
        _NewConnectionName = textboxName.Text;
        if (!string.IsNullOrWhiteSpace(_NewConnectionName))
            ErrorHandlerWPF.SetError(textboxName, string.Empty);
    }

    private void apiShareConnnection_OnApiConnectionChanged(ApiProvider apiProvider)
    {
        CheckAndEnableControls(apiProvider.Name); 
        _apiConnection = apiProvider.Name;
    }

    private void CheckAndEnableControls(string apiConnection)
    {
        // An empty name or any name other than STR_NEWCONNECTION disables the new-connection
        // fields and clears IsNewConnection.
        if (string.IsNullOrEmpty(apiConnection) || apiConnection != STR_NEWCONNECTION)
        {
            labelBaseUrl.IsEnabled = labelConnectionName.IsEnabled = IsNewConnection = false;
            textBoxBaseUrl.IsEnabled = textboxName.IsEnabled = false;
        }
        else
        {
            labelBaseUrl.IsEnabled = labelConnectionName.IsEnabled = IsNewConnection = true;
            textBoxBaseUrl.IsEnabled = textboxName.IsEnabled = true;
        }
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        VerifyConnection();

        if (IsNewConnection)
        {
        string nameErrorMessage = RestNewConnectionHelper.VerifyConnName(_NewConnectionName);
        string urlErrorMessage = RestNewConnectionHelper.VerifyUrl(_NewConnectionUrl);
        // Adds only when both checks pass and VerifyConnection left OK. AddewRestApiConnection may
        // still set None.
        if(string.IsNullOrWhiteSpace(nameErrorMessage) && string.IsNullOrWhiteSpace(urlErrorMessage) && MessageBoxResult == MessageBoxResult.OK )
            AddewRestApiConnection();

        // Runs whether or not the add happened. Blank messages clear the errors shown beside the
        // boxes.
        ErrorHandlerWPF.SetError(textboxName, nameErrorMessage,false,true);
        ErrorHandlerWPF.SetError(textBoxBaseUrl, urlErrorMessage,false,true);
        if(!string.IsNullOrWhiteSpace(nameErrorMessage) || !string.IsNullOrWhiteSpace(urlErrorMessage))
        {
            // None keeps the dialog open, and the check that follows returns before the base
            // handler.
            MessageBoxResult = MessageBoxResult.None;
                return;
        }
        }
        
        if(MessageBoxResult == MessageBoxResult.None)
            return;
        base.bitmapButtonOK_Click(sender, e);
    }

    private void AddewRestApiConnection()
    {
        // If the project rejects the name, nothing is added to the list and MessageBoxResult is set
        // to None so the dialog stays open.
        if(!RestNewConnectionHelper.AddToProject(_NewConnectionName, _NewConnectionUrl))
        {
            MessageBoxResult = MessageBoxResult.None;
            return;
        }
        
        MessageBoxResult = MessageBoxResult.OK;
        // Adds the new name to the list and selects it.
        apiSharedConnectionListControl.RestConnections.Items.Add(_NewConnectionName);
        apiSharedConnectionListControl.RestConnections.SelectedItem = _NewConnectionName;
    }

    private void VerifyConnection()
    {
        _apiConnection = apiSharedConnectionListControl.ApiSharedConnection;
        _ApiName = apiSharedConnectionListControl.ApiName;
        // Starts at OK and each failed check sets None, so both the connection error and the name
        // error can be shown in one pass.
        MessageBoxResult = MessageBoxResult.OK;
        if(string.IsNullOrEmpty(_apiConnection)) 
        {
            MessageBoxResult = MessageBoxResult.None;
            apiSharedConnectionListControl.SetConnectionError(Localizable.Messages.PleaseSelectASharedConnection.Text);
        }
                
        // Rejects an empty name and any name that Common.IsValidName refuses when called with
        // false.
        if(string.IsNullOrEmpty(_ApiName) || !Common.IsValidName(_ApiName, false))
        {
            MessageBoxResult = MessageBoxResult.None;
            apiSharedConnectionListControl.SetApiNameError(Localizable.Messages.PleaseProvidevalidAPIname.Text);
        }
    }
}
