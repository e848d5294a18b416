/*
 * Turns incoming records into report rows with group subtotals and a grand total. Each record's
 * group-by values are compared with those of the previous record. At the first level that differs,
 * subtotal rows are emitted for that level and every inner one, innermost first, and those levels
 * are reset. The record is then added to every level and to the grand total. The first record
 * brings the optional title and header instead, and EndOfInput closes all levels and appends the
 * grand total.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal abstract class ExcelReportProcessor : ProcessorBase
{
    /// <summary>
    /// Replaces the group-by columns when set; while it is null, those from Info are used.
    /// </summary>
    private int[] _groupByIndexes;
    private bool FirstRecord = true;
    protected readonly RecordObject BlankRecord, HeaderRecord;
    private bool HeaderProcessed;
    internal readonly ExcelLayout SourceLayout;
    internal readonly ExcelReport Report;
    internal readonly AggregateProcessor2Info Info;
    public event EventHandler<EventArgs> LayoutModified;
    protected readonly SubtotalValues[] Subtotals;
    protected readonly SubtotalValues GrandTotalValues;
    protected object[] GroupByValues;
    private readonly ValueComparer ValueComparer;
    public bool CanProcessHeader;
    public List<object> SubRawValues;
    public List<object> GrandRawValues;
    protected bool IsProcessingGrandTotal;

    /// <summary>
    /// Order matters here. Layout comes from the report, Info is built from that Layout, and the
    /// subtotal and group-by arrays are sized from Info, with one SubtotalValues per group-by
    /// column. Index -1 marks the grand total.
    /// </summary>
    protected ExcelReportProcessor(ExcelLayout sourceLayout, ExcelReport report, 
                                                                IFlowRuntimeContext context) : base(sourceLayout.Name)
    {
        SourceLayout = sourceLayout;
        Report = report;
        Context = context;
        Layout = report.BuildLayout(sourceLayout);
        Info = new AggregateProcessor2Info(Layout, context, report.IsCaseSensitive);
        Subtotals = new SubtotalValues[Info.GroupByIndexes.Length];
        SubRawValues = new();
        GrandRawValues = new();
        GrandTotalValues = new SubtotalValues(this, -1);
        GroupByValues = new object[Info.GroupByIndexes.Length];
        ValueComparer = new ValueComparer(Report.IsCaseSensitive);

        for (var i = 0; i < Info.GroupByIndexes.Length; i++)
        {
            Subtotals[i] = new SubtotalValues(this, i);
        }
        BlankRecord = new RecordObject(Layout);
        HeaderRecord = GetColumnHeaders();
        IsProcessingGrandTotal = false;
    }

    protected int[] GroupByIndexes
    {
        get => _groupByIndexes ?? Info.GroupByIndexes;
        set => _groupByIndexes = value;
    }
    protected ExcelReportStyle Style => Report.Style;

    public virtual void AddRecordValues(IDataObject obj, List<AggregateFunctionBase> values)
    {
        for (int i = 0; i < Info.DataFieldIndexes.Length; i++)
        {
            var value = obj.GetValue(Info.DataFieldIndexes[i]);
            values[i].Add(value);  
        }
    }

    public void AddSlot(ExcelLayoutField field)
    {
        Subtotals.ForEach(subtotal => subtotal.AddSlot(field));
        GrandTotalValues.AddSlot(field);
    }
    
    public ExcelLayout Layout { get; protected set; }

    protected void RaiseLayoutModified()
    {
        LayoutModified?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Tells which level may get a blank line before its subtotal. With three levels this is level
    /// 2 when data lines are shown, otherwise level 1.
    /// </summary>
    public virtual bool IsGroupBy(int groupByIndex)
    {
        if (Style.ShowDataLines)
        {
            return groupByIndex == GroupByValues.Length - 1;
        }

        return groupByIndex == GroupByValues.Length - 2;
    }

    /// <summary>
    /// When a title is set, adds a title row with the title in column 0 and the current time in the
    /// last column, followed by one blank row. The header row follows only when CanProcessHeader is
    /// on.
    /// </summary>
    private void AddReportTitle(List<RecordObject> list)
    {
        if (!string.IsNullOrEmpty(Report.Title))
        {
            var titleRecord = new RecordObject(Layout)
            {
                [0] = Report.Title,
                RequiresPreProcessing = false
            };

            if (titleRecord.Meta.Elements.Count > 0)
            {
                titleRecord[titleRecord.Meta.Elements.Count - 1] = DateTime.Now.ToString();
            }

            list.Add(titleRecord);
            AddBlank(list);
        }

        if (CanProcessHeader)
        {
            list.Add(HeaderRecord);
        }
    }

    private RecordObject GetColumnHeaders()
    {
        var record = new RecordObject(Layout) { RequiresPreProcessing = false };
        record.SetValues(Layout.Fields.Cast<FileField>().Select(field => field.Header).ToArray());
        return record;
    }

    private void AddBlank(List<RecordObject> list)
    {
        // Compares by reference with the shared blank record, so repeated requests leave a single
        // blank row.
        if (list.Count > 0 && list[^1] == BlankRecord)
        {
            return;
        }
        list.Add(BlankRecord);
    }

    private void BuildSubtotalRecords(IReadOnlyList<object> groupBy, List<RecordObject> list)
    {
        var index = GetDifferenceIndex(groupBy);

        if (index == -1)
        {
            return;
        }

        list.AddRange(GetSubtotalRecords(index));
        // Resets the closed level and every inner one, but only after their rows were built from
        // the old totals.
        Subtotals.Skip(index).ForEach(value => value.Reset());
    }

    protected IEnumerable<RecordObject> GetSubtotalRecords(int differenceIndex)
    {
        var records = new List<RecordObject>();

        // Goes from the innermost level outward, so inner subtotals come first. Only the innermost
        // level, and only while data lines are shown, may get a blank line before it.
        for (var i = GroupByValues.Length - 1; i >= differenceIndex; i--)
        {
            GetSubtotalRecords(records, i, i == GroupByValues.Length - 1 && Style.ShowDataLines);
        }

        return records;
    }

    /// <summary>
    /// Returns the first level whose stored value differs from the new one, or -1 when all match.
    /// For example, previous (A, X) and new (A, Y) give 1, while new (B, X) gives 0 and closes both
    /// levels.
    /// </summary>
    private int GetDifferenceIndex(IReadOnlyList<object> groupBy)
    {
        var index = -1;
        for (var i = 0; i < GroupByValues.Length; i++)
        {
            if (ValueComparer.CompareValues(GroupByValues[i], groupBy[i]) != 0)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private void GetSubtotalRecords(List<RecordObject> list, int groupByIndex, bool addBlankBefore = true)
    {
        // SubRawValues keeps only the latest level's raw values, while GrandRawValues keeps
        // collecting those of every subtotal row built.
        SubRawValues.Clear();

        if ((Style.BlankLineBeforeSubtotal) && addBlankBefore && IsGroupBy(groupByIndex))
        {
            AddBlank(list);
        }

        list.Add(Subtotals[groupByIndex].BuildRecord(GroupByValues));
        SubRawValues.AddRange(Subtotals[groupByIndex].GetRawValues());
        GrandRawValues.AddRange(Subtotals[groupByIndex].GetRawValues());

        if (Style.BlankLineAfterSubtotal)
        {
            AddBlank(list);
        }
    }

    /// <summary>
    /// Returns the rows one record brings: with the first record the title and header, else the
    /// subtotals of the groups its group-by values close; then the record itself when data lines
    /// are shown. The record is added to every subtotal level and to the grand total.
    /// </summary>
    public virtual IEnumerable<RecordObject> ProcessRecord(RecordObject record)
    {
        var list = new List<RecordObject>();
        var groupBy = GroupByIndexes.Select(index => record.GetValue(index)).ToArray();

        if (FirstRecord)
        {
            FirstRecord = false;
            HeaderProcessed = true;
            AddReportTitle(list);
        }
        else
        {
            BuildSubtotalRecords(groupBy, list);
        }

        // Stored only after the subtotal rows are built, because those rows label themselves with
        // the previous group's values.
        GroupByValues = groupBy;
        Subtotals.ForEach(subtotal => subtotal.UpdateValues(record));
        GrandTotalValues.UpdateValues(record);

        if (Style.ShowDataLines)
        {
            list.Add(record);
        }

        return list;
    }

    public virtual IEnumerable<RecordObject> EndOfInput()
    {
        var list = new List<RecordObject>();

        // When no record was ever processed, the header row is still written.
        if (!HeaderProcessed)
        {
            list.Add(HeaderRecord);
        }

        // Level 0 closes every level, innermost first.
        list.AddRange(GetSubtotalRecords(0));

        if (Style.BlankLineBeforeGrandTotal)
        {
            AddBlank(list);
        }

        if (Style.WriteGrandTotal)
        {
            // A null group-by list makes this row carry the grand total text in column 0.
            list.Add(GrandTotalValues.BuildRecord(null));
        }

        return list;
    }
}
