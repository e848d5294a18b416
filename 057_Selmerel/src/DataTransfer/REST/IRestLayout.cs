using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Common layout surface for both REST client and REST publishing calls.
/// </summary>
public interface IRestLayout : IRestProperties, INamed
{
    /// <summary>
    /// Overall input layout for this call (i.e., parameters + body)
    /// </summary>
    BaseLayout InputLayout { get; set; }

    /// <summary>
    /// Overall output layout for this call
    /// </summary>
    BaseLayout OutputLayout { get; set; }

    /// <summary>
    /// Inbound and outbound metadata are read-only here; implementers derive them rather than
    /// accept them.
    /// </summary>
    IMetaObject InboundMeta { get; }
    IMetaObject OutboundMeta { get; }
    FlowActionTemplateType TemplateType { get; }
}
