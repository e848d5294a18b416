/*
 * Gives TreeRecordReader a CobolDataReader for either a Cobol layout or a fixed layout, after
 * first settling which file path to read.
 */
using Selmerel.Core;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Transfer
{
    internal class CobolRecordReader : TreeRecordReader
    {
        public CobolRecordReader(CobolLayout layout, string filePath, IFlowRuntimeContext context) : base(layout,
            context)
        {
            // A blank filePath falls back to the resolved path in the layout's options. Parameters
            // in the path are then resolved, and the unresolved path is kept when there is no
            // context or resolution returns null.
            var actualFilePath = string.IsNullOrWhiteSpace(filePath) ? layout.ReaderOptions.SourceFilePathResolved.UncPath : filePath;
            var resolvedPath = context?.ResolveParameters(actualFilePath);
            actualFilePath = resolvedPath ?? actualFilePath;
            
            _DataReader = new CobolDataReader(actualFilePath, layout.SourceMeta,
                layout.ReaderOptions, context);
        }

        public CobolRecordReader(FixedLayout layout, string filePath, IFlowRuntimeContext context) : base(layout,
            context)
        {
            var actualFilePath = string.IsNullOrWhiteSpace(filePath) ? layout.ReaderOptions.FilePathResolved.UncPath : filePath;
            var resolvedPath = context?.ResolveParameters(actualFilePath);
            actualFilePath = resolvedPath ?? actualFilePath;
            // Fixed layouts pass the layout itself, which makes CobolDataReader apply the layout's
            // meta and its leading byte skip.
            _DataReader = new CobolDataReader(actualFilePath, layout, layout.ReaderOptions.Encoding,
                context);  
        }
    }
}
