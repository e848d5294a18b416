/*
 * Extension methods that produce FlowDocumentRelationshipList instances from relationship
 * sequences. ToList copies the items in order into a new list. Except matches items with
 * UniqueIdEqualComparer rather than by reference, and, like Enumerable.Except, yields each
 * distinct item of the first sequence once.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public static class FlowDocumentRelationshipListExtensionMethods
	{
		public static FlowDocumentRelationshipList ToList<T>(this IEnumerable<FlowDocumentItemRelationship> baseList)
			where T : List<FlowDocumentItemRelationship>, IRelationshipList, new()
		{
			var returnList = new FlowDocumentRelationshipList();
			returnList.AddRange(baseList);
			return returnList;
		}

		public static FlowDocumentRelationshipList Except(this IEnumerable<FlowDocumentItemRelationship> first,
			IEnumerable<FlowDocumentItemRelationship> second) =>
			first.Except<FlowDocumentItemRelationship>(second, new UniqueIdEqualComparer()).ToList<FlowDocumentRelationshipList>();
	}
}
