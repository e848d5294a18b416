/*
 * Turns an editor text change into an intellisense response for interpolated text. It reparses the
 * text before the caret, finds the token under the caret, and maps that token's kind to an
 * operation from the builder. The parse must run before the token lookup, because the lookup walks
 * back from the parser's current token.
 */
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls;

internal class InterpolatedIntellisenseHelper : LanguageIntellisenseHelper
{
    private AeBuilder _builder;

    public InterpolatedIntellisenseHelper(NetInterpreter interpreter, bool isParentOnly = false)
    {
        _builder = new AeBuilder(interpreter, isParentOnly);
    }

    protected override bool IsIntellisenseEnabled(LexerToken token)
    {
        return true;
    }

    protected override ParserBase InitializeParser(string text)
    {
        return new InterpolatedParser(text);
    }

    public override ILanguageResponse TextChanged(EditorTextChangedEventArgs args)
    {
        // An autocomplete insertion returns an empty response without reparsing anything.
        if (args.ChangeType == ChangedTypes.AutoComplete)
        {
            return new LanguageResponse();
        }

        // A new parser is built from the caret text on every change, so no parser state carries
        // over between edits.
        Parser = InitializeParser(args.CaretOffsetText);
        Compile();

        var currentToken = GetCurrentToken(args.CaretOffset);
        return ShowIntellisenseOn(currentToken);
    }

    private ILanguageResponse ShowIntellisenseOn(LexerToken? currentToken)
    {
        if (currentToken == null)
        {
            return new LanguageResponse();
        }

        var response = new LanguageResponse();
        response.AddOperation(GetOperationsBasedOnToken(currentToken));

        return response;
    }

    private ILanguageOperation GetOperationsBasedOnToken(LexerToken token)
    {
        // For a left parenthesis, the previous token is passed to the builder so it can show
        // parameter info for it. Comma and identifier both repopulate identifier completion. Any
        // other kind yields a NullOperation.
        return token.Kind switch
        {
            LexerTokenKind.LeftParen => _builder.ShowParameterInfo(token.Previous),
            LexerTokenKind.RightParen => AeBuilder.CloseParameterInfo(),
            LexerTokenKind.Period => _builder.PopulateIntellisenseForMemberAccess(token),
            LexerTokenKind.Comma => _builder.PopulateIntellisenseForIdentifier(),
            LexerTokenKind.Identifier => _builder.PopulateIntellisenseForIdentifier(),
            _ => new NullOperation()
        };
    }

    private void Compile()
    {
        // A LangException is swallowed, so text that fails to parse still goes on to the token
        // lookup and the intellisense request.
        try
        {
            // Append Tokens if parsed successfully
            (Parser as InterpolatedParser)?.ParseInterpolated();
        }
        catch (LangException)
        {
            // Do Nothing
        }
    }
}
