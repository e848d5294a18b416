/*
 * Contract for objects notified of document modifications through a transaction, with an observing
 * flag.
 */
namespace Selmerel.Transfer;

public interface IDocumentObserver
{
    bool IsObserving { get; }

    void DocumentModified(DocumentTransactionBase transaction);
}
