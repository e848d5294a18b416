using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Writes an R script file from an existing script file, typically stored as a resource.
/// </summary>
public class RScriptWriter: ScriptWriterBase
{
    public RScriptWriter()
    {
        ScriptPath = TempFileManager.GetTempFileName("Temp", "R");
    }

    public RScriptWriter(string path)
    {
        ScriptPath = path;
    }

    /// <summary>
    /// The embedded resource names for R scripts sit under this folder segment.
    /// </summary>
    protected override string ScriptFolder => "RScriptModels";
}
