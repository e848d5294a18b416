using System;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using TraceEvent = Selmerel.Core.TraceEvent;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.LLM;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a processor in the data flow that manages the end to end training pipeline.
/// </summary>
internal class LLMSourceProcessor : ProcessorBase, IRequireJobContext


{
    private readonly LLMProcessorHelper _helper;
    private readonly LLMSourceFileConverter JsonlFileProcessor;

    /// <summary>
    /// Initializes a new instance of the <see cref="LLMSourceProcessor"/> class with the specified context and model.
    /// </summary>
    /// <param name="context">The context in which the data flow will be processed.</param>
    /// <param name="llmModel">The fine-tuning settings of the large language model.</param>
    public LLMSourceProcessor(DataflowRuntimeContext context, DataflowItemDataLLMFinetune llmModel)
    {
        _helper = new(llmModel);
        Context = context;
        JsonlFileProcessor = new LLMSourceFileConverter(_helper.PrompterFieldsMapping);
        
    }

    /// <summary>
    /// Serverless when the VM provider is Amazon Serverless; a missing helper or connection info
    /// yields false, so the remote path is taken.
    /// </summary>
    public bool Serverless => _helper?.VMConnectInfo?.ProviderType == VMProviderType.AmazonServerless;
    
    /// <summary>
    /// Only the first dataset is converted; its data_files is read as the source path and then
    /// replaced by the produced JSONL path.
    /// </summary>
    private void ConvertSourceFileToJsonl()
    {
        // Construct the output file path using the temporary path from TempFileManager
        _helper.OutputFilePath = Path.Combine(
            TempFileManager.GetTempPath(),
            Path.GetFileNameWithoutExtension(_helper.LlmModel.LLMProperties.Datasets[0].data_files)) + ".jsonl";

        LLMPrompter promptingType = _helper.LlmModel.LLMProperties.Datasets[0].type;
        var inputOutputFieldMappings = _helper.PrompterFieldsMapping.GetPrompterFieldMapping(promptingType);
  
        var fields = JsonlFileProcessor.EstablishFieldMapping( inputOutputFieldMappings, _helper.LlmModel);

        var conversionDfBuilder = new JsonlConverterDfBuilder();

        // The conversion dataflow reads the original source file, so this must run before
        // data_files is overwritten.
        var document = conversionDfBuilder.BuildDocument(_helper.LlmModel.LLMProperties.Datasets[0].data_files, fields, _helper.OutputFilePath);

        var jobExec = new JsonlConversionJobExecutor(Context, _helper.OutputFilePath);
        jobExec.ExecuteJobPipeline(document);
        // Training strategies created later read data_files, so from here on it points at the
        // JSONL output.
        _helper.LlmModel.LLMProperties.Datasets[0].data_files = _helper.OutputFilePath;

    }

    protected override void OnStart()
    {
        // Conversion runs first so the training data exists before any remote environment is
        // prepared or training starts.
        ConvertSourceFileToJsonl();
        
        // Remote setup happens only for a VM-backed run; serverless training needs no local
        // server.
        if (!Serverless)
        {
            _helper.ConfigureRemoteEnvironment();

            _helper.SetupAndRunRemoteFlaskServer(Context);
        }

        // The type is taken from the same Serverless flag used above, so setup and strategy always
        // agree.
        var type = Serverless ? TrainingType.Serverless : TrainingType.Local;
        
        ITrainingStrategy strategy = TrainingStrategyFactory.CreateStrategy(_helper, type, _helper.TrainingInfo);

        try
        {
            strategy.TrainAndMonitor(Context);

        }
        catch (Exception e)
        {
            // The model name is appended so the failure can be traced to a specific fine-tune.
            Context.TraceWriter.WriteJobTrace($"{e.Message}:{_helper.LlmModel.Name}",
                TraceSeverity.Error, TraceEvent.JobFailure, new ErrorInfo(e));
            RaiseUnhandledException(e);
        }

    }
    

     protected override void OnTerminate()
     {
         Context.TraceWriter.Write(new TraceItem(Localizable.Messages.ShutDownServer.Text));
         base.OnTerminate();
         
         // Cleanup needs both a VM connection and a started container; without either there is
         // nothing to copy, stop or remove.
         if(_helper.VMConnectInfo == null || _helper.TrainingInfo?.ContainerInfo?.ContainerID == null)
         {
             return;
         }
         
         // Files are copied out before the container is stopped and removed, while the container
         // still exists.
         _helper.CopyFilesToSystem();
         _helper.StopContainer();
         _helper.RemoveContainer();
     }

     protected override void OnClose()
     {
         base.OnClose();
         
         // Same guard as on terminate, so closing after a run that never started a container is a
         // no-op.
         if(_helper.VMConnectInfo == null || _helper.TrainingInfo?.ContainerInfo?.ContainerID == null)
         {
             return;
         }
         
         _helper.CopyFilesToSystem();
         _helper.StopContainer();
         _helper.RemoveContainer();
     }
     
     public void InitializeJobContext(Job jobContext)
     {
         // VM connection info comes from the job, so Serverless is only meaningful after this
         // call.
         _helper.InitializeVMConnectInfo(jobContext);
     }
}
