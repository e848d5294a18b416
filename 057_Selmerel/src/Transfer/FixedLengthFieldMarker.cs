/*
 * Guesses column start positions for fixed-width text from sample lines. GetMarkers draws on three
 * sources. The first is positions after runs of two or more blanks, taken from the densest data
 * row and then from the header row. The second is the start and end of a boolean or date-time
 * value that most lines share at one place. It then drops markers whose column would be blank in
 * every data row, ensures 0 is present and sorts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selmerel.Transfer;

public class FixedLengthFieldMarker
{
    public FixedLengthFieldMarker(bool firstRowContainsHeader)
    {
        FirstRowContainsHeader = firstRowContainsHeader;
    }

    public bool FirstRowContainsHeader { get; }

    /// <summary>
    /// Example: with no header and densest row "ab  cd   ef", the spacing scan yields 4 and 9, so
    /// the result is [0, 4, 9] if no typed value adds markers and no column is blank.
    /// </summary>
    public List<int> GetMarkers(List<string> text)
    {
        var markers = new List<int>();
        if (text.Count == 0)
            return markers;

        // The header is left out of the density and blank checks, but the full text, header
        // included, is searched for typed values.
        var dataRows = FirstRowContainsHeader ? text.Skip(1).ToList() : text;
        var representativeLine = TakeRepresentativeLines(dataRows).LastOrDefault();
        if (representativeLine != null)
            UpdateMarkers(markers, representativeLine);

        if (FirstRowContainsHeader)
            UpdateMarkers(markers, text.First());

        markers.AddRange(AutoMarkThroughDataTypes(text));
        RemoveMarkersWithBlankCharacters(dataRows, markers);

        if (!markers.Contains(0))
            markers.Add(0);

        markers.Sort();
        return markers;
    }

    /// <summary>
    /// Returns each row whose non-space count reaches the running maximum, so the last one returned
    /// is the last row with the overall maximum; tabs count as non-space here.
    /// </summary>
    private static IEnumerable<string> TakeRepresentativeLines(IEnumerable<string> rows)
    {
        var lines = new List<string>();
        var maxCount = 0;
        foreach (var row in rows)
        {
            var count = row.Count(t => t != ' ');
            if (count > maxCount)
            {
                maxCount = count;
                lines.Add(row);
            }
            else if (count == maxCount)
            {
                lines.Add(row);
            }
        }

        return lines;
    }

    /// <summary>
    /// A single blank is treated as part of a value; only two or more consecutive whitespace
    /// characters open a column at the next non-blank position. A run starting at position 0 adds
    /// no marker. After a new marker, i jumps to it so the rest of the run is not rescanned.
    /// </summary>
    private void UpdateMarkers(List<int> list, string line)
    {
        for (var i = 0; i < line.Length; i++)
        {
            var character = line[i];
            if (char.IsWhiteSpace(character) && i + 1 < line.Length && char.IsWhiteSpace(line[i + 1]))
            {
                var firstNonBlank = GetFirstNonBlank(line, i + 1);
                if (firstNonBlank >= 0 && !list.Contains(firstNonBlank))
                {
                    if (i != 0 && !list.Contains(firstNonBlank))
                        list.Add(firstNonBlank);

                    i = firstNonBlank;
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when only whitespace remains, so trailing blanks add no marker.
    /// </summary>
    private int GetFirstNonBlank(string line, int startAt)
    {
        for (var i = startAt; i < line.Length; i++)
        {
            if (!char.IsWhiteSpace(line[i]))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Each pattern adds at most one start and end pair, and the last end is dropped when only
    /// blanks follow it in the last line.
    /// </summary>
    private IEnumerable<int> AutoMarkThroughDataTypes(List<string> text)
    {
        var patterns = new List<Regex>
        {
            new Regex("true|false", RegexOptions.IgnoreCase),
            new Regex(@"(0?[1-9]|1[012])([-/])(0?[1-9]|[12][0-9]|3[01])\2((19|20)\d\d)\s+(0?[1-9]|1[0-2]):([0-5][0-9])(:[0-5][0-9])?(\s+[AP]M)", RegexOptions.IgnoreCase)
        };

        var indexes = new List<int>();
        foreach (var pattern in patterns)
            indexes.AddRange(GetRegexMatchedIndexes(text, pattern));

        RemoveLastItemIfBlankSpacesAfter(text, indexes);
        return indexes;
    }

    /// <summary>
    /// Markers are checked in ascending order, each against the slice that runs from the previous
    /// marker. A marker is removed when every data row long enough gives a blank slice, and also
    /// when no row reaches it. A repeated marker sees only empty slices, so its second copy is
    /// removed.
    /// </summary>
    private static void RemoveMarkersWithBlankCharacters(List<string> text, List<int> matchedIndexes)
    {
        if (matchedIndexes.Count <= 0)
            return;

        var startingIndex = 0;
        var blankMarkers = new List<int>();
        foreach (var index in matchedIndexes.OrderBy(x => x).ToList())
        {
            var segments = text.Where(line => line.Length >= index)
                .Select(line => line.Substring(startingIndex, index - startingIndex))
                .ToList();

            var blankCount = segments.Count(string.IsNullOrWhiteSpace);
            if (blankCount == segments.Count)
                blankMarkers.Add(index);

            startingIndex = index;
        }

        foreach (var marker in blankMarkers)
            matchedIndexes.Remove(marker);
    }

    /// <summary>
    /// Percentage is the share of all lines, blank ones included in the divisor, that match at that
    /// place. Example: (12, 4) matching in 6 of 10 lines scores 0.6 and adds 12 and 16, while 5 of
    /// 10 adds nothing. With no matches MaxBy gives null and nothing is added.
    /// </summary>
    private IEnumerable<int> GetRegexMatchedIndexes(IReadOnlyCollection<string> textData, Regex regex)
    {
        var matches = textData.Where(line => !string.IsNullOrEmpty(line.Trim()))
            .SelectMany(line => GetMatchedIndexes(line, regex).Distinct())
            .ToList();

        var indexes = new List<int>();
        var bestMatch = matches.Distinct()
            .Select(x => new
            {
                Index = x.Item1,
                Length = x.Item2,
                Percentage = (float)textData.Where(line => line.Length >= x.Item1 + x.Item2)
                    .Select(line => line.Substring(x.Item1, x.Item2))
                    .Count(regex.IsMatch) / textData.Count
            })
            .MaxBy(x => x.Percentage);

        if (bestMatch?.Percentage > 0.5)
            indexes.AddRange(new[] { bestMatch.Index, bestMatch.Index + bestMatch.Length });

        return indexes;
    }

    private static void RemoveLastItemIfBlankSpacesAfter(IEnumerable<string> text, IList<int> matchedIndexes)
    {
        if (matchedIndexes.Count <= 0)
            return;

        var lastIndex = matchedIndexes.Last();
        var lastLine = text.Last();
        // An end index at or past the end of the last line is kept.
        if (lastIndex >= lastLine.Length)
            return;

        var rest = lastLine.Substring(lastIndex);
        if (string.IsNullOrWhiteSpace(rest))
            matchedIndexes.RemoveAt(matchedIndexes.Count - 1);
    }

    private static IEnumerable<(int, int)> GetMatchedIndexes(string line, Regex regex)
    {
        var matches = regex.Matches(line);
        var indexes = new List<(int, int)>();
        foreach (System.Text.RegularExpressions.Match match in matches)
        {
            var index = match.Index;
            // Only matches not preceded by a space or tab count (a column after blanks is marked by
            // the spacing scan already); a match at position 0 is ignored too.
            if (index != 0 && line[index - 1] != ' ' && line[index - 1] != '\t' &&
                !indexes.Contains((index, match.Length)))
                indexes.Add((index, match.Length));
        }

        return indexes;
    }
}
