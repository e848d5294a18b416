/*
 * Lets an object receive a document change along with the transaction that made it, and report
 * whether it is observing.
 */
namespace Selmerel.Core
{
	public interface IDocumentObserver
	{
		bool IsObserving { get; }
		void DocumentModified(DocumentTransactionBase transaction);
	}
}
