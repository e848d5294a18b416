using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.Text;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Settings for one delimited reader. Field and record delimiters are limited to one or two
/// characters when multi-character matching is used.
/// </summary>
public class DelimitedOptions
{
    public string FieldDelimiter { get; set; } = ",";
    /// <summary>
    /// Init-only, so the record delimiter cannot change once the options are built.
    /// </summary>
    public string RecordDelimiter { get; init; } = "\r\n";
    public char QuoteChar { get; set; } = '"';
    public string Encoding { get; set; } = "utf-8";
    public bool TreatEmptyStringAsNull { get; set; } = false;
    public string NullValueString { get; set; } = null;
    public bool TrimStrings { get; set; } = true;
    public long StartOffset { get; set; } = 0;
    public int AdditionalLength { get; set; } = 5;
    public bool AllowRecordDelimiterInsideField { get; set; }
}

internal class DelimitedLineReader : ProcessorBase, IEnumerable<DelimitedLine>
{
    public DelimitedLineReader(TextReader reader, DelimitedOptions options)
    {
        StreamReader = reader;
        Options = options;
        // The UTF-7 flag is set once here. It controls whether bytes above 127 are skipped and
        // whether smart quotes count as quote characters.
        IsUtf7 = Options.Encoding == STR_Utf7;
    }

    public DelimitedLineReader(TextReader reader, EdiReaderWriterOptions ediOptions)
    {
        Options = ediOptions.BuildDelimitedOptions();
        EdiOptions = ediOptions;
        IsUtf7 = Options.Encoding == STR_Utf7;
        StreamReader = reader;
    }

    /// <summary>
    /// This overload opens the file itself, so it owns the reader and closes it on dispose. The
    /// other constructors leave the caller's reader open. It sets IsUtf7 like the other constructors.
    /// </summary>
    public DelimitedLineReader(string filePath, EdiReaderWriterOptions options)
    {
        StreamReader = CPStreamReader.Create(
            CreateReadStream(filePath,null), System.Text.Encoding.GetEncoding(options.EncodingName));

        Options = options.BuildDelimitedOptions();
        EdiOptions = options;
        IsUtf7 = Options.Encoding == STR_Utf7;
        OwnsReader = true;
    }

    private readonly EdiReaderWriterOptions? EdiOptions;

    private const string STR_Utf7 = "utf-7";
    private readonly bool IsUtf7;
    private readonly DelimitedOptions Options;
    private readonly bool OwnsReader;
    private readonly TextReader StreamReader;
    private readonly Stack<DelimitedLine> _UnreadLines = new Stack<DelimitedLine>();
    private int CurrentIndex;
    /// <summary>
    /// Holds one character read ahead by PeekAhead. A value of -1 means nothing is held, and
    /// ReadCharFromFile returns the held character before reading the stream again.
    /// </summary>
    private int PeekedChar = -1;

    private bool IsEof { get; set; }

    public IEnumerator<DelimitedLine> GetEnumerator()
    {
        while (true)
        {
            var line = ReadDelimitedLine();
            if (line is null)
                yield break;

            yield return line;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && StreamReader != null && OwnsReader) StreamReader.Close();
        base.Dispose(disposing);
    }

    protected override void OnClose()
    {
        if (OwnsReader) StreamReader?.Close();
    }

    public void UnreadDelimitedLine(DelimitedLine line)
    {
        _UnreadLines.Push(line);
    }

    /// <summary>
    /// Reads the next line and pushes it back, so the next read returns the same line.
    /// </summary>
    public DelimitedLine Peek()
    {
        var line = ReadDelimitedLine();
        if (line is not null)
            UnreadDelimitedLine(line);

        return line;
    }

    internal List<string> ReadRecord()
    {
        // At end of input ReadDelimitedLine returns null, so this line throws instead of returning
        // an empty list.
        return ReadDelimitedLine().Values;
    }

    public IEnumerable<DelimitedLine> ReadUntil(params string[] segmentNames)
    {
        var lines = new List<DelimitedLine>();
        // Returns null, not an empty sequence, once end of file has been reached by an earlier
        // read.
        if (IsEof) return null;

        while (true)
        {
            var newLine = ReadDelimitedLine();
            if (newLine == null) break;

            lines.Add(newLine);
            // The terminating segment is included in the result. If no segment matches, all
            // remaining lines are returned.
            if (newLine.Values.Count > 0 && segmentNames.AreAnyEqual(newLine.FirstField)) break;
        }

        return lines.ToArray();
    }

