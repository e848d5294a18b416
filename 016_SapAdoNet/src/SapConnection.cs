/*
 * Opens a connection to an SAP system by deriving a key from the system ID and user ID, then
 * reusing or creating the destination and metadata held under that key in two static dictionaries.
 * Metadata not yet in memory is read from an XML file named after the key, so connections with the
 * same system and user share one destination and one metadata object across the process. The key
 * stays unset until Open runs, so the cached state is only reachable after it. Failures while
 * opening or building the data model surface as SapException.
 */
using Selmerel.Core;
using Selmerel.Oql.Ado;
using static Selmerel.Oql.Oql;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Sap.Ado.Net
{
    public class SapConnection : BaseConnection
    {
        private SapConnectionStringBuilder _ConnStringBuilder;
        private string ProxyCacheKey;
        internal SapDestination SapDestination;

        private static readonly ConcurrentDictionary<string, SapDestination>
            ServiceProxyCache = new ConcurrentDictionary<string, SapDestination>();

        private static readonly ConcurrentDictionary<string, SapMetadata>
            MetadataCache = new ConcurrentDictionary<string, SapMetadata>();

        public DatabaseInfo DbInfo;

        /// <summary>
        /// Returns null until Open has set the key, or when nothing is cached under it; the setter
        /// writes into the shared cache, so an assignment made by one connection is seen by every
        /// connection with the same key.
        /// </summary>
        private SapMetadata SapMetadata
        {
            get
            {
                if (!string.IsNullOrEmpty(ProxyCacheKey) && MetadataCache.ContainsKey(ProxyCacheKey))
                {
                    return MetadataCache[ProxyCacheKey];
                }

                return null;
            }
            set => MetadataCache[ProxyCacheKey] = value;
        }

        public SapConnectionStringBuilder ConnStringBuilder =>
            _ConnStringBuilder ?? (_ConnStringBuilder = new SapConnectionStringBuilder(ConnectionString));

        private string SchemaCacheFilePath
        {
            get
            {
                string filename = "SapSchema" + ProxyCacheKey;

                string cacheFilePath = FilePath.Combine(GetDirectory(), filename);
                return cacheFilePath;
            }
        }

        #region implementation of IDbConnection

        public override string Database => null;
        public override string DataSource => null;
        public override string ServerVersion => null;

        public override DataModelContext DataModelContext
        {
            get
            {
                try
                {
                    var getDataModelResult = JaldaLinContext.DataModelCache.GetDataModel(this, DbInfo);
                    return new DataModelContext
                    {
                        Model = getDataModelResult,
                        DataProviderType = DataProviderType.SAP
                    };
                }
                catch (CPException e)
                {
                    // Rewraps the CPException through CreateException so callers see a
                    // SapException.
                    throw CreateException(e.Message, e);
                }
            }
        }

        #endregion implementation of IDbConnection

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotImplementedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SapCommand();
        }

        public override void Open()
        {
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                // Reading ConnStringBuilder here also creates _ConnStringBuilder, which
                // CreateService uses when DbInfo is null.
                ProxyCacheKey = Common.MakeValidName
                    (ConnStringBuilder.SystemID + ConnStringBuilder.UserId);
                // Only the first connection for a key reads the file; a missing or unreadable file
                // leaves the cached value null.
                if (SapMetadata == null)
                    SapMetadata = LoadFromCache();
                CreateService();

                SetState(ConnectionState.Open);
                sw.Stop();
            }
            catch (Exception ex)
            {
                // Any failure from the key, the file or the destination is rethrown as
                // SapException, with the original kept as the inner exception.
                throw new SapException(ex.Message, ex);
            }
        }

        private void CreateService()
        {
            // A hit puts the cached destination straight into the field; on a miss the out
            // parameter sets the field to null, and the next line then fills it.
            if (ServiceProxyCache.TryGetValue(ProxyCacheKey, out SapDestination))
            {
                return;
            }

            // if we already have the connection details we can instantiate
            SapDestination = DbInfo != null ? new SapDestination(DbInfo): new SapDestination(_ConnStringBuilder);

            // TryAdd keeps any entry that another connection stored first; in that case this
            // connection holds its own destination while the cache holds the other.
            ServiceProxyCache.TryAdd(ProxyCacheKey, SapDestination);
        }

        private static string GetDirectory()
        {
            // Non-interactive processes, such as services, use the common init directory;
            // interactive ones use the other init directory.
            if (!System.Environment.UserInteractive)
            {
                return Common.GetCommonInitDirectory();
            }

            return Common.GetInitDirectory();
        }

        private SapMetadata LoadFromCache()
        {
            try
            {
                if (FilePath.FileExists(SchemaCacheFilePath, null))
                {
                    return (SapMetadata)XmlConverter.XmlFileToClassObject(SchemaCacheFilePath, typeof(SapMetadata));
                }

                return null;
            }
            catch (Exception)
            {
                // Any read or deserialization error counts as no cache, so Open goes on with null
                // metadata.
                return null;
            }
        }

        public override DbException CreateException(string message, Exception inner = null)
        {
            if (inner != null)
                return new SapException(message, inner);
            else
                return new SapException(message);
        }

        protected override DataTable GetTables(string[] restrictions)
        {
            throw new NotImplementedException();
        }

        protected override DataTable GetColumns(string[] restrictions)
        {
            throw new NotImplementedException();
        }

        protected override DataTable GetForeignKeys(string[] restrictions)
        {
            throw new NotImplementedException();
        }

        protected override DataTable GetDataTypes()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Serialized to and from the schema cache file; XmlIgnore leaves MetadataChanged out, so it is
    /// false after a load.
    /// </summary>
    public class SapMetadata
    {
        public string TimeStamp { get; set; }

        [XmlIgnore]
        public bool MetadataChanged { get; set; }

        public TableList Tables = new TableList();
    }
}
