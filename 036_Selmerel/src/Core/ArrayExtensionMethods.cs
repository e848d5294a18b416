/*
 * Extension helpers over lists, sequences, strings, byte arrays and BitArrays: chunking,
 * searching, equality tests, positional, URI and CSV splitting, joining into delimited text,
 * positional access and set-bit counting. The methods do not call one another. Several are lazy
 * iterators, which run only when enumerated. Some walk their source more than once.
 */
using System.Collections;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core.Localization;


namespace Selmerel.Core
{
	public static class ArrayExtensionMethods
    {
        /// <summary>
        /// Lazy; yields copies of consecutive ranges, e.g. 1200 items with nSize 500 give 500, 500
        /// and 200 items. An empty list yields nothing. nSize must be positive for the loop to
        /// advance.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(this List<T> objectLists, int nSize = 500)
        {
            for (int i = 0; i < objectLists.Count; i += nSize)
            {
                yield return objectLists.GetRange(i, Math.Min(nSize, objectLists.Count - i));
            }
        }

        public static void SetAll<T>(this IList<T> list, T value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = value;
            }
        }
        /// <summary>
        /// Empty sequences give true; each item's own Equals is called, so items must be non-null.
        /// </summary>
        public static bool AreAllEqual<T>(this IEnumerable<T> list, T value)
        {
            return list.All(item => item.Equals(value));
        }
        /// <summary>
        /// Empty sequences give true.
        /// </summary>
        public static bool AreAllValuesNull<T>(this IEnumerable<T> list)
        {
            return list.All(item => item == null);
        }
        public static bool AreAnyEqual<T>(this IEnumerable<T> list, T value)
        {
            return list.Contains(value);
        }

