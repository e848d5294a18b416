/*
 * Derives a line pattern from sample report lines. The positive lines are folded by UpdateMatrix
 * into a matrix whose row 0 is read out as text, with unfilled and noMatch cells as blanks.
 * ApplyNegatives then downgrades at most one column so that the negative lines fail. Build finally
 * either turns literal digits and letters into classes or, for a weak pattern, blanks further
 * columns.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selmerel.Transfer;

class RegionPatternBuilder : MatrixBuilderBase
{
    private static char noMatch = '\xFF';
    public RegionPatternBuilder(int maxLineLength) : base(maxLineLength, 1) { }

    public string Build(ReportLine[] lines, ReportLine[] negativeLines, bool buildWeak = false)
    {
        var matrix = InitializeMatrix(1);

        foreach (var line in lines)
            UpdateMatrix(matrix, new[] { line.Text });

        var patternBuilder = new System.Text.StringBuilder(MaxLineLength);

        for (var i = 0; i < MaxLineLength; ++i)
            patternBuilder.Append(matrix[0, i]);

        // Columns no line reached ('\0') and noMatch cells both become spaces, which both later
        // passes skip.
        var patternText = patternBuilder.ToString()
                                        .Replace(noMatch, ' ')
                                        .Replace('\0', ' ');

        patternText = ApplyNegatives(lines, negativeLines, patternText);

        return
            buildWeak
            ? GetWeakPattern(lines, negativeLines, patternText)
            : GetUpGrades(patternText);
    }

    /// <summary>
    /// Digits become PatternMatrixChar.Numeric and ASCII letters become PatternMatrixChar.Alpha.
    /// The regex tests a one-character string, so other letters, spaces and marks are copied
    /// unchanged; "7Q-" gives Numeric, Alpha, '-'.
    /// </summary>
    private string GetUpGrades(string patternText)
    {
        var grades = string.Empty;

        foreach (var c in patternText)
            if (char.IsDigit(c))
                grades += PatternMatrixChar.Numeric;
            else if (Regex.IsMatch(Convert.ToString(c), @"^[a-zA-Z]*$"))
                grades += PatternMatrixChar.Alpha;
            else
                grades += c;

        return grades;
    }

    /// <summary>
    /// Blanks columns greedily from the last to the first, testing each against the pattern already
    /// thinned. A blank is kept only while every positive line still matches and no negative line
    /// does.
    /// </summary>
    private static string GetWeakPattern(in ReportLine[] lines, in ReportLine[] negativeLines, string pattern)
    {
        var newPattern = pattern;

        for (var i = pattern.Length - 1; i >= 0; --i)
        {
            var c = pattern[i];

            if (c == ' ')
                continue;

            var newPrefixText = newPattern.SetAt(i, ' ');
            var newPrefixPattern = new LinePattern { PatternText = newPrefixText };

            if (!lines.All(line => newPrefixPattern.IsMatch(line.Text)))
                continue;

            if (negativeLines.Length > 0 && negativeLines.Any(line => newPrefixPattern.IsMatch(line.Text)))
                continue;

            newPattern = newPrefixText;
        }

        return newPattern;
    }

    /// <summary>
    /// Tries each column's downgrades from the rightmost column leftwards and returns at the first
    /// candidate that keeps every positive line and rejects every negative one, so at most one
    /// column changes. Without such a candidate the pattern is returned as given.
    /// </summary>
    private static string ApplyNegatives(in ReportLine[] lines, in ReportLine[] negativeLines, string patternText)
    {
        if (negativeLines.Length == 0)
            return patternText;

        var negativePattern = patternText;

        for (var i = patternText.Length - 1; i >= 0; --i)
        {
            var c = patternText[i];

            if (c == ' ' || c == noMatch)
                continue;

            var downgrades = GetDowngrades(c);

            foreach (var downgrade in downgrades)
            {
                var prefixText = negativePattern.SetAt(i, downgrade);
                var newPrefixPattern = new LinePattern { PatternText = prefixText };

                if (!lines.All(line => newPrefixPattern.IsMatch(line.Text)))
                    continue;

                if (negativeLines.Any(line => newPrefixPattern.IsMatch(line.Text)))
                    continue;

                negativePattern = prefixText;
                return negativePattern;
            }
        }

        return negativePattern;
    }

    /// <summary>
    /// ApplyNegatives keeps the first candidate that works, so this order is the preference:
    /// NonBlank tries AlphaNumeric, then Alpha, then Numeric, then noMatch.
    /// </summary>
    private static char[] GetDowngrades(char c)
    {
        var downgrades = c switch
        {
            PatternMatrixChar.Alpha => new[] { noMatch },
            PatternMatrixChar.Numeric => new[] { noMatch },
            PatternMatrixChar.AlphaNumeric => new[]
            {
                PatternMatrixChar.Alpha, PatternMatrixChar.Numeric, noMatch
            },
            PatternMatrixChar.Blank => new[] { noMatch },
            PatternMatrixChar.NonBlank => new[]
            {
                PatternMatrixChar.AlphaNumeric, PatternMatrixChar.Alpha, PatternMatrixChar.Numeric, noMatch
            },
            _ => new[] { noMatch }
        };

        return downgrades;
    }
    protected override char GetMatrixChar(char mc, char lc)
    {
        return PatternMatrixChar.GetPatternMatrixChar(mc, lc);
    }
}
