/*
 * Hosts ApiPaginationControl, which edits the pagination settings of the
 * DataflowItemDataRestOpenApi held in Action. RefreshView passes the item to the control.
 * ValidateEx checks the control's pagination fields: if they pass, it copies them back to the item
 * and returns true; otherwise it shows the collected messages in an error box and returns false.
 */
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.RestApi;
using Selmerel.Core;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for PageRestApiPaginationControlWPF.xaml
/// </summary>
public partial class PageRestApiPaginationControlWPF : BaseDataFlowItemEditorControlWPF
{
  
    public PageRestApiPaginationControlWPF()
    {
        InitializeComponent();
    }

    private DataflowItemDataRestOpenApi ItemData => Action as DataflowItemDataRestOpenApi;

    private PaginationFieldsBase PaginationFields => ItemData?.PaginationFields;

    protected override void RefreshView()
    {
        // When Action is not that type, the control keeps whatever item it had before.
        if (ItemData != null)
        {
            ApiPaginationControl.ItemData = ItemData;
        }
    }

    public bool ValidateEx()
    {
        var validationMessages = new List<string>();
        // If the control has no item, Validate is never called and the error path runs with an
        // empty message list.
        if (ApiPaginationControl.ItemData != null 
            && ApiPaginationControl.ItemData.PaginationFields.Validate(validationMessages))
        {
            SavePaginationInfo();
            return true;
        }
        // The messages are joined one per line into a single error box.
        InfoBoxWPF.ShowError(validationMessages.ToDelimitedString("\n"));
        return false;
    }

    private void SavePaginationInfo()
    {
        var paginationFields = ApiPaginationControl.ItemData?.PaginationFields;

        if (ItemData != null)
        {
            // Writes the control's PaginationFields to the item. This is skipped when Action is
            // not a DataflowItemDataRestOpenApi.
            ItemData.PaginationFields = paginationFields;
        }
    }
}
