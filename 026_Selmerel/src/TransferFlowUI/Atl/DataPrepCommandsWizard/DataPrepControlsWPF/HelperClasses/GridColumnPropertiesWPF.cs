/*
 * Holds three column-name sequences passed between the select control and its callers: the columns
 * the grid offers, the chosen columns, and an optional earlier selection that defaults to null.
 */
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses
{
	public class GridColumnPropertiesWPF
	{
		public readonly IEnumerable<string> GridColumns;
		public readonly IEnumerable<string> SelectedColumns;
		public readonly IEnumerable<string> PreviouslySelectedColumns;
		
		public GridColumnPropertiesWPF(IEnumerable<string> gridColumns, IEnumerable<string> selectedColumns, IEnumerable<string> previouslySelectedColumns = null)
		{
			GridColumns = gridColumns;
			SelectedColumns = selectedColumns;
			PreviouslySelectedColumns = previouslySelectedColumns;
		}
	}
}
