/*
 * Streams dataflow records into a temporary training file, then drives a fine-tuning job based on
 * that file. OnInitialize opens the file at TrainingTempFilePath and shares its writer with a
 * TrainingDataManager. Each Process call then picks the training or validation object by map
 * group, checks its values and hands it to the derived ProcessData. A derived class calls
 * RunFineTuner, which starts the job once in the background, reports a non-null result through
 * RaiseTaskCompleted and ends with RaiseCompleted on both its success and failure paths. OnClose,
 * OnTerminate and Dispose share one guarded cleanup that closes the writer and deletes the
 * training file.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.OpenAi;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Selmerel.Transfer.OpenAi.FineTuneServiceBase;

namespace Selmerel.DataTransfer;

internal abstract class FineTuneProcessorBase
    : AsyncSetProcessorBase
    , INotifiesCompletion
{
    protected readonly DataflowItemDataFineTune _itemData;
    protected TrainingDataManager? _trainingDataProcessor;

    protected StreamWriter? Writer;

    protected IFineTuner? FineTuner;

    /// <summary>
    /// Once-flags set through Interlocked.Exchange: _FineTunerCalled makes RunFineTuner start at
    /// most one job, and _CloseStreamCalled makes cleanup run once, whichever of OnClose,
    /// OnTerminate and Dispose reaches it first.
    /// </summary>
    private long _FineTunerCalled;
    private long _CloseStreamCalled;
    /// <summary>
    /// Counts Process calls across both map groups, starting at 0, and is used only to locate a
    /// failing record in validation messages.
    /// </summary>
    private int _RecordIndex;

    protected abstract void ProcessData(IDataflowTask task, IDataObject obj);
    protected abstract void WriteJson(IDataflowTask task, string json);
    protected abstract IFineTuner CreateFineTuner();
    protected abstract void RaiseTaskCompleted(IFinetuningJob response);

    protected string? TrainingTempFilePath { get; set; }

    public FineTuneProcessorBase(DataflowItemDataFineTune itemData, IFlowRuntimeContext context)
        : base(itemData.Name)
    {
        _itemData = itemData;
        Context = context;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        // TrainingTempFilePath must be set by the derived class before initialization runs; the
        // writer created here is the one the cleanup later closes.
        var stream = CPFileStream.CreateWrite(TrainingTempFilePath);
        Writer = new(stream!, Encoding.UTF8);
        _trainingDataProcessor = new(Writer);
    }

    public override void Process(IDataflowTask task)
    {
        // Map group 0 reads the first referenced object as training data; any other group reads
        // the second as validation data.
        var obj = task.MapGroupIndex == 0 ? task.Mapped.Referenced[0] : task.Mapped.Referenced[1];
        ValidateData(obj, task.MapGroupIndex);
        ProcessData(task, obj);
        _RecordIndex++;
    }

    private void ValidateData(IDataObject obj, int mapGroupIndex)
    {
        for (int i = 0; i < obj.Meta.Elements.Count; i++)
        {
            // Every element is checked, and each null or whitespace-only value raises its own
            // TransferException naming the dataset, record index and element, e.g. "Dataset:
            // Validation: RecordIndex: 4: The value for ... is missing or empty."
            if (obj.GetValue(i) is null || string.IsNullOrWhiteSpace(obj.GetValue(i) as string))
            {
                var element = obj.Meta.Elements[i];
                var datasetName = mapGroupIndex == 0 ? "Training" : "Validation";
                var message = $"Dataset: {datasetName}: RecordIndex: {_RecordIndex}: The value for {element.Name} is missing or empty.";
                this.RaiseUnhandledException(new TransferException(message));
            }
        }
    }

    protected void RunFineTuner()
    {
        if (Interlocked.Exchange(ref _FineTunerCalled, 1) >= 1)
            return;
        FineTuner = CreateFineTuner();
        FineTuner.UnhandledException += (_, args) => RaiseUnhandledException(args);

        // Runs without being awaited. Failures in RunJob are reported through
        // RaiseUnhandledException and still trigger RaiseCompleted.
        Task.Run(async () =>
        {
            try
            {
                await FineTuner.RunJob(TrainingTempFilePath, GetValidationTempFilePath());
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
                RaiseCompleted();
                return;
            }
            await WaitForJobCompletion();
        });
    }

    /// <summary>
    /// Defaults to no validation file; an override supplies a path to pass to RunJob alongside the
    /// training file.
    /// </summary>
    protected virtual string? GetValidationTempFilePath() => null;

    private async Task WaitForJobCompletion()
    {
        try
        {
            // A null job result skips RaiseTaskCompleted, but the finally block still signals
            // completion.
            if (await FineTuner!.WaitForJobCompletion() is { } IFinetuningJob)
            {
                RaiseTaskCompleted(IFinetuningJob);
            }
        }
        catch (Exception e)
        {
            RaiseUnhandledException(e);
        }
        finally
        {
            RaiseCompleted();
        }
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing)
            CloseStreamsAndDeleteTempFiles();
        base.Dispose(disposing);
    }

    protected override void OnClose()
    {
        base.OnClose();
        CloseStreamsAndDeleteTempFiles();
    }
    protected virtual void CloseStreamsAndDeleteTempFiles()
    {
        if (Interlocked.Exchange(ref _CloseStreamCalled, 1) >= 1)
            return;
        // The training file is deleted only when a writer exists, that is, after OnInitialize has
        // run.
        if (Writer is not null)
        {
            Writer.Close();
            Writer.Dispose();
            FilePath.DeleteFile(TrainingTempFilePath!);
        }
    }

    protected override void OnTerminate()
    {
        CloseStreamsAndDeleteTempFiles();
        // FineTuner is null when RunFineTuner was never called, so in that case no job is
        // cancelled.
        FineTuner?.CancelJob();
        base.OnTerminate();
    }
}
