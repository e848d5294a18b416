/*
 * Copies an embedded script resource byte for byte to ScriptPath, with subclasses choosing the
 * resource folder through ScriptFolder.
 */
using System;
using System.IO;
using System.Reflection;
using Selmerel.Core;
using CPStream = Selmerel.Core.CPFileStream;

namespace Selmerel.Transfer.Dataflow;

public abstract class ScriptWriterBase
{
    protected string ScriptPath { get; set; }
    protected abstract string ScriptFolder { get; }

    public ScriptWriterBase()
    {

    }

    public ScriptWriterBase(string path)
    {
        ScriptPath = path;
    }
    
    public void Create(string resourceName)
    {
        try
        {
            var assembly = Assembly.GetExecutingAssembly();
            var assemblyName = assembly.GetName().Name;
            // For RScriptWriter and PredictWithModel.R in an assembly named A, this gives
            // A.RScriptModels.PredictWithModel.R. The name must match the embedded name exactly,
            // including case.
            var streamName = $"{assemblyName}.{ScriptFolder}.{resourceName}";
            using var input = assembly.GetManifestResourceStream(streamName);
            using var stream = CPStream.CreateWrite(ScriptPath);
            using var whtr = new BinaryWriter(stream);

            // The whole resource is read into one buffer sized from the stream length and then
            // written in one go.
            var bytes = new byte[input!.Length];
            input.Read(bytes, 0, (int)input.Length);
            whtr.Write(bytes);
        }
        catch (Exception)
        {
            throw;
        }
    }
}
