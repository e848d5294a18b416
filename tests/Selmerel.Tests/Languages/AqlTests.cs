using Antlr4.Runtime;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using Selmerel.Parsers.Monarch;

namespace Selmerel.Tests.Languages;

/// <summary>
/// An AQL query (053): LangProcessor.ParseQuery builds the query tree, AqlCodeGenerator writes its text back, and
/// the regenerated text parses again to the same tree, both with the query parser and with the ANTLR AqlParser
/// generated from Aql.g4 at build time.
/// </summary>
[TestClass]
public class AqlTests
{
    [TestMethod]
    public void SelectWithWhereAndOrderByParsesAndRegenerates()
    {
        var query = LangProcessor.ParseQuery("select CustomerID, City from Customers where length(City) > 3 and Country = \"DE\" order by City");

        Assert.AreEqual(2, query.Select.Items.Count);
        Assert.IsNotNull(query.Where);
        Assert.AreEqual(1, query.OrderBy.Items.Count);

        var text = new AqlCodeGenerator(null).Generate(query);
        StringAssert.Contains(text.ToLowerInvariant(), "order by");

        var reparsed = LangProcessor.ParseQuery(text);
        Assert.IsTrue(AstComparer.AreAstsEqual(query, reparsed), text);

        // The grammar's parser accepts the regenerated text and AqlTreeBuilder makes the same tree of it.
        var parser = new AqlParser(new CommonTokenStream(new AqlLexer(new AntlrInputStream(text))));
        var prog = parser.prog();
        Assert.AreEqual(0, parser.NumberOfSyntaxErrors, text);
        Assert.IsTrue(AstComparer.AreAstsEqual(query, prog.Accept(new AqlTreeBuilder())), text);
    }

    /// <summary>
    /// Clauses run where, order by, group by, skip, and a query may end in a semicolon.
    /// </summary>
    [TestMethod]
    public void OrderByMayBeFollowedByGroupByOrASemicolon()
    {
        Assert.AreEqual(1, LangProcessor.ParseQuery("select City from Customers order by City group by City").GroupBy.Items.Count);
        Assert.AreEqual(1, LangProcessor.ParseQuery("select City from Customers order by City;").OrderBy.Items.Count);
    }

    [TestMethod]
    public void MalformedQueryGivesSyntaxError()
    {
        var ex = Assert.ThrowsException<LangException>(() => LangProcessor.ParseQuery("select CustomerID from Customers where"));

        Assert.AreEqual(LangErrorType.SyntaxError, ex.ErrorType);
    }
}
