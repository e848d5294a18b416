namespace Selmerel.Database;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ListExtensionMethods
/// </summary>
public static class ListExtensionMethods
{
    /// <summary>
    /// Batches the items.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="items">The items.</param>
    /// <param name="maxItems">The maximum items.</param>
    /// <returns></returns>
    public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> items, int maxItems)
    {
        // Items are grouped by index divided by maxItems. For example, five items with maxItems 2
        // give keys 0,0,1,1,2, which yield batches of 2, 2 and 1. Evaluation is deferred, so
        // maxItems 0 throws DivideByZeroException only when enumerated. GroupBy buffers the whole
        // source first. Empty input gives no batches.
        return items.Select((item, inx) => new { item, inx }).GroupBy(x => x.inx / maxItems).Select(g => g.Select(x => x.item));
    }
}
