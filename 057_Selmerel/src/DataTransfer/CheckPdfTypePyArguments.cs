/*
 * Supplies command-line arguments for a Python script resource that checks a PDF. The arguments
 * are the quoted script path followed by the source file path as a -file_path option.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

internal class CheckPdfTypePyArguments : PyArgumentsBase
{
    public override string[] FilesToCheck => new string[1];
    public override bool CopyScriptToTemp { get; set; }

    public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
    {
        PyScriptResourceName = "check_pdf_type.py";
        base.CreateArguments(itemdata);
    }

    public override string ToString()
    {
        return $"\"{PyScriptPath}\" -file_path \"{SourceFilePath}\"";
    }
}
