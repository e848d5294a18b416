/*
 * Rewrites the escape handling of one input string. Each public method first adds characters to
 * the escape set and then runs ToLiteral, which walks the string one character at a time in one of
 * two modes: the plain mode drops backslashes that do not start a listed escape, and the brace
 * mode, switched on by ToLiteralForConstantString, puts backslashes before quotes and doubles
 * braces. The escape list is shared instance state and grows with each public call.
 */
namespace Selmerel.Parsers.Atl;

public class AtlStringLiteralProcessor
{
    /// <summary>
    /// Characters that keep a preceding backslash; the public methods add quote characters to it.
    /// </summary>
    private readonly IList<char> _escapeSequenceCharacters;
    private readonly string _stringToProcess;
    private bool _treatBraceAsEscape;

    public AtlStringLiteralProcessor(string input, bool treatBraceAsEscape = false)
    {
        _escapeSequenceCharacters = ['r', 'n', 't', '0', '\\', 'b'];
        _stringToProcess = input;
        _treatBraceAsEscape = treatBraceAsEscape;
    }

    private string ToLiteral(string input)
    {
        var stringBuilder = new System.Text.StringBuilder();

        var i = 0;
        while (i < input.Length)
        {
            if (_treatBraceAsEscape)
            {
                i = ProcessForBraceAsEscape(input, stringBuilder, i);
                continue;
            }

            i = ProcessLiteral(input, stringBuilder, i);
        }

        return stringBuilder.ToString();
    }

    private int ProcessLiteral(string input, System.Text.StringBuilder stringBuilder, int index)
    {
        var isCurrentCharacterBackSlash = input[index].Equals('\\');

        // A backslash is kept only before a character in the escape set or right after another
        // backslash; every other character is copied. So backslash-q becomes q, while backslash-n
        // stays as written.
        if (isCurrentCharacterBackSlash && ShouldAppendForwardSlash(input, index) || !isCurrentCharacterBackSlash)
        {
            stringBuilder.Append(input[index]);
        }

        index++;
        return index;
    }

    private int ProcessForBraceAsEscape(string input, System.Text.StringBuilder stringBuilder, int index)
    {
        var currentChar = input[index];

        var isCurrentCharacterBackSlash = currentChar.Equals('\\');
        var isOpenBrace = currentChar.Equals('{');
        var isCloseBrace = currentChar.Equals('}');

        // A single or double quote not already preceded by a backslash gets one, so a lone double
        // quote becomes a backslash followed by the quote.
        if ((currentChar.Equals('"') || currentChar.Equals('\'')) &&
            (index == 0 || !input[index - 1].Equals('\\')))
        {
            stringBuilder.Append('\\');
        }
        else if (isCurrentCharacterBackSlash && ShouldAppendForwardSlash(input, index))
        {
            // Together with the append below, this writes the backslash twice.
            stringBuilder.Append(currentChar);
        }
        else if (isOpenBrace || isCloseBrace)
        {
            // Braces come out twice because the append below adds the character again, so {x}
            // becomes {{x}}.
            stringBuilder.Append(currentChar);
        }
        else if (!isCurrentCharacterBackSlash && ShouldAppendForwardSlash(input, index))
        {
            stringBuilder.Append('\\');
        }

        // Every character is appended here, after whatever prefix the branches above added.
        stringBuilder.Append(currentChar);

        index++;

        return index;
    }

    private bool ShouldAppendForwardSlash(string input, int index)
    {
        bool startsWithEscapeSequenceCharacter =
            index != input.Length - 1 && _escapeSequenceCharacters.Any(escapeSequenceCharacter =>
                input[index + 1].Equals(escapeSequenceCharacter));

        // The index checks keep both neighbours in range: the last character has no next one and
        // the first has no previous one.
        return startsWithEscapeSequenceCharacter || index != 0 && input[index - 1].Equals('\\');
    }

    public string ToLiteralForUnEnclosedString()
    {
        _escapeSequenceCharacters.Add('"');
        return ToLiteral(_stringToProcess);
    }

    public string ToLiteralForQuotesEnclosedString()
    {
        // Input needs at least two characters or Substring throws; the outer quotes are removed
        // and the opening one joins the escape set.
        var trimmedStringToProcess = _stringToProcess.Substring(1, _stringToProcess.Length - 2);

        var firstCharacter = _stringToProcess.FirstOrDefault();

        _escapeSequenceCharacters.Add(firstCharacter);

        return ToLiteral(trimmedStringToProcess);
    }

    public string ToLiteralForConstantString()
    {
        // Switches this instance to brace mode for good, so later calls to the other methods also
        // use it.
        _treatBraceAsEscape = true;
        _escapeSequenceCharacters.Add('"');
        _escapeSequenceCharacters.Add('\'');
        return ToLiteral(_stringToProcess);
    }
}
