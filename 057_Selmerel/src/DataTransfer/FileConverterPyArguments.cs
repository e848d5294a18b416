/*
 * Holds the inputs for the Python file converter and renders them as one command-line string: the
 * script path followed by quoted -file_path, -converter_type, -options and -headers arguments.
 * CreateArguments fixes the script resource before the base setup runs.
 * DefaultFileConverterStrategy fills the fields before calling it.
 */
using Selmerel.Transfer.Dataflow;
using System;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Python arguments for unified file converter
    /// </summary>
    internal class FileConverterPyArguments : PyArgumentsBase
    {
        public string FilePath;
        public string ConverterType;
        public string OptionsJson;
        public string HeadersJson;

        public override string[] FilesToCheck => new[] { "file_converter.py" };

        public override bool CopyScriptToTemp { get; set; } = false;

        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            PyScriptResourceName = "file_to_text_main.py";
            base.CreateArguments(itemdata);
        }

        public override string ToString()
        {
            // Escape all argument values to prevent command line parsing issues
            string escapedOptions = (OptionsJson ?? "{}").Replace("\\", "\\\\").Replace("\"", "\\\"");
            string escapedHeaders = (HeadersJson ?? "{}").Replace("\\", "\\\\").Replace("\"", "\\\"");
            // In the path and the converter type only quotes are escaped, so backslashes pass
            // through unchanged. A null value renders as empty quotes.
            string escapedFilePath = FilePath?.Replace("\"", "\\\"");
            string escapedConverterType = ConverterType?.Replace("\"", "\\\"");

            return $"\"{PyScriptPath}\" " +
                   $"-file_path \"{escapedFilePath}\" " +
                   $"-converter_type \"{escapedConverterType}\" " +
                   $"-options \"{escapedOptions}\" " +
                   $"-headers \"{escapedHeaders}\"";
        }
    }
}
