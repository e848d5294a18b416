/*
 * Starts an orchestration run with a flow context and a serverless context.
 */
using Selmerel.Transfer;
namespace Selmerel.DataTransfer;

public interface IOrchestrator
{
    void Start(IFlowRuntimeContext context, ServerlessContext serverlessContext);
}
