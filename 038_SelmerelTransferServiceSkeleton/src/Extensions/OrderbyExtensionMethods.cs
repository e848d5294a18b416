/*
 * Parses a sort specification string such as "Name|X,Age" into OrderBy entries: commas separate
 * fields, and a pipe separates a field name from an optional SortOrder name.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferServiceSkeleton.Extensions
{
    public static class OrderbyExtensionMethods
    {
        public static List<OrderBy> DeserializeOrderByList(this string orderByList)
        {
            List<OrderBy> result = new List<OrderBy>();
            if (string.IsNullOrWhiteSpace(orderByList))
            {
                return result;
            }

            foreach (var fieldOrder in orderByList.Split(',').Where(item => !string.IsNullOrWhiteSpace(item)))
            {
                var order = fieldOrder.Split('|');
                // Entries such as "|X" with a blank name are dropped; the name is not trimmed, so
                // " Name" keeps its leading space.
                if (!string.IsNullOrWhiteSpace(order[0])) //field name is required
                {
                    var anOrder = new OrderBy { FieldName = order[0] };
                    if (order.Length > 1 && !string.IsNullOrEmpty(order[1])) //sort order is optional
                    {
                        // An unparsable order leaves the default SortOrder on the entry; parts
                        // after a second pipe are ignored.
                        if (Enum.TryParse(order[1], out SortOrder sortOrder))
                        {
                            anOrder.SortOrder = sortOrder;
                        }
                    }
                    result.Add(anOrder);
                }
            }
            return result;
        }
    }
}
