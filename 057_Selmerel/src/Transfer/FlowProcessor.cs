/*
 * Processor that holds the flow runtime context, sends tracing through it and falls back to a null
 * writer when no context is set, and can register this processor's own function list with an
 * interpreter.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public class FlowProcessor : Processor, IFlowProcessor
    {
        protected FlowProcessor()
        {
        }

        protected FlowProcessor(string name)
            : base(name)
        {
        }
        
        public IFlowRuntimeContext Context { get; set; }

        public override TraceWriter TraceWriter => Context?.TraceWriter ?? TraceWriter.Null;

        protected void AddActionSpecificFunctions(NetInterpreter interpreter)
            => interpreter.AddFunctionList(FunctionList.GetFunctions(this));
    }
}
