/*
 * Works out which parameter cells the user may edit in the row being edited in a REST layout
 * editor grid, and shows the result by painting cells grey or clear and switching their edit
 * state. HandleEditing receives the beginning-edit event and picks a path from the editor
 * control's flags. On the API-client path, an edit that passes the column rules runs Validate,
 * which reads the override flag from the grid and locks or opens a fixed set of cells. Cells are
 * found by matching column header text to enum descriptions, in the row under the mouse pointer.
 */
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using DataGridRow = System.Windows.Controls.DataGridRow;

namespace Selmerel.Controls.DataTransfer;

public class RestLayoutEditorHelper
{
    /// <summary>
    /// Editor control that supplies the grid and the mode flags that HandleEditing reads.
    /// </summary>
    private RestLayoutEditorControlWPF? _restLayoutEditorControl;

    public RestLayoutEditorHelper(RestLayoutEditorControlWPF restLayoutEditorControl)
    {
        _restLayoutEditorControl = restLayoutEditorControl;
    }

    private SelmerelDataGridWpf? dataGridView
    {
        get { return _restLayoutEditorControl?.dataGridView; }
    }

    private DataGridRow? _CurrentRow;

    /// <summary>
    /// Each read asks for the row under the current mouse position, so ToggleCellReadOnly acts on
    /// whichever row the pointer is over, and gets null when it is over no row.
    /// </summary>
    private DataGridRow? CurrentRow
    {
        get => DeleteCommandDisplayHandler.GetRowFromMousePosition(dataGridView);
        set => _CurrentRow = value;
    }

    private void HandlingForRestClient(BaseField field, FieldPropertyTypes columnInfoFieldPropertyType)
    {
        string headerCaption =
            GetRestClientParameterHeaders(FieldPropertyTypes.InheritedParameter);

        CheckHandleColumns(field, headerCaption);

    }

    /// <summary>
    /// The column is picked by comparing each header's text with cellColName, and its DisplayIndex
    /// is then used as the position in Columns. The cell is the parent of that column's content
    /// element for the row. Returns null when there is no row, no header matches, or the content's
    /// parent is not a DataGridCell.
    /// </summary>
    private DataGridCell? GetDataGridCell(string cellColName)
    {
        DataGridRow? gridRow = CurrentRow;
        if (gridRow == null)
        {
            return null;
        }

        var columnPosition = dataGridView.Columns.FirstOrDefault(c => c.Header.ToString() == cellColName)?.DisplayIndex;
        if (columnPosition == null)
        {
            return null;
        }


        DataGridCell? dfCell =
            dataGridView.Columns[columnPosition.Value].GetCellContent(gridRow)?.Parent as DataGridCell;

        return dfCell;
    }

    /// <summary>
    /// Shared-connection parameters take their cell states from the override cell. For any other
    /// field, the override flag is cleared on the UI thread, and the override and inherited cells
    /// are greyed and taken out of edit mode. This matches AllowedApiClientParamColumnEditing,
    /// which never lets such a field edit those two columns.
    /// </summary>
    private void CheckHandleColumns(BaseField field, string inheritedColumnHeader)
    {
        bool overrideInheritedParameter;
        RecordField? recField = field as RecordField;
        if (recField != null && recField.IsSharedConnectionParameter == true)
        {

            overrideInheritedParameter = GetOverrideInheritedParameterCellValue(field);
            HandleSharedYesAndOverRideCheck(field, overrideInheritedParameter);
            return;
        }


        dataGridView.InvokeOnUiThreadIfRequired(() =>
        {
            (field as RecordField).OverrideInheritedParameter = false;
        });

        string overrideHeader = GetRestClientParameterHeaders(FieldPropertyTypes.OverrideInheritedParameter);
        ToggleCellReadOnly(overrideHeader, true);

        ToggleCellReadOnly(inheritedColumnHeader, true);


    }


