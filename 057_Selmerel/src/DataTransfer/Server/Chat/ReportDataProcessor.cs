/*
 * Builds aggregated report records by pushing DataTable rows through an Excel report processor.
 * Each public builder fills a report object from the request (timeseries, crosstab or summary),
 * with blank lines turned off after subtotals and before the grand total. It then hands
 * GenerateReportRecords a callback that declares the layout fields and their aggregate functions.
 * GenerateReportRecords applies that callback to a new layout, creates the processor and record
 * metadata from it, and feeds it one RecordObject per row before the end-of-input call.
 * ToMapFunctionType converts the request's aggregate enum into the layout's enum.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Chat;

public class ReportDataProcessor
{
    private List<RecordObject> GenerateReportRecords(
        DataTable table,
        ExcelReport report,
        System.Action<ExcelLayout> configureLayout)
    {
        // The layout must be configured before the processor and metadata are created from it,
        // because both are built from that layout.
        var excelLayout = new ExcelLayout();
        configureLayout(excelLayout);
        var processor = ExcelReportProcessorFactory.Create(excelLayout, report, null);
        var meta = excelLayout.CreateMetaObject();

        var outputRecords = new List<RecordObject>();
        foreach (DataRow row in table.Rows)
        {
            var record = new RecordObject(meta);
            // Every table column is copied by name into the record, whether or not the layout
            // declares a field for it.
            foreach (DataColumn column in table.Columns)
                record[column.ColumnName] = row[column];

            // The processor can return zero or more output records for each input record, so its
            // results are appended, not matched one to one.
            outputRecords.AddRange(processor.ProcessRecord(record));
        }
        // EndOfInput is called once after the last row; records it returns would be lost if this
        // call were left out.
        outputRecords.AddRange(processor.EndOfInput());
        return outputRecords;
    }

    public List<RecordObject> BuildTimeseriesRecords(DataTable table, CreateTimeseriesReportRequest req)
    {
        // TimeUnit is converted by name through ToString and Enum.Parse, so a request value with
        // no member of the same name in the Dataflow TimeUnit enum makes Enum.Parse throw.
        var report = new TimeseriesReport
        {
            Title = req.Title,
            DateField = req.DateField,
            StartDate = req.StartDate,
            EndDate = req.EndDate,
            TimeUnit = Enum.Parse<Selmerel.Transfer.Dataflow.TimeUnit>(req.TimeUnit.ToString()),
            Style = new ExcelReportStyle
            {
                BlankLineAfterSubtotal = false,
                BlankLineBeforeGrandTotal = false
            }
        };

        // The layout fields here are fixed names: CustomerName is counted, OrderDate is a date
        // with no aggregate, and Total is summed as an integer.
        return GenerateReportRecords(table, report, layout =>
        {
            layout.AddField(new ExcelLayoutField { Name = "CustomerName",
                AggregateFunction = ToMapFunctionType(AggregateFunction.Count) });
            layout.AddField(new ExcelLayoutField { Name = "OrderDate",
                DataType = DataType.Date,
                AggregateFunction = ToMapFunctionType(AggregateFunction.None) });
            layout.AddField(new ExcelLayoutField { Name = "Total",
                DataType = DataType.Integer,
                AggregateFunction = ToMapFunctionType(AggregateFunction.Sum) });
        });
    }

    public List<RecordObject> BuildCrossTabRecords(DataTable table, CreateCrossTabReportRequest req)
    {
        var report = new CrosstabReport
        {
            Title = req.Title,
            ColumnField = req.ColumnField,
            Style = new ExcelReportStyle
            {
                BlankLineAfterSubtotal = false,
                BlankLineBeforeGrandTotal = false
            }
        };

        return GenerateReportRecords(table, report, layout =>
        {
            // The measure field is treated as a real number and aggregated with the function the
            // request names.
            layout.AddField(new ExcelLayoutField { Name = req.MeasureField,
                DataType = DataType.Real,
                AggregateFunction = ToMapFunctionType(req.AggregateFunction) });
            // Only the name part of each group-by tuple is used; its second value is discarded.
            foreach (var (fieldName, _) in req.GroupByFields)
                layout.AddField(new ExcelLayoutField { Name = fieldName,
                    AggregateFunction = ToMapFunctionType(AggregateFunction.Count) });
            // The column field is added with no aggregate function set on it here.
            layout.AddField(new ExcelLayoutField { Name = req.ColumnField });
        });
    }

    public List<RecordObject> BuildSummaryRecords(DataTable table, CreateSummaryReportRequest req)
    {
        var report = new SummaryReport
        {
            Title = req.Title,
            Style = new ExcelReportStyle
            {
                BlankLineAfterSubtotal = false,
                BlankLineBeforeGrandTotal = false
            }
        };

        return GenerateReportRecords(table, report, layout =>
        {
            // When the request has no Columns, the layout gets no fields at all.
            if (req.Columns != null)
            {
                foreach (var col in req.Columns)
                {
                    var field = new ExcelLayoutField { Name = col.Item1 };
                    // The measure check comes first, so a column that is both the measure field
                    // and a group-by field gets the measure's aggregate, not Count.
                    if (col.Item1 == req.MeasureField)
                    {
                        field.DataType = DataType.Real;
                        field.AggregateFunction = ToMapFunctionType(req.AggregateFunction);
                    }
                    else if (req.GroupByFields.Any(item => item.Item1 == col.Item1))
                    {
                        field.AggregateFunction = ToMapFunctionType(AggregateFunction.Count);
                    }
                    else
                    {
                        field.AggregateFunction = ToMapFunctionType(AggregateFunction.None);
                    }
                    layout.AddField(field);
                }
            }
        });
    }

    private AggregateMapFunctionType ToMapFunctionType(AggregateFunction function)
    {
        // Any value not listed maps to None, so an unknown aggregate yields no aggregation instead
        // of an exception.
        return function switch
        {
            AggregateFunction.None => AggregateMapFunctionType.None,
            AggregateFunction.Sum => AggregateMapFunctionType.Sum,
            AggregateFunction.Average => AggregateMapFunctionType.Average,
            AggregateFunction.Max => AggregateMapFunctionType.Max,
            AggregateFunction.Min => AggregateMapFunctionType.Min,
            AggregateFunction.First => AggregateMapFunctionType.First,
            AggregateFunction.Count => AggregateMapFunctionType.Count,
            _ => AggregateMapFunctionType.None
        };
    }
}
