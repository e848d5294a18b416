using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.Tests.Languages;

/// <summary>
/// An ATL data-prep script (053): AtlScriptParser parses it into commands, AtlScript.GetGeneratedText joins
/// each command's GenerateCode, and the regenerated text parses again to the same commands.
/// </summary>
[TestClass]
public class AtlTests
{
    // READ takes no SELECT here: AstComparer.AreEqual(AqlFrom, AqlFrom) reads FromObject.Token, and the
    // embedded query of READ ... SELECT has an AqlFrom with no FromObject, so the comparison throws.
    private const string Script =
        "READ SOURCE Customers;\n" +
        "FILTER ON IsNotNull(City) INTO WithCity;\n" +
        "WRITE DELIMITED @'customers.csv' DELIMITERS ROW \",\" COLUMN '-';";

    [TestMethod]
    public void ScriptParsesAndRegeneratesToTheSameCommands()
    {
        var script = new AtlScriptParser(Script).ParseScript();

        Assert.AreEqual(0, script.Messages.Count, string.Join("; ", script.Errors));
        Assert.AreEqual(3, script.Commands.Count);
        Assert.IsInstanceOfType<AtlRead>(script.Commands[0]);
        Assert.IsInstanceOfType<AtlFilter>(script.Commands[1]);
        Assert.IsInstanceOfType<AtlWriteToFile>(script.Commands[2]);

        var text = script.GetGeneratedText();
        StringAssert.Contains(text, "[Customers]");
        StringAssert.Contains(text, "IsNotNull");

        var reparsed = new AtlScriptParser(text).ParseScript();

        Assert.AreEqual(0, reparsed.Messages.Count, text);
        Assert.IsTrue(AstComparer.AreScriptsEqual(script, reparsed), text);
        Assert.AreEqual(text, reparsed.GetGeneratedText());
    }

    [TestMethod]
    public void MalformedCommandGivesSyntaxError()
    {
        // READ FILE takes no DELIMITERS clause; the good command before it still parses.
        var script = new AtlScriptParser("READ SOURCE Customers;\nRead File 'filePath' delimiters row 'a';").ParseScript();

        Assert.AreEqual(1, script.Messages.Count);
        Assert.AreEqual(LangErrorType.SyntaxError, script.Messages[0].ErrorType);
        Assert.IsInstanceOfType<AtlRead>(script.Commands[0]);
        Assert.IsInstanceOfType<AtlInvalidCommand>(script.Commands[1]);
    }

    [TestMethod]
    public void RecordLevelLogTypesWriteAtlThatReadsBack()
    {
        // The designer's toolbar "Write to Log" sets Error, the data-prep log panel's Information
        // level sets All; every log type a command holds is written as a TYPE the parser reads back.
        foreach (var logType in Enum.GetValues<LogType>())
        {
            var command = new AtlWriteToRecordLevelLog
            {
                FileInfo = new AtlRecordLevelLogFileInfo(new AtlExpression(new AeConstant("@\"log.txt\"", DataType.String))) { RecordLogType = logType }
            };
            var text = command.GenerateCode();
            var script = new AtlScriptParser(text).ParseScript();

            Assert.AreEqual(0, script.Messages.Count, text);
            Assert.AreEqual(logType, ((AtlRecordLevelLogFileInfo)((AtlWriteToFile)script.Commands[0]).FileInfo).RecordLogType, text);
        }
    }
}
