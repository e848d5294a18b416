/*
 * Describes a virtual data model document by its file name without extension and by a fixed type
 * string.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal partial class DataModelDocumentVirtualDescriptor: IDocumentDescriptor
{
    private DataModelDocumentVirtual pva;
    public DataModelDocumentVirtualDescriptor(DataModelDocumentVirtual dataModelDocumentVirtual)
    {
        pva = dataModelDocumentVirtual;
    }

    public string GetDocumentName()
    {
        return FilePath.GetFileNameWithoutExtension(pva.Name);
    }

    public string GetDocumentType()
    {
        return "DocumentType: DataModel Document";
    }

    /// <summary>
    /// One header line with the document type and name.
    /// </summary>
    public string GetFullDescription()
    {
        // For a document named Orders.xml the result is the type string, then a colon and a space,
        // then Orders.
        return $"{GetDocumentType()}: {GetDocumentName()}";
    }
}
