/*
 * Holds parser diagnostics and turns error details into text for the user. LangMessageInfoList is
 * a list with severity filters and helpers that create an entry and set its severity.
 * LangMessageInfo computes its Message once, in the constructor, from whichever token, error type,
 * expected tokens or expected product it received, and takes its wording from the Localizable
 * resources. Those inputs must therefore be assigned before the message is built. New entries
 * default to Error severity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class LangMessageInfoList : List<LangMessageInfo>
    {
        /// <summary>
        /// Errors is re-filtered on each access, and ErrorCount counts by enumerating it, so each
        /// call walks the whole list.
        /// </summary>
        public bool HasErrors => this.Any(item => item.Severity == TraceSeverity.Error);

        public IEnumerable<LangMessageInfo> Errors =>  this.Where(item => item.Severity== TraceSeverity.Error);

        public int ErrorCount => Errors.Count();

        public void AddError(EditorTextRange textRange, string message, params object[] args)
        {
            this.AddMessage(textRange, TraceSeverity.Error, message, args);
        }

        public void AddWarning(EditorTextRange textRange, string message, params object[] args)
        {
            this.AddMessage(textRange, TraceSeverity.Warning, message, args);
        }

        public void AddInfo(EditorTextRange textRange, string message, params object[] args)
        {
            this.AddMessage(textRange, TraceSeverity.Info, message, args);
        }


        /// <summary>
        /// Builds the entry from the range and the formatted message, then replaces its default
        /// Error severity.
        /// </summary>
        private void AddMessage(EditorTextRange textRange, TraceSeverity severity, string message, params object[] args)
        {
            this.AddMessage(new LangMessageInfo(textRange, message, args)
            {
                Severity = severity
            });
        }

        public void AddMessage(LangMessageInfo info)
        {
            Add(info);
        }
    }
    
    public class LangMessageInfo
    {
        public LangMessageInfo()
        {
        }

        public LangMessageInfo(LangErrorType errorType, LangProcessingStep step,
            LexerToken? token = null, string? additionalInfo = null)
        {
            Token = token;
            TextRange = token?.TextRange;
            Step = step;
            AdditionalInfo = additionalInfo;
            ErrorType = errorType;
            // Assigned last because the builder reads Token, ErrorType and AdditionalInfo.
            Message = BuildMessageWithAdditionalInfo();
        }

        public LangMessageInfo(LangErrorType errorType, LexerToken token, params IExpectedToken[] expectedTokens)
        {
            Token = token;
            ExpectedTokens = expectedTokens;
            ErrorType = errorType;
            TextRange = token.TextRange;
            Step = LangProcessingStep.Parsing;
            Message = BuildMessageWithExpectedTokens();
        }

        public LangMessageInfo(LangErrorType errorType, LexerToken token, ParserProductType expectedProduct)
        {
            Token = token;
            ExpectedProduct = expectedProduct;
            ErrorType = errorType;
            TextRange = token.TextRange;
            Step = LangProcessingStep.Parsing;
            Message = BuildMessageWithProduct();
        }

        public LangMessageInfo(string message)
        {
            Message = message;
        }

        public LangMessageInfo(EditorTextRange textRange, string message, params object[] args)
        {
            TextRange = textRange;
            // string.Format runs only when arguments are given, so a message that contains literal
            // braces and has no arguments is kept as written.
            Message = args.Length == 0 ? message : string.Format(message, args);
        }

        /// <summary>
        /// Stays null when no token or range is supplied, as in the message-only constructor.
        /// </summary>
        public EditorTextRange? TextRange { get; init; }

        public LangProcessingStep Step { get; }

        public LangErrorType ErrorType { get; init; }

        public string Message { get; }

        public LexerToken? Token { get; }

        public ParserProductType ExpectedProduct { get; }

        private string? AdditionalInfo { get; }

        public AutoCompleteInfo AutoCompleteInfo { get; set; }
       
        public ErrorInfo? ErrorInfo { get; set; }


        public TraceSeverity Severity { get; set; } = TraceSeverity.Error;

        public IExpectedToken[] ExpectedTokens { get; } = [];

        private string BuildMessageWithAdditionalInfo()
        {
            // Without additional info, the text falls back to the token-based message.
            // ExpectedTokens is empty on this path, so no expected list is appended.
            if (AdditionalInfo == null)
                return BuildMessageWithExpectedTokens();

            return string.Format(Localizable.Messages.P0P1.Text, ErrorType.GetDescription(), AdditionalInfo);
        }

        private string BuildMessageWithExpectedTokens()
        {
            // With no token, the message is just the enum name of the error type.
            if (Token == null)
                return ErrorType.ToString();

            if (Token.Kind.IsInvalidToken())
                return GetMsgForInvalidToken();

            return GetMsgForExpectedTokens();
        }

        private string BuildMessageWithProduct()
        {
            // For a valid token, UnexpectedToken names both the token text and the expected
            // product, and any other error type names only the product. Invalid tokens show their
            // kind description followed by their text.
            if (!Token.Kind.IsInvalidToken())
                return ErrorType != LangErrorType.UnexpectedToken ? string.Format(Localizable.Messages.ExpectedProductP0.Text, ExpectedProduct.GetDescription()) : string.Format(Localizable.Messages.UnexpectedTokenP0ExpectedP1.Text, Token.Text, ExpectedProduct.GetDescription());

            return string.Format(Localizable.Messages.P0P1.Text, Token.Kind.GetDescription(), Token.Text);
        }

        private string GetMsgForInvalidToken()
        {
            var message = Token.Kind.GetDescription();

            if (!string.IsNullOrWhiteSpace(Token.Text))
                message = string.Format(Localizable.Messages.P0P1.Text, message, GetFormattedTokenText());

            return message;
        }

        private string GetFormattedTokenText()
        {
            // Token text longer than 10 characters is cut to its first 10 and wrapped by the
            // FormattedTokenTextP0 format; a 14-character token keeps characters 0 to 9.
            return Token.Text.Length > 10 ? string.Format(Localizable.Messages.FormattedTokenTextP0.Text, Token.Text[..10]) : Token.Text;
        }

        private string GetTokenStyleDescription()
        {
            var style = Token.GetTokenStyle();

            return style == TokenStyle.ReservedWord ? $"({style.GetDescription()})" : string.Empty;
        }

        private string GetMsgForExpectedTokens()
        {
            var builder = new StringBuilder();

            // Empty or whitespace-only token text is replaced with the kind description so that
            // the message is not blank.
            var tokenDescription = string.IsNullOrWhiteSpace(Token.Text) ? Token.Kind.GetDescription() : Token.Text;

            var msg = string.Format(Localizable.Messages.UnexpectedTokenP0ExpectedP1.Text, tokenDescription);

            builder.Append(msg);

            if (ExpectedTokens.Length != 0)
                builder.Append(Localizable.Strings.Expected);

            // Expected tokens that share a kind are listed once, in the order of their first
            // occurrence.
            var distinctExpectedTokens = ExpectedTokens.DistinctBy(item => item.Kind).ToArray();

            for (var i = 0; i < distinctExpectedTokens.Length; ++i)
            {
                // Every item after the first is preceded by ", ", and the last one also gets the
                // localized Or text. For three kinds A, B, C the output is A, then ", " and B,
                // then ", " plus Or and C.
                if (i != 0)
                    builder.Append(i == distinctExpectedTokens.Length - 1 ? ", " + Localizable.Messages.Or.Text : ", ");

                // Descriptions are upper-cased for display.
                builder.Append(distinctExpectedTokens[i].Kind.GetDescription().ToUpper());
            }

            return builder.ToString();
        }
    }
}
