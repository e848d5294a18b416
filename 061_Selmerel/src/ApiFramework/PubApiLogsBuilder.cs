/*
 * Turns an EndpointResult into a ResponseLog and queues it as a PublishingLogItem. The request
 * part comes from the stored EndpointRequest or, for context-less calls, from the serialized HTTP
 * context.
 */
using System;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework;

public class PubApiLogsBuilder : DisposableBase
{
    private readonly SerializableHttpContext _context;

    private readonly PreprocessorContext _info;

    public PubApiLogsBuilder(SerializableHttpContext context, PreprocessorContext info)
    {
        _context = context;

        _info = info;
    }

    public void SavePublishingLogs(EndpointResult response)
    {
        var respLog = response.ToRespLog();

        // Context-less calls are always logged; HideLog is checked only when a context exists.
        if (_info.IsContextLess)
        {
            SaveContextLess(respLog);
        }
        else if (!_info.HideLog())
        {
            SaveWithContext(respLog);
        }
    }

    private void SaveWithContext(ResponseLog respLog)
    {
        var logsItem = new PublishingLogItem(_info.EndpointRequest, respLog);
        
        Save(logsItem);
    }

    private void SaveContextLess(ResponseLog respLog)
    {
        // The request is rebuilt from the preprocessor info and serialized context, with null as
        // the third argument, rather than read from _info.EndpointRequest.
        var request = new EndpointRequest(_info, _context, null);

        var logsItem = new PublishingLogItem(request, respLog);

        Save(logsItem);
    }

    private void Save(PublishingLogItem logsItem)
    {
        // A null or whitespace Url falls back to the preprocessor's Prefix.
        if (String.IsNullOrWhiteSpace(logsItem.Url))
        {
            logsItem.Url = _info.Prefix;
        }

        PublishingLogsFactory.CreateQueue().EnqueueLogs(logsItem);
    }
}
