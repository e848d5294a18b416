/*
 * Reads data for an AI agent in two ways. A structured file is run through a one-action dataflow
 * preview, and its rows become data objects wrapped in an AiDataResult. A function definition is
 * run through a batch executer client bound to the current session. That session is `_Session`,
 * which the constructor sets, or `_SessionBase` when `_Session` is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.AiAgent;

public class AiDataReader
{
    private readonly AiAgentContext _agentContext;

    public AiDataReader(AiAgentSession session)
    {
       _Session = session;
    }

    public AiAgentSession _Session { get; set; }
    
    public AiAgentSessionBase _SessionBase { get; set; }

    /// <summary>
    /// This is an iterator method, so the dataflow document is only built and previewed when the
    /// caller first enumerates. The layout comes from the file path alone, and rows are converted
    /// with the item's outbound meta, which is read after the preview has run.
    /// </summary>
    private IEnumerable<IDataObject> ReadStructuredFile(string filePath, string worksheetName = null)
    {
        DataflowDocument dataflowDocument = new();

        FlowDocumentItemAction dataflowItem = new FlowDocumentItemAction("SmartDocumentSource", "StructuredSource");
        var dataflowItemData = (DataflowItemDataSmartDocumentSource)dataflowItem.ItemData;
        dataflowItemData.FilePath = filePath;
        dataflowItemData.Layout.Name = "StructuredSource";

        dataflowItemData.Layout = FileLayoutBuilderFactory.CreateLayout( filePath, null, null);
        
        

        dataflowDocument.Actions.Add(dataflowItem);
        DataflowPreviewEngine engine = new DataflowPreviewEngine(dataflowDocument, dataflowItem.Name, 0, false);

        AObject viewData = engine.GetViewData();
        var meta = dataflowItemData.OutboundMeta;
        foreach (var dRow in viewData.rows)
        {
            yield return dRow.ToDataObject(meta);
        }
    }

    /// <summary>
    /// AiDataResult copies at most maxCount items into an array in its constructor, so the file is
    /// read here, up to that limit, before this method returns. A maxCount of zero or less means no
    /// limit.
    /// </summary>
    public AiDataResult GetStructuredFileEnumerator(string filePath, int maxCount = -1)
    {
        return new AiDataResult(ReadStructuredFile(filePath), maxCount);
    }

    public AiDataResult ReadDatabaseTable(string connectionName, string fullTableName, string whereClause)
    {
        return null;
    }

    public AiDataResult ReadDatabaseQuery(string connectionName, string query)
    {
        return null;
    }
    
    /// <summary>
    /// Runs one function synchronously by blocking on the async batch execution. It returns the
    /// first response's content, or an empty string when the batch returns no items or that content
    /// is null. It throws when neither session property is set.
    /// </summary>
    public string CallArtifact(FunctionDefinition function)
    {
        var session = _Session ?? _SessionBase;
        if (session == null)
        {
            throw new Exception("Session cannot be null");
        }

        var artifactRepository = new FunctionBatchExecuterClient(session, "AiDataReader");
        var result = artifactRepository.Execute(new[] { function }).GetAwaiter().GetResult();
        return result.FirstOrDefault()?.Response.Content ?? string.Empty;
    }

    
}