    internal DelimitedLine ReadDelimitedLine()
    {
        // Lines pushed back are returned in last-in, first-out order before any new input is read.
        if (_UnreadLines.Count > 0) return _UnreadLines.Pop();

        var line = new DelimitedLine
        {
            Options = EdiOptions,
            PositionInStream = CurrentIndex++, 
            StartOffset = (StreamReader as FileStreamReader)?.Position ?? -1,
        };

        var builder = new StringBuilder(50);
        long quoteBegan = -1;
        var insideQuote = false;
        var fieldsProcessed = 0;
        var charsProcessedInRecord = 0;
        var fieldDelimiter = Options.FieldDelimiter;
        var recordDelimiter = Options.RecordDelimiter;
        var quoteChar = Options.QuoteChar;

        while (true)
        {
            var c = ReadCharFromFile(line.RecordText);
            
            if (c == -1)
            {
                // At end of input with fields already split off, the partial last field is flushed
                // and the record is returned without checking for quote termination.
                if (fieldsProcessed > 0)
                {
                    SetField(builder, line.Values);
                    return line;
                }

                if (builder.Length == 0)
                {
                    IsEof = true;
                    return line.Values.Count > 0 ? line : null;
                }
            }

            // Count this character as a character to be part of this record.
            charsProcessedInRecord++;
            
            // The check runs before the character is appended, so a field can grow one character
            // past the limit before the error is thrown.
            CheckRecordForLargestSupported(builder);

            // bypass binary characters
            if (IsBinary(c)) continue;

            if (c == -1)
            {
                if (charsProcessedInRecord > 0)
                {
                    // An open quote at end of input is an error. It is never silently closed.
                    if (insideQuote) ThrowUnterminatedQuoteError(quoteBegan);

                    SetField(builder, line.Values);

                    // don't return lines that do not contain any values at all.
                    // this check is here because this scenario specifically is how extra empty lines at the end
                    // of a file look like, there is no value in rerunning this entire loop again, so we exit it.
                    if (!IsEveryFieldNull(line.Values))
                    {
                        return line;
                    }

                    // Trailing empty lines at end of file yield null, ending enumeration.
                    return null;
                }

                IsEof = true;
                return null;
            }

            //test record terminator first, because it might be just a single character
            if (IsRecordTerminator(c, recordDelimiter, line.RecordText))
            {
                if (insideQuote)
                {
                    if (Options.AllowRecordDelimiterInsideField)
                    {
                        // The configured delimiter is appended rather than the character read, so
                        // a lone LF inside quotes when the delimiter is CRLF is stored as CRLF.
                        builder.Append(recordDelimiter);
                        continue;
                    }
                    ThrowUnterminatedQuoteError(quoteBegan);
                }

                // Add the final field on this line if there's anything to add
                // Trailing whitespace will most likely cause the TestRecordTerminator to pass, so don't add
                // the final field on the line if we are at the end of the file and compare with 32 (whitespace 13 is pure CR, 10 is pure LF)
                if (builder.Length != 0 || (StreamReader.Peek() != 32 && StreamReader.Peek() != 13))
                    SetField(builder, line.Values);

                //reset for the next read
                charsProcessedInRecord = 0;

                // ignore if every field is empty
                if (IsEveryFieldNull(line.Values))
                {
                    // Blank records are discarded and reading continues into the next line within
                    // the same call.
                    line.Values.Clear();
                    fieldsProcessed = 0;
                    continue;

                }

                return line;
            }

            var isQuote = IsQuoteChar(c, quoteChar);

            // Not currently in a quoted field, check to see if one is starting
            if (insideQuote == false)
            {
                if (IsFieldTerminator(c, fieldDelimiter, line.RecordText))
                {
                    SetField(builder, line.Values);
                }
                else if (isQuote && (builder.Length == 0 || string.IsNullOrWhiteSpace(builder.ToString())))
                {
                    insideQuote = true;
                    // The position recorded here is the character count within the record, and it
                    // is reported if the quote is never closed.
                    quoteBegan = charsProcessedInRecord;
                }
                else
                {
                    builder.Append((char)c);
                }
            }

            // Currently in a quoted field, but we found a new quote
            else if (isQuote)
            {
                // The lookahead character is stored in PeekedChar. If it is not a quote, the next
                // ReadCharFromFile call returns it.
                if (IsQuoteChar(PeekAhead(), quoteChar))
                {
                    // RFC 4180 double-quote escaping: "" = literal "
                    builder.Append((char)c);
                    // Consumes the second quote of the escaped pair.
                    ReadCharFromFile(line.RecordText);
                }
                else
                {
                    // Closing quote
                    insideQuote = false;
                    quoteBegan = -1;
                }
            }
            else
            {
                builder.Append((char)c);
            }
        }
    }

    private void SetField(StringBuilder builder, List<string> record)
    {
        var stringValue = builder.ToString();

        if (Options.TrimStrings)
            stringValue = stringValue.Trim();
        // Only under trimming does an empty or whitespace-only field become null. Without
        // trimming, empty strings are kept.
        if (Options.TrimStrings)
            stringValue = stringValue.Length == 0 ? null : stringValue;
        // The null marker is compared after trimming, so surrounding spaces do not stop a match.
        if (!string.IsNullOrEmpty(Options.NullValueString) && stringValue == Options.NullValueString)
            stringValue = null;

        record.Add(stringValue);
        builder.Clear();
    }

    private int ReadCharFromFile(StringBuilder recordText)
    {
        if (PeekedChar != -1)
        {
            var temp = PeekedChar;
            PeekedChar = -1;
            AddChar(recordText, temp);
            return temp;
        }
        var c = StreamReader.Read();
        AddChar(recordText, c);
        return c;
    }
   
    

