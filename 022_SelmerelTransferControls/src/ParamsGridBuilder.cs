/*
 * Creates the empty all-string table behind the preview grids, with columns Name, an optional
 * Parameter Location, then Value, in that order, because callers add rows by position.
 */
using System.Data;

namespace Selmerel.TransferControls;

public static class ParamsGridBuilder
{
    public static DataTable AssignDataTable(bool addParamLoc)
    {
        var dataTable = new DataTable();

        dataTable.Columns.Add(RawPreviewConstants.ColName, typeof(string));

        if (addParamLoc)
        {
            dataTable.Columns.Add(RawPreviewConstants.ColParameterLocation, typeof(string));
        }

        dataTable.Columns.Add(RawPreviewConstants.ColParameterValue, typeof(string));

        return dataTable;
    }
}
