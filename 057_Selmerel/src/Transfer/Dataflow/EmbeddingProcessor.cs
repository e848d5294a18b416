/*
 * Turns incoming records into records that carry embeddings, using a TPL Dataflow pipeline.
 * Records with blank input text are dropped at Process. The rest are wrapped as Vector items,
 * grouped into batches, sent to the embedding provider, and released as new records with the
 * embedding written into every Embedding-role field in the format that field's data type needs.
 * OnInitialize must run before Process, because it resolves the field indexes and builds the
 * blocks. EndOfInput completes the head block, and completion flows down the links until a
 * background waiter raises Completed.
 */
using System.Threading;
using System.Threading.Tasks.Dataflow;
using Selmerel.Core;
using System;
using System.Linq;
using Selmerel.Localization;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer.Dataflow;

public class EmbeddingProcessor : AsyncSetProcessorBase, INotifiesCompletion
{
    /// <summary>
    /// Created and initialized in OnInitialize and disposed with the processor.
    /// </summary>
    private IVectorEmbeddingProvider? _embeddingProvider;
    private int _inputFieldIndex;
    /// <summary>
    /// Holds the layout index of every Embedding-role field. Each of them receives the same
    /// embedding.
    /// </summary>
    private int[] _embeddingFieldIndexes = [];
    private RestApiConnectInfo? _embeddingProviderConnection;

    private TransformBlock<RecordObject, Vector>? GetTextBlock;
    private ActionBlock<IReadOnlyList<Vector>>? releaseBlock;

    private readonly DataflowItemDataBuildEmbedding _itemData;


    public EmbeddingProcessor(DataflowRuntimeContext context, DataflowItemDataBuildEmbedding itemData)
        : base(itemData.Name)
    {
        Context = context;
        _itemData = itemData;
    }

    /// <summary>
    /// Records whose input field is null, blank or not a string are skipped without any output.
    /// </summary>
    public override void Process(IDataflowTask task)
    {
        var record = task.Mapped;
        var inputText = record.GetValue(_inputFieldIndex) as string;

        if (string.IsNullOrWhiteSpace(inputText))
        {
            return;
        }

        GetTextBlock!.Post(record);
    }


    protected override void OnInitialize()
    {
        SetFieldIndexes();
        // The provider is created before the pipeline is built, and its unhandled exceptions are
        // forwarded to this processor's listeners.
        _embeddingProviderConnection = Context.SharedConnectionManager.GetApiConnectInfo(_itemData.Options.ConnectionName);
        _embeddingProvider = IVectorEmbeddingProviderFactory.Create(_itemData.Options);
        _embeddingProvider.UnhandledException += (_, args) => RaiseUnhandledException(args);
        _embeddingProvider.Initialize();
        BuildDataflow();

        // The waiter starts only after BuildDataflow, because it blocks on releaseBlock's
        // completion.
        _ = Task.Run(WaitForCompletion);
    }

    private void SetFieldIndexes()
    {
        // First throws if the layout has no InputText field.
        _inputFieldIndex = _itemData.Layout.Fields.Cast<VectorDbLayoutField>()
            .First(field => field.VectorFieldRole == VectorDbFieldRole.InputText).Index;
        
        _embeddingFieldIndexes = _itemData.Layout.Fields.Cast<VectorDbLayoutField>()
            .Where(field => field.VectorFieldRole == VectorDbFieldRole.Embedding).Select(f=>f.Index).ToArray();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _embeddingProvider?.Dispose();
        }
        
