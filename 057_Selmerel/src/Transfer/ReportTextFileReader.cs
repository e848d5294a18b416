/*
 * Reads a text report character by character and splits it into records on a delimiter of one or
 * two characters, with Auto taken as CRLF and a null option as LF. Files whose extension needs
 * conversion are first converted into a temporary text file, which is then read and deleted when
 * the reader closes. prevChar carries the last character across calls, so an LF right after a CR
 * is dropped even when the CR ended the previous record. With RemoveBlankLines, whitespace-only
 * records are skipped.
 */
using System.IO;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class ReportTextFileReader : ReportFreeTextFileReader
    {
        private readonly string RecordDelimiter;

        private readonly bool SkipBlankLines;

        private int prevChar;

        private StreamReader StreamReader;

        private string TempFilePath;

        public ReportTextFileReader
            (string filePath, UdDocument document, IFlowRuntimeContext fileContext = null) : base(filePath, document, fileContext)
        {
            RecordDelimiter = document.Options.RecordDelimiter == ReportOptions.Auto
                ? "\r\n"
                : document.Options.RecordDelimiter;
            RecordDelimiter ??= "\n";

            SkipBlankLines = document.Options.RemoveBlankLines;
        }

        protected override string ReadLineTextFromFile()
        {
            try
            {
                string lineRead;
                do
                {
                    lineRead = ReadDataLine();

                    if (lineRead == null)
                        return null;
                } while (string.IsNullOrWhiteSpace(lineRead) && SkipBlankLines);

                return lineRead;
            }
            catch (System.Exception e)
            {
                // Any failure, including a TransferException from IsDelimiter, is rethrown as a
                // TransferException with the same message.
                throw new TransferException(e.Message, e);
            }
        }

        private string ReadDataLine()
        {
            var at_eof = false;
            var builder = new StringBuilder();

            while (true)
            {
                var prevCharacter = prevChar;
                var charFromFile = prevChar = StreamReader.Read();

                if (charFromFile == -1)
                {
                    at_eof = true;
                    break;
                }

                if (prevCharacter == '\r' &&
                    charFromFile == '\n')
                {
                    continue;
                }

                // If we have reached this point then we need to check to see if the 
                // current character is the record terminator.   If it is the record
                // terminator then we are done, otherwise we simply continue on in 
                // our loop.                   
                if (IsRecordTerminator(charFromFile))
                    break;

                var buildChar = (char)charFromFile;
                builder.Append(buildChar);
            }

            // Returns null only at end of file with nothing collected. A last record without a
            // terminator is still returned, and an empty record between two terminators comes back
            // as an empty string.
            return at_eof && builder.Length == 0 ? null : builder.ToString();
        }

        protected override void OpenFile()
        {
            if (ReportFileConverterFactory.NeedsConversion(FilePath))
            {
                ConvertNonTextFiles();
                return;
            }

            StreamReader = string.IsNullOrWhiteSpace(Report.Options.Encoding)
                ? CPStreamReader.Create(CreateReadStream(FilePath, Context?.DocumentContext??FileContext), true)
                : CPStreamReader.Create(CreateReadStream(FilePath, Context?.DocumentContext??FileContext),
                    Encoding.GetEncoding(Report.Options.Encoding));
        }

        private void ConvertNonTextFiles()
        {
            TempFilePath = TempFileManager.GetTempFileName("ConvertedReport");

            try
            {
                var converter = ReportFileConverterFactory.Create(Report, FilePath);
                converter.Convert(FilePath, TempFilePath, TraceWriter, Context?.DocumentContext??FileContext);
                // If the converter wrote no file, StreamReader.Null makes the first read return
                // end of file, so the report yields no lines.
                StreamReader = File.Exists(TempFilePath)
                    ? CPStreamReader.Create(CreateReadStream(TempFilePath), true)
                    : StreamReader.Null;
            }
            catch (System.ArgumentException ex)
            {
                // An ArgumentException from the converter is reported as an invalid-format error
                // naming the file and its extension.
                var ext = FilePath.GetFileTypeStr();
                throw new TransferException(string.Format(Messages.ErrorLoadingFileP0InvalidFormatP1.Text, FilePath, ext),
                    ex);
            }
        }

        protected override void CloseFile()
        {
            StreamReader?.Close();
            if (!string.IsNullOrEmpty(TempFilePath))
                Selmerel.Core.FilePath.DeleteFile(TempFilePath);
        }

        protected override void OnTerminate()
        {
            CloseFile();
            base.OnTerminate();
        }

        private bool IsRecordTerminator(int charFromFile)
        {
            // A character matching the delimiter's first character ends the record when the rest
            // of the delimiter follows. CR or LF alone also end it when the delimiter is one
            // character or CRLF. So with Auto, CR, LF and CRLF all end records; with "|", line
            // breaks end records as well; with "||", CR and LF are not terminators.
            var terminator = charFromFile == RecordDelimiter[0] && IsDelimiter()
                             || charFromFile is '\n' or '\r' 
                             && (RecordDelimiter.Length == 1 || RecordDelimiter == "\r\n");

            return terminator;
        }

        /// <summary>
        /// For a two-character delimiter, the second character is only peeked and is consumed only
        /// when it matches, so a lone first character stays data. Longer delimiters throw once
        /// their first character is met.
        /// </summary>
        private bool IsDelimiter()
        {
            switch (RecordDelimiter.Length)
            {
                case 1:
                    return true;
                case 2:

                    if (StreamReader.Peek() == RecordDelimiter[1])
                    {
                        ReadCharFromFile();
                        return true;
                    }

                    return false;
                default:
                    throw new TransferException(
                        string.Format(Messages.DelimitersLargerThanTwoCharactersAreNotSupported.Text, Name));
            }
        }

        private void ReadCharFromFile()
        {
            StreamReader.Read();
        }
    }
}
