/*
 * Finds where each record's field values sit in the filtered report lines, settles on one line and
 * column per field, and turns the busiest lines of the records into a line pattern for a table
 * region. GenerateLayout runs the steps in a fixed order: it creates the region, UpdatePositions
 * fills one position dictionary per record, the line and column tallies are built from those
 * positions, and SetTokenPositions reads all three to put at most one token per field into
 * TokenInfoList. The line holding the most fields in each record becomes a matched line, and the
 * lowest of these becomes the pattern start line. GeneratePattern then compares each filtered line
 * with the matched lines by token alignment and passes the positive and negative lines to the
 * report as the region pattern.
 */
using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;
using Selmerel.Transfer.AutoLayout;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.LayoutGenerators;

public class TableRegionLayoutGenerator : LayoutGeneratorBase
{
    /// <summary>
    /// One slot per region row, indexed like Records; each maps a field name to the distinct token
    /// positions found for it in that record.
    /// </summary>
    private readonly Dictionary<string, List<AutoLayoutTokenInfo>>[] _positionArr;
    private readonly List<ReportLine> _positiveLines = [];
    private readonly List<ReportLine> _negativeLines = [];
    private readonly List<ReportLine> _matchedLines = [];
    /// <summary>
    /// Field name to column index to the number of tokens, over all records, found at that column;
    /// for example {40: 3, 45: 1} when three tokens sit at column 40 and one at column 45.
    /// </summary>
    private readonly Dictionary<string, Dictionary<int, int>> _columnTally = new();

    // This tally record the records with the line to be placed in each field.
    // Each record can have multiple lines to be placed in each field.
    // Record: [Line: [Field]]
    private readonly Dictionary<int, Dictionary<int, List<string>>> _newLineTally = new();

    // This tally records the count of each field place in each line across all records.
    // The final line of each field will be the most common line to be placed in each field across the record.
    private readonly Dictionary<int, Dictionary<string, int>> _fieldLineTallyByRecord = new();

    public TableRegionLayoutGenerator(LayoutGeneratorProperties layoutGeneratorProperties) : base(layoutGeneratorProperties)
    {
        // The array length is fixed here from the row count of Region at construction time, and
        // UpdatePositions fills every slot before any tally reads it.
        _positionArr = new Dictionary<string, List<AutoLayoutTokenInfo>>[Region?.Rows?.Count ?? 0];
    }

    protected override void GenerateLayout()
    {
        // The region is created before the row check, so a table region is added even when there
        // are no rows to lay out.
        CreateRegion();

        if ((Region?.Rows?.Count ?? 0) == 0)
        {
            return;
        }

        // The tallies below read only _positionArr, so positions must be gathered first.
        UpdatePositions();
        InitializeLineTally();
        InitializeColumnTally();

        SetTokenPositions();

        // Fields whose chosen token has a line index of -1 do not count as matched; with none
        // left, no pattern is generated.
        var matchedFields = TokenInfoList.Where(tokenInfo => tokenInfo.Value.Position.LineIndex > -1).ToArray();

        if (!matchedFields.Any())
        {
            return;
        }

        // For each record, the line index that holds the most distinct field names; on equal
        // counts MaxBy keeps the first line in the dictionary's order.
        var linesMatches = _newLineTally.Select(positions => positions.Value.MaxBy(dict => dict.Value.Count).Key).ToArray();

        foreach (var lineIndex in linesMatches)
        {
            if (TryGetLineByIndex(lineIndex, out var line))
            {
                _matchedLines.Add(line);
            }
        }

        // The lowest busiest line across records becomes the line the pattern match starts from.
        LayoutFieldGenerator.PatternMatchLineIndex = linesMatches.Min();

        GeneratePattern();
    }

    private bool TryGetLineByIndex(int minLineIndex, out ReportLine matchedLine)
    {
        // Matches on the line's LineIndex in the report, not on its position in FilteredLines.
        matchedLine = FilteredLines.FirstOrDefault(line => line.LineIndex == minLineIndex);

        return matchedLine != null;
    }

