using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Collection of Text Report parsing methods
    /// </summary>
    public class RmTextParsers
    {
        const string DoubleSpace = "  ";

        /// <summary>
        /// Parses a report line into its fields based on fixed field positions using a custom algorithm.
        /// </summary>
        /// <param name="line">The report line to parse.</param>
        /// <param name="fieldStarts">Array of starting positions for each field in the line.</param>
        /// <returns>An array of strings each representing the value of a parsed field.</returns>
        public static string[] ParseLine(ReportLine line, int[] fieldStarts)
        {
            // Splits the line at each start position, so the pieces keep their own spacing, which
            // the steps below rely on.
            var values = line.Text.SplitPositional(fieldStarts);

            void BreakOnDoubleSpace(int l, string first, string second)
            {
                // If the text has no double space this index is -1, and the split then happens at
                // index 1.
                var firstSpace = first.TrimEnd().LastIndexOf(DoubleSpace);
                values[l] = first[0..(firstSpace + 2)];
                values[l + 1] = first[(firstSpace + 2)..] + second;
            }

            void MoveFirstWordOfSecondItemToFirstItem(int n, string first, string second, int spacePos)
            {
                values[n] = first + second[..spacePos];
                values[n + 1] = second[spacePos..];
            }

            void MoveLastWordOfFirstItemToSecond(int o, string first, string second)
            {
                // A space at index 0 is left alone, so a first item that is a single word is never
                // emptied.
                int lastSpacePos = first.LastIndexOf(' ');
                if (lastSpacePos > 0)
                {
                    values[o] = first[..lastSpacePos];
                    values[o + 1] = first[lastSpacePos..] + second;
                }
            }

            var tempList = new List<string>();
            foreach (var item in values)
            {
                // Empty pieces are dropped, so the result can have fewer items than fieldStarts;
                // this also ensures Last() and First() below have a character to read.
                if (item.Length > 0)
                {
                    tempList.Add(item);
                }
            }
            values = tempList.ToArray();

            for (var i = 0; i < values.Length - 1; i++)
            {
                // Only pairs where a word runs across a column boundary are rebalanced; pairs
                // already separated by whitespace are left unchanged.
                if (char.IsWhiteSpace(values[i].Last()) || char.IsWhiteSpace(values[i + 1].First()))
                {
                    continue;
                }

                // We have an item break - values[i] ends with a non whitespace char, and values[i + 1] starts with a non-whitespace char.
                // So, we will check break the 2 items on basis of their spaces.
                string first = values[i];
                string second = values[i + 1];

                int secondItemSpacePos = second.TrimEnd().IndexOf(' ');
                var secondItemSpaceCount = secondItemSpacePos > 0 ? secondItemSpacePos : second.TrimEnd().Length;

                // When the first item has no space, LastIndexOf returns -1 and this evaluates to
                // Length + 2.
                var firstItemSpaceCount = first.Length - first.LastIndexOf(' ') + 1;

                if (first.Trim().Contains(DoubleSpace))
                {
                    BreakOnDoubleSpace(i, first, second);
                }

                else if (firstItemSpaceCount >= secondItemSpaceCount && secondItemSpacePos > 0)
                {
                    MoveFirstWordOfSecondItemToFirstItem(i, first, second, secondItemSpacePos);
                }

                else
                {
                    MoveLastWordOfFirstItemToSecond(i, first, second);
                }
            }
            return values;
        }
        private static bool IsCharValidForDataType(DataType dataType, char c)
        {
            if (dataType.IsNumeric())
            {
                // Numeric columns accept digits, spaces and the sign, currency, grouping and
                // parenthesis characters; any other character ends the value.
                return char.IsDigit(c) || c is ' ' or '$' or '(' or ')' or '+' or ',' or '-' or '.';
            }
        
            return true;
        }

        /// <summary>
        /// Parses a report line into its fields starting from the end of the line.
        /// </summary>
        /// <param name="line">The report line to parse.</param>
        /// <param name="fieldStarts">Array of starting positions for each field in the line.</param>
        /// <param name="fields">Array of ReportLayoutField objects representing the fields to parse.</param>
        /// <returns>An array of strings each representing the value of a parsed field.</returns>
        /// <remarks>
        /// <para>It can be used for layouts where the length of one or more fields is increasing or decreasing. In these layouts, fields can shift in their positions based on their value length.  
        /// For example, the <c>balance</c> field may increase or decrease in length based on the current balance. 
        /// In that case, all fields following the balance field will shift on basis of the new balance length, making fixed length parsing very difficult. 
        /// This function parses the line starting from the end (using negative indexes), and the value of the variable length field is derived on the basis of inverted data type direction.
        /// i.e. Datatypes which are set to left alignment will consume all spaces on the left side of the item.
        /// For example, if the <c>account number</c> field is left aligned, and it starts at the 10th position and ends at the 20th position.
        /// The values starting from position 20 will be read until we encounter a non digit character that also has a position less than 10. 
        /// This way, the field will be parsed correctly, even if its length is increasing or decreasing.</para>
        /// </remarks>
        public static string[] ParseBackwards(string line, int[] fieldStarts, ReportLayoutField[] fields)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            int index = fields.Length - 1;
            var field = fields[index];

            // The value is gathered from right to left, so it is reversed before being stored; the
            // character that ended it starts the next value.
            void AddValueToList(char d)
            {
                values.Add(new string(value.ToString().Reverse().ToArray()));
                value.Clear();
                value.Append(d);
                if (--index >= 0)
                    field = fields[index];
            }

            for (int i = line.Length - 1; i >= 0; i--)
            {
                char c = line[i];
                var validForColumn = IsCharValidForDataType(field.DataType, c);

                if (!validForColumn)
                {
                    if (value.Length == 0) continue;
                    AddValueToList(c);
                }
                else if (char.IsWhiteSpace(c) && i < fieldStarts[index])
                {
                    AddValueToList(c);
                }
                else
                {
                    value.Append(c);
                }
                // Stops once every field has a value; any leftmost text beyond that is dropped.
                if (index < 0) break;
            }

            if (value.Length > 0 && index >= 0)
                values.Add(new string(value.ToString().Reverse().ToArray()));

            // Values were appended from right to left, so this reverse puts them in
            // left-to-right field order.
            values.Reverse();
            return values.ToArray();
        }

        /// <summary>
        /// Parses a report line into its fields where fields are separated by double spaces.
        /// </summary>
        /// <param name="line">The report line to parse.</param>
        /// <param name="fieldStarts">Starting positions for each field in the line.</param>
        /// <param name="fields">Array of ReportLayoutField objects representing the fields to parse.</param>
        /// <returns>An array of strings each representing the value of a parsed field.</returns>
        public static string[] ParseUsingDoubleSpace(string line, int[] fieldStarts, ReportLayoutField[] fields)
        {
            var temp = line.SplitPositional(fieldStarts);

            for (var i = 0; i < temp.Length - 1; i++)
            {
                var leftField = temp[i];
                var rightField = temp[i + 1];

                if (leftField.Trim().Contains(DoubleSpace)
                    || (leftField.Trim().Contains(' ') && !(fields[i].DataType.AllowsSpaces())))
                {
                    // Converts the index in the trimmed text into an index in the untrimmed text
                    // by adding the count of leading spaces. With only a single space, the split
                    // is just after that space.
                    var spaceIndex = (leftField.Trim().Contains(DoubleSpace) ? leftField.Trim().IndexOf(DoubleSpace) : leftField.Trim().IndexOf(' ') - 1) + leftField.Length - leftField.TrimStart().Length;
                    temp[i] = leftField[0..(spaceIndex + 2)];
                    temp[i + 1] = leftField[(spaceIndex + 2)..] + rightField;
                }
            }
            return temp;
        }
    }
}
