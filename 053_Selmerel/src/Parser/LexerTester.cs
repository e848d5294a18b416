/*
 * MSTest unit tests for the Lexer. Each test feeds a source string through a StringReader,
 * collects every token the lexer emits, and checks kinds and texts in order. ReadTokens gathers
 * the tokens, and its counting form also asserts the expected count while allowing for the
 * trailing end-of-file token. The cases fix how escapes are resolved in token text and which
 * literal forms survive as single tokens. They also fix how malformed or oversized input becomes
 * one error-kind token and how interpolated strings split into start, text, hole and end tokens.
 * OnRunTest overrides the base hook with a loop that prints each token instead of asserting.
 */
using Selmerel.RulesEngine;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parser;

[TestClass]
public class LexerTester : LangTesterBase
{
    /// <summary>
    /// Builds a fresh Lexer per call, so no lexer state carries between tests. ToArray runs before
    /// the method exits, which matters because the using declaration disposes the reader on exit; a
    /// deferred sequence returned as is would be read after disposal.
    /// </summary>
    protected LexerToken[] ReadTokens(string str)
    {
        using var strReader = new StringReader(str);
        var lexer = new Lexer(strReader);
        
        return lexer.Tokens.ToArray();

    }

    /// <summary>
    /// count excludes the end-of-file token: "a+ b" gives four tokens and passes with count 3. The
    /// returned array still includes that final token.
    /// </summary>
    protected LexerToken[] ReadTokens(string str, int count)
    {
        var tokens = ReadTokens(str).ToArray();        
        Assert.IsTrue(count == tokens.Length - 1); // one extra EOF Token
       
        return tokens;
    }

    [TestMethod]
    public void SingleToken()
    {
        // "true" becomes a keyword kind rather than an identifier.
        const string str = "true";
        
        var tokens = ReadTokens(str, 1);

        CheckToken(tokens[0], LexerTokenKind.True);
    }

    [TestMethod]
    public void Addition()
    {
        // Whitespace between tokens is optional: "a+" splits into an identifier and a plus with no
        // space between them.
        const string str = "a+ b";
        
        var tokens = ReadTokens(str, 3);

        CheckToken(tokens[0], LexerTokenKind.Identifier, "a");
        CheckToken(tokens[1], LexerTokenKind.Plus, "+");
        CheckToken(tokens[2], LexerTokenKind.Identifier, "b");
    }

    [TestMethod]
    public void Integer()
    {
        // The minus between two digit runs is its own Minus token, so "-456" is not read as a
        // negative literal here.
        const string str = "123-456";
        
        var tokens = ReadTokens(str, 3);

        CheckToken(tokens[0], LexerTokenKind.Integer, "123");
        CheckToken(tokens[1], LexerTokenKind.Minus, "-");
        CheckToken(tokens[2], LexerTokenKind.Integer, "456");
    }

    [TestMethod]
    public void Real()
    {
        // A real may start with a dot: ".678" right after "*" lexes as Real with text ".678",
        // while "123.45" keeps its whole fraction in one token.
        const string str = "123.45 *.678";
        
        var tokens = ReadTokens(str, 3);

        CheckToken(tokens[0], LexerTokenKind.Real, "123.45");
        CheckToken(tokens[1], LexerTokenKind.Asterisk, "*");
        CheckToken(tokens[2], LexerTokenKind.Real, ".678");
    }

