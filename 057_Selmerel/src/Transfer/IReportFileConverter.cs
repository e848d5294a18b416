/*
 * Converts a source report file to a target file, optionally with tracing.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IReportFileConverter
    {
        void Convert(string sourceFile, string targetFile, TraceWriter traceWriter = null, IFileContext context = null);
    }
}
