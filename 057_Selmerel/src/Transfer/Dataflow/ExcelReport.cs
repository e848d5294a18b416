/*
 * Holds report settings shared by every Excel report kind and serialized as XML, with subclasses
 * overriding validation and the sort fields. Verify records problems through the verifier instead
 * of throwing, and subclasses call it before adding their own checks. GetMeasureIndex locates the
 * first measure field, and GetComparers turns the fields from GetComparersFields into a single
 * flat comparer, so overriding GetComparersFields is enough to change the grouping keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// XmlInclude lets XmlSerializer read and write the derived report types wherever an ExcelReport is
/// expected.
/// </summary>
[XmlInclude(typeof(SummaryReport)), XmlInclude(typeof(TimeseriesReport)), XmlInclude(typeof(CrosstabReport))]
public class ExcelReport
{
    #region Properties

    /// <summary>
    /// Gets or sets a flag, indicating whether the report is case sensitive or not.
    /// </summary>
    [XmlAttribute]
    public bool IsCaseSensitive { get; set; } = true;

    /// <summary>
    /// Gets or sets text used for subtotals in summary reports.
    /// </summary>
    [XmlAttribute]
    public string SubtotalText { get; set; } = "Subtotal ";

    /// <summary>
    /// Gets or sets text used for grand totals in summary reports.
    /// </summary>
    [XmlAttribute]
    public string GrandTotalText { get; set; } = "Grand Total";

    /// <summary>
    /// Gets or sets text used for summing data in summary reports.
    /// </summary>
    [XmlAttribute]
    public string RowTotalText { get; set; } = "Total";

    /// <summary>
    /// Gets or sets style used for reports.
    /// </summary>
    public ExcelReportStyle Style { get; set; } = new SummaryReportStyle();

    #endregion Properties

    #region Constructors

    public ExcelReport() { }

    public ExcelReport(ExcelReport report)
    {
        Title = report.Title;
        SubtotalText = report.SubtotalText;
        RowTotalText = report.RowTotalText;
        GrandTotalText = report.GrandTotalText;
        IsCaseSensitive = report.IsCaseSensitive;
        // The copy gets a plain ExcelReportStyle carrying only these four flags; every other style
        // setting falls back to its default, and the SummaryReportStyle type is not kept.
        Style = new ExcelReportStyle
        {
            WriteGrandTotal = report.Style.WriteGrandTotal,
            AddRowTotal = report.Style.AddRowTotal,
            BlankLineBeforeGrandTotal = report.Style.BlankLineBeforeGrandTotal,
            BlankLineAfterSubtotal = report.Style.BlankLineAfterSubtotal,
        };
    }

    public string Title { get; set; }
    #endregion Constructors

    #region Methods

    public virtual void Verify(string name, FlowDocumentVerifier verifier, BaseLayout layout)
    {
        var fields = layout.Fields.Cast<ExcelLayoutField>().ToArray();
        var groupByFields = fields
            .Where(item => item.AggregateFunction == AggregateMapFunctionType.GroupBy)
            .ToArray();

        if (groupByFields.Length > 0
            && groupByFields.Any(item => !item.DataType.SupportsGroupBy()))
        {
            // Only the first failing group-by field's data type is named, even when several fail.
            verifier.AddError(name, "GroupBy function is not supported for {0} data type.", groupByFields.First(item => !item.DataType.SupportsGroupBy()).DataType);
        }

        // Sum and Average are accepted only on numeric data types; again only the first offending
        // function is reported.
        var numericFunctionFields = fields.Where(item =>
                item.AggregateFunction == AggregateMapFunctionType.Sum
                || item.AggregateFunction == AggregateMapFunctionType.Average)
            .ToArray();

        if (numericFunctionFields.Any(item => !item.DataType.IsNumeric()))
        {
            verifier.AddError(name, "Only numeric fields can be used for {0} function.",
                numericFunctionFields.First(item => !item.DataType.IsNumeric()).AggregateFunction);
        }

        void AddErrorIfInvalidDataTypeSelected()
        {
            // Rejects any measure field whose data type is TimeSpan.
            if (fields.Any(field => field.DataType == DataType.TimeSpan && field.AggregateFunction.IsMeasure()))
                verifier.AddError(name, "Type TimeSpan is not supported.");
        }

        AddErrorIfInvalidDataTypeSelected();
    }

    public virtual ExcelLayout BuildLayout(ExcelLayout layout) => layout;

    public int GetMeasureIndex(BaseLayout sourceLayout)
    {
        // Returns the field's own Index, not its list position; First throws
        // InvalidOperationException when the layout has no measure field.
        var measureField = sourceLayout.Fields.Cast<ExcelLayoutField>().First(item => item.AggregateFunction.IsMeasure());
        return measureField.Index;
    }

    public KeyComparer[] GetComparers(BaseLayout layout)
    {
        var fields = GetComparersFields(layout).ToArray();
        var indexes = fields.Select(item => item.Index).ToArray();
        var sortOrder = fields.Select(item => item.SortOrder == SortOrder.Descending).ToArray();

        return [new KeyComparerFlat(indexes, sortOrder, IsCaseSensitive, -1)];
    }

    protected virtual IEnumerable<ExcelLayoutField> GetComparersFields(BaseLayout layout)
    {
        // By default the comparer keys are the group-by fields in layout order; CrosstabReport
        // appends its column field.
        return layout.Fields.Cast<ExcelLayoutField>().Where(item => item.AggregateFunction == AggregateMapFunctionType.GroupBy);
    }
    #endregion Methods
}
