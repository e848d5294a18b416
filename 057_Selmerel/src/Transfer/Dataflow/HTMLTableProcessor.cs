/*
 * Buffers every incoming record in a temporary binary file, then turns the buffered records into
 * HTML once input ends. OnInitialize creates the writer, Process appends to it, and EndOfInput
 * closes it and reads the file back. Depending on the HtmlTable flag, the output is either one
 * record holding a complete table or one record per row. HTMLGenerator builds the markup by string
 * concatenation and HTML-encodes both cell values and header names.
 */
using System.Collections.Generic;
using System.Net;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class HTMLTableProcessor : AsyncSetProcessorBase
{
    private DataflowItemDataHTMLTable        transformation;
    private BinaryRecordWriter               Writer;
    private string                           TempFilePath;
    /// <summary>
    /// Passed to TempFileManager to get the path of the buffer file.
    /// </summary>
    private const  string                    TempFileName = "HTMLTableData";
    private        ObjectPath                OutputPath;
    private        HTMLGenerator             html;
    
    public HTMLTableProcessor(DataflowRuntimeContext context, DataflowItemDataHTMLTable transformation) : base(transformation.Name)
    {
        Context                 = context;
        this.transformation     = transformation;
    }

    /// <inheritdoc />
    public override void Process(IDataflowTask task)
    {
        Writer.Process(task.Mapped);
    }

    /// <inheritdoc />
    protected override void OnInitialize()
    {
        base.OnInitialize();

        html = new HTMLGenerator();

        #region Initializing Writer

        TempFilePath = TempFileManager.GetTempFileName(TempFileName);
        Writer       = new BinaryRecordWriter(TempFilePath);
        Writer.UnhandledException +=  (_, info) => RaiseUnhandledException(info);
        
        Writer.Initialize();

        #endregion

        // Path assigned to every emitted child object; it names outbound meta's first referenced
        // element.
        OutputPath = new ObjectPath(transformation.OutboundMeta, transformation.OutboundMeta.GetReferencedAt(0).Name);
    }

    /// <inheritdoc />
    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // The writer is closed before the same path is reopened for reading.
        Writer.Close();

        var outputNode = (MetaObject)transformation.OutboundMeta.GetReferencedAt(0);
        using var reader = new BinaryRecordReader(TempFilePath, transformation.InboundMeta, true, Context);
        reader.UnhandledException += (_, info) => RaiseUnhandledException(info);

        reader.Initialize();
        
        // Empty input produces a table with headers and an empty body in table mode, and no output
        // in row mode.
        if (transformation.HtmlTable)
        {
            this.AddHtmlTable(reader, outputNode);
        }
        else
        {
            this.HTMLSeparateRows(reader, outputNode);
        }

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }

    /// <summary>
    /// The whole table goes into column 0 of a single child object, raised as one task.
    /// </summary>
    private void AddHtmlTable(BinaryRecordReader reader, MetaObject outputNode)
    {
        var cdo = new CDataObject(outputNode);

        var Value = html.GetMarkup(
            transformation: transformation, 
            reader: reader, 
            GetRecords: GetRecords);

        cdo.SetValue(0, Value);

        EndTask(cdo);
    }

    /// <summary>
    /// Yields records until Read returns null. The reader is shared, so the records can be walked
    /// only once.
    /// </summary>
    private IEnumerable<RecordObject> GetRecords(BinaryRecordReader reader)
    {
        RecordObject record;
        do
        {
            record = reader.Read();
            if (record is null)
                break;
            
            yield return record;
        } while (record != null);
    }

    /// <summary>
    /// Each buffered record's first referenced child becomes one row, each raised as its own task.
    /// </summary>
    public void HTMLSeparateRows(BinaryRecordReader reader, MetaObject outputNode)
    {
        foreach (var record in GetRecords(reader))
        {
            var cdo = new CDataObject(outputNode);

            cdo.SetValue(0, html.GetRow((RecordObject)record.GetReferenced(0)));

            EndTask(cdo);
        }
    }

    /// <summary>
    /// Creates a completed task and begins the operation on it by invoking 
    /// the RaiseTaskCompleted method inside it.
    /// </summary>
    private void EndTask(CDataObject cdo)
    {
        // Wraps the child object as referenced element 0 of an outbound record taken from the
        // context, then raises it.
        var record = Context.GetFromCacheOrCreate(transformation.OutboundMeta);
        record.SetReferenced(cdo, 0);
        cdo.Path = OutputPath;

        RaiseTaskCompleted(record, false);
    }

    /// <inheritdoc />
    protected override void OnClose()
    {
        // The null check covers a close that happens before OnInitialize created the writer.
        Writer?.Close();
        base.OnClose();
    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Writer?.Dispose();
        }

        base.Dispose(disposing);
    }
}

/// <summary>
/// Builds HTML table markup. Only the tags and encoded text it concatenates go into the output.
/// </summary>
internal class HTMLGenerator
{
    private const string TABLE  = "<table>";
    private const string HEADER = "<thead>";
    private const string BODY   = "<tbody>";
    private const string ROW    = "<tr>";
    private const string DATA_CELL   = "<td>";
    private const string HEADER_CELL = "<th>";
    private const string CLOSER = "/";

    public HTMLGenerator()
    {
    }

    /// <summary>
    /// Inserts "/" after the first character, so "&lt;td&gt;" becomes "&lt;/td&gt;".
    /// </summary>
    private string Close(string tag)
    {
        var first = tag[0];
        return first + CLOSER + tag.Substring(1);
    }

    /// <summary>
    /// One cell per meta element in index order. Null values give an empty cell.
    /// </summary>
    public string GetRow(RecordObject inputs)
    {
        string result = ROW;

        for (int j = 0; j < inputs.Meta.Elements.Count; j++)
        {
            // Null values produce an empty cell, so later cells stay under their headers.
            result += DATA_CELL + WebUtility.HtmlEncode(inputs[j]?.ToString()) + Close(DATA_CELL);
            
        }

        result += Close(ROW);

        return result;
    }

    /// <summary>
    /// Adds a header cell only for layout fields whose CanWrite is true.
    /// </summary>
    public string GetHeaders(DataflowItemDataWithLayout transformation)
    {
        string headers = "";
        headers += HEADER;
        headers += ROW;

        for (int i = 0; i < transformation.Layout.Fields.Count; i++)
        {
            if (transformation.Layout.Fields[i].CanWrite)
            {
                headers += HEADER_CELL + WebUtility.HtmlEncode(transformation.Layout.Fields[i].Name) + Close(HEADER_CELL);
            }
        }

        headers += Close(ROW);
        headers += Close(HEADER);

        return headers;
    }

    /// <summary>
    /// Produces table, then thead, then tbody, with one row for each record's first referenced
    /// child.
    /// </summary>
    public string GetMarkup(DataflowItemDataWithLayout transformation, BinaryRecordReader reader, Enumerator GetRecords)
    {
        string result = TABLE;

        result += GetHeaders(transformation);

        result += BODY;

        foreach (var inputs in GetRecords(reader: reader))
        {
            result += this.GetRow((RecordObject)inputs.GetReferenced(0));
        }

        result += Close(BODY);
        result += Close(TABLE);

        return result;
    }
    
    /// <summary>
    /// Matches GetRecords in HTMLTableProcessor, which supplies the records read from the buffer
    /// file.
    /// </summary>
    public delegate IEnumerable<RecordObject> Enumerator(BinaryRecordReader reader);
}
