/*
 * Applies a mapped value and its mapped paths within a runtime context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IWorkflowTaskWithInboundMap
    {
        void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext context);
    }
}