        base.Dispose(disposing);
    }

    /// <summary>
    /// Runs on a background thread until the last block finishes. Nested AggregateExceptions are
    /// unwrapped down to the innermost one, and cancellation is not reported as a failure.
    /// Completed is raised in every case.
    /// </summary>
    private void WaitForCompletion()
    {
        try
        {
            releaseBlock!.Completion.Wait();
        }
        catch (OperationCanceledException)
        {
            // ignore
        }
        catch (AggregateException ex)
        {
            while (ex.InnerException is AggregateException innerException)
            {
                ex = innerException;
            }

            if (ex.InnerException is not OperationCanceledException)
            {
                RaiseUnhandledException(ex.InnerException);
            }
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }
        finally
        {
            RaiseCompleted();
        }
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        GetTextBlock?.Complete();
    }

    /// <summary>
    /// All three execution blocks share one options object, so each is limited to
    /// MaxParallelRequestCount and stops on the context's cancellation token.
    /// </summary>
    private void BuildDataflow()
    {
        var options = new ExecutionDataflowBlockOptions
        {
            MaxDegreeOfParallelism = _itemData.MaxParallelRequestCount,
            CancellationToken = Context.CancellationToken
        };

        GetTextBlock = new TransformBlock<RecordObject, Vector>(GetInputText, options);
        // When its source completes, the batch block also passes on a final, smaller batch. For
        // example, with a batch size of 10, 25 records give batches of 10, 10 and 5.
        var batchBlock = new BatchBlock<Vector>(_itemData.EmbeddingBatchSize,
            new GroupingDataflowBlockOptions { CancellationToken = Context.CancellationToken });
        var getEmbeddingsBlock = new TransformBlock<IReadOnlyList<Vector>, IReadOnlyList<Vector>>(GetEmbeddings, options);
        releaseBlock = new ActionBlock<IReadOnlyList<Vector>>(ReleaseRecords, options);

        // Completing GetTextBlock, or a fault in it, travels through every linked block down to
        // releaseBlock.
        var linkOptions = new DataflowLinkOptions { PropagateCompletion = true };
        GetTextBlock.LinkTo(batchBlock, linkOptions);
        batchBlock.LinkTo(getEmbeddingsBlock, linkOptions);
        getEmbeddingsBlock.LinkTo(releaseBlock, linkOptions);
    }

    private void ReleaseRecords(IReadOnlyList<Vector> objs)
    {
        objs.ForEach(CreateAndReleaseObject);
    }
    
    /// <summary>
    /// The new record copies all of the source record's values, rewrites the input field with the
    /// chunk text, and then fills in the embedding fields.
    /// </summary>
    private void CreateAndReleaseObject(Vector obj)
    {
        var recordObject = new RecordObject(_itemData.Layout);

        recordObject.SetValues(obj.DataObject.GetValues());
            
        if (_inputFieldIndex >= 0)
        {
            recordObject.SetValue(_inputFieldIndex, obj.Chunk);
        }

        SetEmbeddingValuesByType(recordObject,obj);

        RaiseTaskCompleted(recordObject);
    }
    
    private void SetEmbeddingValuesByType(RecordObject record,Vector obj)
    {
        var vectorLayoutFields = _itemData.Layout.Fields.Cast<VectorDbLayoutField>().ToList();
        
        // Each field's Index is used as a position in the layout's field list.
        foreach (var index in _embeddingFieldIndexes.Where(index => index >= 0))
        {
            var pageDataType = vectorLayoutFields[index].DataType;

            // A Vector field gets comma-joined floats in invariant culture, e.g. [0.25, -1.5]
            // gives "0.25,-1.5". Any data type not handled here throws NotSupportedException.
            var value = pageDataType switch
            {
                DataType.Vector => string.Join(",", obj.Embedding.Select(v => ((float)v).ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()),
                DataType.Binary => string.Join(",", GetBinaryEmbeddings(obj.Embedding)),
                DataType.SVector => string.Join(",", ConvertToSparseVector(obj.Embedding.Select(v => (float)v).ToArray())),
                DataType.ByteArray => SerializeEmbeddingForSQLite(obj.Embedding),
                _ => throw new NotSupportedException(string.Format(Localizable.Messages.UnsupportedEmbeddingTypeP0.Text, pageDataType))
            };
            
            record.SetValue(index, value);
        }
    }
    
    /// <summary>
    /// Packs the values as 4-byte floats in the machine's byte order and returns them as Base64.
    /// For example, 3 values give 12 bytes, which encode as 16 characters.
    /// </summary>
    private string SerializeEmbeddingForSQLite(double[] embedding)
    {
        var float32 = embedding.Select(d => (float)d).ToArray();
        var bytes = new byte[float32.Length * 4];
        Buffer.BlockCopy(float32, 0, bytes, 0, bytes.Length);
        return Convert.ToBase64String(bytes);
    }
    
    /// <summary>
    /// Keeps only values whose absolute size is strictly above the threshold, using 1-based
    /// positions. For example, [0.5, 0.05, -0.2] gives "{1:0.5,3:-0.2}/3".
    /// </summary>
    private string ConvertToSparseVector(float[] denseVector,float threshold = 0.1f)
    {
        var sparseVector = denseVector.Select((value, index) => new { value, index })
            .Where(x => Math.Abs(x.value) > threshold)
            .Select(x => $"{x.index+1}:{x.value.ToString(System.Globalization.CultureInfo.InvariantCulture)}")
            .ToList();

        return $"{{{string.Join(",", sparseVector)}}}/{denseVector.Length}";
    }

    /// <summary>
    /// Zero and positive values become 1 and negative values become 0. For example, [0.3, -0.1, 0]
    /// gives 1, 0, 1.
    /// </summary>
    private double[] GetBinaryEmbeddings(double[] embedding)
    {
        return embedding.Select(val => val >= 0 ? 1.0 : 0.0).ToArray();
    }

    /// <summary>
    /// This method assumes that the target data object needs to receive a <see cref="DataType.String"/> type.
    /// </summary>
    private void ReadVectorFieldAsString()
    {
        var vectorField = _itemData.Layout.Fields.Cast<VectorDbLayoutField>()
            .FirstOrDefault(field => field.DataType == DataType.Vector);

        if (vectorField != null)
        {
            vectorField.DataType = DataType.String;
        }
    }

    private Vector GetInputText(RecordObject recordObject)
    {
        var chunk = recordObject.GetValue(_inputFieldIndex)?.ToString();
        
        return new Vector
        {
            Id = Guid.NewGuid().ToString(),
            Chunk = chunk,
            DataObject = recordObject
        };
    }
    /// <summary>
    /// Runs synchronously inside the block. Only items with non-blank chunks are sent to the
    /// provider, but the whole batch is returned, so every item still reaches release.
    /// </summary>
    private IReadOnlyList<Vector> GetEmbeddings(IReadOnlyList<Vector> vectors)
    {
        if (_embeddingProvider == null)
        {
            throw new CPException(Localizable.Messages.ProviderEmbeddingConnectionNotConfigured.Text);
        }

        var validVectors = vectors.Where(item => !string.IsNullOrWhiteSpace(item.Chunk)).ToList();

        _embeddingProvider.FetchAndSetEmbeddings(validVectors).GetAwaiter().GetResult();

        return vectors;
    }
}
