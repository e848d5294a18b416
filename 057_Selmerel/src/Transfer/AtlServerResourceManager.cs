/*
 * Keeps server objects in a registry keyed by their Id and creates query readers for them.
 * CreateAtlReader compiles the context's query into a dataflow reader and initializes it when it
 * is a processor. It then registers a new AtlServerReader and stores the query, the reader, its
 * metadata and a deferred record enumerator in that reader's info. GetReaderInfo finds the entry
 * by Id and refreshes its last-used time. If the Id is not registered, it throws instead.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class AtlServerResourceManager
    {
        private readonly ConcurrentDictionary<Guid, AtlServerResourceInfo> Resources =
            new ConcurrentDictionary<Guid, AtlServerResourceInfo>();

        public AtlServerReaderInfo GetReaderInfo(Guid reader)
        {
            var resourceInfo = GetResourceInfo(reader);
            return resourceInfo.ReaderInfo;
        }

        private AtlServerResourceInfo GetResourceInfo(Guid id)
        {
            if (!Resources.TryGetValue(id, out var info))
                throw new AdmServerException(Selmerel.Localization.Localizable.Messages.ADMServer_P0P1NotFound_ThisP0MayHaveBeenDeletedOrTimedOut.Text);

            // Every lookup refreshes LastUsed, so the time since the last use starts again from
            // each call.
            info.LastUsed = DateTime.Now;
            return info;
        }

        public AtlServerReader CreateAtlReader(IAtlContext context, EventHandler<UnhandledErrorEventArgs> errorHandler)
        {
            var atlReader = CreateReader(context);
            // Only readers that implement IProcessor get the error handler and the Initialize
            // call; other readers are used as they are.
            if (atlReader is IProcessor processor)
            {
                processor.UnhandledException += errorHandler;
                processor.Initialize();
            }

            var atlServerReader = new AtlServerReader();
            var resourceInfo = CreateResourceInfo(atlServerReader);
            var readerInfo = resourceInfo.ReaderInfo = new AtlServerReaderInfo
            {
                QueryText = context.Query,
                DataReader = atlReader,
            };
            readerInfo.Meta = new AtlReaderMetadata((MetaObject)atlReader.Meta);
            // ReadToEnd is an iterator, so no record is read until the stored enumerator is
            // advanced, and each advance reads one more record.
            readerInfo.Enumerator = ReadToEnd(atlReader).GetEnumerator();

            return atlServerReader;
        }

        private AtlServerResourceInfo CreateResourceInfo(AtlServerObject obj)
        {
            var resourceInfo = new AtlServerResourceInfo
            {
                CreatedOn = DateTime.Now,
                LastUsed = DateTime.Now,
                IdelTimeout = TimeSpan.FromMinutes(1),
                ServerResource = obj
            };

            // If the Id is already present, TryAdd keeps the existing entry and the returned info
            // is not stored.
            Resources.TryAdd(obj.Id, resourceInfo);

            return resourceInfo;
        }

        IRecordReader CreateReader(IAtlContext queryContext)
        {
            var archive = JaldaLinContext.ArchiveCache.Get(queryContext.ArchiveCachePath);
            var tracker = new DependencyTracker(archive.GetSharedItemsProvider());
            var atlScriptInfo = new AtlScriptInfo(new StringReader(queryContext.Query), archive, tracker);

            // Any parse message stops reader creation, and only the first message's text goes into
            // the exception.
            if (atlScriptInfo.Messages.Count > 0)
                throw new TransferException(atlScriptInfo.Messages.First().Message);

            var dataflow = new AtlReaderDataflow(atlScriptInfo.Script, archive);
            return dataflow;
        }

        internal static IEnumerable<IDataObject> ReadToEnd(IRecordReader atlReader)
        {
            while (atlReader.Read())
            {
                yield return atlReader.CurrentRecord;
            }
        }
    }
}
