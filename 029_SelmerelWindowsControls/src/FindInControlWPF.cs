using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// abstract class helps to search text in 
    /// the WPF controls
    /// </summary>
    public abstract class FindInControlWPF
    {
        /// <summary>
        /// Read on every search, so changes to the options take effect on the next FindNext call.
        /// </summary>
        public FindOptionsWPF Options { get; }

        /// <summary>
        /// Goes up by one for each match returned. It is never reset here.
        /// </summary>
        public int ObjectFoundCount { get; set; }

        public FindInControlWPF(FindOptionsWPF options)
        {
            Options          = options;
            ObjectFoundCount = 0;
        }

        /// <summary>
        /// Gets the next match object found in the given text
        /// based upon the searched options.
        /// </summary>
        /// <returns>Returns next matched object as the return type. <see cref="CellDetails"/> if searching
        /// within a data grid.
        /// </returns>
        public object FindNext()
        {
            // A null or empty FindText returns null before the search position is read, so the
            // grid selection is left untouched.
            if (string.IsNullOrEmpty(Options.FindText))
            {
                return null;
            }

            var position = GetSearchPosition();

            return FindInSpecificDirection(position);
        }

        /// <summary>
        /// Adds all data items in a list and returns when a match is found. 
        /// </summary>
        /// <param name="position">Search Position in the grid.</param>
        /// <returns>
        /// Returns a object both in cases of Down and Up search results
        /// Returns a <see cref="CellDetails"/> object, containing the Row Index, if Searched within WPF Grid.
        /// </returns>
        private object FindInSpecificDirection(SearchPosition position)
        {
            // The direction is chosen once per call. The first non-null item that yields a match
            // ends the search.
            foreach (var item in Options.SearchUp ? GetItemsUp(position) : GetItemsDown(position))
            {
                if (item == null)
                {
                    continue;
                }

                object result = null;

                //scenario of DataSource type is DataTable
                if (item is DataRowView drv)
                {
                    result = FindMatchInDataRowView(drv);
                }
                else
                {
                    result = FindMatch(item);
                }

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds instance of text in an object. If a property of an object matches the
        /// find string, the object matched is returned.
        /// </summary>
        /// <param name="item">An object of any type</param>
        /// <returns>Returns the object that matched the search condition</returns>
        private object FindMatch(object item)
        {
            foreach (var prop in GetProps(item))
            {
                var valueStr = GetPropValue(prop, item);

                if(IsMatch(valueStr))
                {
                    ObjectFoundCount++;
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// In scenarios when datasource is a DataTable. It will search Text in DataRowView.
        /// </summary>
        /// <param name="drv"></param>
        /// <returns></returns>
        private object FindMatchInDataRowView(DataRowView drv)
        {
            // ItemArray follows column order, so the index returned is the column position.
            var vals = drv.Row.ItemArray;

            for (int i = 0; i < vals.Length; i++)
            {
                // Values are converted to text, and DBNull becomes empty text, so it never
                // matches a plain-text search.
                string valueStr = vals[i]?.ToString() ?? "";

                if (IsMatch(valueStr))
                {
                    ObjectFoundCount++;
                    return new CellDetails(drv, i);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether a given string has a match 
        /// based on the conditions specified in the options
        /// Also respects if match whole word condition is
        /// specified
        /// </summary>
        /// <param name="valueStr"></param>
        /// <returns></returns>
        protected bool IsMatch(string valueStr)
        {
            if (Options.SearchType == FindReplaceSearchType.Normal)
            {
                int index = valueStr.IndexOf(Options.FindText, Options.MatchCase ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison);

                if (index < 0)
                {
                    return false;
                }

                if (!Options.MatchWholeWord)
                {
                    return true;
                }
                // For plain text, only the first occurrence found by IndexOf is tested for word
                // boundaries.
                if (IsWholeWord(valueStr, index, Options.FindText.Length))
                {
                    return true;
                }

                return false;
            }
            else
            {
                var matches = Regex.Matches(valueStr, Options.FindText, Options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);

                if (matches == null || matches.Count == 0)
                {
                    return false;
                }

                if (!Options.MatchWholeWord)
                {
                    return true;
                }

                // In pattern mode every match is tried, and any one that sits on word boundaries
                // is enough.
                foreach (Match match in matches)
                {
                    if (IsWholeWord(valueStr, match.Index, match.Length))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// It checks if a text is whole word. For example
        /// given "This is a Foolish test case" where match
        /// word is "foo" then it should not match yet standard
        /// string algorithm will match because it contains the 
        /// string "foo"
        /// </summary>
        /// <param name="valueStr"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private bool IsWholeWord(string valueStr, int start, int length)
        {
            //check that the characters before and after the text
            //are word breakers
            if (start != 0 && IsNotWordBreaker(valueStr[start - 1]))
            {
                return false;
            }

            if (valueStr.Length > start + length && IsNotWordBreaker(valueStr[start + length]))
            {
                return false;
            }

            return true;
        }

        private bool IsNotWordBreaker(char p)
        {
            // Only space, newline, tab and carriage return break words. Punctuation does not, so
            // "foo," is not a whole-word match for "foo".
            return " \n\t\r".IndexOf(p) < 0;
        }

        /// <summary>
        /// Get property value of prop in an object where an
        /// object would be item in most cases - except for 
        /// data table where it is a data row item
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        protected abstract string GetPropValue(PropertyInfo prop, object item);

        /// <summary>
        /// Returns search position for a given grid
        /// </summary>
        /// <returns></returns>
        protected abstract SearchPosition GetSearchPosition();

        /// <summary>
        /// Get collection of items that will be searched
        /// down i.e. from index of a given position to the last index position.
        /// Index positions outside the items are always ignored
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        protected abstract IEnumerable<object> GetItemsDown(SearchPosition position);

        /// <summary>
        /// Get collection of items that will be searched
        /// up i.e. from index of a given position to index 0.
        /// Index positions outside the items are always ignored
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        protected abstract IEnumerable<object> GetItemsUp(SearchPosition position);

        /// <summary>
        /// Returns Properties of an object that is to be 
        /// enumerated for given type
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected abstract IEnumerable<PropertyInfo> GetProps(object item);
    }
}
