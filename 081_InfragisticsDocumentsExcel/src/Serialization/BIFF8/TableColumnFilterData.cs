/*
 * Pairs a filter with its relative index and checks once, at construction, whether the filter can
 * be saved in 2003 formats. The extra results of that check are kept in readonly fields.
 */
using System;
using System.Collections.Generic;

using Infragistics.Documents.Excel.Filtering;


namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
    internal class TableColumnFilterData
    {
        #region Public fields

        /// <summary>
        /// Filled by the filter's check. It stays null when there is no filter.
        /// </summary>
        public readonly IList<string> AllowedTextValues;

        public readonly RelativeIndex Index;
        public readonly Filter Filter;
        public readonly WorksheetTableColumn Column;
        public readonly bool NeedsAUTOFILTER12Record;
        public readonly bool ShouldSaveIn2003Formats;

        #endregion // Public fields

        #region Constructors

        /// <summary>
        /// Column is set only after the chained constructor has already read column.Filter.
        /// </summary>
        public TableColumnFilterData(int index, WorksheetTableColumn column)
             : this(index, column.Filter)
        {
            this.Column = column;
        }

        public TableColumnFilterData(int index, Filter filter)
        {
            this.Index = new RelativeIndex(index);
            this.Filter = filter;

            // With no filter, NeedsAUTOFILTER12Record keeps its default of false.
            if (this.Filter == null)
                this.ShouldSaveIn2003Formats = false;
            else
                this.ShouldSaveIn2003Formats = this.Filter.ShouldSaveIn2003Formats(out this.NeedsAUTOFILTER12Record, out this.AllowedTextValues);
        }
        #endregion //Constructors
    }
}
