using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IReportReader : IProcessor
    {
        /// <summary>
        /// Gets or sets the current position.
        /// </summary>
        int CurrentPosition { get; set; }

        /// <summary>
        /// Page of the report holding the current position.
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Peeks over the line after the specified number of lines from current position.
        /// </summary>
        /// <param name="lookAheadIndex">Specifies the number of lines to look ahead from the current position.</param>
        ReportLine PeekLine(int lookAheadIndex);

        /// <summary>
        /// Reads the next line.
        /// </summary>
        ReportLine ReadLine();

        /// <summary>
        /// Returns the value of a token for the specified start and end positions.
        /// </summary>
        /// <param name="line">Line of a report</param>
        /// <param name="start">Start position</param>
        /// <param name="end">End position</param>
        string GetValueStr(ReportLine line, int start, int end);
    }
}
