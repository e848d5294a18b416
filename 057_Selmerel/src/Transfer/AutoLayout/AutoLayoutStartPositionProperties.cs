/*
 * Splits a fixed-width text line into a key on the left and a value on the right of a column
 * index. The split uses a list of separator strings and runs of two or more spaces. GetKeyFromLeft
 * trims the left part, steps back over trailing separators and spaces, and takes the words back to
 * the nearest double space. GetValueFromRight skips past a separator and the spaces after it, then
 * reports the column where the value starts. The one-character checks compare single characters as
 * strings, so the three-letter entries can match only in ContainsSeprator, which tests substrings.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.AutoLayout
{
    public class AutoLayoutStartPositionProperties
    {
        /// <summary>
        /// Shared by every check in this class; the order of the entries does not matter.
        /// </summary>
        readonly string[] Seprator = { ":", "#", "$", "(", "PKR", "AUD", "£" };
        public bool IsSeprator(char character)
        {
            return Array.Exists(Seprator, element => element == character.ToString());
        }

        public bool ContainsSeprator(string lineText)
        {
            foreach (var sep in Seprator)
            {
                if (lineText.Contains(sep))
                {
                    return true;
                }
            }

            return false;
        }

        public bool ContainsSepratorOnRight(string lineText, int columnIndexToBreakLine)
        {
            // Skip accepts an index past the end of the line and then gives an empty string, which
            // holds no separator.
            var newString = new string(lineText.Skip(columnIndexToBreakLine).ToArray());

            return ContainsSeprator(newString);
        }

        public bool IsValueOnRight(string lineText, int searchColumnIndex, out int valueStartColumn, out int valueLength)
        {
            // Reports true whenever GetValueFromRight returns non-null text, including empty text.
            var txt = GetValueFromRight(lineText, searchColumnIndex, out var startPoint);

            if (txt != null)
            {
                valueLength = txt.Length;
                valueStartColumn = startPoint;

                return true;
            }

            valueLength = 0;
            valueStartColumn = 0;

            return false;
        }

        public string GetValueFromRight(string lineText, int rightStringStartColumnIndex, out int valueStartColumn, bool isNextLine = false)
        {
            //Taking The rightstringStartIndex, For hiding the key part we have already processed
            var newString = new string(lineText.Skip(rightStringStartColumnIndex).ToArray());

            string valueOnRight;

            // For a continuation line the value may start at once, so only leading separators and
            // spaces are dropped; otherwise the text is first skipped up to the first
            // one-character separator.
            if (isNextLine)
            {
                valueOnRight = new string(newString.SkipWhile(character => Seprator.Contains(character.ToString()) || character == ' ').ToArray());
            }
            else
            {
                // Example: "Total:  45.00   USD" from index 0 skips to ":  45.00   USD" and then
                // to "45.00   USD". With no separator at all, the result is empty.
                string startOfValue = new string(newString
                .SkipWhile(character => !Seprator.Contains(character.ToString())).ToArray());

                valueOnRight = new string(startOfValue.SkipWhile(character => Seprator.Contains(character.ToString()) || character == ' ').ToArray());

            }
            
            // The start column is the number of characters dropped, added to the search index; in
            // the example above 19 − 11 = 8, the column of '4'. The value itself is passed to
            // LSplit with a double space.
            valueStartColumn = rightStringStartColumnIndex + (newString.Length - valueOnRight.Length);
            return valueOnRight.LSplit("  ");
        }

        public bool ContainsSepratorOnLeft(string lineText, int columnIndexToBreakLine)
        {
            string getLeftKeyOnly = GetKeyFromLeft(lineText, columnIndexToBreakLine);

            // An empty key means nothing remains left of the column, and that counts as having no
            // separator.
            if (getLeftKeyOnly == string.Empty)
            {
                return false;
            }

            return ContainsSeprator(getLeftKeyOnly);
        }

        public string GetKeyFromLeft(string lineText, int endColumn)
        {
            //First trim the end so whitespaces goes of and then use charcount to skip the whitespaces
            string leftString = new string(lineText.Take(endColumn).ToArray()).TrimEnd();
            // Gives −1 when the left part is empty or holds only separators and spaces.
            var charactersToSkip = SkipWhiteSpacesAndSepratorFromRight(leftString);

            return GetKeySepratedbyDoubleSpace(leftString, charactersToSkip);
        }

        public int SkipWhiteSpacesAndSepratorFromRight(string lineText)
        {
            // Walks backwards from the last character and stops at the first one that is neither a
            // separator nor whitespace.
            int counter = lineText.Length - 1;
            while (counter >= 0)
            {
                string characterReversed = lineText[counter].ToString();
                if (Seprator.Contains(characterReversed) || char.IsWhiteSpace(characterReversed[0]))
                { counter--; } else { break; }
            }

            return counter;
        }

        //finds key seprated by double space
        public string GetKeySepratedbyDoubleSpace(string lineText, int characterIndex)
        {
            bool found = false;
            // Walks left and stops at two whitespace characters in a row, so single spaces stay
            // inside the key. For example, in "Bill To  Invoice No", starting at the final 'o'
            // returns "Invoice No".
            while (characterIndex >= 0)
            {
                var character = lineText[characterIndex].ToString();
                if (char.IsWhiteSpace(character[0]))
                {
                    if (found == true)
                        return new string(lineText.Skip(characterIndex).ToArray()).TrimStart();
                    found = true;
                }
                else
                {
                    found = false;
                }

                // Reaching column 0 without a double space returns the whole left part with
                // leading spaces trimmed.
                if (characterIndex == 0)
                {
                    return new string(lineText.Skip(characterIndex).ToArray()).TrimStart();
                }

                characterIndex--;
            }

            // Reached only when the start index is negative, as after a blank or separator-only
            // left part.
            return string.Empty;
        }
    }
}
