/*
 * Builds the destination table's column headers from the capabilities of the provider behind
 * DatabaseInfo and passes them, in list order, to the base BuildGrid(string[]).
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    internal class DestinationDatabaseFieldsEditor : BaseDatabaseFieldsEditorForTableCopy
	{
		public DestinationDatabaseFieldsEditor()
		{
			IsDestinationLayout = true;
		}

		protected override void BuildGrid()
		{
			var provider = DatabaseInfo.GetProvider();            

            var rowCells = new List<string>();
            rowCells.Add("Name");
            rowCells.Add("Column Name");
            rowCells.Add("Data Type");
            rowCells.Add("Db Type");

            // Lookup Entity is inserted only for Salesforce, directly after Db Type.
            if (provider.ProviderType == DataProviderType.Salesforce)
                rowCells.Add("Lookup Entity");

            rowCells.Add("Length");
            rowCells.Add("Scale");
            rowCells.Add("Allows Null");
            rowCells.Add("Primary Key");

            // Identity and Db Sequence Obj are added for whichever of the two the provider
            // supports, with Identity first when both are supported.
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

            // Foreign Key comes last, after Description, and only when the provider reports
            // foreign key support.
            if (provider.SupportsForeigKey)
            {
                rowCells.Add("Foreign Key");
            }

            BuildGrid(rowCells.ToArray());
        }
	}
}
