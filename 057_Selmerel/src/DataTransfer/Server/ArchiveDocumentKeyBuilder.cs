/*
 * Picks a cache key builder from the file type of a flow path and forms keys that join an archive
 * path with a document path. GetKeyBuilderInstance maps the file type to a subclass whose only job
 * is to supply the Prefix property. BuildKey joins the two paths before passing them to the
 * inherited base builder, so loader code that stores and removes cached documents uses one key
 * shape.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    /// <summary>
    /// Utility class to construct keys used for caching flowSerialized with Archive file path
    /// </summary>
    internal abstract class ArchiveDocumentKeyBuilder : DataContracts.Server.Server_Interfaces.CacheKeyBuilder
    {
        public static ArchiveDocumentKeyBuilder GetKeyBuilderInstance(string flowPath)
        {
            var fileType = FilePath.GetFileType(flowPath);
            // Reusable dataflows, flows and secure actions get fixed type-name prefixes; any other
            // file type goes to the generic builder.
            switch (fileType)
            {
                case FileType.ReusableDataflow:
                    {
                        return new ArchiveDocumentKeyBuilderRDataflowDocument();
                    }
                case FileType.Flow:
                    {
                        return new ArchiveDocumentKeyBuilderDataflowDocument();
                    }
                case FileType.SecureActions:
                    {
                        return new ArchiveDocumentKeyBuilderSharedActionDocument();
                    }
                default:
                    {
                        // The enum member name becomes the prefix, so each remaining file type
                        // still gets a prefix of its own.
                        return new ArchiveDocumentKeyBuilderGeneric(fileType.ToString());
                    }
            }
        }

        public string BuildKey(string archivePath, string flowPath)
        {
            // For archive "a.zip" and flow "f/x" the base builder receives "a.zip:f/x".
            return base.BuildKey(archivePath + ":" + flowPath);
        }
    }

    internal class ArchiveDocumentKeyBuilderDataflowDocument : ArchiveDocumentKeyBuilder
    {
        protected override string Prefix
        {
            get { return nameof(DataflowDocument); }
        }
    }

    internal class ArchiveDocumentKeyBuilderGeneric : ArchiveDocumentKeyBuilder
    {
        private readonly string _prefix;

        public ArchiveDocumentKeyBuilderGeneric(string prefix)
        {
            _prefix = prefix;
        }

        protected override string Prefix
        {
            get { return _prefix; }
        }
    }

    internal class ArchiveDocumentKeyBuilderRDataflowDocument : ArchiveDocumentKeyBuilder
    {
        protected override string Prefix
        {
            get { return nameof(RDataflowDocument); }
        }
    }

    internal class ArchiveDocumentKeyBuilderSharedActionDocument : ArchiveDocumentKeyBuilder
    {
        protected override string Prefix
        {
            get { return nameof(SharedAction); }
        }
    }
}
