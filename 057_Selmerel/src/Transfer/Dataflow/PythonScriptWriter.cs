/*
 * Two script writers that differ only in the ScriptFolder they read script models from. The Python
 * writer uses a temporary .py path unless a path is given, and the LLM writer inherits that
 * behaviour.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class LLMScriptWriter : PythonScriptWriter
    {
        /// <summary>
        /// Chains to PythonScriptWriter(), so it also gets a temporary script path.
        /// </summary>
        public LLMScriptWriter()
        {
        }

        public LLMScriptWriter(string path) : base(path)
        {
            ScriptPath = path;
        }

        /// <summary>
        /// Same writer, but script models come from the LLM subfolder.
        /// </summary>
        protected override string ScriptFolder => "PythonScriptModels.LLMScripts";

    }
    public class PythonScriptWriter : ScriptWriterBase
    {
        public PythonScriptWriter()
        {
            // Each writer made without a path gets a new temp file name.
            ScriptPath = TempFileManager.GetTempFileName("Temp", "Py");
        }

        public PythonScriptWriter(string path) : base(path)
        {
            ScriptPath = path;
        }

        protected override string ScriptFolder => "PythonScriptModels";

    }

}
