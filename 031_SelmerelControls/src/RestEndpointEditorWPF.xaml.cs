/*
 * Binds the fields of a REST endpoint editor to the DataflowItemDataRestRequest held in the base
 * Action, and keeps dependent parts of the screen in step with it. RefreshView copies model values
 * into the controls while _ModifiedByRefresh is set, so the change handlers return early and do
 * not write those programmatic updates back. User edits then go through the handlers into the
 * model and recompute what depends on them: the example URL, the description text or its hint,
 * whether the multipart group is enabled, and whether the content type can be chosen. CanMoveNext
 * checks the description and resource path and marks the offending boxes with errors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Application = System.Windows.Application;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using RestInputValidator = Selmerel.Transfer.RestInputValidator;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for RestEndpointEditorWPF.xaml
/// </summary>
public partial class RestEndpointEditorWPF : BaseDataFlowItemEditorControlWPF
{
    public bool IsDescriptionInEditMode { get; set; }

    /// <summary>
    /// Casts Action again on every access, so it always reflects the current Action; if Action is
    /// another item type, the cast throws.
    /// </summary>
    private DataflowItemDataRestRequest RestInputCurrentInstance => (DataflowItemDataRestRequest)Action;
    /// <summary>
    /// Italic is used while the description box shows the placeholder hint, and Normal for real
    /// text; both are assigned in SetDescriptionBoxInitialProps.
    /// </summary>
    private FontStyle HintFont;
    private FontStyle RegularFont;
    private SolidColorBrush _TextBoxDescriptionBg;
    public RestEndpointEditorWPF()
    {
        // Must run before the setup calls below, because the named controls they touch are created
        // here.
        InitializeComponent();

        SetButtonCopyExampleURLImage();
        SetEditButtonImage();
        SubscribeEvents();
        FillMethodComboBox();
        SetToolTipTexts();
        SetDescriptionBoxInitialProps();
    }

    private void SetEditButtonImage()
    {
        // Also applies the theme background, which depends on the description box's read-only
        // state.
        buttoneEditDesc.Content = new SelmerelDynamicImage() { Source = IconManager.GetImage(Localizable.Images.EditIcon16) };
        SetBackgroundColorForDescription();
    }

    private void SetButtonCopyExampleURLImage()
    {
        buttonCopyExampleURL.Content = new SelmerelDynamicImage() { Source = IconManager.GetImage(Localizable.Images.Copy16) };
    }

    /// <summary>
    /// Picks the combo items and selection from the model without writing to it. An empty model
    /// value selects application/json on screen only. A value missing from
    /// OpenApiSupportedContentTypes.ContentTypes, such as a custom "text/csv", is appended to the
    /// list so that the selection can match it.
    /// </summary>
    private void FillContentTypeCombo()
    {
        comboBoxContentType.ItemsSource = OpenApiSupportedContentTypes.RestRequestSupportContentTypes();

        if (string.IsNullOrEmpty(RestInputCurrentInstance.ContentType))
        {
            comboBoxContentType.SelectedItem = "application/json";
            return;
        }

        if (!OpenApiSupportedContentTypes.ContentTypes.Contains(RestInputCurrentInstance.ContentType))
        {
            comboBoxContentType.ItemsSource = OpenApiSupportedContentTypes.RestRequestSupportContentTypes().Concat(new[] { RestInputCurrentInstance.ContentType }).ToList();
        }

        comboBoxContentType.SelectedItem = RestInputCurrentInstance.ContentType;
    }

    private void SetDescriptionBoxInitialProps()
    {
        // Clears the tooltip that TextBoxDescription_KeyPress sets when the length limit is hit.
        TextBoxDescription.ToolTip = string.Empty;
        RegularFont = FontStyles.Normal;
        HintFont = FontStyles.Italic;
    }

    private void SubscribeEvents()
    {
        // Each checkbox has both Checked and Unchecked routed to one handler, so toggling either
        // way updates the model.
        TextBoxDescription.TextChanged += TextBoxDescription_TextChanged;
        TextBoxDescription.KeyDown += TextBoxDescription_KeyPress;
        CheckBoxShowAdvanceFields.Checked += CheckBoxShowAdvanceFields_CheckedChanged;
        CheckBoxShowAdvanceFields.Unchecked += CheckBoxShowAdvanceFields_CheckedChanged;
        CheckBoxShowUserContextFields.Checked += CheckBoxShowUserContext_CheckedChanged;
        CheckBoxShowUserContextFields.Unchecked += CheckBoxShowUserContext_CheckedChanged;
        TextBoxDescription.GotFocus += TextBoxDescription_GotFocus;
        EnumComboxMethod.SelectionChanged += enumComboBox1_SelectedIndexChanged;
        TextBoxDescription.LostFocus += TextBoxDescription_LostFocus;
        checkBoxEnableSyncExec.Checked += CheckBoxEnableSyncExec_CheckedChanged;
        checkBoxEnableSyncExec.Unchecked += CheckBoxEnableSyncExec_CheckedChanged;
        checkBoxEnableASyncExec.Checked += CheckBoxEnableASyncExec_CheckedChanged;
        checkBoxEnableASyncExec.Unchecked += CheckBoxEnableASyncExec_CheckedChanged;
        buttoneEditDesc.Click += ButtoneEditDesc_Click;
        buttonCopyExampleURL.Click += ButtonCopyExampleURL_Click;
        comboBoxContentType.SelectionChanged += ComboBoxContentType_SelectedIndexChanged;
        comboBoxContentType.TextChanged += ComboBoxContentType_TextChanged;
        TextBoxResourcePath.TextChanged += textBoxResourcePath_TextChanged;
        checkBoxUniqueUploadFile.Checked += CheckBoxUniqueUploadFile_CheckedChanged;
        checkBoxUniqueUploadFile.Unchecked += CheckBoxUniqueUploadFile_CheckedChanged;
    }

    public SolidColorBrush TextBoxDescriptionBg
    {
        get { return (SolidColorBrush)Application.Current.FindResource("TextBoxReadOnlyMode"); }
    }

    private void ButtoneEditDesc_Click(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        HandleEditDescription();

        SetBackgroundColorForDescription();
    }

    private void SetBackgroundColorForDescription()
    {
        var DarkTheme = "TextBoxReadOnlyMode";
        var BackgroundColor = Brushes.Transparent;
        // Uses the "TextBoxReadOnlyMode" resource for a read-only box in dark mode or an editable
        // box in light mode; every other combination is transparent.
        if ((TextBoxDescription.IsReadOnly && IdeForm.VisualColorSchemaType == VisualThemes.DarkMode) || (!TextBoxDescription.IsReadOnly && IdeForm.VisualColorSchemaType == VisualThemes.LightMode))
        {
            BackgroundColor = (SolidColorBrush)Application.Current.FindResource(DarkTheme);
        }

        TextBoxDescription.Background = BackgroundColor;
        // Focuses the box and moves the caret to the end so the user can keep typing.
        TextBoxDescription.Focus();
        TextBoxDescription.SelectionStart = TextBoxDescription.Text.Length;
    }

    private void TextBoxDescription_KeyPress(object sender, KeyEventArgs e)
    {
        // Length + 1 > 259 means the box already holds 259 or more characters; every key except
        // Backspace is then swallowed. Pasted text does not pass through here and is cut in
        // TextBoxDescription_TextChanged instead.
        if (TextBoxDescription.Text.Length + 1 > 259 && e.Key != Key.Back)
        {
            TextBoxDescription.ToolTip = Localizable.Strings.LengthOfDesription;
            e.Handled = true;
            return;
        }
    }

    private void CheckBoxUniqueUploadFile_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        RestInputCurrentInstance.CreateUniqueFileForUpload = checkBoxUniqueUploadFile.IsChecked ?? false;
    }

    private void ComboBoxContentType_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Handles text typed into the editable combo: the typed value becomes both the selection
        // and the model's content type.
        var previousContentType = RestInputCurrentInstance.ContentType;
        comboBoxContentType.SelectedItem = comboBoxContentType.Text;
        RestInputCurrentInstance.ContentType = comboBoxContentType.Text;

        HandleInputLayoutReset(previousContentType);
        HandleMultipartRequestOptions();
    }

    private void HandleInputLayoutReset(string previousContentType)
    {
        // Request layouts are reset only on a real change; choosing the same type again, for
        // example application/json twice, keeps the existing layouts.
        if (previousContentType != RestInputCurrentInstance.ContentType)
        {
            RestInputCurrentInstance.ResetRequestLayouts();
        }
    }

    private void ComboBoxContentType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A null selection, which can occur while the item list is being replaced, is ignored.
        if (_ModifiedByRefresh || comboBoxContentType.SelectedItem == null)
        {
            return;
        }

        var previousContentType = RestInputCurrentInstance.ContentType;
        RestInputCurrentInstance.ContentType = comboBoxContentType.SelectedItem.ToString();

        HandleInputLayoutReset(previousContentType);
        HandleMultipartRequestOptions();
    }

    private void HandleMultipartRequestOptions()
    {
        // The multipart options group can be used only when ApiContentTypeChecker reports the
        // current content type as multipart.
        groupBoxMultipartOptions.IsEnabled = ApiContentTypeChecker.IsMultipartContentType(RestInputCurrentInstance.ContentType);
    }

    private void FillMethodComboBox()
    {
        // Lists every RestMethod except None.
        EnumComboxMethod.ItemsSource = Enum.GetValues(typeof(RestMethod))
            .Cast<RestMethod>()
            .Where(m => m != RestMethod.None)
            .ToList();
    }

    private void SetToolTipTexts()
    {
        checkBoxEnableSyncExec.ToolTip = Localizable.Strings.SyncRequestHelpText;
        AdvanceFieldTooltip.SetToolTipText(Localizable.Strings.AdvancedTooltip);
        UserContextTooltip.SetToolTipText(Localizable.Strings.UserContextTooltip);
        ResourceToolTip.SetToolTipText(Localizable.Strings.ResourceFieldHelpText);
        SyncToolTip.SetToolTipText(Localizable.Strings.SyncRequestHelpText);
        AsyncToolTip.SetToolTipText(Localizable.Strings.ASyncRequestHelpText);
        MethodToolTip.SetToolTipText(Localizable.Strings.UseTheNextScreenToBuildJSONRequestLayout);
        buttonCopyExampleURL.ToolTip = Localizable.Strings.CopyToClipboard;
    }

    private void HandleEditDescription()
    {
        RestInputCurrentInstance.AutoGeneratedDescription = !RestInputCurrentInstance.AutoGeneratedDescription;
        TextBoxDescription.IsReadOnly = RestInputCurrentInstance.AutoGeneratedDescription;
        TextBoxDescription.Focus();
        TextBoxDescription.SelectionStart = TextBoxDescription.Text.Length;
    }

    private void CheckBoxEnableASyncExec_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        HandleSyncAsyncCheckbox();
    }

    private void CheckBoxEnableSyncExec_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        HandleSyncAsyncCheckbox();
    }

    private void HandleSyncAsyncCheckbox()
    {
        // Unchecking both boxes re-checks Sync and stores Sync. That assignment raises Checked,
        // which re-enters this method: sync is now checked and async unchecked, so Sync is stored
        // again. Both checked stores Both; otherwise the single checked box decides.
        if (checkBoxEnableSyncExec.IsChecked == false && checkBoxEnableASyncExec.IsChecked == false)
        {
            checkBoxEnableSyncExec.IsChecked = true;
            RestInputCurrentInstance.RequestProcessingType = RequestProcessingType.Sync;
        }
        else if (checkBoxEnableSyncExec.IsChecked == true && checkBoxEnableASyncExec.IsChecked == true)
        {
            RestInputCurrentInstance.RequestProcessingType = RequestProcessingType.Both;
        }
        else if (checkBoxEnableSyncExec.IsChecked == true)
        {
            RestInputCurrentInstance.RequestProcessingType = RequestProcessingType.Sync;
        }
        else
        {
            RestInputCurrentInstance.RequestProcessingType = RequestProcessingType.Async;
        }

        // The example URL is built from the model, so it is refreshed after each processing-type
        // change.
        SetExampleURL();
    }

    private void TextBoxDescription_LostFocus(object sender, EventArgs e)
    {
        // Restores the italic placeholder when the box is left empty. This handler does not check
        // _ModifiedByRefresh; the resulting TextChanged returns early on the hint text, so the
        // placeholder is never stored as the description.
        if (string.IsNullOrEmpty(TextBoxDescription.Text))
        {
            TextBoxDescription.Text = Localizable.Strings.PublishedDescriptionHintText;
            TextBoxDescription.FontStyle = HintFont;
        }
    }

    private void TextBoxDescription_GotFocus(object sender, EventArgs e)
    {
        // Removes the placeholder on focus so the user starts from an empty box in normal font.
        if (TextBoxDescription.Text == Localizable.Strings.PublishedDescriptionHintText)
        {
            TextBoxDescription.Text = string.Empty;
            TextBoxDescription.FontStyle = RegularFont;
        }
    }

    private void HandlePublishingDescriptionHintText()
    {
        if (IsEmptyDescription() || IsEmptyResource())
        {
            TextBoxDescription.Text = Localizable.Strings.PublishedDescriptionHintText;
            TextBoxDescription.FontStyle = HintFont;
        }
        else
        {
            TextBoxDescription.Text = GetDescription();
            TextBoxDescription.FontStyle = RegularFont;
        }
    }

    private bool IsEmptyResource()
    {
        return string.IsNullOrWhiteSpace(RestInputCurrentInstance.Resource) && RestInputCurrentInstance.AutoGeneratedDescription;
    }

    private bool IsEmptyDescription()
    {
        // Counts as empty only in manual mode, where Description is what gets displayed.
        return string.IsNullOrEmpty(RestInputCurrentInstance.Description) && !RestInputCurrentInstance.AutoGeneratedDescription;
    }

    private string GetDescription()
    {
        if (!RestInputCurrentInstance.AutoGeneratedDescription)
        {
            return RestInputCurrentInstance.Description;
        }

        // Builds the text from the current model values, including the resource and method.
        var generator = new EndpointDescriptionGenerator(RestInputCurrentInstance);
        return generator.Generate();
    }

    private void ButtonCopyExampleURL_Click(object sender, EventArgs e)
    {
        // A blank example URL is not copied, so the clipboard keeps its earlier content.
        if (string.IsNullOrWhiteSpace(textBoxEampleURL.Text))
        {
            return;
        }

        Clipboard.SetText(textBoxEampleURL.Text);
    }


    private void CheckBoxShowUserContext_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // A null IsChecked is treated as false.
        RestInputCurrentInstance.ShowUserContextFields = CheckBoxShowUserContextFields.IsChecked ?? false;
    }

    private void CheckBoxShowAdvanceFields_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        RestInputCurrentInstance.ShowAdvanceRequestInfoFields = CheckBoxShowAdvanceFields.IsChecked ?? false;
    }

    private void TextBoxDescription_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The placeholder text is never written to the model.
        if (TextBoxDescription.Text.Equals(Localizable.Strings.PublishedDescriptionHintText))
        {
            return;
        }

        // Text up to 259 characters is stored trimmed. Longer text, for example a 300-character
        // paste, is cut to its first 258 characters, trimmed, stored and written back to the box.
        // That write raises TextChanged again, and the shorter text now takes the first branch.
        if (TextBoxDescription.Text.Length <= 259)
        {
            RestInputCurrentInstance.Description = TextBoxDescription.Text.Trim();
        }
        else
        {
            RestInputCurrentInstance.Description = TextBoxDescription.Text.Substring(0, 258).Trim();
            TextBoxDescription.Text = RestInputCurrentInstance.Description;
        }

        // Clears any error left by an earlier CanMoveNext once the user edits the description.
        ErrorHandlerWPF.ResetError(TextBoxDescription);
    }

    private void textBoxResourcePath_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Trims spaces from the box itself, so the model, the example URL and the generated
        // description never carry them.
        TextBoxResourcePath.Text = TextBoxResourcePath.Text.Trim();
        RestInputCurrentInstance.Resource = TextBoxResourcePath.Text;
        SetExampleURL();
        ErrorHandlerWPF.ResetError(TextBoxResourcePath);
        // Runs last because a generated description depends on the resource just stored.
        HandlePublishingDescriptionHintText();
    }

    private void enumComboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The combo item's display string is mapped back to a RestMethod through EnumProcessor's
        // description lookup.
        RestInputCurrentInstance.RestMethod = (RestMethod)EnumProcessor.GetValueForDescription(typeof(RestMethod), EnumComboxMethod.SelectedItem.ToString());

        // The method change then updates the layout tooltip, the description, and whether the
        // content type can be chosen.
        DisplayMethodToolTip();
        HandlePublishingDescriptionHintText();
        HandleContentTypeDisable();
    }

    private void HandleContentTypeDisable()
    {
        // GET requests cannot have a content type chosen, so the combo is disabled for them.
        comboBoxContentType.IsEnabled = RestInputCurrentInstance.RestMethod != RestMethod.Get;
    }

    private void DisplayMethodToolTip()
    {
        // The hint about building the JSON request layout is shown only for PUT, POST and PATCH.
        MethodToolTip.Visibility = RestInputCurrentInstance.RestMethod is RestMethod.Put or RestMethod.Post ||  RestInputCurrentInstance.RestMethod == RestMethod.Patch ? Visibility.Visible : Visibility.Collapsed;
    }

    protected override void RefreshView()
    {
        // While this flag is true, the handlers raised by the assignments below return early and
        // leave the model unchanged; it is cleared at the end.
        _ModifiedByRefresh = true;

        EnumComboxMethod.SelectedValue = RestInputCurrentInstance.RestMethod;

        DisplayMethodToolTip();

        // Fills the item list before the content-type selection is set, so that the model's value
        // is in the list.
        FillContentTypeCombo();

        TextBoxResourcePath.Text = RestInputCurrentInstance.Resource;
        // This raw value is then replaced by HandlePublishingDescriptionHintText below with either
        // the hint or the real or generated text.
        TextBoxDescription.Text = RestInputCurrentInstance.Description;
        CheckBoxShowAdvanceFields.IsChecked = RestInputCurrentInstance.ShowAdvanceRequestInfoFields;
        CheckBoxShowUserContextFields.IsChecked = RestInputCurrentInstance.ShowUserContextFields;
        if (!string.IsNullOrEmpty(RestInputCurrentInstance.ContentType))
        {
            comboBoxContentType.SelectedValue = RestInputCurrentInstance.ContentType;
        }
        checkBoxUniqueUploadFile.IsChecked = RestInputCurrentInstance.CreateUniqueFileForUpload;
        HandlePublishingDescriptionHintText();
        HandleMultipartRequestOptions();
        HandleContentTypeDisable();

        HandleSyncAsync();
        // Runs last, so the URL is built from the fully loaded model.
        SetExampleURL();

        _ModifiedByRefresh = false;
    }

    private void HandleSyncAsync()
    {
        // Only ever checks boxes: Sync checks the sync box, Async checks the async box, and any
        // other value, such as Both, checks both.
        if (RestInputCurrentInstance.RequestProcessingType == RequestProcessingType.Sync)
        {
            checkBoxEnableSyncExec.IsChecked = true;
        }
        else if (RestInputCurrentInstance.RequestProcessingType == RequestProcessingType.Async)
        {
            checkBoxEnableASyncExec.IsChecked = true;
        }
        else
        {
            checkBoxEnableSyncExec.IsChecked = checkBoxEnableASyncExec.IsChecked = true;
        }
    }

    private void SetExampleURL()
    {
        textBoxEampleURL.Text = GetExampleURL();
    }

    private string GetExampleURL()
    {
        // Passes a null document when there is no designer or document context.
        return ApiExampleUrlHelperDesignTime.GetCompleteUrl(DesignerContext?.DocumentContext?.Document, RestInputCurrentInstance);
    }

    bool IsDescriptionEmpty
    {
        // Text that is blank after trimming, or text equal to the placeholder, counts as no
        // description.
        get { return string.IsNullOrEmpty(TextBoxDescription.Text?.Trim())
                    || TextBoxDescription.Text == Localizable.Strings.PublishedDescriptionHintText; }
    }

    public bool CanMoveNext()
    {
        // Errors from an earlier call are cleared first, so only the current problems are shown.
        ErrorHandlerWPF.ResetError(TextBoxDescription);
        ErrorHandlerWPF.ResetError(TextBoxResourcePath);

        var isValid = true;
        var allowValidation = true;

        // The description and the resource are both checked, so both errors can appear together.
        if (IsDescriptionEmpty) 
        {
            ErrorHandlerWPF.SetError(TextBoxDescription, Localizable.Messages.DescriptionMustBeSpecified.Text, false);

            isValid = false;
        }

        if (string.IsNullOrEmpty(TextBoxResourcePath.Text))
        {
            ErrorHandlerWPF.SetError(TextBoxResourcePath, Localizable.Messages.ResourceMustBeSpecified.Text, false);
            // With no resource there is nothing to match against the path pattern, so that check
            // is skipped.
            isValid = allowValidation = false;
        }

        if (!allowValidation)
        {
            return isValid;
        }

        // A true result from VerifyResourcePathPattern marks the path with the special-characters
        // error. For example, an empty description with a resource path that passes this check
        // returns false, with only the description error shown.
        if (RestInputValidator.VerifyResourcePathPattern(TextBoxResourcePath.Text))
        {
            ErrorHandlerWPF.SetError(TextBoxResourcePath, Localizable.Messages.PathPrefixCannotControlURLSpecialCharacters.Text, false);
            isValid = false;
        }

        return isValid;
    }
}
