/*
 * Collects flow input into JSON Lines temp files and hands them to an OpenAIFineTuner once input
 * ends. Rows from map group 0 go to the training file, and rows from any other group go to the
 * validation file, which exists only when SendValidationDataset is set. In SystemUserAssistant
 * format each row is written directly as one three-message line. Otherwise rows go to
 * TrainingDataManager instances, which write when ProcessCollectedData is called. EndOfInput waits
 * for both inputs when validation is on, then closes the writers and starts the fine-tuner.
 */
using Selmerel.Core;
using System.IO;
using System.Text;

namespace Selmerel.Transfer.OpenAi;

internal class OpenAiFineTuneProcessor : FineTuneProcessorBase
{
    private TrainingDataManager _validationDataProcessor;
    private string ValidationTempFilePath;
    private StreamWriter ValidationWriter;

    public OpenAiFineTuneProcessor(DataflowItemDataFineTune itemData, IFlowRuntimeContext context) : base(itemData, context)
    {
        TrainingTempFilePath = TempFileManager.GetTempFileName("openai", "jsonl");
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        // Without a validation dataset, the validation writer and manager stay null, so the
        // null-conditional calls below skip them.
        if (!_itemData.SendValidationDataset)
        {
            return;
        }

        ValidationTempFilePath = TempFileManager.GetTempFileName("openai", "jsonl");
        var stream = CPFileStream.CreateWrite(ValidationTempFilePath);
        ValidationWriter = new StreamWriter(stream, Encoding.UTF8);
        _validationDataProcessor = new TrainingDataManager(ValidationWriter);
    }

    protected override void ProcessData(IDataflowTask task, IDataObject obj)
    {
        if (_itemData.InputFormat == FineTuneInputFormat.SystemUserAssistant)
        {
            var json = FineTuningDatasetJsonBuilder.BuildSystemUserAssistantJson("messages", obj);
            WriteJson(task, json);
            return;
        }

        if (task.MapGroupIndex == 0)
        {
            _trainingDataProcessor?.ProcessData(obj);
        }
        else
        {
            _validationDataProcessor?.ProcessData(obj);
        }
    }

    protected override void WriteJson(IDataflowTask task, string json)
    {
        // Any nonzero map group index counts as validation data.
        if (task.MapGroupIndex == 0)
        {
            Writer.WriteLine(json);
            return;
        }
        ValidationWriter.WriteLine(json);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // When validation is on, a call reporting fewer than two completed preceding actions
        // returns early, so the files are finished only after both inputs complete.
        if (_itemData.SendValidationDataset && completedPrecedingActions.Length != 2)
        {
            return;
        }

        _trainingDataProcessor?.ProcessCollectedData();
        _validationDataProcessor?.ProcessCollectedData();

        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        if (Writer == null)
        {
            return;
        }

        // The writers are closed before RunFineTuner so the files are fully flushed when they are
        // read and uploaded.
        Writer.Close();
        ValidationWriter?.Close();
        RunFineTuner();
    }

    protected override IFineTuner CreateFineTuner()
    {
        var fineTuner = new OpenAIFineTuner(_itemData, Context);
        // Fine-tuner errors are forwarded through this processor's own exception event.
        fineTuner.UnhandledException += (_, args) => RaiseUnhandledException(args);

        return fineTuner;
    }

    protected override string GetValidationTempFilePath()
    {
        return ValidationTempFilePath;
    }

    protected override void RaiseTaskCompleted(IFinetuningJob response)
    {
        if (response is OpenAiFinetuningJob job)
        {
            // A job carrying an error message is reported as an exception built from its code and
            // message, and no output row is produced.
            if (!string.IsNullOrWhiteSpace(job.Error?.Message))
            {
                var errorMessage = job.Error?.Code + ": " + job.Error?.Message;
                RaiseUnhandledException(new Exception(errorMessage));
                return;
            }

            var obj = new CDataObject(_itemData.DisplayMeta);
            // The job result goes into referenced object index 2 when a validation dataset is
            // sent, and into index 1 otherwise.
            var referencedObjIndex = _itemData.SendValidationDataset ? 2 : 1;
            var responseObj = job.BuildOutput(_itemData.DisplayMeta.GetReferencedAt(referencedObjIndex));
            obj.SetReferenced(responseObj, referencedObjIndex);
            RaiseTaskCompleted(obj, false);
        }
    }

    protected override void CloseStreamsAndDeleteTempFiles()
    {
        base.CloseStreamsAndDeleteTempFiles();


        // ValidationWriter is set only when a validation dataset is used, so without one only the
        // base cleanup runs.
        if (ValidationWriter == null)
        {
            return;
        }

        ValidationWriter.Close();
        ValidationWriter.Dispose();
        FilePath.DeleteFile(ValidationTempFilePath);
    }
}
