/*
 * Chooses the event reader for a source. Previews get a preview reader with a count capped at
 * 1000; otherwise the id is used as the subscriber id of a queue table reader.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

public static class EventReaderFactory
{
    public static IReader Create(
        DataflowItemDataBase source,
        DatabaseInfo serverDbInfo,
        IFlowRuntimeContext context,
        long id
    )
    {
        if (context.IsPreviewing)
        {
            // Examples: a client preview count of 50 stays 50, 5000 becomes 1000, and 0 becomes
            // 1000.
            var count = Math.Min(JaldaLinContext.Client.GetPreviewCount(), 1000);

            if (count == 0)
                count = 1000;

            return new EventQueueTableReaderPreview(context.Host, source, id, count);
        }

        return new EventQueueTableReader(source, serverDbInfo, id);
    }
}
