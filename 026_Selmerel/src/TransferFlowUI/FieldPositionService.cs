using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core.CommonAIModels;
using Selmerel.DataContracts;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

namespace Selmerel.TransferFlowUI
{
    public class FieldPositionService
    {
        private readonly IAutoLayoutTokenFinder _tokenFinder;

        public FieldPositionService()
        {
            // The finder is created here and is not injected, so every instance searches with the
            // same strategy.
            _tokenFinder = new AutoLayoutTokenFinderWithoutPositions();
        }

        /// <summary>
        /// Finds the position of a field value in text containing ReportLine objects.
        /// Returns the position information if found, otherwise returns a Fail with error details.
        /// When preceding string is provided, uses B1-B2 search strategies.
        /// </summary>
        /// <param name="name">The name of the field to find.</param>
        /// <param name="value">The value of the field to find.</param>
        /// <param name="precedingString">The preceding string to find the field value within. If empty, searches whole text.</param>
        /// <param name="lines">The ReportLine objects containing the text to search within.</param>
        /// <returns>RmAgentServiceResponse with TokenPosition data if found, or Fail with error details.</returns>
        public RmAgentServiceResponse FindFieldPositionInText(string name, string value, string precedingString, ReportLine[] lines)
        {
            // Validate input parameters
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
            {
                return RmAgentServiceResponse.Error("MISSING_PARAMETERS", 
                                          "Field name and value are required, Provide both field name and value", null);
            }

            // Check if preceding string is provided
            var hasPrecedingString = !string.IsNullOrWhiteSpace(precedingString);

            // Search through all lines for the field value
            for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
            {
                // Lines are scanned top to bottom, and the first line that yields a match returns
                // immediately. Later occurrences are never considered.
                if (!hasPrecedingString)
                {
                    // No preceding string - just search for the value
                    var valueTokenInfo = TryFindTokenPosition(name, value, lines, lineIndex);
                    if (valueTokenInfo != null)
                    {
                        return CreateTokenPosition(lineIndex, valueTokenInfo);
                    }
                }
                else
                {
                    // Preceding string provided - use B1-B2 search strategies
                    var precedingTokenInfo = TryFindTokenPosition(name, precedingString, lines, lineIndex);
                    // The label anchors both strategies. A line without it is skipped here, even
                    // if the value appears on it.
                    if (precedingTokenInfo != null)
                    {
                        // Mark  B1. Same line after preceding string
                        var valueTokenInfo = TryFindTokenPosition(name, value, lines, lineIndex);
                        // On the label's own line the value must start strictly right of the
                        // label's start column. Otherwise the label text itself, or a value
                        // printed before it, would be taken as the inline value.
                        if (valueTokenInfo != null && valueTokenInfo.Position.ColumnIndex > precedingTokenInfo.Position.ColumnIndex)
                        {
                            valueTokenInfo = TryExtendValueOverWhitespaceGap(valueTokenInfo, precedingTokenInfo, lines[lineIndex].Text);
                            return CreateTokenPosition(lineIndex, valueTokenInfo, FieldPositionType.InlineValue);
                        }

                        // Mark  B2. Next line below preceding string
                        var nextLineIndex = lineIndex + 1;
                        // B2 is skipped on the last line, because there is no line below it to
                        // search.
                        if (nextLineIndex < lines.Length)
                        {
                            valueTokenInfo = TryFindTokenPosition(name, value, lines, nextLineIndex);
                            // On the line below, a value starting in the same column as the label
                            // counts, because header-over-value layouts usually align both at one
                            // start column.
                            if (valueTokenInfo != null && valueTokenInfo.Position.ColumnIndex >= precedingTokenInfo.Position.ColumnIndex)
                            {
                                valueTokenInfo = TryExtendValueOverLeadingWhitespace(valueTokenInfo, precedingTokenInfo, lines[nextLineIndex].Text);
                                return CreateTokenPosition(nextLineIndex, valueTokenInfo, FieldPositionType.FirstLineBelowHeader);
                            }
                        }
                    }
                }
            }
            
            // If preceding string was provided and B1-B2 failed, try fallback to search without preceding string
            if (!string.IsNullOrWhiteSpace(precedingString))
            {
                // Recursing with an empty preceding string runs the plain value search, so this
                // call never reaches this fallback again. The first line containing the value
                // anywhere wins, and its position type stays None.
                var fallbackResult = FindFieldPositionInText(name, value, string.Empty, lines);
                if (fallbackResult.IsSuccess)
                {
                    return fallbackResult;
                }
            }
            
            // Return failure with helpful error message
            return RmAgentServiceResponse.Error("FIELD_NOT_FOUND", 
                                      $"Field '{name}' with value '{value}' not found in the region text, Check if the field value exists in the region text", 
                                      new { RegionText = lines.Select(line => line.Text) });
        }
        
