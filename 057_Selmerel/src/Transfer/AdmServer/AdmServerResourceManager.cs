/*
 * Keeps server-side connection and reader objects alive between calls in a concurrent dictionary
 * keyed by the object's Id. Each entry carries its last-used time and an idle timeout. Every
 * successful lookup refreshes LastUsed. PurgeIdle removes and disposes entries idle longer than
 * their timeout, and it scans at most once per minute. CreateReader turns the query text, or a
 * leading-slash OData path converted to AQL, into a model reader. It registers that reader and
 * exposes its records through a lazy enumerator.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.OData.Ado;
using Selmerel.Parsers.Aql;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.AdmServer
{
    internal class AdmServerReaderInfo(IRecordReader dataReader, AdmReaderMetadata meta)
    {
        public AdmReaderMetadata Meta { get; set; } = meta;

        internal IRecordReader DataReader { get; } = dataReader;
        /// <summary>
        /// Defaults to an empty enumerator, so MoveNext returns false until a real one is assigned.
        /// </summary>
        public IEnumerator<IDataObject> Enumerator { get; set; } = Enumerable.Empty<IDataObject>().GetEnumerator();
        public bool IsEof { get; set; }
        public ErrorInfo ErrorInfo { get; set; }
    }

    internal class AdmServerResourceInfo(AdmServerObject serverResource, AdmServerConnectionInfo connectionInfo, AdmServerReaderInfo readerInfo)
    {
        public DateTime LastUsed { get; set; }

        public TimeSpan IdleTimeout { get; init; }

        public AdmServerObject ServerResource { get; init; } = serverResource;
        public AdmServerResourceType ResourceType { get; init; }
        public AdmServerConnectionInfo ConnectionInfo { get; set; } = connectionInfo;
        public AdmServerReaderInfo ReaderInfo { get; set; } = readerInfo;
    }

    internal class AdmServerResourceManager
    {
        private readonly IServerComponentHost _Host;
        /// <summary>
        /// 30 minutes, given to every entry created by CreateResourceInfo.
        /// </summary>
        private readonly TimeSpan _DefaultIdleTimeout = new(0, 30, 0);
        private readonly ConcurrentDictionary<Guid, AdmServerResourceInfo> _Resources = new();
        private DateTime _LastPurge = DateTime.Now;

        public AdmServerResourceManager(IServerComponentHost host)
        {
            _Host = host;
        }

        public void Dispose(Guid id)
        {
            // An unknown or already-removed Id is a no-op. Removing before disposing means a
            // second call for the same Id does nothing.
            if (!_Resources.TryRemove(id, out var info)) return;

            info.ReaderInfo.DataReader.Dispose();
        }

        public AdmServerConnection CreateConnection()
        {
            return new AdmServerConnection { Host = _Host };
        }

        public AdmServerReader CreateReader(AdmServerConnectionInfo connectionInfo, string queryText, EventHandler<UnhandledErrorEventArgs> errorHandler)
        {
            // Query text is treated as an OData path when it starts with "/" after trimming, for
            // example "/Orders?$top=5".
            bool IsODataUrl()
            {
                return queryText.Trim().StartsWith("/");
            }

            // The path is parsed against a fixed base URI and regenerated as AQL for the
            // connection's model. Without a model, it yields an empty query string.
            string ConvertODataUrlToQuery()
            {
                if (connectionInfo.DataModelInfo == null)
                    return string.Empty;

                var query = ODataToAqlConverter.BuildQueryFromUri(connectionInfo.DataModelInfo, "https://localhost", queryText.Trim());
                var codeGenerator = new AqlCodeGenerator(connectionInfo.DataModelInfo);
                return codeGenerator.Generate(query);
            }

            if (IsODataUrl())
            {
                queryText = ConvertODataUrlToQuery();
            }

            // With no DataModelInfo, no reader is created. The returned AdmServerReader is then
            // never registered, so later lookups by its Id throw not-found.
            var reader = connectionInfo.DataModelInfo?.CreateReader(queryText);

            if (reader is IProcessor processor)
            {
                // The error handler is attached before Initialize, so errors raised during
                // initialisation also reach it.
                processor.UnhandledException += errorHandler;
                processor.Initialize();
            }

            var result = new AdmServerReader();

            if (reader is not null)
            {
                var meta = new AdmReaderMetadata((MetaObject)reader.Meta);
                var info = new AdmServerReaderInfo(reader, meta);

                // The reader is registered under the new AdmServerReader's Id with the Reader
                // type, so GetReaderInfo finds it.
                var resourceInfo = CreateResourceInfo(result, AdmServerResourceType.Reader, new AdmServerConnectionInfo(), info);

                var readerInfo = resourceInfo.ReaderInfo = new AdmServerReaderInfo(reader, meta);
                // ReadRecords is lazy. Nothing is read from the underlying reader until the
                // enumerator is advanced.
                readerInfo.Enumerator = ReadRecords().GetEnumerator();
            }

            result.Host = _Host;

            return result;

            IEnumerable<IDataObject> ReadRecords()
            {
                while (reader.Read())
                {
                    yield return reader.CurrentRecord;
                }
            }
        }

        public void PurgeIdle()
        {
            // Throttles purging. A call within 60 seconds of the last purge returns without
            // scanning.
            if ((DateTime.Now - _LastPurge).TotalSeconds < 60)
                return;

            _LastPurge = DateTime.Now;

            // Each entry's own IdleTimeout is used. Removing an entry also disposes its reader.
            var list = _Resources.Values.Where(item => (DateTime.Now - item.LastUsed).TotalMilliseconds > item.IdleTimeout.TotalMilliseconds);

            foreach (var info in list)
            {
                Dispose(info.ServerResource.Id);
            }
        }

        public AdmServerConnectionInfo GetConnectionInfo(AdmServerConnection connection)
        {
            return GetConnectionInfo(connection.Id);
        }

        private AdmServerConnectionInfo GetConnectionInfo(Guid id)
        {
            var info = GetResourceInfo(id, AdmServerResourceType.Connection);

            return info.ConnectionInfo;
        }

        private AdmServerResourceInfo CreateResourceInfo(AdmServerObject obj, AdmServerResourceType resourceType, AdmServerConnectionInfo connectionInfo, AdmServerReaderInfo readerInfo)
        {
            var info = new AdmServerResourceInfo(obj, connectionInfo, readerInfo)
            {
                LastUsed = DateTime.Now,
                IdleTimeout = _DefaultIdleTimeout,
                ResourceType = resourceType
            };
            // If the Id is already present, TryAdd keeps the existing entry, but the new info is
            // still returned to the caller.
            _Resources.TryAdd(obj.Id, info);

            return info;
        }

        public AdmServerReaderInfo GetReaderInfo(Guid reader)
        {
            var info = GetResourceInfo(reader, AdmServerResourceType.Reader);

            return info.ReaderInfo;
        }

        /// <summary>
        /// Throws when the Id is unknown, which includes entries already purged, or when the entry
        /// is of another resource type. A successful lookup counts as use and resets the idle
        /// clock.
        /// </summary>
        private AdmServerResourceInfo GetResourceInfo(Guid id, AdmServerResourceType resourceType)
        {
            var exists = _Resources.TryGetValue(id, out var info);

            if (!exists)
                throw new AdmServerException(string.Format(Localizable.Messages.ADMServer_P0P1NotFound_ThisP0MayHaveBeenDeletedOrTimedOut.Text, resourceType, id));

            if (info.ResourceType != resourceType)
                throw new AdmServerException(string.Format(Localizable.Messages.ADMServer_InvalidResourceRequest_ThereIsNoP0ForIdP1.Text, resourceType, id));

            info.LastUsed = DateTime.Now;

            return info;
        }
    }
}
