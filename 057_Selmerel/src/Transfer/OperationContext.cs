using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class OperationContext : IOperationContext
    {
        /// <summary>
        /// Both ',' and ';' split lists of entity and table names.
        /// </summary>
        public static readonly char[] ItemSeparators = new[] { ',', ';' };

        public virtual void Verify(string name, FlowDocumentVerifier verifier)
        {
        }

        public virtual void Initialize(IFlowRuntimeContext context)
        {
        }

        /// <summary>
        /// Loads a data model document from the specified path.
        /// When a runtime context is present, prefers server-side loading logic via context.Host and context.Job.
        /// Returns null if the path is null/empty. Throws for unsupported file types.
        /// </summary>
        public DataModelDocument LoadDataModel(string path, IFlowRuntimeContext context)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            var fileType = path.GetFileType();

            switch (fileType)
            {
                case FileType.Mdl:
                    if (context != null)
                    {
                        // The host's file cache is tried first, with the document's archive. On a
                        // miss, the file is loaded from the job's archive instead.
                        return context.Host.PersistableFileCache[path, context.DocumentContext.Archive, context.DocumentContext] as DataModelDocument
                               ?? DataModelDocument.Load(path, context.Job.Archive, context.DocumentContext) as DataModelDocument;
                    }
                    else
                    {
                        // Without a context the file is loaded fresh from disk each time, with no
                        // cache.
                        return DataModelDocument.Load(path) as DataModelDocument;
                    }

                default:
                    // Any path that is not .mdl throws, so callers validate the type first to
                    // avoid exceptions.
                    throw new InvalidOperationException("Invalid file type. Expected .mdl file.");
            }
        }

        /// <summary>
        /// Loads a data model document from the specified path using server component host resources when available.
        /// Returns null if the path is null/empty.
        /// </summary>
        protected static DataModelDocument LoadDataModel(string path, IServerComponentHost host, IArchive archive, IFileContext context)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            // A null host skips the cache. An archive that is not an IProjectContext is passed on
            // as null.
            return (host?.PersistableFileCache[path, archive, context]) as DataModelDocument
                   ?? DataModelDocument.Load(path, archive as IProjectContext, context) as DataModelDocument;
        }
    }
}
