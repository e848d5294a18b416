/*
 * Turns query text or tokens into an AqlQuery tree by recursive descent over one shared lexer.
 * ParseQuery accepts the select and from clauses in either order, then tries where, order by,
 * group by and skip in that fixed order. Each clause method returns null when its keyword is
 * absent. The query must then end at end of input or a semicolon. Every token consumed through
 * LexerRead is tagged with the query context it belonged to. Expression parsing and error
 * reporting come from the base class. ParseEmbeddedQuery reads only a select list and switches off
 * alias reading for that parser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

public class QueryParser : ParserBase
{
    /// <summary>
    /// Set only by ParseEmbeddedQuery and never cleared, so later SelectItem calls on this instance
    /// don't read an identifier after an expression as an alias.
    /// </summary>
    private bool _IsEmbedded;

    public QueryParser(TextReader reader) : base(reader, isQuery: true)
    {
    }

    public QueryParser(string expr) : base(expr, isQuery: true)
    {
    }

    public QueryParser(IEnumerable<LexerToken> tokens) : base(tokens)
    {
    }

    public QueryParser(LexerBase lexer) : base(lexer)
    {
    }

    // we need special parsing for embedded queries as they can not have from clause and there is no parser for that
    public AqlQuery ParseEmbeddedQuery()
    {
        _IsEmbedded = true;

        var aqlQuery = new AqlQuery();
        // No start read happens here; Select's own LexerRead both tags the current token and
        // advances past it.
        Select(aqlQuery.Select);
        return aqlQuery;
    }

    public AqlQuery ParseQuery()
    {
        var aqlQuery = new AqlQuery();

        // Reads the first token, tagging any current token as the query start.
        LexerRead(AqlContextType.Start);

        switch (Lexer.Token.Kind)
        {
            case LexerTokenKind.Select:
                Select(aqlQuery.Select);
                Expect(ExpectedProductTypes.From);
                aqlQuery.From = Process(FromClause);
                break;
            case LexerTokenKind.From:
                aqlQuery.From = Process(FromClause);
                Expect(ExpectedProductTypes.SelectClause);
                Select(aqlQuery.Select);
                break;
            default:
                Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Select, LexerTokenKind.From));
                break;
        }

        // Clauses must appear in this order, so after order by the parser accepts group by and
        // skip but not where.
        aqlQuery.Where = Process(WhereClause);
        aqlQuery.OrderBy = Process(OrderByClause);
        aqlQuery.GroupBy = Process(GroupByClause);
        aqlQuery.Skip = Process(Skip);

        // Anything still left after skip, such as a repeated clause, is reported here as a missing
        // end.
        Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Eof, LexerTokenKind.Semicolon));
        return aqlQuery;
    }

    private AqlGroupBy GroupByClause()
    {
        if (Lexer.Token.Kind != LexerTokenKind.Group)
            return null;

        LexerRead(AqlContextType.GroupBy);

        Accept(ExpectedTokenTypes.Kind(LexerTokenKind.By));

        var groupBy = new AqlGroupBy();

        // A trailing comma followed by end of input ends the loop without adding an empty item, as
        // in "group by a,".
        while (true)
        {
            SetExpressionStart(ParserProductType.GroupByItem);
            var groupByExpr = Process(Or);
            groupBy.Items.Add(new AqlGroupByItem { Expression = groupByExpr });

            if (Lexer.Token.Kind != LexerTokenKind.Comma)
                break;

            LexerRead(AqlContextType.GroupByItem);

            if (Lexer.TokenKind == LexerTokenKind.Eof)
                break;
        }

        return groupBy;
    }

    private AqlOrderBy OrderByClause()
    {
        if (Lexer.Token.Kind != LexerTokenKind.Order)
            return null;

        LexerRead(AqlContextType.OrderBy);

        Accept(ExpectedTokenTypes.Kind(LexerTokenKind.By));

        var orderBy = new AqlOrderBy();

        // Tags the first item token after "by" before its expression is parsed.
        Lexer.Token.AqlContext = AqlContextType.OrderByItem;

        while (true)
        {
            SetExpressionStart(ParserProductType.OrderByItem);
            orderBy.Items.Add(Process(OrderByItem));

            if (Lexer.Token.Kind != LexerTokenKind.Comma)
                break;

            LexerRead(AqlContextType.OrderByItem);

            if (Lexer.TokenKind == LexerTokenKind.Eof)
                break;
        }

        return orderBy;
    }

    private AqlOrderItem OrderByItem()
    {
        var start = Lexer.Token;
        LexerToken end = null;
        SetExpressionStart(ParserProductType.Expression);

        Lexer.Token.AqlContext = AqlContextType.OrderByItem;
        // Items are parsed at the additive level, so a sort key can't be a boolean condition.
        var expr = Process(Additive);
        var orderByItem = new AqlOrderItem { Expression = expr };

        switch (Lexer.Token.Kind)
        {
            case LexerTokenKind.Ascending:
                orderByItem.IsDescending = false;
                end = Lexer.Token;
                LexerRead(AqlContextType.OrderByItem);
                break;
            case LexerTokenKind.Descending:
                orderByItem.IsDescending = true;
                end = Lexer.Token;
                LexerRead(AqlContextType.OrderByItem);
                break;
        }

        // With a direction keyword the range spans from the expression to that keyword, for
        // example "xyz desc". Without one, it reuses the expression's range.
        orderByItem.TextRange =
            end == null ? orderByItem.Expression.TextRange : EditorTextRange.CreateRange(start.TextRange, end.TextRange);

        // Only group, skip, comma, semicolon or end may follow an item; a misspelled direction such as "ascend"
        // fails here.
        Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Group, LexerTokenKind.Skip, LexerTokenKind.Comma, LexerTokenKind.Semicolon, LexerTokenKind.Eof));
        return orderByItem;
    }


    private AqlWhere WhereClause()
    {
        if (Lexer.Token.Kind != LexerTokenKind.Where)
            return null;

        // The range first covers only the "where" keyword, and the range built after the condition
        // widens it to the condition's end.
        var where = new AqlWhere { TextRange = Lexer.Token.TextRange };
        LexerRead(AqlContextType.Where);
        Lexer.Token.AqlContext = AqlContextType.WhereCondition;

        SetExpressionStart(ParserProductType.WhereClauseCondition);
        where.Condition = Process(Or);

        where.TextRange = EditorTextRange.CreateRange(where.TextRange, where.Condition.TextRange);

        return where;
    }

    private AqlFrom FromClause()
    {
        var start = Lexer.Token;
        Expect(ExpectedTokenTypes.Kind(LexerTokenKind.From));

        LexerRead(AqlContextType.From);
        var from = new AqlFrom();

        Expect(ExpectedProductTypes.Table);

        // The table name is stored as an identifier from the current token's text, and the range
        // runs from "from" to that name.
        from.FromObject = new AeIdentifier(Lexer.Token.Text) { TextRange = Lexer.Token.TextRange };

        from.TextRange = EditorTextRange.CreateRange(start.TextRange, Lexer.Token.TextRange);

        LexerRead(AqlContextType.FromTable);

        // table alias
        if (Lexer.Token.Kind == LexerTokenKind.Identifier)
            LexerRead(AqlContextType.FromAlias);

        return from;
    }

    private void Select(AqlSelect select)
    {
        /* select
       [ distinct ]
       [ top(<count>) | top <count>]
       <selectitem> (, <selectitem> [alias])             // term
    */
        LexerRead(AqlContextType.Select);

        if (Lexer.Token.Kind == LexerTokenKind.Distinct)
        {
            select.IsDistinct = true;
            // Reads past "distinct" directly, without tagging it with a context.
            Lexer.Read();
        }

        select.Top = Process(SelectTop);

        // The flag is raised only while select items are parsed, and the finally block lowers it
        // even when an item throws.
        isSelect = true;
        try
        {
            NotExpect(ExpectedProductTypes.SelectItem);

            while (true)
            {
                Lexer.Token.AqlContext = AqlContextType.SelectItem;
                var item = Process(SelectItem);
                select.Items.Add(item);
                if (Lexer.Token.Kind != LexerTokenKind.Comma)
                    return;

                LexerRead(AqlContextType.SelectItem);

                SetExpressionStart(ParserProductType.Expression);
                // A trailing comma at end of input ends the list without another item.
                if (Lexer.TokenKind == LexerTokenKind.Eof)
                    return;
            }
        }
        finally
        {
            isSelect = false;
        }
    }

    // top(<count>) | top <count>
    private AqlTop SelectTop()
    {
        if (Lexer.Token.Kind != LexerTokenKind.Top)
            return null;

        LexerToken begin = Lexer.Token;

        LexerRead(AqlContextType.Top);

        // Both "top 10" and "top(10)" give the same count; the braced form must also close with
        // ")".
        var braced = Lexer.Token.Kind == LexerTokenKind.OpenParen;

        if (braced)
            LexerRead(AqlContextType.Top);

        Expect(ExpectedProductTypes.TopCount(LexerTokenKind.Integer));       // number expected
        // Convert.ToInt32 throws OverflowException for a literal above int.MaxValue.
        int count = Convert.ToInt32(Lexer.Token.Text);
        var top = new AqlTop();
        top.Value = count;
        top.TextRange = EditorTextRange.CreateRange(begin.TextRange, Lexer.Token.TextRange);

        if (braced)
        {
            LexerRead(AqlContextType.Top);
            Expect(ExpectedProductTypes.TopCount(LexerTokenKind.CloseParen));
        }

        // Reads past the count or closing parenthesis so select items start on the next token.
        LexerRead(AqlContextType.Select);

        return top;
    }

    private AqlSkip Skip()
    {
        if (Lexer.Token.Kind != LexerTokenKind.Skip)
            return null;

        var begin = Lexer.Token;

        LexerRead(AqlContextType.Skip);

        // A missing or non-integer count is reported as a missing skip count.
        if (Lexer.Token.Kind != LexerTokenKind.Integer)
        {
            Expect(ExpectedProductTypes.SkipCount);
        }
        else
        {
            int count = Convert.ToInt32(Lexer.Token.Text);
            var skip = new AqlSkip();
            skip.Value = count;
            skip.TextRange = EditorTextRange.CreateRange(begin.TextRange, Lexer.Token.TextRange);

            LexerRead(AqlContextType.Skip);
            return skip;
        }

        return null;
    }

    private AqlSelectItemBase SelectItem()
    {
        LexerToken begin = Lexer.Token;
        LexerToken end = null;

        if (Lexer.Token.Kind == LexerTokenKind.Asterisk)
        {
            LexerRead(AqlContextType.SelectItem);
            return new AqlSelectItemWildCard { TextRange = begin.TextRange };
        }

        Lexer.Token.AqlContext = AqlContextType.SelectItem;
        SetExpressionStart(ParserProductType.SelectItem);
        var expr = Process(Or);

        // A member access whose right side is a wildcard identifier, as in "abc.*", becomes a
        // prefixed wildcard item whose prefix is the left side.
        if ((expr is AeIdentifier || expr is AeMemberAccess) && expr is AeMemberAccess star)
        {
            if (star.Right is AeIdentifier rightExpr)
            {
                switch (rightExpr.WildCardType)
                {
                    case AeIdentifier.WildCardTypes.Single:
                        return new AqlSelectItemWildCard
                        {
                            Prefix = star.Left,
                            TextRange = EditorTextRange.CreateRange(begin.TextRange, Lexer.Token.TextRange)
                        };
                    case AeIdentifier.WildCardTypes.Double:

                        var exprAccess = star;
                        return new AqlSelectItemDoubleWildCard
                        {
                            Prefix = exprAccess.Left,
                            TextRange = EditorTextRange.CreateRange(begin.TextRange, Lexer.Token.TextRange)
                        };
                }
            }
        }

        var item = new AqlSelectItem
        {
            Expression = expr,
            TextRange = expr.TextRange
        };

        // The "as" is read past, so "abc as x" still reaches the alias step below.
        if (Lexer.Token.Kind == LexerTokenKind.As)
        {
            // this will be rejected by grammar checker
            LexerRead(AqlContextType.SelectItemAlias);

            Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Identifier));
        }

        // An identifier right after the expression is the alias, as in "abc basic"; its range then
        // ends at the alias.
        if (!_IsEmbedded && Lexer.Token.Kind == LexerTokenKind.Identifier)
        {
            item.Alias = Lexer.Token.Text;
            end = Lexer.Token;
            LexerRead(AqlContextType.SelectItemAlias);
        }

        item.TextRange = EditorTextRange.CreateRange(begin.TextRange, end?.TextRange ?? item.TextRange);

        return item;
    }

    private void LexerRead(AqlContextType type)
    {
        // The token check covers a lexer that has not read its first token yet.
        if (Lexer.Token != null)
            Lexer.Token.AqlContext = type;
        Lexer.Read();
    }
}
