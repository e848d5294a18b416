/*
 * Splits query-by-example text into the tokens QbeParser expects, registering one pattern per
 * QbeConstants id. Plain string patterns cover the single-character operators and the word null.
 * Regular expressions cover comparisons, the T marker, free-form literals and whitespace.
 * Whitespace is matched but marked as ignored, so it never reaches the parser.
 */
using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Qbe
{
    public class QbeTokenizer : Tokenizer 
    {
        /// <summary>
        /// Patterns are added in the constructor, so the tokenizer is complete before the parser
        /// asks for its first token.
        /// </summary>
        public QbeTokenizer(TextReader input) : base(input, false)
        {
            CreatePatterns();
        }
    
        private void CreatePatterns() 
        {
            TokenPattern pattern;
    
            pattern = new TokenPattern((int) QbeConstants.PLUS,
                                       "PLUS", 
                                       TokenPattern.PatternType.String,
                                       "+");
            AddPattern(pattern);
            pattern = new TokenPattern((int) QbeConstants.MINUS,
                                       "MINUS", 
                                       TokenPattern.PatternType.String,
                                       "-");
            AddPattern(pattern);
            // Accepts six comparison operators, with both <> and != present.
            // QbeTreeBuilder.BuildSingle later keeps the matched text as the operator image.
            pattern = new TokenPattern((int) QbeConstants.COMPARISON,
                                       "COMPARISON", 
                                       TokenPattern.PatternType.Regexp,
                                       @"<|>|=|<>|\!=|<=|>=");
            AddPattern(pattern);
            pattern = new TokenPattern((int) QbeConstants.COMMA,
                                       "COMMA", 
                                       TokenPattern.PatternType.String,
                                       ",");
            AddPattern(pattern);
            // The colon separates range bounds: "1:10" parses as a Term with BETWEEN and becomes a
            // QbeRange.
            pattern = new TokenPattern((int) QbeConstants.BETWEEN,
                                       "BETWEEN", 
                                       TokenPattern.PatternType.String,
                                       ":");
            AddPattern(pattern);
            pattern = new TokenPattern((int) QbeConstants.SEMICOLON,
                                       "SEMICOLON", 
                                       TokenPattern.PatternType.String,
                                       ";");
            AddPattern(pattern);            
            pattern = new TokenPattern((int) QbeConstants.NULL,
                                       "NULL", 
                                       TokenPattern.PatternType.String,
                                       "null");
            AddPattern(pattern);
            // Matches a single T in either case; QbeTreeBuilder turns it into a QbeTee after
            // comparing in upper case.
            pattern = new TokenPattern((int) QbeConstants.TEE,
                                       "TEE", 
                                       TokenPattern.PatternType.Regexp,
                                       "T|t");
            AddPattern(pattern);
            // A literal may start with any run of + or - signs, then needs at least one character
            // from the first set. It may continue with that set plus spaces, tabs and newlines, so
            // text with spaces forms one token. Commas, colons, semicolons and the comparison
            // characters appear in neither set, which keeps them available as separators.
            pattern = new TokenPattern((int) QbeConstants.LITERAL,
                                       "LITERAL", 
                                       TokenPattern.PatternType.Regexp,
                                       @"[+-]*[0-9A-Za-z/%\.?~\\$@\'#{}\]\[\|\^\*()]+[0-9A-Za-z/%\.?~\\$@\'#{}\]\[\|\^\*() \t\n]*");
            AddPattern(pattern);
            pattern = new TokenPattern((int) QbeConstants.WHITESPACE,
                                       "WHITESPACE", 
                                       TokenPattern.PatternType.Regexp,
                                       @"[ \t\n\r]+");
            // Ignored tokens are consumed but not handed to the parser, so spacing between tokens
            // has no effect on the grammar.
            pattern.Ignore = true;
            AddPattern(pattern);
        }
    }
}