    /// <summary>
    /// For each field, finds a reference line and the most common column on it, then adds the token
    /// found there under the field name.
    /// </summary>
    private void SetTokenPositions()
    {
        foreach (var fieldName in _columnTally.Keys)
        {
            // Both stay -1 when no record holds the field together with line tallies for itself
            // and for record 0.
            var commonBaseLine = -1;
            var lineHeight = -1;

            // Loop line tallies to find a matching line
            foreach (var (index, fieldLineTally) in _fieldLineTallyByRecord)
            {
                if (fieldLineTally.TryGetValue(fieldName, out var fieldLine) && _newLineTally.ContainsKey(index) && _newLineTally.ContainsKey(0))
                {
                    var baseLine = _newLineTally[index]
                        .MaxBy(dict => dict.Value.Count).Key;

                    // Find most common line for baseLine

                    var mostCommonBaseLine = _newLineTally[0].MaxBy(dict => dict.Value.Count).Key;

                    // Get distance to closest field of current record
                    commonBaseLine = mostCommonBaseLine + (fieldLine - baseLine);
                    // lineHeight is the field's actual line in the record found, and it filters
                    // the tokens below.
                    lineHeight = fieldLine;
                    break;
                }
            }

            // Columns of this field's tokens that lie on lineHeight in any record.
            var completeTokenIndex = -1;
            var columnCount = -1;
            var columns = new List<int>();

            foreach (var line in _positionArr)
            {
                if (line.TryGetValue(fieldName, out var fieldInfos))
                {
                    foreach (var fieldInfo in fieldInfos)
                    {
                        if (fieldInfo.Position.LineIndex == lineHeight)
                        {
                            columns.Add(fieldInfo.Position.ColumnIndex);
                        }
                    }
                }
            }

            // Keeps the candidate column with the highest tally; the strict comparison leaves the
            // first column seen on a tie, and the result stays -1 when no tallied column lies on
            // lineHeight.
            foreach (var columnIndex in _columnTally[fieldName].Keys)
            {
                if (columns.Contains(columnIndex))
                {
                    if (_columnTally[fieldName][columnIndex] > columnCount)
                    {
                        completeTokenIndex = columnIndex;
                    }

                    columnCount = Math.Max(columnCount, _columnTally[fieldName][columnIndex]);
                }
            }

            var field = completeTokenIndex;

            // Takes the first token, scanning records in order, that sits on the chosen line and
            // column.
            foreach (var line in _positionArr)
            {
                if (line.TryGetValue(fieldName, out var fieldInfos))
                {
                    foreach (var fieldInfo in fieldInfos)
                    {
                        if (fieldInfo.Position.LineIndex == lineHeight && fieldInfo.Position.ColumnIndex == field)
                        {
                            var updatedInfo = fieldInfo;
                            var pos = fieldInfo.Position;
                            pos.LineIndex = commonBaseLine;
                            updatedInfo.Position = pos;

                            // The token is keyed by field name, and the outer break below stops
                            // the search once the key exists, so each field gets at most one
                            // entry.
                            TokenInfoList.Add(fieldName, fieldInfo);

                            break;
                        }
                    }

                    if (TokenInfoList.ContainsKey(fieldName))
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts every token position of every field per column index, across all records, so that
    /// SetTokenPositions can pick the column a field most often falls in.
    /// </summary>
    private void InitializeColumnTally()
    {
        for (var recordIndex = 0; recordIndex < _positionArr.Length; recordIndex++)
        {
            var positions = _positionArr[recordIndex];

            foreach (var fieldName in positions.Keys)
            {
                if (positions[fieldName] != null)
                {
                    foreach (var fieldPosition in positions[fieldName])
                    {
                        if (!_columnTally.ContainsKey(fieldName))
                        {
                            _columnTally.Add(fieldName, new Dictionary<int, int>());
                        }

                        var position = fieldPosition.Position;

                        if (!_columnTally[fieldName].ContainsKey(position.ColumnIndex))
                        {
                            _columnTally[fieldName].Add(position.ColumnIndex, 1);
                        }
                        else
                        {
                            _columnTally[fieldName][position.ColumnIndex]++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds _newLineTally as record to line to distinct field names on that line, then picks one
    /// line per field in each record.
    /// </summary>
    private void InitializeLineTally()
    {
        for (int recordIndex = 0; recordIndex < _positionArr.Length; recordIndex++)
        {
            var positions = _positionArr[recordIndex];
            if (positions != null)
            {
                foreach (var (fieldName, fieldPositions) in positions)
                {
                    if (fieldPositions != null)
                    {
                        foreach (var fieldPosition in fieldPositions)
                        {
                            if (!_newLineTally.ContainsKey(recordIndex))
                            {
                                _newLineTally.Add(recordIndex, new Dictionary<int, List<string>>());
                            }

                            var position = fieldPosition.Position;

                            if (!_newLineTally[recordIndex].ContainsKey(position.LineIndex))
                            {
                                _newLineTally[recordIndex].Add(position.LineIndex, new List<string>());
                            }

                            _newLineTally[recordIndex][position.LineIndex] ??= [];

                            if (!_newLineTally[recordIndex][position.LineIndex].Contains(fieldName))
                            {
                                _newLineTally[recordIndex][position.LineIndex].Add(fieldName);
                            }
                        }
                    }
                }
            }
        }

        foreach (var (recordIndex, dictionaries) in _newLineTally)
        {
            _fieldLineTallyByRecord[recordIndex] = new Dictionary<string, int>();

            // This is the line index holding the most fields in the record, not a count.
            var commonLineCount = dictionaries.MaxBy(dict => dict.Value.Count).Key;

            foreach (var tally in dictionaries)
            {
                foreach (var field in tally.Value)
                {
                    if (!_fieldLineTallyByRecord[recordIndex].ContainsKey(field))
                    {
                        _fieldLineTallyByRecord[recordIndex].Add(field, tally.Key);
                    }
                    else
                    {
                        var referenceCount = Math.Abs(_fieldLineTallyByRecord[recordIndex][field] - commonLineCount);
                        var fieldCount = Math.Abs(tally.Key - commonLineCount);

                        if (referenceCount > fieldCount || (tally.Key > commonLineCount && referenceCount == fieldCount))
                        {
                            _fieldLineTallyByRecord[recordIndex][field] = tally.Key;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each record is searched from the first filtered line; tokens found per field are collected
    /// until the record is complete, or until a line gap follows at least one valid position.
    /// </summary>
    private void UpdatePositions()
    {
        for (var index = 0; index < _positionArr.Length; index++)
        {
            _positionArr[index] = new Dictionary<string, List<AutoLayoutTokenInfo>>();
        }

        var recordIndex = 0;

        // The slots are already reset, so later steps see empty dictionaries rather than null
        // ones.
        if (Region?.Rows == null)
        {
            return;
        }

        foreach (var record in Records)
        {
            var unsuccessfulAttempts = 0;
            var recordFound = false;

            for (var lineIndex = 0; lineIndex < FilteredLines.Length; lineIndex++)
            {
                var line = FilteredLines[lineIndex];
                var recordPositions = _positionArr[recordIndex];

                // Only record items whose name matches a layout field, ignoring case, are searched
                // for.
                foreach (var field in record.RowFieldItems.Where(field => Layout.Fields.ToArray()
                    .Any(layoutField => layoutField.Name.Equals(field.Name, StringComparison.OrdinalIgnoreCase))))
                {
                    recordFound = true;
                    unsuccessfulAttempts = 0;

                    if (!recordPositions.ContainsKey(field.Name))
                    {
                        recordPositions[field.Name] = [];
                    }

                    // Tokens already held with the same line count, line and column are skipped,
                    // so each position is stored once.
                    foreach (var tokenInfo in AutoLayoutTokenFinder.FindFields(field, FilteredLines, lineIndex))
                    {
                        if (!recordPositions[field.Name].Any(info =>
                        info.LineCount == tokenInfo.LineCount &&
                        info.Position.LineIndex == tokenInfo.Position.LineIndex &&
                        info.Position.ColumnIndex == tokenInfo.Position.ColumnIndex))
                        {
                            recordPositions[field.Name].Add(tokenInfo);
                        }
                    }
                }

                // Once every item of the record has tokens on real lines, this record's search
                // stops at this line.
                if (IsRecordFound(recordPositions, recordIndex))
                {
                    break;
                }

                // The counter grows only while recordFound is still false, and more than three
                // such lines in a row discard what was collected.
                if (!recordFound)
                {
                    unsuccessfulAttempts++;
                }

                if (unsuccessfulAttempts > 3)
                {
                    recordPositions.Clear();
                    unsuccessfulAttempts = 0;
                }

                // The last filtered line has no next line to compare for a gap.
                if (lineIndex + 1 >= FilteredLines.Length)
                {
                    continue;
                }

                var nextLine = FilteredLines[lineIndex + 1];

                // A jump of more than one in LineIndex between neighbouring filtered lines is a
                // gap; with a valid position already held the record ends here, otherwise the
                // partial positions are dropped and the search restarts after the gap.
                if (Math.Abs(line.LineIndex - nextLine.LineIndex) > 1 && recordPositions.Any(fieldPosition =>
                    fieldPosition.Value.Any(position => IsPositionValid(position.Position))))
                {
                    break;
                }

                if (Math.Abs(line.LineIndex - nextLine.LineIndex) > 1)
                {
                    recordPositions.Clear();
                    unsuccessfulAttempts = 0;
                }
            }

            recordIndex++;
        }
    }

    /// <summary>
    /// Complete means one entry for every RowFieldItem of the record, not just the items that match
    /// layout fields, and each entry holds at least one token whose line index is above -1.
    /// </summary>
    private bool IsRecordFound(Dictionary<string, List<AutoLayoutTokenInfo>> recordPositions, int recordIndex)
    {
        var recordPositionsComparer = recordPositions.Count == Records[recordIndex].RowFieldItems.Count;
        var recordPositionValuesComparer = recordPositions.All(fieldPositionList =>
        {
            var (_, list) = fieldPositionList;

            return list is { Count: > 0 } && list.All(fieldPosition => fieldPosition.Position.LineIndex > -1);
        });

        return recordPositionsComparer && recordPositionValuesComparer;
    }

    private bool LineContainsFieldValue(AutoLayoutFieldModel field, ReportLine line)
    {
        return field.Value.Any() && line.Text.Contains(field.Value[0], StringComparison.OrdinalIgnoreCase) && line.LineIndex >= LayoutFieldGenerator.PatternMatchLineIndex;
    }

    /// <summary>
    /// Without a parent, a data region is created if the report has none and the data layout
    /// becomes the parent; the table region for Data is then added under that parent.
    /// </summary>
    private void CreateRegion()
    {
        if (Parent == null)
        {
            if (Report.DataLayout == null)
            {
                var regionLayout = CreateRegion(RegionType.Data);
                Report.AddRegion(Parent ?? Report.ReportLayout, regionLayout, true, true);
            }

            Parent = Report.DataLayout;

        }

        Report.AddTableRegion(Parent, Data, false, true);
    }

    #region Pattern Layout

    /// <summary>
    /// Lines already used and every line above the first filtered line are negative from the start;
    /// each filtered line is then marked positive or negative against the matched lines.
    /// </summary>
    private void GeneratePattern()
    {
        if (!Records.Any() || !_matchedLines.Any() || FilteredLines is not { Length: > 0 })
        {
            return;
        }

        var minLine = FilteredLines.MinBy(line => line.LineIndex).LineIndex;

        _negativeLines.AddRange(UsedLines);
        _negativeLines.AddRange(Lines.Where(line => !_negativeLines.Contains(line) && line.LineIndex < minLine));

        // The temporary report is built only from the filtered lines, so only those lines are
        // classified.
        var report = new AglReport(FilteredLines, Report.MaxLineLength, Report.SampleFilePath.UncPath);

        foreach (var lineInfo in report.Rows)
        {
            // Matched rows are the report rows whose line index is one of the matched lines.
            MarkLinePositiveNegative(lineInfo, report.Rows
                .Where(row => _matchedLines.Any(matchedLine => matchedLine.LineIndex == row.ReportLine.LineIndex))
                .ToList());
        }


        // The single region pattern built from the positive and negative lines replaces the
        // pattern lines of the current layout's key properties before the change is applied.
        var keyProperties = Report.CurrentLayout.GetKeyProperties();
        keyProperties.SetPatternLines([Report.CreateRegionPattern(_positiveLines.ToArray(), _negativeLines.ToArray(), true)]);
        Report.ChangePattern(keyProperties, UdActionType.LinePatternPropertiesChanged, false);
    }

    /// <summary>
    /// A line is positive as soon as one matched row shares enough aligned tokens with it, and
    /// negative when none does.
    /// </summary>
    private void MarkLinePositiveNegative(ReportLineInfo lineInfo, List<ReportLineInfo> matchedRows)
    {
        foreach (var matchRow in matchedRows)
        {
            // A missing character map on either side returns at once, so the line is added to
            // neither list.
            if (matchRow.NonBlankCharacters == null || lineInfo.NonBlankCharacters == null)
            {
                return;
            }

            // Get information about the tokens in the match pattern line and test line
            var matchTokens = ReportLineInfo.Tokenize(matchRow.Chars, matchRow.NonBlankCharacters).ToArray();
            var lineTokens = ReportLineInfo.Tokenize(lineInfo.Chars, lineInfo.NonBlankCharacters).ToArray();

            // Counts aligned pairs rather than distinct tokens, so one token can count more than
            // once.
            var matchCount = matchTokens
                .SelectMany(matchToken => lineTokens, (matchToken, lineToken) => (matchToken, lineToken))
                .Where(a => CompareTokens(a.matchToken, a.lineToken))
                .Select(a => a.matchToken)
                .Count();

            // Example: 5 and 4 tokens give a threshold of 2, so 3 aligned pairs are needed. A
            // matched line compared with itself is positive unless it has no tokens.
            if (matchCount > GetThreshold(Math.Max(matchTokens.Length, lineTokens.Length)))
            {
                _positiveLines.Add(lineInfo.ReportLine);
                return;
            }
        }

        _negativeLines.Add(lineInfo.ReportLine);
    }

    /// <summary>
    /// Tokens align when they share a start or an end column and have the same data type.
    /// </summary>
    bool CompareTokens(TokenInfo matchTokenInfo, TokenInfo lineTokenInfo)
    {
        return (matchTokenInfo.Start == lineTokenInfo.Start || matchTokenInfo.End == lineTokenInfo.End) && matchTokenInfo.DataType == lineTokenInfo.DataType;
    }

    private int GetThreshold(int tokenCount)
    {
        // The cast truncates, so 5 tokens give 2 and 1 token gives 0.
        return (int)(tokenCount * 0.5);
    }

    #endregion
}
