using System;
using System.Collections.Generic;
using System.Globalization;
using Antlr4.Runtime;

namespace Selmerel.Parsers.Monarch;

/// <summary>
/// Splits a Monarch expression into the tokens MonarchParser reads. A field name in brackets,
/// such as "[Net Amount]", is one IDENTIFIER token, brackets included; strings are in double or
/// single quotes; the dotted operators (.and., .or., .not., .in., .notin.) and the keywords
/// (true, false, null, null_integer ...) match in any case. White space and comments are dropped.
/// </summary>
internal static class MonarchTokenizer
{
    private static readonly Dictionary<string, int> DottedOperators = new(StringComparer.OrdinalIgnoreCase)
    {
        { ".and.", MonarchParser.OP_AND },
        { ".or.", MonarchParser.OP_OR },
        { ".not.", MonarchParser.OP_NOT },
        { ".in.", MonarchParser.OP_IN },
        { ".notin.", MonarchParser.OP_NOTIN }
    };

    private static readonly Dictionary<string, int> Keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        { "true", MonarchParser.TRUE },
        { "false", MonarchParser.FALSE },
        { "null", MonarchParser.NULL },
        { "null_integer", MonarchParser.NULLINTEGER },
        { "null_real", MonarchParser.NULLREAL },
        { "null_string", MonarchParser.NULLSTRING },
        { "null_boolean", MonarchParser.NULLBOOLEAN },
        { "null_date", MonarchParser.NULLDATE }
    };

    private static readonly Dictionary<string, int> Symbols = new()
    {
        { "<>", MonarchParser.OP_NE }, { "!=", MonarchParser.OP_NE }, { "<=", MonarchParser.OP_LE },
        { ">=", MonarchParser.OP_GE }, { "(", MonarchParser.OPEN_PARENS }, { ")", MonarchParser.CLOSE_PARENS },
        { ".", MonarchParser.DOT }, { ",", MonarchParser.COMMA }, { ":", MonarchParser.COLON },
        { ";", MonarchParser.SEMICOLON }, { "+", MonarchParser.PLUS }, { "-", MonarchParser.MINUS },
        { "*", MonarchParser.STAR }, { "/", MonarchParser.DIV }, { "%", MonarchParser.PERCENT },
        { "^", MonarchParser.CARET }, { "!", MonarchParser.BANG }, { "<", MonarchParser.LT },
        { ">", MonarchParser.GT }, { "=", MonarchParser.OP_EQ }
    };

    public static IList<IToken> Tokenize(string text)
    {
        var tokens = new List<IToken>();
        var i = 0;

        while (i < text.Length)
        {
            var c = text[i];
            var start = i;

            if (char.IsWhiteSpace(c))
            {
                i++;
                continue;
            }

            if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
            {
                var end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? text.Length : end + 2;
                continue;
            }

            if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
            {
                var end = text.IndexOf('\n', i);
                i = end < 0 ? text.Length : end + 1;
                continue;
            }

            int type;
            if (c == '[')
            {
                var end = text.IndexOf(']', i);
                i = end < 0 ? text.Length : end + 1;
                type = MonarchParser.IDENTIFIER;
            }
            else if (c == '"' || c == '\'')
            {
                // A doubled quote inside the string stands for one quote character.
                i++;
                while (i < text.Length && (text[i] != c || (i + 1 < text.Length && text[i + 1] == c)))
                {
                    i += text[i] == c ? 2 : 1;
                }
                i = Math.Min(i + 1, text.Length);
                type = MonarchParser.STRING_LITERAL;
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
            {
                while (i < text.Length && char.IsDigit(text[i])) i++;
                type = MonarchParser.INTEGER_LITERAL;
                if (i < text.Length && text[i] == '.' && (i + 1 >= text.Length || char.IsDigit(text[i + 1])))
                {
                    i++;
                    while (i < text.Length && char.IsDigit(text[i])) i++;
                    type = MonarchParser.REAL_LITERAL;
                }
            }
            else if (char.IsLetter(c) || c == '_')
            {
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                type = Keywords.TryGetValue(text.Substring(start, i - start), out var keyword) ? keyword : MonarchParser.IDENTIFIER;
            }
            else if (c == '.' && TryMatchDottedOperator(text, i, out var length, out var dottedType))
            {
                i += length;
                type = dottedType;
            }
            else if (i + 1 < text.Length && Symbols.TryGetValue(text.Substring(i, 2), out var twoCharType))
            {
                i += 2;
                type = twoCharType;
            }
            else if (Symbols.TryGetValue(c.ToString(CultureInfo.InvariantCulture), out var oneCharType))
            {
                i++;
                type = oneCharType;
            }
            else
            {
                throw new FormatException($"Unexpected character '{c}' at position {i} in expression \"{text}\".");
            }

            tokens.Add(new CommonToken(type, text.Substring(start, i - start)) { StartIndex = start, StopIndex = i - 1 });
        }

        return tokens;
    }

    private static bool TryMatchDottedOperator(string text, int index, out int length, out int type)
    {
        var end = text.IndexOf('.', index + 1);
        if (end > index && DottedOperators.TryGetValue(text.Substring(index, end - index + 1), out type))
        {
            length = end - index + 1;
            return true;
        }

        length = 0;
        type = 0;
        return false;
    }
}
