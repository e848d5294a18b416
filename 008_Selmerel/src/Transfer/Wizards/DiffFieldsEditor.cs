/*
 * Builds the comparison grid's column headers from the provider behind DatabaseInfo: a fixed core
 * that includes Sync Comparison, then optional columns in a fixed order as the provider supports
 * them, all handed to the base BuildGrid(string[]).
 */
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    internal partial class DiffFieldsEditor : BaseDatabaseFieldsEditorForTableCopy
    {
        protected override void BuildGrid()
        {
            var provider = DatabaseInfo.GetProvider();

            var rowCells = new List<string>();
            rowCells.Add("Sequence");
            rowCells.Add("Name");
            rowCells.Add("Column Name");
            rowCells.Add("Data Type");
            rowCells.Add("Db Type");

            if (provider.ProviderType == DataProviderType.Salesforce)
                rowCells.Add("Lookup Entity");
            
            rowCells.Add("Sync Comparison");

            rowCells.Add("Length");
            rowCells.Add("Scale");
            rowCells.Add("Allows Null");
            rowCells.Add("Primary Key");

            // Only the generated-key flag is checked here; no Db Sequence Obj or Default Value
            // column is added to this grid.
            if (provider.SupportsSystemGeneratedKeys)
            {
                rowCells.Add("Identity");
            }

            rowCells.Add("Description");

            if (provider.SupportsForeigKey)
            {
                rowCells.Add("Foreign Key");
            }

            // Foreign Key, Ext Id, Filter and Calc follow Description in this order; a provider
            // that supports only filtering and calculated fields ends the list with Description,
            // Filter, Calc.
            if (provider.SupportsExternalId)
            {
                rowCells.Add("Ext Id");
            }

            if (provider.SupportsFiltering)
            {
                rowCells.Add("Filter");
            }

            if (provider.SupportsCalculatedField)
            {
                rowCells.Add("Calc");
            }
            
            BuildGrid(rowCells.ToArray());
        }
    }
}
