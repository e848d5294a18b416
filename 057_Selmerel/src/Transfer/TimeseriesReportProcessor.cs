using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Spreads each record's measure over the period columns of the report: the record's date picks the
/// column, and the row total, when shown, gets every measure whose date falls in the report range.
/// </summary>
internal class TimeseriesReportProcessor : ExcelReportProcessor
{
    private readonly int DateFieldIndex;
    private readonly int MeasureFieldIndex;
    private readonly TimeseriesColumnList Columns;
    private readonly int FirstColumnIndex;
    private readonly int RowTotalIndex = -1;

    public TimeseriesReportProcessor(ExcelLayout sourceLayout, TimeseriesReport report, IFlowRuntimeContext context)
        : base(sourceLayout, report, context)
    {
        DateFieldIndex = sourceLayout.Fields.IndexOf(report.DateField);
        var measure = sourceLayout.Fields.Cast<ExcelLayoutField>().First(item => item.AggregateFunction.IsMeasure());
        MeasureFieldIndex = sourceLayout.Fields.IndexOf(measure.Name);
        Columns = report.BuildTimeseriesColumns(measure);

        // BuildLayout puts the row fields first, then one field per period, then the row total.
        FirstColumnIndex = Layout.Fields.Count - Columns.Count() - (Style.AddRowTotal ? 1 : 0);
        if (Style.AddRowTotal)
        {
            RowTotalIndex = Layout.Fields.Count - 1;
        }
    }

    public override IEnumerable<RecordObject> ProcessRecord(RecordObject record)
    {
        return base.ProcessRecord(ToReportRecord(record));
    }

    private RecordObject ToReportRecord(RecordObject record)
    {
        var reportRecord = new RecordObject(Layout);

        // Row fields are copied by name from the source record.
        for (var i = 0; i < FirstColumnIndex; i++)
        {
            var sourceIndex = SourceLayout.Fields.IndexOf(Layout.Fields[i].Name);
            if (sourceIndex >= 0)
            {
                reportRecord.SetValue(i, record.GetValue(sourceIndex));
            }
        }

        var date = record.GetValue(DateFieldIndex);
        if (date == null)
        {
            return reportRecord;
        }

        // A date outside every period leaves the period columns and the row total empty.
        var column = Columns.FindRange(Convert.ToDateTime(date));
        if (column == -1)
        {
            return reportRecord;
        }

        var measure = record.GetValue(MeasureFieldIndex);
        reportRecord.SetValue(FirstColumnIndex + column, measure);

        if (RowTotalIndex != -1)
        {
            reportRecord.SetValue(RowTotalIndex, measure);
        }

        return reportRecord;
    }
}
