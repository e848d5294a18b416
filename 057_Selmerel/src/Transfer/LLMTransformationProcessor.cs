using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System;
using System.Linq;
using TraceEvent = Selmerel.Core.TraceEvent;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a transformation processor for Large Language Models (LLM) in the data flow.
    /// </summary>
    internal class LLMTransformationProcessor : ExpressionListSetProcessor, IRequireJobContext
    {
        private readonly LLMProcessorHelper _helper;
        private LLMSourceFileConverter JsonlFileProcessor;
        private DelimitedWriter DelimitedWriter;

        public bool Serverless => IsServerless();

        private bool IsServerless()
        {
            // Serverless here depends on the API security scheme rather than a VM provider type.
            var apiSecuritySchemeType = _helper?.ApiConnectInfo?.AuthenticationInfo.ApiSecuritySchemeType;

            // Every scheme other than the training service counts as serverless, including no
            // connection info at all.
            return !(apiSecuritySchemeType == ApiSecuritySchemeType.SelmerelTrainingService);
                   
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LLMTransformationProcessor"/> class with the specified context and model.
        /// </summary>
        /// <param name="context">The context in which the data flow will be processed.</param>
        /// <param name="llmModel">The fine-tuning settings of the large language model.</param>
        public LLMTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataLLMFinetune llmModel)
            : base(context, llmModel)
        {
            _helper = new(llmModel);
            Context = context;
            JsonlFileProcessor = new LLMSourceFileConverter(_helper.PrompterFieldsMapping);
        }

        /// <summary>
        /// The output path is fixed before writing, and data_files is pointed at it up front,
        /// because records are streamed into it by Process.
        /// </summary>
        private void SetMetaForJsonlConversion()
        {
            // Construct the output file path using the temporary path from TempFileManager
            _helper.OutputFilePath = TempFileManager.GetTempFileName("LargeLanguageModels", "jsonl");
            
            _helper.LlmModel.LLMProperties.Datasets[0].data_files = _helper.OutputFilePath;

            LLMPrompter promptingType = _helper.LlmModel.LLMProperties.Datasets[0].type;

            // Adds the expressions that fill the JSONL output fields for the chosen prompter type.
            JsonlFileProcessor.AddExpressionToOutputFieldForJsonlConversion(promptingType, _helper.LlmModel);          
        }

        private void ConfigureDelimitedWriter()
        {
            // Initialize options for the delimited writer
            JsonlFileProcessor.SetWriterOptions(out var options, out var layout);

            // Initialize and open the delimited writer
            DelimitedWriter = new DelimitedWriter(layout, _helper.OutputFilePath, options, Context);
            DelimitedWriter.Open();
        }

        /// <summary>
        /// The JSONL path must be set before the writer opens it, hence this order.
        /// </summary>
        protected override void OnInitialize()
        {
            // Set meta for JSONL conversion
            SetMetaForJsonlConversion();

            // Configure and open the delimited writer
            ConfigureDelimitedWriter();

            Processor?.Initialize();
        }

        public override void Process(IDataflowTask task)
        {
            // Without an open writer, no record is processed or reported complete.
            if(DelimitedWriter == null ) return;

            // Only the first referenced object is read as the input record.
            var recordObject = task.Mapped.Referenced[0] as RecordObject;
            var transformedObject = TransformAndRunExpressions(recordObject);           
            var outputRecordObject = new RecordObject(DelimitedWriter.Layout);

            //Skip the first 3 fields as they are the LLM Custom Fields   
            outputRecordObject.SetValues(transformedObject.GetValues().Skip(3).ToArray());           
            // The output record omits the first three values, so its layout must match the
            // remaining fields, for example six values give three written fields.
            DelimitedWriter.Process(outputRecordObject);
            // The full transformed object, custom fields included, is passed downstream, not the
            // trimmed output.
            RaiseTaskCompleted(transformedObject);
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The writer is closed before training so the JSONL file is complete on disk.
            DelimitedWriter?.Close();

            // Training starts only after all input has been written, unlike the source processor,
            // which trains on start.
            if (!Serverless)
            {
                _helper.ConfigureRemoteEnvironment();

                _helper.SetupAndRunRemoteFlaskServer(Context);
            }

            var type = Serverless ? TrainingType.Serverless : TrainingType.Local;

            ITrainingStrategy strategy = TrainingStrategyFactory.CreateStrategy(_helper, type, _helper.TrainingInfo);

            try
            {
                strategy.TrainAndMonitor(Context);
            }
            catch (Exception e)
            {
                Context.TraceWriter.WriteJobTrace($"{e.Message}:{_helper.LlmModel.Name}",
                    TraceSeverity.Error, TraceEvent.JobFailure, new ErrorInfo(e));
                RaiseUnhandledException(e);
            }
        }
        
        
         protected override void OnTerminate()
        {
            base.OnTerminate();
            // Serverless runs skip cleanup here even when VM connection info is present.
            if(_helper.VMConnectInfo == null || Serverless || _helper.TrainingInfo?.ContainerInfo?.ContainerID == null)
            {
                return;
            }
            
            // Like OnClose, this copies files out of the container before it is stopped and
            // removed.
            _helper.CopyFilesToSystem();
            _helper.StopContainer();
            _helper.RemoveContainer();
        }

        protected override void OnClose()
        {
            base.OnClose();

            if (_helper.VMConnectInfo == null || Serverless || _helper.TrainingInfo?.ContainerInfo?.ContainerID == null)
            {
                return;
            }
            
            _helper.CopyFilesToSystem();
            _helper.StopContainer();
            _helper.RemoveContainer();
        }

        public void InitializeJobContext(Job jobContext)
        {
            _helper.InitializeVMConnectInfo(jobContext);
        }
    }
}
