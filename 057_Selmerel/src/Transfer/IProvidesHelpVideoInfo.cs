/*
 * Exposes the Uri of a help video for the implementer.
 */
namespace Selmerel.Transfer
{
    public interface IProvidesHelpVideoInfo
    {
        Uri VideoUri { get; }
    }
}
