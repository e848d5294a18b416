/*
 * Writes records to a Pinecone vector index through PineconeDbProvider. The operation comes from
 * the writer-wide WriteStrategyAction, not from each record. Upserts and deletes are buffered and
 * sent as one JSON body when a bulk batch fills, or at once in single-insert mode; updates are
 * always sent one at a time. FinishWriting sends whatever remains of a partial batch, so it
 * follows the last Write. Open either recreates the index or loads its properties from the
 * provider.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.VectorDb;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using TraceEvent = Selmerel.Core.TraceEvent;

namespace Selmerel.Transfer;

public class PineconeWriter : VectorDbWriterBase
{
    private readonly PineconeDbProvider _pineconeDbProvider;
    /// <summary>
    /// Pending upsert payloads, each an anonymous object with Id, Values and Metadata; cleared
    /// after every send.
    /// </summary>
    private readonly List<object> Vectors = [];
    /// <summary>
    /// Pending ids for deletion, cleared after each delete request.
    /// </summary>
    private readonly List<string> Ids = [];

    public PineconeWriter(VectorDbWriterOptions dbWriterOptions, TraceWriter traceWriter, string name)
    {
        Name = name;
        WriterOptions = dbWriterOptions;
        TraceWriter = traceWriter;
        _pineconeDbProvider = new PineconeDbProvider(WriterOptions.VectorDbInfo);
    }

    public override void Open()
    {
        if (WriterOptions.CreateOrReplaceIndex)
        {
            CreateOrReplaceIndex();
            TraceWriter.WriteJobTrace(TraceEvent.Diagnostics, string.Format(Localizable.Messages.VectorDbIndexRecreated.Text, WriterOptions.VectorDbInfo.IndexName), null);
        }
        else
        {
            _pineconeDbProvider.SetIndexProperties();
        }
    }

    public override void CreateOrReplaceIndex()
    {
        _pineconeDbProvider.DeleteIndex();
        _pineconeDbProvider.CreateIndex(WriterOptions.VectorDbIndex);
    }

    public override void DeleteAllVectors()
    {
        // This writer does not offer clearing an index.
        throw new NotSupportedException();
    }

    public override void Write(RecordObject record)
    {
        // Any other action leaves the record unwritten.
        switch (WriterOptions.WriteStrategyAction)
        {
            case WriteStrategyAction.Upsert:
                HandleWrite(record);
                break;
            case WriteStrategyAction.Update:
                HandleUpdate(record);
                break;
            case WriteStrategyAction.Delete:
                HandleDelete(record);
                break;
        }
    }

    private void HandleWrite(IDataObject record)
    {
        var embeddings = GetEmbeddings(record);

        // The record's vectorInputMeta value must hold JSON object text; it is sent as the
        // vector's metadata.
        var vectorInputMeta = JObject.Parse(record.GetValue("vectorInputMeta").ToString());

        var vectorDefinition = new
        {
            Id = record.GetValue("Id"),
            Values = embeddings,
            Metadata = vectorInputMeta
        };

        Vectors.Add(vectorDefinition);

        // With SingleInsert each vector is sent at once; with BulkInsert the batch is sent only when the
        // count equals the batch size exactly, so a batch size of 5 flushes on the 5th record.
        if (WriterOptions.InsertOptions == InsertOptions.SingleInsert || (WriterOptions.InsertOptions == InsertOptions.BulkInsert && WriterOptions.BulkInsertBatchSize == Vectors.Count))
        {
            Write();
        }
    }

    private double[] GetEmbeddings(IDataObject record)
    {
        var vectorEmbedding = record.GetValue("vectorEmbedding").ToString();

        // The embedding arrives as comma-separated text parsed with the invariant culture. Entries
        // that fail to parse become 0, so "0.5,x,1e-3" yields [0.5, 0, 0.001].
        double[] doubleValues = vectorEmbedding.Split(',')
            .Select(s => {
                var success = double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value);
                return success ? value : 0;
            }).ToArray();

        // A count that differs from the index dimension, for example 3 values for a 4-dimension
        // index, stops the transfer with a TransferException.
        if (doubleValues.Length != WriterOptions.VectorDbIndex.Dimension)
        {
            throw new TransferException(string.Format(Localizable.Messages.EmbeddingModelDimensionAndVectorDbIndexDimensionDoesNotMatch.Text, doubleValues.Length, WriterOptions.VectorDimension), null);
        }

        return doubleValues;
    }

    private void HandleDelete(IDataObject record)
    {
        // A record whose Id is null cannot be deleted, so it throws.
        if (record.GetValue("Id") is not { } id)
        {
            throw new TransferException(Localizable.Messages.InputRecordDoesNotContainIdField.Text, null);
        }

        string idValue = id.ToString();

        Ids.Add(idValue);

        if (WriterOptions.InsertOptions == InsertOptions.SingleInsert || (WriterOptions.InsertOptions == InsertOptions.BulkInsert && Ids.Count == WriterOptions.BulkInsertBatchSize))
        {
            Delete();
        }
    }

    private void Delete()
    {
        // Produces a body of the form {"ids": [...]} listing every buffered id.
        string serializedJson = JsonConvert.SerializeObject(Ids);
        var ids = new JObject
        {
            ["ids"] = JArray.Parse(serializedJson)
        };

        _pineconeDbProvider.DeleteVector(ids.ToString());

        Ids.Clear();
    }

    private void HandleUpdate(IDataObject record)
    {
        if (record.GetValue("Id") is not { } id)
        {
            throw new TransferException(Localizable.Messages.InputRecordDoesNotContainIdField.Text, null);
        }

        // Updates bypass the buffers and are sent immediately, one vector per request.
        var embeddings = GetEmbeddings(record);

        var vectorInputMeta = JObject.Parse(record.GetValue("vectorInputMeta").ToString());

        var vectorDefinition = new
        {
            Id = id,
            Values = embeddings,
            Metadata = vectorInputMeta
        };

        string json = JsonConvert.SerializeObject(vectorDefinition);

        _pineconeDbProvider.UpdateVector(json);
    }

    public void FinishWriting()
    {
        switch (WriterOptions.WriteStrategyAction)
        {
            case WriteStrategyAction.Upsert:
                // Write returns early on an empty buffer, so a run that ended exactly on a batch
                // boundary sends nothing more.
                if (WriterOptions.BulkInsertBatchSize >= Vectors.Count)
                {
                    Write();
                }
                break;
            case WriteStrategyAction.Delete:
                if (WriterOptions.BulkInsertBatchSize >= Ids.Count)
                {
                    // Sends the ids left over from the last partial batch.
                    Delete();
                }

                break;
        }
    }

    private void Write()
    {
        if (Vectors.Count < 1)
        {
            return;
        }

        // Serializing and then re-parsing turns the anonymous objects into a JSON array, which is
        // wrapped as {"vectors": [...]}.
        string serializedJson = JsonConvert.SerializeObject(Vectors);
        var vectors = JArray.Parse(serializedJson);

        var vector = new JObject
        {
            ["vectors"] = vectors
        };

        _pineconeDbProvider.Write(vector.ToString());

        if (WriterOptions.InsertOptions != InsertOptions.SingleInsert)
        {
            // Logged before the buffer is cleared so the count reflects the batch just sent.
            TraceWriter.WriteJobTrace(TraceEvent.Diagnostics, string.Format(Localizable.Messages.VectorDbRecordsWritten.Text, Vectors.Count), Name);
        }

        Vectors.Clear();
    }
}
