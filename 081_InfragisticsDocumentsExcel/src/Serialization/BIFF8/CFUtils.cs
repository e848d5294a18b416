using Infragistics.Documents.Excel.ConditionalFormatting;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
	/// <summary>
	/// Utility methods used by the CF saving.
	/// </summary>
	internal static class CFUtils
	{
		#region Public static methods

		/// <summary>
		/// Returns the worksheet currently on the load manager's context stack, or null if there is none.
		/// </summary>
		/// <param name="loadManager">Active load manager</param>
   		public static Worksheet GetWorksheet(WorkbookLoadManagerExcel2003 loadManager, bool assert = true)
		{
			// The assert parameter is not read here; a missing worksheet yields null either way,
			// so callers must handle null.
			Worksheet worksheet = loadManager.ContextStack.Get<Worksheet>();

			if (worksheet == null)
				return null;

			return worksheet;
		}

		#endregion Public static methods
	}
}
