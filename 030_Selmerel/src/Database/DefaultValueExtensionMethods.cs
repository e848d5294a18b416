namespace Selmerel.Database;

/// <summary>
/// Extension methods for column default values read from a database catalog.
/// </summary>
public static class DefaultValueExtensionMethods
{
    /// <summary>
    /// Removes the parentheses that enclose a default value as SQL Server reports it, e.g.
    /// "((0))" gives "0" and "('abc')" gives "'abc'". Parentheses that belong to the value, as in
    /// "(getdate())" giving "getdate()", are kept.
    /// </summary>
    public static string TrimDefaultValue(this string defaultValue)
    {
        if (defaultValue == null)
            return null;

        var value = defaultValue.Trim();
        while (value.Length >= 2 && value[0] == '(' && value[^1] == ')' && EnclosesAll(value))
        {
            value = value.Substring(1, value.Length - 2).Trim();
        }

        return value;
    }

    /// <summary>
    /// True when the opening parenthesis at the start closes at the very end of the text.
    /// </summary>
    private static bool EnclosesAll(string value)
    {
        var depth = 0;
        var inQuotes = false;
        for (var i = 0; i < value.Length; i++)
        {
            var c = value[i];
            if (c == '\'')
                inQuotes = !inQuotes;
            if (inQuotes)
                continue;

            if (c == '(')
                depth++;
            else if (c == ')')
            {
                depth--;
                if (depth == 0)
                    return i == value.Length - 1;
            }
        }

        return false;
    }
}
