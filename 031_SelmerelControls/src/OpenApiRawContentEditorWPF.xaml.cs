/*
 * Edits the raw request body and its content type on the DataflowItemDataRestOpenApi held in
 * Action. RefreshView loads both values while _ModifiedByRefresh is set, and the two change
 * handlers write user edits back to the item while skipping the updates made by RefreshView.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for OpenApiRawContentEditorWPF.xaml
/// </summary>
public partial class OpenApiRawContentEditorWPF : BaseDataFlowItemEditorControlWPF
{
   
    public OpenApiRawContentEditorWPF()
    {
        InitializeComponent();
    }

    public string PreviousResourcePath { get; set; }

    DataflowItemDataRestOpenApi CurrentInstance => Action as DataflowItemDataRestOpenApi;

    protected override void RefreshView()
    {
        // Keeps the handlers below from writing the loaded values back to the item.
        _ModifiedByRefresh = true;
        // Records the resource path as it was when loaded.
        PreviousResourcePath = CurrentInstance.Resource;
        textBoxRawContent.Text = CurrentInstance.InputRawContent;
        PopulateInputRawContentTypeComboBox(comboBoxInputRawContentType, CurrentInstance.InputRawContentType);
        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Items are replaced on each call, so the raw content types appear once. A
    /// stored type missing from the list is appended so it stays selected.
    /// </summary>
    private void PopulateInputRawContentTypeComboBox(ComboBox comboBox, string contentType)
    {
        comboBox.Items.Clear();
        OpenApiSupportedContentTypes.RawContentTypes.ToArray().ForEach(item => comboBox.Items.Add(item));
        if (!OpenApiSupportedContentTypes.RawContentTypes.Contains(contentType))
        {
            comboBox.Items.Add(contentType);
        }

        comboBox.SelectedItem = contentType;
    }

    private void ComboBoxRawContentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips refresh-driven changes and a cleared selection.
        if (_ModifiedByRefresh || comboBoxInputRawContentType?.SelectedItem == null)
        {
            return;
        }
         
        // Stores the string form of the selected item, which can be the appended stored type.
        CurrentInstance.InputRawContentType = comboBoxInputRawContentType.SelectedItem.ToString();
    }
      
    private void TextBoxRawContent_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }
        // The text is stored exactly as typed, without trimming.
        CurrentInstance.InputRawContent = textBoxRawContent.Text;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        groupBoxRawContent.Header = Localizable.Controls.RestContentEditor_groupBoxRawContent;
        labelInputRawContentType.Content = Localizable.Controls.RestContentEditor_labelInputRawContentType;
    }
}
