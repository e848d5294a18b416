/*
 * Adds a Split extension that cuts a sequence into consecutive lists of at most size items,
 * keeping their order.
 */
namespace Selmerel.Localization.Translation;

public static class Extensions
{
    public static List<List<T>> Split<T>(this IEnumerable<T> collection, int size)
    {
        List<List<T>> result = new();
        int count = 0;
        List<T> row = new List<T>();
        foreach (T item in collection)
        {
            // For size 2 and items a, b, c this gives [[a, b], [c]]; empty input gives a single
            // empty list.
            if (count++ == size)
            {
                result.Add(row);
                row = new List<T>();
                count = 1;
            }
            row.Add(item);
        }
        result.Add(row);

        return result;
    }
}
