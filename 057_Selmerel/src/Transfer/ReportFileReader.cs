/*
 * Base class for forward-only readers of report files; subclasses supply OpenFile, CloseFile and
 * ReadLineFromFile. Lines from the file pass through ReadFromFile, which counts pages and marks
 * lines that follow a page break. ReadLine serves lines buffered by PeekLine before reading new
 * ones and tracks CurrentPosition from each line's index. The reader must be opened, directly or
 * through OnInitialize, before PeekLine will read. Static helpers pick a reader subclass from file
 * type and content type, and build a padded, page-break-marked sample of the file for display.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Selmerel.DataProvider.ReportFile;
using FileType = Selmerel.Core.FileType;

namespace Selmerel.Transfer
{
    public abstract class ReportFileReader : ProcessorBase, IEnumerable<ReportLine>, IReportReader
    {
        private int _CurrentPosition;
        private const string QuoteString = "\"";
        private readonly UdDocument _Report;
        private bool IsOpen;
        private readonly List<ReportLine> _PeekedLines = new List<ReportLine>();
        /// <summary>
        /// Starts true, so the first line read is marked as following a page break.
        /// </summary>
        private bool prevLinePageBreak = true;
        /// <summary>
        /// Default tab width, replaced by the report's TabSize option when Report is assigned.
        /// </summary>
        public int TabSize = 8;

        public int LinesReturned;

        /// <summary>
        /// Current page number.
        /// </summary>
        public int PageNumber { get; protected set; } = 1;

        protected ReportFileReader(string filePath, UdDocument report,IFlowRuntimeContext context=null)
        {
            // A null or empty path is rejected before anything else is set up.
            if (string.IsNullOrEmpty(filePath))
                throw new TransferException(Localizable.Messages.ReportFileCannotBeNull.Text);

            Context = context;
            Report = report ?? throw new ArgumentNullException(nameof(report));
            // A path wrapped in double quotes has every quote removed, e.g. "a.txt" with its
            // quotes becomes a.txt.
            FilePath = filePath.StartsAndEndsWith(QuoteString) ? filePath.Replace(QuoteString, "") : filePath;
            // The dataflow document's host comes from the runtime context when one is given,
            // otherwise it is null.
            FileContext = new FlowDocumentContext(
                new DataflowDocument
                {
                    Host= context is null ? null : context.Host
                },
                Localizable.Strings.FlowDocument591, null,null);
        }

        /// <summary>
        /// Static, so one value is shared by every reader instance.
        /// </summary>
        public static string OriginalFilePath { get; set; }

        protected string FilePath { get; set; }
        protected FileContext FileContext { get; set; }

        protected UdDocument Report
        {
            get => _Report;

            init
            {
                _Report = value;
                if (Report == null)
                    return;
                TabSize = Report.Options.TabSize;
            }
        }

        /// <summary>
        /// Computed maximum line length in the file. Set by ReadLineFromFile method.
        /// </summary>
        public int ComputedMaxLength { get; protected set; }

        #region Overrides of ProcessorBase

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Open();
        }

        public void Open()
        {
            // A second call does nothing while the reader is already open.
            if (IsOpen) return;
            OpenFile();
            IsOpen = true;
        }

        /// <summary>
        /// Cuts from start (inclusive) to end (exclusive), or to the line's end when end is
        /// negative, then trims. Example: "  Total   123  " with start 2 and end 7 gives
        /// Substring(2, 5), i.e. "Total"; a start at or past the text length gives an empty string.
        /// </summary>
        public static string GetValueStrFreeText(ReportLine line, int start, int end)
        {
            // get end character offset
            string text = line.Text;
            if (string.IsNullOrEmpty(text) || start >= text.Length)
                return string.Empty;

            string s = end < 0 ? text.Substring(start) : text.Substring(start, Math.Min(text.Length - start, end - start));

            return s.Trim();
        }

        /// <summary>
        /// Joins values from start to end inclusive with single spaces, stopping at the last value;
        /// e.g. values A, B, C with start 1 and end 5 give "B C".
        /// </summary>
        public static string GetValueStrStructured(ReportLine line, int start, int end)
        {
            string s = string.Empty;

            for (int i = start; i <= end; i++)
            {
                if (i >= line.Values.Count)
                    break;

                if (s.Length > 0)
                    s += " ";

                s += line.Values[i];
            }

            return s;
        }

        public abstract string GetValueStr(ReportLine line, int start, int end);

        #endregion

        #region Abstract methods

        protected abstract void OpenFile();
        protected abstract void CloseFile();
        protected abstract ReportLine ReadLineFromFile();

        #endregion

        /// <summary>
        /// Reads from file. Uses line end markers in report options.
        /// </summary>
        private ReportLine ReadFromFile()
        {
            // A LocaleState for the report is held only while this one line is read.
            using var state = new LocaleState(Report);

            ReportLine line = ReadLineFromFile();
            if (line == null)
                return null;

            // PageNumber advances when the break line itself is read, including lines read ahead
            // by PeekLine, so it can run ahead of the line last returned by ReadLine.
            if (line.IsPageBreak)
                PageNumber++;

            // The flag comes from the line read before this one, so the line after a break is
            // marked, not the break line.
            line.FollowsPageBreak = prevLinePageBreak;

            prevLinePageBreak = line.IsPageBreak;
            return line;
        }

        protected override void OnClose()
        {
            try
            {
                // IsOpen is cleared first, so a failing CloseFile still leaves the reader marked
                // closed; the failure is reported rather than thrown.
                IsOpen = false;
                CloseFile();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected override void OnTerminate()
        {
            CloseFile();
        }

        protected override void Dispose(bool disposing)
        {
            // Close is called only while IsOpen is set.
            if (disposing && IsOpen)
                Close();
            base.Dispose(disposing);
        }

        #region Static methods

        /// <summary>
        /// Reads up to SampleLineCount lines from the report's StartLine onward, switching the
        /// thread culture when MaintainLocale and a culture are set; finally restores the culture
        /// that was replaced.
        /// </summary>
        private static ReportLine[] ReadLines(string filePath, UdDocument document, out int maxLength)
        {
            CultureInfo currentCulture = null;
            try
            {
                var sample = new List<ReportLine>(document.Options.SampleLineCount);

                using ReportFileReader reader = Create(filePath, document);
                if (document.Options.MaintainLocale && !string.IsNullOrEmpty(document.Options.Culture))
                {
                    currentCulture = Thread.CurrentThread.CurrentCulture;
                    CultureInfo culture = new CultureInfo(document.Options.Culture);
                    Thread.CurrentThread.CurrentCulture = culture;
                } 

                reader.Open();
                foreach (ReportLine line in reader)
                {
                    if (line.LineIndex < document.Options.StartLine)
                        continue;

                    // Indexes are rebased to StartLine, e.g. with StartLine 3 the line at index 5
                    // becomes 2.
                    line.LineIndex -= document.Options.StartLine;
                    sample.Add(line);

                    if (sample.Count >= document.Options.SampleLineCount)
                        break;
                }

                // ComputedMaxLength covers only the lines read so far, which may stop at the
                // sample limit.
                maxLength = reader.ComputedMaxLength;

                foreach (ReportLine line in sample)
                {
                    // Each line is trimmed and then padded to ComputedMaxLength, so sample lines
                    // share one width.
                    line.Text = line.Text.TrimEnd(); //remove trailing spaces
                    line.Text = line.Text.PadRight(reader.ComputedMaxLength);
                }

                // remove last page break
                if (sample.Count > 1 && sample[sample.Count - 1].FollowsPageBreak)
                    sample.RemoveAt(sample.Count - 1);

                return sample.ToArray();
            }
            finally
            {
                if (currentCulture != null)
                {
                    Thread.CurrentThread.CurrentCulture = currentCulture;
                }
            }
        }

        public static FileDisplayInfo ReadFile(string filePath, UdDocument document)
        {
            try
            {
                var info = new FileDisplayInfo();
                var builder = new StringBuilder(10000);

                info.Lines = ReadLines(filePath, document, out int maxLength);
                // Page-break lines are shown as a row of underscores as wide as maxLength.
                string breakStr = new string('_', maxLength);
                var prevBreak = true;

                foreach (ReportLine line in info.Lines)
                {
                    if (builder.Length > 0)
                        builder.Append("\r\n"); //Concatenating the lines.

                    // Recomputed over the sample itself, so the first sampled line is always
                    // marked as following a break.
                    line.FollowsPageBreak = prevBreak;
                    prevBreak = line.IsPageBreak;

                    // Carriage returns and line feeds inside a line become spaces, so each line is
                    // one row of the CRLF-joined text.
                    builder.Append(line.IsPageBreak ? breakStr : line.Text.Replace('\r', ' ').Replace('\n', ' '));
                }

                info.MaxLineLength = maxLength;
                info.FileDisplayText = builder.ToString();
                
                return info;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a TransferException with the original as inner
                // exception.
                throw new TransferException(ex.Message, ex);
            }
        }

        public static ReportFileReader Create(string filePath, UdDocument document,IFlowRuntimeContext context=null)
        {
            FileType fileType = filePath.GetFileType();

            // UDFs are just Excel 4.0 or Excel 5/95 so we are using the same ReportExcelReader
            // Binary xls
            const FileType xls = FileType.Xls;

            // Biff5 (xls)
            const FileType biff5 = FileType.BIFF5;

            // Biff8 (xls)
            const FileType biff8 = FileType.BIFF8;

            // Xlsx
            const FileType xlsx = FileType.Xlsx;

            // Arms are checked in order: Excel types and Prn are chosen by file type before
            // content type is consulted, so Delimited or Dbf content selects the delimited reader
            // only for other file types, and anything left uses the text reader.
            return fileType switch
            {
                // Navigating -> ReportEngine -> Readers -> ReportExcelReader
                xls or biff5 or biff8 or xlsx => new ReportExcelReader(filePath, document,context),
                FileType.Prn => new ReportTextFileReader(filePath, document,context),
                _ when document.Options.ContentType is UdContentType.Delimited or UdContentType.Dbf => new ReportDelimitedReader(filePath, document,context),
                _ => new ReportTextFileReader(filePath, document,context)
            };
        }

        #endregion

        #region Enumeration

        public IEnumerator<ReportLine> GetEnumerator()
        {
            while (true)
            {
                // ReadLine returns null at end of file and also after a cancellation or a reported
                // error, so enumeration ends in all three cases.
                ReportLine line = ReadLine();
                if (line == null)
                    break;

                yield return line;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public int CurrentPosition
        {
            get => _CurrentPosition;

            set
            {
                // The reader cannot rewind, so a smaller position is refused.
                if (value < _CurrentPosition)
                    throw new TransferException(Localizable.Messages.CannotMoveBackwardInAFile.Text);

                while (_CurrentPosition < value && ReadLine() != null)
                {
                }
            }
        }

        /// <summary>
        /// Reads a line from report file.
        /// </summary>
        /// <returns>A line from report file or null if there are no more input lines.</returns>
        public ReportLine ReadLine()
        {
            try
            {
                // read line
                ReportLine line;

                // Lines buffered by PeekLine are returned first, in the order they were read.
                if (_PeekedLines.Count > 0)
                {
                    line = _PeekedLines[0];
                    _PeekedLines.RemoveAt(0);
                    // The position becomes the index just after the returned line.
                    _CurrentPosition = line.LineIndex + 1;

                    return line;
                }

                line = ReadFromFile();
                if (line == null)
                    return null;

                _CurrentPosition = line.LineIndex + 1;
                return line;
            }

            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the line at given index.
        /// </summary>
        /// <param name="lookAheadIndex">Zero-based look-ahead index.</param>
        /// <returns>Requested line if exists, null otherwise.</returns>
        public ReportLine PeekLine(int lookAheadIndex)
        {
            // Buffers lines until lookAheadIndex + 1 are held; e.g. PeekLine(2) on an empty buffer
            // reads three lines and returns the third, and all three remain for ReadLine. Nothing
            // is read while the reader is not open.
            while (_PeekedLines.Count < lookAheadIndex + 1 && IsOpen)
            {
                ReportLine line = ReadFromFile();
                // At end of file null is returned, and lines already buffered stay available.
                if (line == null)
                    return null;

                _PeekedLines.Add(line);
            }

            return lookAheadIndex < _PeekedLines.Count ? _PeekedLines[lookAheadIndex] : null;
        }
    }
}
