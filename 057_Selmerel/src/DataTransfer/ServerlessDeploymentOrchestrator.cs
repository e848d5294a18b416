using Selmerel.Core;
using Selmerel.DataContracts.AI.Aws;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Polly;
using Polly.Retry;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// The ServerlessDeploymentOrchestrator class handles the orchestration and execution of serverless model deployment tasks.
    /// </summary>
    /// <remarks>
    /// It accepts a list of <see cref="IServerlessTask" /> instances and orchestrates their execution, ensuring proper ordering and error handling.
    /// </remarks>
    public class ServerlessDeploymentOrchestrator : ServerlessOrchestrator
    {
        /// <inheritdoc />
        public ServerlessDeploymentOrchestrator(LLMProcessorHelper helper) : base(helper)
        {
            // The deployment is the only task registered, so it runs alone in the orchestrated
            // sequence.
            Add(new ServerlessDeployment());
        }

        
    }
}
