/*
 * Grid editor for REST parameter layouts. Cell edits, combo changes and checkbox clicks are handed
 * to RestLayoutEditorHelper, which decides the outcome, and the editor is marked as changed. Each
 * column's meaning comes from the FieldPropertyInfo kept in its header Tag. Selected rows can be
 * deleted after a confirmation, but the new-row placeholder and path variables of the resource are
 * kept.
 */
using QuaneniaSoftware.Windows.Controls.DataGrid;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RestApiHelper = Selmerel.Core.RestApiHelper;

namespace Selmerel.Controls;

public class RestLayoutEditorControlWPF : LayoutEditorControlWPF
{
    /// <summary>
    /// Built with this control, so the helper can act on the editor it serves.
    /// </summary>
    private RestLayoutEditorHelper _restLayoutEditorHelper;

    public bool IsRestSharedConnection { get; set; } = false;

    public bool IsRestOpenApi { get; set; }


    public RestLayoutEditorControlWPF()
    {
        _restLayoutEditorHelper = new RestLayoutEditorHelper(this);
        
        // Extended selection lets several rows be chosen for DeleteSelectedRestParameterRows.
        dataGridView.SelectionMode = DataGridSelectionMode.Extended;
        dataGridView.BeginningEdit += DataGridView_PreparingCellForEdit;
        dataGridView.OnBooleanCheckBoxColumnClicked += OnBooleanCheckBoxColumnClick;
        dataGridView.ComboBoxSelectionChanged += DataGridView_ComboBoxSelectionChanged;
    }

    private void DataGridView_ComboBoxSelectionChanged(object sender, ComboSelectionEventArgs e)
    {
        if (e.Field is not RecordField recordField)
            return;

        // The column is read from the grid's current cell, because the event args carry only the
        // field.
        var columnInfo = GetFieldPropertyInfo(dataGridView.CurrentCell.Column);

        if (recordField is null || columnInfo is null) return;

        // No edit args are passed, so the helper has no Cancel flag to set for combo changes.
        _restLayoutEditorHelper.HandleEditing(null, recordField, columnInfo);
    }

    private void OnBooleanCheckBoxColumnClick(CheckBox checkBox, RoutedEventArgs e)
    {
        if (dataGridView.CurrentItem is not RecordField recordField)
            return;

        var row = dataGridView.GetRow(recordField);

        var column = dataGridView.CurrentCell.Column;

        var columnInfo = GetFieldPropertyInfo(dataGridView.CurrentCell.Column);

        // Only the include, override-inherited and shared-connection response-status columns go on
        // to the helper.
        if (DonotContainApplicableField(columnInfo))
            return;

        // Synthesized args let the helper cancel a checkbox toggle the same way it cancels a real
        // edit.
        var editEventArgs = new DataGridBeginningEditEventArgs(column, row, new());

        _restLayoutEditorHelper.HandleEditing(editEventArgs, recordField, columnInfo);
        
        if (checkBox.IsChecked == false)
        {
            // Unchecking clears the field's ParameterKey before the cancel check runs.
            recordField.ParameterKey = string.Empty;
        }

        // When the helper cancels, the box is forced back to unchecked, so the toggle is refused
        // rather than reverted; otherwise the box keeps the state the user clicked.
        if (editEventArgs.Cancel)
            checkBox.IsChecked = false;
        // The editor is marked as changed even when the toggle was refused.
        HasChanges = true;
    }

    private bool DonotContainApplicableField(FieldPropertyInfo columnInfo)
    {
        return (columnInfo.FieldPropertyType != FieldPropertyTypes.RestParameterInclude &&
               columnInfo.FieldPropertyType != FieldPropertyTypes.OverrideInheritedParameter &&
               columnInfo.FieldPropertyType != FieldPropertyTypes.RecordFieldSharedConnectionResponseStatus);
    }

    void DataGridView_PreparingCellForEdit(object sender, DataGridBeginningEditEventArgs e)
    {
        // Rows without a RecordField and columns without tag metadata never reach the helper.
        var recordField = e.Row.DataContext as RecordField;
        var columnInfo = GetFieldPropertyInfo(e.Column);

        if (recordField is null || columnInfo is null) return;
        _restLayoutEditorHelper.HandleEditing(e, recordField, columnInfo);
        HasChanges = true;
    }

    /// <summary>
    /// The fields are copied into an ObservableCollection of RecordField.
    /// DeleteSelectedRestParameterRows returns early for any other ItemsSource type.
    /// </summary>
    protected override IList GetItemSource(BaseLayout meta) => new ObservableCollection<RecordField>(meta.Fields.Cast<RecordField>().ToArray());

