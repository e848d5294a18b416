/*
 * Reads EDIFACT set detail the way AscFileReader does, except that a row naming a loop takes its
 * segment ID from the line that follows it.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Edi
{
    class EdifactFileReader : AscFileReader
    {
        protected override IEnumerable<string[]> ReadSetDetailRecords(System.IO.StreamReader reader, int colCount)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var record = line.SplitCsv().ToArray();
                // A line without the loop identifier column opens no loop.
                if (record.Length > LoopIdentifier && !string.IsNullOrWhiteSpace(record[LoopIdentifier]))
                {
                    // This consumes the next line, so each loop row must be followed by one whose
                    // SegmentId column replaces its own. Unlike the base reader, no lines are
                    // skipped.
                    var tableFix = reader.ReadLine().SplitCsv().ToArray();
                    record[SegmentId] = tableFix[SegmentId];
                }
                yield return record;
            }
        }
    }
}
