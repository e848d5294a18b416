/*
 * Groups the report lines of one record with its start line, count, page number and the record
 * before it; RangeText rebuilds the span as text, one line each.
 */
using System.Text;

namespace Selmerel.Transfer
{
    public class UdRecordInfo
    {
        public int LineCount;

        public ReportLine[] Lines = new ReportLine[0];

        public int PageNumber;

        public RecordObject PreviousRecord;

        public int StartLine;

        public string RangeText
        {
            get
            {
                var builder = new StringBuilder();

                foreach (var line in Lines)
                    builder.AppendLine(line.Text);

                return builder.ToString();
            }
        }
    }
}
