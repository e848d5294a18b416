/*
 * Buffers the records written to a JSON destination and writes them out as one JSON text, either
 * when end of input is complete or on close if records are still queued. Write only queues a
 * record and reports the task completed. Each batch goes through JsonProcessRecord, then
 * JsonDataWriter, then a trim of the outer node, before it reaches the inherited StreamWriter.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using System;
using System.Collections.Concurrent;
using Selmerel.DataTransfer.Models;

namespace Selmerel.Transfer;

internal class JsonDestinationProcessor : FileWriterBase
{
    public JsonDestinationProcessor(JsonLayout layout, IFlowRuntimeContext context)
        :base(layout, layout.WriterOptions.FilePath, layout.WriterOptions, context)
    {}

    public JsonDestinationProcessor(JsonLayout layout,string filePath ,JsonWriterOptions writerOptions , IFlowRuntimeContext context)
        : base(layout, filePath, writerOptions, context)
    { }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Calls made before input is fully complete do nothing, so records keep accumulating.
        if (!endOfInputComplete)
        {
            return;
        }

        RecordObject processedRecords = PreProcessRecords(RecordsToWrite);
        // A null result from preprocessing writes nothing and leaves the buffer as it is.
        if (processedRecords == null)
            return;

        var jsonDataWriter = new JsonDataWriter(false, true);

        string jsonString = jsonDataWriter.Write(processedRecords);
        jsonString = PostProcessRecords(jsonString);
        StreamWriter.Write(jsonString);
        StreamWriter.Flush();
        // Draining the buffer after the write means OnClose finds it empty and does not write the
        // same records again.
        while (RecordsToWrite.TryTake(out _)) { }
    }
    
    private RecordObject PreProcessRecords(BlockingCollection<RecordObject> records)
    {
        return JsonProcessRecord.ProcessRecords(records);
    }

    private string PostProcessRecords(string JsonString)
    {
        string processedJson = JsonString;

        // The check reads the buffer, not the JSON, so trimming depends on records still being
        // queued when this runs.
        if(RecordsToWrite.Count > 0) 
            processedJson = RemoveExtraAddedNode(JsonString);
        
        return processedJson;
    }

    private string RemoveExtraAddedNode(string JsonString)
    {
        string processedString = JsonString;
        // Drops everything up to and including the first colon, then everything after the last
        // closing bracket. For example, {"x":[1,2]} loses its first five characters to give
        // [1,2]}, and cutting after index 4 then gives [1,2]. With no colon nothing is cut at the
        // front, and with no bracket the result is empty.
        int trimFrom = processedString.IndexOf(':') + 1;
        processedString = processedString.Remove(0,trimFrom);
        trimFrom = processedString.LastIndexOf(']')+1;
        processedString = processedString.Remove(trimFrom);
        return processedString;
    }
    
    protected override void Write(RecordObject record)
    {
        try
        {
            // Once terminating, a record is dropped without being queued or reported.
            if (IsTerminating)
            {
                return;
            }

            // Add observes the context's cancellation token, and the cancellation exception is
            // swallowed below, so a cancelled record is neither queued nor reported.
            RecordsToWrite.Add(record, Context.CancellationToken);
            RaiseTaskCompleted(record, false);
        }
        catch (OperationCanceledException)
        {
            // ignored
        }
    }
    
    protected override void OnClose()
    {
        // Covers records still queued when end of input never arrived complete; this path does not
        // drain the buffer afterwards.
        if (RecordsToWrite.Count > 0)
        {
            RecordObject processedRecords = PreProcessRecords(RecordsToWrite);
            if (processedRecords != null)
            {
                var jsonDataWriter = new JsonDataWriter(false, true);
                string jsonString = jsonDataWriter.Write(processedRecords);
                jsonString = PostProcessRecords(jsonString);
                StreamWriter.Write(jsonString);
                StreamWriter.Flush();
            }
        }

        base.OnClose();
    }

    private readonly BlockingCollection<RecordObject> RecordsToWrite = new();
}
