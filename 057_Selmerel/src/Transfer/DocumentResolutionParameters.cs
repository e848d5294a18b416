/*
 * Flags for resolving a document; by default it is a preview without lineage processing.
 */
namespace Selmerel.Transfer;

public class DocumentResolutionParameters
{
    public bool ProcessingLineage = false;
    public bool isPreview = true;
}