        /// <summary>
        /// Extends a value match backwards over the whitespace gap that separates it from the end of the preceding string.
        /// </summary>
        private AutoLayoutTokenInfo TryExtendValueOverWhitespaceGap(AutoLayoutTokenInfo valueTokenInfo, AutoLayoutTokenInfo precedingTokenInfo, string lineText)
        {
            var precedingEnd = precedingTokenInfo.Position.ColumnIndex + precedingTokenInfo.Length;
            var valueStart = valueTokenInfo.Position.ColumnIndex;

            // If the value touches or overlaps the end of the label, there is no gap to absorb.
            if (valueStart <= precedingEnd)
            {
                return valueTokenInfo;
            }

            // Example: a label at column 2 with length 6 ends at column 8, and a value at column
            // 11 gives a gap of 3. The result starts at 8 with its length increased by 3, so the
            // slot also covers values that are printed further left.
            var gap = lineText.Substring(precedingEnd, valueStart - precedingEnd);
            // A gap containing any non-whitespace character means other text sits between the
            // label and the value, so the exact match is kept unchanged.
            if (!gap.All(char.IsWhiteSpace))
            {
                return valueTokenInfo;
            }

            return new AutoLayoutTokenInfo(
                new AutoLayoutTokenPosition(valueTokenInfo.Position.LineIndex, precedingEnd),
                valueTokenInfo.LineCount,
                valueTokenInfo.Length + gap.Length);
        }
        
        /// <summary>
        /// Extends a value match backwards to the start column of the preceding string when only whitespace lies between them.
        /// </summary>
        /// <param name="valueTokenInfo">The exact token info for the submitted value.</param>
        /// <param name="precedingTokenInfo">The matched preceding string token info that marks the target line.</param>
        /// <param name="lineText">The full text of the target line.</param>
        /// <returns>The token info, extended to the preceding string's start column when only whitespace lies between.</returns>
        private AutoLayoutTokenInfo TryExtendValueOverLeadingWhitespace(AutoLayoutTokenInfo valueTokenInfo, AutoLayoutTokenInfo precedingTokenInfo, string lineText)
        {
            var valueStart = valueTokenInfo.Position.ColumnIndex;
            var precedingStart = precedingTokenInfo.Position.ColumnIndex;

            // If the value already starts in the label's column, nothing needs to be extended.
            if (valueStart == precedingStart)
            {
                return valueTokenInfo;
            }

            // Example: a label starting at column 4 and a value at column 7 with only spaces
            // between. The result starts at 4 and is 3 characters longer, so the slot lines up
            // with the header's start.
            var gap = lineText.Substring(precedingStart, valueStart - precedingStart);
            // If non-space text lies between the header column and the value, the exact match is
            // kept unchanged.
            if (!gap.All(char.IsWhiteSpace))
            {
                return valueTokenInfo;
            }

            return new AutoLayoutTokenInfo(
                new AutoLayoutTokenPosition(valueTokenInfo.Position.LineIndex, precedingStart),
                valueTokenInfo.LineCount,
                valueTokenInfo.Length + gap.Length);
        }
        
        /// <summary>
        /// Creates a successful token position response with the found position.
        /// </summary>
        private static RmAgentServiceResponse CreateTokenPosition(int lineIndex, AutoLayoutTokenInfo valueTokenInfo, FieldPositionType positionType = FieldPositionType.None)
        {
            // In the single-text search, StartLine is an index into the supplied lines array.
            var tokenPosition = new TokenPosition
            {
                StartLine = lineIndex,
                StartColumn = valueTokenInfo.Position.ColumnIndex,
                Length = valueTokenInfo.Length,
                LineCount = valueTokenInfo.LineCount,
                FieldPositionType = positionType
            };

            return RmAgentServiceResponse.Success("Field position found successfully", tokenPosition);
        }

