/*
 * Turns a query result DataSet, or a list of RecordObjects, into chart data and tabular report
 * data. BuildGraphData reads only the first table, keeps the rows whose y value parses as a
 * double, and groups points either by the distinct values of a series column or under one "Data"
 * key. BuildLineChartGraphData calls it once per y field and merges the results into one
 * dictionary. BuildListReportData and BuildReportData both produce a ReportData with a column list
 * and one name-to-value dictionary per row. The class holds no state, so its methods can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.Chat;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Chat;

public class ReportDataBuilder
{
    public GraphData BuildGraphData(DataSet dataSet, string xField, string yField, string seriesField = null)
    {
        // A null set, a set with no tables, and a first table with no rows all give the same empty
        // result; tables after Tables[0] are never read.
        if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
        {
            return new GraphData { DataPoints = new Dictionary<string, List<GraphDataPoint>>(), Text = "No data available for visualization" };
        }

        var table = dataSet.Tables[0];
        var dataPointsDict = new Dictionary<string, List<GraphDataPoint>>();
        
        // When either column is missing, the message names both fields, so it does not say which
        // one is absent.
        if (!table.Columns.Contains(xField) || !table.Columns.Contains(yField))
        {
            return new GraphData { DataPoints = new Dictionary<string, List<GraphDataPoint>>(), Text = $"Required fields not found in dataset: {xField} or {yField}" };
        }
        
        if (!string.IsNullOrEmpty(seriesField) && table.Columns.Contains(seriesField))
        {
            // Series keys are the string forms of the column values, in order of first appearance;
            // for the values "A", "B", "A" the keys are ["A", "B"].
            var uniqueSeries = table.AsEnumerable().Select(row => row[seriesField]?.ToString() ?? "Unknown").Distinct().ToList();
            
            foreach (var seriesValue in uniqueSeries)
            {
                var seriesDataPoints = new List<GraphDataPoint>();
                
                // Each series scans the whole table again, matching rows by the same string form
                // used to build the keys, so the work is the number of series times the number of
                // rows.
                var rowsInSeries = table.AsEnumerable().Where(row => row[seriesField]?.ToString() == seriesValue);
                
                foreach (var row in rowsInSeries)
                {
                    // Rows whose y value does not parse as a double under the current culture,
                    // such as "n/a" or a DBNull cell (which turns into an empty string), are
                    // dropped without notice; the x value is kept as the raw cell object.
                    if (double.TryParse(row[yField]?.ToString(), out var yValue))
                    {
                        seriesDataPoints.Add(new GraphDataPoint
                        {
                            Xvalue = row[xField],
                            Yvalue = yValue
                        });
                    }
                }
                
                // A series with no parseable y values is left out, so the dictionary can have
                // fewer keys than there are distinct series values.
                if (seriesDataPoints.Any())
                {
                    dataPointsDict.Add(seriesValue, seriesDataPoints);
                }
            }
        }
        else
        {
            var dataPoints = new List<GraphDataPoint>();
            
            foreach (DataRow row in table.Rows)
            {
                if (double.TryParse(row[yField]?.ToString(), out var yValue))
                {
                    dataPoints.Add(new GraphDataPoint
                    {
                        Xvalue = row[xField],
                        Yvalue = yValue
                    });
                }
            }
            
            if (dataPoints.Any())
            {
                // With no usable series column, every point goes under the single fixed key
                // "Data".
                dataPointsDict.Add("Data", dataPoints);
            }
        }
        
        var description = $"Chart of {yField} by {xField}";
        if (!string.IsNullOrEmpty(seriesField))
        {
            description += $" grouped by {seriesField}";
        }
        
        return new GraphData
        {
            DataPoints = dataPointsDict,
            Text = description
        };
    }

    /// <summary>
    /// Builds graph data for multiple series
    /// </summary>
    /// <param name="dataSet">The data set to build graph data from</param>
    /// <param name="xField">The field to use for the x-axis</param>
    /// <param name="yFields">Array of fields to use for the y-axis (for multiple series)</param>
    /// <param name="seriesField">Optional field to use for grouping series</param>
    /// <returns>Graph data object with multiple series</returns>
    public GraphData BuildLineChartGraphData(DataSet dataSet, string xField, string[] yFields, string seriesField = null)
    {
        // Holds the merged series from every y field; it stays empty when each BuildGraphData call
        // returns no points, but the Text is still set.
        var dataPointsDict = new Dictionary<string, List<GraphDataPoint>>();

        // Build graph data for each Y field
        foreach (var yField in yFields)
        {
            // Each call reads the table again, and an empty or missing-field result adds nothing
            // to the merged dictionary.
            var graphData = BuildGraphData(dataSet, xField, yField, seriesField);
            
            // Add each series from this graph data to our combined dictionary
            foreach (var series in graphData.DataPoints)
            {
                // If we're using a series field, combine the series name with the field name to avoid conflicts
                var key = string.IsNullOrEmpty(seriesField) ? yField : (series.Key + "_" + yField);
                // Keys are the y field alone when there is no series field, for example "Sales"
                // and "Cost", or series plus field when there is one, for example "East_Sales".
                // Assigning through the indexer lets a repeated key replace the earlier entry
                // instead of throwing.
                dataPointsDict[key] = series.Value;
            }
        }
        
        return new GraphData
        {
            DataPoints = dataPointsDict,
            Text = $"Line chart of [{string.Join(", ", yFields)}] by {xField}"
        };
    }

    public ReportData BuildListReportData(DataSet dataSet, CreateListReportRequest request)
    {
        var reportData = new ReportData();
        
        // On empty input the ReportData is returned as newly constructed, with Columns and Rows
        // never set here.
        if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
        {
            return reportData;
        }
        
        var dataTable = dataSet.Tables[0];
        
        if (request.Columns != null && request.Columns.Length > 0)
        {
            // Only the first item of each requested column tuple is used, as the column name.
            reportData.Columns = request.Columns.Select(tuple => tuple.Item1).ToList();
        }
        else
        {
            reportData.Columns = dataTable.Columns.Cast<DataColumn>()
                .Select(column => column.ColumnName).ToList();
        }
        
        reportData.Rows = new List<IDictionary<string, object>>();
        foreach (DataRow row in dataTable.Rows)
        {
            var rowObj = new Dictionary<string, object>();
            // A requested column that the table does not have stays in Columns but is never
            // written to a row, so a row can have fewer keys than Columns lists.
            foreach (var column in reportData.Columns)
            {
                if (dataTable.Columns.Contains(column))
                {
                    // DBNull cells become null, so callers see a plain null rather than
                    // DBNull.Value.
                    rowObj[column] = row[column] != DBNull.Value ? row[column] : null;
                }
            }
            reportData.Rows.Add(rowObj);
        }
        
        return reportData;
    }

    public ReportData BuildReportData(IList<RecordObject> records)
    {
        var reportData = new ReportData();

        // Empty or null input returns empty arrays rather than null, so callers can enumerate
        // Columns and Rows without a null check.
        if (records == null || records.Count == 0)
        {
            reportData.Columns = Array.Empty<string>();
            reportData.Rows = Array.Empty<IDictionary<string, object>>();
            
            return reportData;
        }

        reportData.Columns = new List<string>();
        // The column list comes only from the first record's keys; the loop below still copies
        // every key of each later record, including keys the first record lacks.
        foreach (var kv in records[0].NameValues)
        {
            reportData.Columns.Add(kv.Key);
        }

        reportData.Rows = new List<IDictionary<string, object>>();
        foreach (var record in records)
        {
            var row = new Dictionary<string, object>();

            foreach (var kv in record.NameValues)
            {
                row.Add(kv.Key, kv.Value);
            }

            reportData.Rows.Add(row);
        }
        
        return reportData;
    }
}