    [TestMethod]
    public void String()
    {
        // The lexer sees ten characters: a quote, stri, a backslash, a quote, ng and a closing
        // quote. The expected text drops only the backslash and keeps both outer quotes, leaving
        // nine characters.
        const string str = "\"stri\\\"ng\"";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "\"stri\"ng\"");
        
    }

    [TestMethod]
    public void StringWithEscapeCharacters()
    {
        // The verbatim C# literal gives the lexer a real backslash followed by n and another
        // followed by t. The expected text holds an actual newline and tab, so these escapes are
        // translated rather than just stripped.
        const string str = @"""Newline\nTab\tQuote""";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "\"Newline\nTab\tQuote\"");
        
    }

    [TestMethod]
    public void StringWithEscapeCharacters2()
    {
        // The input is a quote, two backslashes and a quote; the doubled backslash collapses to
        // one in the token text.
        const string str = @"""\\""";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "\"\\\"");
        
    }

    [TestMethod]
    public void SingleQuotedString()
    {
        // Single quotes delimit strings too, and the quote characters stay in the token text.
        const string str = @"'Single quoted string'";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "\'Single quoted string\'");
    }

    [TestMethod]
    public void StringWithEscapeCharacters3()
    {
        // The input is a single quote, two backslashes, two double quotes and a single quote. The
        // backslash pair becomes one backslash, and the double quotes pass through unchanged
        // because they do not close a single-quoted string.
        const string str = @"'\\""""'";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "'\\\"\"'");
        
    }

    [TestMethod]
    public void SingleQuotedStringWithEscapeCharacters()
    {
        // A backslash before a single quote inside a single-quoted string escapes it; the text
        // keeps the quote and loses the backslash.
        const string str = @"'Single quoted \'string\''";
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "'Single quoted 'string''");
    }

    [TestMethod]
    public void VerbatimString()
    {
        // The at-sign prefix and both quotes are kept as part of the token text.
        const string str = "@\"Double quoted verbatim string\"";
        var tokens = ReadTokens(str, 1);

        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "@\"Double quoted verbatim string\"");
    }

    [TestMethod]
    public void VerbatimStringWithEscapedQuotes()
    {
        // In a verbatim string a doubled quote stands for one quote. Each pair collapses to a
        // single quote in the expected text, while the prefix and the outer quotes are kept.
        const string str = "@\"Double quoted verbatim \"\"string\"\" with escaped quotes\"";
        var tokens = ReadTokens(str, 1);

        CheckToken(tokens[0], LexerTokenKind.StringLiteral, "@\"Double quoted verbatim \"string\" with escaped quotes\"");
    }

    [TestMethod]
    public void UnterminatedVerbatimString()
    {
        // This raw C# literal hands the lexer an at-sign, a quote, stri, two quotes and ng. The
        // doubled quote is read as an escaped quote, so no closing quote is found and the whole
        // input becomes one unterminated token.
        const string str = """@"stri""ng""";
        var tokens = ReadTokens(str, 1);

        CheckToken(tokens[0], LexerTokenKind.UnterminatedStringLiteral);
    }

    [TestMethod]
    public void UnterminatedString()
    {
        // An opening quote with text after it and no closing quote still yields exactly one token,
        // of the unterminated kind.
        const string str = """
                           "string
                           """;
        var tokens = ReadTokens(str, 1);
        
        CheckToken(tokens[0], LexerTokenKind.UnterminatedStringLiteral);
    }

    [TestMethod]
    public void UnterminatedEnclosedIdentifier()
    {
        // An opening square bracket with no closer yields an error-kind token holding the rest of
        // the input, and the tokens before it lex normally.
        const string str = """
                           123 + 456 + [Ident
                           """;
        var tokens = ReadTokens(str, 5);

        CheckToken(tokens[0], LexerTokenKind.Integer, "123");
        CheckToken(tokens[1], LexerTokenKind.Plus, "+");
        CheckToken(tokens[2], LexerTokenKind.Integer, "456");
        CheckToken(tokens[3], LexerTokenKind.Plus, "+");
        CheckToken(tokens[4], LexerTokenKind.IdentifierWithMissingCloseBrace, "[Ident");
    }

    [TestMethod]
    public void Operators()
    {
        // Spacing varies between operators, and "*3/4" shows that operators and operands need no
        // whitespace between them; each operator maps to its own kind.
        const string str = "1 + 2 *3/4 - 5 % 6";
        var tokens = ReadTokens(str, 11);

        CheckToken(tokens[0], LexerTokenKind.Integer, "1");
        CheckToken(tokens[1], LexerTokenKind.Plus, "+");
        CheckToken(tokens[2], LexerTokenKind.Integer, "2");
        CheckToken(tokens[3], LexerTokenKind.Asterisk, "*");
        CheckToken(tokens[4], LexerTokenKind.Integer, "3");
        CheckToken(tokens[5], LexerTokenKind.Divide, "/");
        CheckToken(tokens[6], LexerTokenKind.Integer, "4");
        CheckToken(tokens[7], LexerTokenKind.Minus, "-");
        CheckToken(tokens[8], LexerTokenKind.Integer, "5");
        CheckToken(tokens[9], LexerTokenKind.Modulo, "%");
        CheckToken(tokens[10], LexerTokenKind.Integer, "6");
    }

    [TestMethod]
    public void AndAndOr()
    {
        // Lowercase "or" and "and" are keyword tokens, as are "true" and "false".
        const string str = "true or false and true or false";
        var tokens = ReadTokens(str, 7);

        CheckToken(tokens[0], LexerTokenKind.True, "true");
        CheckToken(tokens[1], LexerTokenKind.Or, "or");
        CheckToken(tokens[2], LexerTokenKind.False, "false");
        CheckToken(tokens[3], LexerTokenKind.And, "and");
        CheckToken(tokens[4], LexerTokenKind.True, "true");
        CheckToken(tokens[5], LexerTokenKind.Or, "or");
        CheckToken(tokens[6], LexerTokenKind.False, "false");
    }
    
    [TestMethod]
    public void Comparison()
    {
        // Both "!=" and "<>" give NotEqual, and a single "=" is Equal. The two-character forms
        // "<=" and ">=" are read as one token each, not two.
        const string str = "> < <= >= != = <>";
        var tokens = ReadTokens(str, 7);

        CheckToken(tokens[0], LexerTokenKind.GreaterThan, ">");
        CheckToken(tokens[1], LexerTokenKind.LessThan, "<");
        CheckToken(tokens[2], LexerTokenKind.LessThanOrEqual, "<=");
        CheckToken(tokens[3], LexerTokenKind.GreaterThanOrEqual, ">=");
        CheckToken(tokens[4], LexerTokenKind.NotEqual, "!=");
        CheckToken(tokens[5], LexerTokenKind.Equal, "=");
        CheckToken(tokens[6], LexerTokenKind.NotEqual, "<>");
    }

    [TestMethod]
    public void InvalidToken()
    {
        // Digits running straight into letters are not split into an integer and an identifier;
        // the whole run "1234abc" becomes one InvalidToken.
        const string str = "1234abc";
        var tokens = ReadTokens(str, 1);

        CheckToken(tokens[0], LexerTokenKind.InvalidToken, "1234abc");
    }

    [TestMethod]
    public void Function()
    {
        // A call lexes as an identifier, an open paren, a string literal and a close paren, and
        // the string token keeps its quotes.
        const string str = "LENGTH(\"abcd\")";
        var tokens = ReadTokens(str, 4);

        CheckToken(tokens[0], LexerTokenKind.Identifier, "LENGTH");
        CheckToken(tokens[1], LexerTokenKind.OpenParen, "(");
        CheckToken(tokens[2], LexerTokenKind.StringLiteral, "\"abcd\"");
        CheckToken(tokens[3], LexerTokenKind.CloseParen, ")");
    }

    [TestMethod]
    public void Aql()
    {
        // SELECT, FROM and WHERE get their own kinds, while TABLE1, with a trailing digit, stays
        // an identifier.
        const string str = "SELECT ID, NAME, AGE FROM TABLE1 WHERE AGE > 10";
        var tokens = ReadTokens(str, 12);

        CheckToken(tokens[0], LexerTokenKind.Select, "SELECT");
        CheckToken(tokens[1], LexerTokenKind.Identifier, "ID");
        CheckToken(tokens[2], LexerTokenKind.Comma, ",");
        CheckToken(tokens[3], LexerTokenKind.Identifier, "NAME");
        CheckToken(tokens[4], LexerTokenKind.Comma, ",");
        CheckToken(tokens[5], LexerTokenKind.Identifier, "AGE");
        CheckToken(tokens[6], LexerTokenKind.From, "FROM");
        CheckToken(tokens[7], LexerTokenKind.Identifier, "TABLE1");
        CheckToken(tokens[8], LexerTokenKind.Where, "WHERE");
        CheckToken(tokens[9], LexerTokenKind.Identifier, "AGE");
        CheckToken(tokens[10], LexerTokenKind.GreaterThan, ">");
        CheckToken(tokens[11], LexerTokenKind.Integer, "10");
    }

    [TestMethod]
    public void EnclosedIdentifiers()
    {
        // Names enclosed in square brackets lex as plain Identifier tokens whose text keeps both
        // brackets.
        const string str = "SELECT [ID], [NAME], [AGE] FROM TABLE1 WHERE [AGE] > 10";
        var tokens = ReadTokens(str, 12);

        CheckToken(tokens[0], LexerTokenKind.Select, "SELECT");
        CheckToken(tokens[1], LexerTokenKind.Identifier, "[ID]");
        CheckToken(tokens[2], LexerTokenKind.Comma, ",");
        CheckToken(tokens[3], LexerTokenKind.Identifier, "[NAME]");
        CheckToken(tokens[4], LexerTokenKind.Comma, ",");
        CheckToken(tokens[5], LexerTokenKind.Identifier, "[AGE]");
        CheckToken(tokens[6], LexerTokenKind.From, "FROM");
        CheckToken(tokens[7], LexerTokenKind.Identifier, "TABLE1");
        CheckToken(tokens[8], LexerTokenKind.Where, "WHERE");
        CheckToken(tokens[9], LexerTokenKind.Identifier, "[AGE]");
        CheckToken(tokens[10], LexerTokenKind.GreaterThan, ">");
        CheckToken(tokens[11], LexerTokenKind.Integer, "10");
    }

    
    /// <summary>
    /// Reads one token at a time until IsEof and writes each to the console; nothing is asserted
    /// here.
    /// </summary>
    protected override void OnRunTest(TextReader textReader)
    {
        var lexer = new Lexer(textReader);

        while(!lexer.IsEof)
        {
            lexer.Read();
            Console.WriteLine(lexer.Token);
        }    
    }

    
    [TestMethod]
    public void LargeInteger()
    {
        // test a large integer
        const string str = """
                           123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890
                           """;
        // A digit run this long becomes one NumericLiteralTooLong token instead of an Integer.
        var tokens = ReadTokens(str, 1);
        CheckToken(tokens[0], LexerTokenKind.NumericLiteralTooLong);
    }

    [TestMethod]
    public void LargeRealNumber()
    {
        // test a large real number
        const string str = """
                           12345678901234567890.1234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890
                           """;
        // The length check covers reals too: a long fractional part still makes the whole literal
        // a single NumericLiteralTooLong token.
        var tokens = ReadTokens(str, 1);
        CheckToken(tokens[0], LexerTokenKind.NumericLiteralTooLong);
    }

    [TestMethod]
    public void LargeIdentifier()
    {
        // test a huge identifier
        const string str = """
                           abcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyzabcdefghijklmnopqrstuvwxyz
                           """;
        // An overlong identifier yields one IdentifierTooLong token, not a truncated Identifier.
        var tokens = ReadTokens(str, 1);
        CheckToken(tokens[0], LexerTokenKind.IdentifierTooLong);
    }

    [TestMethod]
    public void InterpolatedString()
    {
        // test embedded expression in a string
        const string str = "$\"header {expression} trailer\"";
        // Braces inside an interpolated string come out as OpenBracket and CloseBracket kinds, and
        // the text on each side of the hole becomes its own InterpolationText token. That gives
        // start, text, open, identifier, close, text and end.
        var tokens = ReadTokens(str, 7);
        CheckToken(tokens[0], LexerTokenKind.InterpolatedStart);
        CheckToken(tokens[1], LexerTokenKind.InterpolationText);
        CheckToken(tokens[2], LexerTokenKind.OpenBracket);
        CheckToken(tokens[3], LexerTokenKind.Identifier);
        CheckToken(tokens[4], LexerTokenKind.CloseBracket);
        CheckToken(tokens[5], LexerTokenKind.InterpolationText);
        CheckToken(tokens[6], LexerTokenKind.InterpolatedEnd);
    }
    
    [TestMethod]
    public void InterpolatedString2()
    {
        // test embedded expression in a string
        const string str = "$\"header {expression}{abcd + 123}trailer\"";
        // Two holes back to back produce no empty InterpolationText between them. The count is 12:
        // start, text, the first hole as three tokens, the second as five (open, identifier, plus,
        // integer, close), trailing text and end.
        var tokens = ReadTokens(str, 12);
        CheckToken(tokens[0], LexerTokenKind.InterpolatedStart);
        CheckToken(tokens[1], LexerTokenKind.InterpolationText);
        CheckToken(tokens[2], LexerTokenKind.OpenBracket);
        CheckToken(tokens[3], LexerTokenKind.Identifier);
        CheckToken(tokens[4], LexerTokenKind.CloseBracket);
        CheckToken(tokens[5], LexerTokenKind.OpenBracket);
        CheckToken(tokens[6], LexerTokenKind.Identifier);
        CheckToken(tokens[7], LexerTokenKind.Plus);
        CheckToken(tokens[8], LexerTokenKind.Integer);
        CheckToken(tokens[9], LexerTokenKind.CloseBracket);
        CheckToken(tokens[10], LexerTokenKind.InterpolationText);
        CheckToken(tokens[11], LexerTokenKind.InterpolatedEnd);
    }


    [TestMethod]
    public void InterpolatedString3()
    {
        // test embedded expression in a string
        const string str = "$\"abc{Discount}\"";
        // With no text after the hole, no InterpolationText comes between the close bracket and
        // the end, leaving six tokens.
        var tokens = ReadTokens(str, 6);
        CheckToken(tokens[0], LexerTokenKind.InterpolatedStart);
        CheckToken(tokens[1], LexerTokenKind.InterpolationText);
        CheckToken(tokens[2], LexerTokenKind.OpenBracket);
        CheckToken(tokens[3], LexerTokenKind.Identifier);
        CheckToken(tokens[4], LexerTokenKind.CloseBracket);
        CheckToken(tokens[5], LexerTokenKind.InterpolatedEnd);
    }

    [TestMethod]
    public void InterpolatedString4()
    {
        // test embedded expression in a string
        const string str = "$\"header {expression} trailer\"";
        // Only the token count is asserted, through the counting form of ReadTokens.
        ReadTokens(str, 7);
    }


    [TestMethod]
    public void BadInterpolated1()
    {
        // test embedded expression in a string
        const string str = "$ \"Jane /\\@@~$  Doe\"";
        // No tokens are checked here. The test passes as long as RunTest completes without failing
        // on this malformed input, which has a space between the dollar sign and the quote.
        RunTest(str);
    }
    
    [TestMethod]
    public void VerbatimIdentifier()
    {
        // The at-sign prefix stays in the identifier text.
        const string str = "@variableName";
        var tokens = ReadTokens(str, 1);
        CheckToken(tokens[0], LexerTokenKind.Identifier, "@variableName");
    }

    [TestMethod]
    public void EmptyVerbatimIdentifier()
    {
        // A lone at-sign with nothing after it comes out with kind None rather than Identifier,
        // and it still counts as one token.
        const string str = "@";
        var tokens = ReadTokens(str, 1);
        CheckToken(tokens[0], LexerTokenKind.None, "@");
    }

    [TestMethod]
    public void MultipleVerbatimIdentifiers()
    {
        // An at-sign starts a new identifier even without whitespace, so "@var1@var2@var3" splits
        // into three identifiers.
        const string str = "@var1@var2@var3 @var4@var5 @var6";
        var tokens = ReadTokens(str, 6);
        CheckToken(tokens[0], LexerTokenKind.Identifier, "@var1");
        CheckToken(tokens[1], LexerTokenKind.Identifier, "@var2");
        CheckToken(tokens[2], LexerTokenKind.Identifier, "@var3");
        CheckToken(tokens[3], LexerTokenKind.Identifier, "@var4");
        CheckToken(tokens[4], LexerTokenKind.Identifier, "@var5");
        CheckToken(tokens[5], LexerTokenKind.Identifier, "@var6");
    }

    [TestMethod]
    public void VerbatimIdentifierWithinStringLiteral()
    {
        // A verbatim identifier inside an interpolation hole lexes the same as a plain identifier
        // there.
        const string str = "$\"header {@expression} trailer\"";
        var tokens = ReadTokens(str, 7);
        CheckToken(tokens[0], LexerTokenKind.InterpolatedStart);
        CheckToken(tokens[1], LexerTokenKind.InterpolationText);
        CheckToken(tokens[2], LexerTokenKind.OpenBracket);
        CheckToken(tokens[3], LexerTokenKind.Identifier);
        CheckToken(tokens[4], LexerTokenKind.CloseBracket);
        CheckToken(tokens[5], LexerTokenKind.InterpolationText);
        CheckToken(tokens[6], LexerTokenKind.InterpolatedEnd);
    }
}
