/*
 * Flow item exposing its raw inbound meta, that meta's transform, a path prefix, the allowed
 * transformations, and whether inbound meta matches outbound.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsInboundMetaTransform: IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
    {
        ActionMetaTransform InboundTransform { get; }

        IMetaObject InboundRawMeta { get; }

        string InboundPathPrefix { get; }

        bool IsInboundMetaSameAsOutbound { get; }

        MetaObjectTransformType[] AllowedTransformations { get; }
    }
}
