/*
 * Converts items to a DataTable whose columns follow the given name and type pairs in order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using System.Collections.ObjectModel;
using Selmerel.DataContracts.Base;

namespace Selmerel.WindowsControls;

public static class GridViewExtensionMethods
{
    public static DataTable ToDataTable(this IEnumerable<IHasUniqueId> data, ObservableCollection<(string, Type)> columns)
    {
        var dtColumns = new DataColumn[columns.Count];

        void FillDataColumns()
        {
            for (var i=0; i< columns.Count; i++)
            {
                var column = columns[i];
                // Item1 becomes the column name and Item2 its data type, in collection order; an
                // empty collection yields a zero-length array.
                dtColumns[i] = new(column.Item1, column.Item2);
            }
        }

        FillDataColumns();
        
        return data.ToDataTable(dtColumns);
    }
}
