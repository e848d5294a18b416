/*
 * Turns text into records and records back into delimited text for a delimited item. Single and
 * multiple record patterns go to the base reading loop through a DelimitedReader built over the
 * layout; the field-array pattern is parsed here in two passes. The first pass splits one line
 * into per-field arrays by ArraySeparator, the second splits each array by FieldValueDelimiter and
 * writes the n-th value into the n-th record. Build writes the fields of a record's first
 * referenced object joined by the writer's field delimiter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class DelimitedParserProcessor : FlatRecordParserProcessorBase
{
    public DelimitedParserProcessor(DataflowItemDataDelimitedParser parser, IFlowRuntimeContext context) : base(parser,
        context)
    {
    }

    private DataflowItemDataDelimitedParser DelimItemData => (DataflowItemDataDelimitedParser)Parser;

    protected override IEnumerable<RecordObject> Parse(string textToParse)
    {
        // Any pattern other than SingleRecord or MultipleRecords, in practice FieldArrays, goes to
        // the field-array parser.
        switch (DelimItemData.DataPattern)
        {
            case ParserDataPattern.SingleRecord:
            case ParserDataPattern.MultipleRecords:
                return base.Parse(textToParse);
        }

        return ParseFieldArrays(textToParse);
    }

    private IEnumerable<RecordObject> ParseFieldArrays(string textToParse)
    {
        // Null or empty text gives no records, not one empty record.
        if (string.IsNullOrEmpty(textToParse))
        {
            return Array.Empty<RecordObject>();
        }

        var records = new List<RecordObject>();

        var options = new DelimitedOptions
        {
            QuoteChar = DelimItemData.QuoteChar,
            FieldDelimiter = DelimItemData.ArraySeparator,
        };

        using (var stringReader = new StringReader(textToParse))
        using (var reader = new DelimitedLineReader(stringReader, options))
        {
            // Only the first line of text is read; each of its values is the whole array for the
            // field at that position.
            var delimitedLine = reader.ReadDelimitedLine();

            for (var i = 0; i < delimitedLine.Values.Count; i++)
            {
                var value = delimitedLine.Values[i];
                // Empty arrays are skipped, but the index i still advances, so later arrays keep
                // their field positions.
                if (string.IsNullOrEmpty(value)) continue;

                AddValueArray(records, value, i);
            }

            return records;
        }
    }

    /// <summary>
    /// Example with ArraySeparator "," and FieldValueDelimiter "|": text "1|2,x|y" gives records
    /// {1, x} and {2, y}; a longer array creates extra records that leave earlier fields unset.
    /// </summary>
    private void AddValueArray(IList<RecordObject> records, string valueArray, int fieldIndex)
    {
        var options = new DelimitedOptions
        {
            QuoteChar = DelimItemData.QuoteChar,
            FieldDelimiter = DelimItemData.FieldValueDelimiter,
        };

        using (var stringReader = new StringReader(valueArray))
        using (var reader = new DelimitedLineReader(stringReader, options))
        {
            reader.Context = Context;
            // Errors raised while reading the array are reported through this processor's own
            // event.
            reader.UnhandledException += (_, info) => RaiseUnhandledException(info);

            var delimitedLine = reader.ReadDelimitedLine();
            // A null line means the array held no readable content, so no record is created or
            // changed.
            if (delimitedLine == null) return;

            for (var i = 0; i < delimitedLine.Values.Count; i++)
            {
                // Records are created only as needed, so the count equals the longest array seen
                // so far.
                if (i >= records.Count) records.Add(Context.GetFromCacheOrCreate(Parser.Layout));

                var record = records[i];
                // Values for a field index the record's meta does not have are dropped rather than
                // throwing.
                if (record.Meta.Elements.Count > fieldIndex)
                {
                    record.SetValue(fieldIndex, delimitedLine.Values[i]);
                }
            }
        }
    }

    protected override FileReader CreateReader(string textToParse)
    {
        var parser = (DataflowItemDataParserFlat)Parser;
        var delimitedLayout = (DelimitedLayout)Parser.Layout;

        // Only a non-empty item delimiter overrides the layout's reader option, and the change is
        // written into the shared layout options.
        if (!string.IsNullOrEmpty(parser.RecordDelimiter))
        {
            delimitedLayout.ReaderOptions.RecordDelimiter = parser.RecordDelimiter;
        }
           
        return new DelimitedReader(delimitedLayout, new StringReader(textToParse));
    }

    protected override string Build(RecordObject record)
    {
        var layout = (DelimitedLayout)Parser.Layout;

        // Field values are read from the record's first referenced object, by field index.
        var dataObject = record.GetReferenced(0);

        var buffer = new System.Text.StringBuilder();

        for (var i = 0; i < layout.Fields.Count; i++)
        {
            // The delimiter goes before each field but the first, so n fields get n - 1
            // delimiters.
            if (i != 0)
            {
                buffer.Append(layout.WriterOptions.FieldDelimiter);
            }

            var field = (DelimitedLayoutField)layout.Fields[i];

            // Each value is converted by its field, then formatted with the writer options (quote
            // character and delimiter) into the output.
            buffer.Append(DelimitedWriter.BuildFieldString((string)field.ConvertDestination(dataObject.GetValue(i)), layout.WriterOptions));
        }

        return buffer.ToString();
    }
}
