/*
 * Converter the factory returns for xps files; Convert leaves the target file untouched.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

class XpsToTextConverter : IReportFileConverter
{
    public void Convert(string sourceFile, string targetFile, TraceWriter traceWriter = null, IFileContext context = null)
    {
    }
}
