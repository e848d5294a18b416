/*
 * Describes one field of a report layout and finds where its value sits in the text of a report.
 * GetRange(reader, regionRange, offset) fixes the field's start position in one of two ways: from
 * its fixed StartLine and StartColumn, or by searching the lines for a preceding label, either as
 * plain text or as a regular expression. GetEndLine and GetEndColumn then extend that start
 * according to the vertical size type and the length type. ProcessReadString cleans the extracted
 * text by applying the configured trimming and removal options in a fixed order. Verify reports
 * configuration errors, including compile and type errors in calculated-field expressions. The
 * regular-expression search shares one static, lock-guarded cache of the last compiled pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// In the debugger, ReportLayoutFieldDebuggerView replaces the raw member list, and the display
    /// string summarises the name, type and fixed start.
    /// </summary>
    [DebuggerTypeProxy(typeof(ReportLayoutFieldDebuggerView))]
    [DebuggerDisplay("Name = {Name}, DataType = {DataType}, Start = ({StartLine},{StartColumn}), LineCount = {LineCount}")]
    [Serializable]
    public class ReportLayoutField : UdLayoutField, IMetaElementWithFormat
    {
        public ReportLayoutField()
        {
        }

        /// <summary>
        /// Together with regex, this forms a one-entry cache shared by all instances: the last
        /// pattern text and its compiled Regex. It starts as the empty pattern.
        /// </summary>
        private static string regexString = string.Empty;
        private static Regex regex = new(string.Empty, RegexOptions.Compiled);
        /// <summary>
        /// Guards regexString and regex together, so a pattern is never paired with another
        /// pattern's compiled Regex across threads.
        /// </summary>
        private static readonly object regexLock = new();
        /// <summary>
        /// IsDataTypeSupported checks membership in this array.
        /// </summary>
        public static readonly DataType[] SupportedDataTypes =
        [
            DataType.Date,
            DataType.Date,
            DataType.Real,
            DataType.Integer,
            DataType.Integer
        ];

        /// <summary>
        /// Selects how GetStart finds the start position. Specified uses StartLine/StartColumn, the
        /// two label types search for PrecedingString, and any other value yields
        /// TextPosition.Empty.
        /// </summary>
        public FieldPositionType PositionType { get; set; }

        /// <summary>
        /// Holds comma-separated label entries, split by BreakStringsAtDelimiter. Each entry may
        /// also hold '|'-separated alternatives, which are tried in order.
        /// </summary>
        public string PrecedingString { get; set; }

        public bool RegularExpressionMatch { get; set; }

        /// <summary>
        /// Applies only to plain string label searches. The regular-expression path always matches
        /// case-sensitively.
        /// </summary>
        public bool CaseSensitiveMatch { get; set; } = true;

        public string FieldLabel { get; set; }

        public FieldLabelPosition FieldLabelPosition { get; set; }

        public string GridColumnHeader { get; set; }

        public string[] GetPrecedingStringList()
        {
            return BreakStringsAtDelimiter(PrecedingString);
        }

        /// <summary>
        /// Used as given for Specified positions, and shifted by the header/footer offset in
        /// GetStartLineForSpecified.
        /// </summary>
        public int StartLine { get; set; }

        /// <summary>
        /// GetStartForSpecified adds the floating pattern offset to this value, so it is relative
        /// to the pattern, not to the raw line.
        /// </summary>
        public int StartColumn { get; set; }

        /// <summary>
        /// Chooses the rule GetEndLine uses to decide how many lines the field spans.
        /// </summary>
        public FieldVerticalSizeType VerticalSizeType { get; set; }

        /// <summary>
        /// Chooses the rule GetEndColumn uses to find where the field's text ends.
        /// </summary>
        public FieldLengthType LengthType { get; set; }

        /// <summary>
        /// Terminator text for FieldLengthType.TillSpecifiedString. It is comma-split, and the
        /// first entry found after the start column ends the field.
        /// </summary>
        public string FieldSucceedingString { get; set; }

        [XmlIgnore] internal DocumentItem DocumentItem { get; set; }

        public Alignment Alignment { get; set; }

        private FieldValueIfNullType _valueIfNull;
        /// <summary>
        /// Changing the mode rewrites DefaultValue. Switching to ApplySpecifiedDefault restores the
        /// remembered DefaultValueIfNull, and switching to any other mode clears DefaultValue to
        /// empty. The first time through, while nothing is remembered yet, DefaultValueIfNull is
        /// seeded from DefaultValue and DefaultValue is left alone.
        /// </summary>
        public FieldValueIfNullType ValueIfNull
        {
            get => _valueIfNull;
            set
            {
                if (DefaultValueIfNull == null)
                {
                    DefaultValueIfNull = DefaultValue;    
                }
                else if (value != ValueIfNull)
                {
                    DefaultValue = value == FieldValueIfNullType.ApplySpecifiedDefault ? DefaultValueIfNull : string.Empty;
                }
                
                _valueIfNull = value;
            }
        }

        private string _defaultValueIfNull = null;
        /// <summary>
        /// While ValueIfNull is ApplySpecifiedDefault, a changed value is copied straight into
        /// DefaultValue. As long as nothing has been stored yet, the stored value is taken from the
        /// current DefaultValue rather than from the assigned value.
        /// </summary>
        public string DefaultValueIfNull
        {
            get => _defaultValueIfNull;
            set
            {
                if (value != DefaultValueIfNull && ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault)
                {
                    DefaultValue = value;    
                }
                _defaultValueIfNull = _defaultValueIfNull == null ? DefaultValue : value;
            }
            
        }

        public bool RemoveTextQualifier { get; set; }

        public bool RemoveExtraSpacesInsideText { get; set; }
        
        /// <summary>
        /// The getter always returns true. Assigning false sets _removeFilledTextBox and clears the
        /// character list; assigning true clears that flag.
        /// </summary>
        public bool RemoveSpecificCharacters
        {
            get => true;
            set
            {
                _removeFilledTextBox = !value;
                if (!value)
                {
                    _specificCharactersToBeRemoved = string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Set while RemoveSpecificCharacters was last assigned false. Only one assignment to
        /// SpecificCharactersToBeRemoved is blanked this way, because that setter resets the flag.
        /// </summary>
        private bool _removeFilledTextBox;
        /// <summary>
        /// When _removeFilledTextBox is set, the assigned text is stored as empty, and the flag is
        /// then cleared by assigning RemoveSpecificCharacters = true. For example, after
        /// RemoveSpecificCharacters = false, assigning "x" stores "", and assigning "x" again
        /// stores "x".
        /// </summary>
        public string SpecificCharactersToBeRemoved 
        { 
            get => _specificCharactersToBeRemoved;
            set
            {
                _specificCharactersToBeRemoved = _removeFilledTextBox ? string.Empty : value; 
                RemoveSpecificCharacters = true;
            } 
        }
        
        private string _specificCharactersToBeRemoved;
        
        public bool RemoveLeadingSpaces { get; set; } = true;

        public bool RemoveTrailingSpaces { get; set; } = true;

        public bool RemoveAllwhiteSpaces { get; set; }

        public bool RemovePunctuations { get; set; }

        /// <summary>
        /// Number of lines the field spans. It is used by GetRange() and by the SpecifiedRows rule,
        /// and Verify requires it to be positive for SpecifiedRows.
        /// </summary>
        public int LineCount = 1;

        public bool IsCalculated { get; set; }

        public bool IgnoreFieldVerificationLeft { get; set; }

        public bool IgnoreFieldVerificationRight { get; set; }

        /// <summary>
        /// Not serialized. When set, Verify reports it as a message for this field.
        /// </summary>
        [XmlIgnore]
        public string ErrorText { get; set; }

        [XmlIgnore]
        public List<string> HeuristicSymbolsList { get; set; } = [];

        public string Format { get; set; }

        /// <summary>
        /// Splits on commas with '"' passed as the qualifier character, then converts each piece to
        /// a string array. Label lists, terminator lists and removable-character lists all go
        /// through here.
        /// </summary>
        public string[] BreakStringsAtDelimiter(string inputString)
        {
            var matches = new ArrayList();
            DelimitedReader.BreakAtDelimiters(matches, inputString, ",", '"', false);

            var arr = new List<string>();
            foreach (var match in matches)
            {
                arr.Add(match.ToString());
            }

            return arr.ToArray();
        }

        /// <summary>
        /// Builds the static range from the fixed layout settings alone, with no reader. For
        /// example, StartLine 3, LineCount 2, StartColumn 10 and Length 5 give (3,10) to (4,15). An
        /// end column of -1 marks a length that is not fixed.
        /// </summary>
        public FieldRange GetRange()
        {
            var end = LengthType == FieldLengthType.Specified ? (int)Length + StartColumn : -1;
            var endLine = StartLine + LineCount - 1;
            return new FieldRange(StartLine, StartColumn, endLine, end) { Field = this };
        }

        /// <summary>
        /// Always searches from column 0. A '|' in the text switches to trying each alternative in
        /// turn.
        /// </summary>
        private static int FindIndexCaseInSensitive(string line, string str, out int length)
        {
            const int startAt = 0;
            length = str.Length;

            if (!str.Contains('|'))
            {
                return line.IndexOf(str, JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
            }

            return FindMultiTokenIndex(line, str, startAt, out length, false);
        }

        /// <summary>
        /// A negative startAt is clamped to 0, and a startAt at or past the line end returns -1
        /// with length set to the full text length.
        /// </summary>
        private static int FindIndex(string line, string str, out int length, int startAt = 0)
        {
            if (startAt < 0)
            {
                startAt = 0;
            }

            length = str.Length;

            if (startAt >= line.Length)
            {
                return -1;
            }

            if (!str.Contains('|'))
            {
                return line.IndexOf(str, startAt, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
            }

            return FindMultiTokenIndex(line, str, startAt, out length);
        }

        /// <summary>
        /// Applies the same startAt clamping as FindIndex. A '|' in the text is treated as a list
        /// of separate patterns tried in order, not as one regex alternation.
        /// </summary>
        private static int FindRegexIndex(string line, string str, int startAt, out int length)
        {
            if (startAt < 0)
            {
                startAt = 0;
            }

            length = str.Length;

            if (startAt >= line.Length)
            {
                return -1;
            }

            if (!str.Contains('|'))
            {
                return FindRegexMatchStart(line, str, startAt, out length);
            }

            return FindMultiTokenRegexIndex(line, str, startAt, out length);
        }

        /// <summary>
        /// Returns the first alternative, in list order, that occurs anywhere from startAt; it is
        /// not the leftmost hit in the line. For example, "a|b" on "b a" returns 2, with length 1.
        /// Empty alternatives are dropped, and when nothing matches, length stays 0.
        /// </summary>
        private static int FindMultiTokenIndex(string line, string str, int startAt, out int length, bool CaseSensitive = true)
        {
            var strings = str.Split('|', StringSplitOptions.RemoveEmptyEntries);

            length = 0;

            foreach (string groupedString in strings)
            {
                int index = line.IndexOf(groupedString, startAt, CaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveStringComparison : JaldaLinContext.Comparers.CaseInsensitiveStringComparison);

                if (index >= 0)
                {
                    length = groupedString.Length;
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Tries each '|'-separated pattern in order, and the first that matches anywhere wins. The
        /// length comes from that pattern's match.
        /// </summary>
        private static int FindMultiTokenRegexIndex(string line, string str, int startAt, out int length)
        {
            var strings = str.Split('|', StringSplitOptions.RemoveEmptyEntries);

            length = 0;

            foreach (string groupedString in strings)
            {
                int index = FindRegexMatchStart(line, groupedString, startAt, out length);

                if (index >= 0)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Recompiles the shared Regex only when the pattern differs from the cached one, and then
        /// matches outside the lock on a local copy. An invalid pattern makes the Regex constructor
        /// throw ArgumentException, which turns into -1 with length 0.
        /// </summary>
        private static int FindRegexMatchStart(string line, string str, int startAt, out int length)
        {
            length = 0;
            try
            {
                Regex current;
                lock (regexLock)
                {
                    if (!string.Equals(str, regexString))
                    {
                        regex = new Regex(str, RegexOptions.Compiled);
                        regexString = str;
                    }

                    current = regex;
                }

                // The match runs on the tail of the line from startAt, so startAt is added back to
                // convert the match index into a line column.
                var match = current.Match(line.Substring(startAt, line.Length - startAt));
                if (match.Success)
                {
                    length = match.Value.Length;
                    return match.Index + startAt;
                }

                return -1;
            }
            catch (ArgumentException)
            {
                // ignore
            }

            return -1;
        }

        /// <summary>
        /// Null or empty input is returned unchanged. The cleaning steps run in a fixed order:
        /// trimming, compacting, qualifier removal, removal of all spaces, punctuation removal and
        /// specific-string removal. Each step therefore sees the output of the earlier ones.
        /// </summary>
        internal string ProcessReadString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            var result = str;
            if (RemoveLeadingSpaces)
            {
                result = result.TrimStart(' ');
            }

            if (RemoveTrailingSpaces)
            {
                result = result.TrimEnd(' ');
            }

            if (RemoveExtraSpacesInsideText)
            {
                result = result.Compact();
            }

            // Qualifier removal is attempted only when at least two characters remain after
            // trimming.
            if (RemoveTextQualifier && result.Length >= 2)
            {
                result = result.RemoveSurroundingTextQualifiers();
            }

            if (RemoveAllwhiteSpaces)
            {
                result = result.Replace(" ", "");
            }

            if (RemovePunctuations)
            {
                result = result.StripPunctuation();
            }

            if (!string.IsNullOrEmpty(SpecificCharactersToBeRemoved))
            {
                result = RemoveStringSeparatedByCommas(result);
            }

            return result;
        }

        /// <summary>
        /// Removes every occurrence of each comma-separated entry in list order, so a later entry
        /// works on text that earlier removals have already changed.
        /// </summary>
        private string RemoveStringSeparatedByCommas(string result)
        {
            var pipeLineOfRemovableStrings = BreakStringsAtDelimiter(SpecificCharactersToBeRemoved);
            return pipeLineOfRemovableStrings.Aggregate(result, (current, item) => current.RemoveStringAllOccurrence(item));
        }

        /// <summary>
        /// Locates this field's text in the report lines currently ahead of the reader. The result
        /// carries the start, the end and the reader line's StartPos, or an empty range when the
        /// start cannot be found or no line is available.
        /// </summary>
        public FieldRange GetRange(IReportReader reader, LayoutRange regionRange, int floatingPatternOffset)
        {
            // Hierarchical delimited content has no column layout, so the field's Index selects a
            // precomputed field range on the current line. A missing line or an out-of-range index
            // gives an empty range.
            if (regionRange.Layout.ContentType == UdContentType.HierarchicalDelimited)
            {
                var line = reader.PeekLine(0);
                if (line == null || Index >= line.FieldRanges.Count)
                {
                    return new FieldRange() { Field = this };
                }
                else
                {
                    var position = line.FieldRanges[Index];
                    return new FieldRange(0, position.Position, 0, position.Position + position.Length) { Field = this, StartPos = line.StartPos };
                }
            }
            // GetStart may consume reader lines when searching for labels, so the later
            // PeekLine(0) calls see the reader's new position.
            var start = GetStart(reader, regionRange, floatingPatternOffset);
            if (start == TextPosition.Empty)
            {
                return new FieldRange(FieldRange.Empty) { Field = this };
            }

            var lineEnd = GetEndLine(reader, start, regionRange);
            var colEnd = GetEndColumn(reader, start.Column, lineEnd, regionRange, out var endAdjusted);
            // When the format-shift adjustment moved the end, the start moves by the same amount
            // from the fixed column. For example, with StartColumn 10, offset 2 and Length 5, the
            // end 17 becomes 19, endAdjusted is 2, and the start becomes 14.
            if (endAdjusted != 0)
            {
                start.Column = StartColumn + floatingPatternOffset + endAdjusted;
            }
            var end = new TextPosition(lineEnd, colEnd);

            var startLine = reader.PeekLine(0);
            if (startLine == null)
            {
                return new FieldRange(FieldRange.Empty) { Field = this };
            }

            var range = new FieldRange
            {
                Start = start,
                End = end,
                Field = this,
                StartPos = startLine.StartPos,
            };

            return range;
        }

        /// <summary>
        /// Label-based position types need a non-empty PrecedingString; without one they yield
        /// TextPosition.Empty, which GetRange turns into an empty range.
        /// </summary>
        private TextPosition GetStart(IReportReader reader, LayoutRange regionRange, int offset)
        {
            return PositionType switch
            {
                FieldPositionType.Specified => GetStartForSpecified(reader, regionRange, offset),
                FieldPositionType.FollowsStringInCurrentLine
                    or FieldPositionType.StringInPreviousLine => string.IsNullOrEmpty(PrecedingString)
                        ? TextPosition.Empty
                        : GetStartForLabels(reader, regionRange),
                _ => TextPosition.Empty
            };
        }

        private TextPosition GetStartForSpecified(IReportReader reader, LayoutRange regionRange, int offset)
        {
            var lineStart = GetStartLineForSpecified(regionRange);
            var columnStart = StartColumn + offset;
            return new TextPosition(lineStart, columnStart);
        }

        /// <summary>
        /// In regions with header/footer rows, the fixed start line is pushed down by the offset
        /// the region reports for that line.
        /// </summary>
        private int GetStartLineForSpecified(LayoutRange regionRange)
        {
            var start = StartLine;
            if (regionRange.HeaderFooterRowCount != 0)
            {
                start += regionRange.GetHeaderFooterOffset(StartLine);
            }
            return start;
        }

        /// <summary>
        /// First advances the reader to the region's pattern, then scans forward up to the first
        /// later page break, skipping header/footer rows and empty lines.
        /// FollowsStringInCurrentLine starts right after the label on the same line.
        /// StringInPreviousLine starts on the next line at the label's column, but only when that
        /// line exists; otherwise scanning continues. If no label is found, the result is
        /// TextPosition.Empty.
        /// </summary>
        private TextPosition GetStartForLabels(IReportReader reader, LayoutRange regionRange)
        {
            int startLine = FindStartLine(reader, regionRange);
            int endLine = FindEndLine(reader, regionRange, startLine);
            int currentReadIndex = startLine;
            int num = 0;
            ReportLine line;
            while (((line = reader.PeekLine(currentReadIndex)) != null) && currentReadIndex < endLine)
            {
                // Don't look in header and footer rows.
                if (!regionRange.IsHeaderFooterRow(currentReadIndex))
                {
                    var lineText = line.Text;

                    // Can't match anything in an empty string.
                    if (!string.IsNullOrEmpty(lineText))
                    {
                        var (index, length) = FindLabel(lineText, regionRange);
                        if (index >= 0)
                        {
                            // The column is clamped to the line's last character. For example, a
                            // 20-character line with a 6-character label at 14 gives 20, which
                            // becomes 19.
                            int column = Math.Min(lineText.Length - 1, index + length);
                            if (PositionType == FieldPositionType.FollowsStringInCurrentLine)
                            {
                                return new TextPosition(num, column);
                            }

                            if (reader.PeekLine(num + 1) != null)
                            {
                                return new TextPosition(num + 1, index);
                            }
                        }
                    }
                }

                currentReadIndex++;
                num++;
            }

            return TextPosition.Empty;
        }

        /// <summary>
        /// Reads and discards lines until the layout pattern matches at the reader's current
        /// position. It returns 0 because the matching line is then at peek index 0; if nothing
        /// matches, the reader is exhausted and 0 is still returned.
        /// </summary>
        private int FindStartLine(IReportReader reader, LayoutRange regionRange)
        {
            while (reader.PeekLine(0) != null)
            {
                if (regionRange.Layout.MatchesPattern(reader, -1))
                {
                    break;
                }

                reader.ReadLine();
            }

            return 0;
        }

        /// <summary>
        /// Returns the LineIndex of the first page-break line, from startLine onward, whose
        /// LineIndex exceeds the region's line count. Without one it returns int.MaxValue, so the
        /// label scan is bounded only by the available lines.
        /// </summary>
        private int FindEndLine(IReportReader reader, LayoutRange regionRange, int startLine)
        {
            ReportLine line;
            for (int index = startLine; (line = reader.PeekLine(index)) != null; index++)
            {
                if (line.IsPageBreak && line.LineIndex > regionRange.LineCount)
                {
                    return line.LineIndex;
                }
            }

            return int.MaxValue;
        }

        /// <summary>
        /// Dispatches to the regex search or the plain string search. The index is negative when no
        /// label matches.
        /// </summary>
        private (int Index, int Length) FindLabel(string line, LayoutRange range)
        {
            int index = 0;
            int length = 0;
            if (RegularExpressionMatch)
            {
                FindRegexMatch(line, out length, out index);
            }
            else
            {
                FindStringMatch(line, ref length, ref index);
            }

            return (index, length);
        }

        /// <summary>
        /// Tries each comma-separated label in order and stops at the first hit. When nothing
        /// matches, index holds the -1 from the last attempt.
        /// </summary>
        private void FindStringMatch(string line, ref int length, ref int index)
        {
            for (int i = 0; i < GetPrecedingStringList().Length; i++)
            {
                if (CaseSensitiveMatch)
                {
                    index = FindIndex(line, GetPrecedingStringList()[i], out length);
                }
                else
                {
                    index = FindIndexCaseInSensitive(line, GetPrecedingStringList()[i], out length);
                }

                if (index >= 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Rejoins the label list into one text that is searched from column 0. Only '|' separates
        /// patterns there, so a comma stays part of the pattern.
        /// </summary>
        private void FindRegexMatch(string line, out int length, out int index)
        {
            var combinedExpression = AddCommasInMultipleEntries(GetPrecedingStringList());
            index = FindRegexIndex(line, combinedExpression, 0, out length);
        }
        
        /// <summary>
        /// Joins the entries with commas, with no leading comma. For example, ["a","b"] gives
        /// "a,b".
        /// </summary>
        private string AddCommasInMultipleEntries(string[] PrecedingStringList)
        {
            var combinedExpression = string.Empty;
            
            for (int i = 0; i < PrecedingStringList.Length; i++)
            {
                if (i == 0)
                {
                    combinedExpression = PrecedingStringList[i];
                    continue;
                }

                combinedExpression += "," + PrecedingStringList[i];
            }

            return combinedExpression;
        }
        
        private int AdjustStartForFormatShift(int column, IReportReader reader, LayoutRange regionRange)
        {
            if (!regionRange.Layout.FieldPositionsMayBeOff && regionRange.Layout.RegionFormat != RegionFormat.Table)
            {
                // No need to adjust.
                return column;
            }

            var line = reader.PeekLine(StartLine);
            if (line?.Text == null)
            {
                // No need to adjust.
                return column;
            }

            if (line.Text.Length <= column)
            {
                // No need to adjust.
                return column;
            }

            int result = column;
            var allowSpaces = DataType.AllowsSpaces();
            if (char.IsWhiteSpace(line.Text[column]))
            {
                // We're at the start of a character block.
                return column;
            }

            for (var i = column - 1; i > 0 && (column - i) < regionRange.Layout.MaxFieldStartAdjustment; i--)
            {
                char c = line.Text[i];
                if (char.IsWhiteSpace(c))
                {
                    if (!allowSpaces || char.IsWhiteSpace(line.Text[i - 1]))
                    {
                        // We're at the end of the character block for this field.
                        break;
                    }

                    continue;
                }

                result--;
            }

            return result;
        }

        /// <summary>
        /// Applies only when the layout says positions may be off and the field has both a fixed
        /// length and a fixed position. It widens the end rightward over the rest of the character
        /// block at StartLine. With "Amount 12345  next" and column 9, it counts '3', '4' and '5',
        /// stops at the double space, and returns 12. A single space is skipped only when the data
        /// type allows spaces and the next character is not also whitespace.
        /// </summary>
        private int AdjustEndForFormatShift(int column, IReportReader reader, LayoutRange regionRange)
        {
            if ((!regionRange.Layout.FieldPositionsMayBeOff || LengthType != FieldLengthType.Specified) || PositionType != FieldPositionType.Specified)
            {
                return column;
            }
            var line = reader.PeekLine(StartLine);
            if (line?.Text == null)
            {
                return column;
            }

            if (line.Text.Length < column)
            {
                return column;
            }
            int result = column;
            var allowSpaces = DataType.AllowsSpaces();
            for (int i = column; i < line.Text.Length && (column - i) < regionRange.Layout.MaxFieldStartAdjustment; i++)
            {
                char c = line.Text[i];
                if (char.IsWhiteSpace(c))
                {
                    if (!allowSpaces || (i < line.Text.Length - 1 && char.IsWhiteSpace(line.Text[i + 1])))
                    {
                        // We're at the end of the character block for this field.
                        break;
                    }

                    continue;
                }

                result++;
            }

            return result;
        }

        /// <summary>
        /// Adds a message for each configuration problem it finds instead of stopping at the first,
        /// so one call can report several errors for the same field.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, false, contextIndex, contextType);
            if (!string.IsNullOrEmpty(ErrorText))
            {
                context.AddMessage(Messages.FieldP0P11.Text, Name, ErrorText);
            }

            // Both label-based position types need a PrecedingString to search for.
            switch (PositionType)
            {
                case FieldPositionType.FollowsStringInCurrentLine:
                    if (string.IsNullOrEmpty(PrecedingString))
                    {
                        context.AddMessage(Messages.FieldP0FieldPositionTypeIsSpecifiedAsFollowsStringInCurrentLineButNoStringIsSpecified.Text, Name);
                    }
                    break;
                case FieldPositionType.StringInPreviousLine:
                    if (string.IsNullOrEmpty(PrecedingString))
                    {
                        context.AddMessage(Messages.FieldP0FieldPositionTypeIsSpecifiedAsUnderSpecifiedStringInPreviousLineButNoStringIsSpecified.Text, Name);
                    }
                    break;
            }

            switch (VerticalSizeType)
            {
                case FieldVerticalSizeType.SpecifiedRows:
                    if (LineCount <= 0)
                    {
                        context.AddMessage(Messages.FieldP0LineCountMustBeGreaterThanZero.Text, Name);
                    }
                    break;
                // The blank-last-character rule reads the character at StartColumn + Length - 1,
                // so it needs a fixed length and a fixed position.
                case FieldVerticalSizeType.BlankLastCharacter:
                    if (LengthType != FieldLengthType.Specified)
                    {
                        context.AddMessage(Messages.FieldP0ForVerticalSizeTypeBlankLastCharacterFieldLengthTypeMustBeSpecified.Text, Name);
                    }
                    else if (PositionType != FieldPositionType.Specified)
                    {
                        context.AddMessage(Messages.FieldP0ForVerticalSizeTypeBlankFirstCharacterFieldPositionTypeMustBeSpecified.Text, Name);
                    }
                    break;
            }

            // The type check on DefaultValue runs only when the ApplySpecifiedDefault mode is set
            // and a default is present; an empty default gets the first message instead.
            if (ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault && string.IsNullOrEmpty(DefaultValue))
            {
                context.AddMessage(Messages.FieldP0ApplyDefaultWhenNullOptionIsSpecified_HoweverNoDefaultValueIsProvided.Text, Name);
            }
            else
            {
                var systemType = DataType.GetSystemType();

                if (ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault
                    && !ValueConverter.IsValueValidForType(DefaultValue, systemType, false))
                {
                    context.AddMessage(Messages.FieldP0SpecifiedDefaultValueP1IsNotValidForDataTypeP2.Text, Name, DefaultValue, DataType.GetDescription(DataType));
                }
            }

            // Calculated fields are exempt from the length check because their value comes from
            // Expression, not from a text slice.
            if (!IsCalculated && LengthType == FieldLengthType.Specified && Length <= 0)
            {
                context.AddMessage(Messages.FieldP0GivenFieldLengthIsInvalid.Text, Name);
            }

            if (LengthType == FieldLengthType.TillSpecifiedString && string.IsNullOrEmpty(FieldSucceedingString))
            {
                context.AddMessage(Messages.FieldP0FieldLengthTypeIsSpecifiedAsTillSpecifiedStringButSucceedingStringIsNotProvided.Text, Name);
            }

            // The expression is compiled with the owning layout's interpreter, so Layout must be a
            // ReportLayout here.
            if (IsCalculated)
            {
                var interpreter = ((ReportLayout)Layout).GetInterpreter();

                VerifyExpression(context, interpreter);
            }
        }

        /// <summary>
        /// Adds at most one message. A blank expression sets a message, but compilation is still
        /// attempted, and a LangException from it replaces that message. A return type that differs
        /// from DataType is accepted only if CanConvertToType allows the conversion.
        /// </summary>
        private void VerifyExpression(VerificationContext context, NetInterpreter interpreter)
        {
            string errorMessage = null;
            try
            {
                if (string.IsNullOrWhiteSpace(Expression))
                {
                    errorMessage = Messages.ExpressionCannotBeNull.Text;
                }

                interpreter.Compile(Expression);
                var returnType = interpreter.GetReturnType(Expression);

                var dataTypeForNetType = returnType.GetDataTypeForNetType();

                if (dataTypeForNetType != DataType
                    && !CanConvertToType(returnType, DataType.GetSystemType()))
                {
                    errorMessage = string.Format(Messages.ExpressionDoesNotEvaluateToDataTypeP0.Text, DataType);
                }
            }
            catch (LangException ex)
            {
                errorMessage = string.Format(Messages.ErrorInExpression_P0_P1.Text, ex.Message, Name);
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                return;
            }

            context.AddMessage(errorMessage);
        }

        /// <summary>
        /// Each row is an allowed conversion from the first type to the second: int to double and
        /// long to double.
        /// </summary>
        private static readonly Type[,] ConvertMatrix = new[,]
        {
            { typeof(int), typeof(double) },
            { typeof(long), typeof(double) }
        };
        
        /// <summary>
        /// Any return type may feed a string field. Other targets must appear as an exact row in
        /// ConvertMatrix, so, for example, int to long is rejected.
        /// </summary>
        private bool CanConvertToType(Type fromType, Type toType)
        {
            if (toType == typeof(string))
            {
                return true;
            }
            
            for (int i = 0; i < ConvertMatrix.GetLength(0); i++)
            {
                if (ConvertMatrix[i, 0] == fromType && ConvertMatrix[i, 1] == toType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the last line the field covers, counted relative to the reader like start.Line.
        /// For regions ended by a line count, the result is capped at the region's end line. The
        /// TillRegionEnds case for other end types returns range.LineCount - 1 directly, without
        /// that cap.
        /// </summary>
        private int GetEndLine(IReportReader reader, TextPosition start, LayoutRange range)
        {
            var end = 0;

            // A start left of the line whose length still reaches into the line is clamped to
            // column 0. For example, -3 with Length 5 becomes 0, while -6 with Length 5 stays
            // negative, so the field stays on its start line.
            var startColumn = start.Column < 0 && (start.Column + Length) > 0L ? 0 : start.Column;
            if (startColumn < 0)
            {
                return start.Line;
            }

            switch (VerticalSizeType)
            {
                case FieldVerticalSizeType.SpecifiedRows:
                    end = start.Line + LineCount - 1;
                    break;
                // Extends downward while the field's column slice, trimmed, is non-empty on each
                // line. A line shorter than the start column counts as blank, and regions ended by
                // a line count stop once the region's LineCount is exceeded.
                case FieldVerticalSizeType.TillBlankRow:
                    end = start.Line;
                    var r = start.Line;
                    ReportLine line;
                    while ((line = reader.PeekLine(r)) != null)
                    {
                        if (range.Layout.EndType == RegionEndType.LineCount && (r - start.Line) > range.Layout.LineCount)
                        {
                            break;
                        }

                        if (VerticalSizeType == FieldVerticalSizeType.TillBlankRow)
                        {
                            string text = line.Text;
                            string str = text.Length == 0 || text.Length < startColumn ? string.Empty : text.Substring(startColumn, Math.Min(text.Length - startColumn, (int)Length)).Trim();

                            if (str.Length <= 0)
                            {
                                break;
                            }

                            end = r;
                        }
                        else if (line.IsBlank || line.IsPageBreak)
                        {
                            break;
                        }
                        else
                        {
                            end = r;
                        }

                        r++;
                    }

                    break;
                // For regions ended by a blank line, the field runs to the line before the first
                // whitespace-only line.
                case FieldVerticalSizeType.TillRegionEnds:
                    if (range.Layout.EndType == RegionEndType.BlankLine)
                    {
                        end = start.Line;
                        var i = start.Line;
                        while ((line = reader.PeekLine(i)) != null)
                        {
                            string str = line.Text;
                            if (string.IsNullOrWhiteSpace(str))
                            {
                                break;
                            }

                            end = i;
                            i++;
                        }
                    }
                    else
                    {
                        return range.LineCount - 1;
                    }

                    break;
                case FieldVerticalSizeType.BlankFirstCharacter:
                case FieldVerticalSizeType.BlankLastCharacter:
                    // Probes the first or the last character of the field's columns. For example,
                    // startColumn 4 and Length 6 probe index 4 or index 9.
                    var charIndex = VerticalSizeType == FieldVerticalSizeType.BlankFirstCharacter ? startColumn : (startColumn + (int)Length - 1);
                    var l = start.Line;
                    end = l;

                    while ((line = reader.PeekLine(l)) != null)
                    {
                        if (range.Layout.EndType == RegionEndType.LineCount && (l - start.Line) > range.Layout.LineCount)
                        {
                            break;
                        }

                        string str = line.Text;
                        if (str.Length <= charIndex)
                        {
                            break;
                        }

                        if (char.IsWhiteSpace(str[charIndex]))
                        {
                            // The end stops at the line above the blank character, except when the
                            // start line itself is blank there, in which case the field keeps that
                            // single line.
                            end = l == start.Line ? l : l - 1;
                            break;
                        }

                        end = l;
                        l++;
                    }
                    break;
            }

            if (end > range.End.Line && range.Layout.EndType == RegionEndType.LineCount)
            {
                end = range.End.Line;
            }

            return end;
        }

        /// <summary>
        /// Returns the exclusive end column, or -1 when a terminator is not found. endAdjusted
        /// reports how far the format-shift adjustment moved a fixed-length end, and stays 0 for
        /// every other length type.
        /// </summary>
        private int GetEndColumn(IReportReader reader, int startColumn, int endLine, LayoutRange range, out int endAdjusted)
        {
            endAdjusted = 0;
            int result = 0;
            switch (LengthType)
            {
                case FieldLengthType.Specified:
                    var end = startColumn + (int)Length;
                    result = AdjustEndForFormatShift(end, reader, range);
                    endAdjusted = result - end;
                    break;
                case FieldLengthType.TillEndOfLine:
                    // The end is the full length of the field's last line, or 0 when that line is
                    // missing or empty.
                    var text = reader.PeekLine(endLine)?.Text;
                    var length = string.IsNullOrEmpty(text) ? 0 : text.Length;
                    result = length;
                    break;
                // Searches the end line from the start column for the terminator: two spaces, or
                // the FieldSucceedingString entries. The first entry found wins, and the end falls
                // just before the terminator.
                case FieldLengthType.TwoConsecutiveBlanks:
                case FieldLengthType.TillSpecifiedString:
                    var line = reader.PeekLine(endLine);
                    var stringTOFindEnd = LengthType == FieldLengthType.TillSpecifiedString ? FieldSucceedingString : "  ";
                    if (line != null && !string.IsNullOrEmpty(stringTOFindEnd))
                    {
                        var stringsArray = BreakStringsAtDelimiter(stringTOFindEnd);
                        int index = -1;
                        foreach (var item in stringsArray)
                        {
                            index = FindIndex(line.Text, item, out _, startColumn);
                            if (index != -1)
                            {
                                break;
                            }
                        }
                        result = index < 0 ? -1 : index;
                    }
                    else
                    {
                        result = -1;
                    }

                    break;
                // Length types without a rule here leave the end column at 0.
                default:
                    break;
            }

            return result;
        }

        public static bool IsDataTypeSupported(DataType type)
        {
            return SupportedDataTypes.Contains(type);
        }
    }
}
