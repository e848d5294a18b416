/*
 * Applies the changes held in a document transaction.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IUndoDocument
    {
        void ApplyChanges(DocumentTransactionBase transaction);
    }
}
