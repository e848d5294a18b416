/*
 * A list of observers that is itself an observer, so lists can nest or stand in for one observer;
 * notifications go out in list order.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class DocumentObserverList : List<IDocumentObserver>, IDocumentObserver
    {
        #region IDocumentObserver implementation

        public void DocumentModified(DocumentTransactionBase transaction)
        {
            for (var i = 0; i < Count; i++)
            {
                // Members whose IsObserving is false are skipped for this notification only.
                if (this[i].IsObserving)
                    this[i].DocumentModified(transaction);
            }
        }

        public bool IsObserving => true;

        #endregion
    }
}