    public void DeleteSelectedRestParameterRows(SelmerelDataGridWpf grid)
    {
        var inputViewIndexesToDelete = grid.SelectedItems.OfType<RecordField>().Cast<RecordField>()
            .Select(record => record.Index).ToList();

        var confirmationMessage = inputViewIndexesToDelete.Count == 1
            ? Localizable.Messages.ApiParameterDeleteConfirmation.Text
            : Localizable.Messages.ApiMultipleParametersDeleteConfirmation.Text;

        // An empty selection returns before any prompt is shown. The confirmation comes before the
        // CanUserDeleteRows check, so a grid that cannot delete rows still asks first.
        if (inputViewIndexesToDelete.Count == 0 || InfoBoxWPF.ShowYesNo(confirmationMessage)
             != MessageBoxResult.Yes)
        {
            return;
        }

        if (!grid.CanUserDeleteRows)
        {
            return;
        }

        if (grid.ItemsSource is not ObservableCollection<RecordField> collection)
        {
            return;
        }

        var selectedModelItems = grid.SelectedItems.OfType<RecordField>().ToList();
        var itemsToDelete = new List<BaseField>();

        foreach (var selectedItem in selectedModelItems)
        {
            var row = grid.GetRow(selectedItem);
            if (grid.IsNewRow(row))
            {
                continue;
            }

            // A row is marked for deletion when its context is not a RecordField or IsInherited is
            // true, and only if it is not a path variable.
            if (row.DataContext is not RecordField || IsInherited(row))
            {
                if (!IsUrlParameter(row))
                    itemsToDelete.Add(selectedItem);
            }
        }

        foreach (var item in itemsToDelete)
        {
            // Rows are removed from LayoutSource, and then the tree is refreshed and a metadata
            // change is raised.
            LayoutSource.Remove(item);
        }

        RefreshTree();
        RaiseMetaModified();
    }

    private bool IsInherited(DataGridRow row)
    {
        var isInherited = false;

        if (row == null)
            return false;

        // Without the override-inherited column, every row counts as deletable.
        if (!IsOverrideInheritedParameterColumnPresent)
            return true;

        if (row.DataContext is RecordField recordField)
        {
           // With that column present, shared-connection parameters are kept and all other fields
           // are deletable.
           isInherited =!recordField.IsSharedConnectionParameter;
        }
        
        return isInherited;
    }

    private bool IsUrlParameter(DataGridRow row)
    {
        var recordField = row?.DataContext as RecordField;

        return (recordField != null && IsUrlParam(recordField));
    }

    private bool IsUrlParam(RecordField recordField)
    {
        // Only named path-located fields of an OpenAPI item with a non-empty Resource are checked.
        if (!IsInResource(recordField)) return false;

        DataflowItemDataRestOpenApi data = (DataflowItemDataRestOpenApi)ItemData;
        // The path variables are parsed from the base URL and resource, then matched to the field
        // by name.
        var urlApiParams = RestApiHelper.GetUrlParametersFromApiResourcePath(data?.BaseUrl, data?.Resource);
        
        var keyValuePair = urlApiParams?.FirstOrDefault(x => x.Name == recordField.Name);
        if (keyValuePair == null)
            return false;

        // A warning is shown for each protected row, so selecting two path variables shows two
        // warnings.
        InfoBoxWPF.ShowWarning(FindParentWindow(Parent), Localizable.Messages.CannnotRemoveAPathVariable.Text);

        return true;
    }

    private bool IsInResource(RecordField recordField)
    {
        if (!string.IsNullOrEmpty(recordField.Name) && recordField.ParameterType == RestParameterLocationType.Path)
        {
            if (ItemData is DataflowItemDataRestOpenApi data)
            {
                return !string.IsNullOrEmpty(data.Resource);
            }
        }

        return false;
    }

    protected override Task ValidateRowAsync(DataGridRow row, BaseField baseField, int index, LayoutVerificationContext lvc)
    {
        // The base task is not awaited, and this override returns a completed task at once.
        base.ValidateRowAsync(row, baseField, index, lvc);

        // Validation always uses the RestParameterInclude column, found by its description as the
        // header text.
        var pagePositionColumn = GetFieldPropertyInfo();

        if (baseField is null || pagePositionColumn is null) return Task.CompletedTask;

        _restLayoutEditorHelper.Validate(row, baseField, pagePositionColumn);
        return Task.CompletedTask;
    }

    private FieldPropertyInfo GetFieldPropertyInfo(DataGridColumn column)
    {
        if (column == null) return null;
        // Column metadata lives in the header's Tag, as a FieldPropertyInfo.
        return (column.Header as ColumnHeaderWithTag).Tag as FieldPropertyInfo;
    }

    private FieldPropertyInfo GetFieldPropertyInfo()
    {
        var column = dataGridView.GetColumn(Selmerel.Core.EnumProcessor
            .GetDescription(FieldPropertyTypes.RestParameterInclude));

        return GetFieldPropertyInfo(column);
    }

}
