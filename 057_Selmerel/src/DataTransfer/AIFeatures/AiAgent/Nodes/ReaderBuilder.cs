/*
 * Creates a reader for an AI node from a data source action; LoopReaderBuilder uses it for
 * DataSource loops. It builds a dataflow chain for the node's name and takes that chain item. The
 * action then creates its processor inside a DataflowRuntimeContext that carries shared resources
 * and monitoring info from an AI runtime context.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

class ReaderBuilder
{
    private readonly INamed _aiItemData;
    private readonly AiProcessContext _context;
    private readonly IFlowItemData _sharedAction;

    public ReaderBuilder(INamed aiItemData, AiProcessContext context, IFlowItemData sharedAction)
    {
        _aiItemData = aiItemData;
        _context = context;
        _sharedAction = sharedAction;
    }

    public IReader CreatDataSourceReader()
    {
        var builder = new DataflowChainBuilder(_context.Document, _context.Job);

        var chain = builder.BuildChain(_aiItemData.Name, null, false);

        var flowChainItem = chain.AllItems[_aiItemData.Name];

        // The AI context exists here only to lend its SharedResources and MonitoringInfo to the
        // dataflow context.
        var aiRuntimeContext = CreateRuntimeContext(_context);

        var action = new DataflowRuntimeContext(flowChainItem, null)
        {
            SharedResources = aiRuntimeContext.SharedResources,
            MonitoringInfo = aiRuntimeContext.MonitoringInfo
        };

        IReader reader;
        // Actions that do not implement ICreatesProcessor throw. A created processor that is not
        // an IReader makes the cast throw.
        if (_sharedAction is ICreatesProcessor readerBuildAction)
        {
            reader = (IReader)readerBuildAction.CreateProcessor(action);
        }
        else
        {
            throw new Exception($"Source does not support reader creation for {_aiItemData.Name}.");
        }

        return reader;
    }

    private AiFlowRuntimeContext CreateRuntimeContext(AiProcessContext context)
    {
        var ctx = new AiFlowRuntimeContext(context.Document, context.MonitoringInfo, context.GetNode(_aiItemData.Name))
        {
            Job = context.Job
        };

        return ctx;
    }
}
