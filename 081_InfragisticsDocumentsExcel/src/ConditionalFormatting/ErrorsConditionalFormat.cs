/*
 * Matches a cell only when its value is an ErrorValue; every other value, including null, gives
 * NoMatch. The format has no settings of its own, so copying and instance creation add nothing
 * beyond the base class.
 */
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A conditional format that checks if an error exists in a cell to decide how to format the cell.
    /// </summary>
    /// <seealso cref="Worksheet.ConditionalFormats"/>
    public sealed class ErrorsConditionalFormat : ConditionalFormatBase
    {
        private ErrorsConditionalFormat()
        {
        }

        internal ErrorsConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.Errors)
        {
        }

        /// <summary>
        /// Reports false, since a number is never an ErrorValue.
        /// </summary>
        internal override bool TestsNumbers
        {
            get { return false; }
        }

        internal override ConditionBase CreateInstance()
        {
            return new ErrorsConditionalFormat();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            ErrorsConditionalFormat src = source as ErrorsConditionalFormat;
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            if (!(cellValue is ErrorValue))
                return ConditionMatchResult.NoMatch;

            return ConditionMatchResult.Match;
        }
    }
}
