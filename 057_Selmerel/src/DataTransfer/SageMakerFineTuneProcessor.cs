/*
 * Turns incoming data objects into a JSON Lines training file and starts a fine-tuning job at end
 * of input. Each object is converted according to the selected format and written as one line.
 * EndOfInput closes the writer and then calls RunFineTuner. RaiseTaskCompleted reports the job
 * result and turns a failure reason into an exception.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.OpenAi;

namespace Selmerel.DataTransfer;

internal class SageMakerFineTuneProcessor : FineTuneProcessorBase
{
    public SageMakerFineTuneProcessor(DataflowItemDataFineTune itemData, IFlowRuntimeContext context) : base(itemData, context)
    {
        TrainingTempFilePath = TempFileManager.GetTempFileName("LargeLanguageModels", "jsonl", null);
    }

    protected override void ProcessData(IDataflowTask task, IDataObject obj)
    {
        if (_itemData.SelectedFormat == "Classification")
        {
            // Classification input is an existing file: the path read from the object's "filepath"
            // value replaces the temp path, and nothing is written; a missing value leaves an
            // empty path.
            TrainingTempFilePath = obj.GetValue("FilePath".ToLower())?.ToString() ?? string.Empty;
            return;
        }

        string json;
        if (_itemData.SelectedFormat == "Chat")
        {
            json = FineTuningDatasetJsonBuilder.BuildSystemUserAssistantJson("dialog", obj);
        }
        else
        {
            json = FineTuningDatasetJsonBuilder.BuildJson(obj);
        }

        WriteJson(task, json);
    }

    protected override void WriteJson(IDataflowTask task, string json)
    {
        Writer.WriteLine(json);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        _trainingDataProcessor?.ProcessCollectedData();
        
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);

        // Without a writer the method stops here and no fine-tuning run starts.
        if (Writer == null)
        {
            return;
        }

        Writer.Close();

        RunFineTuner();
    }

    protected override IFineTuner CreateFineTuner()
    {
        var fineTuner = new SageMakerFinetuner(_itemData, Context);
        fineTuner.UnhandledException += (_, args) => RaiseUnhandledException(args);

        return fineTuner;
    }

    protected override void RaiseTaskCompleted(IFinetuningJob response)
    {
        // Jobs of any other type are ignored and raise nothing.
        if (response is Amazon.Transfer.SageMaker.Monitoring.SageMakerFinetuningJob job)
        {
            if (job.FailureReason != null)
            {
                string reason = $"{job.FailureReason}";
                RaiseUnhandledException(new Exception(reason));
                return;
            }
            var value = new CDataObject(_itemData.DisplayMeta);
            var outObj = response.BuildOutput(_itemData.DisplayMeta.GetReferencedAt(1));
            value.SetReferenced(outObj, 1);
            RaiseTaskCompleted(value, false);
        }
    }
}
