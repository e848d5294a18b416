/*
 * Edits the response settings of a REST data-flow item: the HTTP status, the published
 * description, the content type, and whether the body is plain text or a custom layout. The change
 * handlers write each user edit straight back to the item cast from Action. RefreshView copies the
 * item's values into the controls with _ModifiedByRefresh set, so those handlers skip the changes
 * it makes. The description box shows a localized hint when empty, and the focus and text handlers
 * work together so the hint is never stored.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Controls;

public partial class RestResponseConfigControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Converts between the display strings in the status combo and status codes or lookup keys;
    /// the selection handler and RefreshView both use it.
    /// </summary>
    private readonly HttpStatusCodeLookup _lookup;
    private bool _modifiedByCode;

    public RestResponseConfigControlWPF()
    {
        InitializeComponent();
        AddDelegates();
        SetProps();
        _lookup = new HttpStatusCodeLookup();
    }

    private void AddDelegates()
    {
        comboBoxHttpStatus.SelectionChanged += ComboBoxHttpStatus_SelectionChanged;
        textBoxDescription.TextChanged += TextBoxDescription_TextChanged;
        textBoxDescription.GotFocus += TextBoxDescription_GotFocus;
        textBoxDescription.LostFocus += TextBoxDescription_LostFocus;
        comboBoxContentType.SelectionChanged += ComboBoxContentType_SelectionChanged;
        comboBoxContentType.TextInput += ComboBoxContentType_TextInput;
        radioButtonCustomLayout.Checked += RadioButtonCustomLayout_Checked;
        radioButtonBodyText.Checked += RadioButtonBodyText_Checked;
    }

    private void SetProps()
    {
        textBoxDescription.Foreground = Brushes.Gray;
        // Setting the hint here fires TextChanged, which returns on the hint text without reading
        // the item.
        textBoxDescription.Text = Localizable.Strings.PublishedDescriptionHintText;
        pictureBoxBodyText.SetToolTipText(Localizable.Strings.ErrorRepsonseBodyTextLayoutGuide);
        pictureBoxCustomLayout.SetToolTipText(Localizable.Strings.ErrorRepsonseJSONTextLayoutGuide);
    }

    private DataflowItemDataRestResponse RestResponseInstance => (DataflowItemDataRestResponse)Action;

    private void ComboBoxHttpStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh || comboBoxHttpStatus?.SelectedItem == null)
            return;

        // The lookup key and the numeric code come from the same display string, so
        // GetBeautifiedCode has both when RefreshView reselects the entry.
        RestResponseInstance.SelectedCodeLookupKey = _lookup.GetSelectedKey(comboBoxHttpStatus.SelectedItem.ToString());
        RestResponseInstance.HttpStatusCode = _lookup.GetCodeByValue(comboBoxHttpStatus.SelectedItem.ToString());
    }

    private void TextBoxDescription_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // Text equal to the hint is never stored, so the placeholder cannot become the
        // description; text a user types that exactly matches the hint is ignored too.
        if (textBoxDescription.Text.Equals(Localizable.Strings.PublishedDescriptionHintText))
            return;

        RestResponseInstance.Description = textBoxDescription.Text;
    }

    private void TextBoxDescription_GotFocus(object sender, RoutedEventArgs e)
    {
        if (textBoxDescription.Text == Localizable.Strings.PublishedDescriptionHintText)
        {
            // Clearing the hint fires TextChanged with an empty string, which stores an empty
            // description on the item.
            textBoxDescription.Text = string.Empty;
            textBoxDescription.FontStyle = FontStyles.Normal;
        }
    }

    private void TextBoxDescription_LostFocus(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(textBoxDescription.Text))
        {
            // TextChanged skips this restored hint, so the item's description stays empty.
            textBoxDescription.Text = Localizable.Strings.PublishedDescriptionHintText;
            textBoxDescription.FontStyle = FontStyles.Italic;
        }
    }

    private void ComboBoxContentType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh || comboBoxContentType.SelectedItem == null)
            return;

        RestResponseInstance.ContentType = comboBoxContentType.SelectedItem.ToString();
    }

    private void ComboBoxContentType_TextInput(object sender, TextCompositionEventArgs e)
    {
        if (_ModifiedByRefresh)
            return;
        // This is captured before the item is overwritten so HandleInputLayoutReset can tell
        // whether typing changed the content type.
        var previousContentType = RestResponseInstance.ContentType;
        comboBoxContentType.SelectedItem = comboBoxContentType.Text;
        RestResponseInstance.ContentType = comboBoxContentType.Text;
        HandleInputLayoutReset(previousContentType);
    }

    private void HandleInputLayoutReset(string? previousContentType)
    {
        // Retyping the same value, for example application/json over application/json, keeps the
        // layouts; any different value resets them.
        if (previousContentType != RestResponseInstance.ContentType)
            RestResponseInstance.ResetResponseLayouts();
    }
    private void RadioButtonCustomLayout_Checked(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh || _modifiedByCode)
            return;
        // The lifted ! turns true into false, so checking the custom layout stores UseBodyText
        // false; a null state also gives false.
        RestResponseInstance.UseBodyText = !radioButtonCustomLayout.IsChecked ?? false;
    }

    private void RadioButtonBodyText_Checked(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh || _modifiedByCode)
            return;

        RestResponseInstance.UseBodyText = radioButtonBodyText.IsChecked.GetValueOrDefault();
    }

    protected override void RefreshView()
    {
        // This flag stays set for the whole refresh, so every control change below is ignored by
        // the handlers and not written back.
        _ModifiedByRefresh = true;
        // Items are assigned before SelectedItem so the selection can match an entry.
        comboBoxHttpStatus.ItemsSource = _lookup.BeautifiedCodes.Values
            .ToArray();
        FillContentTypeCombo();
        HandlePublishingDescriptionHintText();
        comboBoxHttpStatus.SelectedItem = _lookup.GetBeautifiedCode(
            RestResponseInstance.HttpStatusCode, RestResponseInstance.SelectionIndex, RestResponseInstance.SelectedCodeLookupKey);
        HandleResponseLayout();
        _ModifiedByRefresh = false;
    }

    private void HandlePublishingDescriptionHintText()
    {
        if (string.IsNullOrEmpty(RestResponseInstance.Description))
        {
            textBoxDescription.Text = Localizable.Strings.PublishedDescriptionHintText;
            textBoxDescription.FontStyle = FontStyles.Italic;
        }
        else
        {
            textBoxDescription.Text = RestResponseInstance.Description;
            textBoxDescription.FontStyle = FontStyles.Normal;
        }
    }

    private void HandleResponseLayout()
    {
        // Both radios are set explicitly, and their Checked handlers are suppressed by the refresh
        // flag.
        radioButtonBodyText.IsChecked = RestResponseInstance.UseBodyText;
        radioButtonCustomLayout.IsChecked = !RestResponseInstance.UseBodyText;
    }

    private void FillContentTypeCombo()
    {
        comboBoxContentType.ItemsSource = OpenApiSupportedContentTypes.RestResponseSupportContentTypes().ToArray();  

        if (string.IsNullOrEmpty(RestResponseInstance.ContentType))
        {
            // An empty content type displays application/json, but the item keeps its empty value
            // because the selection handler is suppressed during refresh.
            comboBoxContentType.SelectedItem = "application/json";
        }
        else
        {
            // A stored type missing from ContentTypes is appended to the items, so a stored
            // text/csv becomes the last entry and the selection below can still match it.
            if (!OpenApiSupportedContentTypes.ContentTypes.Contains(RestResponseInstance.ContentType))
            {
                comboBoxContentType.ItemsSource = OpenApiSupportedContentTypes.RestResponseSupportContentTypes()
                    .Append(RestResponseInstance.ContentType)
                    .ToArray();
            }

            comboBoxContentType.SelectedItem = RestResponseInstance.ContentType;
        }
    }
}
