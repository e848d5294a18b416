/*
 * Matches cells whose value occurs more than once across the format's regions. The lookup is a
 * UniqueConditionalFormat.DuplicateValueHolder built from Regions on the first MeetsCriteria call
 * and reused afterwards. The holder is dropped whenever a cell in a region changes or the format
 * is removed, so the next evaluation rebuilds it from current values.
 */
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// A conditional format that compares the values of cells and displays the duplicate values based on the conditional formatting.
    /// </summary>
    public sealed class DuplicateConditionalFormat : ConditionalFormatBase
    {
        private UniqueConditionalFormat.DuplicateValueHolder _duplicateValues;

        private DuplicateConditionalFormat()
        {
        }

        internal DuplicateConditionalFormat(IList<WorksheetRegion> regions)
            : base(regions, FormatConditionType.DuplicateValues)
        {
        }

        /// <summary>
        /// Asks to be told of every cell change in its regions, which drives OnCellInRegionChanged
        /// below.
        /// </summary>
        internal override FormatConditionNotificationType NotificationType
        {
            get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
        }

        internal override bool TestsNumbers
        {
            get { return true; }
        }

        internal override bool TestsStrings
        {
            get { return true; }
        }

        internal override ConditionBase CreateInstance()
        {
            return new DuplicateConditionalFormat();
        }

        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            base.InitializeFrom(source, keepSourceFormatting);

            DuplicateConditionalFormat src = source as DuplicateConditionalFormat;
        }

        internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
        {
            // An empty cell never counts as a duplicate.
            if (cellValue == null)
                return ConditionMatchResult.NoMatch;

            if (this._duplicateValues == null)
                this._duplicateValues = new UniqueConditionalFormat.DuplicateValueHolder(this.Regions);

            if (!this._duplicateValues.IsDuplicate(cellValue))
                return ConditionMatchResult.NoMatch;

            return ConditionMatchResult.Match;
        }

        internal override void OnCellInRegionChanged()
        {
            base.OnCellInRegionChanged();
            // Discarding the holder forces a rebuild, since any change can create or remove a
            // duplicate.
            this._duplicateValues = null;
        }

        internal override void OnRemoved()
        {
            base.OnRemoved();
            this._duplicateValues = null;
        }
    }
}
