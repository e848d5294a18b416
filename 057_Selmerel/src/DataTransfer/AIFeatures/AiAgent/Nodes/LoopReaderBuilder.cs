/*
 * Creates the reader for an AI loop node according to its LoopSourceType. The options are a
 * counter, a Python for-each or while reader over the node, or a reader built by a data source
 * action found by name. That action is looked up first in the current document, then in the job
 * archive's shared items, and the result is handed to ReaderBuilder.
 */
using System;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

class LoopReaderBuilder
{
    private readonly AiProcessContext _context;
    private readonly AiFlowItemDataLoop _itemData;
    private readonly AiAgentSession _session;

    private string DataSourceName => _itemData.DataSourceName;

    internal LoopReaderBuilder(AiProcessContext context, AiFlowItemDataLoop itemData)
    {
        _context = context;
        _itemData = itemData;
    }

    public IReader CreateReader()
    {
        // Any source type without a case here throws, so a new enum value needs its own branch.
        return _itemData.LoopSourceType switch
        {
            AiLoopSourceType.DataSource => CreatDataSourceReader(),
            AiLoopSourceType.ForEach => CreatePythonDatasourceReader(),
            AiLoopSourceType.While => CreatePythonWhileReader(),
            AiLoopSourceType.Counter => CreateCounterReader(),
            _ => throw new Exception($"LoopSourceType {_itemData.LoopSourceType} not supported..... Yet!"),
        };
    }
    
    private IReader CreateCounterReader()
    {
        return new CounterReader(_itemData);
    }
    
    private IReader CreatePythonDatasourceReader()
    {
        return new PythonRecordReader(_context.GetNode(_itemData.Name));
    }
    
    private IReader CreatePythonWhileReader()
    {
        return new PythonWhileReader(_context.GetNode(_itemData.Name));
    }
    
    private IReader CreatDataSourceReader()
    {
        var sharedActionResolver = new ReaderBuilder(_itemData, _context, GetSharedConnection(_context.Document, _context.Job));
        return sharedActionResolver.CreatDataSourceReader();
    }
    
    /// <summary>
    /// Throws when DataSourceName is empty or when nothing matches. Only document actions whose
    /// item data implements ICreatesProcessor are searched, and the first name match wins. A
    /// document action takes precedence over a shared action with the same name.
    /// </summary>
    private   IFlowItemData GetSharedConnection(FlowDocument document, Job job)
    {
        if (string.IsNullOrEmpty(DataSourceName))
        {
            throw new InvalidOperationException("DataSourceName is required for DataSource loop source type.");
        }
        
        var action = document.Actions
            .Where(a => a.ItemData is ICreatesProcessor)
            .Select(a => a.ItemData)
            ?.FirstOrDefault(a => a.Name == DataSourceName);
        
        // A null at any step of the archive chain falls through to the exception below.
        var sharedAction = action ?? job.Archive?.SharedItemsProvider?.GetSharedAction(DataSourceName)?.ItemData;

        if (sharedAction == null)
        {
            throw new InvalidOperationException($"Shared action \"{DataSourceName}\" does not exist.");
        }

        return sharedAction;
    }
}
