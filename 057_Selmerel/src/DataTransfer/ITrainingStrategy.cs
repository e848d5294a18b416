/*
 * Trains a model and monitors training within a flow runtime context.
 */
using Selmerel.Transfer;
namespace Selmerel.DataTransfer;

public interface ITrainingStrategy
{
    void TrainAndMonitor(IFlowRuntimeContext context);
}
