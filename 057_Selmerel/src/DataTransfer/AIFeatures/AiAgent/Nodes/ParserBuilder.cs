/*
 * Creates a record parser for a named AI node. It builds a dataflow chain from the current
 * document and job, then takes the chain item with that name. It gives the supplied action a
 * DataflowRuntimeContext carrying shared resources and monitoring info borrowed from an AI runtime
 * context.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

class ParserBuilder
{
    private readonly AiProcessContext _context;
    private readonly IFlowItemData _sharedAction;
    private readonly string _name;

    public ParserBuilder(string name, AiProcessContext context, IFlowItemData itemData)
    {
        _context = context;
        _sharedAction = itemData;
        _name = name;
    }

    public RecordParserBase CreateParser()
    {
        var builder = new DataflowChainBuilder(_context.Document, _context.Job);

        var chain = builder.BuildChain(_name, null, false);

        var flowChainItem = chain.AllItems[_name];

        // This context is built only to supply SharedResources and MonitoringInfo to the dataflow
        // context below.
        var aiRuntimeContext = CreateRuntimeContext(_context);

        var action = new DataflowRuntimeContext(flowChainItem, null)
        {
            SharedResources = aiRuntimeContext.SharedResources,
            MonitoringInfo = aiRuntimeContext.MonitoringInfo
        };

        RecordParserBase processor;
        // The action must implement ICreatesProcessor, or an exception is thrown. The cast below
        // also throws if the processor it creates is not a RecordParserBase.
        if (_sharedAction is ICreatesProcessor reader)
        {
            processor = (RecordParserBase)reader.CreateProcessor(action);
        }
        else
        {
            throw new Exception($"Source does not support reader creation for {_name}.");
        }

        return processor;
    }
    
    private AiFlowRuntimeContext CreateRuntimeContext(AiProcessContext context)
    {
        var ctx = new AiFlowRuntimeContext(context.Document, context.MonitoringInfo, context.GetNode(_name))
        {
            Job = context.Job
        };

        return ctx;
    }
}
