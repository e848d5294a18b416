/*
 * Checks the placeholders of an interpolated literal. After ReadInterpolated, OnRead drains
 * PendingTokens, collects each OpenBracket's tokens up to the next CloseBracket and requires
 * exactly one identifier inside. Every finding goes into one LangException, which is thrown once
 * the queue is empty if it holds any entry, including the note added for a valid identifier. An
 * unclosed or nested { throws at once.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Parser
{
	public class InterpolatedLiteralLexer : InterpolatedLexer
	{
		private readonly LexerTokenKind EndToken;

		/// <summary>
		/// Matches a run of digits in braces, such as {0}, and captures the digits.
		/// </summary>
		private static readonly Regex PlaceholderRegex = new Regex(@"\{(\d+)\}");

		public InterpolatedLiteralLexer(TextReader reader) : base(reader)
		{
		}

		public InterpolatedLiteralLexer(LexerReader lreader, LexerTokenKind endToken) : base(lreader, endToken)
		{
		}

		protected override LexerBase GetLexerForSpecificText(string tokenText)
		{
			return new InterpolatedLiteralLexer(new StringReader(tokenText));
		}

		protected override void OnRead(LexerToken token, StringBuilder stringBuilder)
		{
			ReadInterpolated();

			var languageException = new LangException();

			while (PendingTokens.Count > 0)
			{
				var currentToken = PendingTokens.Dequeue();

				// Tokens outside brackets are dequeued and dropped here.
				if (currentToken.Kind == LexerTokenKind.OpenBracket)
				{
					var tokensInsideBrackets = CollectTokensInsideBrackets(currentToken, languageException);

					if (tokensInsideBrackets != null)
					{
						ValidateTokensInsideBrackets(tokensInsideBrackets, currentToken, languageException);
					}
				}
			}

			if (languageException.LangErrorInfos.Count > 0)
			{
				throw languageException;
			}
		}

		/// <summary>
		/// The caller has already dequeued the opening bracket, and the returned list ends with its
		/// CloseBracket. Example: { a { b } dequeues a, then the second OpenBracket, and the next
		/// pass throws MissingClosingBrackets at the first bracket. Running out of tokens before a
		/// close throws the same way.
		/// </summary>
		private List<LexerToken> CollectTokensInsideBrackets(LexerToken openingBracketToken, LangException languageException)
		{
			var tokensInsideBrackets = new List<LexerToken>();
			var currentToken = new LexerToken();
			
			do
			{
				// currentToken is never null here; on the first pass it is a fresh LexerToken.
				if (PendingTokens.Count == 0 || currentToken?.Kind ==  LexerTokenKind.OpenBracket)
				{
					AddLangErrorInfo(languageException, openingBracketToken, Messages.MissingClosingBrackets.Text);
					throw languageException;
				}

				currentToken = PendingTokens.Dequeue();
				tokensInsideBrackets.Add(currentToken);
			}
			while (currentToken.Kind != LexerTokenKind.CloseBracket);

			return tokensInsideBrackets;
		}

		private void ValidateTokensInsideBrackets(List<LexerToken> tokensInsideBrackets, LexerToken openingBracketToken, LangException languageException)
		{
			// Groups have at least 1 token, the CloseBracket; since the code indexes [1], a count
			// of 1 ("{}") is rejected here as well.
			if (tokensInsideBrackets.Count != 2)
			{
				AddLangErrorInfo(languageException, openingBracketToken, Messages.InvalidTokenSequenceInsideBrackets.Text);
				return;
			}

			var firstToken = tokensInsideBrackets[0];
			// When the count is 2 this element is always the CloseBracket that ended collection,
			// so the outcome depends only on the kind of firstToken.
			var lastToken = tokensInsideBrackets[1];

			// A numeric placeholder such as {0} is rejected with a request for an identifier.
			if (firstToken.Kind == LexerTokenKind.Integer && lastToken.Kind == LexerTokenKind.CloseBracket)
			{
				AddLangErrorInfo(languageException, firstToken, Messages.UseAValidIdentifier.Text);
				return;
			}

			if (firstToken.Kind == LexerTokenKind.Identifier && lastToken.Kind == LexerTokenKind.CloseBracket)
			{
				AddValidIdentifierInfo(languageException, firstToken);
				return;
			}
			
			// Any other single token, such as a string or an operator, falls through to this
			// error.
			AddLangErrorInfo(languageException, firstToken, Messages.InvalidIdentifier.Text);
		}

		private void AddLangErrorInfo(LangException languageException, LexerToken token, string message)
		{
			// Every error from this lexer is an InvalidToken at the Parsing step, located at the
			// given token.
			languageException.LangErrorInfos.Add(new LangMessageInfo(LangErrorType.InvalidToken, LangProcessingStep.Parsing, token, message));
		}

		private void AddValidIdentifierInfo(LangException languageException, LexerToken token)
		{
			// This records a message over the token's text range without giving an error type.
			languageException.LangErrorInfos.Add(new LangMessageInfo(token.TextRange, Messages.ValidIdentifier.Text));
		}
    }
}
