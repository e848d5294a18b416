/*
 * Exposes a read-only DataModelDocumentBase.
 */
namespace Selmerel.Transfer
{
    public interface IHasDataModelDocument
    {
        DataModelDocumentBase ModelDocument { get; }
    }
}
