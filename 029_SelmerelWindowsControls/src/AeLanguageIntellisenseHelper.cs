/*
 * Turns editor text changes in expression text into intellisense operations. Each change that is
 * not an autocomplete reparses the text up to the caret, finds the token at the caret and maps its
 * kind to a completion, member-access, parameter-info or empty operation from the builder. The
 * only state kept between calls is FunctionStartToken, the open bracket whose parameter info is
 * showing. Showing parameter info sets it and hiding it clears it, and the close-bracket and comma
 * handling compare tokens against it. HandleIntellisenseOn and CompletionResponseWithDefaultItems
 * are public, so another helper can drive this one with its own token.
 */
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AeLanguageIntellisenseHelper : LanguageIntellisenseHelper
    {
        /// <summary>
        /// Open bracket of the call whose parameter info is shown, or null when none is shown; its
        /// Previous token is taken as the function name.
        /// </summary>
        private LexerToken FunctionStartToken;
        private AeBuilder Builder;
        /// <summary>
        /// Builds its own AeBuilder from the interpreter and passes isParentOnly through to it.
        /// </summary>
        public AeLanguageIntellisenseHelper(NetInterpreter interpreter, bool isParentOnly = false) : this(new AeBuilder(interpreter, isParentOnly))
        {
        }

        public AeLanguageIntellisenseHelper(AeBuilder aeBuilder)
        {
            Builder = aeBuilder;
        }
        /// <summary>
        /// Parses the parser's text as an expression and does nothing when Parser is not an
        /// ExpressionParser. A LangException is caught and ignored, so half-typed input still
        /// reaches the token lookup.
        /// </summary>
        private void Compile()
        {
            try
            {
                (Parser as ExpressionParser)?.ParseExpression();
            }
            catch (LangException ex)
            {
                
            }
        }
        public override ILanguageResponse TextChanged(EditorTextChangedEventArgs args)
        {
            // Accepting a completion produces an empty response instead of a new round of
            // intellisense.
            if (args.ChangeType == ChangedTypes.AutoComplete)
                return new LanguageResponse();

            // The parser is rebuilt from CaretOffsetText on every change, and it is compiled
            // before GetCurrentToken looks up the token at the caret.
            Parser = InitializeParser(args.CaretOffsetText);
            Compile();
            var token = GetCurrentToken(args.CaretOffset);
            return HandleIntellisenseOn(token);
        }

        public ILanguageResponse HandleIntellisenseOn(LexerToken currentToken)
        {
            // Tokens that don't start an expression, or that have intellisense disabled, get an
            // empty response and leave FunctionStartToken as it was.
            if (currentToken == null || IgnoreIntellisenseOn(currentToken))
            {
                return new LanguageResponse();
            }

            var response = new LanguageResponse();

            // With no remembered function the name passed is an empty string.
            var tokenIsInParams = currentToken.IsInsideAFunction(FunctionStartToken?.Previous?.Text ?? string.Empty);

            // Leaving the argument list hides parameter info and clears FunctionStartToken before
            // the token's own operation is added. An open bracket typed outside the list can
            // therefore still set it again afterwards.
            if (!tokenIsInParams.found)
                response.AddOperation(HideParameterInfo());

            var operation = GetOperationBasedOnToken(currentToken);
            response.AddOperation(operation);

            return response;
        }

        private ILanguageOperation GetOperationBasedOnToken(LexerToken token)
        {
            // The guarded verbatim-prefix cases must come before the plain Identifier case, which
            // would otherwise catch them. An Eof token gets an operation only with the verbatim
            // prefix, and a close bracket only when it closes the remembered call.
            switch (token.Kind)
            {
                case LexerTokenKind.Eof when LexerHelpers.StartsIdentifierWithVerbatimPrefix(token):
                case LexerTokenKind.Identifier when LexerHelpers.StartsIdentifierWithVerbatimPrefix(token):
                    return PopulateIntellisenseForVerbatimPrefix(token);
                case LexerTokenKind.Identifier:
                    return PopulateIntellisenseForIdentifier();
                case LexerTokenKind.Period:
                    return PopulateIntellisenseForMemberAccess(token);
                case LexerTokenKind.OpenBracket:
                    return ShowFunctionParameterInfo(token);
                case LexerTokenKind.CloseBracket when IsFunctionCloseParenthesis(token):
                    return HideParameterInfo();
                case LexerTokenKind.Comma:
                    return ShowNextArgumentParameterInfo(token);
                default:
                    return new NullOperation();
            }
        }

        private ILanguageOperation PopulateIntellisenseForVerbatimPrefix(LexerToken token)
        {
            return Builder.PopulateIntellisenseForVerbatimPrefix(token);
        }

        /// <summary>
        /// True only when the bracket's matching open enclosure is the remembered bracket, so
        /// closing a nested bracket keeps parameter info open.
        /// </summary>
        private bool IsFunctionCloseParenthesis(LexerToken token)
        {
            return FunctionStartToken != null && FunctionStartToken.Equals(token.FindMatchingOpenEnclosure());
        }

        /// <summary>
        /// With a remembered call, a comma just moves the selection to the next argument. Otherwise
        /// the method looks outward for an enclosing call's open bracket and, when it finds one,
        /// shows that call's parameter info, which also remembers the bracket.
        /// </summary>
        private ILanguageOperation ShowNextArgumentParameterInfo(LexerToken token)
        {
            if (FunctionStartToken != null)
            {
                return new OpenParameterInfoOperation() { SelectNext = true };
            }

            var (_, matchingOpenToken) = token.IsInsideAFunction(FunctionStartToken?.Previous?.Text);
            return matchingOpenToken == null ? new NullOperation() : ShowFunctionParameterInfo(matchingOpenToken);
        }

        /// <summary>
        /// Remembers the open bracket and asks the builder for parameter info on the token before
        /// it.
        /// </summary>
        private ILanguageOperation ShowFunctionParameterInfo(LexerToken token)
        {
            FunctionStartToken = token;
            return Builder.ShowParameterInfo(token.Previous);
        }
        private ILanguageOperation PopulateIntellisenseForIdentifier()
        {
            return Builder.PopulateIntellisenseForIdentifier();
        }

        private ILanguageOperation PopulateIntellisenseForMemberAccess(LexerToken token)
        {
            return Builder.PopulateIntellisenseForMemberAccess(token);
        }

        /// <summary>
        /// CloseParameterInfo is static on AeBuilder, so hiding needs no builder state.
        /// </summary>
        private ILanguageOperation HideParameterInfo()
        {
            FunctionStartToken = null;

            return AeBuilder.CloseParameterInfo();
        }

        private bool IgnoreIntellisenseOn(LexerToken currentToken)
        {
            return !currentToken.StartsExpression() || !IsIntellisenseEnabled(currentToken);
        }

        /// <summary>
        /// Every token kind is enabled here, so only StartsExpression filters tokens.
        /// </summary>
        protected override bool IsIntellisenseEnabled(LexerToken token)
        {
            return true;
        }

        protected override ParserBase InitializeParser(string text)
        {
            return new ExpressionParser(text);
        }
        
        /// <summary>
        /// Wraps the builder's default completion list in a response, for callers that have no
        /// token at the caret.
        /// </summary>
        public ILanguageResponse CompletionResponseWithDefaultItems()
        {
            var response = new LanguageResponse();
            response.AddOperation(Builder.CompletionResponseWithDefaultItems());
            return response;
        }


    }
}
