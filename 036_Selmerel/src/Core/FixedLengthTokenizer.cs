/*
 * Splits a line of fixed-width text into column strings, using column start offsets given once at
 * construction. Each column's length is the gap to the next start offset, and each split returns
 * one string per column, trimmed unless trimming was turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

public class FixedLengthTokenizer
{
    private readonly int[] Lengths;
    private readonly int[] StartPositions;
    private readonly bool TrimTokens;

    public FixedLengthTokenizer(int[] startPositions, bool trimTokens = true)
    {
        StartPositions = startPositions;
        // Lengths are worked out once here. Example: starts {0, 5, 12} give lengths {5, 7, -1}.
        // The last column has no following start, so it gets -1, and that marker is what
        // SafeSubstring receives.
        Lengths = CalculateLengths(StartPositions);
        TrimTokens = trimTokens;
    }

    public IReadOnlyCollection<string> SplitFixedLength(string str)
    {
        // Null or empty input yields no tokens at all, not one empty token per column.
        if (string.IsNullOrEmpty(str))
        {
            return Array.Empty<string>();
        }

        var tokens = new List<string>();

        var startPositions = StartPositions.ToArray();

        for (var i = 0; i < startPositions.Length; i++)
        {
            var token = str.SafeSubstring(startPositions[i], Lengths[i]);

            token = TrimTokens ? token.Trim() : token;

            tokens.Add(token);
        }

        return tokens;
    }

    private static int[] CalculateLengths(int[] positions)
    {
        var lengths = new int[positions.Length];

        for (var i = 0; i < positions.Length; i++)
        {
            if (i + 1 < positions.Length)
            {
                lengths[i] = positions[i + 1] - positions[i];
            }
            else
            {
                lengths[i] = -1;
            }
        }

        return lengths;
    }
}
