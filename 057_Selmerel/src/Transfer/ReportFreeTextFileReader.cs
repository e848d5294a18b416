/*
 * Turns raw text lines from a subclass into numbered ReportLine objects. One text line can yield
 * several report lines, so they are queued and handed out one per call, and a new line is read
 * only when the queue is empty. Tabs are expanded, and lines are padded to the report's
 * MaxLineLength when it is not zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class ReportFreeTextFileReader : ReportFileReader
    {
        private readonly Queue<ReportLine> LineQueue = new Queue<ReportLine>();

        protected ReportFreeTextFileReader
            (string filePath, UdDocument report, IFlowRuntimeContext context = null) : base(filePath, report, context) { }

        protected override ReportLine ReadLineFromFile()
        {
            if (LineQueue.Count > 0)
                return LineQueue.Dequeue();

            var lineRead = ReadLineTextFromFile();
                
            if (lineRead == null)
                return null;

            foreach (var line in ReadLineFromFile(lineRead))
                LineQueue.Enqueue(line);

            return LineQueue.Count > 0 ? LineQueue.Dequeue() : null;
        }

        private IEnumerable<ReportLine> ReadLineFromFile(string lineRead)
        {
            foreach (var line in ProcessLine(lineRead))
            {
                // LinesReturned numbers lines in the order they are handed out, page-break lines
                // included.
                line.LineIndex = LinesReturned++;

                if (Report != null && Report.MaxLineLength != 0)
                    line.Text = line.Text.PadRight(Report.MaxLineLength);

                ComputedMaxLength = Math.Max(ComputedMaxLength, line.Text.Length);

                yield return line;
            }
        }

        private IEnumerable<ReportLine> ProcessLine(string line)
        {
            if (line.Length == 0)
            {
                yield return new ReportLine { Text = string.Empty, IsBlank = true };
                yield break;
            }

            line = ReplaceTab(line);

            // Each leading form feed becomes its own page-break line. The text keeps its length
            // because a space is appended for each removed form feed, so "\f\fABC" gives two page
            // breaks and then "ABC  ".
            while (line.Length > 0 && line[0] == '\f')
            {
                yield return new ReportLine { Text = string.Empty, IsPageBreak = true };
                line = line.Substring(1) + " ";
            }

            yield return new ReportLine { Text = line };
        }

        private string ReplaceTab(string line)
        {
            var builder = new StringBuilder(line.Length);

            foreach (var c in line)
            {
                if (c != '\t')
                {
                    builder.Append(c);
                    continue;
                }

                // Tabs stop at multiples of TabSize: with TabSize 8, a tab after 5 characters adds
                // 3 spaces and a tab after 8 characters adds 8.
                var numSpaces = (TabSize - builder.Length % TabSize);

                if (numSpaces == 0)
                    numSpaces = TabSize;

                for (var i = 0; i < numSpaces; ++i)
                    builder.Append(' ');
            }

            return builder.ToString();
        }

        protected abstract string ReadLineTextFromFile();

        public override string GetValueStr(ReportLine line, int start, int end)
        {
            return GetValueStrFreeText(line, start, end);
        }
    }
}
