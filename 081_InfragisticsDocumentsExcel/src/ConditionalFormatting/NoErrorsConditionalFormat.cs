/*
 * Matches any cell whose value is not an ErrorValue, so blank (null), numeric and text cells all
 * match. A private parameterless constructor serves CreateInstance, and InitializeFrom copies only
 * base state because the condition has no settings of its own.
 */
#region Using directives

using System.Collections.Generic;

using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

#endregion // Using directives

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// A class which performs conditional formatting to cells with no cell errors.
	/// </summary>
	public sealed class NoErrorsConditionalFormat : ConditionalFormatBase
	{
		#region Private Members

		#region Constructor

		/// <summary>
		/// Used by CreateInstance so that copies start empty before InitializeFrom runs.
		/// </summary>
		private NoErrorsConditionalFormat() { }
		
		internal NoErrorsConditionalFormat(IList<WorksheetRegion> regions)
			: base(regions, FormatConditionType.NoErrors)
		{
		}
		#endregion // Constructor

		#region Methods

		#region MeetsCriteria

		/// <summary>
		/// Only the runtime type is checked; a null cell value is not an ErrorValue and so gives
		/// Match.
		/// </summary>
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
		{
			if (cellValue is ErrorValue)
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		}

		#endregion // MeetsCriteria

		#endregion // Methods

		#endregion	// Private Members

		#region Internal Members

		#region Properties

		#region TestsNumbers
		/// <summary>
		/// Returns false because the test looks at the error type rather than any numeric value.
		/// </summary>
		internal override bool TestsNumbers
		{
			get { return false; }
		}
		#endregion // TestNumbers

		#endregion // Properties

		#region Methods

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new NoErrorsConditionalFormat();
		}
		#endregion // CreateInstance

		#region InitializeFrom
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			NoErrorsConditionalFormat typedSource = source as NoErrorsConditionalFormat;
		}
		#endregion // InitializeFrom

		#endregion // Methods

		#endregion // Internal Members
	}
}
