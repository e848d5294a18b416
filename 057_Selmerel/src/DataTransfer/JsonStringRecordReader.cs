/*
 * Record reader over JSON text that passes all parsing to a JsonStringDataReader built from the
 * layout's meta and the current context.
 */
using System.Collections.Concurrent;
using Selmerel.Transfer;
using Newtonsoft.Json;


namespace Selmerel.DataTransfer;

internal class JsonStringRecordReader : JsonRecordReader
{
    JsonStringDataReader _DataReader;
    public JsonStringRecordReader(JsonLayout layout) : base(layout)
    {}

    private JsonLayout JsonLayout
    {
        get { return Layout as JsonLayout; }
    }

    /// <summary>
    /// Open must run before either Parse call; otherwise the data reader is still null.
    /// </summary>
    public override void Open()
    {
        CreateDataReader();
    }

    protected override JsonSourceReader CreateDataReader()
    {
        return _DataReader = new JsonStringDataReader(JsonLayout.Meta) { Context = Context };
    }
    
    public RecordObject Parse(JsonTextReader reader)
    {
        return _DataReader.Parse(reader);
    }

    public RecordObject Parse(string str)
    {
        return _DataReader.Parse(str);   
    }

}
