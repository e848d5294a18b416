using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a token derived from a single line in a text report.
    /// This token contains information about the text content and its position within the line.
    /// </summary>
    [DebuggerDisplay("Value = {Value}, Start = {StartPosition}, End = {EndPosition}")]
    public class LineToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineToken"/> class.
        /// </summary>
        /// <param name="value">The actual string value captured in the token.</param>
        /// <param name="startPosition">The starting position of the token in the line.</param>
        /// <param name="endPosition">The ending position of the token in the line.</param>
        public LineToken(string value, int startPosition, int endPosition)
        {
            Value = value;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        /// <summary>
        /// Gets or sets the actual string value captured in the token.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the starting position of the token in the line.
        /// </summary>
        public int StartPosition { get; set; }

        /// <summary>
        /// Gets or sets the ending position of the token in the line.
        /// </summary>
        public int EndPosition { get; set; }

        /// <summary>
        /// Gets or sets the field associated with this token.
        /// </summary>
        public ReportLayoutField Field { get; set; }
    }

    /// <summary>
    /// This class processes lines from a text report and extracts tokens based on the configured report layout.
    /// </summary>
    public class LineTokenProcessor
    {
        /// <summary>
        /// Matches a plain or signed amount, with an optional currency sign or parentheses, such as
        /// "$ -12.50" or "(40)". A single space is enough to end a token like this.
        /// </summary>
        private static Regex NumericRegex = new Regex(@"^([$€£¥]?\s*[-+]?|\()?\s*\d+([.,]\d+)?\s*\)?$", RegexOptions.Compiled);

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTokenProcessor"/> class.
        /// </summary>
        /// <param name="layout">The report layout to use for token processing.</param>
        public LineTokenProcessor(ReportLayout layout)
        {
            Layout = layout;
            // Fields are sorted by start column so that CrossesFieldBoundary can take the first
            // field to the right of the token start.
            SortedFields = layout.Fields.Cast<ReportLayoutField>().OrderBy(f => f.StartColumn).ToArray();
        }

        private ReportLayout Layout { get; set; }

        private ReportLayoutField[] SortedFields { get; set; }

        /// <summary>
        /// Parses the given line into tokens based on the field delimiter and its position.
        /// </summary>
        /// <param name="line">The line from the text report to be tokenized.</param>
        /// <returns>A list of <see cref="LineToken"/> representing the tokenized line.</returns>
        public LineTokenList ParseTokens(string line)
        {
            bool CrossesFieldBoundary(int start, int end)
            {
                var crossField = SortedFields.FirstOrDefault(item => item.StartColumn > start);

                // True when the next field starts at or before i+1, so a token is cut at a column
                // boundary even after one space.
                return crossField != null && !(crossField.StartColumn > end + 1);
            }

            var tokens = new LineTokenList();
            var currentText = "";
            int tokenStart = 0;
            int spaces = 0;

            for (var i = 0; i < line.Length; i++)
            {
                var currentChar = line[i];
                if (char.IsWhiteSpace(currentChar))
                {
                    spaces++;
                    // A token ends at two spaces, at one space after a numeric value, or at a
                    // field boundary. Whitespace with no text before it is kept, and AddToken
                    // later moves the start past it.
                    if (spaces == 2 || spaces == 1 && NumericRegex.IsMatch(currentText.Trim()) || CrossesFieldBoundary(tokenStart, i))
                    {
                        if (!string.IsNullOrWhiteSpace(currentText))
                        {
                            // i - spaces is the last character before the run of spaces; AddToken
                            // stores end + 1, so EndPosition is exclusive.
                            AddToken(tokens, currentText, tokenStart, i - spaces);
                            currentText = "";
                            tokenStart = i + 1;
                        }
                        else
                        {
                            currentText += currentChar;
                        }
                    }
                    else
                    {
                        currentText += currentChar;
                    }
                }
                else
                {
                    spaces = 0;
                    currentText += currentChar;
                }

                if (i == line.Length - 1 && !string.IsNullOrWhiteSpace(currentText))
                {
                    AddToken(tokens, currentText, tokenStart, i);
                }
            }

            return tokens;
        }


        // Helper methods
        private static void AddToken(List<LineToken> tokens, string value, int start, int end)
        {
            // Holds the full length, not the count of spaces. The difference from the trimmed
            // length gives the number of leading spaces.
            int leadingSpaces = value.Length;
            string trimmedValue = value.TrimStart();
            int adjustedStart = start + leadingSpaces - trimmedValue.Length;

            string cleanedValue = trimmedValue.TrimEnd();
            tokens.Add(new LineToken(cleanedValue, adjustedStart, end + 1));
        }

        /// <summary>
        /// Merges tokens that have been assigned to the same field.
        /// </summary>
        /// <param name="tokens">List of tokens to process.</param>
        private void MergeTokensAssignedToSameField(List<LineToken> tokens)
        {
            var mergedTokenList = new LineTokenList();
            // Tokens with no field are dropped here, so after merging the list holds only matched
            // tokens.
            var groupedByField = tokens.Where(item => item.Field != null).GroupBy(t => t.Field.Name);

            foreach (var group in groupedByField)
            {
                if (group.Key == null)
                {
                    mergedTokenList.AddRange(group);
                    continue;
                }

                var sortedTokens = group.OrderBy(t => t.StartPosition).ToList();
                var mergedToken = new LineToken(
                    string.Join(" ", sortedTokens.Select(t => t.Value)),
                    sortedTokens.First().StartPosition,
                    sortedTokens.Last().EndPosition
                )
                {
                    // Rebuilt from the layout by name, so the merged token refers to the layout's
                    // own field object.
                    Field = (ReportLayoutField)Layout.Fields[group.Key, true]
                };
                mergedTokenList.Add(mergedToken);
            }

            tokens.Clear();
            tokens.AddRange(mergedTokenList);
        }
        /// <summary>
        /// Matches the tokens that have been created against the report layout fields.
        /// </summary>
        /// <param name="tokens">List of tokens to process.</param>
        public void MatchTokensToFields(LineTokenList tokens)
        {
            foreach (var token in tokens)
            {
                var closestDistance = int.MaxValue;
                ReportLayoutField closestField = null;

                foreach (ReportLayoutField field in SortedFields)
                {
                    var fieldEndColumn = field.StartColumn + field.Length - 1;

                    // Check for exact overlap
                    if (token.StartPosition <= fieldEndColumn && token.EndPosition >= field.StartColumn)
                    {
                        closestField = field;
                        break;
                    }

                    // Calculate the "distance" of the token from the field.
                    // For right-aligned fields, this will be the distance between the end of the token and the end of the field.
                    // For other fields, it will be the distance between the start of the token and the start of the field.
                    int distance = (field.Alignment == Selmerel.Core.Alignment.Right || field.DataType.IsNumeric()) // token will be right aligned only if the field is numeric or right aligned
                        ? (int)Math.Abs(token.EndPosition - fieldEndColumn)
                        : Math.Abs(token.StartPosition - field.StartColumn);

                    // We update our closest field if the calculated distance is smaller than what we've found so far.
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestField = field;
                    }
                }

                token.Field = closestField;
            }

            // Our tokens that have the same field need to be merged, so we call the method for it.
            MergeTokensAssignedToSameField(tokens);
        }
    }

    /// <summary>
    /// Represents the collection of tokens processed by <see cref="LineTokenProcessor"/>.
    /// </summary>
    public class LineTokenList : List<LineToken>
    {
        public LineTokenList() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineTokenList"/> class using another collection.
        /// </summary>
        /// <param name="collection">The collection to copy elements from.</param>
        public LineTokenList(IEnumerable<LineToken> collection) : base(collection) { }
    }

    public class TokenFieldMatcher
    {

    }
}