    private void AddChar(StringBuilder recordText, int character)
    {
        // Appends char -1 at end of input as well, so RecordText may end with U+FFFF.
        recordText?.Append((char) character);
          
    }
    
    private int PeekAhead()
    {
        PeekedChar = StreamReader.Read();
        return PeekedChar;
    }

    private bool IsFieldTerminator(int charFromFile, string delimiter, StringBuilder recordText)
    {
        if (delimiter.Length == 1) return charFromFile == delimiter[0];
        return charFromFile == delimiter[0] && IsDelimiter(delimiter, recordText);
    }

    private bool IsRecordTerminator(int charFromFile, string delimiter, StringBuilder recordText)
    {
        if (string.IsNullOrEmpty(delimiter)) return false;

        // shortcut for single character recordTerminator
        if (delimiter.Length == 1) return charFromFile == delimiter[0]; 
        
        // additional safeguard against any partially formed files from Windows
        if (charFromFile == '\n' && delimiter == "\r\n") return true; 

        // Verify second part of record terminator if terminator is two characters
        // .Peek() here peeks at the second character of the delimiter to test if we are
        // at the end of a line. e.g. for "\r\n" delimiter it will check if we are at "\n" character.
        if (delimiter.Length == 2 && charFromFile == delimiter[0] && StreamReader.Peek() == delimiter[1])
        {
            // if we did have our delimiter at peek position we should read that character in order to move
            // to the next one.
            ReadCharFromFile(recordText);
            return true;
        }
        
        // Delimiters of three or more characters reach IsDelimiter, which throws.
        return charFromFile == delimiter[0] && IsDelimiter(delimiter, recordText);
    }

    private bool IsDelimiter(string delimiter, StringBuilder recordText)
    {
        switch (delimiter.Length)
        {
            case 1:
                return true;
            case 2:
                if (StreamReader.Peek() == delimiter[1])
                {
                    ReadCharFromFile(recordText);
                    return true;
                }

                return false;
            default:
                throw new TransferException(
                    string.Format(Localizable.Messages.DelimitersLargerThanTwoCharactersAreNotSupported.Text,
                        Name),
                    null);
        }
    }
    
    private void ThrowUnterminatedQuoteError(long quoteBegan)
    {
        string errorMsg = Localizable.Messages.UnterminatedTextQualifierStartedOnPositionP0.Text;
        throw new ReaderException(string.Format(errorMsg, quoteBegan));
    }

    private bool IsBinary(int c)
    {
        return IsUtf7 && c > 127;
    }

    private bool IsQuoteChar(int charFromFile, int quote)
    {
        if (quote == '\0') return false;

        if (charFromFile == quote) return true;

        // UTF 7 has different quotes "smart quotes" that we have to look out for
        if (IsUtf7 && quote == '"') 
            return charFromFile is 147 or 148;                                   // "smart quotes" are 147 and 148

        return false;
    }


    // Check if every element in the list is NULL.
    private bool IsEveryFieldNull(IEnumerable<string> record)
    {
        // Whitespace-only values count as non-empty here, so they keep a record alive unless
        // trimming has already turned them into null.
        return !record.Any(item => item?.Length > 0);
    }

    // Check if a record has crossed a safe limit of what we support. This is done for protection against extremely
    // large files that do not carry a record delimiter.
    private void CheckRecordForLargestSupported(StringBuilder record)
    {
        // Limits a single field buffer to one million characters, which guards against input that
        // has the wrong delimiter or encoding.
        if (record.Length <= 1000000) return;

        throw new ReaderException(
            string.Format(
                Localizable.Messages
            .RecordTooLarge_MaximumRecordCannotExceedP0_didYouSpecifyCorrectEncodingDelimitersAndTextQualifier.Text,
                1000000));
    }
}

[DebuggerDisplay("{RecordText?.ToString()?.Trim()}")]
public class DelimitedLine
{
    public EdiReaderWriterOptions Options;

    /// <summary>
    /// Indicates the position of this line in the entire data stream. This is an incrementing index that starts from 0.
    /// </summary>
    public int PositionInStream;

    public int PositionInTransaction;
    public readonly StringBuilder RecordText;
    public readonly List<string> Values = new();
    public long StartOffset;

    public DelimitedLine()
    {
        RecordText = new StringBuilder();
    }

    /// <summary>
    /// Throws when Values is empty, so callers check Count first.
    /// </summary>
    public virtual string FirstField => Values[0];

    public object GetValueSafe(int index, Type type)
    {
        // Out-of-range, null or unconvertible values fall back to the type's initial value instead
        // of throwing.
        if (index >= Values.Count || Values[index] == null) return type.GetInitValue();
        return ValueConverter.TryConvertIncomingData(Values[index], type, out var result) ? result : type.GetInitValue();
    }

    public virtual string GetValueSafe(int index)
    {
        return index < Values.Count ? Values[index] : null;
    }
}
