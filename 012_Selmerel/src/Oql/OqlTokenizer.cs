/*
 * Turns query text read from a TextReader into tokens of the query language by registering 59
 * token patterns with the Grammatica runtime Tokenizer base class. The constructor hands the
 * reader to the base class and then calls CreatePatterns, which adds each pattern in turn with a
 * unique numeric id from 1001 to 1059 and a name. Literal keywords and punctuation are STRING
 * patterns, while literals, operators with spelling variants, parameters and identifiers are
 * REGEXP patterns. Several BAD_ patterns match malformed input as tokens of their own.
 */
using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Oql
{
    public class OqlTokenizer : Tokenizer
    {
        /// <summary>
        /// Passes true as the base tokenizer's ignore-case flag, so keywords like "select" and
        /// "SELECT" should both be recognised.
        /// </summary>
        public OqlTokenizer(TextReader input) : base(input, true)
        {
            // Patterns must be registered here, before any token is read, since the base tokenizer
            // has nothing to match until AddPattern has been called.
            CreatePatterns();
        }

        private void CreatePatterns()
        {
            // One variable is reused for every pattern; each instance is registered by AddPattern
            // before the variable is reassigned.
            TokenPattern pattern;

            // Create token patterns
            pattern = new TokenPattern(1001, "AND",
                TokenPattern.PatternType.REGEXP,
                "&|and");
            // Symbolic and word forms share one token, so "a & b" and "a and b" both yield AND
            // with id 1001.
            AddPattern(pattern);

            pattern = new TokenPattern(1002, "OR",
                TokenPattern.PatternType.REGEXP,
                "\\||or");
            AddPattern(pattern);

            pattern = new TokenPattern(1003, "NOT",
                TokenPattern.PatternType.REGEXP,
                "!|not");
            AddPattern(pattern);

            pattern = new TokenPattern(1004, "TRUE",
                TokenPattern.PatternType.REGEXP,
                "true");
            AddPattern(pattern);

            pattern = new TokenPattern(1005, "FALSE",
                TokenPattern.PatternType.REGEXP,
                "false");
            AddPattern(pattern);

            // A quote is written inside a string by doubling it, so 'it''s' matches as one
            // 7-character CCON token.
            pattern = new TokenPattern(1006, "CCON",
                TokenPattern.PatternType.REGEXP,
                "'(('')|[^'])*'");
            AddPattern(pattern);

            // Matches an opening quote with no closing quote, such as 'abc at the end of the
            // input; for a closed string the CCON match is longer, because it also takes the
            // closing quote.
            pattern = new TokenPattern(1007, "BAD_CCON",
                TokenPattern.PatternType.REGEXP,
                "'[^']*");
            AddPattern(pattern);

            // Catches a digit run followed directly by letters or underscores, such as 12ab, which
            // cannot start a TERMINALIDENTIFIER.
            pattern = new TokenPattern(1008, "BAD_IDENTIFIER",
                TokenPattern.PatternType.REGEXP,
                "[0-9]+[a-zA-Z_]+");
            AddPattern(pattern);

            // Any number of leading signs is accepted, so +-5 matches as a single ICON.
            pattern = new TokenPattern(1009, "ICON",
                TokenPattern.PatternType.REGEXP,
                "[-+]*[0-9]+");
            AddPattern(pattern);

            // The integer part may be empty but at least one digit must follow the dot, so .5 and
            // -3.25 match while 3. does not.
            pattern = new TokenPattern(1010, "RCON",
                TokenPattern.PatternType.REGEXP,
                "[-+]*[0-9]*\\.[0-9]+");
            AddPattern(pattern);

            pattern = new TokenPattern(1011, "LP",
                TokenPattern.PatternType.STRING,
                "(");
            AddPattern(pattern);

            pattern = new TokenPattern(1012, "RP",
                TokenPattern.PatternType.STRING,
                ")");
            AddPattern(pattern);

            pattern = new TokenPattern(1013, "STAR",
                TokenPattern.PatternType.STRING,
                "*");
            AddPattern(pattern);

            // Covers every relational operator except plain "=", which is the separate EQUAL
            // token; "!=" here overlaps the "!" spelling of NOT.
            pattern = new TokenPattern(1014, "COMPARISON",
                TokenPattern.PatternType.REGEXP,
                "<|>|<>|\\!=|<=|>=");
            AddPattern(pattern);

            pattern = new TokenPattern(1015, "EQUAL",
                TokenPattern.PatternType.STRING,
                "=");
            AddPattern(pattern);

            pattern = new TokenPattern(1016, "COMMA",
                TokenPattern.PatternType.STRING,
                ",");
            AddPattern(pattern);

            pattern = new TokenPattern(1017, "SEMICOLON",
                TokenPattern.PatternType.STRING,
                ";");
            AddPattern(pattern);

            pattern = new TokenPattern(1018, "DOT",
                TokenPattern.PatternType.STRING,
                ".");
            AddPattern(pattern);

            // Matches one character from the set, including '?', '~', '$', '#', braces and ']';
            // some of these characters, such as '.', '|' and '@', also begin other patterns.
            pattern = new TokenPattern(1019, "BAD_TOKEN",
                TokenPattern.PatternType.REGEXP,
                "[\\?\\~`\\\\\\$@\\':#{}\\]\\|\\^\\.]");
            AddPattern(pattern);

            pattern = new TokenPattern(1020, "WHITESPACE",
                TokenPattern.PatternType.REGEXP,
                "[ \\t\\n\\r]+");
            // Ignored tokens are consumed by the tokenizer but not handed on, so spaces, tabs and
            // line breaks only separate other tokens.
            pattern.Ignore = true;
            AddPattern(pattern);

            pattern = new TokenPattern(1021, "LIKE",
                TokenPattern.PatternType.STRING,
                "like");
            AddPattern(pattern);

            pattern = new TokenPattern(1022, "DISTINCT",
                TokenPattern.PatternType.STRING,
                "distinct");
            AddPattern(pattern);

            pattern = new TokenPattern(1023, "FROM",
                TokenPattern.PatternType.STRING,
                "from");
            AddPattern(pattern);

            pattern = new TokenPattern(1024, "AS",
                TokenPattern.PatternType.STRING,
                "as");
            AddPattern(pattern);

            pattern = new TokenPattern(1025, "ASC",
                TokenPattern.PatternType.STRING,
                "asc");
            AddPattern(pattern);

            pattern = new TokenPattern(1026, "DESC",
                TokenPattern.PatternType.STRING,
                "desc");
            AddPattern(pattern);

            pattern = new TokenPattern(1027, "COUNT",
                TokenPattern.PatternType.STRING,
                "count");
            AddPattern(pattern);

            pattern = new TokenPattern(1028, "ORDER",
                TokenPattern.PatternType.STRING,
                "order");
            AddPattern(pattern);

            pattern = new TokenPattern(1029, "GROUP",
                TokenPattern.PatternType.STRING,
                "group");
            AddPattern(pattern);

            pattern = new TokenPattern(1030, "BY",
                TokenPattern.PatternType.STRING,
                "by");
            AddPattern(pattern);

            pattern = new TokenPattern(1031, "SELECT",
                TokenPattern.PatternType.STRING,
                "select");
            AddPattern(pattern);

            pattern = new TokenPattern(1032, "NULL",
                TokenPattern.PatternType.STRING,
                "null");
            AddPattern(pattern);

            pattern = new TokenPattern(1033, "IS",
                TokenPattern.PatternType.STRING,
                "is");
            AddPattern(pattern);

            pattern = new TokenPattern(1034, "WHERE",
                TokenPattern.PatternType.STRING,
                "where");
            AddPattern(pattern);

            pattern = new TokenPattern(1035, "IN",
                TokenPattern.PatternType.STRING,
                "in");
            AddPattern(pattern);

            pattern = new TokenPattern(1036, "BETWEEN",
                TokenPattern.PatternType.STRING,
                "between");
            AddPattern(pattern);

            pattern = new TokenPattern(1037, "DURING",
                TokenPattern.PatternType.STRING,
                "during");
            AddPattern(pattern);

            // Singular and plural spellings give the same token, so "1 day" and "3 days" both
            // produce DAYS; the next four unit patterns follow the same rule.
            pattern = new TokenPattern(1038, "DAYS",
                TokenPattern.PatternType.REGEXP,
                "day|days");
            AddPattern(pattern);

            pattern = new TokenPattern(1039, "WEEKS",
                TokenPattern.PatternType.REGEXP,
                "week|weeks");
            AddPattern(pattern);

            pattern = new TokenPattern(1040, "MONTHS",
                TokenPattern.PatternType.REGEXP,
                "month|months");
            AddPattern(pattern);

            pattern = new TokenPattern(1041, "QUARTERS",
                TokenPattern.PatternType.REGEXP,
                "quarter|quarters");
            AddPattern(pattern);

            pattern = new TokenPattern(1042, "YEARS",
                TokenPattern.PatternType.REGEXP,
                "year|years");
            AddPattern(pattern);

            // "this" is an alternative spelling, so "this month" and "current month" tokenize
            // alike.
            pattern = new TokenPattern(1043, "CURRENT",
                TokenPattern.PatternType.REGEXP,
                "current|this");
            AddPattern(pattern);

            // "last" and "previous" share one token in the same way.
            pattern = new TokenPattern(1044, "PREVIOUS",
                TokenPattern.PatternType.REGEXP,
                "previous|last");
            AddPattern(pattern);

            pattern = new TokenPattern(1045, "NEXT",
                TokenPattern.PatternType.STRING,
                "next");
            AddPattern(pattern);

            pattern = new TokenPattern(1046, "FISCAL",
                TokenPattern.PatternType.STRING,
                "fiscal");
            AddPattern(pattern);

            pattern = new TokenPattern(1047, "TODAY",
                TokenPattern.PatternType.STRING,
                "today");
            AddPattern(pattern);

            pattern = new TokenPattern(1048, "TOMORROW",
                TokenPattern.PatternType.STRING,
                "tomorrow");
            AddPattern(pattern);

            pattern = new TokenPattern(1049, "YESTERDAY",
                TokenPattern.PatternType.STRING,
                "yesterday");
            AddPattern(pattern);

            // The data-changing keywords from here to SET are plain STRING patterns like the query
            // keywords above.
            pattern = new TokenPattern(1050, "UPDATE",
                TokenPattern.PatternType.STRING,
                "update");
            AddPattern(pattern);

            pattern = new TokenPattern(1051, "DELETE",
                TokenPattern.PatternType.STRING,
                "delete");
            AddPattern(pattern);

            pattern = new TokenPattern(1052, "INSERT",
                TokenPattern.PatternType.STRING,
                "insert");
            AddPattern(pattern);

            pattern = new TokenPattern(1053, "UPSERT",
                TokenPattern.PatternType.STRING,
                "upsert");
            AddPattern(pattern);

            pattern = new TokenPattern(1054, "VALUES",
                TokenPattern.PatternType.STRING,
                "values");
            AddPattern(pattern); 

            pattern = new TokenPattern(1055, "INTO",
                TokenPattern.PatternType.STRING,
                "into");
            AddPattern(pattern);

            pattern = new TokenPattern(1056, "SET",
                TokenPattern.PatternType.STRING,
                "set");
            AddPattern(pattern);

            // A single '@' followed by a letter or underscore and then letters, digits or
            // underscores, such as @customerId.
            pattern = new TokenPattern(1057, "PARAMETER",
                TokenPattern.PatternType.REGEXP,
                "@[A-Za-z_][A-Za-z0-9_]*");
            AddPattern(pattern);

            // Two leading '@' characters; "@@x" cannot match PARAMETER at its first '@', because
            // that pattern needs a letter or underscore right after the '@'.
            pattern = new TokenPattern(1058, "VARIABLE",
                TokenPattern.PatternType.REGEXP,
                @"@@[A-Za-z_][A-Za-z0-9_]*");
            AddPattern(pattern);

            // An identifier starts with a Unicode letter or connector punctuation such as '_' and
            // continues with letters, decimal digits or connectors; the second alternative allows
            // the same form wrapped in square brackets, such as [Order_1]. Keywords like "select"
            // also fit this pattern.
            pattern = new TokenPattern(1059, "TERMINALIDENTIFIER",
                TokenPattern.PatternType.REGEXP,
                "[\\p{Ll}\\p{Lu}\\p{Lt}\\p{Lo}\\p{Pc}][\\p{Ll}\\p{Lu}\\p{Lt}\\p{Lo}\\p{Nd}\\p{Pc}]*|\\[[\\p{Ll}\\p{Lu}\\p{Lt}\\p{Lo}\\p{Pc}][\\p{Ll}\\p{Lu}\\p{Lt}\\p{Lo}\\p{Nd}\\p{Pc}]*\\]");
            AddPattern(pattern);
        }
    }
}
