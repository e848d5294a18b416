/*
 * Runs a layout's expressions over the mapped record of each dataflow task and passes the
 * resulting record on as the task's output. The context constructor builds a
 * LayoutExpressionProcessor over the item's layout and re-raises that processor's unhandled
 * exceptions from this one. Initialize and terminate calls are passed on to it.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using System.Linq;

namespace Selmerel.Transfer;

internal class ExpressionListSetProcessor : AsyncSetProcessorBase
{
    public ExpressionListSetProcessor(string name) : base(name) { }

    public ExpressionListSetProcessor(IFlowRuntimeContext context, 
        DataflowItemDataWithLayout expressionList) : base(expressionList.Name)
    {
        Context = context;
        Processor = new LayoutExpressionProcessor(context, expressionList.Layout, FunctionList.GetFunctions(this).ToArray());
        Processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
    }

    protected readonly LayoutExpressionProcessor Processor;
        
    public override void Process(IDataflowTask task)
    {
        RecordObject mapped = task.Mapped;

        var output = TransformAndRunExpressions(mapped);
        RaiseTaskCompleted(output, false);
    }

    protected RecordObject TransformAndRunExpressions(RecordObject mapped)
    {
        var output = mapped;
            
        // With the name-only constructor Processor is never assigned, so it stays null and the
        // record passes through unchanged.
        RecordObject postProcessed = Processor?.Process(output) ?? output;
        return postProcessed;
    }

    protected override void OnInitialize()
    {
        Processor?.Initialize();
    }

    protected override void OnTerminate()
    {
        Processor?.Close();
        base.OnTerminate();
    }
}
