/*
 * Passes a document change to each observer in the list whose IsObserving is true, in list order;
 * the list always reports itself as observing.
 */
namespace Selmerel.Transfer
{
	using System.Collections.Generic;

	internal class DocumentObserverList : List<IDocumentObserver>, IDocumentObserver
	{
		#region Methods

		public void DocumentModified(DocumentTransactionBase transaction)
		{
			for (int i = 0; i < this.Count; i++)
			{
				IDocumentObserver observer = this[i];

				if (observer.IsObserving)
				{
					observer.DocumentModified(transaction);
				}
			}
		}

		#endregion

		#region Properties

		public bool IsObserving => true;

		#endregion
	}
}
