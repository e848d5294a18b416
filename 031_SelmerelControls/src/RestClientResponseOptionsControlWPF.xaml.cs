/*
 * Edits the response options of a REST OpenAPI dataflow item through six checkboxes, each paired
 * with a tooltip icon. RefreshView copies the item's current values into the checkboxes, and each
 * checkbox's Click handler writes its checked state back to one property of the item. Handlers do
 * nothing when the edited item is not a DataflowItemDataRestOpenApi, or while a refresh is
 * running, which the shared _refreshing flag marks.
 */
using Selmerel.BaseControls;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using System;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for RestClientResponseOptionsControlWPF.xaml
/// This control is responsible for providing the response options for the REST dataflow item.
/// </summary>
public partial class RestClientResponseOptionsControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Set only for the span of RefreshView; every Click handler checks it and returns without
    /// writing while it is true.
    /// </summary>
    private bool _refreshing;

    /// <summary>
    /// Uses an "as" cast, so it is null when Action is null or holds another item type; every
    /// method below checks for null before touching options.
    /// </summary>
    private DataflowItemDataRestOpenApi CurrentInstance => Action as DataflowItemDataRestOpenApi;

    public RestClientResponseOptionsControlWPF()
    {
        InitializeComponent();
        // Runs after InitializeComponent, because the checkbox fields are only assigned once the
        // XAML has loaded.
        InitializeResponseEvents();
        SetTooltipText();
    }
    
    /// <summary>
    /// Hooks Click rather than Checked or Unchecked; the pairing of checkbox to handler here
    /// decides which property each box writes.
    /// </summary>
    private void InitializeResponseEvents()
    {
        ChkIncludeRawBytes.Click += CheckBoxIncludeRawBytes_CheckedChanged;
        ChkIncludeContentString.Click += CheckBoxIncludeContentAsString_CheckedChanged;
        ChkIncludeRawRequest.Click += CheckBoxIncludeRawReq_CheckedChanged;
        ChkIncludeResponseHeaders.Click += CheckBoxIncludeResponseHeaders_CheckedChanged;
        ChkIgnoreStatusCodes.Click += CheckBoxIgnoreCodes_CheckedChanged;
        ChkUniqueFilesForDownloads.Click += CheckBoxDownloadUniqueFile_CheckedChanged;
    }
    
    /// <summary>
    /// Copies values from the item into the checkboxes, the reverse direction of the handlers; it
    /// leaves the boxes untouched when there is no matching item.
    /// </summary>
    private void AssignResponseOptions()
    {
        if (CurrentInstance == null)
        {
            return;
        }

        // IgnoreErrorStatusCode sits on the item itself, while the other five values come from its
        // ResponseLayoutOptions.
        ChkIgnoreStatusCodes.IsChecked = CurrentInstance.IgnoreErrorStatusCode;
        ChkIncludeRawBytes.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeRawBytes;
        ChkIncludeContentString.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeContentAsString;
        ChkIncludeResponseHeaders.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders;
        ChkUniqueFilesForDownloads.IsChecked = CurrentInstance.ResponseLayoutOptions.SaveDownloadedFilesAsUnique;
        ChkIncludeRawRequest.IsChecked = CurrentInstance.ResponseLayoutOptions.IncludeRawRequest;
    }
    
    private void CheckBoxIncludeRawReq_CheckedChanged(object sender, EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }
        
        if (_refreshing)
        {
            return;
        }
        
        // GetValueOrDefault maps an indeterminate (null) IsChecked to false, so a box in that
        // third state stores false.
        CurrentInstance.ResponseLayoutOptions.IncludeRawRequest = ChkIncludeRawRequest.IsChecked.GetValueOrDefault();
    }

    private void CheckBoxDownloadUniqueFile_CheckedChanged(object sender, System.EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }

        if (_refreshing)
        {
            return;
        }

        CurrentInstance.ResponseLayoutOptions.SaveDownloadedFilesAsUnique = ChkUniqueFilesForDownloads.IsChecked.GetValueOrDefault();
    }

    private void CheckBoxIgnoreCodes_CheckedChanged(object sender, System.EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }

        if (_refreshing)
        {
            return;
        }

        // Writes to the item directly rather than to ResponseLayoutOptions, matching where
        // AssignResponseOptions reads this value.
        CurrentInstance.IgnoreErrorStatusCode = ChkIgnoreStatusCodes.IsChecked.GetValueOrDefault();
    }

    private void CheckBoxIncludeContentAsString_CheckedChanged(object sender, System.EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }

        if (_refreshing)
        {
            return;
        }

        CurrentInstance.ResponseLayoutOptions.IncludeContentAsString = ChkIncludeContentString.IsChecked.GetValueOrDefault();
    }

    private void CheckBoxIncludeResponseHeaders_CheckedChanged(object sender, System.EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }

        if (_refreshing)
        {
            return;
        }

        CurrentInstance.ResponseLayoutOptions.IncludeResponseHeaders = ChkIncludeResponseHeaders.IsChecked.GetValueOrDefault();
    }
    
    private void CheckBoxIncludeRawBytes_CheckedChanged(object sender, System.EventArgs e)
    {
        if (CurrentInstance == null)
        {
            return;
        }

        if (_refreshing)
        {
            return;
        }

        CurrentInstance.ResponseLayoutOptions.IncludeRawBytes = ChkIncludeRawBytes.IsChecked.GetValueOrDefault();
    }

    /// <summary>
    /// Raises the flag around the copy so any handler run during it leaves the item unchanged, then
    /// clears it so later user clicks are written back.
    /// </summary>
    protected override void RefreshView()
    {
        _refreshing = true;

        AssignResponseOptions();

        _refreshing = false;
    }
    
    /// <summary>
    /// Gives each of the six icons its localized tooltip text and then shows it, one icon per
    /// checkbox.
    /// </summary>
    private void SetTooltipText()
    {
        IconIgnoreStatusCodes.SetToolTipText(Strings.tooltipIgnoreHTTPStatusCode);
        IconIgnoreStatusCodes.ShowIcon();
        
        IconIncludeContentString.SetToolTipText(Strings.tooltipIncludeContentAsString);
        IconIncludeContentString.ShowIcon();
        
        IconIncludeResponseHeaders.SetToolTipText(Strings.tooltipIncludeResponseAsHeaders);
        IconIncludeResponseHeaders.ShowIcon();
        
        IconIncludeRawBytes.SetToolTipText(Strings.tooltipIncludeRawBytes);
        IconIncludeRawBytes.ShowIcon();
        
        IconIncludeRawRequest.SetToolTipText(Strings.tooltipIncludeRawRequest);
        IconIncludeRawRequest.ShowIcon();
        
        IconUniqueFilesForDownloads.SetToolTipText(Strings.tooltipCreateUniqueFilesForDownloads);
        IconUniqueFilesForDownloads.ShowIcon();
    }
}
