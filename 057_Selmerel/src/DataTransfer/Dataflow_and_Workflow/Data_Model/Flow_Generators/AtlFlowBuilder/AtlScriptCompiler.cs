/*
 * Parses ATL script text and runs the ATL type checker over the result. GetCompiledScript builds a
 * script holding the text and a new AtlContext, parses it, attaches a new type checker, processes
 * it and returns the script so the caller can inspect it. CompileScript parses from a reader, sets
 * the archive cache path on the parsed script's context and type checks; it does not return the
 * script.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Flow_Generators.AtlFlowBuilder;

public class AtlScriptCompiler
{
    public AtlCache Cache { get; set; }
    public AtlTypeChecker AtlTypeChecker { get; set; }

    private static AtlScript ParseScript(string text)
    {
        return new AtlScriptParser(text).ParseScript();
    }

    private static AtlScript ParseScript(TextReader reader)
    {
        return new AtlScriptParser(reader).ParseScript();
    }

    public static AtlScript GetCompiledScript(string text, string archiveCache = "")
    {
        var atlScript = new AtlScript(null)
        {
            Text = text,
            AtlContext = new AtlContext(text, archiveCache)
        };

        atlScript.Parse();

        atlScript.CurrentTypeChecker = new AtlTypeChecker(atlScript);

        if (atlScript.CurrentTypeChecker is not AtlTypeChecker typeChecker)
        {
            return atlScript;
        }

        typeChecker.Process();
        return atlScript;
    }

    public static void CompileScript(TextReader reader, string archivePath)
    {
        var script = ParseScript(reader);
        // The path is set before the checker is created and run, so the checker works on a context
        // that already carries it.
        script.AtlContext.ArchiveCachePath = archivePath;

        var typeChecker = new AtlTypeChecker(script);
        typeChecker.Process();
    }

    public void CompileAndExecuteScript(AtlContext context) { }
}
