using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Tests.Languages;

/// <summary>
/// The rules language (053) over the function library (033): the function manager loads the library's
/// [RuleFunctionClass] classes when it is made, as the services do (new FunctionManager()), a NetInterpreter
/// declares a record, and the expression is parsed, type-checked and run.
/// </summary>
[TestClass]
public class ExpressionTests
{
    [TestMethod]
    public void AnExpressionWithLibraryFunctionsTypeChecksAndRunsAgainstARecord()
    {
        const string text = "ToUpper(Name) + \" \" + ToString(Qty * 2)";
        JaldaLinContext.Functions = new FunctionManager();
        var meta = new CPMetaObject { Name = "Item" };
        meta.Elements.Add(new CPMetaElement { Name = "Name", ColumnName = "Name", DataType = DataType.String });
        meta.Elements.Add(new CPMetaElement { Name = "Qty", ColumnName = "Qty", DataType = DataType.Integer });
        var item = new CDataObject(meta);
        item["Name"] = "bolt";
        item["Qty"] = 21L;
        var interpreter = new NetInterpreter(item);

        Assert.IsNull(interpreter.GetCompileError(text));
        Assert.AreEqual(typeof(string), interpreter.GetReturnType(text));
        Assert.AreEqual("BOLT 42", interpreter.RunExpression(text));
    }

    /// <summary>
    /// In interpolated text a backslash escapes a brace, at the start of the text as after other text.
    /// </summary>
    [TestMethod]
    public void AnEscapedBraceInInterpolatedTextIsText()
    {
        JaldaLinContext.Functions = new FunctionManager();
        var meta = new CPMetaObject { Name = "Item" };
        meta.Elements.Add(new CPMetaElement { Name = "Name", ColumnName = "Name", DataType = DataType.String });
        var item = new CDataObject(meta);
        item["Name"] = "bolt";

        Assert.AreEqual("{Name} is bolt", new NetInterpreter(item).RunExpression("$\"\\{Name} is {Name}\""));
    }

    /// <summary>
    /// Sum-of-years-digits depreciation is largest in the first year: cost 1100, salvage 100 and
    /// life 4 give 4/10 of 1000 in year 1 and 1/10 in year 4.
    /// </summary>
    [TestMethod]
    public void SumOfYearsDigitsDepreciationIsLargestInTheFirstYear()
    {
        Assert.AreEqual(400, Selmerel.Functions.FinancialFunctions.SYD(1100, 100, 4, 1), 1e-9);
        Assert.AreEqual(100, Selmerel.Functions.FinancialFunctions.SYD(1100, 100, 4, 4), 1e-9);
    }

    /// <summary>
    /// A file written in code page 1252 reads back with its accented letters when that code page
    /// is given.
    /// </summary>
    [TestMethod]
    public void AFileIsReadInTheCodePageThatIsGiven()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        File.WriteAllBytes(path, [0x63, 0x61, 0x66, 0xE9]);
        try
        {
            Assert.AreEqual("caf\u00e9", Selmerel.Functions.FileFunctions.ReadFileText(path, "1252"));
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Driven as the first commit's ExpressionParserTester drives the parser.
    /// </summary>
    [TestMethod]
    public void AMalformedExpressionGivesTheParsersSyntaxError()
    {
        using var parser = new ExpressionParser("ToUpper(Name) + ");

        var error = Assert.ThrowsException<LangException>(() => parser.ParseExpression());

        Assert.AreEqual(LangErrorType.SyntaxError, error.ErrorType);
        Assert.AreEqual(ParserProductType.Expression, error.LangErrorInfos.First().ExpectedProduct);
    }

    /// <summary>
    /// The decimal First of a collection gives back the decimal item, not a double.
    /// </summary>
    [TestMethod]
    public void TheDecimalFirstOfACollectionIsADecimal()
    {
        var first = new FirstIfDecimal();

        first.NextItem(0, [1.1m, true]);

        Assert.AreEqual(1.1m, first.Value);
    }

    /// <summary>
    /// The bracketed parameter of a SQL statement map runs against the record.
    /// </summary>
    [TestMethod]
    public void ABracketedParameterResolvesAgainstTheRecord()
    {
        JaldaLinContext.Functions = new FunctionManager();
        var meta = new CPMetaObject { Name = "Item" };
        meta.Elements.Add(new CPMetaElement { Name = "Qty", ColumnName = "Qty", DataType = DataType.Integer });
        var item = new CDataObject(meta);
        item["Qty"] = 21L;
        var interpreter = new NetInterpreter(item);
        var statement = new BracketedParameteredString("select * from t where qty = {Qty * 2}");

        statement.Compile(interpreter);
        statement.Initialize(interpreter);

        Assert.AreEqual("select * from t where qty = 42", statement.GetResolved(interpreter));
    }
}
