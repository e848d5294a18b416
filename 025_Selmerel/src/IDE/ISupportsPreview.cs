/*
 * Capability that reports whether a document can be previewed remotely.
 */
namespace Selmerel.IDE
{
    public interface ISupportsPreview
    {
        bool CanPreviewRemotely(); 
    }
}