        /// <summary>
        /// Null entries are skipped, so looking for null returns -1 even when the list holds a
        /// null.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, T value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    if (list[i].Equals(value))
                        return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The sequence itself, or an empty one when it is null.
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> enumerable)
        {
            return enumerable ?? Enumerable.Empty<T>();
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
            {
                action(item);
            }
        }
        /// <summary>
        /// Stops at the first match and returns its zero-based position, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, Predicate<T> predicate)
        {
            int current = 0;
            foreach (T item in items)
            {
                if (predicate(item))
                    return current;
                current++;
            }
            return -1;
        }

        /// <summary>
        /// Copies the sequence to an array so it can walk backwards; the index is counted from the
        /// start.
        /// </summary>
        public static int LastIndexOf<T>(this IEnumerable<T> items, Predicate<T> predicate)
        {
            var list = items.ToArray();
            for (int i = (list.Length - 1); i >= 0; --i)
            {
                if (predicate(list[i]))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// UTF-8 unless an encoding is given. A call with no arguments binds to object.ToString
        /// instead, because instance methods win over extensions.
        /// </summary>
        public static string ToString(this byte[] bytes, Encoding encoding = null)
        {
            encoding ??= Encoding.UTF8;
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Positions are start offsets; each field runs to the next start or the end. "ABCDEFG"
        /// with [0,3,5] gives "ABC", "DE", "FG". The result always has one slot per position; slots
        /// whose start is past the end, or all slots for null or empty input, stay null.
        /// </summary>
        public static string[] SplitPositional(this string input, int[] positions)
        {
            string[] output = new string[positions.Length];

            if (string.IsNullOrEmpty(input))
                return output;

            for (int i = 0; i < positions.Length; i++)
            {
                int itemStart = positions[i];
                if (itemStart >= input.Length)
                    break;

                int itemSize = i + 1 < positions.Length ? positions[i + 1] - itemStart : input.Length - itemStart;
                // Clamps to the string end and to zero: "ABCD" with [0,3,10] makes field 1 run 7
                // chars, cut to 1 ("D").
                itemSize = Math.Max(0, Math.Min(itemSize, input.Length - itemStart));

                output[i] = input.Substring(itemStart, itemSize);
            }

            return output;
        }

        public static string[] SplitUri(this string uri, bool hasUriType = true)
        {
            List<string> split = new List<string>();

            var index = uri.IndexOf("://", StringComparison.Ordinal);

            if (hasUriType)
            {
                split.Add(uri.Substring(0, index + 3));
            }

            var uriPath = hasUriType ? uri.Substring(index + 3) : uri;

            // A path of zero or one character, such as "/", adds no parts.
            if (uriPath.Length > 1)
            {
                split.AddRange(uriPath.Split('/'));
            }

            return split.ToArray();
        }

        /// <summary>
        /// Each regex match is one field: a quoted run that may contain commas and doubled quotes,
        /// or a run of non-commas. For a,"b,c",d it yields a, b,c and d. Inner doubled quotes stay
        /// doubled. The regex is built on every call.
        /// </summary>
        public static IEnumerable<string> SplitCsv(this string input)
        {
            Regex csvSplitRegex = new Regex("(?:^|,)(\"(?:[^\"]+|\"\")*\"|[^,]*)", RegexOptions.Compiled);
            var matches = csvSplitRegex.Matches(input);

            foreach (Match match in matches)
            {
                // Strip the leading comma, if any
                string value = match.Value.TrimStart(',');

                // Strip double quotes
                value = value.Trim('\"');
                yield return value;
            }
        }

        /// <summary>
        /// The Where counter runs for every item, skipped ones included, so inside the loop index
        /// is the item's 1-based position in the whole sequence. Null items add nothing, but later
        /// items still add a delimiter, so [null,"a",null,"b"] gives "a,,b". With preserveNulls a
        /// null becomes an empty value.
        /// </summary>
        public static string ToDelimitedString(this IEnumerable list, string delimiter = ",", int startAt = 0, char surroundWithChar = '\0', int addNewLineAfterItems = 0, bool preserveNulls = false)
        {
            StringBuilder builder = new StringBuilder();
            int index = 0;
            foreach (var item in list.Cast<object>().Where(_ => index++ >= startAt))
            {
                if (builder.Length > 0)
                    builder.Append(delimiter);

                if (item != null || preserveNulls)
                {
                    string value = item?.ToString() ?? string.Empty;
                    // Surround with given character. Handles cases where user might not provide a surround character
                    if (surroundWithChar != '\0')
                    {
                        value = $"{surroundWithChar}{value}{surroundWithChar}";
                    }
                    builder.Append(value);
                }

                // Breaks after each addNewLineAfterItems-th position, counted from the sequence
                // start; the next delimiter then begins the new line, as in "a,b\n,c" for 2.
                if (addNewLineAfterItems != 0 && index != 0 && index % addNewLineAfterItems == 0)
                    builder.AppendLine();
            }

            return builder.ToString();
        }
        /// <summary>
        /// Same as ToDelimitedString, except that no delimiter follows text that is exactly "/".
        /// For example ["/","a","b"] with "/" gives "/a/b" rather than "//a/b".
        /// </summary>
        public static string ToDelimitedPath(this IEnumerable list, string delimiter = ",", int startAt = 0, char surroundWithChar = '\0', int addNewLineAfterItems = 0, bool preserveNulls = false)
        {
            StringBuilder builder = new StringBuilder();
            int index = 0;
            foreach (var item in list.Cast<object>().Where(_ => index++ >= startAt))
            {
                if (builder.Length > 0 && builder.ToString() != "/")
                    builder.Append(delimiter);

                if (item != null || preserveNulls)
                {
                    string value = item?.ToString() ?? string.Empty;
                    // Surround with given character. Handles cases where user might not provide a surround character
                    if (surroundWithChar != '\0')
                    {
                        value = $"{surroundWithChar}{value}{surroundWithChar}";
                    }
                    builder.Append(value);
                }

                if (addNewLineAfterItems != 0 && index != 0 && index % addNewLineAfterItems == 0)
                    builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Uses Count for an IList; otherwise enumerates the whole sequence.
        /// </summary>
        public static int GetCount(this IEnumerable list)
        {
            if (list is IList iList)
            {
                return iList.Count;
            }

            return list.Cast<object>().Count();
        }

        /// <summary>
        /// WARNING : BE CAREFUL ABOUT USAGE FOR ENUMERABLE
        /// </summary>
        /// <exception cref="IndexOutOfRangeException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static T GetAt<T>(this IEnumerable<T> list, int index)
        {
            if (index < 0) throw new IndexOutOfRangeException("index");

            if (list is IList<T> _list) return _list[index];

            int itemIndex = 0;
            foreach (var item in list.Where(_ => itemIndex++ == index))
            {
                return item;
            }

            throw new ArgumentOutOfRangeException("index");
        }

        /// <summary>
        /// Lazy: even the negative-count check runs only when enumeration starts. The source is
        /// enumerated twice, once by Count and once by the loop. With 5 items and count 2, toReturn
        /// starts at 3 and the first 3 items come out; a count at or above the length yields
        /// nothing.
        /// </summary>
        public static IEnumerable<T> SkipFromEnd<T>(this IEnumerable<T> list, int count)
        {
            if (count < 0) throw new IndexOutOfRangeException("count");

            int toReturn = list.Count() - count;
            foreach (var item in list)
            {
                if (toReturn-- <= 0) break;
                yield return item;
            }
        }


        /// <summary>
        /// Only indexes at or past Count give the default; a negative index still reaches the
        /// indexer.
        /// </summary>
        public static T GetAtOrDefault<T>(this IList<T> list, int index)
        {
            if (index >= list.Count) return default(T);

            return list[index];
        }

        /// <summary>
        /// True when toMatch equals any of the values under default equality.
        /// </summary>
        public static bool MatchesAny<T>(this T toMatch, params T[] values) => values.Contains(toMatch);

        /// <summary>
        /// Counts the number of set bits in a BitArray between [startAt, startAt+length)
        /// </summary>
        public static int GetSetBitCount(this BitArray bitArray, int startAt, int length)
        {
            int counter = 0;
            for (int i = startAt; i < bitArray.Length; i++)
            {
                if (i - startAt >= length)
                    break;
                if (bitArray[i] == true)
                    counter++;
            }

            return counter;
        }

        public static int GetSetBitCount(this BitArray bitArray)
        {
            // Count/32 + 1 ints always leaves room for a partial last word, plus one spare when
            // Count is a multiple of 32.
            int[] ints = new int[(bitArray.Count >> 5) + 1];

            bitArray.CopyTo(ints, 0);
            int count = 0;

            // fix for not truncated bits in last integer that may have been set to true with SetAll()
            ints[ints.Length - 1] &= ~(-1 << (bitArray.Count % 32));

            for (int i = 0; i < ints.Length; i++)
            {
                int c = ints[i];

                // magic (http://graphics.stanford.edu/~seander/bithacks.html#CountBitsSetParallel)
                unchecked
                {
                    // Parallel bit count: pairs, then nibbles, then bytes hold their own counts.
                    // The multiply sums the four byte counts into the top byte, and >>24 extracts
                    // it, at most 32.
                    c = c - ((c >> 1) & 0x55555555);
                    c = (c & 0x33333333) + ((c >> 2) & 0x33333333);
                    c = ((c + (c >> 4)) & 0x0F0F0F0F) * 0x01010101 >> 24;
                }

                count += c;
            }

            return count;
        }

        /// <summary>
        /// Most frequent value. GroupBy keeps first-seen order and OrderByDescending is stable, so
        /// ties go to the value seen first. An empty sequence throws from First.
        /// </summary>
        public static T GetMode<T>(this IEnumerable<T> items) where T : IComparable<T>
        {
            return items.GroupBy(v => v).OrderByDescending(item => item.Count()).First().Key;
        }
    }
}