    /// <summary>
    /// The cell is looked up by the enum member name rather than its description. Its text is
    /// parsed as a boolean, and null, empty or unparsable text gives false. Example: "True" gives
    /// true, "1" gives false.
    /// </summary>
    private bool GetOverrideInheritedParameterCellValue(BaseField field)
    {
        string overrideInheritedParameterCellValue =
         dataGridView.GetCellValue(field, FieldPropertyTypes.OverrideInheritedParameter.ToString())?.ToString();

        bool canOverrideCellValue = false;
        if (!string.IsNullOrEmpty(overrideInheritedParameterCellValue))
        { bool.TryParse(overrideInheritedParameterCellValue, out canOverrideCellValue); }
        return canOverrideCellValue;
    }

    private void HandleSharedYesAndOverRideCheck(BaseField field, bool canOverrideCellValue)
    {

        if (canOverrideCellValue)
        {
            HandleSharedActionOverride(canOverrideCellValue);
            return;
        }

        HandleNewRestClientParameter(canOverrideCellValue);
    }

    /// <summary>
    /// Override unchecked: only the override cell is opened, which matches ColumnAllowedForEditing.
    /// The parameter type, user name, environment name, inherited, API key and location cells are
    /// locked.
    /// </summary>
    private void HandleNewRestClientParameter(bool canOverrideCellValue)
    {
        string overrideInheritedParameterHeader =
            GetRestClientParameterHeaders(FieldPropertyTypes.OverrideInheritedParameter);

        string parameterTypeHeader =
            GetRestClientParameterHeaders(FieldPropertyTypes.ParameterType);

        string usernameHeader = GetRestClientParameterHeaders(FieldPropertyTypes.Username);

        string environmentParameterNameHeader = GetRestClientParameterHeaders(FieldPropertyTypes.SharedConnectionEnvironmentParameterName);

        string inheritedParameterHeader = GetRestClientParameterHeaders(FieldPropertyTypes.InheritedParameter);

        string apiKeyHeader = GetRestClientParameterHeaders(FieldPropertyTypes.AddApiKeyTo);

        string locationHeader = GetRestClientParameterHeaders(FieldPropertyTypes.RestParameterLocation);



        ToggleCellReadOnly(overrideInheritedParameterHeader, false);
        ToggleCellReadOnly(parameterTypeHeader, true);
        ToggleCellReadOnly(usernameHeader, true);
        ToggleCellReadOnly(environmentParameterNameHeader, true);

        ToggleCellReadOnly(inheritedParameterHeader, true);
        ToggleCellReadOnly(apiKeyHeader, true);
        ToggleCellReadOnly(locationHeader, true);
    }

    /// <summary>
    /// Override checked: the override cell itself is locked, and the environment parameter name and
    /// location cells are opened. The parameter type, user name, inherited and API key cells stay
    /// locked.
    /// </summary>
    private void HandleSharedActionOverride(bool canOverrideCellValue)
    {
        string overrideInheritedParameterHeader =
            GetRestClientParameterHeaders(FieldPropertyTypes.OverrideInheritedParameter);

        string parameterTypeHeader =
            GetRestClientParameterHeaders(FieldPropertyTypes.ParameterType);

        string usernameHeader = GetRestClientParameterHeaders(FieldPropertyTypes.Username);

        string environmentParameterNameHeader = GetRestClientParameterHeaders(FieldPropertyTypes.SharedConnectionEnvironmentParameterName);

        string inheritedParameterHeader = GetRestClientParameterHeaders(FieldPropertyTypes.InheritedParameter);

        string apiKeyHeader = GetRestClientParameterHeaders(FieldPropertyTypes.AddApiKeyTo);

        string locationHeader = GetRestClientParameterHeaders(FieldPropertyTypes.RestParameterLocation);



        ToggleCellReadOnly(overrideInheritedParameterHeader, true);
        ToggleCellReadOnly(parameterTypeHeader, true);
        ToggleCellReadOnly(usernameHeader, true);
        ToggleCellReadOnly(environmentParameterNameHeader, false);

        ToggleCellReadOnly(inheritedParameterHeader, true);
        ToggleCellReadOnly(apiKeyHeader, true);
        ToggleCellReadOnly(locationHeader, false);
    }

