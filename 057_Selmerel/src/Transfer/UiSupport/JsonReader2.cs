/*
 * Reads records from a JSON file by pulling objects through ObjectJsonReader over a stream opened
 * in Open. The first object always yields a record. Later objects yield one only when the options
 * mark the file as an array, so otherwise reading ends after one record. Close, terminate and
 * managed dispose each release the stream.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.UiSupport;

[ReaderFor(FileFormatType.Json)]
class JsonReader2 : BaseReader
{
    private StreamReader? _streamReader;
    private ObjectJsonReader? _reader;
    private bool _firstRecord = true;

    public JsonReader2(JsonLayout layout, IFlowRuntimeContext context)
        : base(layout, context)
    {
    }

    private JsonReaderOptions ReaderOptions => (JsonReaderOptions)Layout.ReaderOptions;

    public override void Open()
    {
        _streamReader = CPStreamReader.Create(ReaderOptions.FilePath, null);
        _reader = new ObjectJsonReader(Layout, _streamReader);
        _IsOpen = true;

        TraceWriter.WriteTraceWithFilePath(TraceEvent.InitializingSource, Localizable.Strings.SourceFile, ReaderOptions.FilePath);
    }

    protected override void OnClose()
    {
        base.OnClose();
        _streamReader?.Close();
    }
    
    protected override void OnTerminate()
    {
        base.OnTerminate();
        _streamReader?.Close();
    }
    
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The stream is released only on managed disposal.
        if (!disposing) return;
        _streamReader?.Dispose();
    }    

    protected override Record ReadNextRecord()
    {
        // Before Open there is no reader, so reading yields nothing.
        if (_reader == null)
            return null;
        var obj = _reader.ReadObject();
        if (obj == null)
            return null;
        // For a non-array file, any object after the first ends reading.
        if (!_firstRecord)
        {
            if (ReaderOptions.IsArray)
                return new Record(Layout, obj);
            else
                return null;
        }
        _firstRecord = false;
        
        var record = new Record(Layout, obj);
            return record;
    }
}
