/*
 * Supplies record layouts and metadata for catalog sources: database tables, Excel or delimited
 * files, SQL and AQL queries. It also lists tables, lookup sources and connections from the shared
 * items provider. Each layout getter builds a cache key from its inputs and checks LayoutCache. On
 * a miss, it builds the layout, stores it, and returns the CloneWithXmlSerialization result rather
 * than the stored instance. Builder failures are rethrown as TransferException carrying the inner
 * message. GetMeta picks the getter by source type, and AQL queries go through the SQL path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class SourceMetaProvider :
    ICatalogSourceMetaProvider,
    ISourceLayoutProvider
    {
        /// <summary>
        /// An MRU cache created with capacity 100 and a five-minute retention time, shared by every
        /// layout lookup on this instance.
        /// </summary>
        protected readonly SourceLayoutCache LayoutCache = new SourceLayoutCache(100, TimeSpan.FromMinutes(5));

        public SourceMetaProvider(ISharedItemsProvider sharedItemsProvider)
        {
            SharedItemsProvider = sharedItemsProvider;
        }

        private ISharedItemsProvider SharedItemsProvider { get; }

        public IMetaObject GetDbTableMeta(string connectionName, TableInfo tableInfo)
        {
            return GetDbTableLayout(connectionName, tableInfo);
        }

        public ILayout GetDbTableLayout(string connectionName, TableInfo tableInfo)
        {
            // The key is built from the connection name and the table's database, schema and name,
            // so the same table through another connection is cached separately.
            var cacheKey = BuildCacheKey(connectionName, tableInfo.Database, tableInfo.Schema, tableInfo.Name);
            if (LayoutCache.TryGet(cacheKey, out var cached))
                return (DbLayout)cached.CloneWithXmlSerialization(false);

            // Resolved outside the try, so a failure here is not wrapped in TransferException.
            var dbInfo = SharedItemsProvider.GetConnectionDbInfo(connectionName);
            try
            {
                var builder = new DbLayoutBuilder(dbInfo, tableInfo);
                cached = (BaseLayout)builder.BuildRecordLayout(null, true);
                LayoutCache.Add(cacheKey, cached);
                return cached.CloneWithXmlSerialization(false);
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorRetrievingSchemaForTableP0_P1.Text, tableInfo.FullName, ex.Message));
            }
        }

        public IMetaObject GetFileMeta(FileReadInfo info)
        {
            return GetFileLayout(info);
        }

        public LookupSharedActionInfo GetLookupInfo(string sharedItemName)
        {
            if (!SharedItemsProvider.TryGetValue(sharedItemName, out var sharedItem)
                || sharedItem == null
                || sharedItem.SourceType != SourceType.Lookup)
                return null;

            // Relies on the provider being a SharedItemsManager; any other implementation makes
            // this cast throw.
            var action = ((SharedItemsManager)SharedItemsProvider).GetSharedLookupAction(sharedItemName);
            var result = new LookupSharedActionInfo(action.InboundMeta, action.OutboundMeta);
            return result;
        }

        public ILayout GetFileLayout(FileReadInfo info)
        {
            // A new designer context is created on each call and passed to the file builders
            // below.
            var context = GetDesignerContext();

            // Exceptions from the Excel builder propagate as they are; only the delimited path
            // wraps them.
            IMetaObject BuildExcelLayout()
            {
                var excelOptions = new ExcelReaderOptions { Sheet = info.Worksheet, StartAddress = info.StartAddress };
                var builder = new ExcelSingleSheetLayoutBuilder(info.FilePath, excelOptions, context);
                return builder.Build(context);
            }

            IMetaObject BuildDelimitedLayout()
            {
                try
                {
                    var delimitedOptions = BuildDelimitedOptions(info, context);
                    var builder = new DelimitedLayoutBuilder(delimitedOptions);
                    return builder.Build(context);
                }
                catch (Exception ex)
                {
                    throw new TransferException(string.Format(Localizable.Messages.ErrorDeterminingLayoutForFileP0_P1.Text, info.FilePath, ex.Message));
                }
            }

            // The existence check runs before the cache lookup, so a removed file fails even when
            // its layout is cached.
            if (!FilePath.FileExists(info.FilePath, context.DocumentContext))
                throw new TransferException(string.Format(Localizable.Messages.FileP0DoesNotExist12.Text, info.FilePath));

            string cacheKey;
            // Cloud paths are keyed only on path and read options. Local files also add
            // LastWriteTime and Length, so a rewritten local file misses the cache, while a
            // changed cloud file reuses its entry until that entry leaves the cache.
            if (CloudPath.IsCloudPath(info.FilePath))
            {
                cacheKey = BuildCacheKey(info.FilePath, info.FieldDelimiter, info.RecordDelimiter, info.Worksheet, info.StartAddress);
            }
            else
            {
                var file = new FileInfo(info.FilePath);
                cacheKey = BuildCacheKey(info.FilePath, info.FieldDelimiter, info.RecordDelimiter, info.Worksheet, info.StartAddress, file.LastWriteTime, file.Length);
            }

            if (LayoutCache.TryGet(cacheKey, out var cached))
                return cached.CloneWithXmlSerialization(false);

            var fileType = info.FilePath.GetFileType();
            // The built layout is cloned before it is stored, and the caller gets a further clone.
            cached = (BaseLayout)(fileType.IsExcelFile()
                ? BuildExcelLayout()
                : BuildDelimitedLayout()
            ).CloneWithXmlSerialization(false);

            LayoutCache.Add(cacheKey, cached);
            return cached.CloneWithXmlSerialization(false);
        }

        /// <summary>
        /// With no field delimiter given, DelimiterDetector inspects the file. Otherwise, the given
        /// field and record delimiters are used and a header row is assumed.
        /// </summary>
        private static DelimitedReaderOptions BuildDelimitedOptions(FileReadInfo info, IFlowContext context = null)
        {
            var delimiters = string.IsNullOrEmpty(info.FieldDelimiter)
                ? new DelimiterDetector().GetDelimiters(info.FilePath, context)
                : new Delimiters { Field = info.FieldDelimiter, Record = info.RecordDelimiter, FirstRowHasHeader = true };

            var options = new DelimitedReaderOptions { FilePath = info.FilePath };
            options.FilePathResolved.SetPath(info.FilePath);

            // A null detection result keeps all option defaults. A null Record or Field, or a
            // default QuoteChar, keeps only that default.
            if (delimiters != null)
            {
                options.RecordDelimiter = delimiters.Record ?? options.RecordDelimiter;
                options.FieldDelimiter = delimiters.Field ?? options.FieldDelimiter;
                options.QuoteChar = delimiters.QuoteChar == default ? options.QuoteChar : delimiters.QuoteChar;
                options.FirstRowContainsHeaders = delimiters.FirstRowHasHeader;
            }

            return options;
        }

        public IMetaObject GetSqlQueryMeta(string connectionName, string sql)
        {
            return GetSqlQueryLayout(connectionName, sql);
        }

        public ILayout GetSqlQueryLayout(string connectionName, string sql)
        {
            // The key is the connection plus the full query text, so any textual difference in the
            // SQL builds a new layout.
            var cacheKey = BuildCacheKey(connectionName, sql);
            if (LayoutCache.TryGet(cacheKey, out var cached))
                return cached.CloneWithXmlSerialization(false);

            var dbInfo = SharedItemsProvider.GetConnectionDbInfo(connectionName);
            try
            {
                var builder = new SqlQueryLayoutBuider(dbInfo, sql);
                cached = (BaseLayout)builder.Build(null);
                LayoutCache.Add(cacheKey, cached);
                return cached.CloneWithXmlSerialization(false);
            }
            catch (Exception ex)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorBuildingLayoutForQueryP0_P1.Text, sql, ex.Message));
            }
        }

        public IEnumerable<TableInfo> GetTables(string connectionName)
        {
            var dbInfo = SharedItemsProvider.GetConnectionDbInfo(connectionName);
            return dbInfo.GetProvider().GetTables(dbInfo);
        }

        public IEnumerable<ISharedItemInfo> GetLookupSources()
        {
            return SharedItemsProvider.Items.Where(item => item.ItemType == SharedItemType.Lookup);
        }

        public IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections()
        {
            // Keeps items that have DbInfo and whose DataProvider is a defined DataProviderType
            // value.
            return SharedItemsProvider.Items.Where(item => item.DbInfo != null && Enum.IsDefined(typeof(DataProviderType), item.DbInfo?.DataProvider));
        }

        /// <summary>
        /// Joins the tokens with "||"; callers pass the values that should separate one cached
        /// layout from another.
        /// </summary>
        protected static string BuildCacheKey(params object[] tokens)
        {
            return tokens.ToDelimitedString("||");
        }

        public IMetaObject GetAqlQueryMeta(string connection, string aql)
        {
            return GetAqlQueryLayout(connection, aql);
        }

        public IMetaObject GetMeta(CatalogDataSource source)
        {
            IMetaObject layout;
            switch (source.SourceType)
            {
                case CatalogSourceType.File:
                    layout = GetFileMeta(new FileReadInfo(source.File));
                    break;
                case CatalogSourceType.Table:
                    layout = GetDbTableMeta(source.Connection, source.TableInfo);
                    break;
                case CatalogSourceType.Sql:
                    layout = GetSqlQueryMeta(source.Connection, source.QueryText);
                    break;
                case CatalogSourceType.Aql:
                    layout = GetAqlQueryMeta(source.Connection, source.QueryText);
                    break;
                default:
                    throw new TransferException(string.Format(Localizable.Messages.UnsupportedSourceTypeP0.Text, source.SourceType));
            }

            return layout;
        }

        /// <summary>
        /// Handled as SQL, so an AQL query and an identical SQL text on the same connection share
        /// one cache entry.
        /// </summary>
        public ILayout GetAqlQueryLayout(string connection, string aql)
        {
            return GetSqlQueryLayout(connection, aql);
        }

        /// <summary>
        /// File builders get a context around an empty DataflowDocument.
        /// </summary>
        private DesignerContext GetDesignerContext()
        {
            var context = new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(new DataflowDocument(), Localizable.Strings.FlowDocument591)
            };

            return context;
        }

        /// <summary>
        /// Names the cache type used by LayoutCache; it adds nothing to MruCache.
        /// </summary>
        protected class SourceLayoutCache : MruCache<string, BaseLayout>
        {
            public SourceLayoutCache(int capacity, TimeSpan retentionTime)
                : base(capacity, retentionTime)
            {
            }
        }
    }
}
