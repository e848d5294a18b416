/*
 * Guesses how a delimited text file is laid out by sampling up to its first twenty lines.
 * GetDelimiters reads the sample into the shared Lines and Text fields, which every later step
 * relies on, so it must run first. GetPotentialDelimiters tries each single-character separator in
 * a fixed order, picks a quote character, parses the sample and keeps only separators that give a
 * near-constant column count. Each kept candidate then gets a layout built from the raw lines and
 * a header guess, and the first one in list order is returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer;

public class DelimiterDetector
{
    /// <summary>
    /// Order sets priority: when several characters split every line evenly, the earliest one here
    /// is the result, so comma beats semicolon.
    /// </summary>
    private static readonly char[] SingleCharDelimiters = { ',', ';', '|', '\t', '&', '#', '=', '^', '!', '*', '?', '/', ':'};
    public static readonly (char, char)[] PairDelimiters = {('{','}'),('[',']'),('(',')')};
    public static readonly string[] RecordDelimiters = {"\n","\r","\r\n"};
    public static readonly char[] TextQualifiers = {SingleQuote, DoubleQuote};

    const char SingleQuote = '\'';
    const char DoubleQuote = '"';
    const char Null = '\0';
    const string Newline = "\n";
    /// <summary>
    /// Counts physical lines read, blank ones included, so at most twenty lines are looked at.
    /// </summary>
    private int MaxLinesToRead = 20;

    private string Text;
    private string[] Lines { get; set; }

    /// <summary>
    /// Returns null when no single-character separator occurs on every sampled line with a steady
    /// column count.
    /// </summary>
    public Delimiters GetDelimiters(string filePath, IFlowContext context = null)
    {
        Lines = ReadLines(filePath,context).ToArray();
        Text = Lines.ToDelimitedString(Newline);

        // ToArray runs the lazy candidate search once, so the layout and header passes below work
        // on the same objects.
        var lst = GetPotentialDelimiters().ToArray();
        lst.ForEach(dlm => BuildLayout(dlm, context));
                
        lst.ForEach(item =>
        {
            item.FirstRowHasHeader = GetFirstRowContainsHeadersFlag(item);
        });
                
        return SelectDelimiter(lst);
    }

    private static bool GetFirstRowContainsHeadersFlag(Delimiters delimiters)
    {
        // Field types as inferred by the layout build; the fields are then retyped from the first
        // row alone for comparison, and keep those first-row types afterwards.
        var fieldTypes = delimiters.Layout.Fields.Cast<DelimitedLayoutField>().Select(item=>item.DataType).ToArray();
        // First cannot fail here, since a candidate is only kept when more than 90 percent of a
        // non-empty sample shares one column count.
        var firstRowValues = delimiters.DelimitedLines.First().Values;

        delimiters.Layout.Fields.Cast<DelimitedLayoutField>().ForEach(item =>
        {
            item.DataType = DataType.Unknown;
        });

        delimiters.Layout.Fields.Cast<DelimitedLayoutField>()
            .Where(item => item.Index < firstRowValues.Count)
            .ForEach(item =>
            {
                FileLayoutBuilder.SetFieldDataType(item, firstRowValues[item.Index], false);
            });

        var headerTypes = delimiters.Layout.Fields
            .Cast<DelimitedLayoutField>()
            .Select(item => item.DataType)
            .ToArray();

        // A first row whose types differ from the data's, such as "id,name" over "1,Bob", is taken
        // as a header.
        if (!HeaderTypesMatchFieldTypes(headerTypes, fieldTypes))
            return true;

        // Types match, so fall back to values: the row counts as a header only when none of its
        // values recurs in the same column of a later row.
        var isStringTypes = firstRowValues
            .Select((item, index) => HasNonStringValue(index, item))
            .ToArray();

        return isStringTypes.All(item => item == false);

        bool HasNonStringValue(int fieldIndex, object fieldValue)
        {
            var comparer = new ValueComparer(true, false);
            var values = delimiters.DelimitedLines
                .Skip(1)
                .Where(item => fieldIndex >= 0 && fieldIndex < item.Values.Count)
                .Select(item => item.Values[fieldIndex]);

            return values.Any(item => comparer.CompareValues(item, fieldValue) == 0);
        }
    }

    private static bool HeaderTypesMatchFieldTypes(DataType[] first, DataType[] last)
    {
        // A column-count difference counts as a mismatch, which the caller reads as a header row.
        if (first.Length != last.Length)
            return false;

        for (int columnIndex = 0; columnIndex < first.Length; columnIndex++)
        {
            if (!HeaderTypeMatchesFieldTypeForColumn(first[columnIndex], last[columnIndex]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// <b>DataType.Integer</b> and <b>DataType.Real</b> are treated as being identical
    /// </summary>
    private static bool HeaderTypeMatchesFieldTypeForColumn(DataType headerType, DataType fieldType)
    {
        // Integer and Real are mutually compatible, so a numeric header row over numeric
        // data still counts as matching.
        return headerType switch
        {
            DataType.Integer or DataType.Real =>
                fieldType is DataType.Integer or DataType.Real,
            _ => headerType == fieldType
        };
    }

    private static Delimiters SelectDelimiter(IEnumerable<Delimiters> delimiters)
    {
        return delimiters.FirstOrDefault();
    }

    private IEnumerable<Delimiters> GetPotentialDelimiters()
    {
        var options = new DelimitedOptions
        {
            RecordDelimiter = Newline,
            QuoteChar = DoubleQuote,
            AllowRecordDelimiterInsideField = true 
        };
        foreach (var delimiter in SingleCharDelimiters)
        {
            // A candidate must appear on every sampled line; with an empty sample All holds for
            // each, but the column check below then rejects them.
            var hasPrimaryDelimiter = Lines.All(item=>item.Contains(delimiter));
            if (!hasPrimaryDelimiter)
                continue;

            options.FieldDelimiter = delimiter.ToString();

            // Without any single quote in the sample, double quote is the only qualifier worth
            // trying.
            if (!Text.Contains(SingleQuote))
            {
                options.QuoteChar = DoubleQuote;
            }
            else
            {
                // Uses the first line whose qualifier can be found; DetermineTextQualifier returns
                // the null char, equal to default, when none is seen.
                options.QuoteChar = Lines.Select(item => DetermineTextQualifier(item,delimiter)).FirstOrDefault(item=>item!=default);
            }
            
            if(options.QuoteChar==default)
                options.QuoteChar = DoubleQuote;
            
            // Read fully now because the shared options object is changed on the next loop pass.
            var lines = ReadDelimitedLines(options).ToArray();

            if (!AreLineColumnsCountConstant(lines))
                continue;

            yield return new Delimiters
            {
                Field = options.FieldDelimiter,
                Record = options.RecordDelimiter,
                QuoteChar = options.QuoteChar,
                DelimitedLines = lines
            };

        }
    }

    private bool AreLineColumnsCountConstant(IEnumerable<DelimitedLine> lines)
    {
        // An empty sample gives a count of zero and so counts as inconsistent.
        var maxGroup = lines
            .Select(item => item.Values.Count)
            .GroupBy(item => item)
            .Select(item => item.Count())
            .DefaultIfEmpty(0)
            .Max();

        // More than 90 percent of sampled lines must share the most common count: with 20 lines,
        // at least 19 records must agree. The base is the raw line count, so fields spanning lines
        // lower the record count against it.
        return maxGroup > Lines.Length * 0.9;
    }

    private void BuildLayout(Delimiters delimiters, IFlowContext context = null)
    {
        var options = new DelimitedReaderOptions
        {
            FieldDelimiter = delimiters.Field,
            RecordDelimiter = delimiters.Record,
            QuoteChar = delimiters.QuoteChar,
            FirstRowContainsHeaders = true
        };

        var layout = BuildLayout(options, context);
        delimiters.FirstRowHasHeader = true;
        delimiters.Layout = layout;
    }

    private static char DetermineTextQualifier(string line, char fieldDelimiter)
    {
        // Finds the quote after the first delimiter that is directly followed by one, or a quote
        // at the start of the line; for "a,'b'" with ',' this gives single quote.
        for (int index = 0; index < line.Length; index++)
        {
            var currentChar = line[index];
            
            if (currentChar == fieldDelimiter)
            {
                if(index+1>=line.Length)
                    continue;
                
                var value = line[index+1];
                switch (value)
                {
                    case DoubleQuote:
                        return DoubleQuote;
                    case SingleQuote:
                        return SingleQuote;
                }
            }

            if (index == 0)
            {
                switch (currentChar)
                {
                    case DoubleQuote:
                        return DoubleQuote;
                    case SingleQuote:
                        return SingleQuote;
                }
            }
        }

        return Null;
    }

    private IEnumerable<DelimitedLine> ReadDelimitedLines(DelimitedOptions options)
    {
        using var sr = new StringReader(Text);
        var reader = new DelimitedLineReader(sr, options);
        reader.Initialize();

        foreach (var item in reader)
        {
            if(item is null)
                break;
            
            yield return item;
        }
    }

    private IEnumerable<string> ReadLines(string filePath, IFlowContext context = null)
    {
        using var fs = CPFileStream.CreateRead(filePath,context?.DocumentContext);
        using var sr = new StreamReader(fs);

        var counter = 0;
        while (sr.ReadLine() is { } line)
        {
            if (counter++ >= MaxLinesToRead) 
                break;
            
            if (string.IsNullOrWhiteSpace(line))
                continue;
            
            yield return line;
        }
    }

    private DelimitedLayout BuildLayout(DelimitedReaderOptions options, IFlowContext context = null)
    {
        // The builder works on the raw sampled lines, not the parsed records, with the header
        // assumption set.
        var builder = new DelimitedLayoutBuilder(Lines, options);
        options.FirstRowContainsHeaders = true;
        var layout = (DelimitedLayout)builder.Build(context);
        return layout;
    }
}
