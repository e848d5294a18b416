/*
 * Checks QueryParser by round trip and by expected failures. Each valid query is parsed, turned
 * back into text by AqlCodeGenerator and parsed again, and both trees must match. Invalid queries
 * pass RunTest the error kind and the expected product or token kinds the parser should report.
 */
using System.IO;
using Selmerel.Parsers.Aql;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Parser;

[TestClass]
public class QueryParserTester : LangTesterBase
{
    protected override void OnRunTest(TextReader reader)
    {
        // The first tree comes from the input text and the second from the generated code. Equal
        // trees show that the generator writes text that parses back the same.
        var parser = new QueryParser(reader);
        var queryAst = parser.ParseQuery();

        var generator = new AqlCodeGenerator(null);
        string code = generator.Generate(queryAst);

        var parser2 = new QueryParser(new StringReader(code));
        var queryAst2 = parser2.ParseQuery();

        Assert.IsTrue(AstComparer.AreAstsEqual(queryAst, queryAst2));
    }

    [TestMethod]
    public void SelectWithOneField()
    {
        string text = "select abc from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithMultipleFields()
    {
        string text = "select abc, xyz, lmn from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithExpressionFields()
    {
        // Covers a binary expression and a function call as select items.
        string text = "select abc, def + ghi, length(lmn) from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithWildCard()
    {
        string text = "select * from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithPrefixedWildCard()
    {
        // "abc.*" becomes a wildcard item with prefix abc instead of a plain member access.
        string text = "select abc.* from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithFieldAliases()
    {
        // No "as" is written, so "basic" and "more" are read as aliases because identifiers follow
        // the expressions.
        string text = "select abc basic, def more from def";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithConstantFields()
    {
        string text = "select \"abc\", \"def\" from def where length(lmn) > 5";
        RunTest(text);
    }

    [TestMethod]
    public void SelectWithTop()
    {
        string text = "select top 10 abc from def";
        RunTest(text);
    }

    [TestMethod]
    public void FromBeforeSelect()
    {
        // Exercises the branch where from comes first and the select clause follows it.
        string text = "from def select abc";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithWhereClause()
    {
        string text = "select abc from def where length(lmn) > 5";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithComplexWhereClause()
    {
        string text = "select abc from def where length(lmn) > 5 and xyz <= 22 and aaa != 5";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithOrderBy()
    {
        string text = "select abc from def where length(lmn) > 5 order by xyz";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithOrderByDescending()
    {
        // "desc" and "descending" both set IsDescending, and the comma between them continues the
        // item loop.
        string text = "select abc from def where length(lmn) > 5 order by xyz desc, lmn descending";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithOrderByAscending()
    {
        string text = "select abc from def where length(lmn) > 5 order by xyz asc, lmn ascending";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithSkip()
    {
        string text = "select abc from def skip 20";
        RunTest(text);
    }

    [TestMethod]
    public void QueryWithGroupBy()
    {
        string text = "select abc from def where length(lmn) > 5 group by ttt";
        RunTest(text);
    }

    [TestMethod]
    public void SelectMissing()
    {
        // The from-first branch reaches "where" where a select clause is expected.
        string text = "from def where length(lmn) > 5";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.SelectClause
        );
    }

    [TestMethod]
    public void FromMissing()
    {
        // After the select items the parser finds "where" instead of "from".
        string text = "select abc where length(lmn) > 5";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.FromClause
        );
    }

    [TestMethod]
    public void FromMissing2()
    {
        // End of input comes where from is expected.
        string text = "select abc";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.FromClause
        );
    }

    [TestMethod]
    public void FromTableMissing()
    {
        string text = "select abc from";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.TableName
        );
    }

    [TestMethod]
    public void FromTableMissing2()
    {
        // "where" sits where the table name should be.
        string text = "select abc from where a > b";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.TableName
        );
    }

    [TestMethod]
    public void SelectWithNoFields()
    {
        // The select list is empty because "from" follows "select" directly.
        string text = "select from def where length(lmn) > 5";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.SelectItem
        );
    }

    [TestMethod]
    public void WhereWithSynaxError()
    {
        // The call's argument list is still open when "where" text ends, so a closing parenthesis
        // is expected.
        string text = "select * from def where length(lmn > 5";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.CloseParen)
        );
    }

    [TestMethod]
    public void WhereWithSynaxError2()
    {
        // The trailing "and" leaves the right side of the condition missing.
        string text = "select * from def where length(lmn) > 5 and";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.Expression
        );
    }

    [TestMethod]
    public void OrderByWithError1()
    {
        // "order" without "by" fails at the Accept in OrderByClause.
        string text = "select * from def where length(lmn) > 5 order";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.By)
        );
    }

    [TestMethod]
    public void OrderByWithError2()
    {
        // End of input comes where the first sort expression should be.
        string text = "select * from def where length(lmn) > 5 order by";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.OrderByItem
        );
    }

    [TestMethod]
    public void OrderByWithError3()
    {
        // "ascend" isn't a direction keyword, so it stays after the item and fails the check of
        // what may follow an item.
        string text = "select * from def where length(lmn) > 5 order by ijk ascend";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Skip, LexerTokenKind.Comma)
        );
    }

    [TestMethod]
    public void OrderByWithError4()
    {
        // The first item is fine; the second item's trailing "alif" fails the same follow check.
        string text = "select * from def where length(lmn) > 5 order by ijk, tty alif";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Skip, LexerTokenKind.Comma)
        );
    }

    [TestMethod]
    public void GroupByWithError1()
    {
        // The unclosed call "def(" meets "order", where a comma or closing parenthesis is
        // expected.
        string text = "select sum(lmn) from def where length(lmn) > 5 group by def( order by ijk ";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Comma, LexerTokenKind.CloseParen)
        );
    }

    [TestMethod]
    public void GroupByWithError2()
    {
        // The test expects the end-of-query check at "order", since order by can't come after
        // group by.
        string text = "select sum(lmn) from def where length(lmn) > 5 group by order by ijk ";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Eof, LexerTokenKind.Semicolon)
        );
    }

    [TestMethod]
    public void GroupByWithError3()
    {
        // End of input comes where the first group-by expression should be.
        string text = "select sum(lmn) from def where length(lmn) > 5 group by";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.GroupByItem
        );
    }

    [TestMethod]
    public void TopWithoutCounter()
    {
        // "*" stands where the integer count of top is expected.
        string text = "select top * from abc";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.TopCount
        );
    }

    [TestMethod]
    public void SkipWithoutcounter()
    {
        // Nothing follows "skip", so no integer count is found.
        string text = "select * from abc skip ";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ParserProductType.SkipCount
        );
    }

    [TestMethod]
    public void TokensAfterAqlEnded()
    {
        string text = "select * from abc test ";
        RunTest(
            text,
            LangErrorType.UnexpectedToken
        );
    }

    [TestMethod]
    public void TokensAfterAqlEnded2()
    {
        // "test" after the sort item is neither a direction nor a token that may follow an item.
        string text = "select * from abc where a > b order by xyz test ";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Eof, LexerTokenKind.Comma, LexerTokenKind.Skip)
        );
    }

    [TestMethod]
    public void TokensAfterAqlEnded3()
    {
        // The extra "test" stops parsing before the skip clause can be read.
        string text = "select * from abc where a > b order by xyz test skip 10";
        RunTest(
            text,
            LangErrorType.SyntaxError,
            ExpectedTokenTypes.Kind(LexerTokenKind.Eof)
        );
    }
}
