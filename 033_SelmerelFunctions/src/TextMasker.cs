/*
 * Masks numbers in text by swapping each one, with any leading $, €, £ or ¥, for one of the same
 * shape whose digits are drawn at random, keeping the symbol, commas and decimal point.
 * ReplaceNumbersUniquely first maps each distinct matched text to a fresh replacement and then
 * rewrites the input through that map, so repeats of one number get the same masked text within a
 * call. All calls share one Random instance.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Selmerel.Core;

internal partial class TextMasker
{
    /// <summary>
    /// Any failure reaches the caller wrapped in a CPException, including the ArgumentNullException
    /// that Regex raises for null content.
    /// </summary>
    public static string Mask(string content)
    {
        try
        {
            return ReplaceNumbersUniquely(content); 
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    private static readonly Random random = new();

    /// <summary>
    /// The pattern takes one to three digits, then comma groups of exactly three, then an optional
    /// fraction; "12345" has no commas and so gives two matches, "123" and "45", each masked on its
    /// own.
    /// </summary>
    [GeneratedRegex(@"([$€£¥])?(\d{1,3}(,\d{3})*(\.\d+)?)")]
    private static partial Regex MyRegex();

    [GeneratedRegex("^[$€£¥]")]
    private static partial Regex MyRegex1();

    private static string ReplaceNumbersUniquely(string input)
    {
        var matches = MyRegex2().Matches(input);
        var uniqueNumbers = new Dictionary<string, string>();

        foreach (Match match in matches)
        {
            var originalNumber = match.Value;

            // The do-while draws again while the replacement is already a value in the map, so two
            // distinct originals never share masked text.
            if (!uniqueNumbers.ContainsKey(originalNumber))
            {
                string newNumber;
                do
                {
                    newNumber = GenerateNewNumber(originalNumber);
                } while (uniqueNumbers.ContainsValue(newNumber));

                uniqueNumbers[originalNumber] = newNumber;
            }
        }

        // MyRegex has the same pattern as MyRegex2, so every match here has a key built in the
        // loop above.
        return MyRegex().Replace(input, match => uniqueNumbers[match.Value]);
    }

    private static string GenerateNewNumber(string original)
    {
        var currencyMatch = MyRegex1().Match(original);
        var symbol = currencyMatch.Value;
        // Worked example: "$1,234.50" gives symbol "$", whole part "1,234" and decimal part "50",
        // which might come back as "$8,061.27".
        var parts = original[symbol.Length..].Split('.');
        var wholePart = parts[0];
        var decimalPart = parts.Length > 1 ? parts[1] : "";

        var newWholePart = ReplaceDigits(wholePart);
        var newDecimalPart = ReplaceDigits(decimalPart);

        var newNumber = newWholePart + (decimalPart.Length > 0 ? "." + newDecimalPart : "");

        return symbol + newNumber;
    }

    private static string ReplaceDigits(string input)
    {
        // Only digits are drawn again, each from 0 to 9, so commas survive and a leading digit may
        // become 0.
        return MyRegex3().Replace(input, _ => random.Next(10).ToString());
    }

    [GeneratedRegex(@"([$€£¥])?(\d{1,3}(,\d{3})*(\.\d+)?)")]
    private static partial Regex MyRegex2();

    [GeneratedRegex(@"\d")]
    private static partial Regex MyRegex3();
}
