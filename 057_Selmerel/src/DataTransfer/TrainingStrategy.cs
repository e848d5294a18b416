/*
 * Two ways to fine-tune a model behind ITrainingStrategy, chosen by the factory from the training
 * type. The local strategy asks the current server to train, then polls it every two seconds and
 * writes progress, completion or error traces. The serverless strategy runs the fine-tuning
 * orchestrator with a fresh ServerlessContext, and traces and rethrows any error.
 */
using Selmerel.DataContracts.Python.LLM;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.DataTransfer
{
    public class LocalTrainingStrategy : ITrainingStrategy
    {
        private TrainingRequest _trainingInfo;
        public LocalTrainingStrategy(TrainingRequest trainingInfo)
        {
            _trainingInfo = trainingInfo;
        }

        public void TrainAndMonitor(Selmerel.Transfer.IFlowRuntimeContext context)
        {
            // The returned id is what each MonitorLLM poll uses to identify this training run.
            var id = Core.JaldaLinContext.Client.Servers.Current.TrainLLM(_trainingInfo);
            DataContracts.MonitoringInfoLLM monitoringInfo;
            // Each pass sleeps, polls and may write a trace. The while condition then polls again,
            // so a pass makes two status calls, and the loop ends only when that second result is
            // Completed or Stopped. A null result keeps the loop going, since null?.Status differs
            // from both.
            do
            {
                System.Threading.Thread.Sleep(2000);
                monitoringInfo = Core.JaldaLinContext.Client.Servers.Current.MonitorLLM(id);

                // Error and Completed both end the method here after writing a single trace.
                if (monitoringInfo != null && monitoringInfo.Status == DataContracts.TrainingStatus.ResultedInError)
                {
                    context.TraceWriter.Write(new Core.TraceItem(Localizable.Messages.FinetuningError.Text + " : " + monitoringInfo.Error, _trainingInfo.LlmModelName));
                    return;
                }
                else if (monitoringInfo != null && monitoringInfo.Status == DataContracts.TrainingStatus.Completed)
                {
                    context.TraceWriter.Write(new Core.TraceItem(Localizable.Messages.FinetuningCompleted, _trainingInfo.LlmModelName));
                    return;
                }
                else if(monitoringInfo != null && monitoringInfo.Status != DataContracts.TrainingStatus.InQueue && monitoringInfo.Status != DataContracts.TrainingStatus.Stopped
                    && monitoringInfo.TrainingLogs is { Count: > 0 })
                {
                    // Only the first training log entry is reported; an empty list is skipped
                    // here.
                    context.TraceWriter.Write(new Core.TraceItem($"{Localizable.Messages.LoadingBaseModel}: {monitoringInfo?.TrainingLogs[0].Epoch} - {Localizable.Messages.Steps}: {monitoringInfo?.TrainingLogs[0].Step}", _trainingInfo.LlmModelName));
                }
            } while ((monitoringInfo = Core.JaldaLinContext.Client.Servers.Current.MonitorLLM(id))?.Status != DataContracts.TrainingStatus.Completed
                && monitoringInfo?.Status != DataContracts.TrainingStatus.Stopped
                );
        }
    }

    public class ServerlessTrainingStrategy : ITrainingStrategy
    {
        private readonly IOrchestrator _orchestrator;
        public ServerlessTrainingStrategy(LLMProcessorHelper helper)
        {
            // The orchestrator is built once in the constructor and always for fine-tuning, so the
            // factory returns a ServerlessOrchestrator here.
            _orchestrator = GetOrchestrator(helper);
        }

		private IOrchestrator GetOrchestrator(LLMProcessorHelper helper)
		{
            var type = Orchestrator.Finetuning;
			return ServerlessOrchestratorFactory.CreateOrchestrator(type, helper);

		}

		public void TrainAndMonitor(Selmerel.Transfer.IFlowRuntimeContext context)
        {
            try
            {
                _orchestrator.Start(context, new ServerlessContext());
            }

            catch (Exception ex)
            {
                // The error is traced for the flow and then rethrown with a bare throw, which
                // keeps the original stack trace.
                context.AddTrace(string.Format(Localizable.Messages.ErrorDuringServerlessTrainingP0, ex.Message));
                throw;
            }
        }
    }
    public static class TrainingStrategyFactory
    {
        public static ITrainingStrategy CreateStrategy(LLMProcessorHelper helper, TrainingType type, TrainingRequest trainingInfo)
        {
            switch (type)
            {
                case TrainingType.Serverless:
                    return new ServerlessTrainingStrategy(helper);
                case TrainingType.Local:
                    return new LocalTrainingStrategy(trainingInfo);
                default:
                    // The Serverless case ignores trainingInfo and the Local case ignores helper;
                    // any other type throws an ArgumentException.
                    throw new ArgumentException(string.Format(Localizable.Messages.TypeP0DoesNotExist, nameof(type)));
            }
        }
    }
}
