/*
 * Parses JSON either one record at a time from a supplied reader or as a whole string read to the
 * end and merged into one root record.
 */
using Selmerel.Transfer;
using System.Collections.Concurrent;
using System.Text;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer;

internal class JsonStringDataReader : JsonSourceReader
{
    private BlockingCollection<RecordObject> _records;

    public JsonStringDataReader(IMetaObject topObject) : base(topObject)
    {
    }
    
    public RecordObject Parse(JsonTextReader reader)
    {
        
        _JsonReader = reader;
        return ReadNextRecord();
    }

    public RecordObject Parse(string str)
    {
        // A new collection for each call, so records from earlier strings are never merged in.
        _records = new BlockingCollection<RecordObject>();

        // The string is encoded with the inherited EncodingName before reading; input that yields
        // no records returns null.
        var inputStreamBytes = Encoding.GetEncoding(EncodingName).
            GetBytes(str);
        using (var ms = new MemoryStream(inputStreamBytes))
        {
            using var reader = _JsonReader = CreateReader(ms);
            RecordObject record;
            while ((record = ReadNextRecord()) != null)
            {
               _records.Add(record);
            }
            return ProcessRecords(_records);
        }
    }

    private RecordObject ProcessRecords(BlockingCollection<RecordObject> records)
    {
        
        return JsonProcessRecord.ProcessRecords(records);       
    }
}
