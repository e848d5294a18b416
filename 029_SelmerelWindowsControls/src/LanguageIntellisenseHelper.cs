/*
 * Base for intellisense helpers. Subclasses supply the parser, and the shared lookup finds the
 * token at the caret by following Previous links back from the parser's current token.
 */
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls;

public abstract class LanguageIntellisenseHelper : ILanguageIntellisenseHelper
{
    protected ParserBase Parser;

    public EditorTokenList TokenList { get; init; }

    public virtual ILanguageResponse TextChanged(EditorTextChangedEventArgs args)
    {
        return new LanguageResponse();
    }

    protected abstract bool IsIntellisenseEnabled(LexerToken token);

    protected abstract ParserBase InitializeParser(string text);

    /// <summary>
    /// Returns the first match found walking backward, which is the latest matching token. Returns
    /// null when there is no parser or no token matches.
    /// </summary>
    private LexerToken? GetTokenWhen(Func<LexerToken, bool> inSelection)
    {
        var previousToken = Parser?.CurrentToken;

        while (previousToken != null)
        {
            if (inSelection(previousToken))
            {
                return previousToken;
            }

            previousToken = previousToken.Previous;
        }

        return null;
    }

    /// <summary>
    /// The start offset is excluded and the end offset included. For a token spanning 4 to 7, caret
    /// 4 misses it and caret 7 hits it.
    /// </summary>
    protected LexerToken? GetCurrentToken(int caretOffset)
    {
        return GetTokenWhen(token =>
            caretOffset > token.TextRange.StartOffset &&
            caretOffset <= token.TextRange.EndOffset);
    }
}
