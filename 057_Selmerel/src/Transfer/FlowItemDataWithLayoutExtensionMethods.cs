/*
 * Finds the layout fields of a dataflow item that no map in the document refers to, either as a
 * source or as a destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public static class FlowItemDataWithLayoutExtensionMethods
	{
		public static IEnumerable<BaseField> GetUnmappedFields(this DataflowItemDataWithLayout itemDataWithLayout, DataflowDocument document)
		{
			var outBoundFields = itemDataWithLayout.Layout.Fields;
			// Maps are selected by a plain prefix match on the item name, so an item named "Item1"
			// also matches maps that start with "Item10".
			var startsWithItems = document.Maps.GetMapsBySource(map => map.Start.StartsWith(itemDataWithLayout.Name)).SelectMany(kv => kv.Value);
			var endsWithItems = document.Maps.GetMapsByDestination(map => map.End.StartsWith(itemDataWithLayout.Name)).SelectMany(kv => kv.Value);

			HashSet<string> mappedFieldNames = new ();

			foreach (var map in startsWithItems)
			{
				// Only the last dotted segment is compared, so "Item1.Order.Id" counts as a
				// mapping for every layout field named "Id", whatever its nesting.
				var fieldName = map.Start.Split('.').Last();
				mappedFieldNames.Add(fieldName);
			}

			foreach (var map in endsWithItems)
			{
				var fieldName = map.End.Split('.').Last();
				mappedFieldNames.Add(fieldName);
			}

			// Results are yielded lazily, so the maps are read only when the sequence is
			// enumerated.
			foreach (var field in outBoundFields)
			{
				if (!mappedFieldNames.Contains(field.Name))
					yield return field;
			}
		}
	}
}
