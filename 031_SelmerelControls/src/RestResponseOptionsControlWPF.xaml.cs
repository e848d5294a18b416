/*
 * Edits two parts of a REST data-flow item's response: what to return for an empty result (status
 * code, custom message and empty-body flag) and cursor pagination with a page size. Handlers write
 * user edits into EmptyResponseModel or ResponseOptions. RefreshView loads the item into the
 * controls with _ModifiedByRefresh set, so those handlers do nothing during a load. Handlers are
 * attached in the constructor, detached on Unloaded and attached again on Loaded. Choosing 204 No
 * Content clears and locks the message and empty-body controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Controls;
/// <summary>
/// Interaction logic for RestResponseOptionsControlWPF.xaml
/// </summary>
public partial class RestResponseOptionsControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Converts between status codes and the display strings in the empty-status combo.
    /// </summary>
    private readonly HttpStatusCodeLookup Lookup;

    public RestResponseOptionsControlWPF()
    {
        Lookup = new HttpStatusCodeLookup();
        InitializeComponent();
        SubscribeEvents();
        Loaded += OnLoaded;
        pictureBoxPagination.SetToolTipText(Localizable.Strings.PaginatioinGuideText);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The constructor has already attached the handlers, so removing them first stops the
        // first Loaded from attaching each one twice; removing a handler that is not attached does
        // nothing.
        UnsubscribeEvents();
        SubscribeEvents();
    }

    private DataflowItemDataRestResponse RestResponseItemData => (DataflowItemDataRestResponse)Action;

    #region Events
    private void SubscribeEvents()
    {
        comboBoxEmptyStatusCode.SelectionChanged += ComboBoxEmptyStatusCode_SelectedIndexChanged;
        textBoxEmptyMessage.TextChanged += TextBoxEmptyMessage_TextChanged;
        checkBoxEmptyResponseBody.Unchecked += CheckBoxEmptyResponseBody_CheckedChanged;
        checkBoxEmptyResponseBody.Checked += CheckBoxEmptyResponseBody_CheckedChanged;
        enableCursorPagination.Checked += EnableCursorPagination_CheckedChanged;
        enableCursorPagination.Unchecked += EnableCursorPagination_CheckedChanged;
        numericUpDownPageSize.ValueChanged += NumericUpDownPageSize_ValueChanged;
        // All handlers are removed on Unloaded and attached again on Loaded, so a control that is
        // loaded again still reacts to edits.
        Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        UnsubscribeEvents();
    }

    private void UnsubscribeEvents()
    {
        comboBoxEmptyStatusCode.SelectionChanged -= ComboBoxEmptyStatusCode_SelectedIndexChanged;
        textBoxEmptyMessage.TextChanged -= TextBoxEmptyMessage_TextChanged;
        checkBoxEmptyResponseBody.Unchecked -= CheckBoxEmptyResponseBody_CheckedChanged;
        checkBoxEmptyResponseBody.Checked -= CheckBoxEmptyResponseBody_CheckedChanged;
        enableCursorPagination.Checked -= EnableCursorPagination_CheckedChanged;
        enableCursorPagination.Unchecked -= EnableCursorPagination_CheckedChanged;
        numericUpDownPageSize.ValueChanged -= NumericUpDownPageSize_ValueChanged;
        // OnUnloaded removes itself as well, because SubscribeEvents adds it again on every load.
        Unloaded -= OnUnloaded;
    }

    private void CheckBoxEmptyResponseBody_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // A null check state counts as unchecked.
        RestResponseItemData.EmptyResponseModel.IsEmptyBody = checkBoxEmptyResponseBody.IsChecked ?? false;

        if (checkBoxEmptyResponseBody.IsChecked ?? false)
        {
            // Only the message box is locked; the check box stays usable so the user can uncheck
            // it again.
            textBoxEmptyMessage.IsEnabled = false;
        }
        else
        {
            // Unchecking enables both the message box and the check box.
            EnableEmptyResponseConfiguration();
        }
    }

    private void EnableEmptyResponseConfiguration()
    {
        textBoxEmptyMessage.IsEnabled = true;
        checkBoxEmptyResponseBody.IsEnabled = true;
    }

    private void TextBoxEmptyMessage_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        RestResponseItemData.EmptyResponseModel.CustomErrorMessage = textBoxEmptyMessage.Text;
    }

    private void ComboBoxEmptyStatusCode_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh || comboBoxEmptyStatusCode?.SelectedItem == null)
            return;

        // The check-box handlers are detached while DisableEmptyResponseConfiguration unchecks the
        // box. Without this, that programmatic uncheck would write IsEmptyBody and call
        // EnableEmptyResponseConfiguration, leaving the message box enabled.
        checkBoxEmptyResponseBody.Checked -= CheckBoxEmptyResponseBody_CheckedChanged;
        checkBoxEmptyResponseBody.Unchecked -= CheckBoxEmptyResponseBody_CheckedChanged;
        // Picking the 204 entry gives HttpStatusCode.NoContent, which locks the other controls;
        // any other code unlocks them.
        var selectedStatusCode = Lookup.GetCodeByValue(comboBoxEmptyStatusCode.SelectedItem.ToString());
        RestResponseItemData.EmptyResponseModel.StatusCode = selectedStatusCode;

        if (selectedStatusCode == System.Net.HttpStatusCode.NoContent)
        {
            DisableEmptyResponseConfiguration();
        }
        else
        {
            EnableEmptyResponseConfiguration();
        }
        // The handlers are attached again only after the check-box state has settled.
        checkBoxEmptyResponseBody.Checked += CheckBoxEmptyResponseBody_CheckedChanged;
        checkBoxEmptyResponseBody.Unchecked += CheckBoxEmptyResponseBody_CheckedChanged;
    }

    private void DisableEmptyResponseConfiguration()
    {
        textBoxEmptyMessage.IsEnabled = false;
        // TextChanged is still attached, so clearing the box also sets CustomErrorMessage to an
        // empty string.
        textBoxEmptyMessage.Text = string.Empty;
        checkBoxEmptyResponseBody.IsChecked = false;
        checkBoxEmptyResponseBody.IsEnabled = false;
    }

    #endregion

    #region
    private void NumericUpDownPageSize_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // Convert.ToInt32 turns the control's value into the integer page size stored on the item.
        RestResponseItemData.ResponseOptions.PageSize = Convert.ToInt32(numericUpDownPageSize.Value);
    }

    private void EnableCursorPagination_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        // Comparing with true maps a null check state to None.
        if (enableCursorPagination.IsChecked == true)
        {
            RestResponseItemData.ResponseOptions.PaginationPattern = RestPaginationPattern.Cursor;
        }
        else
        {
            RestResponseItemData.ResponseOptions.PaginationPattern = RestPaginationPattern.None;
        }

        // The page size stays editable only while cursor pagination is on.
        numericUpDownPageSize.IsEnabled = enableCursorPagination.IsChecked == true;
    }
    #endregion

    protected override void RefreshView()
    {
        _ModifiedByRefresh = true;
        // Both fill methods run under the refresh flag, so the values they set are not written
        // back to the item.
        FillEmptyResponseConfiguration();
        SetPaginationInfo();

        _ModifiedByRefresh = false;

    }

    private void FillEmptyResponseConfiguration()
    {
        var emptyResponseConfig = RestResponseItemData.EmptyResponseModel;
        // Items are assigned before SelectedItem so the stored code's display string can be
        // matched.
        comboBoxEmptyStatusCode.ItemsSource = Lookup.EmptyResponseCodes.Values.ToArray();
        comboBoxEmptyStatusCode.SelectedItem = Lookup.GetEmptyResponseCodeWithMessage(emptyResponseConfig.StatusCode);
        textBoxEmptyMessage.Text = emptyResponseConfig.CustomErrorMessage;
        checkBoxEmptyResponseBody.IsChecked = emptyResponseConfig.IsEmptyBody;

        // Both controls are locked for 204, and only the message box for an empty body, matching
        // the rules the handlers apply on user changes.
        if (emptyResponseConfig.StatusCode == System.Net.HttpStatusCode.NoContent)
        {
            textBoxEmptyMessage.IsEnabled = false;
            checkBoxEmptyResponseBody.IsEnabled = false;
        }
        else
        {
            checkBoxEmptyResponseBody.IsEnabled = true;
            textBoxEmptyMessage.IsEnabled = !emptyResponseConfig.IsEmptyBody;
        }       
    }
    private void SetPaginationInfo()
    {
        if (RestResponseItemData.ResponseOptions.PaginationPattern  == RestPaginationPattern.Cursor)
        {
            numericUpDownPageSize.IsEnabled = true;
            enableCursorPagination.IsChecked = true;
            numericUpDownPageSize.Value = RestResponseItemData.ResponseOptions.PageSize;
        }
        else
        {
            numericUpDownPageSize.IsEnabled = false;
            enableCursorPagination.IsChecked = false;
            // With pagination off the box shows 10, but the item's PageSize keeps its stored value
            // because the value handler is suppressed.
            numericUpDownPageSize.Value = 10;
        }
    }

    protected override void LocalizeStrings()
    {
        // The base strings are set first, then the two pagination labels.
        base.LocalizeStrings();
        labelPageSize.Content = Localizable.Strings.PaginationLabel;
        groupBoxPagination.Header = Localizable.Strings.ConfigurePagination;
    }
}
