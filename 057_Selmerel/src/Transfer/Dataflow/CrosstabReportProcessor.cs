/*
 * Pivots records so that each distinct value of the column field becomes its own output column,
 * holding the measure aggregated for that column. ProcessRecord registers each new column value as
 * an aggregate slot, lets the base processor group and aggregate the record (AddRecordValues sends
 * the measure into that value's slot), and buffers the emitted rows as CrosstabRecords without
 * returning any. EndOfInput adds the grand total, builds the output layout from the group-by
 * fields, the sorted column fields and an optional row total, and publishes it. It then converts
 * the buffered rows into records of that layout, and ColumnIndexMap ties slot numbers to field
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class CrosstabReportProcessor : ExcelReportProcessor
{
    /// <summary>
    /// Dictionary keys cannot be null, so a null column value is stored under this placeholder; it
    /// also becomes that column's field name, whose header BuildField shows as "(null)".
    /// </summary>
    const string NullString = "___NULL___";

    public CrosstabReportProcessor(ExcelLayout sourceLayout, CrosstabReport report, IFlowRuntimeContext context)
        : base(sourceLayout, report, context)
    {
        // The measure is the first measure field of the source layout, and the column field is
        // located by name; both indexes are read from every incoming record.
        measureFieldIndex = report.GetMeasureIndex(sourceLayout);
        horizontalFieldIndex = sourceLayout.Fields.IndexOf(report.ColumnField);

        Style.ShowDataLines = false;
    }

    private readonly int measureFieldIndex;
    private readonly int horizontalFieldIndex;
    /// <summary>
    /// Maps each distinct column value to a slot number in first-seen order; a key and its slot are
    /// added together, so key n addresses values[n] in AddRecordValues.
    /// </summary>
    private readonly Dictionary<object, int> ColumnIndexMap = new();
    /// <summary>
    /// Output is buffered because the set of columns, and therefore the layout, is known only after
    /// the last input record.
    /// </summary>
    private readonly List<CrosstabRecord> Records = new();

    public override IEnumerable<RecordObject> ProcessRecord(RecordObject record)
    {
        // The column must be registered before the base processor aggregates, because
        // AddRecordValues indexes ColumnIndexMap and would throw KeyNotFoundException on an
        // unknown value.
        AddColumnIfNotExists(record);
        AddValues(base.ProcessRecord(record));
        return [];
    }

    void AddValues(IEnumerable<RecordObject> records)
    {
        int index = 0;

        foreach (var record in records)
        {
            if (record == HeaderRecord)
            {
                Records.Add(new CrosstabRecord(CrosstabRecordType.Header));
            }
            else if (record == BlankRecord)
            {
                Records.Add(new CrosstabRecord(CrosstabRecordType.Blank, record.Values.ToArray()));
            }
            else if (record.GetValue(Info.DataFieldIndexes[0]) is not object[])
            {
                // Rows whose first data field does not hold an object[] of per-column values are
                // kept unchanged as Other.
                Records.Add(new CrosstabRecord(CrosstabRecordType.Other, record.Values.ToArray()));
            }
            else
            {
                // Data rows store the group-by values followed by the per-column aggregates, so
                // groups [East] with columns [10, 0] give [East, 10, 0]; the last row of the
                // grand-total pass takes its raw values from GrandRawValues, and every other row
                // takes them from SubRawValues.
                var groupByItems = GroupByIndexes.Select(item => record.GetValue(item)).ToArray();
                Records.Add(IsProcessingGrandTotal && IsGrandTotalRecord(records, index)
                    ? new CrosstabRecord(
                        CrosstabRecordType.Data,
                        groupByItems.Concat((object[])record.GetValue(Info.DataFieldIndexes[0])).ToArray(),
                        GrandRawValues.ToArray())
                    : new CrosstabRecord(
                        CrosstabRecordType.Data,
                        groupByItems.Concat((object[])record.GetValue(Info.DataFieldIndexes[0])).ToArray(),
                        SubRawValues.ToArray()));
            }
            index++;
        }
    }

    private bool IsGrandTotalRecord(IEnumerable<RecordObject> records, int index)
    {
        return index == records.Count() - 1;
    }

    void AddColumnIfNotExists(RecordObject record)
    {
        var value = record.GetValue(horizontalFieldIndex) ?? NullString;

        if (ColumnIndexMap.ContainsKey(value)) return;

        // Example: column values "A", "B", "A" map A to 0 and B to 1, adding two slots.
        int indexOfColumn = ColumnIndexMap.Count;
        ColumnIndexMap.Add(value, indexOfColumn);

        var measureField = (ExcelLayoutField)SourceLayout.Fields[measureFieldIndex];
        AddSlot(measureField);
    }

    public override void AddRecordValues(IDataObject obj, List<AggregateFunctionBase> values)
    {
        // The measure goes only into the slot for the record's column value, both into the running
        // aggregate and into RawValues, which BuildRecord later uses for average, variance and
        // standard deviation totals.
        var measure = obj.GetValue(measureFieldIndex);
        var value = obj.GetValue(horizontalFieldIndex) ?? NullString;
        int column = ColumnIndexMap[value];

        values[column].Add(measure);
        values[column].RawValues.Add(measure);
    }

    ExcelLayout BuildOutputLayout()
    {
        // Works on a clone, so the source fields stay unchanged; fields are rebuilt as group-by
        // fields, then one field per column key, then the optional row total, and all other fields
        // are dropped.
        var outputLayout = SourceLayout.CloneWithXmlSerialization();
        var existingFields = outputLayout.Fields.Cast<ExcelLayoutField>().ToArray();

        var measureField = existingFields.First(item => item.AggregateFunction.IsMeasure());
        var horizontalField = (ExcelLayoutField)outputLayout.Fields[horizontalFieldIndex];

        // Columns are ordered by the column field's sort order, so keys must be mutually
        // comparable; the null placeholder sorts as a null, which compares with keys of any type.
        Func<object, object> sortKey = key => Equals(key, NullString) ? null : key;
        // Any sort order other than Ascending sorts descending.
        var keys = horizontalField.SortOrder == SortOrder.Ascending
            ? ColumnIndexMap.Keys.OrderBy(sortKey).ToArray()
            : ColumnIndexMap.Keys.OrderByDescending(sortKey).ToArray();

        outputLayout.Fields.Clear();
        outputLayout.Fields.AddRange(existingFields.Where(item => item.AggregateFunction == AggregateMapFunctionType.GroupBy));
        outputLayout.Fields.AddRange(keys.Select(item => BuildField(measureField, item.ToString())));

        if (Style.AddRowTotal)
        {
            // The total is always the last field; BuildRecord and SetValueBasedOnTotal write it
            // there, and BuildValueIndexToLayoutIndex stops before it.
            outputLayout.Fields.Add(BuildField(measureField, string.Empty, Report.RowTotalText));
        }

        return outputLayout;
    }
    
    BaseField BuildField(ExcelLayoutField field, string name = null, string header = null)
    {
        var newField = field.CloneWithXmlSerialization();
        newField.Header = header ?? name;
        newField.Name = name;
        if (newField.Header == NullString)
        {
            newField.Header = "(null)";
        }
        return newField;
    }

    public override IEnumerable<RecordObject> EndOfInput()
    {
        // Set before base.EndOfInput so AddValues builds the grand total row from GrandRawValues;
        // as this is an iterator, none of this runs until enumeration starts.
        IsProcessingGrandTotal = true;
        var grandTotalRecord = base.EndOfInput();
        AddValues(grandTotalRecord);

        var newLayout = BuildOutputLayout();
        Layout = newLayout;

        RaiseLayoutModified();

        var headerRecord = BuildHeaderRecord(newLayout);
        var blankRecord = new RecordObject(newLayout);
        var valueIndexToLayoutIndex = BuildValueIndexToLayoutIndex(newLayout);

        foreach (var item in Records)
        {
            yield return item.Type switch
            {
                CrosstabRecordType.Header => headerRecord,
                CrosstabRecordType.Blank => blankRecord,
                CrosstabRecordType.Other => new RecordObject(newLayout, item.Values),
                _ => BuildRecord(newLayout, item, valueIndexToLayoutIndex)
            };
        }
    }

    /// <summary>
    /// Maps slot numbers to output positions by parsing each column field's name back into its key.
    /// Example: int keys seen as 2 then 1 get slots 0 and 1; with one group-by field and ascending
    /// order, "1" sits at 1 and "2" at 2, so map = [2, 1].
    /// </summary>
    int[] BuildValueIndexToLayoutIndex(ExcelLayout layout)
    {
        var addTotalFieldCount = Style.AddRowTotal ? 1 : 0;

        var map = new int[ColumnIndexMap.Count];
        for (int i = GroupByValues.Length; i < layout.Fields.Count - addTotalFieldCount; ++i)
        {
            var field = (ExcelLayoutField)layout.Fields[i];
            int valueIndex = GetValueIndex(field.Name);

            if (valueIndex != -1)
            {
                map[valueIndex] = i;
            }
        }

        return map;
    }

    int GetValueIndex(string fieldName)
    {
        // All keys but the null placeholder are taken to share the first such key's type; names
        // that fail to convert return -1 and leave that map entry at 0.
        if (fieldName == NullString) return ColumnIndexMap[NullString];
        var keyType = ColumnIndexMap.Keys.FirstOrDefault(key => !Equals(key, NullString))?.GetType();
        try
        {
            // Convert.ChangeType throws InvalidCastException when converting a string to TimeSpan,
            // so such names are parsed directly.
            if (keyType == typeof(TimeSpan))
            {
                var key = TimeSpan.Parse(fieldName);
                return ColumnIndexMap[key];
            }
            var keyValue = Convert.ChangeType(fieldName, keyType);
            return ColumnIndexMap[keyValue];
        }
        catch (InvalidCastException)
        {
            return -1;
        }
        catch (FormatException)
        {
            return -1;
        }
    }

    RecordObject BuildHeaderRecord(ExcelLayout layout)
    {
        var result = new RecordObject(layout) { RequiresPreProcessing = false };
        result.SetValues(layout.Fields.Cast<ExcelLayoutField>().Select(item => item.Header).ToArray());
        return result;
    }

    RecordObject BuildRecord(ExcelLayout layout, CrosstabRecord crosstabRecord, int[] valueIndexToLayoutIndex)
    {
        var values = crosstabRecord.Values;
        var rawValues = crosstabRecord.RawValues;
        var result = new RecordObject(layout);

        for (int i = 0; i < GroupByIndexes.Length; i++)
        {
            result.SetValue(i, values[i]);
        }

        // This is the row total, or the last column when no total is added; both are built from
        // the measure field, so the function created matches the measure's aggregate.
        var measureField = (ExcelLayoutField)layout.Fields[layout.Fields.Count - 1];
        var total = Info.CreateFunction(measureField);

        for (int i = GroupByIndexes.Length; i < values.Length; i++)
        {
            int layoutIndex = valueIndexToLayoutIndex[i - GroupByIndexes.Length];
            var value = values[i];
            SetValueBasedOnType(result, layoutIndex, value);

            // rem: doesn't make sense to add total for std deviation and variance because it might differ
            if (Style.AddRowTotal && (total is AggregateFunctionSum or AggregateFunctionCount or AggregateFunctionMax or AggregateFunctionMin))
            {
                // Sums, counts, maxima and minima of column results combine correctly, so they are
                // folded directly.
                total.Add(values[i]);
            }
        }

        if (total is AggregateFunctionStandardDeviation or AggregateFunctionVariance or AggregateFunctionAverage)
        {
            // These cannot be combined from column results and are recomputed from raw measures:
            // columns [1, 2] and [3] average 1.5 and 3, whose mean is 2.25, while the true mean is
            // 2.
            total = AddAllRawValues(total, rawValues);
        }

        SetValueBasedOnTotal(layout, result, total);
        return result;
    }

    private void SetValueBasedOnType(RecordObject record, int layoutIndex, object value)
    {
        // setting to null values which are not set
        if (value is int { } intValue && intValue == 0
            || value is double { } doubleValue && doubleValue == 0
            || value is long { } longValue && longValue == 0)
        {
            // Only exact int, long or double zeros become null, so a real zero aggregate also
            // shows as an empty cell.
            record.SetValue(layoutIndex, null);
            return;
        }

        record.SetValue(layoutIndex, value);
    }

    void SetValueBasedOnTotal(ExcelLayout layout, RecordObject record, AggregateFunctionBase total)
    {
        // default record value is used if AddRowTotal option is disabled
        if (!Style.AddRowTotal) return;

        // First and Last take the first or last non-null column cell of the finished row, or an
        // empty string if every column cell is null.
        var value = total switch
        {
            AggregateFunctionFirst => GetFirstValue(record) ?? string.Empty,
            AggregateFunctionLast => GetLastValue(record) ?? string.Empty,
            _ => total.Value,
        };

        record.SetValue(layout.Fields.Count - 1, value);
    }

    AggregateFunctionBase AddAllRawValues(AggregateFunctionBase total, object[] rawValues)
    {
        foreach (var item in rawValues)
        {
            total.Add(item);
        }

        return total;
    }

    object GetFirstValue(RecordObject record)
    {
        // Starts after the group-by positions, so they are never examined.
        for (int i = GroupByIndexes.Length; i < record.Values.Length; i++)
        {
            if (record[i] != null) return record[i];
        }

        return null;
    }

    object GetLastValue(RecordObject record)
    {
        for (int i = record.Values.Length - 1; i >= GroupByIndexes.Length; i--)
        {
            if (record[i] != null) return record[i];
        }

        return null;
    }
}

internal class CrosstabRecord
{
    /// <summary>
    /// Null arrays become empty ones, so BuildRecord and EndOfInput read both arrays without null
    /// checks.
    /// </summary>
    public CrosstabRecord(CrosstabRecordType type, object[] values = null, object[] rawValues = null)
    {
        Type = type;
        Values = values ?? [];
        RawValues = rawValues ?? [];
    }

    public CrosstabRecordType Type { get; }
    public object[] Values { get; }

    public object[] RawValues { get; }
}
