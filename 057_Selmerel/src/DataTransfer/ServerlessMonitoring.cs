/*
 * Third pipeline step: polls the SageMaker training job named in the shared context and blocks
 * until the job ends. It turns the job's log lines, completion and failure into trace items tagged
 * with the model name.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer
{
    public class ServerlessMonitoring : IServerlessTask
    {
        readonly LLMProcessorHelper _helper;
        public ServerlessMonitoring(LLMProcessorHelper helper)
        {
            _helper = helper;
        }

        public void Execute(Selmerel.Transfer.IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            var monitor = CreateTrainingJobMonitor(serverlessContext);
            AttachEventHandlers(monitor, context);
            // Wait blocks the flow until the monitor loop exits, and exceptions from the loop
            // arrive wrapped in an AggregateException.
            monitor.StartMonitoringAsync().Wait();
        }

        private ServerlessTrainingJobMonitor CreateTrainingJobMonitor(ServerlessContext serverlessContext)
        {
            return new ServerlessTrainingJobMonitor(serverlessContext.Region, serverlessContext.AccessKey.Value, serverlessContext.SecretKey.Value)
            {
                JobName = serverlessContext.JobName
            };
        }

        private void AttachEventHandlers(ServerlessTrainingJobMonitor monitor, Selmerel.Transfer.IFlowRuntimeContext context)
        {
            monitor.LogMessageReceived += message => context.TraceWriter.Write(new TraceItem(message, _helper.LlmModel.Name));
            monitor.TrainingCompleted += () => context.TraceWriter.Write(new TraceItem(Localization.Localizable.Messages.FinetuningCompleted, _helper.LlmModel.Name));
            // A failure trace also carries an ErrorInfo with the same text, so the reason travels
            // as error details as well as the message.
            monitor.TrainingFailed += reason => context.TraceWriter.Write(new TraceItem(Localization.Localizable.Messages.FinetuningError + " : " + reason, _helper.LlmModel.Name) { ErrorInfo = new ErrorInfo(Localization.Localizable.Messages.FinetuningError + " : " + reason) });
        }
    }
}
