/*
 * Exposes the index of the referenced item used for preview.
 */
namespace Selmerel.Transfer
{
    public interface IUsesReferencedForPreview
    {
        int PreviewReferencedIndex { get; }
    }
}
