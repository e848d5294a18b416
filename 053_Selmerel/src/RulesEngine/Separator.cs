/*
 * Holds string and char constants for delimiters, quotes, line endings and markers; because these
 * are const fields, their values are copied into callers at compile time, so changing one needs
 * those callers rebuilt.
 */
namespace Selmerel.RulesEngine
{
    public static class Separator
    {
        public const string Empty = "";
        public const string Space = " ";
        public const string Comma = ",";
        public const string CommaWithSpace = ", ";
        /// <summary>
        /// Breaks with a bare "\n", like LineBreak, not with "\r\n".
        /// </summary>
        public const string CommaWithLineBreak = ",\n";
        public const string LineBreak = "\n";
        public const string Tab = "\t";
        public const string LineBreakWithTab = "\n\t";
        public const string CommandDelimiter = ";";
        public const string CarriageReturn = "\r";
        /// <summary>
        /// CarriageReturnWithLineBreak is the only member holding the two-character "\r\n" ending.
        /// </summary>
        public const string CarriageReturnWithLineBreak = "\r\n";
        public const string Dollar = "$";
        public const string SingleQuotes = "'";
        public const string DoubleQuotes = "\"";
        public const string LessThan = "<";
        public const string GreaterThan = ">";
        /// <summary>
        /// AutoDelimiter holds the word "Auto" rather than a symbol, unlike its neighbours.
        /// </summary>
        public const string AutoDelimiter = "Auto";
        public const string Dot = ".";
        public const string UnderScore = "_";
        public const string Percentage = "%";
        public const string Verbatim = "@";
        public const string Colon = ":";
        public const string Hash = "#";
        public const string EqualSign = "=";
        public const string OpeningSquareBracket = "[";
        public const string ClosingSquareBracket = "]";
        public const char ColonChar = ':';
        public const char BackSlashChar = '\\';
        /// <summary>
        /// EoFChar is the null character, code zero.
        /// </summary>
        public const char EoFChar = '\0';
        public const char CommaChar = ',';
        public const char SpaceChar = ' ';
        public const char DotChar = '.';
        /// <summary>
        /// PluralIndicatorChar is the lowercase letter 's', not a punctuation mark.
        /// </summary>
        public const char PluralIndicatorChar = 's';
        public const char DoubleQuotesChar = '"';
        public const char LineBreakChar = '\n';
    }
}
