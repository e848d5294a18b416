/*
 * One serverless step, run with a flow context and a serverless context.
 */
using Selmerel.Transfer;
namespace Selmerel.DataTransfer;

public interface IServerlessTask
{
    void Execute(IFlowRuntimeContext context, ServerlessContext serverlessContext);
}
