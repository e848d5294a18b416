/*
 * Guesses a file's format by trying checks in a fixed order: JSON by tokenizing the start of the
 * file, then Markdown by extension or by scoring sample lines, then a delimited or fixed-width
 * layout from sampled lines. Each check reopens the file, so one file can be read up to three
 * times. The JSON and Markdown checks turn any exception into a negative answer, while errors from
 * the final sample read reach the caller. The DetectionResult carries the format plus either the
 * delimiter or the column start offsets, which end with the line width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow
{
    public class FileFormatDetector
    {
        /// <summary>
        /// Counts physical lines read, so blank lines use up reads and a sample can hold fewer
        /// lines than this.
        /// </summary>
        private const int SampleSize = 50;
        /// <summary>
        /// Share of sampled lines that must agree before an offset counts as a field boundary; with
        /// 10 lines, 8 must agree.
        /// </summary>
        private const double ConsistencyThreshold = 0.8;
        private const int MinFieldWidth = 2;
        private const int MaxJsonTokens = 100;

        /// <summary>
        /// Tried in this order, and the first consistent one wins: lines "a,b|c" and "d,e|f" count
        /// as comma-delimited even though the pipe is consistent too.
        /// </summary>
        private static readonly char[] CommonDelimiters = { ',', '\t', '|', ';' };

        public static DetectionResult DetectFormat(string filePath, IFileContext context = null)
        {
            if (IsLikelyJson(filePath, context))
            {
                return new DetectionResult { Format = FileFormat.Json };
            }

            // Markdown is checked before delimiters, so lines bordered by pipes, such as
            // "|a|b|c|", can score as Markdown rather than as pipe-delimited.
            if (IsLikelyMarkdown(filePath, context))
            {
                return new DetectionResult { Format = FileFormat.Markdown };
            }

            var lines = ReadSampleLines(filePath, context);
            return DetectFormatFromSample(lines);
        }

        private static string[] ReadSampleLines(string filePath, IFileContext context = null)
        {
            using (var reader = CPStreamReader.Create(filePath, context))
            {
                var lines = new List<string>();
                for (int i = 0; i < SampleSize; i++)
                {
                    var line = reader.ReadLine();
                    // A null line means end of file.
                    if (line == null) break;
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        lines.Add(line);
                    }
                }
                return lines.ToArray();
            }
        }

        private static DetectionResult DetectFormatFromSample(string[] lines)
        {
            if (lines.Length == 0)
            {
                return new DetectionResult { Format = FileFormat.Unknown };
            }

            foreach (var delimiter in CommonDelimiters)
            {
                if (IsConsistentlyDelimited(lines, delimiter))
                {
                    return new DetectionResult { Format = FileFormat.Delimited, Delimiter = delimiter };
                }
            }

            // Fixed width is chosen only when every sampled line has exactly the same length; one
            // line of a different length makes the result Unknown.
            var lineLengths = lines.Select(l => l.Length).Distinct().ToList();
            if (lineLengths.Count == 1)
            {
                var boundaries = DetectFieldBoundaries(lines);
                return new DetectionResult 
                { 
                    Format = FileFormat.FixedLength, 
                    FieldBoundaries = boundaries 
                };
            }

            return new DetectionResult { Format = FileFormat.Unknown };
        }

        private static bool IsLikelyFixedLength(string[] lines)
        {
            string firstLine = lines[0];
            int consistentLines = lines.Count(l => HasConsistentDataTypes(l, firstLine));
            return (double)consistentLines / lines.Length >= ConsistencyThreshold;
        }

        private static bool HasConsistentDataTypes(string line, string referenceLine)
        {
            if (line.Length != referenceLine.Length) return false;

            for (int i = 0; i < line.Length; i++)
            {
                if (char.IsLetterOrDigit(line[i]) != char.IsLetterOrDigit(referenceLine[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsConsistentlyDelimited(string[] lines, char delimiter)
        {
            // Counts every occurrence, including any inside quotes: counts {2,2,2} give the single
            // value 2 and pass, while {2,3} or {0,0} fail.
            var delimiterCounts = lines.Select(l => l.Count(c => c == delimiter)).Distinct().ToList();
            return delimiterCounts.Count == 1 && delimiterCounts[0] > 0;
        }

        private static List<int> DetectFieldBoundaries(string[] lines)
        {
            var boundaries = new List<int>();
            // The only caller checks that all lines are the same length first, so the first line's
            // length is the width of every line.
            int maxLength = lines[0].Length;

            for (int i = 0; i < maxLength; i++)
            {
                if (i == 0 || IsLikelyFieldBoundary(lines, i))
                {
                    boundaries.Add(i);
                }
            }

            // The loop yields only offsets below the width, so the width is appended as the
            // closing offset; for width 9 with a break at 6 the result is [0, 6, 9].
            if (boundaries.Last() != maxLength)
            {
                boundaries.Add(maxLength);
            }

            return boundaries;
        }

        private static bool IsLikelyFieldBoundary(string[] lines, int position)
        {
            // A line votes for this offset when its previous and current characters form a
            // transition and the offset lies before the last two columns; in "ABC   123", offset 6
            // qualifies (space to digit, and 6 < 7).
            int boundaryCount = lines.Count(l => 
                (position == 0 || IsTransition(l[position - 1], l[position])) && position < l.Length - 2);

            return (double)boundaryCount / lines.Length >= ConsistencyThreshold;
        }

        private static bool IsTransition(char prev, char current)
        {
            // "AB12" gives a transition at offset 2, but a change from a non-space character to a
            // space never counts.
            return (char.IsWhiteSpace(prev) && !char.IsWhiteSpace(current)) ||
                   (char.IsLetter(prev) && char.IsDigit(current)) ||
                   (char.IsDigit(prev) && char.IsLetter(current));
        }

        private static bool IsLikelyJson(string filePath, IFileContext context = null)
        {
            // Try to read and parse the first few tokens
            try
            {
                using (var stream = CPFileStream.CreateRead(filePath, context: context))
                using (var reader = new StreamReader(stream))
                using (var jsonReader = new JsonTextReader(reader))
                {
                    int depth = 0;
                    int tokensRead = 0;
                    bool hasContent = false;

                    // Read() runs before the limit test, so at most 100 tokens are processed; if
                    // the limit or the end of input comes first, the answer is whether any content
                    // token was seen.
                    while (jsonReader.Read() && tokensRead < MaxJsonTokens)
                    {
                        tokensRead++;

                        switch (jsonReader.TokenType)
                        {
                            case JsonToken.StartObject:
                            case JsonToken.StartArray:
                                if (!hasContent)
                                {
                                    hasContent = true;
                                }
                                depth++;
                                break;

                            case JsonToken.EndObject:
                            case JsonToken.EndArray:
                                // Depth counts open objects and arrays, so returning to zero
                                // closes the first top-level value: "[1,2]" succeeds at its
                                // closing bracket.
                                depth--;
                                // If we're back at depth 0 and we have content, it's likely JSON
                                if (depth == 0 && hasContent)
                                {
                                    return true;
                                }
                                break;

                            case JsonToken.PropertyName:
                            case JsonToken.String:
                            case JsonToken.Integer:
                            case JsonToken.Float:
                            case JsonToken.Boolean:
                            case JsonToken.Null:
                                // A lone scalar token also marks content, so input that yields one
                                // value and then ends still reports true.
                                if (!hasContent)
                                {
                                    hasContent = true;
                                }
                                break;
                        }
                    }

                    // If we found some JSON structure, consider it JSON
                    return hasContent;
                }
            }
            catch (JsonException)
            {
                return false; // Not valid JSON
            }
            catch (Exception)
            {
                return false; // File read error or other issue
            }
        }

        private static bool IsLikelyMarkdown(string filePath, IFileContext context = null)
        {
            // First, check by file extension for quick identification
            var extension = Path.GetExtension(filePath).ToLowerInvariant();
            // Lowercasing makes the extension check case-insensitive, so "README.MD" matches.
            if (extension == ".md" || extension == ".markdown" || extension == ".mdown" || 
                extension == ".mkdn" || extension == ".mkd")
            {
                return true;
            }

            // If no markdown extension, try to detect by content
            try
            {
                // Takes its own sample, separate from the one DetectFormat reads later.
                var lines = ReadSampleLines(filePath, context);
                return HasMarkdownPatterns(lines);
            }
            catch
            {
                return false;
            }
        }

        private static bool HasMarkdownPatterns(string[] lines)
        {
            if (lines.Length == 0) return false;

            var markdownScore = 0;
            var hasHeaders = false;
            // Only the first 15 non-blank sample lines are scored.
            var sampleLineCount = Math.Min(lines.Length, 15);

            // Check for YAML frontmatter (common in .md files)
            if (lines.Length >= 2 && lines[0].Trim() == "---")
            {
                // Front matter counts only when the first line is "---" and another "---" appears
                // among the next seven sample lines.
                for (int i = 1; i < Math.Min(lines.Length, 8); i++)
                {
                    if (lines[i].Trim() == "---")
                    {
                        hasHeaders = true; // YAML counts as header pattern
                        break;
                    }
                }
            }

            for (int i = 0; i < sampleLineCount; i++)
            {
                // Each line scores for at most one pattern, the first match in the chain below, so
                // a line with both ``` and ** earns 3, not 5.
                var line = lines[i];
                
                if (string.IsNullOrWhiteSpace(line)) continue;

                // ATX headers
                if (line[0] == '#' && line.Length > 1 && line[1] == ' ')
                {
                    // Headers lower the bar: "# Title" (2) plus "- item" (1) reaches 3 and is
                    // accepted, while without a header-like line ten points are needed, such as
                    // five lines containing **.
                    hasHeaders = true;
                    markdownScore += 2; // Higher weight for headers
                }
                // Lists (- *)
                else if ((line[0] == '-' || line[0] == '*') && line.Length > 1 && line[1] == ' ')
                {
                    markdownScore++;
                }
                // Blockquotes
                else if (line[0] == '>' && line.Length > 1)
                {
                    markdownScore++;
                }
                // Code blocks (fenced)
                else if (line.IndexOf("```") >= 0)
                {
                    hasHeaders = true;
                    markdownScore += 3;
                }
                // Bold patterns
                else if (line.IndexOf("**") >= 0)
                {
                    markdownScore += 2;
                }
                // Link patterns
                else if (line.IndexOf("](") >= 0)
                {
                    markdownScore += 2;
                }
                // Inline code
                else if (line.IndexOf("`") >= 0)
                {
                    markdownScore++;
                }
                // Tables (| separated columns)
                else if (line[0] == '|' && line.EndsWith("|"))
                {
                    // Split also counts the empty pieces outside the border pipes, so "|a|b|c|"
                    // gives 5 pieces and passes.
                    if (line.Split('|').Length >= 4) // At least 3 cells
                    {
                        hasHeaders = true;
                        markdownScore += 3;
                    }
                }
            }

            // High confidence: has headers or fenced code blocks
            if (hasHeaders && markdownScore >= 3)
                return true;
                
            // Otherwise require a high score
            if (markdownScore >= 10)
                return true;

            return false;
        }

        public class DetectionResult
        {
            public FileFormat Format { get; set; }
            /// <summary>
            /// Set only for Delimited results.
            /// </summary>
            public char? Delimiter { get; set; }
            /// <summary>
            /// Defaults to an empty list, so results other than FixedLength can be printed without
            /// a null check.
            /// </summary>
            public List<int> FieldBoundaries { get; set; } = new List<int>();

            public override string ToString()
            {
                return Format switch
                {
                    FileFormat.Delimited => $"Delimited (Delimiter: '{Delimiter}')",
                    FileFormat.FixedLength => $"Fixed-Length (Field Boundaries: {string.Join(", ", FieldBoundaries)})",
                    FileFormat.Markdown => "Markdown",
                    _ => Format.ToString()
                };
            }
        }

        public enum FileFormat
        {
            FixedLength,
            Delimited,
            Json,
            Markdown,
            Unknown
        }
    }
}
