/*
 * Text helpers for the index. One splits a name into space-separated words for the Keywords
 * column; the others turn a user's search text into an FTS query of prefix terms joined by NEAR.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.FullTextSearch;

internal static class SearchQueryHandler
{
    /// <summary>
    /// Inserts a space before an upper-case letter that follows a lower-case one or that ends an
    /// upper-case run, and before and after each run of digits. Examples: "Item12a" gives "Item 12
    /// a" and "XMLReader" gives "XML Reader". The capacity of twice the length leaves room for a
    /// space before every character.
    /// </summary>
    internal static string CreateSearchKeywordsFromFileName(string fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            return string.Empty;
        
        var resultFileName = new StringBuilder((fileName.Length * 2));
        resultFileName.Append(fileName[0]);

        bool numbersCondition = false;

        for (int i = 1; i < fileName.Length; i++)
        {
            if (char.IsUpper(fileName[i]))
            {
                if( (fileName[i - 1] != ' ' && !char.IsUpper(fileName[i - 1])) ||
                    (char.IsUpper(fileName[i - 1]) && i < (fileName.Length - 1) && !char.IsUpper(fileName[i + 1])) )
                {
                    resultFileName.Append(' ');
                }
            }

            if (char.IsDigit(fileName[i]))
            {
                if (fileName[i - 1] != ' ' && !char.IsDigit(fileName[i - 1]))
                {
                    resultFileName.Append(' ');
                    numbersCondition = true;
                }
            }
            else if (numbersCondition)
            {
                resultFileName.Append(' ');
                numbersCondition = false;
            }

            resultFileName.Append(fileName[i]);
        }

        return resultFileName.ToString();
    }

    private static string[] AddWildcardToTokens(string[] tokens)
    {
        var appendedWildcardTokens = tokens.Select(w => $"{w}*").ToArray();
        return appendedWildcardTokens;
    }

    private static string[] TokenizeString(string tokenizableString)
    {
        var result = tokenizableString.Split(FTSConstantsBase.STR_StringSeparators, StringSplitOptions.RemoveEmptyEntries);
        return result;
    }

    internal static string ModifyQueryForProximitySearch(string searchString, int proximity)
    {
        var tokens = TokenizeString(searchString);
        var wildCardAppendedTokens = AddWildcardToTokens(tokens);
        // NEAR/n matches terms at most n tokens apart. A single token gives just that term with
        // its wildcard, and no tokens give an empty quoted string.
        var finalquery = string.Join($" NEAR/{proximity} ", wildCardAppendedTokens);
        return $"'{finalquery}'";
    }
}