    /// <summary>
    /// Read-only means a LightGrayBrushColor background and leaving edit mode; editable means a
    /// transparent background and entering edit mode. Does nothing when no cell is found, for
    /// example when the header is null.
    /// </summary>
    private void ToggleCellReadOnly(string header, bool setReadOnly)
    {

        DataGridCell? dataGridCell = GetDataGridCell(header);
        if (dataGridCell == null)
        {
            return;
        }

        dataGridCell.Background = setReadOnly ? LightGrayBrushColor : System.Windows.Media.Brushes.Transparent;

        dataGridCell.IsEditing = !setReadOnly;
    }

    private System.Windows.Media.Brush LightGrayBrushColor;

    /// <summary>
    /// Maps eight property types to their description text, which GetDataGridCell compares with the
    /// header text. Any other value, such as MethodType or Required, gives null, so no cell is
    /// found.
    /// </summary>
    private string? GetRestClientParameterHeaders(FieldPropertyTypes propertyTypes)
    {
        string? colName = propertyTypes switch
        {
            FieldPropertyTypes.AddApiKeyTo => FieldPropertyTypes.AddApiKeyTo.GetDescription(),
            FieldPropertyTypes.Username => FieldPropertyTypes.Username.GetDescription(),
            FieldPropertyTypes.InheritedParameter => FieldPropertyTypes.InheritedParameter.GetDescription(),
            FieldPropertyTypes.ParameterType => FieldPropertyTypes.ParameterType.GetDescription(),
            FieldPropertyTypes.RestParameterLocation => FieldPropertyTypes.RestParameterLocation.GetDescription(),
            FieldPropertyTypes.OverrideInheritedParameter => FieldPropertyTypes.OverrideInheritedParameter.GetDescription(),
            FieldPropertyTypes.JsonSample => FieldPropertyTypes.JsonSample.GetDescription(),
            FieldPropertyTypes.SharedConnectionEnvironmentParameterName => FieldPropertyTypes.SharedConnectionEnvironmentParameterName.GetDescription(),
            _ => null
        };
        return colName;
    }

    internal void Validate(DataGridRow? row, BaseField baseField,
        FieldPropertyInfo columnInfo)
    {
        CurrentRow = row!;
        HandlingForRestClient(baseField, columnInfo.FieldPropertyType);
    }

    /// <summary>
    /// Columns a shared-connection parameter may edit while its override cell is true.
    /// OverrideInheritedParameter is not among them, so turning override on locks that column.
    /// </summary>
    FieldPropertyTypes[] SharedConnectionOverrideEditableColumns =
    [
        FieldPropertyTypes.AddApiKeyTo,
        FieldPropertyTypes.Username,
        FieldPropertyTypes.MethodType,
        FieldPropertyTypes.InheritedParameter,
        FieldPropertyTypes.Required
    ];

    /// <summary>
    /// Rule for non-shared parameters: every column except override and inherited is editable.
    /// Example: Username passes, InheritedParameter fails.
    /// </summary>
    private static bool AllowedApiClientParamColumnEditing(RecordField recordField,
        FieldPropertyInfo columnInfo)
    {
        return recordField.IsSharedConnectionParameter != true &&
               columnInfo.FieldPropertyType != FieldPropertyTypes.OverrideInheritedParameter &&
               columnInfo.FieldPropertyType != FieldPropertyTypes.InheritedParameter;
    }

    /// <summary>
    /// Override true allows only the listed columns, so Username passes. Override false allows only
    /// the override column, so the user must tick it before anything else opens.
    /// </summary>
    bool ColumnAllowedForEditing(RecordField recordField, FieldPropertyTypes fieldPropertyType)
    {
        bool overRideCellValue = GetOverrideInheritedParameterCellValue(recordField);

        return overRideCellValue
            ? SharedConnectionOverrideEditableColumns.Contains(fieldPropertyType)
            : fieldPropertyType == FieldPropertyTypes.OverrideInheritedParameter;
    }

