/*
 * Supplies the DataflowReader base with the server-side dataflow for an ATL script, with pushdown
 * turned off. When DataflowPath is set, the document is loaded from that file. Otherwise
 * AtlDataflowBuilder2 turns the script and archive into a document, receiving the reader's
 * Parameters as its dynamic parameters. Either way "$Output" becomes the action the base previews.
 */
#nullable enable
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Represents a dataflow reader that can read records from any source.
    /// </summary>
    public class AtlReaderDataflow : DataflowReader
    {
        private readonly AtlScript _Script;
        private readonly IArchive? Archive;


        public AtlReaderDataflow(AtlScript script, IArchive? archive, IServerComponentHost? host = null) : base(host)
        {
            _Script = script;
            Archive = archive;
        }

        protected override JobOptions JobOptions => new()
        {
            PushdownOption = PushdownOption.None
        };

        protected override DataflowDocument? BuildDataflow()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(DataflowPath))
                {
                    var doc = (DataflowDocument)FlowDocument.Load(DataflowPath);
                    doc.PreviewAction = doc.Actions["$Output"];
                    return doc;
                }

                if (Archive == null)
                {
                    // The archive is only needed on the script-building path, because a loaded
                    // dataflow file never reaches this check.
                    throw new CPException(Localizable.Messages.NoProjectOrArchiveFilePathSpecified.Text);
                }

                var builder = new AtlDataflowBuilder2(_Script, Archive)
                {
                    DynamicParameters = Parameters
                };
                var doc2 = builder.Build();

                doc2.PreviewAction = doc2.Actions["$Output"];
                // If the indexer yields null, TryGet is tried as a second lookup for the same
                // action.
                if (doc2.PreviewAction == null && doc2.Actions.TryGet("$Output", out var action))
                    doc2.PreviewAction = action;
                return doc2;
            }
            catch (Exception exception)
            {
                RaiseUnhandledException(exception);
                return null;
            }
        }



        protected override (string? ArchivePath, string? ConfigPath) GetArchiveAndConfigPaths()
        {
            // With no config path here, the base leaves the job's ConfigFilePath null. A null
            // cache path makes it fall back to the document's own ArchivePath.
            return (_Script.AtlContext.ArchiveCachePath, null);
        }
    }
}
