/*
 * Turns the HttpStatusCode enum into display strings and resolves a stored selection back to a
 * code. The constructor fills BeautifiedCodes, where each enum name maps to its number followed by
 * the name formatted by PascalCaseWithSpace, and it leaves out 1xx codes and the alias names that
 * share a number. EmptyResponseCodes is the subset for 200, 204 and 404, and FilteredCodes counts
 * the members that were skipped. A selection is resolved first by key, then by list index. Because
 * the index is counted over all enum members, the filtered members before it are subtracted before
 * it is used as a dictionary position.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Selmerel.DataTransfer.REST
{
    public class HttpStatusCodeLookup
    {
        public Dictionary<string, string> BeautifiedCodes;
        public Dictionary<string, string> EmptyResponseCodes;

        public int FilteredCodes;
        public HttpStatusCodeLookup()
        {
            FillCodes();
        }

        private void FillCodes()
        {
            BeautifiedCodes = new();
            EmptyResponseCodes = new();
            FilteredCodes = 0;

            // Enum.GetNames and GetEnumValues are both ordered by underlying value, so position
            // counter refers to the same member in both lists.
            var Names = System.Enum.GetNames(typeof(HttpStatusCode)).ToList();
            var Values = typeof(HttpStatusCode).GetEnumValues();

            ValidateNames(Names);
            Fill(Names, Values);
        }

        private void Fill(List<string> names, System.Array values)
        {
            for (var counter = 0; counter < names.Count; counter++)
            {
                var value = (int)values.GetValue(counter);
                var name = names.GetAt(counter);

                if (CanAddToCodesList(value, name))
                {
                    // For example, NotFound (404) is stored under the key "NotFound" with a value
                    // that starts with "404 " and continues with the formatted name.
                    BeautifiedCodes.Add(names.GetAt(counter), $"{value} {name.PascalCaseWithSpace()}");

                    if (CanAddToErrorCodes(value))
                    {
                        EmptyResponseCodes.Add(names.GetAt(counter), $"{value} {name.PascalCaseWithSpace()}");
                    }
                }
                else
                {
                    FilteredCodes++;
                }
            }
        }

        /// <summary>
        /// Returns the key whose display string equals the value; when nothing matches, it returns
        /// the first key in the dictionary.
        /// </summary>
        public string GetSelectedKey(string value)
        {
            FillIfEmpty();

            var HasExact = BeautifiedCodes.Any(x => x.Value == value);
            var result = !HasExact ? BeautifiedCodes.First().Key
                : BeautifiedCodes.First(x => x.Value == value).Key;

            return result;
        }

        public HttpStatusCode GetCodeByValue(string selectedItem)
        {
            // Parses the number before the first space, so "404 Not Found" gives 404, then maps it
            // to a member name through EnumProcessor.GetName and parses that name without regard
            // to case.
            var name = EnumProcessor.GetName(typeof(HttpStatusCode), Convert.ToInt32(selectedItem?.Split(' ')[0]));
            return (HttpStatusCode)System.Enum.Parse(typeof(HttpStatusCode), name, true);
        }

        public bool CanAddToCodesList(int value, string name)
        {
            // Codes from 100 to 199 are excluded, and so are the five alias names, so each
            // remaining number appears only once as a key.
            return !(value >= 100 && value <= 199) && IsUniqueCode(name);
        }

        /// <summary>
        /// Only 200, 204 and 404 are offered as empty-response codes.
        /// </summary>
        public bool CanAddToErrorCodes(int value) => new int[] { 204, 200, 404 }.Contains(value);        

        private bool IsUniqueCode(string name) =>
            name != "Ambiguous"
            && name != "Moved"
            && name != "Redirect"
            && name != "RedirectMethod"
            && name != "RedirectKeepVerb";

        private void ValidateNames(IEnumerable<string> names)
        {
            names = names.Select(x => x.Replace(nameof(HttpStatusCode.RequestUriTooLong), "Request URI Too Long")).ToList();
            names = names.Select(x => x.Replace(nameof(HttpStatusCode.HttpVersionNotSupported), "HTTP Version Not Supported")).ToList();
        }

        public HttpStatusCode GetStatusCode(HttpStatusCode code, int index, string key)
        {
            FillIfEmpty();
            // The selection index counts filtered codes as well, so the codes filtered before it
            // are taken off before using it as a dictionary position.
            index -= CountFilteredBefore(index);

            return GetCode(index, key);
        }

        public string GetBeautifiedCode(HttpStatusCode code, int index, string key)
        {
            if (!string.IsNullOrEmpty(key))
                return BeautifiedCodes[key];

            // Worked example: if 3 of the first 10 enum positions are filtered, an index of 10
            // becomes position 7 in BeautifiedCodes.
            index -= CountFilteredBefore(index);

            // An adjusted index of zero or below falls through to a lookup by the enum name of
            // code; when that name is not a key, the first entry is returned.
            if (index > 0)
                return BeautifiedCodes.GetAt(index).Value;

            var Key = EnumProcessor.GetName(typeof(HttpStatusCode), code);
            var HasValue = BeautifiedCodes.TryGetValue(Key, out var codeValue);

            return !HasValue ? BeautifiedCodes.First().Value : codeValue;
        }

        public string GetEmptyResponseCodeWithMessage(HttpStatusCode code)
        {
            var key = EnumProcessor.GetName(typeof(HttpStatusCode), code);
            // The dictionary indexer throws KeyNotFoundException for any code other than 200, 204
            // or 404.
            return EmptyResponseCodes[key];
        }

        /// <summary>
        /// Order of precedence: no key and a negative index give OK, a non-empty key is looked up
        /// by key (an unknown key also gives OK), and otherwise the index is used as a dictionary
        /// position.
        /// </summary>
        private HttpStatusCode GetCode(int index, string key)
        {
            var EmptyKey = string.IsNullOrEmpty(key);

            if (index < 0 && EmptyKey)
                return HttpStatusCode.OK;


            if (!EmptyKey)
                return GetCodeByKey(key);

            return GetCodeByIndex(index);
        }

        private HttpStatusCode GetCodeByIndex(int index)
        {
            var value = BeautifiedCodes.GetAt(index).Value;
            return GetCodeByValue(value);
        }

        private HttpStatusCode GetCodeByKey(string key)
        {
            var HasKey = BeautifiedCodes.TryGetValue(key, out var value);
            if (!HasKey) return HttpStatusCode.OK;

            return GetCodeByValue(value);
        }

        private int CountFilteredBefore(int index)
        {
            var Names = System.Enum.GetNames(typeof(HttpStatusCode)).ToList();
            var Values = typeof(HttpStatusCode).GetEnumValues();
            var count = 0;
            // Counts the enum members at positions below index that CanAddToCodesList rejects; a
            // zero or negative index gives zero.
            for (var counter = 0; counter < index && counter < Names.Count; counter++)
            {
                if (!CanAddToCodesList((int)Values.GetValue(counter), Names.GetAt(counter)))
                    count++;
            }

            return count;
        }

        private void FillIfEmpty()
        {
            if (BeautifiedCodes == null || BeautifiedCodes.Count == 0)
                FillCodes();
        }

        internal string GetDescription(HttpStatusCode httpStatusCode, int selectionIndex, string selectedCodeLookupKey)
        {
            // The display string starts with the numeric code and a space; it is passed to
            // GetRightOf with that space as the separator.
            var Description = GetBeautifiedCode(httpStatusCode, selectionIndex, selectedCodeLookupKey);
            return Description.GetRightOf(" ");
        }
    }
}