    /// <summary>
    /// The checks run in order: REST input grids first, then grids with an override column, then
    /// shared-connection grids, which get no restriction; any other grid has the edit cancelled.
    /// Because of this order, a REST input grid never reaches the override rules.
    /// </summary>
    internal void HandleEditing(DataGridBeginningEditEventArgs? e, RecordField recordField,
        FieldPropertyInfo columnInfo)
    {
        if (_restLayoutEditorControl.IsRestInput)
        {
            HandleRestInputGrid(e, recordField, columnInfo);
            return;
        }

        if (_restLayoutEditorControl.IsOverrideInheritedParameterColumnPresent)
        {
            HandleApiClientGrid(e, recordField, columnInfo);
            return;
        }

        if (_restLayoutEditorControl.IsRestSharedConnection)
        {
            return;
        }

        e.Cancel = true;
    }

    private void HandleApiClientGrid(DataGridBeginningEditEventArgs? e, RecordField recordField, FieldPropertyInfo columnInfo)
    {
        bool AllowedSharedConnParamterColumnEditing()
        {
            return recordField.IsSharedConnectionParameter &&
                   ColumnAllowedForEditing(recordField, columnInfo.FieldPropertyType);
        }

        if (e?.Row == null)
            return;

        // A shared parameter that fails its own rule also fails the second check, which rejects
        // shared parameters outright. An allowed edit goes ahead with its cells re-evaluated by
        // Validate; a missing event or row leaves the edit uncancelled.
        if (AllowedSharedConnParamterColumnEditing() || AllowedApiClientParamColumnEditing(recordField, columnInfo))
        {
            Validate(e.Row, recordField, columnInfo);
            return;
        }

        e.Cancel = true;
    }

    /// <summary>
    /// Acts only when both the parameter type and JSON sample columns exist and the edit is in the
    /// location, JSON sample or parameter type column.
    /// </summary>
    private void HandleRestInputGrid(DataGridBeginningEditEventArgs? e, RecordField recordField, FieldPropertyInfo columnInfo)
    {
        DataGridColumn parameterTypeColumn = dataGridView.GetColumn(FieldPropertyTypes.ParameterType.GetDescription());
        DataGridColumn jsonSampleColumn = dataGridView.GetColumn(FieldPropertyTypes.JsonSample.GetDescription());
        if (parameterTypeColumn != null && jsonSampleColumn != null)
        {
            if (columnInfo.FieldPropertyType == FieldPropertyTypes.RestParameterLocation ||
               columnInfo.FieldPropertyType == FieldPropertyTypes.JsonSample ||
               columnInfo.FieldPropertyType == FieldPropertyTypes.ParameterType)
            {
                DataGridCell? dataGridCell = GetDataGridCell(FieldPropertyTypes.RestParameterLocation.GetDescription());

                if (dataGridCell == null)
                {
                    return;
                }

                // Body parameters lock the JSON sample and location cells, clear the default value
                // and cancel the edit. Other types reopen JSON sample and only clear the location
                // cell's grey, without putting it into edit mode.
                if (recordField.ParameterType == RestParameterLocationType.Body)
                {
                    ToggleCellReadOnly(FieldPropertyTypes.JsonSample.GetDescription(), true);
                    ToggleCellReadOnly(FieldPropertyTypes.RestParameterLocation.GetDescription(), true);

                    dataGridCell.Background = LightGrayBrushColor;
                    recordField.DefaultValue = string.Empty;
                    if (e != null)
                        e.Cancel = true;
                }
                else
                {
                    ToggleCellReadOnly(FieldPropertyTypes.JsonSample.GetDescription(), false);

                    dataGridCell.Background = System.Windows.Media.Brushes.Transparent;
                }
            }
        }
    }
}
