/*
 * Converts between name=value text and records of a fixed RecordLayout, and can infer such a
 * layout from sample text. NameValueParserOptions selects separators, the qualifier and an
 * HTTP-URL mode, with HttpOptions as a ready preset for query strings. A parser indexes the
 * layout's fields by header once, at construction. Read then splits text into records and pairs
 * and stores each value at its field's index, while Write emits fields in layout order. The static
 * Read, Write and BuildLayout helpers do the same work in a single call.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class NameValueParserOptions
    {
        public bool AllFieldsMustBePresent;
        public bool IsCaseSensitiveHeaderMatch;
        public bool IsHttpUrl;
        public bool IsMultipleRecords;
        public string PairSeparator;
        public string RecordSeparator;

        public char TextQualifier;
        public bool ValueMustBeSurroundedWithQualifier;
        public string ValueSeparator;
        /// <summary>
        /// One shared instance with public mutable fields, so a change to it affects every caller
        /// using the preset.
        /// </summary>
        public static NameValueParserOptions HttpOptions { get; }

        static NameValueParserOptions()
        {
            HttpOptions = new NameValueParserOptions
            {
                IsMultipleRecords = false,
                IsHttpUrl = true,
                AllFieldsMustBePresent = false,
                ValueMustBeSurroundedWithQualifier = false,
                ValueSeparator = "=",
                PairSeparator = "&"
            };
        }
    }

    internal class NameValueParser : ProcessorBase
    {
        private readonly RecordLayout Layout;
        public NameValueParserOptions NVParser;
        private readonly Dictionary<string, RecordField> headerHash = new Dictionary<string, RecordField>();

        public NameValueParser(NameValueParserOptions options, RecordLayout layout)
        {
            NVParser = options;
            Layout = layout;

            for (var i = 0; i < Layout.Fields.Count; i++)
            {
                var field = (RecordField)Layout.Fields[i];
                var headerName = options.IsCaseSensitiveHeaderMatch ? field.Header : field.Header.ToLower();
                // Keys are lowercased unless matching is case-sensitive, so headers "Id" and "ID"
                // collide there, and Dictionary.Add throws on the duplicate.
                headerHash.Add(headerName, field);
            }
        }

        public string Write(RecordObject record)
        {
            // In URL mode the first separator is "?" and every later one "&", e.g. "?a=1&b=2"; the
            // leading "?" is written before the first field only.
            var pairSeparator = NVParser.IsHttpUrl ? "?" : NVParser.PairSeparator;
            var builder = new StringBuilder();

            var first = true;
            for (var i = 0; i < Layout.Fields.Count; i++)
            {
                // Values are read by field position, so the record must follow the layout's field
                // order.
                var value = record[i];
                if (value == null)
                {
                    // A null value is either written as an empty value or skipped entirely, with
                    // no separator.
                    if (NVParser.AllFieldsMustBePresent)
                        value = string.Empty;
                    else
                        continue;
                }

                // Outside URL mode the first written field gets no separator. For example, with
                // ";" and values a=1, b=null, c=3 (not all required), the result is "a=1;c=3".
                if (first)
                {
                    first = false;
                    if (NVParser.IsHttpUrl)
                    {
                        builder.Append(pairSeparator);
                        pairSeparator = "&";
                    }
                }
                else
                    builder.Append(pairSeparator);

                // Each layout field must be a DelimitedLayoutField here, while the constructor
                // only needs RecordField.
                var curField = (DelimitedLayoutField)Layout.Fields[i];

                AddField(builder, value, curField);
            }

            return builder.ToString();
        }

        public RecordObject Read(string textToParse)
        {
            // On blank input the cached record is returned without conversion.
            var output = Context.GetFromCacheOrCreate(Layout);
            if (string.IsNullOrWhiteSpace(textToParse))
                return output;

            // Multiple-record mode needs a non-blank RecordSeparator; otherwise the whole text is
            // read as one record.
            if (NVParser.IsMultipleRecords && !string.IsNullOrWhiteSpace(NVParser.RecordSeparator))
                AddMultipleRecords(textToParse, output);
            else
                AddRecord(textToParse, output);

            return output;
        }

        public static RecordObject Read(string textToParse, RecordLayout layout, NameValueParserOptions options)
        {
            var parser = new NameValueParser(options, layout);
            return parser.Read(textToParse);
        }

        public static string Write(RecordObject obj, RecordLayout layout, NameValueParserOptions options)
        {
            var parser = new NameValueParser(options, layout);
            return parser.Write(obj);
        }

        private void AddField(StringBuilder builder, object value, DelimitedLayoutField field)
        {
            builder.Append(field.Header);
            builder.Append(NVParser.ValueSeparator);

            string valueStr = null;
            if (NVParser.IsHttpUrl)
            {
                valueStr = HttpUtility.UrlEncode(value?.ToString());
            }
            else
            {
                valueStr = value.ToString().BuildQualifiedString(NVParser.TextQualifier, NVParser.ValueMustBeSurroundedWithQualifier);
            }

            if (valueStr != null)
                builder.Append(valueStr);
        }

        private void AddMultipleRecords(string textToParse, RecordObject output)
        {
            // Every record writes into the same output, so a later value overwrites an earlier
            // one. For example, "a=1|a=2" with "|" leaves a as "2".
            var records = textToParse.Split(new[] { NVParser.RecordSeparator }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var record in records)
            {
                AddRecord(record, output);
            }
        }

        private void AddRecord(string textToParse, RecordObject output)
        {
            // URL mode ignores the configured separators and always uses "&" and "=".
            var separators = NVParser.IsHttpUrl ? new[] { "&" } : new[] { NVParser.PairSeparator };
            var valueSep = NVParser.IsHttpUrl ? "=" : NVParser.ValueSeparator;

            var names = textToParse.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var name in names)
            {
                // A malformed pair is reported in Messages and skipped, so one bad pair doesn't
                // stop the read.
                if (!name.Contains(valueSep))
                {
                    output.Messages.Add($"Name value pair <{name}> does not contain value separator <{valueSep}>.");
                    continue;
                }

                // Only the first separator splits the name from the value, so "a=b=c" gives a
                // the value "b=c".
                var pair = name.Split(new[] { valueSep }, 2, System.StringSplitOptions.None);
                if (pair.Length != 2)
                    continue;

                RecordField curField = null;
                // The key is lowercased the same way as in the constructor, so case-insensitive
                // lookups match. Unknown names are reported and skipped.
                var key = NVParser.IsCaseSensitiveHeaderMatch ? pair[0] : pair[0].ToLower();
                if (!headerHash.TryGetValue(key, out curField))
                {
                    output.Messages.Add(string.Format(Localizable.Messages.FieldP0NotFoundInLayout.Text, key));
                    continue;
                }

                var val = pair[1];

                string value = null;
                // URL values are decoded. Other values lose their surrounding qualifiers unless
                // TextQualifier is '\0'.
                if (NVParser.IsHttpUrl)
                {
                    value = HttpUtility.UrlDecode(val);
                }
                else
                {
                    if (val != null)
                        value = NVParser.TextQualifier == '\0' ? val : val.RemoveSurroundingTextQualifiers(NVParser.TextQualifier);
                }

                output[curField.Index] = value;
            }

            // Conversion runs after each record's values are stored.
            BaseReader.ConvertObject(output, Layout);
        }

        public static void BuildLayout(string textToParse, RecordLayout layout, NameValueParserOptions options)
        {
            // Any existing fields are discarded. Each distinct name becomes a String field, in the
            // order first seen, with a sanitized Name and the raw key as Header. Unlike AddRecord,
            // a pair without the separator throws.
            layout.Fields.Clear();

            var headerHash = new Dictionary<string, RecordField>();
            var separators = options.IsHttpUrl ? new[] { "&" } : new[] { options.PairSeparator };
            var valueSep = options.IsHttpUrl ? "=" : options.ValueSeparator;

            var names = textToParse.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var name in names)
            {
                if (!name.Contains(options.ValueSeparator))
                {
                    throw new TransferException(
                        $"Name value pair <{name}> does not contain value separator <{valueSep}>.");

                }

                var pair = name.Split(new[] { valueSep }, System.StringSplitOptions.None);
                var key = pair[0];

                // Keys are compared case-sensitively here whatever the options say. For example,
                // "a=1&b=2&a=3" yields fields a and b.
                if (!headerHash.TryGetValue(key, out var field))
                {
                    field = new RecordField
                    {
                        Name = Common.MakeValidName(key),
                        Header = key,
                        DataType = DataType.String
                    };
                    layout.Fields.Add(field);
                    headerHash.Add(key, field);
                }
            }
        }
    }
}
