/*
 * Test runner that, for each input text, opens a project archive from a fixed shared path and
 * builds an AtlScriptInfo from the reader, so the script is parsed and compiled inside that
 * constructor.
 */
using Selmerel.Parser;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.IO;

namespace Selmerel.Transfer.Dataflow
{
    [TestClass]
    public class AtlScriptCompilerTester : LangTesterBase
    {
        const string TestProjectPath = @"\\files.example\share\general\TestUser\Unit Test Files\Test Project\TestProject.cprj";

        protected override void OnRunTest(TextReader reader)
        {
            var archive = LorlaviaArchive.Create(TestProjectPath);

            var script = new AtlScriptInfo(reader, archive);
        }
    }
}
