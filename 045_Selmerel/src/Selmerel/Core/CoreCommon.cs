/*
 * Validates identifier-like names by Unicode category. The first character must be a letter,
 * connector punctuation or currency symbol. Each later character must be a letter, number,
 * connector or currency symbol, and IsValidNameForRest also accepts dash punctuation. Both public
 * checks share ValidateFirstCharacter and the category helpers, and both reject any later
 * character whose code appears in the parenthesis list. Null or empty input is rejected before any
 * character is read.
 */
using System.Globalization;
using Selmerel.Localization;

namespace Selmerel.Core;

public class CoreCommon
{
    /// <summary>
    /// Verifies that the given string conforms to the rules of a name
    /// </summary>
    /// <param name="name">The string value to validate</param>
    /// <returns>True if the string conforms to the rule and false otherwise</returns>
    public static bool IsValidName(string name)
    {
        // This check must come first because ValidateFirstCharacter reads index 0 without a length
        // check.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        if (!ValidateFirstCharacter(name))
        {
            return false;
        }

        // Starts at 1 because index 0 was already checked by ValidateFirstCharacter; for example
        // "a1" passes (letter, then decimal digit) while "1a" fails there.
        for (int i = 1; i < name.Length; i++)
        {
            UnicodeCategory charNameCategory = CharUnicodeInfo.GetUnicodeCategory(name, i);

            if (!IsValidCharacter(charNameCategory) || IsSpaceSeparator(charNameCategory) || IsOpenClosePunctuation(name[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same steps as IsValidName, but each later character may also be dash punctuation, so
    /// "order-item" passes here while IsValidName rejects it.
    /// </summary>
    public static bool IsValidNameForRest(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        if (!ValidateFirstCharacter(name))
        {
            return false;
        }

        for (int i = 1; i < name.Length; i++)
        {
            var charNameCategory = CharUnicodeInfo.GetUnicodeCategory(name, i);

            var isValidCharacter = IsLetter(charNameCategory)
                || IsDigit(charNameCategory)
                || IsConnectorPunctuation(charNameCategory)
                || IsCurrencySymbol(charNameCategory)
                || IsDashPunctuation(charNameCategory);

            if (!isValidCharacter || IsSpaceSeparator(charNameCategory) || IsOpenClosePunctuation(name[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reads index 0 only, so callers must reject null or empty input first. Numbers are not
    /// allowed here, which means a name can't start with a digit.
    /// </summary>
    private static bool ValidateFirstCharacter(string name)
    {
        var firstCharCategory = CharUnicodeInfo.GetUnicodeCategory(name, 0);

        return IsLetter(firstCharCategory) || IsConnectorPunctuation(firstCharCategory) || IsCurrencySymbol(firstCharCategory);
    }
        
    /// <summary>
    /// Code points are written as four uppercase hex digits to match the format produced by
    /// IsOpenClosePunctuation. A new list is built on each call.
    /// </summary>
    private static List<string> GetParenthesisUnicodes()
    {
        return new List<string>
        {
            "0028", "207D", "208D", "27EE", "2985", "2E28", "FE59", "FF08", "FF5F", "2768", "276A",
            "2772", "FD3F", "0029", "207E", "208E", "2769", "276B", "2773", "27EF", "207D", "207D", 
            "207D", "207D", "207D"
        };
    }
        
    private static bool IsOpenClosePunctuation(char c)
    {
        // Formats the UTF-16 code unit as four uppercase hex digits, so '(' (40) becomes "0028"
        // and can be matched against the list by string equality.
        var unicodeString = ((int) c).ToString("X4");

        return GetParenthesisUnicodes().Contains(unicodeString);
    }
        
    private static bool IsSpaceSeparator(UnicodeCategory category)
    {
        return category == UnicodeCategory.SpaceSeparator;
    }

    /// <summary>
    /// Character set for later positions in IsValidName; IsValidNameForRest builds its own set
    /// inline with dash punctuation added.
    /// </summary>
    private static bool IsValidCharacter(UnicodeCategory chrCategory)
    {
        return IsLetter(chrCategory) || IsDigit(chrCategory) || IsConnectorPunctuation(chrCategory) || IsCurrencySymbol(chrCategory);
    }

    private static bool IsLetter(UnicodeCategory category)
    {
        return category is UnicodeCategory.UppercaseLetter or UnicodeCategory.LowercaseLetter or UnicodeCategory.TitlecaseLetter or UnicodeCategory.ModifierLetter or UnicodeCategory.OtherLetter;
    }

    private static bool IsDigit(UnicodeCategory category)
    {
        // Letter numbers and other numbers count as digits too, so a Roman numeral character or a
        // superscript two is accepted like '7'.
        return category is UnicodeCategory.DecimalDigitNumber or UnicodeCategory.LetterNumber or UnicodeCategory.OtherNumber;
    }

    private static bool IsConnectorPunctuation(UnicodeCategory category)
    {
        // Connector punctuation includes the underscore, so "_id" and "a_b" pass.
        return category == UnicodeCategory.ConnectorPunctuation;
    }

    private static bool IsDashPunctuation(UnicodeCategory category)
    {
        return category == UnicodeCategory.DashPunctuation;
    }
        
    private static bool IsCurrencySymbol(UnicodeCategory category)
    {
        return category == UnicodeCategory.CurrencySymbol;
    }
}
