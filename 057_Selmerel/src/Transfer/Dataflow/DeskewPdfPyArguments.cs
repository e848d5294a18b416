/*
 * Builds the command line for the deskew_pdf.py script, passing the input and output paths as
 * quoted arguments.
 */
using System;
using System.Text.RegularExpressions;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

internal class DeskewPdfPyArguments : PyArgumentsBase
{
    public string InputPath;
    public string OutputPath;

    public override string[] FilesToCheck => Array.Empty<string>();

    public override bool CopyScriptToTemp { get; set; }

    public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
    {
        // The resource name is set before the base call, so it is already assigned when the base
        // runs.
        PyScriptResourceName = "deskew_pdf.py";
        base.CreateArguments(itemdata);
    }

    public override string ToString()
    {
        return $"\"{PyScriptPath}\" -input_path {QuoteArgument(InputPath)} -output_path {QuoteArgument(OutputPath)}";
    }

    private static string QuoteArgument(string value)
    {
        // Backslashes before a quote are doubled and the quote is escaped, so a"b becomes a\"b.
        // Null becomes an empty argument.
        var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", "$1$1\\\"");
        // Trailing backslashes are doubled so they don't escape the closing quote, so C:\dir\
        // becomes "C:\dir\\".
        escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
        return "\"" + escaped + "\"";
    }
}
