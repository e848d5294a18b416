/*
 * Edits the request settings of the DataflowItemDataRestOpenApi held in Action: the shared API
 * connection, the REST method, the resource path and the input and output content types.
 * RefreshView copies the item's values into the controls while _ModifiedByRefresh is set, so the
 * change handlers that write back to the item skip the updates that RefreshView itself causes. A
 * connection change looks up its base URL in the connection list of DesignerContext, so
 * SetDesignerContext has to run first for BaseUrl to be filled. Picking a content type that
 * differs from the stored one resets the matching input or output layouts on the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for OpenApiClientEditorWPF.xaml
/// </summary>
public partial class OpenApiClientEditorWPF : BaseDataFlowItemEditorControlWPF
{
    public OpenApiClientEditorWPF()
    {
        InitializeComponent();

        // A connection picked in the shared list reaches CurrentInstance only through this
        // handler.
        apiSharedConnectionListControl.OnApiConnectionChanged += apiShareConnnection_OnApiConnectionChanged;

        // Both content type combos are wired here. Their handlers ignore selections that
        // RefreshView makes.
        comboBoxInputContentType.SelectionChanged += ComboBoxContentType_SelectedIndexChanged;
        comboBoxOutputContentType.SelectionChanged += comboBoxOutputContentType_SelectedIndexChanged;
    }

    public string PreviousResourcePath { get; set; }
    public bool MessageRaisedOnce { get; set; }


    /// <summary>
    /// This is null when Action is another type. The handlers below dereference it without a check,
    /// so they assume a DataflowItemDataRestOpenApi.
    /// </summary>
    DataflowItemDataRestOpenApi CurrentInstance => Action as DataflowItemDataRestOpenApi;

    /// <summary>
    /// The argument goes straight to IsEnabled of the resource, connection and method controls and
    /// their labels. Passing false disables them all; passing true enables them.
    /// </summary>
    private void DisableControls(bool isEnable)
    {
        textBoxResource.IsEnabled = apiSharedConnectionListControl.IsEnabled = enumComboBoxRestMethod.IsEnabled = labelResource.IsEnabled = labelRestMethod.IsEnabled = isEnable;      
    }

    private void TextBoxResource_TextChanged(object sender, EventArgs e)
    {
        // Stores the trimmed text, so " /pets " is saved as "/pets". Unlike
        // textBoxResource_TextChanged, this handler has no _ModifiedByRefresh check.
        CurrentInstance.Resource = textBoxResource.Text.Trim();
    }

    private void apiShareConnnection_OnApiConnectionChanged(string apiConnection)
    {
        // In safe mode the change is ignored, and the item keeps its connection name, sharing flag
        // and base URL.
        if (DesignerContext != null && DesignerContext.IsSafeMode)
        {
            return;
        }

        CurrentInstance.SharedConnectionName = apiConnection;
        // A null or empty name means the item does not share a connection.
        CurrentInstance.SharingConnection = !string.IsNullOrEmpty(apiConnection);
        GetSelectedBaseUrl(apiConnection);
    }

    private void GetSelectedBaseUrl(string apiConnection)
    {
        // Without a designer context there is no connection list to search, so BaseUrl keeps its
        // current value.
        if (DesignerContext == null)
        {
            return;
        }
        // The connection whose key equals the name supplies BaseUrl. If no key matches, BaseUrl is
        // left as it was. If the match has no ApiConnectInfo, BaseUrl becomes null.
        foreach (var conn in DesignerContext?.DocumentContext?.RestApiConnections)
        {
            if (apiConnection == conn.Key)
            {
                CurrentInstance.BaseUrl = conn.Value?.ApiConnectInfo?.BaseUrl;
            }
        }
    }

    public void SetDesignerContext(DesignerContext designerContext,
        bool disableControls = false)
    {
        // With disableControls true, this only disables the controls and returns. DesignerContext
        // and the connection list stay unset.
        if (disableControls)
        {
            DisableControls(false);

            return;
        }

        DesignerContext = designerContext;

        apiSharedConnectionListControl.DesignerContext = designerContext;
        // Preselects the connection already stored on the item.
        apiSharedConnectionListControl.ApiSharedConnection = CurrentInstance.SharedConnectionName;
    }

    protected override void RefreshView()
    {
        // Makes the change handlers ignore every control update made below. It is cleared at the
        // end of the method.
        _ModifiedByRefresh = true;     
        enumComboBoxRestMethod.EnumType = typeof(RestMethod);
        var listItems = new List<object>();
        // The method filter holds every RestMethod value except Post, so Post cannot be picked
        // here.
        foreach (var item in EnumProcessor.GetAllValues(typeof(RestMethod)))
        {
            if ((RestMethod)item != RestMethod.Post)
            {
                listItems.Add(item);
            }
        }
        enumComboBoxRestMethod.EnumFilter = listItems;
        enumComboBoxRestMethod.CurrentEnumValue = CurrentInstance.RestMethod;
        // The selection this may set on the input combo is replaced below, when
        // PopulateInputContentTypeComboBox sets SelectedItem to the stored type.
        UpdateInputContentTypeTextBox();
        textBoxResource.Text = CurrentInstance.Resource;
        PreviousResourcePath = CurrentInstance.Resource;


        PopulateInputContentTypeComboBox(comboBoxInputContentType, CurrentInstance.InputContentType);
        PopulateOutputContentTypeComboBox(comboBoxOutputContentType, CurrentInstance.OutputContentType);

        _ModifiedByRefresh = false;
    }

    private void PopulateOutputContentTypeComboBox(ComboBox comboBox, string contentType)
    {
        // If the stored type is not in the supported list, it is appended so it can still be shown
        // as selected. For example, a stored "text/csv" missing from the list ends up as its last
        // entry.
        var contentTypes = OpenApiSupportedContentTypes.RestClientOutputSupportContentTypes();
        if (!contentTypes.Contains(contentType))
        {
            contentTypes.Add(contentType);
        }
        comboBox.ItemsSource = contentTypes.ToArray();
        comboBox.SelectedItem = contentType;
    }

    private void PopulateInputContentTypeComboBox(ComboBox comboBox, string contentType)
    {
        var contentTypes = OpenApiSupportedContentTypes.RestClientInputSupportContentTypes();
        if (!contentTypes.Contains(contentType))
        {
            contentTypes.Add(contentType);
        }
        comboBox.ItemsSource = contentTypes.ToArray();
        comboBox.SelectedItem = contentType;
    }

    private void UpdateInputContentTypeTextBox()
    {
        // A GET request forces the input type to "application/json" and disables the combo; any
        // other method enables it. Outside a refresh, this selection raises
        // ComboBoxContentType_SelectedIndexChanged, so switching to GET can change
        // InputContentType and reset the input layouts.
        if (CurrentInstance.RestMethod == RestMethod.Get)
        {
            comboBoxInputContentType.SelectedItem = "application/json";
        }
        comboBoxInputContentType.IsEnabled = CurrentInstance.RestMethod != RestMethod.Get;
    }


    private void textBoxResource_TextChanged(object sender, EventArgs e)
    {
        // Edits made by RefreshView are not written back. Text typed by the user is stored
        // untrimmed.
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.Resource = textBoxResource.Text;
    }

    private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
    {

        if (_ModifiedByRefresh)
        {
            return;
        }

        // The new method is stored first, because UpdateInputContentTypeTextBox reads it from the
        // item.
        CurrentInstance.RestMethod = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;
        UpdateInputContentTypeTextBox();
    }

    private void ComboBoxContentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips refresh-driven changes and a cleared selection, so a null never reaches
        // InputContentType.
        if (_ModifiedByRefresh || comboBoxInputContentType?.SelectedItem == null)
        {
            return;
        }

        // The old value is kept so HandleInputLayoutReset can tell whether the type really
        // changed.
        var previousContentType = CurrentInstance.InputContentType;

        CurrentInstance.InputContentType = comboBoxInputContentType.SelectedItem.ToString();
       
        HandleInputLayoutReset(previousContentType);
    }

    private void comboBoxOutputContentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || comboBoxOutputContentType?.SelectedItem == null)
        {
            return;
        }

        var previousContentType = CurrentInstance.OutputContentType;
        CurrentInstance.OutputContentType = comboBoxOutputContentType.SelectedItem.ToString();
        HandleOutputLayoutReset(previousContentType);
    }

    private void HandleInputLayoutReset(string previousContentType)
    {
        // Layouts are reset only when the type differs. For example, "application/json" to
        // "application/xml" resets them, but choosing "application/json" again keeps them.
        if (previousContentType != CurrentInstance.InputContentType)
        {
            CurrentInstance.ResetInputLayouts();
        }
    }
    private void HandleOutputLayoutReset(string previousContentType)
    {

        // Same comparison as for the input side. Choosing the same output type keeps the output
        // layouts.
        if (previousContentType != CurrentInstance.OutputContentType)
        {
            CurrentInstance.ResetOutputLayouts();
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        // The group box header and both labels take their text from the localized control
        // resources.
        groupBoxRestRequest.Header = Localizable.Controls.RestSourceEditor_groupBox1_Text;
        labelRestMethod.Content = Localizable.Controls.RestSourceEditor_label6_Text;
        labelResource.Content = Localizable.Controls.RestSourceEditor_label8_Text;
    }
}
