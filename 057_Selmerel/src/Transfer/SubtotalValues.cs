/*
 * Holds the running aggregates of one subtotal level, or of the grand total when the index is -1,
 * with one aggregate function per data field. The processor feeds it each record, resets it when
 * its group closes and asks it to build a row. Crosstab processors start with no functions and add
 * them through AddSlot.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class SubtotalValues
{
    private readonly AggregateProcessor2Info Info;
    public readonly List<AggregateFunctionBase> Values;
    private readonly int Index;
    private readonly ExcelReportProcessor Processor;

    public SubtotalValues(ExcelReportProcessor processor, int index)
    {
        Processor = processor;
        Info = processor.Info;
        Values = IsDynamicLayout ? new List<AggregateFunctionBase>() : Info.CreateData().ToList();
        Index = index;
    }

    private ExcelReport Report => Processor.Report;
    private bool IsDynamicLayout => Processor is CrosstabReportProcessor;

    public void UpdateValues(RecordObject record)
    {
        Processor.AddRecordValues(record, Values);
    }

    public void AddSlot(IAggregateField field)
    {
        Values.Add(AggregateFunctionBase.CreateFunction(field.AggregateFunction, field.DataType));
    }

    public void Reset()
    {
        Values.ForEach(value => value.Reset());
    }

    public List<object> GetRawValues()
    {
        var rawValues = Values.SelectMany(value => value.RawValues).ToList();
        return rawValues;
    }

    public RecordObject BuildRecord(IReadOnlyList<object> groupByValues)
    {
        var record = new RecordObject(Processor.Layout);

        if (Index != -1 && groupByValues != null)
        {
            var fieldIndex = Info.GroupByIndexes[Index];
            var subtotalText = Report.SubtotalText;
            // With subtotal text "Total" and a group value "North", the group column reads "Total
            // North".
            record.SetValue(fieldIndex, $"{subtotalText} {groupByValues[Index]}");
        }
        else
        {
            record.SetValue(0, Report.GrandTotalText);
        }

        // A crosstab row stores all aggregate values as one array in the first data field.
        if (IsDynamicLayout)
        {
            var values = Values.Select(value => value.Value).ToArray();

            record.SetValue(Info.DataFieldIndexes[0], values);

            return record;
        }

        for (var i = 0; i < Info.DataFieldIndexes.Length; ++i)
        {
            // Columns that have no aggregate function stay empty.
            if (Values[i] is AggregateFunctionNone)
                continue;

            var destinationType = Processor.Layout.Fields[Info.DataFieldIndexes[i]].FieldDataType;

            var destinationValue = Values[i].Value;
            // Null or NaN results become empty cells; other results are converted to the column's
            // type where possible.
            var value = (Values[i].Value is null or double.NaN) ? string.Empty : TryConversion(destinationValue, destinationType);

            record.SetValue(Info.DataFieldIndexes[i], value);
        }

        return record;
    }

    /// <summary>
    /// Any conversion failure returns the value unchanged.
    /// </summary>
    private object TryConversion(object value, Type type)
    {
        try
        {
            return Convert.ChangeType(value, type);
        }
        catch (Exception)
        {
            return value;
        }
    }
}
