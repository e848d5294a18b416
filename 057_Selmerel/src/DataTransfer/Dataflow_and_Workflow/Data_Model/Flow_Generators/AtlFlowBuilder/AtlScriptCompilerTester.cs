/*
 * MSTest cases that pass ATL command text through AtlScriptCompiler.CompileScript with a fixed
 * project path as the archive path, each stating the error type it expects, if any.
 */
using System.IO;
using System.Linq;
using Selmerel.Parser;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Flow_Generators.AtlFlowBuilder;

[TestClass]
public class AtlScriptCompilerTester : LangTesterBase
{
    private const string TestProjectPath = "D:\\Dp Bugs\\ParserTestingProjectsUnitTest\\ParserRefactoring.cprj";

    protected override void OnRunTest(TextReader reader)
    {
        AtlScriptCompiler.CompileScript(reader, TestProjectPath);
    }

    [TestMethod]
    public void ReadDataWithTypeCheckError()
    {
        RunTest(
            "READ EXCEL @\"C:\\test data\\SomeFileThatDoesntExist\";",
            LangErrorType.TypeCheckError
        );
    }

    [TestMethod]
    public void ReadDataValidCommand()
    {
        // With no source file listed, the test returns early and counts as passed without
        // compiling anything.
        var testSourceFile = TestSourceFiles.FirstOrDefault();
        if (testSourceFile is null)
        {
            return;
        }

        // Builds a READ EXCEL command from the first listed source file path.
        var sourceFilePath = $"READ EXCEL {testSourceFile};";

        RunTest(sourceFilePath);
    }

    private readonly string[] TestSourceFiles =
    {
        @"D:\Dp Bugs\Source Files\Customers.xlsx"
    };
}
