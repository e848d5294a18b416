/*
 * Base for readers that turn event payload bytes into records shaped by the source's outbound
 * meta. A null payload yields an empty record. Otherwise the bytes are read back through a
 * BinaryReader using ArraySerializer.DefaultEncoding, and the meta is attached afterwards.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal abstract class EventQueueReader : BaseReader
{
    protected readonly IMetaObject OutboundMeta;
    protected readonly DataflowItemDataBase Source;

    protected EventQueueReader(DataflowItemDataBase source)
    {
        Source = source;

        // The outbound meta is captured once, at construction, and shared by every record this
        // reader deserializes.
        OutboundMeta = source.GetOutboundMeta();
    }

    protected RecordObject Deserialize(byte[] eventData)
    {
        if (eventData == null)
            return new RecordObject(OutboundMeta, Context);

        using var stream = new MemoryStream(eventData);
        using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);

        return new RecordObject(reader) { Meta = OutboundMeta };
    }
    
    /// <summary>
    /// Static form for callers that have only a flow action. The source is cast from the action's
    /// item data, and the empty record is created without a runtime context.
    /// </summary>
    public static RecordObject Deserialize(FlowDocumentItemAction sourceAction, byte[] eventData)
    {
        var source = (DataflowItemDataBase)sourceAction.ItemData;
        var outboundMeta = source.GetOutboundMeta();

        if (eventData == null)
            return new RecordObject(outboundMeta);

        using var stream = new MemoryStream(eventData);
        using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);

        return new RecordObject(reader) { Meta = outboundMeta };
    }
}
