/*
 * Holds two contracts: one gets and sets a document's description text, the other supplies its
 * document descriptor.
 */
namespace Selmerel.Core;

public interface IProvidesDocumentDescription
{
    string GetDescription();
    void SetDescription(string description);
}

public interface IProvidesDocumentDescriptor
{
    IDocumentDescriptor GetDescriptor();
}
