/*
 * Runs the four serverless tasks in a fixed order: Initiator, Training, Monitoring, then
 * ModelSaver, all sharing one ServerlessContext. The factory returns
 * ServerlessDeploymentOrchestrator for Deployment and this list for any other value.
 */
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;

namespace Selmerel.DataTransfer
{
    public class ServerlessOrchestrator : List<IServerlessTask>, IOrchestrator
    {
       public ServerlessOrchestrator(LLMProcessorHelper helper)
        {
            this.Add(new ServerlessInitiator(helper));
            this.Add(new ServerlessTraining(helper));
            this.Add(new ServerlessMonitoring(helper));
            this.Add(new ServerlessModelSaver(helper));
        }
        public void Start(global::Selmerel.Transfer.IFlowRuntimeContext context, ServerlessContext serverlessContext)
        {
            // ForEach stops at the first task that throws, so later tasks never run on an
            // incomplete context.
            this.ForEach(task => task.Execute(context, serverlessContext));
        }
    }
  
   public static class ServerlessOrchestratorFactory
    {
        public static IOrchestrator CreateOrchestrator(Orchestrator orchestrator, LLMProcessorHelper helper)
        {
            return orchestrator == Orchestrator.Deployment ? new ServerlessDeploymentOrchestrator(helper) : new ServerlessOrchestrator(helper);
        }
    }
}