        /// <summary>
        /// Attempts to find the token position of a field value on the given line.
        /// </summary>
        /// <param name="fieldName">Field name</param>
        /// <param name="fieldValue">Field value to search for (exact or partial)</param>
        /// <param name="documentLines">Array of document lines</param>
        /// <param name="lineIndex">Line index to search in</param>
        /// <returns>Token position info or null if no match found</returns>
        private AutoLayoutTokenInfo TryFindTokenPosition(string fieldName, string fieldValue, ReportLine[] documentLines, int lineIndex)
        {
            // Use the finder to get position
            var tokenPositionInfo = _tokenFinder.FindField(new AutoLayoutFieldModel()
            {
                Name = fieldName,
                Value = fieldValue
            }, documentLines, lineIndex);

            // Check if position is valid
            if (tokenPositionInfo.Position.LineIndex == -1 || tokenPositionInfo.Position.ColumnIndex == -1)
            {
                // -1 in either coordinate is the finder's "not found" marker. Callers test for
                // null instead.
                return null;
            }

            return tokenPositionInfo;
        }

        /// <summary>
        /// Finds field positions across multiple records within a CollectionRegion and determines
        /// the most likely consistent position.
        /// </summary>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="fieldValue">Primary value to search for.</param>
        /// <param name="fieldValues">List of values found in the field. This would help to search whole data in collection region</param>
        /// <param name="region">Must be of type CollectionRegion from the metadata passed.</param>
        /// <param name="report">Layout document being analyzed.</param>
        /// <param name="viewer">Viewer providing access to document text.</param>
        /// <returns>
        /// <see cref="RmAgentServiceResponse"/> with <see cref="TokenPosition"/> data if found, otherwise a Error with details.
        /// </returns>
        /// <remarks>
        /// Process: analyze all records, build frequency maps, compute consensus.
        /// </remarks>
        public RmAgentServiceResponse FindFieldPositionInCollectionRegion(string fieldName, string fieldValue, string[] fieldValues, ReportLayout region, UdDocument report, ReportLayoutViewerWPF viewer)
        {
            // Collection instances are specific to a collection region
            var collectionInstances = report.GetLayoutRanges(region, viewer.ReportViewer.Lines, true);

            // Validate that collection instances exist for this collection region
            if (collectionInstances == null || !collectionInstances.Any())
            {
                // Without any record ranges there is nothing to take a consensus over.
                return RmAgentServiceResponse.Error("NO_TABULAR_LINES_FOUND", 
                    "No tabular lines found for the region, Check if the pattern specifed for the tabular is correct and ensure it captures all the tabular rows.", null);
            }

            // Build search values list with fallback support
            var searchValues = BuildSearchValueList(fieldValues, fieldValue);
            if (!searchValues.Any())
            {
                return RmAgentServiceResponse.Error("NO_SEARCH_VALUES", 
                    "No search values provided for field positioning, Provide at least one search value for the field", null);
            }

            // Continue with field position analysis since we have collection instances
            var fieldPositionsByRecord = new Dictionary<string, List<AutoLayoutTokenInfo>>[collectionInstances.Count];

            // Initialize dictionaries for each record - populated at same index in the loop below
            for (int i = 0; i < fieldPositionsByRecord.Length; i++)
            {
                fieldPositionsByRecord[i] = new Dictionary<string, List<AutoLayoutTokenInfo>>();
            }

            // Collect field positions from all records ensuring correct index mapping
            CollectFieldPositionsFromAllRecords(collectionInstances, searchValues, fieldName, fieldPositionsByRecord, viewer);

            // Build a dictionary capturing the frequency of occurrence of each column index for the field across all records
            var columnFrequencyMap = new Dictionary<string, Dictionary<int, int>>();

            // Build maps to find most frequent line positions for each field and positioning index mapping for each record
            var lineFrequencyMap = new Dictionary<int, Dictionary<int, List<string>>>();
            var fieldLineMappingByRecord = new Dictionary<int, Dictionary<string, int>>();

            // Column counts are summed over all records. A column seen once in each of five
            // records outweighs a column seen twice in one record.
            BuildColumnFrequencyMap(fieldPositionsByRecord, columnFrequencyMap);
            // This also fills fieldLineMappingByRecord, which is read by the next step.
            BuildLineFrequencyMap(fieldPositionsByRecord, lineFrequencyMap, fieldLineMappingByRecord);

            // Determine the most likely position for the target field
            var result = DetermineMostLikelyFieldPosition(fieldName, fieldPositionsByRecord, columnFrequencyMap, fieldLineMappingByRecord, collectionInstances);

            // If found the most probable position, calculate position and length and return success
            if (result != null)
            {
                // The length is widened to the longest search value, so the layout slot fits every
                // record's value and not just the one token that was matched. Null entries count
                // as length 0.
                result.Length = searchValues.Max(w => w?.Length ?? 0);
                
                return RmAgentServiceResponse.Success($"Field position found in tabular region '{region.Name}'", result);
            }

            return RmAgentServiceResponse.Error("FIELD_POSITION_NOT_FOUND", 
                $"Field '{fieldName}' position not found in tabular region '{region.Name}', Check if the field values exist in the region text or adjust the region pattern", null);
        }

