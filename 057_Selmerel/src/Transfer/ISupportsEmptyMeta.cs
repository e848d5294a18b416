/*
 * Flags whether empty inbound or outbound meta is allowed.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsEmptyMeta
    {
        bool AllowEmptyInboundMeta { get; }
        bool AllowEmptyOutboundMeta { get; }
    }
}
