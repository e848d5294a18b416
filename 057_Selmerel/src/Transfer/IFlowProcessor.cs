/*
 * A processor that carries a settable flow runtime context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IFlowProcessor : IProcessor
{
    IFlowRuntimeContext Context { get; set; }
}