        /// <summary>
        /// Builds a list of search values from fieldValues array with fallback to primary fieldValue.
        /// </summary>
        /// <param name="fieldValues">Optional array of values found in the field.</param>
        /// <param name="fieldValue">Primary value to search for as fallback.</param>
        /// <returns>List of search values to use for field positioning.</returns>
        private List<string> BuildSearchValueList(string[] fieldValues, string fieldValue)
        {
            var searchValues = new List<string>();

            // If every supplied value is blank, the list ends up empty and the caller reports
            // NO_SEARCH_VALUES. The primary value is used only when the array itself is null or
            // empty.
            if (fieldValues != null && fieldValues.Length > 0)
            {
                // Use provided array, but filter out any null or empty values
                searchValues.AddRange(fieldValues.Where(value => !string.IsNullOrWhiteSpace(value)));
            }
            else
            {
                // Fallback to primary field value when array is null or empty
                searchValues.Add(fieldValue);
            }

            return searchValues;
        }

        /// <summary>
        /// Collects field positions from all collection instances within a collection region by searching
        /// each record's text content for the specified field attributes.
        /// </summary>
        /// <param name="collectionInstances">List of collection instances to search within.</param>
        /// <param name="searchValues">List of values to search for in each record.</param>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="fieldPositionsByRecord">Array to populate with field positions for each record.</param>
        /// <param name="viewer">Document viewer providing access to text lines.</param>
        private void CollectFieldPositionsFromAllRecords(List<LayoutRange> collectionInstances, List<string> searchValues,
            string fieldName, Dictionary<string, List<AutoLayoutTokenInfo>>[] fieldPositionsByRecord,
            ReportLayoutViewerWPF viewer)
        {
            // Iterate through each collection instance (record) in the collection region
            for (int recordIndex = 0; recordIndex < collectionInstances.Count; recordIndex++)
            {
                var currentInstanceRange = collectionInstances[recordIndex];
                
                // Get all report lines that fall within the current collection instance range
                ReportLine[] documentLines = viewer.Lines
                    .Where(line => line.LineIndex >= currentInstanceRange.Start.Line && 
                                  line.LineIndex <= currentInstanceRange.End.Line)
                    .ToArray();

                // Get the field positions dictionary for this specific record
                var recordFieldPositions = fieldPositionsByRecord[recordIndex];

                // Search each line in the record for the field
                for (int lineIndex = 0; lineIndex < documentLines.Length; lineIndex++)
                {
                    // Try to find the field using any of the search values (primary + additional values)
                    foreach (var searchValue in searchValues)
                    {
                        // Every search value is tried on every line. A record can therefore hold
                        // several candidate positions, from different values or from repeated
                        // occurrences.
                        var fieldPositions = _tokenFinder.FindFields(new AutoLayoutFieldModel
                        {
                            Name = fieldName,
                            Value = searchValue
                        }, documentLines, lineIndex);

                        // If field is found in this line with this search value, record its position
                        if (fieldPositions.Any())
                        {
                            // Initialize the list for this field name if it doesn't exist
                            if (!recordFieldPositions.ContainsKey(fieldName))
                            {
                                recordFieldPositions[fieldName] = new List<AutoLayoutTokenInfo>();
                            }

                            // Add the found position to the record's field positions, avoiding duplicates
                            foreach (var position in fieldPositions)
                            {
                                // The finder signals "not found" with -1, so only real positions
                                // are kept.
                                if (position.Position.LineIndex != -1 && position.Position.ColumnIndex != -1)
                                {
                                    // Line indexes are rewritten relative to the record's own
                                    // lines, so that line 0 is the first line of every record.
                                    // That lets positions from different records be compared and
                                    // counted together.
                                    position.Position = new AutoLayoutTokenPosition(lineIndex, position.Position.ColumnIndex);

                                    // Only add if this exact position doesn't already exist
                                    if (!IsDuplicatePosition(recordFieldPositions[fieldName], position))
                                    {
                                        recordFieldPositions[fieldName].Add(position);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a position already exists in the list to avoid duplicates.
        /// </summary>
        /// <param name="existingPositions">List of existing positions to check against.</param>
        /// <param name="newPosition">New position to check for duplicates.</param>
        /// <returns>True if the position is a duplicate, false otherwise.</returns>
        private bool IsDuplicatePosition(List<AutoLayoutTokenInfo> existingPositions, AutoLayoutTokenInfo newPosition)
        {
            // Length is not compared, so two matches at the same start and line count are treated
            // as one. The first one found is the one kept.
            return existingPositions.Any(existing =>
                existing.LineCount == newPosition.LineCount &&
                existing.Position.LineIndex == newPosition.Position.LineIndex &&
                existing.Position.ColumnIndex == newPosition.Position.ColumnIndex);
        }
        
        /// <summary>
        /// Builds a frequency map showing how often each column index occurs for each field across all records.
        /// </summary>
        /// <param name="fieldPositionsByRecord">Array of field positions by record (stream index).</param>
        /// <param name="columnFrequencyMap">Column frequency map to populate with the frequency of every column index per field name.</param>
        private void BuildColumnFrequencyMap(Dictionary<string, List<AutoLayoutTokenInfo>>[] fieldPositionsByRecord, Dictionary<string, Dictionary<int, int>> columnFrequencyMap)
        {
            for (int i = 0; i < fieldPositionsByRecord.Length; i++)
            {
                var recordPositions = fieldPositionsByRecord[i];

                // Each occurrence is counted, so one record with repeated matches in the same
                // column adds to that column more than once.
                foreach (string key in recordPositions.Keys)
                {
                    if (recordPositions[key] != null)
                    {
                        foreach (var dict in recordPositions[key])
                        {
                            if (!columnFrequencyMap.ContainsKey(key))
                            {
                                columnFrequencyMap.Add(key, new Dictionary<int, int>());
                            }

                            var columnIndex = dict.Position.ColumnIndex;

                            if (!columnFrequencyMap[key].ContainsKey(columnIndex))
                            {
                                columnFrequencyMap[key].Add(columnIndex, 1);
                            }
                            else
                            {
                                columnFrequencyMap[key][columnIndex]++;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a map of which fields are found at each line index for every record / stream.
        /// </summary>
        /// <param name="fieldPositionsByRecord">Array of field positions by record.</param>
        /// <param name="lineFrequencyMap">Line frequency map to populate with the fields found at each line index per record.</param>
        /// <param name="fieldLineMappingByRecord">Field line mapping by record to populate with field name and its corresponding line index per stream.</param>
        private void BuildLineFrequencyMap(Dictionary<string, List<AutoLayoutTokenInfo>>[] fieldPositionsByRecord, Dictionary<int, Dictionary<int, List<string>>> lineFrequencyMap, Dictionary<int, Dictionary<string, int>> fieldLineMappingByRecord )
        {
            for (int i = 0; i < fieldPositionsByRecord.Length; i++)
            {
                var recordPositions = fieldPositionsByRecord[i];

                if (recordPositions != null)
                {
                    foreach (KeyValuePair<string, List<AutoLayoutTokenInfo>> entry in recordPositions)
                    {
                        string fieldName = entry.Key;
                        var positions = entry.Value;

                        if (positions != null)
                        {
                            foreach (var position in positions)
                            {
                                // A record is added to the map only when it has at least one
                                // position. Records with no match are absent rather than empty, so
                                // the MaxBy call downstream never sees an empty record.
                                if (!lineFrequencyMap.ContainsKey(i))
                                {
                                    lineFrequencyMap.Add(i, new Dictionary<int, List<string>>());
                                }

                                var lineIndex = position.Position.LineIndex;

                                if (!lineFrequencyMap[i].ContainsKey(lineIndex))
                                {
                                    lineFrequencyMap[i].Add(lineIndex, new List<string>());
                                }

                                lineFrequencyMap[i][lineIndex] ??= new List<string>();
                                // A name is listed once per line, so the busiest line is measured
                                // by distinct fields rather than by the number of matches.
                                if (!lineFrequencyMap[i][lineIndex].Contains(fieldName))
                                {
                                    lineFrequencyMap[i][lineIndex].Add(fieldName);
                                }
                            }
                        }
                    }
                }
            }

            // Calculate the most consistent position for each field across streams
            CalculateFieldLineMappingByRecord(lineFrequencyMap, fieldLineMappingByRecord);
        }
        
        /// <summary>
        /// Consolidates line indexes per field for each stream; selects the most consistent line for the record.
        /// </summary>
        /// <param name="lineFrequencyMap">Line frequency map built by <see cref="BuildLineFrequencyMap"/>.</param>
        /// <param name="fieldLineMappingByRecord">Output mapping of stream index → field name → consolidated line index.</param>
        /// <remarks>
        /// For each record, find the line with the maximum number of fields. A field found on several lines keeps
        /// the line closest to that line; if equally close, the line below it is preferred.
        /// </remarks>
        private void CalculateFieldLineMappingByRecord(Dictionary<int, Dictionary<int, List<string>>> lineFrequencyMap, Dictionary<int, Dictionary<string, int>> fieldLineMappingByRecord)
        {
            foreach (var record in lineFrequencyMap)
            {
                var recordIndex = record.Key; // Stream index

                // Find the line with the most fields per record / stream
                fieldLineMappingByRecord[recordIndex] = new Dictionary<string, int>();
                
                // This is the line index holding the most distinct field names in this record. On
                // a tie, MaxBy keeps the first such line in enumeration order.
                var maxFields = record.Value.MaxBy(kv => kv.Value.Count).Key;

                foreach (var fieldsOnLine in record.Value)
                {
                    var lineIndex = fieldsOnLine.Key;
                    var fieldsList = fieldsOnLine.Value;

                    foreach (var fieldName in fieldsList)
                    {
                        if (!fieldLineMappingByRecord[recordIndex].ContainsKey(fieldName))
                        {
                            // The first line seen for a field is the starting candidate. Later
                            // lines replace it only if they are closer to the busiest line.
                            fieldLineMappingByRecord[recordIndex].Add(fieldName, lineIndex);
                        }
                        else
                        {
                            var distanceCurrent = Math.Abs(fieldLineMappingByRecord[recordIndex][fieldName] - maxFields);
                            var distanceNew = Math.Abs(lineIndex - maxFields);

                            // Keep the one closer to the line with most fields; if a tie, prefer the line below it
                            if (distanceNew < distanceCurrent || (lineIndex > maxFields && distanceNew == distanceCurrent))
                            {
                                fieldLineMappingByRecord[recordIndex][fieldName] = lineIndex;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Determines the most likely field position based on frequency analysis.
        /// </summary>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="fieldPositionsByRecord">Array of field positions by record.</param>
        /// <param name="columnFrequencyMap">Column frequency map built by analyzing field positions across records.</param>
        /// <param name="fieldLineMappingByRecord">Field-line mapping by record that indicates the line of each field.</param>
        /// <param name="collectionInstances">List of collection instances.</param>
        /// <returns>TokenPosition for the most likely position, or null if not found.</returns>
        private TokenPosition DetermineMostLikelyFieldPosition(string fieldName, Dictionary<string, List<AutoLayoutTokenInfo>>[] fieldPositionsByRecord, Dictionary<string, Dictionary<int, int>> columnFrequencyMap, Dictionary<int, Dictionary<string, int>> fieldLineMappingByRecord, List<LayoutRange> collectionInstances)
        {
            // Return early if field not found
            if (!columnFrequencyMap.ContainsKey(fieldName))
            {
                return null;
            }

            // Find the line index mapped to this field
            var lineIndex = FindLineIndexForField(fieldName, fieldLineMappingByRecord);
            if (lineIndex == -1)
            {
                return null;
            }

            // Find the most frequently occurring column index for this field
            var columnIndex = FindMostFrequentColumnIndex(fieldName, columnFrequencyMap);
            if (columnIndex == -1)
            {
                return null;
            }

            // Return the full token info for the most frequently occurring position
            return FindTokenInfoAtPosition(fieldName, fieldPositionsByRecord, lineIndex, columnIndex);
        }
        
        /// <summary>
        /// Finds the line index mapped to the specified field in the first record / stream that contains it.
        /// </summary>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="fieldLineMappingByRecord">Field-to-line mapping for each record.</param>
        /// <returns>Line index mapped to the field, or -1 if not found.</returns>
        private int FindLineIndexForField(string fieldName, Dictionary<int, Dictionary<string, int>> fieldLineMappingByRecord)
        {
            // This takes the mapped line from the first record in enumeration order that holds the
            // field. Other records' lines are not weighed here.
            foreach (var record in fieldLineMappingByRecord)
            {
                if (record.Value.TryGetValue(fieldName, out int value))
                {
                    return value;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Finds the column index where the specified field occurs most frequently across records.
        /// </summary>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="columnFrequencyMap">Column frequency map built by analyzing field positions across records.</param>
        /// <returns>Column index where the field is most frequently found, or -1 if not found.</returns>
        private int FindMostFrequentColumnIndex(string fieldName, Dictionary<string, Dictionary<int, int>> columnFrequencyMap)
        {
            var maxFrequency = -1;
            var mostFrequentColumnIndex = -1;

            foreach (int columnIndex in columnFrequencyMap[fieldName].Keys)
            {
                int frequency = columnFrequencyMap[fieldName][columnIndex];
                // A strict greater-than means that when two columns share the top count, the one
                // enumerated first is kept.
                if (frequency > maxFrequency)
                {
                    mostFrequentColumnIndex = columnIndex;
                    maxFrequency = frequency;
                }
            }

            return mostFrequentColumnIndex;
        }
        
        /// <summary>
        /// Searches for the AutoLayoutTokenInfo at the specified line and column index for the given field across all field positions.
        /// </summary>
        /// <param name="fieldName">Name of the field to locate.</param>
        /// <param name="fieldPositionsByRecord">Array of field positions by record.</param>
        /// <param name="targetLineIndex">Line index to search for.</param>
        /// <param name="targetColumnIndex">Column index to search for.</param>
        /// <returns>TokenPosition matching the specified line and column if found; otherwise, <c>null</c>.</returns>
        private TokenPosition FindTokenInfoAtPosition(string fieldName, Dictionary<string, List<AutoLayoutTokenInfo>>[] fieldPositionsByRecord, int targetLineIndex, int targetColumnIndex)
        {
            foreach (var record in fieldPositionsByRecord)
            {
                if (record.TryGetValue(fieldName, out var tokenInfoList))
                {
                    foreach (var tokenInfo in tokenInfoList)
                    {
                        // Line and column are chosen independently, so some record must hold a
                        // token at exactly that combination. If none does, the field is reported
                        // as not found.
                        if (tokenInfo.Position.LineIndex == targetLineIndex && tokenInfo.Position.ColumnIndex == targetColumnIndex)
                        {
                            return new TokenPosition()
                            {
                                StartLine = targetLineIndex,
                                StartColumn = tokenInfo.Position.ColumnIndex,
                                Length = tokenInfo.Length,
                                LineCount = tokenInfo.LineCount,
                                FieldPositionType = FieldPositionType.None
                            };
                        }
                    }
                }
            }

            return null;
        }
    }
}
