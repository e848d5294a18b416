/*
 * Matches a cell unless its value is null or a string that is empty or only whitespace. Numbers,
 * booleans and error values all match. A private parameterless constructor serves CreateInstance
 * for copies, and this class keeps no state of its own beyond the base.
 */
#region Using directives

using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

#endregion // Using directives

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// A class which performs conditional formatting if no cells are blank.
	/// </summary>
	public sealed class NoBlanksConditionalFormat : ConditionalFormatBase
	{
		#region Private Members

		#region Constructor

		/// <summary>
		/// Used only by CreateInstance to make an empty instance that InitializeFrom then fills
		/// from a source.
		/// </summary>
		private NoBlanksConditionalFormat() { }

		internal NoBlanksConditionalFormat(IList<WorksheetRegion> regions)
			: base(regions, FormatConditionType.NoBlanks)
		{
		}
		#endregion // Constructor

		#region Methods

		#region MeetsCriteria

		/// <summary>
		/// For example, null and "   " give NoMatch, while 0, "x" and an error value give Match,
		/// since only string and null inputs are tested.
		/// </summary>
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
		{
			if (cellValue == null)
				return ConditionMatchResult.NoMatch;

			string cellTextValue = cellValue as string;

			if (cellTextValue != null && string.IsNullOrWhiteSpace(cellTextValue))
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		}

		#endregion // MeetsCriteria

		#endregion // Methods

		#endregion // Private Members

		#region Internal Members

		#region Properties

		#region TestsNumbers
		/// <summary>
		/// Returns false, so non-numeric values such as text count for this condition.
		/// </summary>
		internal override bool TestsNumbers
		{
			get { return false; }
		}
		#endregion // TestsNumbers

		#endregion // Properties

		#region Methods

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new NoBlanksConditionalFormat();
		}
		#endregion // CreateInstance

		#region InitializeFrom
		/// <summary>
		/// Only base state is copied, because this condition has no settings of its own.
		/// </summary>
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			NoBlanksConditionalFormat typedSource = source as NoBlanksConditionalFormat;
		}
		#endregion // InitializeFrom

		#endregion // Methods

		#endregion // Internal Members
	}
}
