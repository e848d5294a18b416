/*
 * Splits rule text into tokens for RulesParser by registering Grammatica token patterns. Each
 * pattern carries a RulesConstants id, which the parser's productions and RuleTreeBuilder's switch
 * statements match on. Keywords, literals and operators are given either as regular expressions or
 * as exact strings, and whitespace is matched and then dropped. Several BAD_ patterns turn
 * malformed input, such as unterminated strings or names starting with a digit, into tokens that
 * no production accepts, so such input fails when parsed.
 */
using System;
using System.IO;

using PerCederberg.Grammatica.Runtime;

namespace Selmerel.RulesEngine {

public class RulesTokenizer : Tokenizer {
    /// <summary>
    /// The false argument turns off case-insensitive matching, so keywords match only in lower case
    /// and "AND" is not the and operator.
    /// </summary>
    public RulesTokenizer(TextReader input)
        : base(input, false) {

        CreatePatterns();
    }
    /// <summary>
    /// Each pattern pairs an id with either a regular expression or an exact string. Grammatica
    /// picks the longest match at each position, which decides cases such as "2abc" below.
    /// </summary>
    private void CreatePatterns() {
        TokenPattern          pattern;

        // Creation of IN token pattern
        pattern = new TokenPattern((int) RulesConstants.IN,
                                   "IN",
                                   TokenPattern.PatternType.Regexp,
                                   "in");
        // Matches only the lower-case word in; through Subproduction1 it introduces a membership
        // test.
        AddPattern(pattern);

        // Creation of NOTIN token pattern
        pattern = new TokenPattern((int) RulesConstants.NOTIN,
                                   "NOTIN",
                                   TokenPattern.PatternType.Regexp,
                                   "notin");
        // The negated membership keyword, written as one word.
        AddPattern(pattern);

        // Creation of AND token pattern
        pattern = new TokenPattern((int) RulesConstants.AND,
                                   "AND",
                                   TokenPattern.PatternType.Regexp,
                                   "&|and");
        // The symbol form and the word form share one id, so "a & b" and "a and b" give the same
        // tree.
        AddPattern(pattern);

        // Creation of OR token pattern
        pattern = new TokenPattern((int) RulesConstants.OR,
                                   "OR",
                                   TokenPattern.PatternType.Regexp,
                                   @"\||or");
        // The pipe is escaped because a bare | means alternation in a regular expression.
        AddPattern(pattern);

        // Creation of NOT token pattern
        pattern = new TokenPattern((int) RulesConstants.NOT,
                                   "NOT",
                                   TokenPattern.PatternType.Regexp,
                                   "!|not");
        // Both ! and not map to AeUnaryOpType.Not through GetUnaryOperator.
        AddPattern(pattern);

        // Creation of TRUE token pattern
        pattern = new TokenPattern((int) RulesConstants.TRUE,
                                   "TRUE",
                                   TokenPattern.PatternType.Regexp,
                                   "true");
        // Boolean literal, passed with its id to AeConstant.Create.
        AddPattern(pattern);

        // Creation of FALSE token pattern
        pattern = new TokenPattern((int) RulesConstants.FALSE,
                                   "FALSE",
                                   TokenPattern.PatternType.Regexp,
                                   "false");
        AddPattern(pattern);

        // Creation of NULL token pattern
        pattern = new TokenPattern((int) RulesConstants.NULL,
                                   "NULL",
                                   TokenPattern.PatternType.Regexp,
                                   "null");
        // An untyped null literal.
        AddPattern(pattern);

        // Creation of NULLINTEGER token pattern
        pattern = new TokenPattern((int) RulesConstants.NULLINTEGER,
                                   "NULLINTEGER",
                                   TokenPattern.PatternType.Regexp,
                                   "null_integer");
        // Typed null literals, each with its own id, which BuildAtom passes to AeConstant.Create
        // together with the matched text.
        AddPattern(pattern);

        // Creation of NULLREAL token pattern
        pattern = new TokenPattern((int) RulesConstants.NULLREAL,
                                   "NULLREAL",
                                   TokenPattern.PatternType.Regexp,
                                   "null_real");
        AddPattern(pattern);

        // Creation of NULLSTRING token pattern
        pattern = new TokenPattern((int) RulesConstants.NULLSTRING,
                                   "NULLSTRING",
                                   TokenPattern.PatternType.Regexp,
                                   "null_string");
        AddPattern(pattern);

        // Creation of NULLBOOLEAN token pattern
        pattern = new TokenPattern((int) RulesConstants.NULLBOOLEAN,
                                   "NULLBOOLEAN",
                                   TokenPattern.PatternType.Regexp,
                                   "null_boolean");
        AddPattern(pattern);

        // Creation of NULLDATE token pattern
        pattern = new TokenPattern((int) RulesConstants.NULLDATE,
                                   "NULLDATE",
                                   TokenPattern.PatternType.Regexp,
                                   "null_date");
        AddPattern(pattern);

        // Creation of CCON token pattern
        pattern = new TokenPattern((int) RulesConstants.CCON,
                                   "CCON",
                                   TokenPattern.PatternType.Regexp,
                                   "(\"(([^\"\\\\])|(\\\\(0|a|b|f|n|r|t|v|'|\\\"|\\\\)))*\")");
        // A double-quoted string in which a backslash may precede only 0, a, b, f, n, r, t, v, a
        // single quote, a double quote or another backslash. Any other character except a quote or
        // a backslash stands for itself. "a\tb" matches, but a string containing \q does not.
        AddPattern(pattern);

        // Creation of CCONWITHAT token pattern
        pattern = new TokenPattern((int) RulesConstants.CCONWITHAT,
                                   "CCONWITHAT",
                                   TokenPattern.PatternType.Regexp,
                                   "@(\"(([^\"])|(\"\")|(\\r\\n)|(\\n))*\")");
        // An @-prefixed string in which a doubled quote stands for one quote, as in @"say ""hi""";
        // line breaks may appear inside it.
        AddPattern(pattern);

        // Creation of BAD_CCON token pattern
        pattern = new TokenPattern((int) RulesConstants.BAD_CCON,
                                   "BAD_CCON",
                                   TokenPattern.PatternType.Regexp,
                                   "\"[^\"]*");
        // A quote followed by everything up to, but not including, the next quote. This catches an
        // unterminated string such as "abc at the end of input. It also catches a string with an
        // unsupported escape: for "a\qb" CCON cannot match, so BAD_CCON takes "a\qb up to the
        // closing quote.
        AddPattern(pattern);

        // Creation of DCON token pattern
        pattern = new TokenPattern((int) RulesConstants.DCON,
                                   "DCON",
                                   TokenPattern.PatternType.Regexp,
                                   "\\[[0-9]+/[0-9]+/[0-9]+\\]");
        // Three slash-separated digit runs in square brackets, such as [1/2/3]; being the longer
        // match, it wins over LSB.
        AddPattern(pattern);

        // Creation of BAD_IDENTIFIER token pattern
        pattern = new TokenPattern((int) RulesConstants.BAD_IDENTIFIER,
                                   "BAD_IDENTIFIER",
                                   TokenPattern.PatternType.Regexp,
                                   "[0-9]+[a-zA-Z_]+");
        // Digits running straight into letters or underscores, such as 2abc. This is longer than
        // the ICON match 2, so it wins, and since no production accepts it, such input fails to
        // parse.
        AddPattern(pattern);

        // Creation of ICON token pattern
        pattern = new TokenPattern((int) RulesConstants.ICON,
                                   "ICON",
                                   TokenPattern.PatternType.Regexp,
                                   "[-+]*[0-9]+");
        // An integer with any run of leading sign characters, so -5 or +5 may be read as one
        // literal token rather than an operator followed by a number.
        AddPattern(pattern);

        // Creation of RCON token pattern
        pattern = new TokenPattern((int) RulesConstants.RCON,
                                   "RCON",
                                   TokenPattern.PatternType.Regexp,
                                   @"[-+]*[0-9]*\.[0-9]+");
        // A real number needs a dot and at least one digit after it, while digits before the dot
        // are optional. So .5 and 3.25 both match, but 3. does not.
        AddPattern(pattern);

        // Creation of LP token pattern
        pattern = new TokenPattern((int) RulesConstants.LP,
                                   "LP",
                                   TokenPattern.PatternType.String,
                                   "(");
        // Exact-string patterns, like the operators below, match their text literally.
        AddPattern(pattern);

        // Creation of RP token pattern
        pattern = new TokenPattern((int) RulesConstants.RP,
                                   "RP",
                                   TokenPattern.PatternType.String,
                                   ")");
        AddPattern(pattern);

        // Creation of MULTIPLY token pattern
        pattern = new TokenPattern((int) RulesConstants.MULTIPLY,
                                   "MULTIPLY",
                                   TokenPattern.PatternType.String,
                                   "*");
        AddPattern(pattern);

        // Creation of DIVIDE token pattern
        pattern = new TokenPattern((int) RulesConstants.DIVIDE,
                                   "DIVIDE",
                                   TokenPattern.PatternType.String,
                                   "/");
        AddPattern(pattern);

        // Creation of MODULO token pattern
        pattern = new TokenPattern((int) RulesConstants.MODULO,
                                   "MODULO",
                                   TokenPattern.PatternType.String,
                                   "%");
        AddPattern(pattern);

        // Creation of PLUS token pattern
        pattern = new TokenPattern((int) RulesConstants.PLUS,
                                   "PLUS",
                                   TokenPattern.PatternType.String,
                                   "+");
        AddPattern(pattern);

        // Creation of MINUS token pattern
        pattern = new TokenPattern((int) RulesConstants.MINUS,
                                   "MINUS",
                                   TokenPattern.PatternType.String,
                                   "-");
        AddPattern(pattern);

        // Creation of COMPARISON token pattern
        pattern = new TokenPattern((int) RulesConstants.COMPARISON,
                                   "COMPARISON",
                                   TokenPattern.PatternType.Regexp,
                                   @">|<|>=|<=|!=|<>|=");
        // All seven relational operators share one id. The parser sees a single COMPARISON kind,
        // and only the matched text tells them apart.
        AddPattern(pattern);

        // Creation of COMMA token pattern
        pattern = new TokenPattern((int) RulesConstants.COMMA,
                                   "COMMA",
                                   TokenPattern.PatternType.String,
                                   ",");
        // Separates arguments in RestArguments.
        AddPattern(pattern);

        // Creation of SEMICOLON token pattern
        pattern = new TokenPattern((int) RulesConstants.SEMICOLON,
                                   "SEMICOLON",
                                   TokenPattern.PatternType.String,
                                   ";");
        // Ends FinalExpr; BuildTree appends it when it is missing.
        AddPattern(pattern);

        // Creation of DOT token pattern
        pattern = new TokenPattern((int) RulesConstants.DOT,
                                   "DOT",
                                   TokenPattern.PatternType.String,
                                   ".");
        // Separates member names in RestIdentifier.
        AddPattern(pattern);

        // Creation of BAD_TOKEN token pattern
        pattern = new TokenPattern((int) RulesConstants.BAD_TOKEN,
                                   "BAD_TOKEN",
                                   TokenPattern.PatternType.Regexp,
                                   "[\\?\\~`\\\\@\\\':#{}\\]\\|\\^\\.]");
        // A single stray punctuation character from a fixed set, including ?, ~, #, braces and the
        // colon; no production accepts it.
        AddPattern(pattern);

        // Creation of WHITESPACE token pattern
        pattern = new TokenPattern((int) RulesConstants.WHITESPACE,
                                   "WHITESPACE",
                                   TokenPattern.PatternType.Regexp,
                                   "[ \\t\\n\\r]+");
        // Whitespace is matched but dropped before the parser sees it, so it can separate tokens
        // anywhere and never appears in the parse tree.
        pattern.Ignore = true;
        AddPattern(pattern);

        // Creation of LSB token pattern
        pattern = new TokenPattern((int) RulesConstants.LSB,
                                   "LSB",
                                   TokenPattern.PatternType.String,
                                   "[");
        // Opens an IndexerArgument; RSB below closes it.
        AddPattern(pattern);

        // Creation of RSB token pattern
        pattern = new TokenPattern((int) RulesConstants.RSB,
                                   "RSB",
                                   TokenPattern.PatternType.String,
                                   "]");
        AddPattern(pattern);

        // Creation of TERMINALIDENTIFIER token pattern
        pattern = new TokenPattern((int) RulesConstants.TERMINALIDENTIFIER,
                                   "TERMINALIDENTIFIER",
                                   TokenPattern.PatternType.Regexp,
                                   "[\\$_A-Za-z][\\$A-Za-z0-9_]*");
        // A name starts with a letter, underscore or dollar sign and may go on with digits. Member
        // paths are built from several names joined by DOT.
        AddPattern(pattern);
    }
}
}
