/*
 * Exposes a read-only flag telling whether the object is expanded.
 */
namespace Selmerel.TransferControls
{
    public interface IExpandable
    {
        bool IsExpanded { get; }
    }
}
