/*
 * Builds the headers for a slowly changing dimension field grid. The SCD type and active/inactive
 * value columns come first, and Ins and Upd come last. After the base has created the columns, the
 * null, key and identity columns are locked.
 */
using Selmerel.Database;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards
{
    internal class ScdFieldsEditor : BaseDatabaseFieldsEditorForTableCopy
    {
        protected override void BuildGrid()
        {
            var provider = DatabaseInfo.GetProvider();

            var rowCells = new List<string>();
            rowCells.Add("Name");
            rowCells.Add("Column Name");
            rowCells.Add("SCD Field Type");
            rowCells.Add("Active Value");
            rowCells.Add("Inactive Value");
            rowCells.Add("Data Type");

            // The generic ODBC provider gets no Db Type column; every other provider does.
            if (!(provider is OdbcDbProviderGeneric))
            {
                rowCells.Add("Db Type");
            }

            rowCells.Add("Length");
            rowCells.Add("Scale");
            rowCells.Add("Allows Null");
            rowCells.Add("Primary Key");

            if (provider.SupportsSystemGeneratedKeys && provider.SupportsSequenceObjects)
            {
                rowCells.Add("Identity");
                rowCells.Add("Db Sequence Obj");
            }
            else if (provider.SupportsSystemGeneratedKeys)
            {
                rowCells.Add("Identity");
            }
            else if (provider.SupportsSequenceObjects)
            {
                rowCells.Add("Db Sequence Obj");
            }

            rowCells.Add("Default Value");
            rowCells.Add("Description");
            rowCells.Add("Ins");
            rowCells.Add("Upd");

            BuildGrid(rowCells.ToArray());

            // Columns are found by header text, so these names must match the strings added above,
            // and the locks can only be applied after BuildGrid has created the columns.
            dataGridView.Columns["Allows Null"].ReadOnly = true;
            dataGridView.Columns["Primary Key"].ReadOnly = true;

            // The Identity column is added exactly when generated keys are supported, through
            // either branch above, so this check never asks for a column that was not added.
            if (provider.SupportsSystemGeneratedKeys)
            {
                dataGridView.Columns["Identity"].ReadOnly = true;
            }
        }
    }
}
