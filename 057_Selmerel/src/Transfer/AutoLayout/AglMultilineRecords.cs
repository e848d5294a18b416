/*
 * Merges the non-blank character maps of a set of multi-line records. It builds one map per line
 * position within a record, one union over all lines and one union over the first lines only. It
 * also records the shortest and longest record in lines.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer.AutoLayout;

internal class AglMultilineRecords
{
	public readonly BitArray[] NonBlankCharacterMatrix;

	public readonly BitArray NonBlankCharacters;

	public readonly BitArray NonBlankCharactersFirstRow;

	public readonly AglMultiLineRecord[] Records;

	public int MaxLineCount { get; }

	public int MinLineCount { get; }

	public bool AllRecordsAreSameSize => MaxLineCount == MinLineCount;

	public AglMultilineRecords(IEnumerable<AglMultiLineRecord> records, int maxLineLength)
	{
		Records = records.ToArray();
		// Entries are indexed by a line's position inside its record. They stay null for any
		// position at which no record has a line with a map.
		NonBlankCharacterMatrix = new BitArray[maxLineLength];
		NonBlankCharacters = new BitArray(maxLineLength);
		NonBlankCharactersFirstRow = new BitArray(maxLineLength);

		foreach (AglMultiLineRecord record in Records)
		{
			for (var i = 0; i < record.Lines.Length; i++)
			{
				ReportLineInfo reportLine = record.Lines[i];

				if (reportLine.NonBlankCharacters != null)
				{
					// BitArray.Or changes the instance it is called on, so the first map is
					// copied. This keeps the line's own map unchanged. Or also requires arrays of
					// equal length, so every line map must be maxLineLength bits long.
					NonBlankCharacterMatrix[i] = NonBlankCharacterMatrix[i] == null
						? new BitArray(reportLine.NonBlankCharacters)
						: NonBlankCharacterMatrix[i].Or(reportLine.NonBlankCharacters);

					NonBlankCharacters = NonBlankCharacters.Or(reportLine.NonBlankCharacters);

					if (i == 0)
					{
						NonBlankCharactersFirstRow = NonBlankCharactersFirstRow.Or(reportLine.NonBlankCharacters);
					}
				}
			}
		}

		// Max and Min throw on an empty sequence, so at least one record is required.
		MaxLineCount = Records.Max(record => record.Lines.Length);
		MinLineCount = Records.Min(record => record.Lines.Length);
	}

	private IEnumerable<ReportLineInfo> GetHeaderLines()
	{
		var headerLines = Records.First().Lines;

		return headerLines;
	}
}
