/*
 * Preview reader that serves events from an in-memory array. Open fails with a TransferException
 * when no current server exists, then assigns the array. ReadNextRecord deserializes entries in
 * order and returns null once the array is null or exhausted.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class EventQueueTableReaderPreview : EventQueueReader
{
    public DatabaseInfo DbInfo;
    private readonly int PreviewCount;

    private readonly IServerComponentHost Host;
    private readonly long ListenerId;
    private RtEventInfo[] Events;
    private int NextIndex;

    public EventQueueTableReaderPreview(
        IServerComponentHost host,
        DataflowItemDataBase source,
        long listenerId,
        int previewCount
    )
        : base(source)
    {
        Host = host;
        ListenerId = listenerId;
        DbInfo = host.DbInfo;
        PreviewCount = previewCount;
    }

    public override void Open()
    {
        var server = JaldaLinContext.Client.Servers.Current;

        if (server == null)
            throw new TransferException(
                Localizable.Messages.NoCurrentServerFound_CannotRetrieveEventsForPreview.Text
            );

        // A PreviewCount of 0 is treated as 100.
        var filter = new RtEventInfoFilter
        {
            ListenerId = ListenerId,
            MaxCount = PreviewCount == 0 ? 100 : PreviewCount,
        };

        Events = Array.Empty<RtEventInfo>();
    }

    protected override RecordObject ReadNextRecord()
    {
        if (Events == null || NextIndex >= Events.Length)
            return null;

        var eventInfo = Events[NextIndex++];

        return Deserialize(eventInfo.Value);
    }
}
