/*
 * Expression intellisense in which the token under the caret decides what to show after each key
 * press. Dot and qualified-name tokens fill the completion list. An open bracket shows parameter
 * info for the function named by the token before it, a comma moves to the next parameter, and the
 * close bracket matching the tracked call hides the info. FunctionStartToken holds the open
 * bracket whose parameter info is showing, and it is cleared when IsInsideAFunction reports that
 * the caret token is outside a function. All popups go through the ExpressionIntellisenseBuilder.
 */
using Selmerel.Parser;
using Selmerel.RulesEngine;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public class IntellisenseHelperExpression : IntellisenseHelper
    {
        public IntellisenseHelperExpression(LanguageEditorManagerWPF manager, NetInterpreter interpreter, bool isParentOnly, 
            bool identifiersOnly = false) 
            : base(manager)
        {
            ExpressionIntellisenseBuilder = new ExpressionIntellisenseBuilder(manager, interpreter, isParentOnly,
                identifiersOnly);
        }

        public IntellisenseHelperExpression(ExpressionIntellisenseBuilder builder) : base(builder.EditorManager)
        {
            ExpressionIntellisenseBuilder = builder;
        }

        private ExpressionIntellisenseBuilder ExpressionIntellisenseBuilder { get; }

        protected override ParserBase InitializeParser()
        {
            return new ExpressionParser(Text);
        }

        protected override void Parse()
        {
            // Parsing happens only when the parser is the ExpressionParser created by
            // InitializeParser.
            if (Parser is ExpressionParser parser) parser.ParseExpression();
        }

        public override void SelectionChanged()
        {
            base.SelectionChanged();
            var token = GetCurrentToken(GetTokenList());
            if (token == null) return;

            var funcInfoArgs = token.IsInsideAFunction(FunctionStartToken?.Previous?.Text ?? string.Empty);

            if (!funcInfoArgs.Item1)
            {
                HideFunctionParameterInfo();
            }
        }

        public void ShowDefaultIntellisense() => ExpressionIntellisenseBuilder.ShowDefaultIntellisense();

        public override void KeyTyped(EditorSnapshotChangedEventArgs e)
        {
            base.KeyTyped(e);

            var token = GetCurrentToken();

            HandleExpressionIntellisenseOn(token);
        }

        public void HandleExpressionIntellisenseOn(LexerToken currentToken)
        {
            if (currentToken == null)
            {
                return;
            }

            // Only tokens that start an expression, or are dots, commas or brackets, go further. A
            // qualified name therefore reaches its switch case only when it is flagged as an
            // expression start.
            if (!currentToken.IsExpressionStart &&
                currentToken.Kind != LexerTokenKind.Dot &&
                currentToken.Kind != LexerTokenKind.Comma &&
                currentToken.Kind != LexerTokenKind.OpenBracket &&
                currentToken.Kind != LexerTokenKind.CloseBracket)
            {
                return;
            }

            if (!IsIntellisenseEnabled(currentToken))
            {
                return;
            }

            // The name before the tracked open bracket is passed, or an empty string when nothing
            // is tracked. A false first item hides any parameter info that is showing.
            var funcInfoArgs = currentToken.IsInsideAFunction(FunctionStartToken?.Previous?.Text ?? string.Empty);

            if (!funcInfoArgs.Item1)
            {
                HideFunctionParameterInfo();
            }

            switch (currentToken.Kind)
            {
                case LexerTokenKind.OpenBracket:
                    ShowFunctionParameterInfo(currentToken);
                    break;

                case LexerTokenKind.CloseBracket:

                    // Each open bracket replaces the tracked one. In f(g(x)), the first ')'
                    // matches g's bracket and hides the info, and the second finds nothing tracked
                    // and does nothing.
                    if ((FunctionStartToken != null) && FunctionStartToken.Equals(currentToken.FindMatchingOpenEnclosure()))
                    {
                        HideFunctionParameterInfo();
                    }
                    break;

                // With a tracked call, the comma reopens the parameter session and advances the
                // selection. Without one, the enclosing function found from the comma, if any,
                // gets its parameter info shown; here null is passed as the name because
                // FunctionStartToken is null.
                case LexerTokenKind.Comma:
                    if (FunctionStartToken != null)
                    {
                        ExpressionIntellisenseBuilder.OpenParamInfoSession();
                        SelectNextParam();
                        break;
                    }
                    LexerToken func = currentToken.IsInsideAFunction(FunctionStartToken?.Previous?.Text).Item2;
                    if (func != null)
                    {
                        ShowFunctionParameterInfo(func);
                    }
                    break;

                case LexerTokenKind.Dot:
                case LexerTokenKind.QualifiedName:
                    PopulateIntellisense(currentToken);
                    break;
                default:
                    return;
            }
        }

        private void SelectNextParam()
        {
            ExpressionIntellisenseBuilder.SelectNextParam();
        }

        private void HideFunctionParameterInfo()
        {
            // The tracked bracket is cleared together with the popup, so later commas and close
            // brackets no longer refer to the hidden call.
            FunctionStartToken = null;
            ExpressionIntellisenseBuilder.HideFunctionIntelliPrompt();
        }

        private void ShowFunctionParameterInfo(LexerToken token)
        {
            FunctionStartToken = token;
            // Parameter info is looked up from the token before the bracket, which is treated as
            // the function name.
            ExpressionIntellisenseBuilder.ShowPopulatedFunctionIntelliPrompt(token.Previous);
        }

        private void PopulateIntellisense(LexerToken token, bool isUserInvoked = false)
        {
            ExpressionIntellisenseBuilder.PopulateIntellisense(token, isUserInvoked);
        }
    }
}
