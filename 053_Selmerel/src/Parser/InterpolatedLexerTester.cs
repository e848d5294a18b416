/*
 * Unit tests for InterpolatedLexer, which splits a template string into plain-text runs and
 * bracketed expression tokens. Each test lexes a literal through ReadTokens, then uses the base
 * class's CheckToken to check the kinds of the leading tokens in order. The inherited RunTest path
 * is not used here. The cases cover text only, one or more expressions, adjacent expressions,
 * expressions at either end, backslash-escaped brackets and an expression left open at end of
 * input.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parser
{
    [TestClass]
    public class InterpolatedLexerTester : LangTesterBase
    {
        /// <summary>
        /// Required by LangTesterBase and left empty because these tests build the lexer directly
        /// instead of going through RunTest.
        /// </summary>
        protected override void OnRunTest(TextReader reader)
        {
        }

        /// <summary>
        /// Lexes the whole string at once and asserts the token count, then returns every token so
        /// callers can index into it.
        /// </summary>
        protected LexerToken[] ReadTokens(string str, int count)
        {
            var lexer = new InterpolatedLexer(new StringReader(str));
            var tokens = lexer.Tokens.ToArray();
            
            // The lexer yields one more token than a test counts, so count must equal Length minus
            // one. For example, "This is a test" must produce two tokens for count 1. These tests
            // never inspect the trailing token.
            Assert.IsTrue(count == tokens.Length - 1);

            return tokens;
        }

        [TestMethod]
        public void StringWithNoParameters()
        {
            var str = "This is a test";
            var tokens = ReadTokens(str,1);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
        }
        [TestMethod]
        public void StringWithOneParameter()
        {
            var str = "This is a test {abc}";
            // Text followed by one expression gives four tokens: the text run, then open bracket,
            // identifier and close bracket.
            var tokens = ReadTokens(str,4);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void StringWithConsecutiveParameters()
        {
            var str = "This is a test {abc}{def}";
            // Adjacent expressions produce no empty text token between them, so the count is seven
            // rather than eight.
            var tokens = ReadTokens(str,7);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
            CheckToken(tokens[4], LexerTokenKind.OpenBracket);
            CheckToken(tokens[5], LexerTokenKind.Identifier);
            CheckToken(tokens[6], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void StringWithMultipleParameters()
        {
            var str = "This is a test {abc}  {def}";
            // The two spaces between the expressions become their own InterpolationText token,
            // which is what separates this case from the consecutive one.
            var tokens = ReadTokens(str,8);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
            CheckToken(tokens[4], LexerTokenKind.InterpolationText);
            CheckToken(tokens[5], LexerTokenKind.OpenBracket);
            CheckToken(tokens[6], LexerTokenKind.Identifier);
            CheckToken(tokens[7], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void OnlyParameters()
        {
            var str = "{abc}{2+5}{7*9}";
            // Inside brackets the content is lexed as ordinary expression tokens, so {2+5} gives
            // Integer, Plus, Integer. The three expressions have 3, 5 and 5 tokens, which total
            // 13.
            var tokens = ReadTokens(str, 13);

            CheckToken(tokens[0], LexerTokenKind.OpenBracket);
            CheckToken(tokens[1], LexerTokenKind.Identifier);
            CheckToken(tokens[2], LexerTokenKind.CloseBracket);
            CheckToken(tokens[3], LexerTokenKind.OpenBracket);
            CheckToken(tokens[4], LexerTokenKind.Integer);
            CheckToken(tokens[5], LexerTokenKind.Plus);
            CheckToken(tokens[6], LexerTokenKind.Integer);
            CheckToken(tokens[7], LexerTokenKind.CloseBracket);
            CheckToken(tokens[8], LexerTokenKind.OpenBracket);
            CheckToken(tokens[9], LexerTokenKind.Integer);
            CheckToken(tokens[10], LexerTokenKind.Asterisk);
            CheckToken(tokens[11], LexerTokenKind.Integer);
            CheckToken(tokens[12], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void ParameterAtStart()
        {
            var str = "{abc} this is a test";
            var tokens = ReadTokens(str,4);

            CheckToken(tokens[0], LexerTokenKind.OpenBracket);
            CheckToken(tokens[1], LexerTokenKind.Identifier);
            CheckToken(tokens[2], LexerTokenKind.CloseBracket);
            CheckToken(tokens[3], LexerTokenKind.InterpolationText);
        }
        [TestMethod]
        public void ParameterAtEnd()
        {
            // Operator characters outside brackets stay part of the text run and are not lexed as
            // operator tokens.
            var str = "this is a test+*/{abc}";
            var tokens = ReadTokens(str,4);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void EscapeCharacterStartBracket()
        {
            // In C# source this is a backslash followed by '{'. The escaped bracket is expected to
            // be absorbed into the leading text, so only the second '{' opens the expression.
            var str = "this is a test+*/\\{{abc}";
            var tokens = ReadTokens(str,4);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
        }
        [TestMethod]
        public void EscapeCharacterEndBracket()
        {
            var str = "this is a test+*/{abc}\\}";
            // The escaped closing bracket after the expression produces a trailing
            // InterpolationText token, giving five tokens.
            var tokens = ReadTokens(str,5);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
            CheckToken(tokens[3], LexerTokenKind.CloseBracket);
            CheckToken(tokens[4], LexerTokenKind.InterpolationText);
        }
        [TestMethod]
        public void CloseBracketWithoutOpen()
        {
            // Input ends inside the expression, so no CloseBracket token is expected and only
            // three counted tokens are produced.
            var str = "this is a test+*/{abc";
            var tokens = ReadTokens(str,3);

            CheckToken(tokens[0], LexerTokenKind.InterpolationText);
            CheckToken(tokens[1], LexerTokenKind.OpenBracket);
            CheckToken(tokens[2], LexerTokenKind.Identifier);
        }
    }
}
