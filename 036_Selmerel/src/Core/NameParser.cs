namespace Selmerel.Core;

/// <summary>
/// Splits a personal name into prefix, first, middle, last and suffix. Both "First Middle Last" and
/// "Last, First Middle" orders are read. A text naming two people joined by "and" or "&amp;"
/// ("John and Mary Smith", "Mr. and Mrs. John Smith") gives two entries; a person written without a
/// last name shares the other's.
/// </summary>
public static class NameParser
{
    private static readonly HashSet<string> Prefixes = new(StringComparer.OrdinalIgnoreCase)
    {
        "mr", "mrs", "ms", "miss", "mx", "dr", "prof", "professor", "rev", "reverend", "fr", "father",
        "sir", "dame", "lord", "lady", "hon", "honorable", "capt", "captain", "col", "colonel", "gen",
        "general", "lt", "maj", "major", "sgt", "judge", "pastor", "rabbi", "sister", "brother"
    };

    private static readonly HashSet<string> Suffixes = new(StringComparer.OrdinalIgnoreCase)
    {
        "jr", "sr", "ii", "iii", "iv", "v", "vi", "2nd", "3rd", "phd", "ph.d", "md", "m.d", "dds", "dvm",
        "esq", "cpa", "rn", "jd", "j.d", "mba", "ret"
    };

    private static readonly HashSet<string> LastNameParticles = new(StringComparer.OrdinalIgnoreCase)
    {
        "van", "von", "der", "den", "de", "del", "della", "di", "da", "du", "la", "le", "st", "st.", "ter", "ten", "bin", "ibn", "al"
    };

    private static readonly string[] Conjunctions = { " and ", " & ", "&" };

    /// <summary>
    /// The people named in the text, in order; an empty array for a blank text.
    /// </summary>
    public static ParsedName[] Parse(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return Array.Empty<ParsedName>();

        var parts = SplitPeople(name.Trim());
        var names = parts.Select(ParseOne).Where(n => n != null).ToList();

        if (names.Count == 2)
        {
            ShareMissingParts(names[0], names[1]);
            ShareMissingParts(names[1], names[0]);
        }

        return names.ToArray();
    }

    private static List<string> SplitPeople(string text)
    {
        foreach (var conjunction in Conjunctions)
        {
            var index = text.IndexOf(conjunction, StringComparison.OrdinalIgnoreCase);
            if (index <= 0 || index + conjunction.Length >= text.Length)
                continue;

            var first = text.Substring(0, index).Trim();
            var second = text.Substring(index + conjunction.Length).Trim();
            if (first.Length > 0 && second.Length > 0)
                return new List<string> { first, second };
        }

        return new List<string> { text };
    }

    /// <summary>
    /// "Mr. and Mrs. John Smith": the first person, given only a prefix, takes the other's first and
    /// last name; "John and Mary Smith": the first person, given only a first name, takes the last.
    /// </summary>
    private static void ShareMissingParts(ParsedName target, ParsedName source)
    {
        if (target.FirstName == null && target.LastName == null)
        {
            target.FirstName = source.FirstName;
            target.MiddleName ??= source.MiddleName;
            target.LastName = source.LastName;
        }
        else if (target.LastName == null)
        {
            target.LastName = source.LastName;
        }
    }

    private static ParsedName ParseOne(string text)
    {
        var result = new ParsedName();
        var segments = text.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        if (segments.Count == 0)
            return null;

        // Trailing comma segments made only of suffixes ("John Smith, Jr.", "Smith, John, PhD").
        var suffixes = new List<string>();
        while (segments.Count > 1 && Tokens(segments[segments.Count - 1]).All(IsSuffix))
        {
            suffixes.Insert(0, segments[segments.Count - 1]);
            segments.RemoveAt(segments.Count - 1);
        }

        List<string> tokens;
        List<string> lastTokens = null;
        if (segments.Count > 1)
        {
            // "Last, First Middle"
            lastTokens = Tokens(segments[0]);
            tokens = Tokens(string.Join(" ", segments.Skip(1)));
        }
        else
        {
            tokens = Tokens(segments[0]);
        }

        var prefixes = new List<string>();
        while (tokens.Count > 0 && IsPrefix(tokens[0]))
        {
            prefixes.Add(tokens[0]);
            tokens.RemoveAt(0);
        }

        var tailSuffixes = new List<string>();
        var lastSource = lastTokens ?? tokens;
        while (lastSource.Count > 1 && IsSuffix(lastSource[lastSource.Count - 1]))
        {
            tailSuffixes.Insert(0, lastSource[lastSource.Count - 1]);
            lastSource.RemoveAt(lastSource.Count - 1);
        }

        suffixes.InsertRange(0, tailSuffixes);

        if (lastTokens != null)
        {
            result.LastName = Join(lastTokens);
            TakeFirstAndMiddle(result, tokens);
        }
        else if (tokens.Count == 1)
        {
            // "Mr. Smith" names the last name; a lone word without a prefix is taken as a first name.
            if (prefixes.Count > 0)
                result.LastName = tokens[0];
            else
                result.FirstName = tokens[0];
        }
        else if (tokens.Count > 1)
        {
            // The last name starts at the earliest particle after the first name ("Ludwig van
            // Beethoven"), else it is the last word.
            var lastStart = tokens.Count - 1;
            while (lastStart > 1 && LastNameParticles.Contains(tokens[lastStart - 1]))
                lastStart--;

            result.LastName = Join(tokens.Skip(lastStart));
            TakeFirstAndMiddle(result, tokens.Take(lastStart).ToList());
        }

        result.Prefix = prefixes.Count > 0 ? Join(prefixes) : null;
        result.Suffix = suffixes.Count > 0 ? string.Join(", ", suffixes) : null;

        if (result.Prefix == null && result.FirstName == null && result.LastName == null && result.Suffix == null)
            return null;

        return result;
    }

    private static void TakeFirstAndMiddle(ParsedName result, List<string> tokens)
    {
        if (tokens.Count == 0)
            return;

        result.FirstName = tokens[0];
        if (tokens.Count > 1)
            result.MiddleName = Join(tokens.Skip(1));
    }

    private static List<string> Tokens(string text)
    {
        return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    private static string Join(IEnumerable<string> tokens)
    {
        var text = string.Join(" ", tokens);
        return text.Length > 0 ? text : null;
    }

    private static bool IsPrefix(string token)
    {
        return Prefixes.Contains(token.TrimEnd('.'));
    }

    private static bool IsSuffix(string token)
    {
        return Suffixes.Contains(token.TrimEnd('.'));
    }
}
