/*
 * Lets an action report whether previewing its inbound data is allowed.
 */
namespace Selmerel.Transfer
{
    public interface ICanDisallowInboundPreview
    {
        bool CanPreviewInbound { get; }
    }
}
