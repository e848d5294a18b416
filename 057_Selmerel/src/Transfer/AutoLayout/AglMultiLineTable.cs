/*
 * A table whose records each span several lines, used only when the region contains blank lines
 * and yields more than two records. The first record is treated as the header and every later
 * record as data. A character map is built from the data lines, and the data lines and header
 * tokens are both tokenized against that map. A header column is flagged as a multiline field when
 * text appears under it on any continuation line of a data record. The constructor order matters
 * because DataLines and HeaderLines are computed from _multilineRecords, so the records must be
 * detected before either is read.
 */
using Selmerel.Core;
using System.Collections;

namespace Selmerel.Transfer.AutoLayout;

internal class AglMultiLineTable : AglTable
{
	private readonly BitArray _characterMap;

	private AglMultilineRecords _multilineRecords;

	protected override IEnumerable<ReportLineInfo> DataLines => GetDataLines();

	private IEnumerable<ReportLineInfo> HeaderLines => GetHeaderLines();

	public AglMultiLineTable(IEnumerable<ReportLineInfo> lines) : base(lines)
	{
		DetectMultilineRecords();

		// The map is kept both in the field, which tokenizing reads, and in a local that is passed
		// to the header adjustment at the end.
		BitArray characterMap = _characterMap = AglTable.GetCharacterMap(delegate(ReportLineInfo row)
		{
			BitArray nonBlankCharactersWithSpacesIntact = row.NonBlankCharactersWithSpacesIntact;
			return nonBlankCharactersWithSpacesIntact;
		}, DataLines);

		SetHeaderLines();

		DataLines.ForEach(delegate(ReportLineInfo item)
		{
			item.Tokens = ReportLineInfo.Tokenize(item.Chars, _characterMap).ToList();
		});

		ProcessMultiLineRecords();
		AdjustHeaderIfDataDoesntMatchHeaders(characterMap, Lines.Where((ReportLineInfo item) => item.IsTableHeaders));
		void SetHeaderLines()
		{
			HeaderLines.ForEach(delegate(ReportLineInfo item)
			{
				item.LineType = AglLineType.TableHeader;
			});
		}
	}

	private IEnumerable<ReportLineInfo> GetDataLines()
	{
		// This is empty whenever record detection left _multilineRecords null, which happens with
		// no blank lines or with two or fewer records.
		if (_multilineRecords?.Records == null || !_multilineRecords.Records.Any())
		{
			return Array.Empty<ReportLineInfo>();
		}

		// The first record is skipped because it supplies the header lines.
		return _multilineRecords.Records.Skip(1).SelectMany((AglMultiLineRecord item) => item.Lines);
	}

	private IEnumerable<ReportLineInfo> GetHeaderLines()
	{
		if (_multilineRecords?.Records == null || !_multilineRecords.Records.Any())
		{
			return Array.Empty<ReportLineInfo>();
		}

		return _multilineRecords.Records.First().Lines;
	}

	private void DetectMultilineRecords()
	{
		if (BlankLineCount == 0)
		{
			return;
		}

		AglMultiLineRecord[] multiLineRecords = GetMultiLineRecords(Lines, Options).ToArray();
		// Two or fewer records leave _multilineRecords null; the steps that read Records check for
		// that.
		if (multiLineRecords.Length <= 2)
		{
			return;
		}

		_multilineRecords = new AglMultilineRecords(multiLineRecords, MaxLineLength);
	}

	protected override IEnumerable<DataType> BuildDataTypeList()
	{
		if (_multilineRecords?.Records == null)
		{
			return Array.Empty<DataType>();
		}

		// Records is only set when there are more than two records, so the second record exists
		// here; its first line is retokenized with the data character map to sample column types.
		ReportLineInfo item = _multilineRecords.Records.Skip(1).First().Lines.First();
		item.Tokens = ReportLineInfo.Tokenize(_characterMap).ToList();
		return BuildDataTypeList(item);
	}

	private void ProcessMultiLineRecords()
	{
        
		// The header tokens come from the character map alone, so they describe the column spans
		// used by the data lines.
		HeaderTokens = ReportLineInfo.Tokenize(_characterMap).ToList();

        int[] nonNullValueCounts = new int[HeaderTokens.Count];

        foreach (AglMultiLineRecord record in _multilineRecords?.Records?.Skip(1) ?? Enumerable.Empty<AglMultiLineRecord>())
        {
            // The first line of each record is skipped, so only continuation lines are counted.
            foreach (ReportLineInfo item in record.Lines.Skip(1))
            {
				IncrementNotNullValueCounts(item.NonBlankCharacters, nonNullValueCounts);
			}
        }

		for (int i = 0;i< HeaderTokens.Count;i++) {
			TokenInfo info= HeaderTokens[i];
			if (nonNullValueCounts[i] > 0) {
				info.IsMultilineField = true;
			}
        }

		void IncrementNotNullValueCounts(BitArray map, IList<int> values)
		{
			for (int i = 0; i < HeaderTokens.Count; i++)
			{
				TokenInfo item = HeaderTokens[i];

				// A non-zero count over the token's data span means this line has text under that
				// column. For example, with columns at 0–9 and 20–29, a continuation line with
				// text only at position 22 raises the second counter alone, so only the second
				// token becomes a multiline field.
				if (map.GetSetBitCount(item.DataStart, item.DataLength) != 0)
				{
					values[i]++;
				}
			}
		}
	}
}
