/*
 * Builds the source field grid's headers, dropping columns that do not apply to a SQL query layout
 * or the Aql provider, and passes them to the base BuildGrid(string[]).
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards
{
	public class SourceDatabaseFieldsEditorForTableCopy : BaseDatabaseFieldsEditorForTableCopy
	{
		public SourceDatabaseFieldsEditorForTableCopy()
		{
			ReadOnly = false;
		}

		protected override void BuildGrid()
		{
			var provider = DatabaseInfo.GetProvider();

			var headers = new List<string>();

			headers.Add("Sequence");
			headers.Add("Name");
			headers.Add("Column Name");
			headers.Add("Data Type");

			// For a SqlQueryLayout the grid shrinks to Sequence, Name, Column Name, Data Type,
			// Length, Scale, Description.
			if (provider.ProviderType != DataProviderType.Aql && !(CurrentInstance is SqlQueryLayout))
			{
				headers.Add("Db Type");
			}

			headers.Add("Length");
			headers.Add("Scale");

			if (!(CurrentInstance is SqlQueryLayout))
			{
				headers.Add("Allows Null");
				headers.Add("Identity");
			}

			headers.Add("Description");

			BuildGrid(headers.ToArray());
		}
	}
}
