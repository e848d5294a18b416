/*
 * Converts between a record and name/value text such as a URL query string. The constructor
 * indexes the layout fields by header, lowercased unless matching is case sensitive. Write emits
 * header, value separator and value for each field, skipping nulls unless every field must be
 * present. Read splits the text into records and pairs, finds each field by header and stores the
 * decoded value. Problems found while reading go to the record's Messages instead of being thrown.
 * BuildLayout creates string fields from the names found in sample text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Text;
using System.Web;
using Rebex;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST;

internal class NameValueParser : ProcessorBase
{
    private readonly RecordLayout Layout;
    public NameValueParserOptions NVParser;
    /// <summary>
    /// Keys are headers normalised the same way as in AddRecord, so lookups compare like with like.
    /// </summary>
    private readonly Dictionary<string, RecordField> headerHash = new Dictionary<string, RecordField>();
    public NameValueParser(NameValueParserOptions options, RecordLayout layout)
    {
        NVParser = options;
        Layout = layout;
        for (var i = 0; i < Layout.Fields.Count; i++)
        {
            RecordField @field = (RecordField)Layout.Fields[i];
            var key = (options.IsCaseSensitiveHeaderMatch ? @field.Header : @field.Header.ToLower());
            // Dictionary.Add throws on a duplicate key, so headers "Id" and "ID" in
            // case-insensitive mode make construction fail.
            headerHash.Add(key, @field);
        }
    }

    public string Write(RecordObject record)
    {
        // Example: fields a=1 and b=2 write "?a=1&b=2" in HTTP mode, and "a=1;b=2" with
        // PairSeparator ";" otherwise.
        var separator = NVParser.IsHttpUrl ? "?" : NVParser.PairSeparator;
        StringBuilder builder = new ();
        var isFirst = true;
        for (var i = 0; i < Layout.Fields.Count; i++)
        {
            var value = record[i];
            // A null value is skipped, or written as an empty value such as "b=" when
            // AllFieldsMustBePresent is set.
            if (value is null)
            {
                if (!NVParser.AllFieldsMustBePresent) continue;
                value = string.Empty;
            }

            // isFirst tracks the first field actually written, so a skipped leading null leaves no
            // leading pair separator.
            if (isFirst)
            {
                isFirst = false;
                if (NVParser.IsHttpUrl)
                {
                    builder.Append(separator);
                    separator = "&";
                }
            }
            else
            {
                builder.Append(separator);
                // Set separator to "&" after first param
                if (NVParser.IsHttpUrl) separator = "&";
            }

            // Every layout field must be a DelimitedLayoutField, or this cast throws
            // InvalidCastException.
            var layoutField = (DelimitedLayoutField)Layout.Fields[i];
            AddField(builder, value, layoutField);
        }

        return builder.ToString();
    }

    public RecordObject Read(string textToParse)
    {
        var output = Context.GetFromCacheOrCreate(Layout);

        // Blank or whitespace-only input returns the record without reading any pairs.
        if (string.IsNullOrWhiteSpace(textToParse))
            return output;

        // Several records are all written into the same output, so a later record overwrites an
        // earlier value for the same field.
        if (NVParser.IsMultipleRecords && !string.IsNullOrWhiteSpace(NVParser.RecordSeparator))
        {
            AddMultipleRecords(textToParse, output);
        }
        else
        {
            AddRecord(textToParse, output);
        }

        return output;
    }

    public static RecordObject Read(string textToParse, RecordLayout layout, NameValueParserOptions options)
    {
        // Each static call builds a new parser, rebuilding the header index from the layout.
        NameValueParser parser = new (options, layout);
        return parser.Read(textToParse);
    }

    public static string Write(RecordObject obj, RecordLayout layout, NameValueParserOptions options)
    {
        NameValueParser parser = new NameValueParser(options, layout);
        return parser.Write(obj);
    }

    private void AddField(StringBuilder builder, object? value, DelimitedLayoutField field)
    {
        builder.Append(field.Header);
        builder.Append(NVParser.ValueSeparator);
        string? str = null;
        if (NVParser.IsHttpUrl)
        {
            // HttpUtility.UrlEncode returns null for null input, so nothing follows the value
            // separator in that case.
            str = HttpUtility.UrlEncode(value?.ToString());
        }
        else
        {
            str = value.ToString()!.BuildQualifiedString(NVParser.TextQualifier, NVParser.ValueMustBeSurroundedWithQualifier);
        }

        if (str != null)
            builder.Append(str);
    }

    private void AddMultipleRecords(string textToParse, RecordObject output)
    {
        // Empty pieces are dropped and each record is trimmed before its pairs are read.
        string[] records = textToParse.Split(new string[] { NVParser.RecordSeparator }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (string text in records)
        {
            AddRecord(text, output);
        }
    }

    private void AddRecord(string textToParse, RecordObject output)
    {
        // HTTP mode always uses "&" and "=", ignoring the configured separators.
        string[] pairSeparator = (NVParser.IsHttpUrl ? new[] { "&" } : new []{NVParser.PairSeparator});
        string valueSeparator = (NVParser.IsHttpUrl ? "=" : NVParser.ValueSeparator);
        string[] pairs = textToParse.Split(pairSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (string pair in pairs)
        {
            // A pair without the separator is reported in Messages and skipped.
            if (!pair.Contains(valueSeparator))
            {
                output.Messages.Add($"Name value pair <{pair}> does not contain value separator <{valueSeparator}>.");
                continue;
            }

            // Example: "a=b=c" gives the name "a" and the value "b=c".
            string[] nameValue = pair.Split(new [] { valueSeparator }, 2, StringSplitOptions.None);
            // Only the first separator splits the name from the value, so a value may itself
            // contain the separator.
            if (nameValue.Length != 2) continue;
            RecordField field = null;
            var headerName = (NVParser.IsCaseSensitiveHeaderMatch ? nameValue[0] : nameValue[0].ToLower());
            // A name missing from the layout is reported with its normalised spelling and skipped.
            if (!headerHash.TryGetValue(headerName, out field))
            {
                output.Messages.Add(string.Format(Messages.FieldP0NotFoundInLayout.Text, headerName));
                continue;
            }

            var value = nameValue[1];
            string? str = null;
            if (NVParser.IsHttpUrl)
            {
                str = HttpUtility.UrlDecode(value);
            }
            else if (value is not null)
            {
                // A TextQualifier of '\0' means no qualifier is configured, so the value is taken
                // as is.
                str = NVParser.TextQualifier == '\0' ? value : value.RemoveSurroundingTextQualifiers(NVParser.TextQualifier);
            }

            // Values are placed by the field's Index in the layout, not by their order in the
            // text.
            output[field.Index] = str;
        }

        // Runs once per record, after all of its pairs have been stored.
        BaseReader.ConvertObject(output, Layout);
    }

    // Builds a layout of fields from the supplied name value list.
    public static void BuildLayout(string textToParse, RecordLayout layout, NameValueParserOptions options)
    {
        // Existing fields are removed first, so the layout reflects only the sample text.
        layout.Fields.Clear();
        var fieldNames = new Dictionary<string, RecordField>();

        var pairSeparator = (options.IsHttpUrl ? new[] { "&" } : new[] { options.PairSeparator });
        var valueSeparator = (options.IsHttpUrl ? "=" : options.ValueSeparator);
        var pairs          = textToParse.Split(pairSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        foreach (var pair in pairs)
        {
            // Unlike Read, a pair without the separator throws here.
            if (!pair.Contains(valueSeparator))
                throw new TransferException($"Name value pair <{pair}> does not contain value separator <{valueSeparator}>.");

            // Only the name part is used; names are compared case-sensitively here, so "Id" and
            // "id" become two fields.
            var nameValue = pair.Split(new[] { valueSeparator }, StringSplitOptions.None);
            var name      = nameValue[0];
            if (!fieldNames.TryGetValue(name, out var field))
            {
                // Header keeps the raw name so that Read can match it, while Name is passed
                // through MakeValidName; every field is typed as String.
                field = new RecordField
                {
                    Name       = name.MakeValidName(),
                    Header     = name,
                    DataType   = DataType.String
                };
                layout.Fields.Add(field);
                fieldNames.Add(name, field);
            }
        }
    }
}
