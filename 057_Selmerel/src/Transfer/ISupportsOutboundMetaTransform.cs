/*
 * Outbound counterpart of the inbound transform contract: raw outbound meta, its transform, a path
 * prefix, allowed transformations and inbound-outbound equality.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsOutboundMetaTransform: IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
    {
        ActionMetaTransform OutboundTransform { get; }

        IMetaObject OutboundRawMeta { get; }

        string OutboundPathPrefix { get; }

        bool IsInboundMetaSameAsOutbound { get; }

        MetaObjectTransformType[] AllowedTransformations { get; }
    }
}
