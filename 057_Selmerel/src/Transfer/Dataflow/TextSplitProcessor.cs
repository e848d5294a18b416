/*
 * Splits the text in each incoming record into chunks and emits one output record per chunk.
 * Process drops records with blank input text and posts the rest to a split block, which runs
 * TextSplitter with the item's options. A release block then copies the source values into a new
 * record and writes the chunk into the ChunkText field. OnInitialize must run first, because it
 * resolves the field indexes and builds the blocks. EndOfInput completes the split block,
 * completion propagates to the release block, and a background waiter raises Completed.
 * OnTerminate cancels the token passed to each split.
 */
using System.Threading;
using System.Threading.Tasks.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class TextSplitProcessor : AsyncSetProcessorBase, INotifiesCompletion
{
    private int _inputFieldtext;
    private int _chunkFieldText;
    
    private TransformBlock<RecordObject, (RecordObject,string[])>? splitBlock;
    private ActionBlock<(RecordObject, string[])>? releaseBlock;

    private readonly DataflowItemDataSplitText _itemData;
    /// <summary>
    /// Cancelled by OnTerminate and passed to every TextSplitter call, alongside the context token
    /// that governs the blocks.
    /// </summary>
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    public TextSplitProcessor(DataflowRuntimeContext context,DataflowItemDataSplitText itemData)
        :base(itemData.Name)
    {
        Context = context;
        _itemData = itemData;
    }

    public override void Process(IDataflowTask task)
    {
        var record = task.Mapped;
        var inputText = record.GetValue(_inputFieldtext) as string;
        
        if (string.IsNullOrWhiteSpace(inputText))
        {
            return;
        }
        
        splitBlock!.Post(record);
    }

    protected override void OnInitialize()
    {
        SetFieldIndexes();
        BuildDataflow();

        // The waiter needs releaseBlock, so BuildDataflow has to run first.
        _ = Task.Run(WaitForCompletion);
    }

    protected override void OnTerminate()
    {
       _cancellationTokenSource.Cancel();
       
        base.OnTerminate();
    }

    private void SetFieldIndexes()
    {
        // First throws if the layout lacks an InputText or a ChunkText field.
        _inputFieldtext = _itemData.Layout.Fields.Cast<VectorDbLayoutField>()
            .First(field => field.VectorFieldRole == VectorDbFieldRole.InputText).Index;
        _chunkFieldText = _itemData.Layout.Fields.Cast<VectorDbLayoutField>()
            .First(field => field.VectorFieldRole == VectorDbFieldRole.ChunkText).Index;
    }

    /// <summary>
    /// Unwraps nested AggregateExceptions, ignores cancellation, reports any other failure, and
    /// always raises Completed.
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
        
        splitBlock?.Complete();
    }

    private void BuildDataflow()
    {
        // Both blocks run at most two items at once.
        var options = new ExecutionDataflowBlockOptions
        {
            MaxDegreeOfParallelism = 2,
            CancellationToken = Context.CancellationToken
        };

        splitBlock = new TransformBlock<RecordObject, (RecordObject,string[])>(SplitText,options);
        releaseBlock = new ActionBlock<(RecordObject, string[])>(ReleaseRecords, options);

        var linkOptions = new DataflowLinkOptions { PropagateCompletion = true };
        splitBlock.LinkTo(releaseBlock, linkOptions);
    }

    private void ReleaseRecords((RecordObject,string[]) objs)
    {
        // An input split into 3 chunks yields 3 records that share the source values but differ in
        // the chunk field. An empty array yields no records.
        objs.Item2.ForEach((item) => CreateAndReleaseObject(objs.Item1,item));
    }
    
    private void CreateAndReleaseObject(RecordObject obj,string chunk)
    {
        var recordObject = new RecordObject(_itemData.Layout);

        recordObject.SetValues(obj.GetValues());
            
        if (_chunkFieldText >= 0)
        {
            recordObject.SetValue(_chunkFieldText, chunk);
           
        }

        RaiseTaskCompleted(recordObject);
    }
    
    private (RecordObject,string[]) SplitText(RecordObject recordObject)
    {
        // Checked again because a non-string value could reach this point. A blank value gives an
        // empty chunk list, so nothing is released.
        var value = recordObject.GetValue(_inputFieldtext)?.ToString();
        
        if (string.IsNullOrWhiteSpace(value))
        {
            return (recordObject,[]);
        }

        // A new splitter is created for each record, so the two parallel calls never share an
        // instance.
        var textSplitter = new TextSplitter();
        var result = textSplitter.SplitText(_itemData.Splitter, value, _cancellationTokenSource.Token, context: Context);

        return (recordObject,result.ToArray());
    }
}
