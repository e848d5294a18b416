/*
 * SQL query held as an ATL expression. The statement text comes from a constant's value or else
 * from the expression's token, and escape sequences are turned into real characters before any
 * caller sees it.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlSqlQuery : AtlQuery
{
    public override AtlQueryType QueryType => AtlQueryType.Sql;

    public AtlExpression SqlStatement { get; init; }

    public override EditorTextRange GetQueryTextRange()
    {
        return SqlStatement?.TextRange ?? EditorTextRange.Empty;
    }

    /// <summary>
    /// A null statement, expression, value or token falls back to an empty string.
    /// </summary>
    public override string GetSqlStatement()
    {
        string sql = SqlStatement?.Expression is AeConstant listItems
            ? listItems.Value?.ToString() ?? string.Empty
            : SqlStatement?.Expression?.Token?.ToString() ?? string.Empty;

        return UnescapeForDisplay(sql);
    }

    /// <summary>
    /// A backslash followed by n, t, r, a double quote, a single quote or another backslash becomes
    /// one character, so the text a\nb becomes a, a newline and b. Any other pair keeps the
    /// backslash, and the next character is copied on the following pass; a lone backslash at the
    /// end is kept.
    /// </summary>
    private static string UnescapeForDisplay(string input)
    {
        if (string.IsNullOrEmpty(input))
            return input;

        // Handle common escape sequences for display
        var sb = new System.Text.StringBuilder(input.Length);
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] == '\\' && i + 1 < input.Length)
            {
                var nextChar = input[i + 1];
                switch (nextChar)
                {
                    case 'n':
                        sb.Append('\n');
                        i++; // Skip the next character
                        break;
                    case 't':
                        sb.Append('\t');
                        i++; // Skip the next character
                        break;
                    case 'r':
                        sb.Append('\r');
                        i++; // Skip the next character
                        break;
                    case '"':
                        sb.Append('"');
                        i++; // Skip the next character
                        break;
                    case '\'':
                        sb.Append('\'');
                        i++; // Skip the next character
                        break;
                    case '\\':
                        sb.Append('\\');
                        i++; // Skip the next character
                        break;
                    default:
                        sb.Append(input[i]);
                        break;
                }
            }
            else
            {
                sb.Append(input[i]);
            }
        }

        return sb.ToString();
    }

    public override string GetGeneratedQueryString()
    {
        return GetSqlStatement() ?? "";
    }

    public override void Accept(AtlVisitor visitor)
    {
        visitor.SqlQuery(this);
    }

    /// <summary>
    /// Checks if the given query contains only one SQL statement
    /// </summary>
    public bool IsExactlyOneSqlStatement()
    {
        // Splits on every semicolon, so a single trailing semicolon is allowed. "SELECT 1;" gives
        // two parts with a blank second part and passes, while "SELECT 1; SELECT 2" or "SELECT
        // 1;;" fails; an empty statement gives one part and passes.
        var statements = GetSqlStatement()?.Split(';');
        if (statements is { Length: 0 })
        {
            return false;
        }

        return statements is { Length: 1 } 
               || statements is { Length: 2 } && string.IsNullOrWhiteSpace(statements[1]);
    }
}
