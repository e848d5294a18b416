/*
 * Reads the whole source as text, strips its HTML with StringFunctions.StripHtml and writes the
 * result to the target file.
 */
using Selmerel.Functions;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class HtmlReportFileConverter : IReportFileConverter
{
    public void Convert(string sourceFile, string targetFile, TraceWriter traceWriter = null, IFileContext context = null)
    {
        FilePath.WriteAllText(targetFile, StringFunctions.StripHtml(FilePath.ReadAllText(sourceFile), true));
    }
}
