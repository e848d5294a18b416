using System.IO;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Transfer.Cobol
{
    /// <summary>
    /// Splits a COBOL copybook (data description entries) into the tokens of CobolConstants. Letter
    /// case is ignored. The longest match wins and, between matches of the same length, the pattern
    /// added first, so keywords are added before IDENTIFIER, and IDENTIFIER, INTEGER and RCON before
    /// the picture string patterns: a picture that reads as a name or a number ("X", "99") comes as
    /// that token, and CobolParser takes those tokens as picture strings too.
    /// </summary>
    public class CobolTokenizer : Tokenizer
    {
        /// <summary>
        /// One picture character, a repeat count in parentheses, or a "." or "," inside the picture
        /// (one followed by a further picture character, so the full stop after a picture is not
        /// taken in).
        /// </summary>
        private const string PictureUnit = "[-+*/ABEGNPSVXZ0-9]|\\([0-9]+\\)|[.,][-+*/ABEGNPSVXZ0-9]|CR|DB";

        public CobolTokenizer(TextReader input) : base(input, true)
        {
            CreatePatterns();
        }

        private void AddToken(CobolConstants id, TokenPattern.PatternType type, string pattern, bool ignore = false)
        {
            AddPattern(new TokenPattern((int)id, id.ToString(), type, pattern) { Ignore = ignore });
        }

        private void AddKeyword(CobolConstants id, string keyword)
        {
            AddToken(id, TokenPattern.PatternType.STRING, keyword);
        }

        private void AddKeywords(CobolConstants id, string regexp)
        {
            AddToken(id, TokenPattern.PatternType.REGEXP, regexp);
        }

        private void CreatePatterns()
        {
            // PICTURE IS, SIGN IS: the optional IS is part of the keyword token, so the clause nodes
            // hold the keyword and the picture string or sign specification only.
            AddKeywords(CobolConstants.PICTURE, "(PICTURE|PIC)([ \\t\\r\\n]+IS)?");
            AddKeyword(CobolConstants.ALL, "ALL");
            AddKeyword(CobolConstants.ARE, "ARE");
            AddKeyword(CobolConstants.BINARY, "BINARY");
            AddKeyword(CobolConstants.BLANK, "BLANK");
            AddKeyword(CobolConstants.BLOCK, "BLOCK");
            AddKeyword(CobolConstants.BY, "BY");
            AddKeyword(CobolConstants.CHARACTER, "CHARACTER");
            AddKeyword(CobolConstants.CHARACTERS, "CHARACTERS");
            AddKeywords(CobolConstants.COMP, "COMP|COMPUTATIONAL");
            AddKeywords(CobolConstants.COMP1, "COMP-1|COMPUTATIONAL-1");
            AddKeywords(CobolConstants.COMP2, "COMP-2|COMPUTATIONAL-2");
            AddKeywords(CobolConstants.COMP3, "COMP-3|COMPUTATIONAL-3");
            AddKeywords(CobolConstants.COMP4, "COMP-4|COMPUTATIONAL-4");
            AddKeyword(CobolConstants.CODE, "CODE-SET");
            AddKeyword(CobolConstants.CONTAINS, "CONTAINS");
            AddKeyword(CobolConstants.CONTAINING, "CONTAINING");
            AddKeyword(CobolConstants.DATA, "DATA");
            AddKeyword(CobolConstants.DEPENDING, "DEPENDING");
            AddKeyword(CobolConstants.EXTERNAL, "EXTERNAL");
            AddKeyword(CobolConstants.F, "F");
            AddKeyword(CobolConstants.FD, "FD");
            AddKeyword(CobolConstants.FILE1, "FILE");
            AddKeyword(CobolConstants.FILLER, "FILLER");
            AddKeyword(CobolConstants.FROM, "FROM");
            AddKeyword(CobolConstants.GLOBAL, "GLOBAL");
            AddKeywords(CobolConstants.HIGHVALUE, "HIGH-VALUES?");
            AddKeyword(CobolConstants.IN, "IN");
            AddKeyword(CobolConstants.INDEXED, "INDEXED");
            AddKeyword(CobolConstants.INDEX, "INDEX");
            AddKeyword(CobolConstants.IS, "IS");
            AddKeywords(CobolConstants.JUSTIFIED, "JUSTIFIED|JUST");
            AddKeyword(CobolConstants.KEY, "KEY");
            AddKeyword(CobolConstants.LABEL, "LABEL");
            AddKeyword(CobolConstants.LEADING, "LEADING");
            AddKeyword(CobolConstants.LEFT, "LEFT");
            AddKeyword(CobolConstants.LINKAGE, "LINKAGE");
            AddKeywords(CobolConstants.LOWVALUE, "LOW-VALUES?");
            AddKeyword(CobolConstants.MODE, "MODE");
            AddKeywords(CobolConstants.NULL, "NULLS?");
            AddKeyword(CobolConstants.OF, "OF");
            AddKeyword(CobolConstants.ON, "ON");
            AddKeyword(CobolConstants.OCCURS, "OCCURS");
            AddKeyword(CobolConstants.OMITTED, "OMITTED");
            AddKeyword(CobolConstants.PACKEDDECIMAL, "PACKED-DECIMAL");
            AddKeyword(CobolConstants.POINTER, "POINTER");
            AddKeywords(CobolConstants.QUOTE, "QUOTES?");
            AddKeyword(CobolConstants.RECORD, "RECORD");
            AddKeyword(CobolConstants.RECORDING, "RECORDING");
            AddKeyword(CobolConstants.RECORDS, "RECORDS");
            AddKeyword(CobolConstants.REDEFINES, "REDEFINES");
            AddKeyword(CobolConstants.RENAME, "RENAMES");
            AddKeyword(CobolConstants.RIGHT, "RIGHT");
            AddKeyword(CobolConstants.RP, ")");
            AddKeyword(CobolConstants.S, "S");
            AddKeyword(CobolConstants.SD, "SD");
            AddKeyword(CobolConstants.SECTION, "SECTION");
            AddKeyword(CobolConstants.SEPARATE, "SEPARATE");
            AddKeywords(CobolConstants.SIGN, "SIGN([ \\t\\r\\n]+IS)?");
            AddKeyword(CobolConstants.SIZE, "SIZE");
            AddKeywords(CobolConstants.SORTORDER, "ASCENDING|DESCENDING");
            AddKeywords(CobolConstants.SPACE, "SPACES?");
            AddKeyword(CobolConstants.STANDARD, "STANDARD");
            AddKeyword(CobolConstants.STOP, ".");
            AddKeyword(CobolConstants.COMMA, ",");
            AddKeyword(CobolConstants.TIMES, "TIMES");
            AddKeyword(CobolConstants.TO, "TO");
            AddKeyword(CobolConstants.TRAILING, "TRAILING");
            AddKeyword(CobolConstants.U, "U");
            AddKeyword(CobolConstants.USAGE, "USAGE");
            AddKeyword(CobolConstants.V, "V");
            AddKeywords(CobolConstants.VALUE, "VALUES?");
            AddKeyword(CobolConstants.VARYING, "VARYING");
            AddKeyword(CobolConstants.WORKINGSTORAGE, "WORKING-STORAGE");
            AddKeyword(CobolConstants.WHEN, "WHEN");
            AddKeywords(CobolConstants.THRU, "THRU|THROUGH");
            AddKeywords(CobolConstants.ZERO, "ZERO|ZEROS|ZEROES");

            AddKeywords(CobolConstants.IDENTIFIER, "[A-Z][A-Z0-9_-]*");
            AddKeywords(CobolConstants.INTEGER, "[-+]?[0-9]+");
            AddKeywords(CobolConstants.RCON, "[-+]?[0-9]*\\.[0-9]+");
            AddKeywords(CobolConstants.CCON, "\"([^\"]|\"\")*\"|'([^']|'')*'");

            // Picture strings; one with a currency sign is a CURRENCYPIC.
            AddKeywords(CobolConstants.CHARPIC, "(" + PictureUnit + ")+");
            AddKeywords(CobolConstants.CURRENCYPIC, "(" + PictureUnit + ")*\\$(" + PictureUnit + "|\\$)*");

            // Error tokens: a name that starts with digits and a literal that is not closed on its
            // line. No production takes them, so they give a parse error at their place.
            AddKeywords(CobolConstants.BAD_IDENTIFIER, "[0-9]+[A-Z_][A-Z0-9_-]*");
            AddKeywords(CobolConstants.BAD_CCON, "\"[^\"\\n]*|'[^'\\n]*");

            // A comment runs from an indicator "*" (or "/", a page eject) to the end of the line;
            // with IgnoreLineNumberAtStart the sequence numbers of columns 1-6 are gone before this.
            AddToken(CobolConstants.COMMENT, TokenPattern.PatternType.REGEXP, "[*/][^\\n]*", true);
            AddToken(CobolConstants.WHITESPACE, TokenPattern.PatternType.REGEXP, "[ \\t\\n\\r\\f]+", true);
        }
    }
}
